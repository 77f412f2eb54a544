/*
 * Manages the four child collections a custom web widget owns in the model: custom properties,
 * child placeholders, event handlers and extended properties. Each collection is reached in three
 * ways: a child kind maps to its collection metadata, a collection index maps to its backing
 * field, and each child type has its own explicit IParent implementation. Adds and removes run
 * inside OwnerESpace.DoModelChangeAffectingScopeCaches, and the collection-update notification is
 * raised only after the change is made. During load, each collection is rebuilt with room for the
 * incoming children and keeps any system-structure children already in it. During merge, each
 * collection's order is aligned with the matching foreign widget's.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using C5;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Import;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model;
public static partial class WebWidgets
{
    public partial class CustomWidget : AbstractTopLevelWidget, IWebCustomWidget, ILegacyCustomWidget, ILegacyWidgetWithFormatting, IParent<CustomPlaceholderWidget>, IParent<CustomProperty>, IParent<ExtendedProperty>, IParent<WebWidgetEvents.EventHandler>
    {
        /// <summary>
        /// Runs the base merge first, then aligns each of the four collections with the same
        /// collection on the matched foreign widget. A collection is skipped when the match says
        /// that property is skipped or when its backing field was never created. ChildMoved is
        /// raised only when MergeOrderWith returns true.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            // The match pairs this widget with a foreign one of the same type, so the cast is
            // expected to succeed; any other type would throw InvalidCastException here.
            CustomWidget foreignObject = (CustomWidget)Match.ForeignObject;
            // Order matters: the null test on the backing field comes before the property read.
            // This keeps a collection that was never created on this object out of the merge.
            if (!Match.SkipProperty(CollectionIndex.CustomProperties) && _customProperties != null && CustomProperties.MergeOrderWith(foreignObject.CustomProperties))
            {
                OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildMoved);
            }
            if (!Match.SkipProperty(CollectionIndex.ChildPlaceholders) && _childPlaceholders != null && ChildPlaceholders.MergeOrderWith(foreignObject.ChildPlaceholders))
            {
                OnCollectionUpdate(ChildPlaceholdersCollectionMetadata, UpdateReason.ChildMoved);
            }
            if (!Match.SkipProperty(CollectionIndex.EventHandlers) && _eventHandlers != null && EventHandlers.MergeOrderWith(foreignObject.EventHandlers))
            {
                OnCollectionUpdate(EventHandlersCollectionMetadata, UpdateReason.ChildMoved);
            }
            if (!Match.SkipProperty(CollectionIndex.ExtendedProperties) && _extendedProperties != null && ExtendedProperties.MergeOrderWith(foreignObject.ExtendedProperties))
            {
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
            }
        }

        /// <summary>
        /// Sealed, so subclasses cannot change this list. It yields six collections: text
        /// resources, then the four collections owned here, then the widget metadata collection.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return ChildPlaceholdersCollectionMetadata;
                yield return EventHandlersCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// A child is accepted only if its kind is exactly the one expected for that collection and
        /// the kind also allows this widget as a parent. For example, a CustomProperty kind offered
        /// to ChildPlaceholders returns false. Indices not handled here are passed to the base
        /// class.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            return collectionIndex switch
            {
                CollectionIndex.CustomProperties => childKind == CustomProperty.Kind.Instance && childKind.IsAllowedIn(this),
                CollectionIndex.ChildPlaceholders => childKind == CustomPlaceholderWidget.Kind.Instance && childKind.IsAllowedIn(this),
                CollectionIndex.EventHandlers => childKind == WebWidgetEvents.EventHandler.Kind.Instance && childKind.IsAllowedIn(this),
                CollectionIndex.ExtendedProperties => childKind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance && childKind.IsAllowedIn(this),
                _ => base.AcceptsKindInCollection(collectionIndex, childKind),
            };
        }

        /// <summary>
        /// Returns the backing fields directly, so the result is null for a collection that was
        /// never created. skipUnloadedObjects only matters for the indices passed to the base
        /// class.
        /// </summary>
        protected override ISSCollection? TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            return collectionIndex switch
            {
                CollectionIndex.CustomProperties => _customProperties,
                CollectionIndex.ChildPlaceholders => _childPlaceholders,
                CollectionIndex.EventHandlers => _eventHandlers,
                CollectionIndex.ExtendedProperties => _extendedProperties,
                _ => base.TryGetChildCollection(collectionIndex, skipUnloadedObjects),
            };
        }

        /// <summary>
        /// Prepares one collection before the loader fills it with capacity children. The current
        /// collection must be read-only, or, when the feature flag is on, the index may allow
        /// system objects. An empty collection is replaced by a new sequence sized to capacity.
        /// Otherwise the existing children must all come from the system structure and are carried
        /// into a larger sequence. The current field is read without a null check, so the caller
        /// must make sure it already exists.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.CustomProperties:
                    // With the feature flag off, the collection must be read-only. With it on, a
                    // collection whose index may contain system objects passes even when it is
                    // writable.
                    if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _customProperties.IsReadOnly.MustBeTrue();
                    else
                        (_customProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    // An empty collection holds nothing that needs to be kept, so a new sequence
                    // with exactly the requested capacity replaces it.
                    if (_customProperties.IsEmpty())
                        _customProperties = this.CreateSSSequence<CustomProperty>(CustomPropertiesCollectionMetadata, capacity);
                    else
                    {
                        // Only system-structure children may already be present before load. Any
                        // other child here fails the assertion.
                        _customProperties.All(x => x.FromSystemStructure).MustBeTrue();
                        var existingCollection = _customProperties;
                        // Capacity counts the children being kept. For example, 2 existing system
                        // children and a load capacity of 5 give a sequence sized 7.
                        _customProperties = this.CreateSSSequence<CustomProperty>(CustomPropertiesCollectionMetadata, capacity + existingCollection.Count);
                        // The kept children are copied into the new sequence right after it is
                        // created, so they come before anything the loader adds later.
                        _customProperties.AddAll(existingCollection);
                    }
                    break;
                // Same steps as for custom properties, applied to the child placeholders field.
                case CollectionIndex.ChildPlaceholders:
                    if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _childPlaceholders.IsReadOnly.MustBeTrue();
                    else
                        (_childPlaceholders.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_childPlaceholders.IsEmpty())
                        _childPlaceholders = this.CreateSSSequence<CustomPlaceholderWidget>(ChildPlaceholdersCollectionMetadata, capacity);
                    else
                    {
                        _childPlaceholders.All(x => x.FromSystemStructure).MustBeTrue();
                        var existingCollection = _childPlaceholders;
                        _childPlaceholders = this.CreateSSSequence<CustomPlaceholderWidget>(ChildPlaceholdersCollectionMetadata, capacity + existingCollection.Count);
                        _childPlaceholders.AddAll(existingCollection);
                    }
                    break;
                // Same steps as for custom properties, applied to the event handlers field.
                case CollectionIndex.EventHandlers:
                    if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _eventHandlers.IsReadOnly.MustBeTrue();
                    else
                        (_eventHandlers.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_eventHandlers.IsEmpty())
                        _eventHandlers = this.CreateSSSequence<WebWidgetEvents.EventHandler>(EventHandlersCollectionMetadata, capacity);
                    else
                    {
                        _eventHandlers.All(x => x.FromSystemStructure).MustBeTrue();
                        var existingCollection = _eventHandlers;
                        _eventHandlers = this.CreateSSSequence<WebWidgetEvents.EventHandler>(EventHandlersCollectionMetadata, capacity + existingCollection.Count);
                        _eventHandlers.AddAll(existingCollection);
                    }
                    break;
                // Same steps as for custom properties, applied to the extended properties field.
                case CollectionIndex.ExtendedProperties:
                    if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _extendedProperties.IsReadOnly.MustBeTrue();
                    else
                        (_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_extendedProperties.IsEmpty())
                        _extendedProperties = this.CreateSSSequence<ExtendedProperty>(ExtendedPropertiesCollectionMetadata, capacity);
                    else
                    {
                        _extendedProperties.All(x => x.FromSystemStructure).MustBeTrue();
                        var existingCollection = _extendedProperties;
                        _extendedProperties = this.CreateSSSequence<ExtendedProperty>(ExtendedPropertiesCollectionMetadata, capacity + existingCollection.Count);
                        _extendedProperties.AddAll(existingCollection);
                    }
                    break;
                // Collections owned by the base class, such as text resources, are prepared there.
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        /// <summary>
        /// Reads through the public properties rather than the backing fields that
        /// TryGetChildCollection returns. This lets the IsEmpty extension decide the answer for a
        /// collection that was never created.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            return collectionIndex switch
            {
                CollectionIndex.CustomProperties => CustomProperties.IsEmpty(),
                CollectionIndex.ChildPlaceholders => ChildPlaceholders.IsEmpty(),
                CollectionIndex.EventHandlers => EventHandlers.IsEmpty(),
                CollectionIndex.ExtendedProperties => ExtendedProperties.IsEmpty(),
                _ => base.ChildCollectionIsEmpty(collectionIndex),
            };
        }

        /// <summary>
        /// The collection is initialized and the child added inside the scope-cache change wrapper,
        /// with the lazy-loading flag passed through. OnAfterChildAdded then runs before the
        /// ChildCreated notification, so listeners see a child that is already set up.
        /// </summary>
        void IParent<CustomProperty>.AddChild(CustomProperty child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                // The result of Initialize is assigned back to the property, so the add goes into
                // whatever collection Initialize returns for this owner and metadata.
                CustomProperties = CustomProperties.Initialize(this, CustomPropertiesCollectionMetadata);
                // AndCheckResult asserts that Add reports success, so an add that the collection
                // rejects is caught here rather than ignored.
                CustomProperties.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// The index is read before removal so that OnAfterChildRemoved can receive the child's
        /// former position. AndCheckResult on IndexOf asserts that the child is actually in the
        /// collection. Removal always passes isLazyLoading false.
        /// </summary>
        void IParent<CustomProperty>.RemoveChild(CustomProperty child)
        {
            int indexInParent = CustomProperties.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate
            {
                CustomProperties.RemoveAt(indexInParent);
            });
            // The order here is the reverse of AddChild: the ChildDeleted notification goes out
            // before the after-removal hook runs.
            OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Turns a change inside one child into a ChildUpdated notification on this widget's
        /// collection, passing on the original metadata, its owner and the change-tracking flag.
        /// The child's own post-update hook runs after that.
        /// </summary>
        void IParent<CustomProperty>.OnChildUpdate(CustomProperty child, Metadata? originalChangeMetadata, AbstractObject? originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// The child argument is not used; every custom property belongs to the same collection.
        /// </summary>
        CollectionMetadata IParent<CustomProperty>.GetChildCollectionMetadata(CustomProperty child)
        {
            return CustomPropertiesCollectionMetadata;
        }

        /// <summary>
        /// Returns the property as it stands, which may be null if no custom property was ever
        /// added or loaded.
        /// </summary>
        ISSCollection<CustomProperty>? IParent<CustomProperty>.GetChildCollection(CustomProperty child)
        {
            return CustomProperties;
        }

        /// <summary>
        /// Same add steps as for custom properties, applied to the child placeholders collection.
        /// </summary>
        void IParent<CustomPlaceholderWidget>.AddChild(CustomPlaceholderWidget child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                ChildPlaceholders = ChildPlaceholders.Initialize(this, ChildPlaceholdersCollectionMetadata);
                ChildPlaceholders.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ChildPlaceholdersCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Same removal steps as for custom properties: the index is captured first, and the
        /// notification is raised before the hook.
        /// </summary>
        void IParent<CustomPlaceholderWidget>.RemoveChild(CustomPlaceholderWidget child)
        {
            int indexInParent = ChildPlaceholders.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate
            {
                ChildPlaceholders.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(ChildPlaceholdersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards a placeholder's change as ChildUpdated on the placeholders collection.
        /// </summary>
        void IParent<CustomPlaceholderWidget>.OnChildUpdate(CustomPlaceholderWidget child, Metadata? originalChangeMetadata, AbstractObject? originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ChildPlaceholdersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<CustomPlaceholderWidget>.GetChildCollectionMetadata(CustomPlaceholderWidget child)
        {
            return ChildPlaceholdersCollectionMetadata;
        }

        ISSCollection<CustomPlaceholderWidget>? IParent<CustomPlaceholderWidget>.GetChildCollection(CustomPlaceholderWidget child)
        {
            return ChildPlaceholders;
        }

        /// <summary>
        /// Same add steps as for custom properties, applied to the event handlers collection.
        /// </summary>
        void IParent<WebWidgetEvents.EventHandler>.AddChild(WebWidgetEvents.EventHandler child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                EventHandlers = EventHandlers.Initialize(this, EventHandlersCollectionMetadata);
                EventHandlers.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(EventHandlersCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Same removal steps as for custom properties, applied to the event handlers collection.
        /// </summary>
        void IParent<WebWidgetEvents.EventHandler>.RemoveChild(WebWidgetEvents.EventHandler child)
        {
            int indexInParent = EventHandlers.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate
            {
                EventHandlers.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(EventHandlersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards an event handler's change as ChildUpdated on the event handlers collection.
        /// </summary>
        void IParent<WebWidgetEvents.EventHandler>.OnChildUpdate(WebWidgetEvents.EventHandler child, Metadata? originalChangeMetadata, AbstractObject? originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(EventHandlersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<WebWidgetEvents.EventHandler>.GetChildCollectionMetadata(WebWidgetEvents.EventHandler child)
        {
            return EventHandlersCollectionMetadata;
        }

        ISSCollection<WebWidgetEvents.EventHandler>? IParent<WebWidgetEvents.EventHandler>.GetChildCollection(WebWidgetEvents.EventHandler child)
        {
            return EventHandlers;
        }

        /// <summary>
        /// Same add steps as for custom properties, applied to the extended properties collection.
        /// </summary>
        void IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                ExtendedProperties = ExtendedProperties.Initialize(this, ExtendedPropertiesCollectionMetadata);
                ExtendedProperties.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Same removal steps as for custom properties, applied to the extended properties
        /// collection.
        /// </summary>
        void IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child)
        {
            int indexInParent = ExtendedProperties.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate
            {
                ExtendedProperties.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards an extended property's change as ChildUpdated on the extended properties
        /// collection.
        /// </summary>
        void IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata? originalChangeMetadata, AbstractObject? originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child)
        {
            return ExtendedPropertiesCollectionMetadata;
        }

        ISSCollection<ExtendedProperty>? IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child)
        {
            return ExtendedProperties;
        }

        /// <summary>
        /// Uses the same kind-to-collection mapping as AcceptsKindInCollection, so kinds accepted
        /// there are routed to matching metadata here. Kinds are compared by instance identity, and
        /// any other kind is passed to the base class.
        /// </summary>
        public override CollectionMetadata? GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == CustomProperty.Kind.Instance)
            {
                return CustomPropertiesCollectionMetadata;
            }
            if (kind == CustomPlaceholderWidget.Kind.Instance)
            {
                return ChildPlaceholdersCollectionMetadata;
            }
            if (kind == WebWidgetEvents.EventHandler.Kind.Instance)
            {
                return EventHandlersCollectionMetadata;
            }
            if (kind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance)
            {
                return ExtendedPropertiesCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        /// <summary>
        /// This fixed value is the width default the widget reports, independent of any stored
        /// setting.
        /// </summary>
        public EffectiveWidthType EffectiveWidthDefaultValue => EffectiveWidthType._100_percent_;

        /// <summary>
        /// Likewise, the left margin default is a constant zero pixels.
        /// </summary>
        public EffectiveMarginLeftType EffectiveMarginLeftDefaultValue => EffectiveMarginLeftType._0_px_;
    }
}
