/*
 * Manages the three child collections a web block instance owns directly (arguments, placeholder
 * arguments and custom event handlers) and hands every other collection index or kind to the base
 * widget. Kind checks, collection lookup, load-time setup and emptiness checks each switch on the
 * collection index or compare the kind singleton by reference. Adding, removing and updating a
 * child goes through the explicit IParent implementations. Each one changes the collection inside
 * the owning eSpace's scope-cache wrapper, then raises an after-child hook and a collection update
 * notification. Placeholder arguments are the one collection built as a sequence here, so they
 * alone report a removal index and take part in merge reordering.
 */
using C5;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using System.Linq;
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model
{
	 public static partial class NRWebWidgets
	{
		// BEGIN_CLASS_WebBlockInstance
		 public sealed partial class WebBlockInstance : AbstractTopLevelWidget, IWebBlockInstance, IClientWebBlockInstanceWidget, IParent<Argument>, IParent<CustomEventHandler>, IParent<PlaceholderArgument>
		{
            /// <summary>
            /// Starts as the collection from Collections.EmptyCollection. Load initialization
            /// replaces it with a created collection, and AddChild assigns back whatever Initialize
            /// returns before adding.
            /// </summary>
            private ISSCollection<CustomEventHandler> _customEventHandlers = Collections.EmptyCollection<CustomEventHandler>();
            /// <summary>
            /// Yields five collection metadata in a fixed order: text resources, arguments,
            /// placeholder arguments, custom event handlers, then widget metadata. Anything walking
            /// these children sees them in this order, so reordering the yields changes traversal.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// A kind is accepted only when it is the exact singleton for that collection, compared
            /// by reference, and that kind also allows this instance as its parent. For example, a
            /// PlaceholderArgument kind offered to Arguments returns false without IsAllowedIn
            /// being consulted.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        return ReferenceEquals(childKind, Argument.Kind.Instance) && childKind.IsAllowedIn(this);
                    case CollectionIndex.PlaceholderArguments:
                        return ReferenceEquals(childKind, PlaceholderArgument.Kind.Instance) && childKind.IsAllowedIn(this);
                    case CollectionIndex.CustomEventHandlers:
                        return ReferenceEquals(childKind, CustomEventHandler.Kind.Instance) && childKind.IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// Returns the backing fields rather than the properties, so no property logic runs.
            /// skipUnloadedObjects only matters for indexes forwarded to the base.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        return _arguments;
                    case CollectionIndex.PlaceholderArguments:
                        return _placeholderArguments;
                    case CollectionIndex.CustomEventHandlers:
                        return _customEventHandlers;
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// Prepares a collection before loaded children are added, sizing it by capacity. A
            /// non-empty existing collection may only hold system-structure objects, and those are
            /// carried over. Assignments go straight to the fields and bypass the
            /// CustomEventHandlers setter, so no undo entry is recorded during load.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        // With the feature flag off, the current collection must still be
                        // read-only. With it on, a writable collection is also accepted when this
                        // index may contain system objects.
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_arguments.IsReadOnly);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        // There is nothing to keep, so a fresh collection sized exactly to
                        // capacity replaces the current one.
                        if (_arguments.IsEmpty())
                        {
#pragma warning disable MA0033 // False positive regarding constructor: https://github.com/meziantou/Meziantou.Analyzer/issues/302
                            _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
#pragma warning restore MA0033
                        }
                        else
                        {
                            // Items already present must all come from the system structure. They
                            // are preserved by building a larger collection and copying them in.
                            // Example: two system arguments and capacity 5 give a new collection
                            // of capacity 7 that holds those two before any loaded argument.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_arguments.All(x => x.FromSystemStructure));
#pragma warning disable MA0033 // False positive regarding constructor: https://github.com/meziantou/Meziantou.Analyzer/issues/302
                            var prevCollection = _arguments;
                            _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + prevCollection.Count);
#pragma warning restore MA0033
                            _arguments.AddAll(prevCollection);
                        }
                        break;
                    case CollectionIndex.PlaceholderArguments:
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_placeholderArguments.IsReadOnly);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_placeholderArguments.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        // Same empty-or-carry-over rule as for arguments.
                        if (_placeholderArguments.IsEmpty())
                        {
#pragma warning disable MA0033 // False positive regarding constructor: https://github.com/meziantou/Meziantou.Analyzer/issues/302
                            // Placeholder arguments are created as a sequence, unlike the other
                            // two collections. Index-based removal and merge reordering below
                            // depend on that.
                            _placeholderArguments = Collections.CreateSSSequence<PlaceholderArgument>(this, PlaceholderArgumentsCollectionMetadata, capacity);
#pragma warning restore MA0033
                        }
                        else
                        {
                            // Capacity grows by the number of system placeholder arguments kept.
                            // Example: one kept and capacity 3 give capacity 4, with the kept one
                            // added first.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_placeholderArguments.All(x => x.FromSystemStructure));
#pragma warning disable MA0033 // False positive regarding constructor: https://github.com/meziantou/Meziantou.Analyzer/issues/302
                            var prevCollection = _placeholderArguments;
                            _placeholderArguments = Collections.CreateSSSequence<PlaceholderArgument>(this, PlaceholderArgumentsCollectionMetadata, capacity + prevCollection.Count);
#pragma warning restore MA0033
                            _placeholderArguments.AddAll(prevCollection);
                        }
                        break;
                    case CollectionIndex.CustomEventHandlers:
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customEventHandlers.IsReadOnly);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customEventHandlers.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        // Custom event handlers follow the same rule, using a collection rather
                        // than a sequence.
                        if (_customEventHandlers.IsEmpty())
                        {
#pragma warning disable MA0033 // False positive regarding constructor: https://github.com/meziantou/Meziantou.Analyzer/issues/302
                            _customEventHandlers = Collections.CreateSSCollection<CustomEventHandler>(this, CustomEventHandlersCollectionMetadata, capacity);
#pragma warning restore MA0033
                        }
                        else
                        {
                            // The existing handlers must all be system-structure objects before
                            // they are copied into the resized collection.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customEventHandlers.All(x => x.FromSystemStructure));
#pragma warning disable MA0033 // False positive regarding constructor: https://github.com/meziantou/Meziantou.Analyzer/issues/302
                            var prevCollection = _customEventHandlers;
                            _customEventHandlers = Collections.CreateSSCollection<CustomEventHandler>(this, CustomEventHandlersCollectionMetadata, capacity + prevCollection.Count);
#pragma warning restore MA0033
                            _customEventHandlers.AddAll(prevCollection);
                        }
                        break;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            /// <summary>
            /// The three owned indexes are answered through the public properties. Any other index
            /// goes to the base.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        return Arguments.IsEmpty();
                    case CollectionIndex.PlaceholderArguments:
                        return PlaceholderArguments.IsEmpty();
                    case CollectionIndex.CustomEventHandlers:
                        return CustomEventHandlers.IsEmpty();
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            /// <summary>
            /// Adds an argument inside the owning eSpace's DoModelChangeAffectingScopeCaches and
            /// passes isLazyLoading through. After the change, OnAfterChildAdded runs before the
            /// ChildCreated notification.
            /// </summary>
            void IParent<Argument>.AddChild(Argument child, /*<summary>For semantics see IObject.LoadingFromModelServices</summary>*/ bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // The collection Initialize returns is stored through the property before the
                    // add. The add then targets that collection, and its result is checked with
                    // AndCheckResult.
                    Arguments = Arguments.Initialize(this, ArgumentsCollectionMetadata);

                    Arguments.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ArgumentsCollectionMetadata,
                    UpdateReason.ChildCreated);
            }

            void IParent<Argument>.RemoveChild(Argument child)
            {
                // Arguments are removed by value rather than by position, so no index is known and
                // -1 is passed to OnAfterChildRemoved.
                var removedIndex = -1;
                // Removal always runs as a change that is not lazy loading.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    Arguments.Remove(child).AndCheckResult();
                });
                // On removal, the ChildDeleted notification is raised before OnAfterChildRemoved,
                // the reverse of the add order.
                OnCollectionUpdate(ArgumentsCollectionMetadata,
                    UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, removedIndex);
            }

            /// <summary>
            /// Reports a change inside one argument as a ChildUpdated change of the whole arguments
            /// collection. The original metadata, its owner and the change-tracking flag are passed
            /// on before the after-update hook runs.
            /// </summary>
            void IParent<Argument>.OnChildUpdate(Argument child, /*<summary>For semantics see IObject.OnCollectionUpdate</summary>*/ Metadata? originalChangeMetadata, /*<summary>For semantics see IObject.OnCollectionUpdate</summary>*/ AbstractObject? originalChangeMetadataOwner, /*<summary>For semantics see IObject.OnCollectionUpdate</summary>*/ bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ArgumentsCollectionMetadata,
                    UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The child is not inspected, because every argument lives in the arguments
            /// collection.
            /// </summary>
            CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child)
            {
                return ArgumentsCollectionMetadata;
            }

            /// <summary>
            /// Returns the current collection through the property, whatever the child.
            /// </summary>
            ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child)
            {
                return Arguments;
            }

            /// <summary>
            /// Same add flow as for arguments, targeting the placeholder argument sequence.
            /// </summary>
            void IParent<PlaceholderArgument>.AddChild(PlaceholderArgument child, /*<summary>For semantics see IObject.LoadingFromModelServices</summary>*/ bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    PlaceholderArguments = PlaceholderArguments.Initialize(this, PlaceholderArgumentsCollectionMetadata);

                    PlaceholderArguments.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(PlaceholderArgumentsCollectionMetadata,
                    UpdateReason.ChildCreated);
            }

            void IParent<PlaceholderArgument>.RemoveChild(PlaceholderArgument child)
            {
                // The position is read before removal, because the child is gone from the sequence
                // afterwards. The lookup is checked with AndCheckResult before RemoveAt uses it.
                // Example: removing the second of three placeholder arguments removes and reports
                // index 1.
                var removedIndex = PlaceholderArguments.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    PlaceholderArguments.RemoveAt(removedIndex);
                });
                OnCollectionUpdate(PlaceholderArgumentsCollectionMetadata,
                    UpdateReason.ChildDeleted);
                // Unlike the other two collections, the real removal index reaches
                // OnAfterChildRemoved.
                OnAfterChildRemoved(child, removedIndex);
            }

            /// <summary>
            /// Forwards a placeholder argument's change as a ChildUpdated change of the placeholder
            /// sequence, then runs the after-update hook.
            /// </summary>
            void IParent<PlaceholderArgument>.OnChildUpdate(PlaceholderArgument child, /*<summary>For semantics see IObject.OnCollectionUpdate</summary>*/ Metadata? originalChangeMetadata, /*<summary>For semantics see IObject.OnCollectionUpdate</summary>*/ AbstractObject? originalChangeMetadataOwner, /*<summary>For semantics see IObject.OnCollectionUpdate</summary>*/ bool ignoreChangeTracking)
            {
                OnCollectionUpdate(PlaceholderArgumentsCollectionMetadata,
                    UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The child is ignored, since the mapping is fixed per child type.
            /// </summary>
            CollectionMetadata IParent<PlaceholderArgument>.GetChildCollectionMetadata(PlaceholderArgument child)
            {
                return PlaceholderArgumentsCollectionMetadata;
            }

            ISSCollection<PlaceholderArgument> IParent<PlaceholderArgument>.GetChildCollection(PlaceholderArgument child)
            {
                return PlaceholderArguments;
            }

            /// <summary>
            /// Same add flow as for arguments. Initialize's result goes through the
            /// CustomEventHandlers setter, which records undo only if the instance changes.
            /// </summary>
            void IParent<CustomEventHandler>.AddChild(CustomEventHandler child, /*<summary>For semantics see IObject.LoadingFromModelServices</summary>*/ bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    CustomEventHandlers = CustomEventHandlers.Initialize(this, CustomEventHandlersCollectionMetadata);

                    CustomEventHandlers.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(CustomEventHandlersCollectionMetadata,
                    UpdateReason.ChildCreated);
            }

            void IParent<CustomEventHandler>.RemoveChild(CustomEventHandler child)
            {
                // Removal by value leaves no position, so -1 is reported, as for arguments.
                var removedIndex = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    CustomEventHandlers.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(CustomEventHandlersCollectionMetadata,
                    UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, removedIndex);
            }

            /// <summary>
            /// Forwards a handler's change as a ChildUpdated change of the custom event handler
            /// collection, then runs the after-update hook.
            /// </summary>
            void IParent<CustomEventHandler>.OnChildUpdate(CustomEventHandler child, /*<summary>For semantics see IObject.OnCollectionUpdate</summary>*/ Metadata? originalChangeMetadata, /*<summary>For semantics see IObject.OnCollectionUpdate</summary>*/ AbstractObject? originalChangeMetadataOwner, /*<summary>For semantics see IObject.OnCollectionUpdate</summary>*/ bool ignoreChangeTracking)
            {
                OnCollectionUpdate(CustomEventHandlersCollectionMetadata,
                    UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<CustomEventHandler>.GetChildCollectionMetadata(CustomEventHandler child)
            {
                return CustomEventHandlersCollectionMetadata;
            }

            /// <summary>
            /// Returns the current collection through the property, whatever the child.
            /// </summary>
            ISSCollection<CustomEventHandler> IParent<CustomEventHandler>.GetChildCollection(CustomEventHandler child)
            {
                return CustomEventHandlers;
            }

            /// <summary>
            /// Maps a kind singleton, compared by reference, to the collection that holds it. Any
            /// other kind object goes to the base, so only these exact three instances are resolved
            /// here.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (ReferenceEquals(kind, Argument.Kind.Instance))
                {
                    return ArgumentsCollectionMetadata;
                }

                if (ReferenceEquals(kind, PlaceholderArgument.Kind.Instance))
                {
                    return PlaceholderArgumentsCollectionMetadata;
                }

                if (ReferenceEquals(kind, CustomEventHandler.Kind.Instance))
                {
                    return CustomEventHandlersCollectionMetadata;
                }

                return base.GetChildCollectionMetadataForKind(kind);
            }
            /// <summary>
            /// Always returns the default value of DesignMode.
            /// </summary>
            public DesignMode DesignModeDefaultValue { 
                get { return default; } 
            }
			/// <summary>
			/// Public reads return the field. Only this class can replace the collection.
			/// </summary>
			public ISSCollection<CustomEventHandler> CustomEventHandlers 
			{
                get { return _customEventHandlers; }
				// Assigning the same instance does nothing. A different instance first records an
				// undo change-field operation built from the getter and setter delegates, and only
				// then replaces the field.
				private set
                {
                    if (!ReferenceEquals(_customEventHandlers, value))
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _customEventHandlersGetter, _customEventHandlersSetter);
                        _customEventHandlers = value;
                    }
                }
            }
			/// <summary>
			/// Runs the base reordering first, then merges the order of placeholder arguments, the
			/// one sequence owned here, with the matched object's. The cast requires
			/// Match.ForeignObject to be a WebBlockInstance.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				var foreignObject = (WebBlockInstance)Match.ForeignObject;

				// Skipped when the match excludes this collection or the sequence is null. A
				// ChildMoved update is raised only when MergeOrderWith reports a change, with no
				// original metadata or owner and change tracking left on.
				if (!Match.SkipProperty(CollectionIndex.PlaceholderArguments) &&
				    PlaceholderArguments != null && PlaceholderArguments.MergeOrderWith(foreignObject.PlaceholderArguments))
				{
					OnCollectionUpdate(PlaceholderArgumentsCollectionMetadata,
						UpdateReason.ChildMoved, null, null, false);
				}
			}
		}
		// END_CLASS_WebBlockInstance
	}
}
