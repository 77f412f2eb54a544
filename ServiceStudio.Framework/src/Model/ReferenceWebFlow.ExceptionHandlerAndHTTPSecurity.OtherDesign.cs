// Left out of the build (see ServiceStudio.Framework.csproj): the IParent<ReferenceWebTemplate> entry of the base list
// of ReferenceWebFlow (ReferenceWebFlow.ExceptionHandlerAndHTTPSecurity.cs), of another design: ReferenceWebTemplate is declared nowhere and none of
// the IParent members for it exists; and the undo/redo folder revival of SetFolder (ReferenceWebFlow.cs), of another
// folder design. Moved here.
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceWebFlow : IParent<ReferenceWebTemplate>
    {
        // Moved from SetFolder (ReferenceWebFlow.cs), where it ran on undo/redo: folders with a dominant parent and a
        // workspace (GetDominantParent, SetWorkspace, Workspace) are declared nowhere.
        private void ReviveRootFolderOnUndoRedo(AbstractModelFolder value)
        {
            // Revive inactive root folders from refworkspaces
            value?.GetDominantParent()?.SetWorkspace(Workspace);
        }
    }
}
