/*
 * Adds "Add Structure from JSON..." to the context menu of two kinds of folder target and opens
 * the structure-from-JSON editor for the folder's OwnerESpace. The IFolder command matches a
 * folder by name against a looked-up string and passes no folder to the editor. The ModelFolder
 * command matches the Structures tree folder, passes itself, and then places the first created
 * Structure in that folder.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Telemetry;
using System.Linq;

namespace ServiceStudio.Presenter.Commands
{
    public class CreateStructureFromJSONCommands
    {
        [Command(InteractionType.ContextMenu, DisplayName = "Add Structure from JSON...", Icon = "ServiceStudio.Framework/Images/Structure.ico")]
        public sealed class CreateStructureFromJsonContextMenu : AutoRegistryCommand<CreateStructureFromJsonContextMenu, IFolder>
        {
            protected override bool InnerAppliesTo(IFolder target)
            {
                // == is an exact ordinal comparison, so a name differing only in case does not
                // match.
                return target.Name == global::StringResources.LookupString(288848);
            }
            protected override CommandResult InnerExecute(IFolder target, IPresenter targetPresenter)
            {
                // No folder is passed, so any created structure keeps whatever folder the editor
                // assigns.
                return StructureFromJsonEditorProvider.Show(targetPresenter.Aggregator(), MergeContext.None, target.OwnerESpace, null);
            }
        }

        [Command(InteractionType.ContextMenu, DisplayName = "Add Structure from JSON...", Icon = "ServiceStudio.Framework/Images/Structure.ico")]
        public sealed class CreateStructureFromJsonFromModelFolderContextMenu : AutoRegistryCommand<CreateStructureFromJsonFromModelFolderContextMenu, ModelFolder>
        {
            protected override bool InnerAppliesTo(ModelFolder target)
            {
                return target.ESpaceTreeFolder == BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.Structures;
            }
            protected override CommandResult InnerExecute(ModelFolder target, IPresenter targetPresenter)
            {
                var result = StructureFromJsonEditorProvider.Show(targetPresenter.Aggregator(), MergeContext.None, target.OwnerESpace, target);
                // A null result short-circuits through ?. to null; only the first Structure among
                // the returned objects is moved into the folder.
                var structure = result?.Objects.OfType<Structure>().FirstOrDefault();
                if (structure is not null)
                    structure.Folder = target;

                // The editor's result is returned unchanged, including null.
                return result;
            }
        }
    }

}
