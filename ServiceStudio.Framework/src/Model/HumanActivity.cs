/*
 * Connects a human activity node to the generic child-object protocol by dispatching on a
 * CollectionIndex or a child kind. There are six real collections: output parameters, callbacks,
 * actions, permissions, event filters and arguments. There are also four single-expression slots:
 * User, InboxLabel, DueDate and ActivationInstant. Kind acceptance, collection lookup, emptiness
 * checks and metadata lookup each handle these cases first and pass any other index or kind to the
 * base class. During load, each collection is rebuilt at the requested capacity, and any
 * system-structure items it already holds are carried over. The six IParent implementations change
 * a collection inside OwnerESpace.DoModelChangeAffectingScopeCaches and then raise the
 * collection-update notification and the after-child hook.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using ServiceStudio.Commands; 
using ServiceStudio.ProcessWatcher;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.Model;
using BridaNia.Model.Implementation;

using ESpace = ServiceStudio.Model.ESpace;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public sealed partial class HumanActivity : AbstractNamedProcessActivity, BridaNia.Model.Processes.Nodes.IHumanActivityNode, ITriggerWithFiltersOwner, global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IObjectWithPropertiesReferedByName, IReferer, IParent<AbstractActivityElementAction>, IParent<Argument>, IParent<EventFilter>, IParent<Flows.AbstractActivityCallback>, IParent<Permission>, IParent<Variables.ActivityOutput>
        {
            #region Overrides
            /// <summary>
            /// Decides whether a child of the given kind may go into the given collection. Output
            /// parameters, permissions, event filters and arguments accept only the exact singleton
            /// kind instance, compared by reference. Callbacks and actions accept any kind derived
            /// from their abstract kind. The four expression slots accept any
            /// AbstractExpressionKind. Every accepted kind must also pass IsAllowedIn(this), so a
            /// kind that matches the collection can still be rejected by its own rule.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.ActivityOutputParameters:
                        // Reference equality with the singleton means a different output kind
                        // instance is refused here, even when it is related to ActivityOutput.
                        return childKind == Variables.AbstractActivityOutputKind<Variables.ActivityOutput.Kind>.Instance && childKind.IsAllowedIn(this);
					case CollectionIndex.ActivityCallbacks:
                        // The type test with is, rather than equality, lets every concrete
                        // callback kind through, as long as IsAllowedIn also agrees.
                        return childKind is Flows.AbstractActivityCallbackKind && childKind.IsAllowedIn(this);
					case CollectionIndex.ActivityActions:
                        return childKind is AbstractActivityElementActionKind && childKind.IsAllowedIn(this);
					case CollectionIndex.Permissions:
                        return childKind == AbstractObjectKind<Permission.Kind>.Instance && childKind.IsAllowedIn(this);
					case CollectionIndex.EventFilters:
                        return childKind == AbstractObjectKind<EventFilter.Kind>.Instance && childKind.IsAllowedIn(this);
					case CollectionIndex.Arguments:
                        return childKind == AbstractObjectKind<Argument.Kind>.Instance && childKind.IsAllowedIn(this);
					default:
						// The expression slots are checked only after the fixed case labels, so a
						// slot index equal to one of those labels would be handled by that case
						// and never reach this chain.
						if (collectionIndex == UserPropertyDescriptor.CollectionIndex)
							return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
						else if (collectionIndex == InboxLabelPropertyDescriptor.CollectionIndex)
							return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
						else if (collectionIndex == DueDatePropertyDescriptor.CollectionIndex)
							return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
						else if (collectionIndex == ActivationInstantPropertyDescriptor.CollectionIndex)
							return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
						else
                        	return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// Returns the collection that backs an index. The six named collections come straight
            /// from their fields, and skipUnloadedObjects is used only when the call is passed on
            /// to the base class.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                	case CollectionIndex.ActivityOutputParameters:
						return this._activityOutputParameters;
					case CollectionIndex.ActivityCallbacks:
						return this._activityCallbacks;
					case CollectionIndex.ActivityActions:
						return this._activityActions;
					case CollectionIndex.Permissions:
						return this._permissions;
					case CollectionIndex.EventFilters:
						return this._eventFilters;
					case CollectionIndex.Arguments:
						return this._arguments;
					default:
						// Each expression slot is a single property, not a stored collection, so
						// it is wrapped with Collections.ToSSSequence to give callers the same
						// ISSCollection shape as the other children.
						if (collectionIndex == UserPropertyDescriptor.CollectionIndex)
							return Collections.ToSSSequence(this.User);
						else if (collectionIndex == InboxLabelPropertyDescriptor.CollectionIndex)
							return Collections.ToSSSequence(this.InboxLabel);
						else if (collectionIndex == DueDatePropertyDescriptor.CollectionIndex)
							return Collections.ToSSSequence(this.DueDate);
						else if (collectionIndex == ActivationInstantPropertyDescriptor.CollectionIndex)
							return Collections.ToSSSequence(this.ActivationInstant);
						else
							return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
				}
            }

            /// <summary>
            /// Prepares a collection before its children are read from storage. For each of the six
            /// collections, a debug assertion first checks the current state. If the collection is
            /// empty, a new one is made with exactly the requested capacity. Otherwise every item
            /// already present must be a system-structure item, and those items are copied into a
            /// new, larger collection. Example: two system callbacks already present and a load
            /// capacity of 5 give a new collection of capacity 7 that starts with those two
            /// callbacks.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
				switch (collectionIndex)
				{
					case CollectionIndex.ActivityOutputParameters:
                        // With this feature enabled, the assertion also passes when the collection
                        // is not read-only but its index is one that may contain system objects.
                        // Without the feature, the collection must be read-only.
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_activityOutputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_activityOutputParameters.IsReadOnly);
                        }
                        // An empty collection holds nothing to keep, so it is simply replaced by a
                        // fresh sequence sized to the number of items about to load.
                        if (Collections.IsEmpty(_activityOutputParameters))
                        {
				            this._activityOutputParameters = Collections.CreateSSSequence<Variables.ActivityOutput>(this, ActivityOutputParametersCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Written as "no item is not from the system structure", this is the
                            // same as requiring every existing item to have FromSystemStructure
                            // set. Any user item here would mean a load into a collection that was
                            // already filled.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(!_activityOutputParameters.Any(x => !x.FromSystemStructure));
                            // The old collection is kept in a local because the field is
                            // overwritten on the next line. Without it, AddAll would read from the
                            // new, empty collection and the system items would be lost.
                            var outputParameters = _activityOutputParameters;
                            // Adding the existing count to the capacity leaves room for the
                            // carried-over items plus all the loaded ones without growing the
                            // collection.
                            this._activityOutputParameters = Collections.CreateSSSequence<Variables.ActivityOutput>(this, ActivityOutputParametersCollectionMetadata, capacity + outputParameters.Count);
				            // The system items are added before anything is loaded, so they sit at
				            // the front of the rebuilt sequence.
				            this._activityOutputParameters.AddAll(outputParameters);
                        }
						return;
				    case CollectionIndex.ActivityCallbacks:
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_activityCallbacks.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_activityCallbacks.IsReadOnly);
                        }
                        if (Collections.IsEmpty(_activityCallbacks))
                        {
				            // Callbacks, and the four collections after them, are built with
				            // CreateSSCollection. Output parameters are built with
				            // CreateSSSequence, which matches their index-based removal in
				            // RemoveChild further down.
				            this._activityCallbacks = Collections.CreateSSCollection<Flows.AbstractActivityCallback>(this, ActivityCallbacksCollectionMetadata, capacity);
                        }
                        else
                        {
                            // The same rule as for output parameters applies: only
                            // system-structure callbacks may already be present when loading
                            // starts.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(!_activityCallbacks.Any(x => !x.FromSystemStructure));
                            // This local copy is needed for the same reason as above, since the
                            // field is reassigned before AddAll runs.
                            var callbacks = _activityCallbacks;
                            this._activityCallbacks = Collections.CreateSSCollection<Flows.AbstractActivityCallback>(this, ActivityCallbacksCollectionMetadata, capacity + callbacks.Count);
				            this._activityCallbacks.AddAll(callbacks);
                        }
						return;
				    case CollectionIndex.ActivityActions:
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_activityActions.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_activityActions.IsReadOnly);
                        }
                        if (Collections.IsEmpty(_activityActions))
                        {
				            this._activityActions = Collections.CreateSSCollection<AbstractActivityElementAction>(this, ActivityActionsCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Pre-existing actions must all come from the system structure before
                            // they are carried into the resized collection.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(!_activityActions.Any(x => !x.FromSystemStructure));
                            var actions = _activityActions;
                            this._activityActions = Collections.CreateSSCollection<AbstractActivityElementAction>(this, ActivityActionsCollectionMetadata, capacity + actions.Count);
				            this._activityActions.AddAll(actions);
                        }
						return;
				    case CollectionIndex.Permissions:
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_permissions.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_permissions.IsReadOnly);
                        }
                        if (Collections.IsEmpty(_permissions))
                        {
				            this._permissions = Collections.CreateSSCollection<Model.Permission>(this, PermissionsCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Only system-structure permissions may survive into the rebuilt
                            // collection. The capacity grows by their count.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(!_permissions.Any(x => !x.FromSystemStructure));
                            var permissions = _permissions;
                            this._permissions = Collections.CreateSSCollection<Model.Permission>(this, PermissionsCollectionMetadata, capacity + permissions.Count);
				            this._permissions.AddAll(permissions);
                        }
						return;
				    case CollectionIndex.EventFilters:
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_eventFilters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_eventFilters.IsReadOnly);
                        }
                        if (Collections.IsEmpty(_eventFilters))
                        {
				            this._eventFilters = Collections.CreateSSCollection<EventFilter>(this, EventFiltersCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Event filters follow the same carry-over rule: existing entries must
                            // all be system items, and they are copied first.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(!_eventFilters.Any(x => !x.FromSystemStructure));
                            var eventFilters = _eventFilters;
                            this._eventFilters = Collections.CreateSSCollection<EventFilter>(this, EventFiltersCollectionMetadata, capacity + eventFilters.Count);
				            this._eventFilters.AddAll(eventFilters);
                        }
						return;
				    case CollectionIndex.Arguments:
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_arguments.IsReadOnly);
                        }
                        if (Collections.IsEmpty(_arguments))
                        {
				            this._arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Existing arguments must all be system-structure items, and they are
                            // copied ahead of the loaded ones.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(!_arguments.Any(x => !x.FromSystemStructure));
                            var arguments = _arguments;
                            this._arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + arguments.Count);
				            this._arguments.AddAll(arguments);
                        }
						return;
				    default:
						// Indexes that none of the six collections handle, including the
						// expression slots, are initialised by the base class.
						base.InitializeCollectionDuringLoad(collectionIndex, capacity);
						return;
				}
            }

            /// <summary>
            /// Reports emptiness through the public properties, not the fields. Collections.IsEmpty
            /// is used for the six collections, and a null test is used for each expression slot.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
				switch (collectionIndex)
				{
					case CollectionIndex.ActivityOutputParameters:
						return Collections.IsEmpty(this.ActivityOutputParameters);
					case CollectionIndex.ActivityCallbacks:
						return Collections.IsEmpty(this.ActivityCallbacks);
					case CollectionIndex.ActivityActions:
						return Collections.IsEmpty(this.ActivityActions);
					case CollectionIndex.Permissions:
						return Collections.IsEmpty(this.Permissions);
					case CollectionIndex.EventFilters:
						return Collections.IsEmpty(this.EventFilters);
					case CollectionIndex.Arguments:
						return Collections.IsEmpty(this.Arguments);
					default:
						// An expression slot holds at most one value, so it counts as empty
						// exactly when its property is null.
						if (collectionIndex == UserPropertyDescriptor.CollectionIndex)
							return this.User == null;
						else if (collectionIndex == InboxLabelPropertyDescriptor.CollectionIndex)
							return this.InboxLabel == null;
						else if (collectionIndex == DueDatePropertyDescriptor.CollectionIndex)
							return this.DueDate == null;
						else if (collectionIndex == ActivationInstantPropertyDescriptor.CollectionIndex)
							return this.ActivationInstant == null;
                        // This is reached only when no case label and none of the four slot
                        // indexes matched.
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
            #endregion Overrides
            #region Parent<T>
            /// <summary>
            /// Adds an output parameter. Collections.Initialize is given the current collection,
            /// and its result is stored back before Add, so Add always works on the value
            /// Initialize returned. The change runs inside DoModelChangeAffectingScopeCaches with
            /// the caller's lazy-loading flag. OnAfterChildAdded then runs before the ChildCreated
            /// collection update.
            /// </summary>
            void IParent<Variables.ActivityOutput>.AddChild(Variables.ActivityOutput child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    this.ActivityOutputParameters = Collections.Initialize(this.ActivityOutputParameters, this, ActivityOutputParametersCollectionMetadata, null);
                    // AndCheckResult checks the result that Add returns, so a failed insertion is
                    // not passed over silently.
                    this.ActivityOutputParameters.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);

                OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Removes an output parameter by position. The index is looked up and checked before
            /// removal, because it cannot be found once the child is gone, and it is passed on to
            /// OnAfterChildRemoved. The other five RemoveChild methods pass -1 instead.
            /// </summary>
            void IParent<Variables.ActivityOutput>.RemoveChild(Variables.ActivityOutput child)
            {
                var indexInParent = this.ActivityOutputParameters.IndexOf(child).AndCheckResult();
                // Removal always passes false as the lazy-loading flag, unlike AddChild, which
                // passes on its caller's flag.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    this.ActivityOutputParameters.RemoveAt(indexInParent);
                });
                // Removal notifies in the reverse order of AddChild: the ChildDeleted collection
                // update comes first, then the after-removed hook.
                OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Passes a child's own change up as a ChildUpdated event on the owning collection. The
            /// original metadata, its owner and the change-tracking flag are forwarded unchanged
            /// before OnAfterChildUpdated runs.
            /// </summary>
            void IParent<Variables.ActivityOutput>.OnChildUpdate(Variables.ActivityOutput child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The child argument is not looked at, because every ActivityOutput child of this node
            /// lives in the one output-parameter collection.
            /// </summary>
            CollectionMetadata IParent<Variables.ActivityOutput>.GetChildCollectionMetadata(Variables.ActivityOutput child)
            {
                return ActivityOutputParametersCollectionMetadata;
            }
			ISSCollection<Variables.ActivityOutput> IParent<Variables.ActivityOutput>.GetChildCollection(Variables.ActivityOutput child)
            {
                return this.ActivityOutputParameters;
            }

            /// <summary>
            /// Adds a callback. It follows the same sequence as for output parameters: initialise
            /// the collection, add and check the result inside the scope-cache change, run the
            /// after-added hook, then raise ChildCreated.
            /// </summary>
            void IParent<Flows.AbstractActivityCallback>.AddChild(Flows.AbstractActivityCallback child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    this.ActivityCallbacks = Collections.Initialize(this.ActivityCallbacks, this, ActivityCallbacksCollectionMetadata, null);
                    this.ActivityCallbacks.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);

                OnCollectionUpdate(ActivityCallbacksCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Callbacks are removed by reference through Remove, not by position, so no index is
            /// computed.
            /// </summary>
            void IParent<Flows.AbstractActivityCallback>.RemoveChild(Flows.AbstractActivityCallback child)
            {
                // Minus one is passed to OnAfterChildRemoved in place of a real position, because
                // the collection is not searched for an index.
                var indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    this.ActivityCallbacks.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(ActivityCallbacksCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards an update from a callback as a ChildUpdated event on the callbacks
            /// collection.
            /// </summary>
            void IParent<Flows.AbstractActivityCallback>.OnChildUpdate(Flows.AbstractActivityCallback child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ActivityCallbacksCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<Flows.AbstractActivityCallback>.GetChildCollectionMetadata(Flows.AbstractActivityCallback child)
            {
                return ActivityCallbacksCollectionMetadata;
            }
			ISSCollection<Flows.AbstractActivityCallback> IParent<Flows.AbstractActivityCallback>.GetChildCollection(Flows.AbstractActivityCallback child)
            {
                return this.ActivityCallbacks;
            }

            /// <summary>
            /// Adds an action inside the scope-cache change, after storing back the result of
            /// Collections.Initialize, then notifies in the same order as the other AddChild
            /// methods.
            /// </summary>
            void IParent<AbstractActivityElementAction>.AddChild(AbstractActivityElementAction child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    this.ActivityActions = Collections.Initialize(this.ActivityActions, this, ActivityActionsCollectionMetadata, null);
                    this.ActivityActions.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);

                OnCollectionUpdate(ActivityActionsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Removes an action by reference and reports its position as -1. The ChildDeleted
            /// update is raised before the after-removed hook.
            /// </summary>
            void IParent<AbstractActivityElementAction>.RemoveChild(AbstractActivityElementAction child)
            {
                var indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    this.ActivityActions.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(ActivityActionsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<AbstractActivityElementAction>.OnChildUpdate(AbstractActivityElementAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ActivityActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<AbstractActivityElementAction>.GetChildCollectionMetadata(AbstractActivityElementAction child)
            {
                return ActivityActionsCollectionMetadata;
            }
			ISSCollection<AbstractActivityElementAction> IParent<AbstractActivityElementAction>.GetChildCollection(AbstractActivityElementAction child)
            {
                return this.ActivityActions;
            }

            /// <summary>
            /// Adds a permission. The same rules apply as for the other collections: Initialize's
            /// result is stored first, and Add's result is checked.
            /// </summary>
            void IParent<Permission>.AddChild(Permission child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    this.Permissions = Collections.Initialize(this.Permissions, this, PermissionsCollectionMetadata, null);
                    this.Permissions.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);

                OnCollectionUpdate(PermissionsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Removes a permission by reference. The result of Remove is checked and -1 is
            /// reported as the position.
            /// </summary>
            void IParent<Permission>.RemoveChild(Permission child)
            {
                var indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    this.Permissions.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(PermissionsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<Permission>.OnChildUpdate(Permission child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(PermissionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<Permission>.GetChildCollectionMetadata(Permission child)
            {
                return PermissionsCollectionMetadata;
            }
			ISSCollection<Permission> IParent<Permission>.GetChildCollection(Permission child)
            {
                return this.Permissions;
            }

            /// <summary>
            /// Adds an event filter through the shared pattern: change the collection inside
            /// DoModelChangeAffectingScopeCaches, run the after-added hook, then raise
            /// ChildCreated.
            /// </summary>
            void IParent<EventFilter>.AddChild(EventFilter child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    this.EventFilters = Collections.Initialize(this.EventFilters, this, EventFiltersCollectionMetadata, null);
                    this.EventFilters.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);

                OnCollectionUpdate(EventFiltersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Removes an event filter by reference. It notifies with ChildDeleted before the
            /// after-removed hook, passing -1 as the position.
            /// </summary>
            void IParent<EventFilter>.RemoveChild(EventFilter child)
            {
                var indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    this.EventFilters.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(EventFiltersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<EventFilter>.OnChildUpdate(EventFilter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(EventFiltersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<EventFilter>.GetChildCollectionMetadata(EventFilter child)
            {
                return EventFiltersCollectionMetadata;
            }
			ISSCollection<EventFilter> IParent<EventFilter>.GetChildCollection(EventFilter child)
            {
                return this.EventFilters;
            }

            /// <summary>
            /// Adds an argument. The isLazyLoading flag is passed on to
            /// DoModelChangeAffectingScopeCaches unchanged.
            /// </summary>
            void IParent<Argument>.AddChild(Argument child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    this.Arguments = Collections.Initialize(this.Arguments, this, ArgumentsCollectionMetadata, null);
                    this.Arguments.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);

                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Removes an argument by reference. The result of Remove is checked, and -1 stands in
            /// for the position passed to OnAfterChildRemoved.
            /// </summary>
            void IParent<Argument>.RemoveChild(Argument child)
            {
                var indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    this.Arguments.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child)
            {
                return ArgumentsCollectionMetadata;
            }
			ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child)
            {
                return this.Arguments;
            }

            /// <summary>
            /// Maps a child kind to the metadata of the collection that would hold it. The equality
            /// and type tests match those in AcceptsKindInCollection, but IsAllowedIn is not
            /// checked. Expression kinds are not listed here, so they go to the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
				if (kind == Variables.AbstractActivityOutputKind<Variables.ActivityOutput.Kind>.Instance)
					return ActivityOutputParametersCollectionMetadata;
				else if (kind is Flows.AbstractActivityCallbackKind)
					return ActivityCallbacksCollectionMetadata;
				else if (kind is AbstractActivityElementActionKind)
					return ActivityActionsCollectionMetadata;
				else if (kind == AbstractObjectKind<Permission.Kind>.Instance)
					return PermissionsCollectionMetadata;
				else if (kind == AbstractObjectKind<EventFilter.Kind>.Instance)
					return EventFiltersCollectionMetadata;
				else if (kind == AbstractObjectKind<Argument.Kind>.Instance)
					return ArgumentsCollectionMetadata;
				else
                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion Parent
            #region Properties

			/// <summary>
			/// Exposes the User expression slot. The property has only a getter, so within this
			/// class it is read through the _user field.
			/// </summary>
			public ServiceStudio.Expressions.AbstractExpression User
			{
				get
				{
				    return this._user;
				}
			}
			#endregion
        }
    }
}
