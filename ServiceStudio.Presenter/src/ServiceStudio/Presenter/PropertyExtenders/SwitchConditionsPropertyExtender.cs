/*
 * Builds the property list for a Switch node's conditions. Used conditions come first, ordered by
 * their link index, and each one is wrapped in a descriptor that also receives the list of unused
 * conditions. Each unused condition then follows as a numbered property. The list is produced
 * lazily, and a Switch with no conditions list yields nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using Switch = ServiceStudio.Model.Nodes.Switch;

namespace ServiceStudio.Presenter.PropertyExtenders
{
    public sealed class SwitchConditionsPropertyExtender : AutoRegistryPropertyExtender<SwitchConditionsPropertyExtender, Switch>
    {
        protected override IEnumerable<PropertyDescriptor> GetProperties(Switch swtch, MergeContext mergeContext, bool forFindText)
        {
            if (swtch.Conditions != null)
            {
                // Unused conditions are collected before any used ones are yielded, so every
                // used-condition descriptor gets the same complete list.
                var conditions = new List<SwitchCondition>(swtch.Conditions.Where(c => c.IsUnused));
                foreach (var condition in swtch.Conditions.Where(c => !c.IsUnused).OrderBy(c => c.Link.Index))
                {
                    PropertyDescriptor propertyDescriptor = new SwitchConditionWrapperPropertyDescriptor(condition, conditions, true);
                    yield return propertyDescriptor;
                }
                // Numbering starts at 1. The post-increment sits in the last formatted argument,
                // so the name, display name and description of one condition share the same
                // number: three unused conditions give Value1, Value2 and Value3.
                int i = 1;
                foreach (var condition in conditions)
                {
                    PropertyDescriptor propertyDescriptor = new UnusedPropertyDescriptor<Switch, SwitchCondition, AbstractExpression>(SwitchCondition.ValuePropertyDescriptor, $"Value{i.ToString()}", StringUtils.F(PresenterConstants.PropertyDisplayNames.UnusedSwitchCondition, i), StringUtils.F(PresenterConstants.PropertyDescriptions.UnusedSwitchCondition, i++), StringResources.LookupString(201662), null, condition);
                    yield return propertyDescriptor;
                }
            }
        }
    }
}
