/*
 * Adjusts the property order of a button's click event: after the inherited ordering runs,
 * Destination is moved after ConfirmationMessage and then the OnClick children wrapper is moved
 * after Destination, leaving the three in that sequence.
 */
using System.Linq;
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Events;
using BridaNia.RuntimeCommon;

using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class WebWidgetEvents
    {
        public sealed partial class ButtonOnClick : AbstractSubmitWidgetOnClickEvent, IBuiltinEvent
        {
            protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
            {
                base.CustomizePropertiesOrder(properties);
                // First throws if the list holds no children wrapper for the OnClick collection.
                var childrenWrapperPropertyDescriptor = properties.OfType<ChildrenWrapperPropertyDescriptor>()
                    .First(p => p.CollectionIndex == CollectionIndex.OnClick);
                properties.MoveAfter(DestinationPropertyDescriptor, ConfirmationMessagePropertyDescriptor);
                properties.MoveAfter(childrenWrapperPropertyDescriptor, DestinationPropertyDescriptor);
            }
        }
    }
}
