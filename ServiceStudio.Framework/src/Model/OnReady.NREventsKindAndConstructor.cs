/*
 * Gives the OnReady event its kind and its constructor. The kind's GetEnumerator yields two
 * descriptor and metadata pairs, destination first and scalability warning second. After the base
 * constructor has stored the context and model object, the private Constructor method runs the
 * text-resource, argument and metadata setup steps in that order.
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
        public sealed partial class OnReady : AbstractLifecycleEvent, IUILifeCycleEvent
        {
            public sealed partial class Kind : AbstractLifecycleEventKind<Kind>
            {
                public override IEnumerator<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator()
                {
                    // The cast to PropertyDescriptor lets Pair.Create produce the exact pair type
                    // that the enumerator declares.
                    yield return Pair.Create((PropertyDescriptor)AbstractClientSideEvent.DestinationPropertyDescriptor, AbstractClientSideEvent.DestinationPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractLifecycleEvent.ScalabilityWarningPropertyDescriptor, AbstractLifecycleEvent.ScalabilityWarningPropertyMetadata);
                }
            }

            /// <summary>
            /// These two attributes turn off the CA1725 naming check for each constructor
            /// parameter.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "context", Justification = "Generated names.")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "modelObject", Justification = "Generated names.")]
            public OnReady(AbstractObject context, AbstractObject modelObject) :base(context, modelObject) {
                // The setup runs after base initialization, once per new OnReady instance.
                Constructor();
            }

            private void Constructor() {
                ConstructorForTextResources();
                ConstructorForArguments();
                ConstructorForMetadata();
            } 
        }
    }
}
