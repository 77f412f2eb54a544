/*
 * Gives the OnRender event's kind its property list: the destination descriptor and then the
 * scalability-warning descriptor, each paired with its metadata. Because GetEnumerator is an
 * iterator, it yields the same two pairs afresh on every enumeration.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Mobile.Events;
using System.Collections.Generic;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;

namespace ServiceStudio.Model
{
    public static partial class NREvents
    {
        public sealed partial class OnRender : AbstractLifecycleEvent, IUILifeCycleEvent
        {
            public sealed partial class Kind : AbstractLifecycleEventKind<Kind>
            {
                public override IEnumerator<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator()
                {
                    // Casting to PropertyDescriptor makes the pair match the enumerator's declared
                    // element type.
                    yield return Pair.Create((PropertyDescriptor)AbstractClientSideEvent.DestinationPropertyDescriptor, AbstractClientSideEvent.DestinationPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractLifecycleEvent.ScalabilityWarningPropertyDescriptor, AbstractLifecycleEvent.ScalabilityWarningPropertyMetadata);
                }
            }
        }
    }
}
