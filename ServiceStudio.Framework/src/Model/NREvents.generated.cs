/*
 * Models three client-side UI lifecycle events (after fetch, destroy and initialize) as nested
 * classes of NREvents. Each event's nested Kind describes it to the model framework: the tag used
 * to identify it, its display and documentation names, which parent kinds may hold it, its
 * property and child-collection metadata, and factories that build an instance from an ObjectKey.
 * The ScopeCache and ScopeEntry classes link each event into scope lookup by handing the typed
 * owner to their base classes and reading it back through a cast Owner property.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class NREvents
    {
        public sealed partial class OnAfterFetch : AbstractClientSideEvent, IUILifeCycleEvent, global::BridaNia.Model.IObject, IObjectSignature
        {
            private class OnAfterFetchScopeEntry : AbstractClientSideEvent.AbstractClientSideEventScopeEntry
            {
                private OnAfterFetch Owner
                {
                    // The explicit cast throws InvalidCastException if OwnerObject is some other
                    // type, and returns null if it is null.
                    get { return (OnAfterFetch)OwnerObject; }
                }

                /// <summary>
                /// Taking an OnAfterFetch rather than any AbstractObject lets only that event type
                /// be supplied as owner through this constructor.
                /// </summary>
                public OnAfterFetchScopeEntry(ScopeEntry parent, AbstractObject context, OnAfterFetch owner)
                    : base(parent, context, owner)
                {
                }
            }
        }

        public sealed partial class OnDestroy : AbstractLifecycleEvent, IUILifeCycleEvent, global::BridaNia.Model.IObject, IObjectSignature
        {
            /// <summary>
            /// Acts as the single description of OnDestroy that the framework consults for naming,
            /// placement, property layout and instance creation.
            /// </summary>
            public sealed class Kind : AbstractLifecycleEventKind<Kind>
            {
                public override string TagName
                {
                    // The tag carries the "NREvents." prefix, while DocName below is the bare
                    // "OnDestroy", so the two names are not interchangeable.
                    get { return "NREvents.OnDestroy"; }
                }

                public override string DisplayName
                {
                    get { return "On Destroy"; }
                }

                public override bool ExcludeFromAutoDoc
                {
                    // Returning true keeps this event out of automatically produced documentation,
                    // even though it still has a DocName.
                    get { return true; }
                }

                /// <summary>
                /// The loader and merge factories both build a new OnDestroy with the given key, so
                /// an event read from storage and one created during a merge start out alike.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new OnDestroy(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new OnDestroy(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both checks must pass: a parent kind that the base rules accept but that
                    // does not derive from AbstractWebInteractiveContentNodeKind is rejected, and
                    // so is a web interactive content kind that the base rules refuse.
                    return BaseIsAllowedInKind(parentKind) && parentKind is NRNodes.AbstractWebInteractiveContentNodeKind;
                }

                public override string DocName
                {
                    get { return "OnDestroy"; }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.NREventsOnDestroy; }
                }

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Yielded in order, the destination property comes first and the
                        // scalability warning second; consumers that enumerate Properties see this
                        // sequence.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractClientSideEvent.DestinationPropertyDescriptor, AbstractClientSideEvent.DestinationPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractLifecycleEvent.ScalabilityWarningPropertyDescriptor, AbstractLifecycleEvent.ScalabilityWarningPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    // An empty sequence, rather than null, lets callers enumerate runtime
                    // properties without a null check.
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Arguments and metadata are the child collections declared here, both
                        // reused from AbstractClientSideEvent's shared metadata.
                        yield return AbstractClientSideEvent.ArgumentsCollectionMetadata;
                        yield return AbstractClientSideEvent.MetadataCollectionMetadata;
                    }
                }

                public Kind()
                {
                }
            }

            /// <summary>
            /// Supplies OnDestroy's scope entries by delegating to the lifecycle-event base cache.
            /// </summary>
            private class OnDestroyScopeCache : AbstractLifecycleEvent.AbstractLifecycleEventScopeCache
            {
                private OnDestroy Owner
                {
                    get { return (OnDestroy)owner; }
                }

                public OnDestroyScopeCache(OnDestroy owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Only the inherited entries are added; OnDestroy contributes no entries of
                    // its own.
                    base.AddEntries();
                }
            }

            private class OnDestroyScopeEntry : AbstractLifecycleEvent.AbstractLifecycleEventScopeEntry
            {
                private OnDestroy Owner
                {
                    get { return (OnDestroy)OwnerObject; }
                }

                public OnDestroyScopeEntry(ScopeEntry parent, AbstractObject context, OnDestroy owner)
                    : base(parent, context, owner)
                {
                }
            }
        }

        public sealed partial class OnInitialize : AbstractLifecycleEvent, IUILifeCycleEvent, global::BridaNia.Model.IObject, IObjectSignature
        {
            public sealed partial class Kind : AbstractLifecycleEventKind<Kind>
            {
                public override string TagName
                {
                    // As with OnDestroy, the tag is prefixed with "NREvents." while DocName is
                    // not.
                    get { return "NREvents.OnInitialize"; }
                }

                public override string DisplayName
                {
                    get { return "On Initialize"; }
                }

                public override bool ExcludeFromAutoDoc
                {
                    get { return true; }
                }

                /// <summary>
                /// Loader and merge paths construct OnInitialize identically from the key.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new OnInitialize(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new OnInitialize(key);
                }

                public override string DocName
                {
                    get { return "OnInitialize"; }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    // Declares no runtime properties, returning an empty sequence.
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                public Kind()
                {
                }
            }

            private partial class OnInitializeScopeCache : AbstractLifecycleEvent.AbstractLifecycleEventScopeCache
            {

                public OnInitializeScopeCache(OnInitialize owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Defers entirely to the base cache, so the scope seen from an OnInitialize
                    // matches that of any lifecycle event.
                    base.AddEntries();
                }
            }

            private partial class OnInitializeScopeEntry : AbstractLifecycleEvent.AbstractLifecycleEventScopeEntry
            {

                /// <summary>
                /// The typed owner is passed straight to the base entry along with the parent entry
                /// and context.
                /// </summary>
                public OnInitializeScopeEntry(ScopeEntry parent, AbstractObject context, OnInitialize owner)
                    : base(parent, context, owner)
                {
                }
            }
        }
    }
}
