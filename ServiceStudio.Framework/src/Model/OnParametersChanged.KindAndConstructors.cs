/*
 * Gives the OnParametersChanged event its kind and its constructor. The kind enumerates the
 * destination and then the scalability-warning property descriptors, each with its metadata. It
 * yields them again on every enumeration because it is an iterator. Construction passes the
 * context and model object to the base class, then sets up text resources, arguments and metadata
 * in sequence.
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
        public sealed partial class OnParametersChanged : AbstractLifecycleEvent, IUILifeCycleEvent
        {
            public sealed partial class Kind : AbstractLifecycleEventKind<Kind>
            {
                public override IEnumerator<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator()
                {
                    // Without the cast, type inference would use the descriptor's own static type
                    // rather than the PropertyDescriptor that the return type needs.
                    yield return Pair.Create((PropertyDescriptor)AbstractClientSideEvent.DestinationPropertyDescriptor, AbstractClientSideEvent.DestinationPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractLifecycleEvent.ScalabilityWarningPropertyDescriptor, AbstractLifecycleEvent.ScalabilityWarningPropertyMetadata);
                }
            }

            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "context", Justification = "Generated names.")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "modelObject", Justification = "Generated names.")]
            public OnParametersChanged(AbstractObject context, AbstractObject modelObject) :base(context, modelObject) {
                Constructor();
            }

            /// <summary>
            /// The steps always run in this order: text resources, then arguments, then metadata.
            /// Since this method is private and called only from the constructor, they run once per
            /// constructed event.
            /// </summary>
            private void Constructor() {
                ConstructorForTextResources();
                ConstructorForArguments();
                ConstructorForMetadata();
            } 
        }
    }
}
