/*
 * Manages the four child collections of a conditional-start process node: activity output
 * parameters, activity callbacks, activity actions and event filters. During load,
 * InitializeCollectionDuringLoad swaps each existing collection for a writable one sized to the
 * expected capacity and carries over any items already present. After load, the explicit IParent
 * implementations add, remove and update children. They run each collection edit inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then raise the node's change notifications.
 * GetChildCollectionMetadataForKind and the per-child GetChildCollectionMetadata methods route a
 * child to its collection by kind. Any collection index or kind not handled here falls through to
 * the base activity class.
 */
using GoldParser;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Processes.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {

        public sealed partial class ConditionalStart : AbstractNamedProcessActivity, BridaNia.Model.Processes.Nodes.IConditionalStartNode, BridaNia.Model.Processes.Nodes.IConditionalStartNodeSignature, ITriggerWithFiltersOwner, ITriggerOwner, Interfaces.IParent<AbstractActivityElementAction>, Interfaces.IParent<Flows.AbstractActivityCallback>, Interfaces.IParent<Model.EventFilter>, Interfaces.IParent<Variables.ActivityOutput>
        {
            /// <summary>
            /// Called while loading, before children are read, to replace the collection for the
            /// given index with one that can hold capacity items. Each case first asserts that the
            /// current collection is in the state the loader expects. It then either builds a fresh
            /// collection or rebuilds it around the items already present. Indexes not listed here
            /// belong to the base class.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.ActivityOutputParameters:
                        // With the feature flag off, the current collection must be read-only.
                        // With it on, a writable collection is also accepted when this index may
                        // hold system objects. MustBeTrue asserts whichever condition applies.
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            _activityOutputParameters.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (_activityOutputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }

                        // When nothing is present yet, a new sequence of exactly capacity slots
                        // replaces the current collection.
                        if (_activityOutputParameters.IsEmpty())
                        {
                            _activityOutputParameters = Collections.CreateSSSequence<Variables.ActivityOutput>(this, ActivityOutputParametersCollectionMetadata, capacity);
                        }
                        else
                        {
                            (_activityOutputParameters.All(x => x.FromSystemStructure)).MustBeTrue();
                            // Items already present must all come from the system structure, which
                            // the assertion above checks. They are kept by building a larger
                            // collection and copying them over. For example, capacity 3 with 2
                            // existing outputs gives a new sequence sized 5.
                            var oldCollection = _activityOutputParameters;
                            _activityOutputParameters = Collections.CreateSSSequence<Variables.ActivityOutput>(this, ActivityOutputParametersCollectionMetadata, capacity + oldCollection.Count);
                            // The old items are copied after the field points at the new
                            // collection, so they sit ahead of any children the loader adds next.
                            _activityOutputParameters.AddAll(oldCollection);
                        }

                        break;
                    // Same check-then-rebuild pattern as the output parameters, but the callbacks
                    // use an unordered collection rather than a sequence.
                    case CollectionIndex.ActivityCallbacks:
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            _activityCallbacks.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (_activityCallbacks.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }

                        if (_activityCallbacks.IsEmpty())
                        {
                            _activityCallbacks = Collections.CreateSSCollection<Flows.AbstractActivityCallback>(this, ActivityCallbacksCollectionMetadata, capacity);
                        }
                        else
                        {
                            (_activityCallbacks.All(x => x.FromSystemStructure)).MustBeTrue();
                            // The existing system-structure callbacks are kept. The new collection
                            // is sized for them plus the capacity the loader asked for.
                            var oldCollection = _activityCallbacks;
                            _activityCallbacks = Collections.CreateSSCollection<Flows.AbstractActivityCallback>(this, ActivityCallbacksCollectionMetadata, capacity + oldCollection.Count);
                            _activityCallbacks.AddAll(oldCollection);
                        }

                        break;
                    // Actions follow the same pattern: assert the expected read-only state, then
                    // create the collection or rebuild it around the system-structure items.
                    case CollectionIndex.ActivityActions:
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            _activityActions.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (_activityActions.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }

                        if (_activityActions.IsEmpty())
                        {
                            _activityActions = Collections.CreateSSCollection<AbstractActivityElementAction>(this, ActivityActionsCollectionMetadata, capacity);
                        }
                        else
                        {
                            (_activityActions.All(x => x.FromSystemStructure)).MustBeTrue();
                            // Sized as capacity plus the actions already present. With capacity 0
                            // and 1 existing action, the new collection has room for exactly that
                            // one.
                            var oldCollection = _activityActions;
                            _activityActions = Collections.CreateSSCollection<AbstractActivityElementAction>(this, ActivityActionsCollectionMetadata, capacity + oldCollection.Count);
                            _activityActions.AddAll(oldCollection);
                        }

                        break;
                    // Event filters follow the same pattern and, like the callbacks and actions,
                    // use an unordered collection.
                    case CollectionIndex.EventFilters:
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            _eventFilters.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (_eventFilters.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }

                        if (_eventFilters.IsEmpty())
                        {
                            _eventFilters = Collections.CreateSSCollection<EventFilter>(this, EventFiltersCollectionMetadata, capacity);
                        }
                        else
                        {
                            (_eventFilters.All(x => x.FromSystemStructure)).MustBeTrue();
                            var oldCollection = _eventFilters;
                            _eventFilters = Collections.CreateSSCollection<EventFilter>(this, EventFiltersCollectionMetadata, capacity + oldCollection.Count);
                            _eventFilters.AddAll(oldCollection);
                        }

                        break;
                    // Any other collection index is initialized by the base activity class.
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            /// <summary>
            /// Reports emptiness through the public properties for the four collections owned here.
            /// Every other index is answered by the base class.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.ActivityOutputParameters:
                        return ActivityOutputParameters.IsEmpty();
                    case CollectionIndex.ActivityCallbacks:
                        return ActivityCallbacks.IsEmpty();
                    case CollectionIndex.ActivityActions:
                        return ActivityActions.IsEmpty();
                    case CollectionIndex.EventFilters:
                        return EventFilters.IsEmpty();
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            /// <summary>
            /// Adds an output parameter while holding the scope-cache guard. The isLazyLoading flag
            /// is passed through unchanged.
            /// </summary>
            void Interfaces.IParent<Variables.ActivityOutput>.AddChild(Variables.ActivityOutput child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Initialize is called before every add and its result is assigned back. This
                    // keeps the property pointing at the collection that Add then acts on.
                    ActivityOutputParameters = ActivityOutputParameters.Initialize(this, ActivityOutputParametersCollectionMetadata);
                    // AndCheckResult asserts on the value Add returns, so a rejected add does not
                    // go unnoticed.
                    ActivityOutputParameters.Add(child).AndCheckResult();
                });

                // Notifications are raised only after the guarded change has completed. The
                // child-added hook runs before the collection-update event.
                OnAfterChildAdded(child);
                OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildCreated);
            }

            void Interfaces.IParent<Variables.ActivityOutput>.RemoveChild(Variables.ActivityOutput child)
            {
                // The position is read before removal because OnAfterChildRemoved needs the index
                // the child had. Once RemoveAt runs, IndexOf can no longer find it.
                int indexInParent = ActivityOutputParameters.IndexOf(child).AndCheckResult();

                // Removal always passes false for the lazy-loading flag to the scope-cache guard.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    ActivityOutputParameters.RemoveAt(indexInParent);
                });

                // On removal the order is the reverse of adding: the collection-update event fires
                // first, then the child-removed hook with the saved index.
                OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards the original change metadata and its owner, so the collection-update event
            /// records which property changed on the child. The ignoreChangeTracking flag is passed
            /// through as given.
            /// </summary>
            void Interfaces.IParent<Variables.ActivityOutput>.OnChildUpdate(Variables.ActivityOutput child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The child argument is not consulted, so every output parameter maps to the
            /// output-parameters collection.
            /// </summary>
            CollectionMetadata Interfaces.IParent<Variables.ActivityOutput>.GetChildCollectionMetadata(Variables.ActivityOutput child)
            {
                return ActivityOutputParametersCollectionMetadata;
            }

            /// <summary>
            /// Returns the live collection rather than a copy of its contents.
            /// </summary>
            ISSCollection<Variables.ActivityOutput> Interfaces.IParent<Variables.ActivityOutput>.GetChildCollection(Variables.ActivityOutput child)
            {
                return ActivityOutputParameters;
            }

            /// <summary>
            /// Same add sequence as for output parameters: initialize, add with a checked result,
            /// then the child-added hook followed by the collection-update event.
            /// </summary>
            void Interfaces.IParent<Flows.AbstractActivityCallback>.AddChild(Flows.AbstractActivityCallback child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    ActivityCallbacks = ActivityCallbacks.Initialize(this, ActivityCallbacksCollectionMetadata);
                    ActivityCallbacks.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);
                OnCollectionUpdate(ActivityCallbacksCollectionMetadata, UpdateReason.ChildCreated);
            }

            void Interfaces.IParent<Flows.AbstractActivityCallback>.RemoveChild(Flows.AbstractActivityCallback child)
            {
                // Callbacks are removed by value, not by position, so no index is looked up.
                // OnAfterChildRemoved receives -1 as the index.
                int indexInParent = -1;

                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    // AndCheckResult asserts on the value Remove returns for the callback.
                    ActivityCallbacks.Remove(child).AndCheckResult();
                });

                OnCollectionUpdate(ActivityCallbacksCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Raises a child-updated event on the callbacks collection, then runs the
            /// child-updated hook.
            /// </summary>
            void Interfaces.IParent<Flows.AbstractActivityCallback>.OnChildUpdate(Flows.AbstractActivityCallback child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ActivityCallbacksCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every callback, whatever its concrete type, maps to the callbacks collection
            /// metadata.
            /// </summary>
            CollectionMetadata Interfaces.IParent<Flows.AbstractActivityCallback>.GetChildCollectionMetadata(Flows.AbstractActivityCallback child)
            {
                return ActivityCallbacksCollectionMetadata;
            }

            ISSCollection<Flows.AbstractActivityCallback> Interfaces.IParent<Flows.AbstractActivityCallback>.GetChildCollection(Flows.AbstractActivityCallback child)
            {
                return ActivityCallbacks;
            }

            /// <summary>
            /// Actions are added with the same guarded initialize-and-add sequence as the other
            /// child types.
            /// </summary>
            void Interfaces.IParent<AbstractActivityElementAction>.AddChild(AbstractActivityElementAction child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    ActivityActions = ActivityActions.Initialize(this, ActivityActionsCollectionMetadata);
                    ActivityActions.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);
                OnCollectionUpdate(ActivityActionsCollectionMetadata, UpdateReason.ChildCreated);
            }

            void Interfaces.IParent<AbstractActivityElementAction>.RemoveChild(AbstractActivityElementAction child)
            {
                // As with callbacks, actions are removed by value and the removal hook gets -1 as
                // the index.
                int indexInParent = -1;

                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    ActivityActions.Remove(child).AndCheckResult();
                });

                // The collection-update event precedes the removal hook, matching the other
                // removal methods.
                OnCollectionUpdate(ActivityActionsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Child-updated notification for actions: the collection event first, then the hook.
            /// </summary>
            void Interfaces.IParent<AbstractActivityElementAction>.OnChildUpdate(AbstractActivityElementAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ActivityActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every action maps to the actions collection metadata regardless of the child passed.
            /// </summary>
            CollectionMetadata Interfaces.IParent<AbstractActivityElementAction>.GetChildCollectionMetadata(AbstractActivityElementAction child)
            {
                return ActivityActionsCollectionMetadata;
            }

            ISSCollection<AbstractActivityElementAction> Interfaces.IParent<AbstractActivityElementAction>.GetChildCollection(AbstractActivityElementAction child)
            {
                return ActivityActions;
            }

            /// <summary>
            /// Event filters are added under the scope-cache guard with the caller's lazy-loading
            /// flag, followed by the usual notifications.
            /// </summary>
            void Interfaces.IParent<Model.EventFilter>.AddChild(Model.EventFilter child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    EventFilters = EventFilters.Initialize(this, EventFiltersCollectionMetadata);
                    EventFilters.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);
                OnCollectionUpdate(EventFiltersCollectionMetadata, UpdateReason.ChildCreated);
            }

            void Interfaces.IParent<Model.EventFilter>.RemoveChild(Model.EventFilter child)
            {
                // Event filters are removed by value as well, so the index reported to
                // OnAfterChildRemoved is -1.
                int indexInParent = -1;

                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    EventFilters.Remove(child).AndCheckResult();
                });

                OnCollectionUpdate(EventFiltersCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Child-updated notification for event filters, carrying the original change metadata
            /// and owner.
            /// </summary>
            void Interfaces.IParent<Model.EventFilter>.OnChildUpdate(Model.EventFilter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(EventFiltersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every event filter maps to the event-filters collection metadata.
            /// </summary>
            CollectionMetadata Interfaces.IParent<Model.EventFilter>.GetChildCollectionMetadata(Model.EventFilter child)
            {
                return EventFiltersCollectionMetadata;
            }

            ISSCollection<Model.EventFilter> Interfaces.IParent<Model.EventFilter>.GetChildCollection(Model.EventFilter child)
            {
                return EventFilters;
            }

            /// <summary>
            /// Chooses a collection from an object kind. Output parameters and event filters match
            /// by reference equality against their single kind instances. Callback and action kinds
            /// match by type test, so any subclass of those kind types is routed to the callbacks
            /// or actions collection.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // The cast to object forces reference comparison, so only that exact kind instance
                // matches, not a kind that merely compares equal.
                if ((object)kind == Variables.AbstractActivityOutputKind<Variables.ActivityOutput.Kind>.Instance)
                {
                    return ActivityOutputParametersCollectionMetadata;
                }
                else if (kind is Flows.AbstractActivityCallbackKind)
                {
                    return ActivityCallbacksCollectionMetadata;
                }
                else if (kind is AbstractActivityElementActionKind)
                {
                    return ActivityActionsCollectionMetadata;
                }
                else if ((object)kind == AbstractObjectKind<Model.EventFilter.Kind>.Instance)
                {
                    return EventFiltersCollectionMetadata;
                }
                else
                {
                    // Any kind not matched above is resolved by the base activity class.
                    return base.GetChildCollectionMetadataForKind(kind);
                }
            }

            /// <summary>
            /// New conditional starts fall back to the Anytime trigger when no event trigger has
            /// been set.
            /// </summary>
            public global::BridaNia.Model.Implementation.Enumerations.Trigger EventTriggerDefaultValue => global::BridaNia.Model.Implementation.Enumerations.Trigger.Anytime;
        }
    }

}
