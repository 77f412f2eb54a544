/*
 * Builds and maintains the five child collections of a custom widget (custom properties, child
 * placeholders, event handlers, extended events and extended properties) and its single Visible
 * expression. During loading, InitializeCollectionDuringLoad swaps each read-only collection for a
 * writable sequence sized by the loader, copying any system-structure entries in first. After
 * that, edits arrive through the explicit IParent implementations. Each one changes its collection
 * inside OwnerESpace.DoModelChangeAffectingScopeCaches and then raises the after-child and
 * collection-update notifications. Lookups by collection index, child kind or expression
 * descriptor go to the matching metadata or property here, and anything else falls back to the
 * base widget.
 */
namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using C5;
    using Interfaces;
    using Model;
    using Model.HtmlModel;
    using Model.PropertyDescriptors;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using Serialization;
    using WeakReferences;
    using ServiceStudio.Expressions;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Model.UI;
    using ServiceStudio.Verify;
    using BridaNia.Model;
    using BridaNia.Model.UI;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.RuntimeCommon;
    using static CustomWidgetCommonBehaviors;
    using EventHandler = NRWebWidgetEvents.EventHandler;

    public static partial class NRWebWidgets {

        public partial class CustomWidget : AbstractTopLevelWidget, IWebCustomWidget, IWidgetWithFormatting, IParent<CustomPlaceholderWidget>, IParent<CustomProperty>, IParent<EventHandler>, IParent<ExtendedEvent>, IParent<ExtendedProperty> {
            /// <summary>
            /// Replaces the read-only placeholder collection with a writable sequence before the
            /// loader fills it. The same pattern is applied to each of the five child collections,
            /// and other indexes fall through to the base class.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
                // Each case repeats the same steps with its own field and metadata, so a change to
                // one case usually needs the same change in the other four to keep loading
                // consistent.
                switch (collectionIndex) {
                    case CollectionIndex.CustomProperties: {
                            // The flag is read on every call, and the asserts under it only check
                            // state; they never change the collection that is about to be
                            // replaced.
                            if (Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                                // With the feature flag on, a collection that may hold system
                                // objects is allowed to be writable already; otherwise it must
                                // still be the read-only placeholder when loading starts.
                                DebugExtensions.MustBeTrue(_customProperties.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                            } else {
                                DebugExtensions.MustBeTrue(_customProperties.IsReadOnly);
                            }
                            // Nothing preloaded: allocate a fresh sequence sized exactly to the
                            // number of items the loader reports.
                            if (_customProperties.IsEmpty()) {
                                _customProperties = Collections.CreateSSSequence<CustomProperty>(this, CustomPropertiesCollectionMetadata, capacity);
                                // Leaving here skips the copy step, since there are no earlier
                                // entries to keep.
                                break;
                            }
                            // Anything already present before loading must come from the system
                            // structure; only those entries may precede loaded items.
                            DebugExtensions.MustBeTrue(_customProperties.All(x => x.FromSystemStructure));
                            // The old collection is held in a local because the field is
                            // reassigned on the next line; without it the system entries would be
                            // lost before AddAll could copy them.
                            var colNonEmpty = _customProperties;
                            // Keep the preloaded system entries first and reserve room for the
                            // loaded items too, e.g. 2 system entries plus capacity 5 gives an
                            // initial size of 7.
                            _customProperties = Collections.CreateSSSequence<CustomProperty>(this, CustomPropertiesCollectionMetadata, capacity + colNonEmpty.Count);
                            // Copying the old entries in first puts them at indexes 0 to Count-1,
                            // so items the loader adds afterwards land after them in their loaded
                            // order.
                            _customProperties.AddAll(colNonEmpty);
                            break;
                        }
                    // Same steps as for custom properties; for example, an empty placeholder
                    // collection with capacity 3 becomes a new sequence of capacity 3 with nothing
                    // copied.
                    case CollectionIndex.ChildPlaceholders: {
                            if (Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                                DebugExtensions.MustBeTrue(_childPlaceholders.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                            } else {
                                DebugExtensions.MustBeTrue(_childPlaceholders.IsReadOnly);
                            }
                            if (_childPlaceholders.IsEmpty()) {
                                _childPlaceholders = Collections.CreateSSSequence<CustomPlaceholderWidget>(this, ChildPlaceholdersCollectionMetadata, capacity);
                                break;
                            }
                            // Only system-structure placeholders may exist before the loader adds
                            // its own.
                            DebugExtensions.MustBeTrue(_childPlaceholders.All(x => x.FromSystemStructure));
                            var colNonEmpty = _childPlaceholders;
                            // With 1 system placeholder and capacity 4, the new sequence is
                            // created with room for 5.
                            _childPlaceholders = Collections.CreateSSSequence<CustomPlaceholderWidget>(this, ChildPlaceholdersCollectionMetadata, capacity + colNonEmpty.Count);
                            _childPlaceholders.AddAll(colNonEmpty);
                            break;
                        }
                    // Same steps for event handlers, keyed by EventHandlersCollectionMetadata so
                    // the new sequence reports the right collection.
                    case CollectionIndex.EventHandlers: {
                            if (Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                                DebugExtensions.MustBeTrue(_eventHandlers.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                            } else {
                                DebugExtensions.MustBeTrue(_eventHandlers.IsReadOnly);
                            }
                            if (_eventHandlers.IsEmpty()) {
                                _eventHandlers = Collections.CreateSSSequence<EventHandler>(this, EventHandlersCollectionMetadata, capacity);
                                break;
                            }
                            DebugExtensions.MustBeTrue(_eventHandlers.All(x => x.FromSystemStructure));
                            var colNonEmpty = _eventHandlers;
                            _eventHandlers = Collections.CreateSSSequence<EventHandler>(this, EventHandlersCollectionMetadata, capacity + colNonEmpty.Count);
                            _eventHandlers.AddAll(colNonEmpty);
                            break;
                        }
                    // Same steps for extended events.
                    case CollectionIndex.ExtendedEvents: {
                            if (Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                                DebugExtensions.MustBeTrue(_extendedEvents.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                            } else {
                                DebugExtensions.MustBeTrue(_extendedEvents.IsReadOnly);
                            }
                            if (_extendedEvents.IsEmpty()) {
                                _extendedEvents = Collections.CreateSSSequence<ExtendedEvent>(this, ExtendedEventsCollectionMetadata, capacity);
                                break;
                            }
                            DebugExtensions.MustBeTrue(_extendedEvents.All(x => x.FromSystemStructure));
                            var colNonEmpty = _extendedEvents;
                            _extendedEvents = Collections.CreateSSSequence<ExtendedEvent>(this, ExtendedEventsCollectionMetadata, capacity + colNonEmpty.Count);
                            _extendedEvents.AddAll(colNonEmpty);
                            break;
                        }
                    // Same steps for extended properties, the last of the five collections owned
                    // by this class.
                    case CollectionIndex.ExtendedProperties: {
                            if (Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                                DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                            } else {
                                DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly);
                            }
                            if (_extendedProperties.IsEmpty()) {
                                _extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
                                break;
                            }
                            DebugExtensions.MustBeTrue(_extendedProperties.All(x => x.FromSystemStructure));
                            var colNonEmpty = _extendedProperties;
                            _extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + colNonEmpty.Count);
                            _extendedProperties.AddAll(colNonEmpty);
                            break;
                        }
                    default:
                        // Any index this class does not own, including the Visible expression
                        // slot, is handed to the base widget unchanged.
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }
            /// <summary>
            /// Reports emptiness per collection index. The visibility expression is not a sequence,
            /// so it counts as empty exactly when Visible is null.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                // The checks read the public properties rather than the fields.
                switch (collectionIndex) {
                    case CollectionIndex.CustomProperties: {
                            return CustomProperties.IsEmpty();
                        }
                    case CollectionIndex.ChildPlaceholders: {
                            return ChildPlaceholders.IsEmpty();
                        }
                    case CollectionIndex.EventHandlers: {
                            return EventHandlers.IsEmpty();
                        }
                    case CollectionIndex.ExtendedEvents: {
                            return ExtendedEvents.IsEmpty();
                        }
                    case CollectionIndex.ExtendedProperties: {
                            return ExtendedProperties.IsEmpty();
                        }
                    default:
                        // The visibility slot is tested only after none of the five collection
                        // indexes has matched.
                        if ((collectionIndex == VisiblePropertyDescriptor.CollectionIndex)) {
                            // Null means no expression has been added yet or RemoveExpression has
                            // cleared it; any expression that is set counts as non-empty.
                            return (Visible == null);
                        }
                        else {
                            // Indexes not known here are answered by the base widget.
                            return base.ChildCollectionIsEmpty(collectionIndex);
                        }
                }
            }
            /// <summary>
            /// Initialize may replace the collection field, so the assignment must stay inside the
            /// delegate before Add. Hooks run after the cache-affecting change so listeners see the
            /// child already in place.
            /// </summary>
            void IParent<CustomProperty>.AddChild(CustomProperty child, bool isLazyLoading) {
                // isLazyLoading is passed straight to the wrapper, so the same add path serves
                // both lazy loading and ordinary edits.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
                    CustomProperties = CustomProperties.Initialize(this, CustomPropertiesCollectionMetadata);
                    // Add's result goes through the check helper, so a failed add is flagged
                    // instead of passing silently.
                    DebugExtensions.AndCheckResult(CustomProperties.Add(child));
                });
                // The after-added hook runs outside the wrapper, once the child is already in the
                // collection.
                OnAfterChildAdded(child);
                // Null change metadata and owner mark this as a change that starts at this widget,
                // and false keeps change tracking on.
                OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void IParent<CustomProperty>.RemoveChild(CustomProperty child) {
                // The index must be captured before removal, because OnAfterChildRemoved receives
                // the child's former position.
                int indexInParent = DebugExtensions.AndCheckResult(CustomProperties.IndexOf(child));

                // Removal always passes false, since removing a child is never treated as lazy
                // loading.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
                    // Removing by the captured index keeps the removed position equal to the one
                    // later reported to OnAfterChildRemoved.
                    CustomProperties.RemoveAt(indexInParent);
                });

                // For removal the collection update is raised before OnAfterChildRemoved, the
                // reverse of the order used when adding.
                OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                // The captured index tells the hook the former position, e.g. 2 for what was the
                // third custom property.
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// A change inside a child is reported as an update of the whole collection, forwarding
            /// the original metadata and owner so tracking can attribute it.
            /// </summary>
            void IParent<CustomProperty>.OnChildUpdate(CustomProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                // The caller's ignoreChangeTracking is forwarded, so a child change that skips
                // tracking also skips it at collection level.
                OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The child argument is not used, because every custom property lives in the same
            /// collection.
            /// </summary>
            CollectionMetadata IParent<CustomProperty>.GetChildCollectionMetadata(CustomProperty child) {
                return CustomPropertiesCollectionMetadata;
            }

            /// <summary>
            /// Returns whatever collection the field holds now; AddChild and loading can replace
            /// it, so a reference kept from an earlier call may no longer be the live collection.
            /// </summary>
            ISSCollection<CustomProperty> IParent<CustomProperty>.GetChildCollection(CustomProperty child) {
                return CustomProperties;
            }
            /// <summary>
            /// Same add sequence as for custom properties: lazily create the collection, add inside
            /// the cache-affecting change, then notify.
            /// </summary>
            void IParent<CustomPlaceholderWidget>.AddChild(CustomPlaceholderWidget child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
                    // Reassigning inside the delegate means the Add below always targets the
                    // collection that Initialize returned.
                    ChildPlaceholders = ChildPlaceholders.Initialize(this, ChildPlaceholdersCollectionMetadata);
                    DebugExtensions.AndCheckResult(ChildPlaceholders.Add(child));
                });
                // As for custom properties, the after-added hook comes before the ChildCreated
                // update.
                OnAfterChildAdded(child);
                OnCollectionUpdate(ChildPlaceholdersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Index captured first so the removal hook gets the placeholder's former position.
            /// </summary>
            void IParent<CustomPlaceholderWidget>.RemoveChild(CustomPlaceholderWidget child) {
                // The position is read while the placeholder is still present; after RemoveAt it
                // could no longer be found.
                int indexInParent = DebugExtensions.AndCheckResult(ChildPlaceholders.IndexOf(child));

                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
                    // Only the removal runs inside the cache-affecting wrapper; both notifications
                    // follow after it returns.
                    ChildPlaceholders.RemoveAt(indexInParent);
                });

                OnCollectionUpdate(ChildPlaceholdersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                // The hook gets the old index even though the placeholder is no longer in
                // ChildPlaceholders.
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<CustomPlaceholderWidget>.OnChildUpdate(CustomPlaceholderWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                // Forwards the original metadata and owner unchanged, as for custom properties.
                OnCollectionUpdate(ChildPlaceholdersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<CustomPlaceholderWidget>.GetChildCollectionMetadata(CustomPlaceholderWidget child) {
                return ChildPlaceholdersCollectionMetadata;
            }

            /// <summary>
            /// Like the other GetChildCollection methods, this ignores the child and returns the
            /// current field value.
            /// </summary>
            ISSCollection<CustomPlaceholderWidget> IParent<CustomPlaceholderWidget>.GetChildCollection(CustomPlaceholderWidget child) {
                return ChildPlaceholders;
            }
            /// <summary>
            /// Same add sequence as the other child collections, applied to event handlers.
            /// </summary>
            void IParent<EventHandler>.AddChild(EventHandler child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
                    // Initialize is called before every add, not only the first, and its result
                    // always replaces the field.
                    EventHandlers = EventHandlers.Initialize(this, EventHandlersCollectionMetadata);
                    DebugExtensions.AndCheckResult(EventHandlers.Add(child));
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(EventHandlersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Index captured before RemoveAt; the update notification precedes the removal hook.
            /// </summary>
            void IParent<EventHandler>.RemoveChild(EventHandler child) {
                int indexInParent = DebugExtensions.AndCheckResult(EventHandlers.IndexOf(child));

                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
                    // RemoveAt shifts later event handlers down by one, e.g. removing index 1 of 3
                    // moves the former index 2 to index 1.
                    EventHandlers.RemoveAt(indexInParent);
                });

                OnCollectionUpdate(EventHandlersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<EventHandler>.OnChildUpdate(EventHandler child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                // Same forwarding as the other collections, tagged with the event-handler
                // metadata.
                OnCollectionUpdate(EventHandlersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<EventHandler>.GetChildCollectionMetadata(EventHandler child) {
                return EventHandlersCollectionMetadata;
            }

            ISSCollection<EventHandler> IParent<EventHandler>.GetChildCollection(EventHandler child) {
                return EventHandlers;
            }
            /// <summary>
            /// Same add sequence as the other child collections, applied to extended events.
            /// </summary>
            void IParent<ExtendedEvent>.AddChild(ExtendedEvent child, bool isLazyLoading) {
                // Same add steps for extended events; OnAfterChildAdded runs before the collection
                // update, as in every AddChild here.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
                    ExtendedEvents = ExtendedEvents.Initialize(this, ExtendedEventsCollectionMetadata);
                    DebugExtensions.AndCheckResult(ExtendedEvents.Add(child));
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ExtendedEventsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Index captured before RemoveAt; the update notification precedes the removal hook.
            /// </summary>
            void IParent<ExtendedEvent>.RemoveChild(ExtendedEvent child) {
                int indexInParent = DebugExtensions.AndCheckResult(ExtendedEvents.IndexOf(child));

                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
                    ExtendedEvents.RemoveAt(indexInParent);
                });

                OnCollectionUpdate(ExtendedEventsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                // The removal hook runs last, after listeners have already seen the ChildDeleted
                // update.
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<ExtendedEvent>.OnChildUpdate(ExtendedEvent child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(ExtendedEventsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<ExtendedEvent>.GetChildCollectionMetadata(ExtendedEvent child) {
                return ExtendedEventsCollectionMetadata;
            }

            ISSCollection<ExtendedEvent> IParent<ExtendedEvent>.GetChildCollection(ExtendedEvent child) {
                return ExtendedEvents;
            }
            /// <summary>
            /// Same add sequence as the other child collections, applied to extended properties.
            /// </summary>
            void IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
                    // Same lazy replacement of the field before adding, here for extended
                    // properties.
                    ExtendedProperties = ExtendedProperties.Initialize(this, ExtendedPropertiesCollectionMetadata);
                    DebugExtensions.AndCheckResult(ExtendedProperties.Add(child));
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Index captured before RemoveAt; the update notification precedes the removal hook.
            /// </summary>
            void IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child) {
                int indexInParent = DebugExtensions.AndCheckResult(ExtendedProperties.IndexOf(child));

                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
                    // Only the RemoveAt is wrapped; the index was found outside the wrapper.
                    ExtendedProperties.RemoveAt(indexInParent);
                });

                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Update notifications pass UpdateReason.ChildUpdated with the caller's metadata,
            /// unlike add and remove, which pass nulls.
            /// </summary>
            void IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Always the extended-properties metadata, whatever the child.
            /// </summary>
            CollectionMetadata IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child) {
                return ExtendedPropertiesCollectionMetadata;
            }

            /// <summary>
            /// Returns the live extended-properties collection, which AddChild or loading may have
            /// replaced.
            /// </summary>
            ISSCollection<ExtendedProperty> IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child) {
                return ExtendedProperties;
            }
            /// <summary>
            /// Maps a child kind to the collection that stores it. Kinds are compared by singleton
            /// instance identity, and unmatched kinds are deferred to the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                // Each branch checks one kind against its Instance, and the five kinds differ, so
                // at most one branch can return.
                if (kind == AbstractObjectKind<CustomProperty.Kind>.Instance) {
                    return CustomPropertiesCollectionMetadata;
                }
                if (kind == AbstractNRWebWidgetKind<CustomPlaceholderWidget.Kind>.Instance) {
                    return ChildPlaceholdersCollectionMetadata;
                }
                // Event handlers are matched through a client-side event kind and extended
                // properties through an extended-property kind, while custom properties and
                // extended events use the plain object kind.
                if (kind == NREvents.AbstractClientSideEventKind<EventHandler.Kind>.Instance) {
                    return EventHandlersCollectionMetadata;
                }
                if (kind == AbstractObjectKind<ExtendedEvent.Kind>.Instance) {
                    return ExtendedEventsCollectionMetadata;
                }
                if (kind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance) {
                    return ExtendedPropertiesCollectionMetadata;
                }
                // A kind matching none of the five reaches the base widget, which decides for
                // kinds outside this class's collections.
                return base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>
            /// Read-only here; the value is changed through SetVisible and the expression add and
            /// remove overrides below.
            /// </summary>
            public AbstractExpression Visible { get { return _visible; } }

            /// <summary>
            /// Takes expression text and leaves storing it to the shared expression helper, so it
            /// goes through the same path as other expression properties.
            /// </summary>
            public void SetVisible(string value) {
                // This text overload is separate from the two-argument SetVisible that the
                // expression overrides use.
                AbstractExpression.SetExpression(this, VisiblePropertyDescriptor, value);
            }    

            /// <summary>
            /// Visible is the only expression this widget declares. The override is sealed, so
            /// subclasses cannot add more here.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> Expressions {
                get {
                    // As an iterator, the getter yields VisibleCollectionMetadata again each time
                    // it is enumerated.
                    yield return VisibleCollectionMetadata;
                }
            }

            /// <summary>
            /// Returns Visible even when it is null, so callers must handle an unset visibility
            /// expression.
            /// </summary>
            public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex) {
                if ((expressionIndex == VisiblePropertyDescriptor.CollectionIndex)) {
                    return Visible;
                }
                else {
                    // Other expression indexes are resolved by the base widget.
                    return base.GetExpression(expressionIndex);
                }
            }

            /// <summary>
            /// Visible holds at most one expression, so adding one when it is already set breaks
            /// that rule. Other expression properties go to the base class.
            /// </summary>
            protected sealed override void AddExpression(AbstractExpression child) {
                // The expression's descriptor decides its slot; anything not tied to
                // VisiblePropertyDescriptor goes to the base.
                if (child.AssociatedProperty.AsPropertyDescriptor == VisiblePropertyDescriptor) {
                    DebugExtensions.MustNotBeSet(Visible);
                    // This is the two-argument SetVisible that takes the expression object and a
                    // reason, not the text overload above.
                    SetVisible(child, SetReason.PropertyChanged);
                    // The add hook runs after Visible is set, so it sees the expression already in
                    // place.
                    OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }
    
            /// <summary>
            /// Clearing to null is what makes ChildCollectionIsEmpty report the visibility slot as
            /// empty. Unlike adding, no after-removal hook is called here.
            /// </summary>
            protected sealed override void RemoveExpression(AbstractExpression child) {
                if (child.AssociatedProperty.AsPropertyDescriptor == VisiblePropertyDescriptor) {
                    // Removing when Visible is already null breaks the rule checked here.
                    DebugExtensions.MustBeSet(Visible);
                    // Uses the same two-argument overload and PropertyChanged reason as adding,
                    // with null to clear the slot.
                    SetVisible(null, SetReason.PropertyChanged);
                    return;
                }
                // As with adding, a non-Visible expression is removed by the base widget.
                base.RemoveExpression(child);
            }

            /// <summary>
            /// Returns the same metadata that Expressions yields, so both name the Visible slot the
            /// same way.
            /// </summary>
            protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
                if (child.AssociatedProperty.AsPropertyDescriptor == VisiblePropertyDescriptor) {
                    return VisibleCollectionMetadata;
                }
                return base.GetExpressionCollectionId(child);
            }

            /// <summary>
            /// The visibility expression must evaluate to a Boolean.
            /// </summary>
            public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
                if (exprProperty.AsPropertyDescriptor == VisiblePropertyDescriptor) {
                    // The Boolean requirement is built for OwnerESpace, the same owner used by the
                    // cache-affecting changes above.
                    return new RequiredTypes(OwnerESpace, TypeKind.Boolean);
                }
                return base.GetRequiredExpressionTypes(exprProperty);
            }

            public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage) {
                if (exprProperty.AsPropertyDescriptor == VisiblePropertyDescriptor) {
                    // Returning here keeps the base widget from adding its own messages for the
                    // Visible descriptor.
                    VisiblePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                    return;
                }
                // Any other expression property is validated by the base widget.
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }

            #region Default values

            /// <summary>
            /// Text of the expression used when no visibility rule is given.
            /// </summary>
            public string VisibleDefaultValue {
                get {
                    // The default is the expression text True, which meets the Boolean type
                    // required for Visible.
                    return "True";
                }
            }

            public EffectiveWidthType EffectiveWidthDefaultValue {
                get {
                    // The default effective width is Same.
                    return EffectiveWidthType.Same;
                }
            }

            public EffectiveMarginLeftType EffectiveMarginLeftDefaultValue {
                get {
                    // The default effective left margin is Same, like the width default above.
                    return EffectiveMarginLeftType.Same;
                }
            }

            #endregion
        }
    }
}
