/*
 * Adds a subfolder under an eSpace tree folder from the context menu. The command applies only to
 * folders whose name is in the list of tree folders that may have subfolders. "Service Actions"
 * additionally requires a service eSpace. Execution maps the folder name to its tree folder and
 * creates a new folder in the parent eSpace. It then selects the new folder.
 */
using ServiceStudio.Model;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands {

    public static class ModelFolderCommands {

        [Command(InteractionType.ContextMenu, "Add Folder", "ServiceStudio.Common/Images/ClosedFolder.ico")]
        public sealed class AddFolder : AutoRegistryCommand<AddFolder, IFolder> {

            protected override bool InnerAppliesTo(IFolder target, IPresenter targetPresenter) {
                // The check is made on the folder's name, so this list and `GetESpaceTreeFolder`
                // must use the same names.
                if(!ModelFrameworkConstants.ESpaceTreeFolders.TreeFoldersThatCanHaveSubFolders.Contains(target.Name)) {
                    return false;
                }
                
                // Only allow adding subfolders in Service Action folder if ESpace is a Service
                if(target.Name == "Service Actions" && !target.OwnerESpace.IsServiceEspace) {
                    return false;
                }

                return true;
            }

            protected override CommandResult InnerExecute(IFolder target, IPresenter targetPresenter) {
                var treeFolder = ModelFrameworkConstants.ESpaceTreeFolders.GetESpaceTreeFolder(target.Name);
                // The cast requires the target's parent to be an `ESpace`; any other parent type
                // throws `InvalidCastException`.
                return CommandResult.SelectNew(new ModelFolder((ESpace) target.Parent, null, treeFolder));
            }
        }
    }
}
