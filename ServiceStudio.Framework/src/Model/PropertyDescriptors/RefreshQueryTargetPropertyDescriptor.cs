/*
 * Describes the target property of a refresh-query node, a reference kept by name so that a broken
 * target still shows and reports its old name through the inherited previous-value handling.
 * Choices come from the grandparent reached by casting the node's parent to a screen action flow,
 * so the node must sit in such a flow. A target counts as valid only when its parent is a
 * WebPreparation or it is a WebScreenDataSet or DataScreenActionFlow; this replaces the base
 * non-empty-name rule.
 */
using System;
using ServiceStudio.Verify;
using ServiceStudio.Commands;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using FlowsSS = ServiceStudio.Model.Flows;



namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Refresh targets are searched two levels above the node, in the parent of its screen action
    /// flow.
    /// </summary>
    public class RefreshQueryTargetPropertyDescriptor : ReferedByNamePropertyDescriptor<Nodes.RefreshQuery, IRefreshQueryTarget>
    {
        /// <summary>
        /// All accessors go to the base, which stores the previous-value pair and uses it when a
        /// target no longer converts.
        /// </summary>
        public RefreshQueryTargetPropertyDescriptor(
            PropertyDescriptorInfo info,
            Func<Nodes.RefreshQuery, PropertyMetadata> metadataGetter,
            Func<Nodes.RefreshQuery, IRefreshQueryTarget> propertyGetter,
            Action<Nodes.RefreshQuery, IRefreshQueryTarget> propertySetter,
            Func<Nodes.RefreshQuery, PreviousValue> previousValueGetter,
            Action<Nodes.RefreshQuery, PreviousValue> previousValueSetter

            )
            : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
        {
        }

        /// <inheritdoc/>
        public override AbstractObject GetPredefinedValuesRoot(Nodes.RefreshQuery obj) => ((FlowsSS.AbstractScreenActionFlow)obj.GetParent()).GetParent();

        /// <inheritdoc />
        protected override Boolean InnerIsValid(Nodes.RefreshQuery obj, IRefreshQueryTarget value)
            => ((IModelObject)value).GetParent() is FlowsSS.WebPreparation || value is NRNodes.WebScreenDataSet ||
               value is NRFlows.DataScreenActionFlow;
    }
}
