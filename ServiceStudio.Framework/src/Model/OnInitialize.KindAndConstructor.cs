/*
 * Gives the OnInitialize event its kind and its constructor. The kind's GetEnumerator reports two
 * properties, destination and then scalability warning, each paired with its metadata. The
 * constructor first lets the base class initialize with the context and model object. It then runs
 * the setup steps for text resources, arguments and metadata, in that order.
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
        public sealed partial class OnInitialize : AbstractLifecycleEvent, IUILifeCycleEvent
        {
            public sealed partial class Kind : AbstractLifecycleEventKind<Kind>
            {
                public override IEnumerator<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator()
                {
                    yield return Pair.Create((PropertyDescriptor)AbstractClientSideEvent.DestinationPropertyDescriptor, AbstractClientSideEvent.DestinationPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractLifecycleEvent.ScalabilityWarningPropertyDescriptor, AbstractLifecycleEvent.ScalabilityWarningPropertyMetadata);
                }
            }

            /// <summary>
            /// These attributes silence code-analysis rule CA1725 for the context and modelObject
            /// parameters.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "context", Justification = "Generated names.")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "modelObject", Justification = "Generated names.")]
            public OnInitialize(AbstractObject context, AbstractObject modelObject) :base(context, modelObject) {
                // This call runs only after the base constructor has finished, so the setup steps
                // can rely on the state the base set.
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
