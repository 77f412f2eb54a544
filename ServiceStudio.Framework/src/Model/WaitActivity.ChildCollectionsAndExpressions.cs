/*
 * Gives the wait activity node of a logic process its child plumbing. It rebuilds its four child
 * collections during load, and answers emptiness and metadata lookups by collection index or
 * object kind. It adds, removes and relays updates for children through one explicit IParent
 * implementation per child type. Every add or remove changes its collection inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and only afterwards raises OnCollectionUpdate and
 * an OnAfterChild hook, so listeners see the collection already changed. The single Timeout
 * expression is kept apart from those collections in its own field, exposed as the only entry of
 * Expressions, and attached or detached through AddExpression and RemoveExpression. Collection
 * indices, kinds and expression properties not handled here fall through to the base class.
 */
#nullable disable
namespace ServiceStudio.Model
{
    using global::System.Linq;
    using System;
    using System.Collections.Generic;
    using System.Runtime;
    using BridaNia.ObjectKeys;
    using BridaNia.Model;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Expressions;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Model.Interfaces;
    using Serialization = ServiceStudio.Serialization;

    public static partial class ProcessNodes
    {
        // Wait activity node of a logic process
        public sealed partial class WaitActivity : ServiceStudio.Model.Interfaces.IParent<AbstractActivityElementAction>, ServiceStudio.Model.Interfaces.IParent<EventFilter>, ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Flows.AbstractActivityCallback>, ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Variables.ActivityOutput>
        {
            /// <summary>
            /// Prepares one child collection, chosen by index, to receive capacity items while the
            /// model is loaded. For each of the four known indices it first asserts the current
            /// collection's state, then either creates a fresh collection or builds a larger one
            /// that keeps the entries already present. Indices not listed here go to the base
            /// class.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    // Child - ServiceStudio.Model.Variables.ActivityOutput
                    case BridaNia.Model.Implementation.CollectionIndex.ActivityOutputParameters:
                        // With the CollectionsContainingSystemObjectAreNotReadOnly feature on, a
                        // collection that is already writable is accepted only when
                        // MayContainSystemObjects allows system objects for this index; with the
                        // feature off, the collection must still be read-only before loading.
                        if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._activityOutputParameters.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                        }
                        else {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._activityOutputParameters.IsReadOnly);
                        }
                        // An empty collection is simply replaced by a new sequence that is owned
                        // by this node, tied to the output parameters metadata and sized to
                        // capacity.
                        if (Collections.IsEmpty(this._activityOutputParameters)) {
                            this._activityOutputParameters = Collections.CreateSSSequence<global::ServiceStudio.Model.Variables.ActivityOutput>(this, ActivityOutputParametersCollectionMetadata, capacity);
                        }
                        else {
                            // Safety check: Collections from SystemObject or SystemStructure can not be initialized (required for deserialization).
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._activityOutputParameters.All(x => x.FromSystemStructure));
                            {
                                // Existing entries are kept by building a new sequence with room
                                // for both sets and copying the old entries in first. For example,
                                // capacity 5 with 2 entries already present gives a capacity of 7.
                                ISSSequence<global::ServiceStudio.Model.Variables.ActivityOutput> originalCollection = this._activityOutputParameters;
                                this._activityOutputParameters = Collections.CreateSSSequence<global::ServiceStudio.Model.Variables.ActivityOutput>(this, ActivityOutputParametersCollectionMetadata, capacity + originalCollection.Count);
                                this._activityOutputParameters.AddAll(originalCollection);
                            }
                        }
                        // Returning here keeps the base class from also handling this index.
                        return;
                    
                    // Child - ServiceStudio.Model.Flows.AbstractActivityCallback
                    case BridaNia.Model.Implementation.CollectionIndex.ActivityCallbacks:
                        // Callbacks follow the same assert, create-or-merge steps as output
                        // parameters. The only difference is that they use an ISSCollection built
                        // by CreateSSCollection instead of an ISSSequence.
                        if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._activityCallbacks.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                        }
                        else {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._activityCallbacks.IsReadOnly);
                        }
                        if (Collections.IsEmpty(this._activityCallbacks)) {
                            this._activityCallbacks = Collections.CreateSSCollection<ServiceStudio.Model.Flows.AbstractActivityCallback>(this, ActivityCallbacksCollectionMetadata, capacity);
                        }
                        else {
                            // Safety check: Collections from SystemObject or SystemStructure can not be initialized (required for deserialization).
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._activityCallbacks.All(x => x.FromSystemStructure));
                            {
                                // The old collection is kept in a local because the field is
                                // overwritten on the next line, and AddAll still needs the
                                // previous entries.
                                ISSCollection<ServiceStudio.Model.Flows.AbstractActivityCallback> originalCollection = this._activityCallbacks;
                                this._activityCallbacks = Collections.CreateSSCollection<ServiceStudio.Model.Flows.AbstractActivityCallback>(this, ActivityCallbacksCollectionMetadata, capacity + originalCollection.Count);
                                this._activityCallbacks.AddAll(originalCollection);
                            }
                        }
                        return;
                    
                    // Child - AbstractActivityElementAction
                    case BridaNia.Model.Implementation.CollectionIndex.ActivityActions:
                        // Element actions repeat the same steps against their own field and
                        // metadata.
                        if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._activityActions.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                        }
                        else {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._activityActions.IsReadOnly);
                        }
                        if (Collections.IsEmpty(this._activityActions)) {
                            this._activityActions = Collections.CreateSSCollection<AbstractActivityElementAction>(this, ActivityActionsCollectionMetadata, capacity);
                        }
                        else {
                            // Safety check: Collections from SystemObject or SystemStructure can not be initialized (required for deserialization).
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._activityActions.All(x => x.FromSystemStructure));
                            {
                                ISSCollection<AbstractActivityElementAction> originalCollection = this._activityActions;
                                // The new capacity again adds the count of carried-over entries to
                                // the requested capacity.
                                this._activityActions = Collections.CreateSSCollection<AbstractActivityElementAction>(this, ActivityActionsCollectionMetadata, capacity + originalCollection.Count);
                                this._activityActions.AddAll(originalCollection);
                            }
                        }
                        return;
                    
                    // Child - EventFilter
                    case BridaNia.Model.Implementation.CollectionIndex.EventFilters:
                        // Event filters repeat the same steps against their own field and
                        // metadata.
                        if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._eventFilters.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                        }
                        else {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._eventFilters.IsReadOnly);
                        }
                        if (Collections.IsEmpty(this._eventFilters)) {
                            this._eventFilters = Collections.CreateSSCollection<EventFilter>(this, EventFiltersCollectionMetadata, capacity);
                        }
                        else {
                            // Safety check: Collections from SystemObject or SystemStructure can not be initialized (required for deserialization).
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._eventFilters.All(x => x.FromSystemStructure));
                            {
                                ISSCollection<EventFilter> originalCollection = this._eventFilters;
                                this._eventFilters = Collections.CreateSSCollection<EventFilter>(this, EventFiltersCollectionMetadata, capacity + originalCollection.Count);
                                this._eventFilters.AddAll(originalCollection);
                            }
                        }
                        return;
                    
                    // Any other index belongs to a collection managed by the base class.
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        return;
                }
            }
            /// <summary>
            /// Reports whether the child collection with the given index has no entries, reading
            /// through the public properties rather than the fields. Timeout acts as a collection
            /// of at most one item: it counts as empty exactly when no timeout expression is set.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    // Child - ServiceStudio.Model.Variables.ActivityOutput
                    case BridaNia.Model.Implementation.CollectionIndex.ActivityOutputParameters:
                        return Collections.IsEmpty(this.ActivityOutputParameters);
                    
                    // Child - ServiceStudio.Model.Flows.AbstractActivityCallback
                    case BridaNia.Model.Implementation.CollectionIndex.ActivityCallbacks:
                        return Collections.IsEmpty(this.ActivityCallbacks);
                    
                    // Child - AbstractActivityElementAction
                    case BridaNia.Model.Implementation.CollectionIndex.ActivityActions:
                        return Collections.IsEmpty(this.ActivityActions);
                    
                    // Child - EventFilter
                    case BridaNia.Model.Implementation.CollectionIndex.EventFilters:
                        return Collections.IsEmpty(this.EventFilters);
                    
                    default:
                        // The timeout's index comes from its property descriptor, a member access
                        // rather than a constant, so it cannot be a case label. It is therefore
                        // tested in the default branch before deferring to the base class.
                        if (collectionIndex == TimeoutPropertyDescriptor.CollectionIndex)
                        {
                            return this.Timeout == null;
                        }
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            /// <summary>
            /// Adds an output parameter. Inside DoModelChangeAffectingScopeCaches, the collection
            /// is first passed through Collections.Initialize with this node as owner and the
            /// output metadata, and reassigned. The child is then added, and the result of Add is
            /// asserted by AndCheckResult. Only after the scoped change has run are
            /// OnAfterChildAdded and then the ChildCreated collection update raised. isLazyLoading
            /// is handed straight to the scope-cache call.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Variables.ActivityOutput>.AddChild(ServiceStudio.Model.Variables.ActivityOutput child, bool isLazyLoading)
            {
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                        delegate
                        {
                            this.ActivityOutputParameters = Collections.Initialize<global::ServiceStudio.Model.Variables.ActivityOutput>(this.ActivityOutputParameters, this, ActivityOutputParametersCollectionMetadata, null);
                            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.ActivityOutputParameters.Add(child));
                        });
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Removes an output parameter by position. Its index is looked up and checked before
            /// the change, then used both for RemoveAt and for OnAfterChildRemoved. Unlike adding,
            /// the ChildDeleted collection update is raised before the after-removal hook, and the
            /// scope-cache change is never flagged as lazy loading.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Variables.ActivityOutput>.RemoveChild(ServiceStudio.Model.Variables.ActivityOutput child)
            {
                int indexInParent = this.ActivityOutputParameters.IndexOf(child).AndCheckResult();
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate
                {
                    this.ActivityOutputParameters.RemoveAt(indexInParent);
                });
                this.OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                this.OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Relays a change inside an output parameter as a ChildUpdated update of the output
            /// collection. The original metadata, its owner and the change-tracking flag are
            /// forwarded unchanged, and the after-update hook runs after the collection update.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Variables.ActivityOutput>.OnChildUpdate(ServiceStudio.Model.Variables.ActivityOutput child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                this.OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }
            /// <summary>
            /// Every output parameter maps to the same metadata and collection; the child argument
            /// is never consulted here or in GetChildCollection.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Variables.ActivityOutput>.GetChildCollectionMetadata(ServiceStudio.Model.Variables.ActivityOutput child)
            {
                return ActivityOutputParametersCollectionMetadata;
            }
            ISSCollection<ServiceStudio.Model.Variables.ActivityOutput> ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Variables.ActivityOutput>.GetChildCollection(ServiceStudio.Model.Variables.ActivityOutput child)
            {
                return ActivityOutputParameters;
            }

            /// <summary>
            /// Adds a callback using the same initialize, add and check sequence inside the
            /// scope-cache change, followed by the same two notifications in the same order.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Flows.AbstractActivityCallback>.AddChild(ServiceStudio.Model.Flows.AbstractActivityCallback child, bool isLazyLoading)
            {
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                        delegate
                        {
                            this.ActivityCallbacks = Collections.Initialize<global::ServiceStudio.Model.Flows.AbstractActivityCallback>(this.ActivityCallbacks, this, ActivityCallbacksCollectionMetadata, null);
                            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.ActivityCallbacks.Add(child));
                        });
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(ActivityCallbacksCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Callbacks are removed by reference with Remove, whose result is checked, so no
            /// position is taken. The value -1 is passed to OnAfterChildRemoved in place of an
            /// index.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Flows.AbstractActivityCallback>.RemoveChild(ServiceStudio.Model.Flows.AbstractActivityCallback child)
            {
                int indexInParent = -1;
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate
                {
                    this.ActivityCallbacks.Remove(child).AndCheckResult();
                });
                this.OnCollectionUpdate(ActivityCallbacksCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                this.OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Relays a callback change as a ChildUpdated update of the callbacks collection, then
            /// runs the after-update hook.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Flows.AbstractActivityCallback>.OnChildUpdate(ServiceStudio.Model.Flows.AbstractActivityCallback child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                this.OnCollectionUpdate(ActivityCallbacksCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }
            /// <summary>
            /// All callbacks share one collection, so the child argument does not affect the
            /// metadata returned here or the collection returned below.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Flows.AbstractActivityCallback>.GetChildCollectionMetadata(ServiceStudio.Model.Flows.AbstractActivityCallback child)
            {
                return ActivityCallbacksCollectionMetadata;
            }
            ISSCollection<ServiceStudio.Model.Flows.AbstractActivityCallback> ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Flows.AbstractActivityCallback>.GetChildCollection(ServiceStudio.Model.Flows.AbstractActivityCallback child)
            {
                return ActivityCallbacks;
            }

            /// <summary>
            /// Adds an element action with the same initialize, add and check sequence and the same
            /// notification order used for the other child types.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<AbstractActivityElementAction>.AddChild(AbstractActivityElementAction child, bool isLazyLoading)
            {
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                        delegate
                        {
                            this.ActivityActions = Collections.Initialize<AbstractActivityElementAction>(this.ActivityActions, this, ActivityActionsCollectionMetadata, null);
                            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.ActivityActions.Add(child));
                        });
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(ActivityActionsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Element actions are removed by reference like callbacks, so OnAfterChildRemoved also
            /// receives -1 rather than a position.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<AbstractActivityElementAction>.RemoveChild(AbstractActivityElementAction child)
            {
                int indexInParent = -1;
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate
                {
                    this.ActivityActions.Remove(child).AndCheckResult();
                });
                this.OnCollectionUpdate(ActivityActionsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                this.OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Relays an element action change as a ChildUpdated update of the actions collection.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<AbstractActivityElementAction>.OnChildUpdate(AbstractActivityElementAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                this.OnCollectionUpdate(ActivityActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractActivityElementAction>.GetChildCollectionMetadata(AbstractActivityElementAction child)
            {
                return ActivityActionsCollectionMetadata;
            }
            ISSCollection<AbstractActivityElementAction> ServiceStudio.Model.Interfaces.IParent<AbstractActivityElementAction>.GetChildCollection(AbstractActivityElementAction child)
            {
                return ActivityActions;
            }

            /// <summary>
            /// Adds an event filter with the same sequence as the other child types, against the
            /// EventFilters collection and its metadata.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<EventFilter>.AddChild(EventFilter child, bool isLazyLoading)
            {
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                        delegate
                        {
                            this.EventFilters = Collections.Initialize<EventFilter>(this.EventFilters, this, EventFiltersCollectionMetadata, null);
                            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.EventFilters.Add(child));
                        });
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(EventFiltersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Event filters are removed by reference, and -1 stands in for the index passed to the
            /// after-removal hook.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<EventFilter>.RemoveChild(EventFilter child)
            {
                int indexInParent = -1;
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate
                {
                    this.EventFilters.Remove(child).AndCheckResult();
                });
                this.OnCollectionUpdate(EventFiltersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                this.OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Relays an event filter change as a ChildUpdated update of the filters collection,
            /// then runs the after-update hook.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<EventFilter>.OnChildUpdate(EventFilter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                this.OnCollectionUpdate(EventFiltersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<EventFilter>.GetChildCollectionMetadata(EventFilter child)
            {
                return EventFiltersCollectionMetadata;
            }
            ISSCollection<EventFilter> ServiceStudio.Model.Interfaces.IParent<EventFilter>.GetChildCollection(EventFilter child)
            {
                return EventFilters;
            }

            /// <summary>
            /// Maps an object kind to the child collection that holds objects of that kind. Output
            /// parameters and event filters are matched by identity with their singleton kind
            /// instances. Callbacks and element actions are matched by type test, so any kind
            /// deriving from their abstract kinds lands in their collection. Tests run in order and
            /// the first match wins; unmatched kinds go to the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == global::ServiceStudio.Model.Variables.AbstractActivityOutputKind<global::ServiceStudio.Model.Variables.ActivityOutput.Kind>.Instance)
                {
                    return ActivityOutputParametersCollectionMetadata;
                }
                if (kind is ServiceStudio.Model.Flows.AbstractActivityCallbackKind)
                {
                    return ActivityCallbacksCollectionMetadata;
                }
                if (kind is AbstractActivityElementActionKind)
                {
                    return ActivityActionsCollectionMetadata;
                }
                if (kind == global::ServiceStudio.Model.AbstractObjectKind<EventFilter.Kind>.Instance)
                {
                    return EventFiltersCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
            #region ExpressionPropertyAccess

            // proxies
            public ServiceStudio.Expressions.AbstractExpression Timeout
            {
                // Returns the stored timeout expression, or null when none is attached.
                // ChildCollectionIsEmpty relies on that null to treat the timeout slot as empty.
                get
                {
                    return _timeout;
                }
            }
            /// <summary>
            /// Sets the timeout from expression text by delegating to
            /// AbstractExpression.SetExpression with this node and the timeout descriptor. The
            /// overload that takes an expression object and a SetReason is the one AddExpression
            /// and RemoveExpression use.
            /// </summary>
            public void SetTimeout(string value)
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, TimeoutPropertyDescriptor, value);
            }

            /// <summary>
            /// Lists the expression slots of this node. It yields only the timeout's metadata, and
            /// because it does not call the base property, no base-class slots are included.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return WaitActivity.TimeoutCollectionMetadata;
                }
            }

            /// <summary>
            /// Returns the timeout for its index and defers any other expression index to the base
            /// class.
            /// </summary>
            public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
            {
                if (expressionIndex == TimeoutPropertyDescriptor.CollectionIndex)
                {
                    return this.Timeout;
                }
                return base.GetExpression(expressionIndex);
            }
            /// <summary>
            /// Attaches an expression by matching its associated property descriptor. For the
            /// timeout, the slot must be empty beforehand, the expression is stored with reason
            /// PropertyChanged, and the after-add hook runs. Expressions for other properties are
            /// passed to the base class.
            /// </summary>
            protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == TimeoutPropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(this.Timeout);
                    this.SetTimeout(child, SetReason.PropertyChanged);
                    this.OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }

            /// <summary>
            /// Detaches the timeout by storing null, after asserting that one is set. Unlike
            /// AddExpression, no after-child hook is raised on this path.
            /// </summary>
            protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == TimeoutPropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(this.Timeout);
                    this.SetTimeout(null, SetReason.PropertyChanged);
                    return;
                }
                base.RemoveExpression(child);
            }

            /// <summary>
            /// Maps an expression to the collection metadata it lives under: the timeout's own
            /// metadata for the timeout, and the base class's answer otherwise.
            /// </summary>
            protected sealed override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == TimeoutPropertyDescriptor)
                {
                    return TimeoutCollectionMetadata;
                }
                return base.GetExpressionCollectionId(child);
            }
            /// <summary>
            /// The timeout expression must evaluate to a Date Time. Expressions for every other
            /// property defer to the base class.
            /// </summary>
            public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty)
            {
                if (exprProperty.AsPropertyDescriptor == TimeoutPropertyDescriptor)
                {
                    return new RequiredTypes(this.OwnerESpace, BridaNia.RuntimeCommon.TypeKind.DateTime);
                }
                return base.GetRequiredExpressionTypes(exprProperty);
            }
            #endregion
            #region DefaultValueAccess
            /// <summary>
            /// Fixed default for the event trigger value; it reads no state of the node.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.Trigger EventTriggerDefaultValue
            {
                get
                {
                    return BridaNia.Model.Implementation.Enumerations.Trigger.All;
                }
            }

            /// <summary>
            /// Fixed default for the skippable flag; like EventTriggerDefaultValue, it does not
            /// depend on the node.
            /// </summary>
            public bool SkippableDefaultValue
            {
                get
                {
                    return false;
                }
            }
            #endregion
        }
    }
}
