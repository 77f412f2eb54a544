/*
 * Two property-suggestion commands call MoveBefore or MoveAfter on an orderable object, then
 * select the same object and property again. Each applies only when three conditions hold: the
 * object is orderable, it can move in that direction, and the property offers ordering commands.
 * The shortcut key comes from the mappings passed to GetShortcutKey. The menu label reads the key
 * description from ShortcutKeysMappings.Current instead.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.Properties
{
    public static class OrderingCommands
    {
        [Command(InteractionType.PropertySuggestions,
            Icon = "ServiceStudio.Common/Images/MoveUp.ico")]
        public sealed class MoveUpFromProperty : PropertyCommand<MoveUpFromProperty, IObject>
        {
            protected override bool InnerAppliesTo(IObject obj, PropertyDescriptor prop)
            {
                return IsCommandAplicable(obj, prop);
            }

            /// <summary>
            /// This is internal, so other code in the assembly can run the same test. All three
            /// conditions must be true, so a false CanMoveBefore alone is enough to keep the
            /// command out of the suggestions.
            /// </summary>
            internal bool IsCommandAplicable(IObject obj, PropertyDescriptor prop)
            {
                return obj.AsAbstractObject.IsOrderable && obj.CanMoveBefore() && prop.HasOrderingCommands();
            }

            protected override CommandResult InnerExecute(IObject obj, PropertyDescriptor prop)
            {
                // The result selects the moved object with the same property, so a repeated move
                // acts on the same item.
                obj.MoveBefore();
                return CommandResult.Select(obj.AsAbstractObject, prop);
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.MoveUpShortcutKey;
            }

            protected override string GetDisplayName(IObject obj, PropertyDescriptor prop)
            {
                // The two tabs separate the label from the shortcut description: "Move Up", two
                // tabs, then the key text.
                return "Move Up" + "\t\t" + ShortcutKeysMappings.Current.MoveUpShortcutKey.GetDescription();
            }
        }

        [Command(InteractionType.PropertySuggestions,
            Icon = "ServiceStudio.Common/Images/MoveDown.ico")]
        public sealed class MoveDownFromProperty : PropertyCommand<MoveDownFromProperty, IObject>
        {
            protected override bool InnerAppliesTo(IObject obj, PropertyDescriptor prop)
            {
                return IsCommandAplicable(obj, prop);
            }

            internal bool IsCommandAplicable(IObject obj, PropertyDescriptor prop)
            {
                // This is the Move Up test with CanMoveAfter in place of CanMoveBefore.
                return obj.AsAbstractObject.IsOrderable && obj.CanMoveAfter() && prop.HasOrderingCommands();
            }

            protected override CommandResult InnerExecute(IObject obj, PropertyDescriptor prop)
            {
                obj.MoveAfter();
                return CommandResult.Select(obj.AsAbstractObject, prop);
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.MoveDownShortcutKey;
            }

            protected override string GetDisplayName(IObject obj, PropertyDescriptor prop)
            {
                return "Move Down" + "\t\t" + ShortcutKeysMappings.Current.MoveDownShortcutKey.GetDescription();
            }
        }
    }
}
