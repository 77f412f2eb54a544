/*
 * Adds the "Create Database View from Entity" command under the Advanced group, gated by the
 * DataSetView model feature. It creates a view in the entity's OwnerESpace, named after the
 * entity.
 */
using ServiceStudio.Model;
using ServiceStudio.Presenter;
 
namespace ServiceStudio.Commands
{
    /// <summary>
    /// Holds all Command Definitions for Database Views.
    /// </summary>
    public static class DatabaseViewCommands
    {
        [Command(InteractionType.All, "Create Database View from Entity",
            ParentDisplayName = "Advanced",
            ModelFeature = "ModelFeature_DataSetView")]
        public sealed class CreateDatabaseViewFromEntity : AutoRegistryCommand<CreateDatabaseViewFromEntity, AbstractEntity>
        {
            /// <summary>
            /// Client entities never get this command.
            /// </summary>
            protected override bool InnerAppliesTo(AbstractEntity target) => !target.IsClientEntity;

            protected override CommandResult InnerExecute(AbstractEntity target)
            {
                // The view name is the entity name plus "View", so an entity named Customer gives
                // CustomerView. The new view is returned as the selection.
                return CommandResult.SelectNew(new DataSetView(target.OwnerESpace, target.Name + "View"));
            }
        }
    }
}
