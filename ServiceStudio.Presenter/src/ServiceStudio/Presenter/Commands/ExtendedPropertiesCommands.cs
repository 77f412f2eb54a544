/*
 * Provides a property-suggestion command that deletes an extended property, using the shared
 * delete shortcut for assignments, properties and elements.
 */
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter.Commands
{
    public static class ExtendedPropertiesCommands
    {
        /// <summary>
        /// Command to delete an extended property
        /// </summary>
        [Command(InteractionType.PropertySuggestions, Icon = "ServiceStudio.Common/Images/Delete.ico", ShortcutDescription = "Delete Extended Property", ShortcutGroup = ShortcutGroup.Common, ShortcutPosition = 12 )]
        public sealed class DeleteExtendedProperty : PropertyCommand<DeleteExtendedProperty, AbstractObject>
        {
            #region Protected methods

            /// <summary>
            /// Deletes the object itself and ignores the property descriptor; returning null
            /// requests no follow-up action.
            /// </summary>
            protected override ServiceStudio.Commands.CommandResult InnerExecute(AbstractObject obj, PropertyDescriptor prop, IPresenter targetPresenter)
            {
                obj.Delete();
                return null;
            }

            protected override bool InnerAppliesTo(AbstractObject obj, PropertyDescriptor prop)
            {
                // The command applies only when the object is an ExtendedProperty.
                return obj is ExtendedProperty;
            }

            public override ShortcutKey  GetShortcutKey(ShortcutKeysMappings mappings)
            {
                // The key comes from the mappings passed in.
                return mappings.DeleteAssignmentOrPropertyOrElementShortcutKey;
            }

            protected override string GetDisplayName(AbstractObject obj, PropertyDescriptor prop)
            {
                // The label reads the current mappings rather than a passed set, so it describes
                // whatever delete shortcut is active.
                return "Delete " + ShortcutKeysMappings.Current.DeleteAssignmentOrPropertyOrElementShortcutKey.GetDescription();
            }
            #endregion
        }
    }
}
