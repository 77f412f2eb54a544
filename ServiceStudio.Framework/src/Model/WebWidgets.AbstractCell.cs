/*
 * Models a cell widget that holds two ordered child collections, top-level widgets and extended
 * properties, and four edited values: Name, Height, VerticalAlignment and Style. The private
 * setters share one order of steps: normalize the value where it is text, compare it with the
 * stored value, take the write lock, record an undo change, assign, raise a property update, and
 * release the lock in a finally block. Both child collections begin as empty sequences. They are
 * replaced by real sequences on the first AddChild through Collections.Initialize, or during
 * loading through InitializeCollectionDuringLoad. The IParent implementations route every add,
 * remove and child update into collection notifications. MergeSequencesOrder aligns the child
 * order with the matched foreign cell, and a grid layout helper is cached until
 * InvalidateGridLayout clears it.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using C5;
using ServiceStudio.Model.API;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using BridaNia.RuntimeCommon;
using static BridaNia.Model.Enumerations.CultureExtensions;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// Abstract base class for widgets of kind AbstractCell.
        /// </summary>
        public abstract partial class AbstractCell : AbstractServerWebWidget, IParent<AbstractTopLevelWidget>, IParent<ExtendedProperty>
        {
            /// <summary>
            /// Cached layout helper. It stays null until GridLayout is first read, and
            /// InvalidateGridLayout sets it back to null.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            /// <summary>
            /// Starts as an empty sequence rather than null, so readers such as
            /// ChildCollectionIsEmpty can query it before any child exists. AddChild or
            /// InitializeCollectionDuringLoad replaces it.
            /// </summary>
            private ISSSequence<AbstractTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
            /// <summary>
            /// Same lifecycle as _childWidgets: empty until the first added extended property or a
            /// load replaces it with a real sequence.
            /// </summary>
            private ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
            private string _name;
            private string _height;
            private BridaNia.Model.Implementation.Enumerations.VerticalAlignment _verticalAlignment;
            private string _style;
            /// <summary>
            /// Descriptor list for Properties. It is built on the first read and reused after that.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            #region ModelAPI Public Properties

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                get
                {
                    // A new wrapper is built on every read, and it takes a delegate rather than
                    // the current value. Enumerating it therefore reads Metadata at that moment,
                    // and each item is passed through unchanged by c => c.
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
                }
            }

            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                // This cell is passed to ModelFactory as the first argument, together with the
                // caller's name and managedBy. The type parameter T selects what gets created.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                // When TextResources is null, callers get an empty sequence instead of a null
                // reference.
                get { return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
            }

            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Turns the model culture enum into a CultureInfo with ToCultureInfo before
                // calling the CultureInfo-based overload.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                // Forwards to CreateOrUpdateTranslationBehavior with the same id and behavior.
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            /// <summary>
            /// Each concrete cell supplies its kind here, and AbstractServerWebWidgetKind below
            /// exposes that same value.
            /// </summary>
            public abstract AbstractCellKind AbstractCellKind { get; }

            /// <summary>
            /// Sealed, so subclasses cannot return a server widget kind that differs from their
            /// cell kind.
            /// </summary>
            public sealed override AbstractServerWebWidgetKind AbstractServerWebWidgetKind { get { return AbstractCellKind; } }
            #region Properties

            /// <summary>
            /// The reason decides name-clash handling. Only SetReason.PropertyChanged passes the
            /// value through AbstractObject.NameClash. Any other reason stores the normalized value
            /// as given.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                // Normalization runs before the comparison below. A value that normalizes to the
                // stored name is therefore a no-op, with no lock, no undo entry and no event.
                value = value.FixEmptyStringAndRemoveNewLines();

                if (reason == SetReason.PropertyChanged)
                    value = AbstractObject.NameClash(this, value);
            
                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The before-change hook receives the old Name and the new value. It must
                        // run before the assignment below, and it is skipped when the owner eSpace
                        // has SkipOnBeforeNameChange set.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                            this.CallOnBeforeNameChange(Name, value, reason);
                    
                        // Runs before _name is assigned, while the getter still returns the old
                        // value. It is passed the getter/setter pair and the property's C# type.
                        Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    
                        _name = value;
                    
                        // The property update is raised only after the field holds the new value,
                        // and while the write lock is still held.
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // The lock is released even if the hook, the undo recording or the update
                        // notification throws.
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Name of this widget.
            /// </summary>
            public sealed override string Name { get { return _name; } }

            /// <summary>
            /// Name of this widget.
            /// </summary>
            public void SetName(string value) { SetName(value, SetReason.PropertyChanged); }
            
            /// <summary>
            /// Same order of steps as SetName, but without the name-clash check or the
            /// before-change hook. Text is normalized first, so an unchanged normalized value does
            /// nothing.
            /// </summary>
            private void SetHeight(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                
                if (_height != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
                    
                        _height = value;
                    
                        OnPropertyUpdate(HeightPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Height of the content container in a widget. It is represented by a number of pixels, or percentage.
            /// </summary>
            public string Height
            {
                get { return _height; }
                set { SetHeight(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Enum values are compared directly with no normalization. Assigning the current
            /// alignment records nothing and raises no update.
            /// </summary>
            private void SetVerticalAlignment(BridaNia.Model.Implementation.Enumerations.VerticalAlignment value, SetReason reason)
            {
                if (_verticalAlignment != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _verticalAlignmentGetter, _verticalAlignmentSetter, VerticalAlignmentPropertyDescriptor.PropertyCSharpType);
                    
                        _verticalAlignment = value;
                    
                        OnPropertyUpdate(VerticalAlignmentPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Optional vertical alignment of the cell content. It can be Top, Middle or Bottom, and if the Vertical Alignment property is not set, the value Top will be used.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.VerticalAlignment VerticalAlignment
            {
                get { return _verticalAlignment; }
                set { SetVerticalAlignment(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Same lock, undo and notify order as SetHeight. The normalized text is compared
            /// before any of those steps happen.
            /// </summary>
            private void SetStyle(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                
                if (_style != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                    
                        _style = value;
                    
                        OnPropertyUpdate(StylePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// [unused] CSS class that allows customizing the cell style using the style tag. Only used when this widget is not part of a grid.
            /// </summary>
            public string Style
            {
                get { return _style; }
                set { SetStyle(value, SetReason.PropertyChanged); }
            }
            #endregion

            #region Overrides

            /// <summary>
            /// Cells report that a user cannot delete them.
            /// </summary>
            public override bool CanBeUserDeleted { get { return false; } }

            /// <summary>
            /// Properties of this widget.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // On first access, the base descriptors come first, followed by Name, Height,
                    // VerticalAlignment and Style. The result is stored as an array, so later
                    // reads return that same array.
                    if (properties == null)
                        properties = base.Properties.Concat(new PropertyDescriptor[]
                                                            {
                                                                NamePropertyDescriptor, HeightPropertyDescriptor,VerticalAlignmentPropertyDescriptor, StylePropertyDescriptor
                                                            }).ToArray();
                    return properties;
                }
            }

            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // This class's four descriptors are matched first by exact string equality. Any
                // other name goes to the base lookup, which returns whatever the base does for
                // unknown names.
                if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
                if (name == HeightPropertyDescriptor.Name) return HeightPropertyDescriptor;
                if (name == VerticalAlignmentPropertyDescriptor.Name) return VerticalAlignmentPropertyDescriptor;
                if (name == StylePropertyDescriptor.Name) return StylePropertyDescriptor;
                return base.GetPropertyByName(name);
            }
            #endregion

            #region Verification
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // Base validation runs first, so its messages come before the Height and Style
                // messages.
                base.ValidateProperties(addMessage);
                // Height is checked through ValidateValue, while Style below goes through
                // Validate.
                HeightPropertyDescriptor.ValidateValue(this, addMessage);
                StylePropertyDescriptor.Validate(this, addMessage);
            }
            #endregion

            #region IObjectWithExtendedProperties Implementation
            IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties
            {
                get
                {
                    // Each ExtendedProperty is cast to AbstractExtendedProperty as the sequence is
                    // enumerated.
                    return ExtendedProperties.Cast<AbstractExtendedProperty>();
                }
            }

            CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata
            {
                get
                {
                    return ExtendedPropertiesCollectionMetadata;
                }
            }
            #endregion

            #region Grid Layout Calculation
            /// <summary>
            /// Helper class to be used when calculating the grid layout.
            /// There can be multiple grid layout calculation done concurrently, so we need to store in an abstract widget
            /// the grid layout.
            /// </summary>
            public AbstractGridLayoutHelper GridLayout
            {
                get
                {
                    // Created on demand with this cell as the argument. Later reads return the
                    // same helper until InvalidateGridLayout runs.
                    if (gridLayout == null)
                        gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                    return gridLayout;
                }
            }
            public void InvalidateGridLayout()
            {
                // Dropping the cached helper makes the next GridLayout read build a new one.
                gridLayout = null;
            }
            #endregion

            #region Child Accessors

            /// <summary>
            /// Child widgets.
            /// </summary>
            public ISSSequence<AbstractTopLevelWidget> ChildWidgets
            {
                get { return _childWidgets; }
                // The setter is private and records an undo change only when a different sequence
                // instance is assigned. It raises no update itself. Callers such as AddChild raise
                // the collection notification.
                private set
                {
                    if (!ReferenceEquals(_childWidgets, value))
                    {
                        Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
                    
                        _childWidgets= value;
                    }
                }
            }
            /// <summary>
            /// Extended properties.
            /// </summary>
            public ISSSequence<ExtendedProperty> ExtendedProperties
            {
                get { return _extendedProperties; }
                // Same pattern as ChildWidgets: an undo change is recorded only on a new instance,
                // with no property type passed and no notification here.
                private set
                {
                    if (!ReferenceEquals(_extendedProperties, value))
                    {
                        Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
                    
                        _extendedProperties= value;
                    }
                }
            }
            #endregion

            #region Sequence Ordering
            /// <summary>
            /// Runs after the base merge. It reorders each child collection to match the matched
            /// foreign cell, unless Match says to skip that collection.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                // The foreign object is cast directly, so a match against a non-cell would throw
                // InvalidCastException.
                AbstractCell foreign = (AbstractCell)Match.ForeignObject;

                if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.ChildWidgets) && ChildWidgets != null) {
                    // A ChildMoved update is raised only when MergeOrderWith returns true. A merge
                    // that does not change the order raises nothing.
                    if (ChildWidgets.MergeOrderWith(foreign.ChildWidgets)) {
                        OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }
                if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties) && ExtendedProperties != null) {
                    // Same rule for extended properties: ChildMoved is raised only when the order
                    // changed.
                    if (ExtendedProperties.MergeOrderWith(foreign.ExtendedProperties)) {
                        OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }
            }
            #endregion
            #region Child Collection Handling
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties:
                        // Only the exact ExtendedProperty kind instance is accepted, and only if
                        // that kind also allows this cell as its parent.
                        return childKind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance 
                            && childKind.IsAllowedIn(this);
                 
                    case BridaNia.Model.Implementation.CollectionIndex.ChildWidgets:
                        // Any top-level widget kind is accepted, again only when the kind allows
                        // this cell as its parent.
                        return childKind is AbstractTopLevelWidgetKind 
                            && childKind.IsAllowedIn(this);
                 
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties:
                        // Returns the backing fields directly, which may still be the initial
                        // empty sequences.
                        return _extendedProperties;
                    case BridaNia.Model.Implementation.CollectionIndex.ChildWidgets:
                        return _childWidgets;
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }
            
            /// <summary>
            /// Called during loading with the number of items about to be read. Debug assertions
            /// require the field to still be the read-only placeholder. When the feature flag is
            /// on, a collection that may contain system objects is also allowed.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties:
                        if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        else global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly);

                        // With no existing items, a new sequence sized to capacity replaces the
                        // placeholder.
                        if (_extendedProperties.IsEmpty())
                            _extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
                        else
                        {
                            // Items already present must all come from the system structure. They
                            // are kept at the front of the new sequence.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_extendedProperties.All(x => x.FromSystemStructure));
                            
                            var old = _extendedProperties;
                            // The new sequence is sized for both the existing and the incoming
                            // items. For example, 2 system properties and a capacity of 5 give a
                            // sequence of capacity 7, with the 2 system properties first.
                            _extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata,
                                                                                capacity + old.Count);
                            _extendedProperties.AddAll(old);
                        }
                        break;
                    case BridaNia.Model.Implementation.CollectionIndex.ChildWidgets:
                        if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        else global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly);

                        // Same replacement as for extended properties: a fresh sequence when
                        // empty, otherwise one sized capacity + old.Count with the system widgets
                        // copied in first.
                        if (_childWidgets.IsEmpty())
                            _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_childWidgets.All(x => x.FromSystemStructure));
                            
                            var old = _childWidgets;
                            _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata,
                                                                                capacity + old.Count);
                            _childWidgets.AddAll(old);
                        }
                        break;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties:
                        return ExtendedProperties.IsEmpty();
                    case BridaNia.Model.Implementation.CollectionIndex.ChildWidgets:
                        return ChildWidgets.IsEmpty();
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
            #endregion

            #region IParent Implementation

            /// <summary>
            /// The collection is initialized and the child appended inside
            /// DoModelChangeAffectingScopeCaches, which receives the isLazyLoading flag. The
            /// child-added hook then runs before the ChildCreated collection update.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.AddChild(AbstractTopLevelWidget child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => 
                {
                    // Replaces the empty starting sequence with a real one owned by this cell.
                    // Without this, Add would run on the placeholder.
                    ChildWidgets = Collections.Initialize(ChildWidgets, this, ChildWidgetsCollectionMetadata);

                    ChildWidgets.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// The child's index is captured before removal, so OnAfterChildRemoved receives its
            /// former position. AndCheckResult is applied to the lookup for a child that is not in
            /// the collection. Here the collection update runs before the hook, the opposite order
            /// to AddChild.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.RemoveChild(AbstractTopLevelWidget child)
            {
                var indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => 
                {
                    ChildWidgets.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);

                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// A change inside a child widget is reported as a ChildUpdated collection update on
            /// this cell. The original metadata, its owner and the change-tracking flag are passed
            /// along unchanged.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.OnChildUpdate(AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every child widget maps to the same collection metadata, whatever child is passed.
            /// </summary>
            CollectionMetadata IParent<AbstractTopLevelWidget>.GetChildCollectionMetadata(AbstractTopLevelWidget child)
            {
                return ChildWidgetsCollectionMetadata;
            }

            ISSCollection<AbstractTopLevelWidget> IParent<AbstractTopLevelWidget>.GetChildCollection(AbstractTopLevelWidget child)
            {
                return ChildWidgets;
            }
            /// <summary>
            /// Mirrors the widget AddChild: the collection is initialized and the child added
            /// inside the scope-cache wrapper, then the hook runs, then the ChildCreated update.
            /// </summary>
            void IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => 
                {
                    ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);

                    ExtendedProperties.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// Same order as the widget removal: the index is looked up first, then removed, then
            /// the ChildDeleted update is raised, then the hook receives the old index.
            /// </summary>
            void IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child)
            {
                var indexInParent = ExtendedProperties.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => 
                {
                    ExtendedProperties.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);

                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards an extended property change as a ChildUpdated update on the extended
            /// properties collection.
            /// </summary>
            void IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child)
            {
                return ExtendedPropertiesCollectionMetadata;
            }

            ISSCollection<ExtendedProperty> IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child)
            {
                return ExtendedProperties;
            }
            #endregion

            /// <summary>
            /// Chooses the collection by kind in the same way as AcceptsKindInCollection. Any
            /// top-level widget kind maps to ChildWidgets, and the exact ExtendedProperty kind maps
            /// to ExtendedProperties. Everything else goes to the base.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind is AbstractTopLevelWidgetKind) 
                    return ChildWidgetsCollectionMetadata;
                if (kind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance) 
                    return ExtendedPropertiesCollectionMetadata;
                return base.GetChildCollectionMetadataForKind(kind);
            }

            #region Default Values

            /// <summary>
            /// Always Top, which matches the documented fallback when VerticalAlignment is not set.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.VerticalAlignment VerticalAlignmentDefaultValue { get { return BridaNia.Model.Implementation.Enumerations.VerticalAlignment.Top; } }
            #endregion
          }
    }
}
