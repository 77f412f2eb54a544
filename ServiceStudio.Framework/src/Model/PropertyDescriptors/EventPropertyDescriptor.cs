/*
 * Describes a TriggerEvent's by-name reference to a WebBlockCustomEvent. The root for its
 * predefined values is the web block that contains the node, found with FindParent<IWebBlock>, not
 * the default root.
 */
using static global::ServiceStudio.Model.NRNodes;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;
using System;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class EventPropertyDescriptor : ReferedByNamePropertyDescriptor<TriggerEvent, WebBlockCustomEvent>
    {
        public EventPropertyDescriptor(PropertyDescriptorInfo info, Func<TriggerEvent, PropertyMetadata> metadataGetter,
            Func<TriggerEvent, WebBlockCustomEvent> propertyGetter, Action<TriggerEvent, WebBlockCustomEvent> propertySetter,
            Func<TriggerEvent, PreviousValue> previousValueGetter, Action<TriggerEvent, PreviousValue> previousValueSetter) : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
        {
        }

        public override AbstractObject GetPredefinedValuesRoot(TriggerEvent obj)
        {
            return obj.FindParent<IWebBlock>().AsAbstractObject;
        }
    }
}
