/*
 * Models a reference to a custom widget whose behaviour comes from a plugin descriptor, looked up
 * through PluginProvider by CustomObjectImplKey. The widget owns three child collections (custom
 * properties, child placeholders, extended properties) and a Visible expression, and answers the
 * model's generic queries about them: which kinds each accepts, which may hold descendants of a
 * given type, how each is created at load time, and whether each is empty. Collections are
 * replaced, never mutated in place, when they first need to hold children, and each replacement
 * goes through SetChildCollectionReference so that undo records it. The IParent methods make every
 * structural change inside DoModelChangeAffectingScopeCaches and only then fire the child hooks
 * and collection-update notifications. The descriptor also decides renaming callbacks,
 * dependent-cache invalidation and the icon.
 */
#nullable enable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ICustomObject = global::ServiceStudio.Model.Interfaces.ICustomObject;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public partial class ReferenceCustomWidget : AbstractReferenceTopLevelWidget, global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomWidget, IReferenceCustomObject, ICustomObjectWithEventHandlersAndTextResources, IWidgetWithPlaceholders, global::ServiceStudio.Model.CustomWidgetCommonBehaviors.ICustomWidgetCommon, IParent<ReferenceCustomPlaceholderWidget>, IParent<ReferenceCustomProperty>
        {
            /// <summary>
            /// Lazily built grid helper; null means it is built again on the next GridLayout read,
            /// which is how InvalidateGridLayout forces a refresh.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            /// <summary>
            /// Starts as a shared empty sequence rather than null, so reads and emptiness checks
            /// work before any property exists; AddChild or InitializeCollectionDuringLoad later
            /// swaps in a sequence owned by this widget.
            /// </summary>
            private ISSSequence<ReferenceCustomProperty> _customProperties = Collections.EmptySequence<ReferenceCustomProperty>();
            /// <summary>
            /// Unlike the other two collection fields it has no initializer here, so
            /// ChildPlaceholders can read as null until placeholders are added or loaded;
            /// MergeSequencesOrder checks for null before using it.
            /// </summary>
            private ISSSequence<ReferenceCustomPlaceholderWidget> _childPlaceholders;
            /// <summary>
            /// Same lifecycle as _customProperties: shared empty sequence until an owned one is
            /// swapped in.
            /// </summary>
            private ISSSequence<ReferenceExtendedProperty> _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            /// <summary>
            /// Builds the widget from a plugin descriptor by passing the descriptor's GUID on to
            /// the key-based constructor; the parent is cast to
            /// IParent&lt;AbstractReferenceTopLevelWidget&gt;, so any other parent type throws
            /// InvalidCastException.
            /// </summary>
            protected ReferenceCustomWidget(AbstractObject parent, ObjectKey key, CustomObjectDescriptor customObjectDescriptor)
                : this((IParent<AbstractReferenceTopLevelWidget>)parent, key, customObjectDescriptor.GetGuid())
            {}

            /// <summary>
            /// Explicit interface member that exposes this class's implementation-key metadata to
            /// ICustomObject callers.
            /// </summary>
            PropertyMetadata ICustomObject.CustomObjectImplKeyPropertyMetadata { get { return CustomObjectImplKeyPropertyMetadata; } }
            public CustomObjectDescriptor GetCustomObjectDescriptor()
            {
                // Resolved again on each call and not cached; the result can be null, which is why
                // every caller in this class checks it before use.
                return PluginProvider.GetImplementation(CustomObjectImplKey);
            }

            public IEnumerable<ICustomProperty> GetCustomProperties()
            {
                // Lazy cast view over the live collection; enumerating it later reflects whatever
                // the collection holds at that time.
                return CustomProperties.Cast<ICustomProperty>();
            }

            public void SetCustomPropertiesOrderTo(IEnumerable<ICustomProperty> orderList)
            {
                // Each incoming item is cast to ReferenceCustomProperty, so an ICustomProperty of
                // any other concrete type throws InvalidCastException once the sequence is
                // enumerated.
                CustomProperties.SetOrderTo(orderList.Cast<ReferenceCustomProperty>());
            }

            IModelObject IModelObject.GetParent()
            {
                // Explicit interface forwarding so IModelObject callers get the same parent as the
                // class's own GetParent.
                return GetParent();
            }

            protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason)
            {
                // Base handling runs first; the descriptor is then told about the rename unless
                // the name comes from a merge, so merged names never reach the descriptor's hook.
                base.OnBeforeNameChange(oldName, newName, reason);
                // The descriptor is looked up twice here, once for the null check and once for the
                // call, and each lookup goes through PluginProvider.
                if ((GetCustomObjectDescriptor() != null) && (reason != SetReason.Merge))
                {
                    GetCustomObjectDescriptor().OnBeforeNameChange(this, oldName, newName);
                }
            }

            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                // Base notification runs before the dependent invalidation below, so base-level
                // handling of the update is complete when caches are cleared.
                base.OnAfterCollectionUpdate(collection, reason);

                // Disregard the (un)do loading of the custom object, Custom Object Descriptor or custom properties.
                if (!CreatedDuringCurrentCommand && (GetCustomObjectDescriptor() != null))
                {
                    // Direct children
                    if (GetCustomObjectDescriptor().GetHasDependentChilds())
                    {
                        // When the descriptor reports dependent children, every direct child that
                        // is itself a custom object, along with each of its custom properties, has
                        // its self-verify cache cleared, so its verification is recomputed against
                        // this widget's new state.
                        IEnumerable<ICustomObject> direct_children = DirectChildren.OfType<ICustomObject>();
                        direct_children.Apply(child =>
                        {
                            child.AsAbstractObject.InvalidateSelfVerifyCache();
                            (child.GetCustomProperties()).Apply(property => property.AsAbstractObject.InvalidateSelfVerifyCache());
                        });
                    }

                    // Properties
                    if (GetCustomObjectDescriptor().GetHasDependentProperties())
                    {
                        // When the descriptor reports dependent properties, each custom property's
                        // self-verify cache is cleared for the same reason.
                        CustomProperties.Apply(prop => prop.InvalidateSelfVerifyCache());
                    }
                }
            }

            protected override Icon InnerGetIcon()
            {
                // The null-conditional covers both a missing descriptor and a descriptor without
                // an icon; in either case the base icon is used.
                String? descriptorIcon = GetCustomObjectDescriptor()?.GetIcon();
                return descriptorIcon != null ? descriptorIcon.ToIcon() : base.InnerGetIcon();
            }

            #region IHtmlElementWidget, IWebCustomWidget implementation

            // This custom widget can be placed into any grid
            public Dimension SupportedGridDimensions => Dimension.Width | Dimension.MarginLeft | Dimension.MarginTop;

            /// <summary>
            /// Reading this property always throws, so code that handles grid widgets must not ask
            /// this widget for a default width.
            /// </summary>
            public string WidthDefaultValue => throw new InvalidOperationException();

            /// <summary>
            /// Built on first read from this widget and cached in gridLayout until
            /// InvalidateGridLayout clears it.
            /// </summary>
            public AbstractGridLayoutHelper GridLayout => gridLayout ?? (this.gridLayout = AbstractGridLayoutHelper.CreateInstance(this));

            public void InvalidateGridLayout()
            {
                // Drops the cached helper only; the next GridLayout read creates a fresh one.
                this.gridLayout = null;
            }

            #endregion

            /// <summary>
            /// Maps a requested type to the collections where descendants of that type, at any
            /// depth, may be found. Most types map only to the placeholders. IIntermediateObject
            /// also yields properties and extended properties; IObjectWithPropertiesReferedByName
            /// also yields properties; IReferenceElement yields all three. For example, a query for
            /// IIntermediateObject yields properties, extended properties, then placeholders, while
            /// IReferenceElement yields properties, placeholders, then extended properties.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IClientPlaceholderWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ReferenceCustomWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else
                {
                    // Any type not listed yields no collections; the type is only passed to
                    // CheckIfTypeIsInTypesForESpaceElementSelector.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Narrower variant covering only immediate children. For example, IPlaceholderWidget
            /// gets the placeholders from the method above but nothing here, while AbstractWidget,
            /// IWatchable, IWidget and IReferenceElement still map to the placeholders.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return CustomPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else
                {
                    // Unmatched types yield nothing here as well, after the same type check.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Replaces a child collection field, recording the old value for undo first (as the collection setters of
            /// the other model classes do).
            /// </summary>
            private void SetChildCollectionReference<T>(ref T field, T value, Action<ReferenceCustomWidget, T> setter, Func<ReferenceCustomWidget, T> getter) where T : class
            {
                // Reference equality, not content equality: assigning the instance already held
                // records no undo entry and changes nothing.
                if (!ReferenceEquals(field, value))
                {
                    // Must run before the assignment below, while the getter still returns the old
                    // sequence, so that undo can restore it through the setter.
                    Undo.Operations.CreateChangeField(this, getter, setter);
                    field = value;
                }
            }

            /// <summary>
            /// The setter is private and goes through SetChildCollectionReference with this
            /// collection's getter and setter delegates, so each replacement (for example by
            /// Collections.Initialize in AddChild) becomes one undoable field change.
            /// </summary>
            public ISSSequence<ReferenceCustomProperty> CustomProperties
            {
                get => _customProperties;
                private set => SetChildCollectionReference(
                    ref _customProperties,
                    value,
                    _customPropertiesSetter,
                    _customPropertiesGetter);
            }

            /// <summary>
            /// Same undo-recorded replacement pattern as CustomProperties, applied to the
            /// placeholder sequence.
            /// </summary>
            public ISSSequence<ReferenceCustomPlaceholderWidget> ChildPlaceholders
            {
                get => _childPlaceholders;
                private set => SetChildCollectionReference(
                    ref _childPlaceholders,
                    value,
                    _childPlaceholdersSetter,
                    _childPlaceholdersGetter);
            }

            /// <summary>
            /// Same undo-recorded replacement pattern, applied to the extended-property sequence.
            /// </summary>
            public ISSSequence<ReferenceExtendedProperty> ExtendedProperties
            {
                get => _extendedProperties;
                private set => SetChildCollectionReference(
                    ref _extendedProperties,
                    value,
                    _extendedPropertiesSetter,
                    _extendedPropertiesGetter);
            }

            ///<summary>merge variations</summary>

            internal override void MergeSequencesOrder()
            {
                // Base sequences are merged first; then each of this widget's three collections is
                // reordered to follow the matched foreign widget.
                base.MergeSequencesOrder();
                // The matched foreign object is cast to this class, so a match against any other
                // type throws InvalidCastException.
                ReferenceCustomWidget remoteThis = (ReferenceCustomWidget)Match.ForeignObject;

                // A collection is reordered only when the match does not skip it and the local
                // sequence exists; a ChildMoved notification is raised only when MergeOrderWith
                // returns true, meaning the order actually changed.
                if (!Match.SkipProperty(CollectionIndex.Properties) && CustomProperties != null && CustomProperties.MergeOrderWith(remoteThis.CustomProperties))
                {
                    // No originating metadata or owner is passed, and change tracking is not
                    // suppressed.
                    OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }

                // Same reorder-and-notify step for the placeholders, which may be null if none
                // were ever added.
                if (!Match.SkipProperty(CollectionIndex.Placeholders) && ChildPlaceholders != null && ChildPlaceholders.MergeOrderWith(remoteThis.ChildPlaceholders))
                {
                    OnCollectionUpdate(ChildPlaceholdersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }

                // Same reorder-and-notify step for the extended properties.
                if (!Match.SkipProperty(CollectionIndex.ExtendedProperties) && ExtendedProperties != null && ExtendedProperties.MergeOrderWith(remoteThis.ExtendedProperties))
                {
                    OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }

            ///<summary>base and non obvious things</summary>

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                // Enumerates the five child collections in this fixed order: text resources,
                // custom properties, placeholders, extended properties, then the Visible
                // expression.
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return VisibleCollectionMetadata;
                }
            }

            /// <summary>
            /// Defines if a child element is allowed in a collection.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // Each of the three owned collections accepts exactly one kind, and only when that
                // kind also allows this widget as its parent; the Visible slot accepts any
                // expression kind that allows this widget. Other indexes are decided by the base
                // class.
                switch (collectionIndex)
                {
                    case CollectionIndex.Properties:
                        return (childKind == ReferenceCustomProperty.Kind.Instance) && childKind.IsAllowedIn(this);

                    case CollectionIndex.Placeholders:
                        return (childKind == ReferenceCustomPlaceholderWidget.Kind.Instance) && childKind.IsAllowedIn(this);

                    case CollectionIndex.ExtendedProperties:
                        return (childKind == ReferenceExtendedProperty.Kind.Instance) && childKind.IsAllowedIn(this);

                    default:
                        if (collectionIndex == VisiblePropertyDescriptor.CollectionIndex)
                        {
                            return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                        }
                        else
                        {
                            return base.AcceptsKindInCollection(collectionIndex, childKind);
                        }
                }
            }

            /// <summary>
            /// Returns the backing fields directly, bypassing the property getters, so callers may
            /// receive the shared empty sequence or a null placeholder field.
            /// </summary>
            protected override ISSCollection? TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Properties:
                        return _customProperties;

                    case CollectionIndex.Placeholders:
                        return _childPlaceholders;

                    case CollectionIndex.ExtendedProperties:
                        return _extendedProperties;

                    default:
                        if (collectionIndex == VisiblePropertyDescriptor.CollectionIndex)
                        {
                            // The single Visible expression is wrapped as a sequence so it can be
                            // handled like the other child collections.
                            return Visible.ToSSSequence();
                        }
                        else
                        {
                            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                        }
                }
            }

            /// <summary>
            /// Called during load before children are added. For each owned collection it asserts
            /// that the current sequence is shared or read-only, then replaces it with a sequence
            /// owned by this widget, sized for the incoming children.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Properties:
                        // With the feature flag off the current sequence must be read-only; with
                        // it on, it may also be writable when this index can hold system objects.
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            _customProperties.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (_customProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }
                        // An empty sequence is replaced with a fresh one sized for the number of
                        // children being loaded.
                        if (Collections.IsEmpty(_customProperties))
                        {
                            _customProperties = Collections.CreateSSSequence<ReferenceCustomProperty>(this, CustomPropertiesCollectionMetadata, capacity);
                        }
                        else
                        {
                            // _customProperties might be a TypeTable that several new objects are referring to.
                            // In that case, in order not to modify that TypeTable, a new delegating TypeTable must be created.
                            _customProperties.All(x => x.FromSystemStructure).MustBeTrue();
                            // Existing entries must all come from the system structure; they are
                            // copied into a new owned sequence so the shared one is left
                            // untouched. For example, 2 system properties and a load capacity of 3
                            // give a new sequence of capacity 5 that starts with those 2 entries.
                            ISSSequence<ReferenceCustomProperty> oldTable = _customProperties;
                            _customProperties = Collections.CreateSSSequence<ReferenceCustomProperty>(this, CustomPropertiesCollectionMetadata, capacity + oldTable.Count);
                            _customProperties.AddAll(oldTable);
                        }
                        break;

                    // Placeholders follow the same assert, create-or-copy steps as the properties
                    // above.
                    case CollectionIndex.Placeholders:
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            _childPlaceholders.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (_childPlaceholders.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }
                        if (Collections.IsEmpty(_childPlaceholders))
                        {
                            _childPlaceholders = Collections.CreateSSSequence<ReferenceCustomPlaceholderWidget>(this, ChildPlaceholdersCollectionMetadata, capacity);
                        }
                        else
                        {
                            // _childPlaceholders might be a TypeTable that several new objects are referring to.
                            // In that case, in order not to modify that TypeTable, a new delegating TypeTable must be created.
                            _childPlaceholders.All(x => x.FromSystemStructure).MustBeTrue();
                            // Copies the system placeholders into an owned sequence with room for
                            // capacity plus the existing count.
                            ISSSequence<ReferenceCustomPlaceholderWidget> oldTable = _childPlaceholders;
                            _childPlaceholders = Collections.CreateSSSequence<ReferenceCustomPlaceholderWidget>(this, ChildPlaceholdersCollectionMetadata, capacity + oldTable.Count);
                            _childPlaceholders.AddAll(oldTable);
                        }
                        break;

                    // Extended properties follow the same assert, create-or-copy steps.
                    case CollectionIndex.ExtendedProperties:
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            _extendedProperties.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }
                        if (Collections.IsEmpty(_extendedProperties))
                        {
                            _extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
                        }
                        else
                        {
                            // _extendedProperties might be a TypeTable that several new objects are referring to.
                            // In that case, in order not to modify that TypeTable, a new delegating TypeTable must be created.
                            _extendedProperties.All(x => x.FromSystemStructure).MustBeTrue();
                            // Copies the system extended properties into an owned sequence with
                            // room for capacity plus the existing count.
                            ISSSequence<ReferenceExtendedProperty> oldTable = _extendedProperties;
                            _extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + oldTable.Count);
                            _extendedProperties.AddAll(oldTable);
                        }
                        break;

                    default:
                        // Collection indexes not owned by this class are initialized by the base
                        // class.
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            /// <summary>
            /// Emptiness is checked through the public properties; for the Visible slot, "empty"
            /// means no expression is set.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Properties:
                        return Collections.IsEmpty(CustomProperties);

                    case CollectionIndex.Placeholders:
                        return Collections.IsEmpty(ChildPlaceholders);

                    case CollectionIndex.ExtendedProperties:
                        return Collections.IsEmpty(this.ExtendedProperties);

                    default:
                        if (collectionIndex == VisiblePropertyDescriptor.CollectionIndex)
                        {
                            return Visible == null;
                        }
                        else
                        {
                            return base.ChildCollectionIsEmpty(collectionIndex);
                        }
                }
            }

            // IParent.**() implementations

            void IParent<ReferenceCustomProperty>.AddChild(ReferenceCustomProperty child, Boolean isLazyLoading)
            {
                // Collections.Initialize swaps the shared or empty sequence for an owned one
                // through the undo-recording setter, then the child is added; AndCheckResult
                // checks that the add succeeded. Both happen inside the scope-cache wrapper, which
                // receives the lazy-loading flag.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    CustomProperties = Collections.Initialize(CustomProperties, this, CustomPropertiesCollectionMetadata);
                    CustomProperties.Add(child).AndCheckResult();
                });
                // Child-added hook and ChildCreated notification fire only after the collection
                // change has completed.
                OnAfterChildAdded(child);
                OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<ReferenceCustomProperty>.RemoveChild(ReferenceCustomProperty child)
            {
                // The index is captured before removal so OnAfterChildRemoved receives the child's
                // original position; AndCheckResult checks that the child is actually in the
                // collection.
                int indexInParent = CustomProperties.IndexOf(child).AndCheckResult();

                // Removal happens inside the scope-cache wrapper; false means this is never
                // treated as lazy loading.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    CustomProperties.RemoveAt(indexInParent);
                });

                // On removal the collection notification fires before the child hook, the reverse
                // of the order used by AddChild.
                OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// A change inside a child is reported as a ChildUpdated change of this collection,
            /// passing on the original metadata, its owner and the tracking flag unchanged.
            /// </summary>
            void IParent<ReferenceCustomProperty>.OnChildUpdate(ReferenceCustomProperty child, Metadata? originalChangeMetadata, AbstractObject? originalChangeMetadataOwner, Boolean ignoreChangeTracking)
            {
                OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every custom property lives in the same collection, so the child argument is not
            /// used.
            /// </summary>
            CollectionMetadata IParent<ReferenceCustomProperty>.GetChildCollectionMetadata(ReferenceCustomProperty child)
            {
                return CustomPropertiesCollectionMetadata;
            }

            /// <summary>
            /// Returns the live sequence, which may still be the shared empty one if no property
            /// has been added.
            /// </summary>
            ISSCollection<ReferenceCustomProperty> IParent<ReferenceCustomProperty>.GetChildCollection(ReferenceCustomProperty child)
            {
                return CustomProperties;
            }

            /// <summary>
            /// Same add sequence as for custom properties: initialize an owned sequence, add and
            /// check, then notify.
            /// </summary>
            void IParent<ReferenceCustomPlaceholderWidget>.AddChild(ReferenceCustomPlaceholderWidget child, Boolean isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    ChildPlaceholders = Collections.Initialize(ChildPlaceholders, this, ChildPlaceholdersCollectionMetadata);
                    ChildPlaceholders.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ChildPlaceholdersCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// Same removal sequence as for custom properties: index first, remove inside the
            /// wrapper, notify, then the child hook with the old index.
            /// </summary>
            void IParent<ReferenceCustomPlaceholderWidget>.RemoveChild(ReferenceCustomPlaceholderWidget child)
            {
                int indexInParent = ChildPlaceholders.IndexOf(child).AndCheckResult();

                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    ChildPlaceholders.RemoveAt(indexInParent);
                });

                OnCollectionUpdate(ChildPlaceholdersCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Placeholder changes are reported as ChildUpdated on the placeholder collection with
            /// the original change details.
            /// </summary>
            void IParent<ReferenceCustomPlaceholderWidget>.OnChildUpdate(ReferenceCustomPlaceholderWidget child, Metadata? originalChangeMetadata, AbstractObject? originalChangeMetadataOwner, Boolean ignoreChangeTracking)
            {
                OnCollectionUpdate(ChildPlaceholdersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every placeholder lives in the same collection, so the child argument is not used.
            /// </summary>
            CollectionMetadata IParent<ReferenceCustomPlaceholderWidget>.GetChildCollectionMetadata(ReferenceCustomPlaceholderWidget child)
            {
                return ChildPlaceholdersCollectionMetadata;
            }

            /// <summary>
            /// Returns the live field, which may be null if no placeholder has been added or
            /// loaded.
            /// </summary>
            ISSCollection<ReferenceCustomPlaceholderWidget> IParent<ReferenceCustomPlaceholderWidget>.GetChildCollection(ReferenceCustomPlaceholderWidget child)
            {
                return ChildPlaceholders;
            }

            /// <summary>
            /// Same add sequence for extended properties: an owned sequence is created if needed,
            /// the child is added and checked inside the scope-cache wrapper, and the child hook
            /// and ChildCreated notification follow.
            /// </summary>
            void IParent<ReferenceExtendedProperty>.AddChild(ReferenceExtendedProperty child, Boolean isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);
                    ExtendedProperties.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
            }
        }
    }
}
