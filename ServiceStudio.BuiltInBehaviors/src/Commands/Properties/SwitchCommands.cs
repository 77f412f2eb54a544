/*
 * Move-up and move-down suggestions for switch conditions, each bound to a shortcut key. Neither
 * command reorders objects: MoveCondition swaps the value text and link label with the
 * neighbouring condition. The command then selects that neighbour with the same property, so the
 * selection follows the moved content.
 */
using System.Linq;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Model;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Properties;

namespace ServiceStudio.Commands.Properties
{
    public static class SwitchCommands
    {
        /// <summary>
        /// Finds the neighbour whose link index is one lower (up) or one higher (down). For
        /// example, moving the condition at index 2 up swaps its value and label with the one at
        /// index 1 and returns that one. Single throws unless exactly one condition has that index.
        /// </summary>
        static SwitchCondition MoveCondition(SwitchCondition condition, bool up)
        {
            var otherCondition = condition.Parent.Conditions.Single(cond => cond.Link.Index == condition.Link.Index + (up ? -1 : +1));

            // A missing value is carried across as null text.
            string temp = condition.Value == null ? null : condition.Value.GetText();
            condition.SetValue(otherCondition.Value == null ? null : otherCondition.Value.GetText());
            otherCondition.SetValue(temp);

            string tempLabel = condition.Link.Label;
            condition.Link.Label = otherCondition.Link.Label;
            otherCondition.Link.Label = tempLabel;

            return otherCondition;
        }

        [Command(InteractionType.PropertySuggestions, Icon = "ServiceStudio.Common/Images/MoveUp.ico", ShortcutDescription = @"Move Assignment up within an Assign", ShortcutGroup = ShortcutGroup.General, ShortcutPosition = 4)]
        public sealed class MoveUpFromProperty : PropertyCommand<MoveUpFromProperty, SwitchCondition>
        {
            #region Overriden Methods

            protected override bool InnerAppliesTo(SwitchCondition obj, PropertyDescriptor prop)
            {
                // The condition at index 1 cannot move up.
                return obj.Link != null && obj.Link.Index > 1;
            }

            protected override CommandResult InnerExecute(SwitchCondition obj, PropertyDescriptor prop)
            {
                var otherCondition = MoveCondition(obj, true);

                return CommandResult.Select(otherCondition, prop);
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.MoveUpShortcutKey;
            }

            protected override string GetDisplayName(SwitchCondition obj, PropertyDescriptor prop)
            {
                // The label shows the current move-up shortcut after two tabs.
                return "Move Up\t\t" + ShortcutKeysMappings.Current.MoveUpShortcutKey.GetDescription();
            }

            #endregion
        }

        [Command(InteractionType.PropertySuggestions, Icon = "ServiceStudio.Common/Images/MoveDown.ico", ShortcutDescription = @"Move Assignment down within an Assign", ShortcutGroup = ShortcutGroup.General, ShortcutPosition = 5)]
        public sealed class MoveDownFromProperty : PropertyCommand<MoveDownFromProperty, SwitchCondition>
        {
            #region Overriden Methods

            protected override bool InnerAppliesTo(SwitchCondition obj, PropertyDescriptor prop)
            {
                // Down is allowed while the index is below the number of Condition links; for
                // example, with 3 such links, indices 1 and 2 can move down.
                return obj.Link != null && obj.Link.Index < obj.Parent.Links.OfType<Model.Links.Condition>().Count();
            }

            protected override CommandResult InnerExecute(SwitchCondition obj, PropertyDescriptor prop)
            {
                var otherCondition = MoveCondition(obj, false);

                return CommandResult.Select(otherCondition, prop);
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.MoveDownShortcutKey;
            }

            protected override string GetDisplayName(SwitchCondition obj, PropertyDescriptor prop)
            {
                return "Move Down\t\t" + ShortcutKeysMappings.Current.MoveDownShortcutKey.GetDescription();
            }

            #endregion
        }
    }
}
