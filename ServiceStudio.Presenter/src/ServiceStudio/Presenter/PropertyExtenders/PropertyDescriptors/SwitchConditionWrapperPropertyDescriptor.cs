using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using System.Linq;
using Switch = ServiceStudio.Model.Nodes.Switch;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    public sealed class SwitchConditionWrapperPropertyDescriptor : CopyFromUnusedWrapperPropertyDescriptor<Switch, SwitchCondition, AbstractExpression>
    {
        /// <summary>
        /// Shows the value of a switch condition; the unused conditions are offered as values to
        /// copy from, each labelled by its position among them. When numbered, the row carries
        /// the condition's position among the switch's used conditions (ordered by their link), so
        /// the rows of one switch get distinct names.
        /// </summary>
        public SwitchConditionWrapperPropertyDescriptor(SwitchCondition condition, IEnumerable<SwitchCondition> unusedConditions, bool numbered = false)
            : base(SwitchCondition.ValuePropertyDescriptor,
                numbered ? "Condition" + GetPosition(condition) : SwitchCondition.ValuePropertyDescriptor.Name,
                numbered ? "Condition #{0}".F(GetPosition(condition)) : "Condition",
                null, null, condition, unusedConditions,
                new ConditionLabelFormatter { Conditions = unusedConditions ?? new List<SwitchCondition>() }.FormatLabel)
        {
        }

        /// <summary>
        /// One-based position of the condition among the used conditions of its switch.
        /// </summary>
        private static int GetPosition(SwitchCondition condition)
        {
            var usedConditions = (condition.Parent as Switch)?.Conditions.Where(c => !c.IsUnused).OrderBy(c => c.Link.Index).ToList();
            return usedConditions == null ? 1 : usedConditions.IndexOf(condition) + 1;
        }

        private sealed class ConditionLabelFormatter
        {
            public IEnumerable<SwitchCondition> Conditions;

            internal string FormatLabel(SwitchCondition condition)
            {
                // Labels are one-based, so the first condition shows as "Condition #1". A
                // condition not found in the list gets index -1 and shows as "Condition #0".
                return "Condition #{0}".F(Conditions.IndexOf(condition) + 1);
            }
        }
    }
}
