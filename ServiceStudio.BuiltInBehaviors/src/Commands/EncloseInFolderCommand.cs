/*
 * Groups a selection of model objects into a new folder from the context menu. The applicability
 * check needs a non-empty selection of objects of one kind. None of them may be owned by a
 * reference or an integration, or already have a folder. Their tree folder must allow subfolders.
 * Execution creates one folder in the first object's eSpace under that tree folder. It assigns the
 * folder to each selected object that can hold one, then selects the new folder.
 */
using System.Linq;

using BridaNia.RuntimeCommon;

using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands
{
    public static class EncloseInFolderCommand
    {
        [Command(InteractionType.ContextMenu, "Enclose in folder", "ServiceStudio.Common/Images/ClosedFolder.ico")]
        public sealed class EncloseInFolder : AutoRegistryCommand<EncloseInFolder, MultipleSelectionCommandTarget>
        {
            protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                var selectedObjects = target.Objects.ToArray();

                // On an empty selection `FirstOrDefault` yields null, so the command does not
                // apply; folders themselves are also excluded.
                var objectKind = selectedObjects.FirstOrDefault()?.AbstractObjectKind;
                if (objectKind == null || objectKind is ModelFolder.Kind)
                {
                    return false;
                }
                // Every object is compared against the first one's kind, so a mixed selection such
                // as an action plus an entity is rejected.
                if (selectedObjects.Any(obj => !Equals(obj.AbstractObjectKind, objectKind) || obj.GetParent() is Reference || obj.GetParent() is BridaNia.Model.Logic.Integrations.IIntegration ||
                                                 (obj is IObjectWithModelFolder folderObj && folderObj.Folder != null)))
                {
                    return false;
                }
                var firstObj = selectedObjects.First();
                var treeFolder = firstObj.AbstractObjectKind.GetESpaceTreeFolderForObject(firstObj);
                // The first object stands for the whole selection, since all of them share its
                // kind.
                return ModelFrameworkConstants.ESpaceTreeFolders.TreeFoldersThatCanHaveSubFolders.Contains(treeFolder);
            }

            protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                var firstObj = target.Objects.First();
                var treeFolder = firstObj.AbstractObjectKind.GetESpaceTreeFolderForObject(firstObj);
                var folder = new ModelFolder(firstObj.OwnerESpace, null, ModelFrameworkConstants.ESpaceTreeFolders.GetESpaceTreeFolder(treeFolder));

                // Selected objects that do not implement `IObjectWithModelFolder` are left as they
                // are.
                target.Objects.OfType<IObjectWithModelFolder>().Apply(o => o.Folder = folder);
                return CommandResult.SelectNew(folder);
            }
        }
    }
}
