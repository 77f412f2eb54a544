using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using Switch = ServiceStudio.Model.Nodes.Switch;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    public sealed class SwitchConditionWrapperPropertyDescriptor : CopyFromUnusedWrapperPropertyDescriptor<Switch, SwitchCondition, AbstractExpression>
    {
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
