/*
 * Describes the On Render UI lifecycle event through its Kind, which supplies the tag, display and
 * doc names, the editable properties, the child collections and the parents that may hold it, and
 * builds OnRender instances both when loading and when merging. The nested scope cache and scope
 * entry add no behaviour beyond their lifecycle-event bases; they only expose the owner typed as
 * OnRender. OnReady and OnAfterFetch are also declared here, and the OnAfterFetch kind lists only
 * the destination property.
 */
#nullable disable
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Scope;
using ServiceStudio.Common;
using BridaNia.Model.UI.Mobile.Events;

namespace ServiceStudio.Model
{
    public static partial class NREvents
    {


        public sealed partial class OnReady : AbstractLifecycleEvent, IUILifeCycleEvent
        {
        }

        public sealed partial class OnRender : AbstractLifecycleEvent, IUILifeCycleEvent
        {
            public sealed partial class Kind : NREvents.AbstractLifecycleEventKind<Kind>
            {
                public override string TagName
                {
                    get { return "NREvents.OnRender"; }
                }

                public override string DisplayName => "On Render";

                /// <summary>
                /// Always true, so this kind asks to be left out of generated documentation.
                /// </summary>
                public override bool ExcludeFromAutoDoc
                {
                    get { return true; }
                }

                /// <summary>
                /// The loader path and the merge path both build a plain OnRender from the key, so
                /// a loaded event and a merged event start out the same.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new OnRender(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new OnRender(key);
                }

                /// <summary>
                /// Both checks must pass. A parent that satisfies the base rules but is not a web
                /// interactive content node kind, or a subclass of one, is rejected.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return base.BaseIsAllowedInKind(parentKind)
                           && parentKind is NRNodes.AbstractWebInteractiveContentNodeKind;
                }

                public override string DocName
                {
                    get { return "OnRender"; }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.OnRender; }
                }

                /// <summary>
                /// Yields two pairs in this order: the client-side destination property that other
                /// client events share, then the lifecycle scalability warning.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NREvents.AbstractClientSideEvent.DestinationPropertyDescriptor, NREvents.AbstractClientSideEvent.DestinationPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractLifecycleEvent.ScalabilityWarningPropertyDescriptor, AbstractLifecycleEvent.ScalabilityWarningPropertyMetadata);
                    }
                }

                /// <summary>
                /// The sequence is empty rather than null, so callers can enumerate it without a
                /// check.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
					get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
				}



                /// <summary>
                /// Reuses the argument and metadata collections that client-side events define, in
                /// that order.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractClientSideEvent.ArgumentsCollectionMetadata;
                        yield return AbstractClientSideEvent.MetadataCollectionMetadata;
                    }
                }
            }


            new private class OnRenderScopeCache : NREvents.AbstractLifecycleEvent.AbstractLifecycleEventScopeCache
            {
                /// <summary>
                /// The cast holds as long as the owner is the OnRender passed to the constructor,
                /// which accepts no other type.
                /// </summary>
                private OnRender Owner
                {
                    get { return (OnRender)owner; }
                }

                public OnRenderScopeCache(OnRender owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Adds only the base lifecycle entries; On Render contributes no scope entries of
                /// its own.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }


            new private class OnRenderScopeEntry : NREvents.AbstractLifecycleEvent.AbstractLifecycleEventScopeEntry
            {
                /// <summary>
                /// Narrows the base owner object to OnRender, which is the only owner type the
                /// constructor accepts.
                /// </summary>
                private OnRender Owner
                {
                    get { return (OnRender)OwnerObject; }
                }

                public OnRenderScopeEntry(ScopeEntry parent, AbstractObject context, OnRender owner)
                    : base(parent, context, owner)
                {
                }
            }
        }

        public sealed partial class OnAfterFetch : AbstractClientSideEvent, IUILifeCycleEvent
        {
            public sealed partial class Kind : NREvents.AbstractClientSideEventKind<Kind>
            {
                /// <summary>
                /// Unlike OnRender, this kind lists only the destination property and no
                /// scalability warning.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NREvents.AbstractClientSideEvent.DestinationPropertyDescriptor, NREvents.AbstractClientSideEvent.DestinationPropertyMetadata);
                    }
                }
            }
        }
    }
}
