/*
 * Exposes a web go-to-destination node through the public flow node API by adapting its metadata,
 * text resources, metadata creation and translations. It also changes the destination under the
 * node's write lock, recording the change for undo, moving the referer registration from the old
 * target to the new one, and keeping the previous value when a reference is replaced by null.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model.Enumerations;
using BridaNia.ServiceStudio.ShortcutKeys;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Undo.Operations;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class GoToWebDestination : AbstractGoToDestinationNode, BridaNia.Model.IFlowNode, BridaNia.Model.UI.Web.IGoToDestination
        {
            /// <summary>
            /// Wraps Metadata through a getter, so the sequence reads the current metadata each
            /// time, and exposes each item as itself.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata => new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources
            {
                get
                {
                    // A node without text resources yields an empty sequence instead of null.
                    IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
                    return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy) => API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });

            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

            public sealed override AbstractGoToDestinationNodeKind AbstractGoToDestinationNodeKind => AbstractGoToDestinationNodeKind<Kind>.Instance;

            /// <summary>
            /// Does nothing when the same instance is set again. Otherwise, inside the write lock,
            /// it records the undo field change before assigning, registers this node as a referer
            /// of the new value and removes it from the old one, then raises the property update.
            /// </summary>
            private void SetDestination(IWebDestinationWithUrl value, SetReason reason)
            {
                if (!ReferenceEquals(_destination, value))
                {
                    EnterWriteLock();
                    try
                    {
                        IWebDestinationWithUrl oldValue = _destination;

                        Operations.CreateChangeField(this, _destinationGetter, _destinationSetter, DestinationPropertyDescriptor.PropertyCSharpType);
                        _destination = value;

                        if (_destination is not null)
                        {
                            _destination.AsAbstractObject.AddReferer(this);
                        }

                        if (oldValue is not null)
                        {
                            oldValue.AsAbstractObject.RemoveReferer(this);
                        }

                        // A null set with ReferenceReplaced on a live node keeps the old
                        // destination as PreviousDestinationValue. A non-null value clears it, and
                        // any other null set leaves it unchanged.
                        if (value is null)
                        {
                            if (reason == SetReason.ReferenceReplaced && !IsZombie)
                            {
                                IReferedByName baseValue = oldValue;
                                PreviousDestinationValue = new PreviousValue(this, baseValue);
                            }
                        }
                        else
                        {
                            PreviousDestinationValue = null;
                        }

                        OnPropertyUpdate(DestinationPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            BridaNia.Model.UI.IUIFlowNodeSignature BridaNia.Model.UI.Web.IGoToDestination.Destination
            {
                get => (BridaNia.Model.UI.IUIFlowNodeSignature)Destination;
                // Incoming values go through TryCast to IWebDestinationWithUrl before the normal
                // Destination setter runs.
                set => Destination = this.TryCast<IWebDestinationWithUrl>(value, nameof(Destination));
            }
        }
    }
}
