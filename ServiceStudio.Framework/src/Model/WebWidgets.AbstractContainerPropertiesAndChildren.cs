/*
 * Implements the container widget's own properties, its child collections and its place in the
 * model tree. Every property setter follows the same steps: normalize the value, return early if
 * it is unchanged, then take the write lock. Inside the lock it calls Operations.CreateChangeField
 * while the field still holds the old value, assigns the field and raises OnPropertyUpdate. Child
 * widgets, extended properties and the Display expression are all reached through CollectionIndex
 * values, so loading, emptiness checks, kind checks and merging treat them the same way. IParent
 * methods wrap collection edits in OwnerESpace.DoModelChangeAffectingScopeCaches and then raise
 * collection notifications.
 */
using Interfaces = global::ServiceStudio.Model.Interfaces;
namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using C5;
    using C5Extensions = C5.CollectionExtensions;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model;
    using BridaNia.Model.Enumerations;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web.Widgets;
    using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Serialization;
    using ServiceStudio.Model.API;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Undo;
    using ServiceStudio.Merge;
    using ServiceStudio.Verify;
    using PluginAPI = ServiceStudio.PluginAPI.Model;

    public static partial class WebWidgets {
#region AbstractContainer

        public abstract partial class AbstractContainer: AbstractTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IWebWidget,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractContainer, Interfaces.IParent<ExtendedProperty>, Interfaces.IParent<AbstractTopLevelWidget> {
            /// <summary>
            /// Created on the first read of GridLayout. It is reset to null by
            /// InvalidateGridLayout, so null means the helper is not built yet or has been
            /// invalidated.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            /// <summary>
            /// Cache for Properties. It is filled on the first read and never cleared in this
            /// class.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;

            /// <summary>
            /// The Metadata getter is passed as a delegate rather than a value, so it is read
            /// whenever the wrapper invokes it. The second lambda returns each AbstractMetadata
            /// unchanged, typed as IMetadata.
            /// </summary>
            ISequence<IMetadata> global::BridaNia.Model.UI.IWidget.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(
                () => this.Metadata,
                (c) => c);

            /// <summary>
            /// The new metadata object is created through ModelFactory with this widget as its
            /// owner, using the given name and managedBy values.
            /// </summary>
            T global::BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);

            /// <summary>
            /// Returns an empty sequence instead of null when TextResources is null, so interface
            /// callers can always enumerate the result.
            /// </summary>
            IEnumerable<ITextResource> IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
            
            /// <summary>
            /// The interface passes a Culture, while the class method expects a CultureInfo. It is
            /// converted with ToCultureInfo before delegating.
            /// </summary>
            void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            /// <summary>
            /// Forwards unchanged to CreateOrUpdateTranslationBehavior.
            /// </summary>
            void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// Each concrete container supplies its own kind here.
            /// </summary>
            public abstract AbstractContainerKind AbstractContainerKind { get; }

            /// <summary>
            /// Sealed, so the top-level widget kind of every container is always its
            /// AbstractContainerKind and no subclass can report a different one.
            /// </summary>
            public sealed override AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind => AbstractContainerKind;

            #region Name

            /// <summary>
            /// The value is normalized first. A name clash is resolved only when the reason is
            /// PropertyChanged, and nothing happens if the result equals the current name. Under
            /// the write lock, the before-change hook runs first, then CreateChangeField, then the
            /// assignment and notification. The finally block releases the lock even if the hook or
            /// the notification throws.
            /// </summary>
            private void SetName(string value, SetReason reason) {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (reason == SetReason.PropertyChanged) {
                    // NameClash gets this widget and the candidate name, and its result replaces
                    // the value. With any other SetReason the normalized value is kept as given.
                    value = NameClash(this, value);
                }

                // The comparison runs after normalization and clash resolution. If the adjusted
                // name equals the current one, no lock is taken, no change is recorded and no
                // event is raised.
                if (_name != value) {
                    EnterWriteLock();
                    try {
                        // When the owning ESpace sets SkipOnBeforeNameChange, the hook is bypassed
                        // but the rename still proceeds.
                        if (!OwnerESpace.SkipOnBeforeNameChange) {
                            // The hook runs before _name is assigned, so Name still returns the
                            // old name here and the hook receives both the old and the new value.
                            CallOnBeforeNameChange(Name, value, reason);
                        }

                        // Called before the field is written, so it receives this object while
                        // _name still holds the old value.
                        Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;

                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Hides a base SetName. Public callers always use SetReason.PropertyChanged, so clash
            /// resolution always applies on this path.
            /// </summary>
            public new void SetName(string value) {
                SetName(value, SetReason.PropertyChanged);
            }

            #endregion Name

            #region Align

            public BridaNia.Model.Implementation.Enumerations.Align Align {
                get => _align;
                set => SetAlign(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// The same guarded write as the other setters. An enum needs no normalization, and the
            /// reason argument is not used in the body.
            /// </summary>
            private void SetAlign(BridaNia.Model.Implementation.Enumerations.Align value, SetReason reason) {
                if (_align != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _alignGetter, _alignSetter, AlignPropertyDescriptor.PropertyCSharpType);
                        _align = value;

                        OnPropertyUpdate(AlignPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion Align

            #region Style

            public string Style {
                get => _style;
                set => SetStyle(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// A value that normalizes to the current style is treated as no change, so nothing is
            /// recorded or raised.
            /// </summary>
            private void SetStyle(string value, SetReason reason) {
                value = value.FixEmptyStringAndRemoveNewLines();

                if (_style != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                        _style = value;

                        OnPropertyUpdate(StylePropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion Style

            #region Display

            /// <summary>
            /// Uses reference equality. A different expression object with identical content still
            /// counts as a change and is written.
            /// </summary>
            private void SetDisplay(AbstractExpression value, SetReason reason) {
                if (!ReferenceEquals(_display, value)) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _displayGetter, _displaySetter, DisplayPropertyDescriptor.PropertyCSharpType);
                        _display = value;

                        // SkipPropertyUpdate can suppress only the notification. The change record
                        // and the assignment have already happened by this point.
                        if (!SkipPropertyUpdate(value)) {
                            OnPropertyUpdate(DisplayPropertyMetadata);
                        }
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion Display

            #region Width

            public string Width {
                get => _width;
                set => SetWidth(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// Unlike the other setters, this one informs the grid layout helper before the field
            /// changes.
            /// </summary>
            private void SetWidth(string value, SetReason reason) {
                value = value.FixEmptyStringAndRemoveNewLines();

                if (_width != value) {
                    EnterWriteLock();
                    try {
                        // Receives the new width while _width still holds the old one. Reading
                        // GridLayout here builds a new helper if it was null or invalidated.
                        GridLayout.OnBeforeWidthChanged(value);

                        Operations.CreateChangeField(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
                        _width = value;

                        OnPropertyUpdate(WidthPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion Width

            #region MarginLeft

            public string MarginLeft {
                get => _marginLeft;
                set => SetMarginLeft(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// The same normalize, compare, lock and record sequence as Width, without the grid
            /// layout call.
            /// </summary>
            private void SetMarginLeft(string value, SetReason reason) {
                value = value.FixEmptyStringAndRemoveNewLines();

                if (_marginLeft != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
                        _marginLeft = value;

                        OnPropertyUpdate(MarginLeftPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion MarginLeft

            #region MarginTop

            public string MarginTop {
                get => _marginTop;
                set => SetMarginTop(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// The same pattern as MarginLeft, applied to the top margin field.
            /// </summary>
            private void SetMarginTop(string value, SetReason reason) {
                value = value.FixEmptyStringAndRemoveNewLines();

                if (_marginTop != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
                        _marginTop = value;

                        OnPropertyUpdate(MarginTopPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion MarginTop

            #region EffectiveWidth

            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth {
                get => _effectiveWidth;
                set => SetEffectiveWidth(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// An enum value, so it is compared directly without normalization.
            /// </summary>
            private void SetEffectiveWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason) {
                if (_effectiveWidth != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
                        _effectiveWidth = value;

                        OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion EffectiveWidth

            #region EffectiveMarginLeft

            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeft {
                get => _effectiveMarginLeft;
                set => SetEffectiveMarginLeft(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// The same guarded write as SetEffectiveWidth, for the effective left margin.
            /// </summary>
            private void SetEffectiveMarginLeft(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason) {
                if (_effectiveMarginLeft != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
                        _effectiveMarginLeft = value;

                        OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion EffectiveMarginLeft

            #region Height

            public string Height {
                get => _height;
                set => SetHeight(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// Height is normalized and compared like Width, but the grid layout helper is not
            /// notified.
            /// </summary>
            private void SetHeight(string value, SetReason reason) {
                value = value.FixEmptyStringAndRemoveNewLines();

                if (_height != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
                        _height = value;

                        OnPropertyUpdate(HeightPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion Height

            #region Generic

            /// <summary>
            /// Sealed, so every container reports the backing field directly.
            /// </summary>
            public sealed override string Name => _name;

            /// <summary>
            /// Base descriptors come first, followed by this class's ten descriptors in a fixed
            /// order. ToArray materializes the list, so later reads return the cached array without
            /// re-running Concat.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties {
                get {
                    if (properties == null) {
                        properties = base.Properties.Concat(
                            NamePropertyDescriptor,
                            AlignPropertyDescriptor,
                            StylePropertyDescriptor,
                            DisplayPropertyDescriptor,
                            WidthPropertyDescriptor,
                            MarginLeftPropertyDescriptor,
                            MarginTopPropertyDescriptor,
                            EffectiveWidthPropertyDescriptor,
                            EffectiveMarginLeftPropertyDescriptor,
                            HeightPropertyDescriptor).ToArray();
                    }

                    return properties;
                }
            }

            /// <summary>
            /// Compares the name against this class's ten descriptors in order, and the first match
            /// is returned. A name matching none of them is resolved by base.GetPropertyByName.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name) {
                return
                    name == NamePropertyDescriptor.Name ? NamePropertyDescriptor :
                    name == AlignPropertyDescriptor.Name ? AlignPropertyDescriptor :
                    name == StylePropertyDescriptor.Name ? StylePropertyDescriptor :
                    name == DisplayPropertyDescriptor.Name ? DisplayPropertyDescriptor :
                    name == WidthPropertyDescriptor.Name ? WidthPropertyDescriptor :
                    name == MarginLeftPropertyDescriptor.Name ? MarginLeftPropertyDescriptor :
                    name == MarginTopPropertyDescriptor.Name ? MarginTopPropertyDescriptor :
                    name == EffectiveWidthPropertyDescriptor.Name ? EffectiveWidthPropertyDescriptor :
                    name == EffectiveMarginLeftPropertyDescriptor.Name ? EffectiveMarginLeftPropertyDescriptor :
                    name == HeightPropertyDescriptor.Name ? HeightPropertyDescriptor :
                    base.GetPropertyByName(name);
            }

            #endregion Generic

            #region Validations

            /// <summary>
            /// Base validation runs first, so its messages are added before this class's messages.
            /// Name, Align, EffectiveWidth and EffectiveMarginLeft get no checks here.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);

                StylePropertyDescriptor.Validate(this, addMessage);
                DisplayPropertyDescriptor.Validate(this, addMessage);
                // Width is checked twice: first against a minimum of 0, then by its general value
                // validation.
                WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
                WidthPropertyDescriptor.ValidateValue(this, addMessage);
                MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
                MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
                HeightPropertyDescriptor.ValidateValue(this, addMessage);
            }

            #endregion Validations

            #region IObjectWithExtendedProperties related things

            /// <summary>
            /// Each ExtendedProperty is cast to AbstractExtendedProperty for the interface. Nothing
            /// is copied into a new collection here.
            /// </summary>
            IEnumerable<AbstractExtendedProperty> Interfaces.IObjectWithExtendedProperties.ExtendedProperties => ExtendedProperties.Cast<AbstractExtendedProperty>();
            CollectionMetadata Interfaces.IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata => ExtendedPropertiesCollectionMetadata;

            #endregion IObjectWithExtendedProperties related things

            #region GridLayout Things

            /// <summary>
            /// A flags combination of width, left margin and top margin. Height is not among the
            /// dimensions returned.
            /// </summary>
            public Interfaces.Dimension SupportedGridDimensions => Interfaces.Dimension.Width | Interfaces.Dimension.MarginLeft | Interfaces.Dimension.MarginTop;

            partial void WidthDefaultValueOverride(ref String width);
            /// <summary>
            /// The partial method is both declared and implemented here, so this body is the one
            /// that runs and always yields "(fill parent)".
            /// </summary>
            partial void WidthDefaultValueOverride(ref String width) {
                width = "(fill parent)";
            }
            /// <summary>
            /// Starts from String.Empty and lets the partial override replace it, so the result is
            /// always "(fill parent)".
            /// </summary>
            public String WidthDefaultValue {
                get {
                    String width = String.Empty; ;
                    WidthDefaultValueOverride(ref width);
                    return width;
                }
            }
            /// <summary>
            /// Builds the helper with CreateInstance(this) on the first read after it was null,
            /// then keeps returning the same instance until InvalidateGridLayout is called.
            /// </summary>
            public AbstractGridLayoutHelper GridLayout {
                get {
                    if (gridLayout == null)
                        gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                    return gridLayout;
                }
            }
            /// <summary>
            /// Drops the cached helper, so the next GridLayout read creates a new one from the
            /// widget's current state.
            /// </summary>
            public void InvalidateGridLayout() {
                gridLayout = null;
            }

            #endregion

            #region ChildWidgets

            /// <summary>
            /// The private setter only records and swaps the reference. It takes no lock and raises
            /// no event; AddChild raises the collection notification itself.
            /// </summary>
            public ISSSequence<AbstractTopLevelWidget> ChildWidgets {
                get => _childWidgets;
                private set {
                    if (!ReferenceEquals(_childWidgets, value)) {
                        Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
                        _childWidgets = value;
                    }
                }
            }

            #endregion ChildWidgets

            #region ExtendedProperties

            /// <summary>
            /// Same contract as ChildWidgets: reference comparison, a change record made before the
            /// swap, and no notification.
            /// </summary>
            public ISSSequence<ExtendedProperty> ExtendedProperties {
                get => _extendedProperties;
                private set {
                    if (!ReferenceEquals(_extendedProperties, value)) {
                        Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
                        _extendedProperties = value;
                    }
                }
            }

            #endregion ExtendedProperties

            #region Merge

#region Overridden from AbstractObject

            /// <summary>
            /// The matched foreign object is cast to AbstractContainer, so the match must be
            /// another container. Each collection is reordered only when Match does not skip it and
            /// the local collection is not null.
            /// </summary>
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();

                AbstractContainer foreignMe = (AbstractContainer) Match.ForeignObject;

                // MergeOrderWith is expected to report whether the order changed. Only then is a
                // ChildMoved update raised, so an unchanged order stays silent.
                if (!Match.SkipProperty(CollectionIndex.ChildWidgets) &&
                        ChildWidgets != null && ChildWidgets.MergeOrderWith(foreignMe.ChildWidgets)) {
                    OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved, originalChangeMetadataOwner: null, ignoreChangeTracking: false);
                }

                // The same reordering for extended properties, with its own skip check and
                // notification.
                if (!Match.SkipProperty(CollectionIndex.ExtendedProperties) &&
                        ExtendedProperties != null && ExtendedProperties.MergeOrderWith(foreignMe.ExtendedProperties)) {
                    OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved, originalChangeMetadataOwner: null, ignoreChangeTracking: false);
                }
            }

#endregion Overridden from AbstractObject

            #endregion Merge

            #region Overridden from AbstractObject - Container related methods

            /// <summary>
            /// Extended properties accept only the exact ExtendedProperty kind instance. Child
            /// widgets accept any top-level widget kind, and the Display slot accepts any
            /// expression kind. Each case also requires IsAllowedIn(this).
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                if (collectionIndex == CollectionIndex.ExtendedProperties) {
                    return childKind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance && childKind.IsAllowedIn(this);
                }

                if (collectionIndex == CollectionIndex.ChildWidgets) {
                    return childKind is AbstractTopLevelWidgetKind && childKind.IsAllowedIn(this);
                }

                if (collectionIndex == DisplayPropertyDescriptor.CollectionIndex) {
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                }

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Returns the backing fields directly. The single Display expression is wrapped by
            /// ToSSSequence so it can be handled like a collection. skipUnloadedObjects is only
            /// passed on to the base.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                if (collectionIndex == CollectionIndex.ExtendedProperties) {
                    return _extendedProperties;
                }

                if (collectionIndex == CollectionIndex.ChildWidgets) {
                    return _childWidgets;
                }

                if (collectionIndex == DisplayPropertyDescriptor.CollectionIndex) {
                    return Display.ToSSSequence();
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Replaces a collection with one sized for loading. It first asserts the collection's
            /// read-only state, and the strictness of that assertion depends on the feature flag.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
                if (collectionIndex == CollectionIndex.ExtendedProperties) {
                    // With the flag off, the existing collection must be read-only. With it on,
                    // the collection may instead be writable if this collection index may contain
                    // system objects.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        _extendedProperties.IsReadOnly.MustBeTrue();
                    }
                    else {
                        (_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }

                    // An empty collection is simply replaced by a new sequence with the requested
                    // capacity.
                    if (_extendedProperties.IsEmpty()) {
                        _extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this,
                            ExtendedPropertiesCollectionMetadata, capacity);
                    }
                    else {
                        ((ISSSequence<ExtendedProperty>) _extendedProperties).All(x => x.FromSystemStructure).MustBeTrue();
                        var oldExtendedProperties = _extendedProperties;
                        // Capacity covers both the incoming and the existing items. For example, a
                        // capacity of 5 with 2 system items gives 7.
                        _extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(
                            this,
                            ExtendedPropertiesCollectionMetadata,
                            capacity + oldExtendedProperties.Count);
                        // The existing system items are copied first, so they stay ahead of the
                        // items loaded afterwards.
                        _extendedProperties.AddAll(oldExtendedProperties);
                    }
                }

                else if (collectionIndex == CollectionIndex.ChildWidgets) {
                    // The same read-only assertion as for extended properties, applied to child
                    // widgets.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        _childWidgets.IsReadOnly.MustBeTrue();
                    }
                    else {
                        (_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }

                    if (_childWidgets.IsEmpty()) {
                        _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this,
                            ChildWidgetsCollectionMetadata, capacity);
                    }
                    else {
                        ((ISSSequence<AbstractTopLevelWidget>) _childWidgets).All(x => x.FromSystemStructure).MustBeTrue();
                        var oldChildWidgets = _childWidgets;
                        // Sized as load capacity plus existing count. The old widgets are then
                        // added first to keep their positions at the front.
                        _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this,
                            ChildWidgetsCollectionMetadata, capacity + oldChildWidgets.Count);
                        _childWidgets.AddAll(oldChildWidgets);
                    }
                }
                else
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            /// <summary>
            /// Determines, without causing lazy loading, if the collection with the specified collection index is empty.
            /// </summary>
            /// <returns><code>true</code> if the collection is empty, <code>false</code> otherwise.</returns>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                if (collectionIndex == CollectionIndex.ExtendedProperties) {
                    // This reads the already-held field through the property, so no loading is
                    // triggered here.
                    return ExtendedProperties.IsEmpty();
                }

                if (collectionIndex == CollectionIndex.ChildWidgets) {
                    return ChildWidgets.IsEmpty();
                }

                if (collectionIndex == DisplayPropertyDescriptor.CollectionIndex) {
                    // The Display slot holds at most one expression, so it counts as empty exactly
                    // when Display is null.
                    return Display == null;
                }

                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            #endregion Overridden from AbstractObject - Container related methods


            #region IParent<C> for each child/sibling kind

            /// <summary>
            /// Inside the scope-cache wrapper, the collection is initialized (the result goes
            /// through the private setter, so a new sequence is recorded) and the child is added.
            /// AndCheckResult checks the result of Add.
            /// </summary>
            void Interfaces.IParent<AbstractTopLevelWidget>.AddChild(AbstractTopLevelWidget child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    ChildWidgets = ChildWidgets.Initialize(this, ChildWidgetsCollectionMetadata);
                    ChildWidgets.Add(child).AndCheckResult();
                });

                // Runs after the add has completed and before the ChildCreated notification is
                // raised.
                OnAfterChildAdded(child);

                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
            }

            void Interfaces.IParent<AbstractTopLevelWidget>.RemoveChild(AbstractTopLevelWidget child) {
                // The index is captured before removal because OnAfterChildRemoved needs the
                // child's former position. AndCheckResult checks the value returned by IndexOf.
                int indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false,
                    () => { ChildWidgets.RemoveAt(indexInParent); });

                // Unlike AddChild, the collection notification fires here before the after-child
                // hook.
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Passes the original change metadata, its owner and the tracking flag up unchanged,
            /// then runs the after-update hook.
            /// </summary>
            void Interfaces.IParent<AbstractTopLevelWidget>.OnChildUpdate(AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The child argument is ignored, because every top-level widget child belongs to the
            /// same collection.
            /// </summary>
            CollectionMetadata Interfaces.IParent<AbstractTopLevelWidget>.GetChildCollectionMetadata(AbstractTopLevelWidget child) {
                return ChildWidgetsCollectionMetadata;
            }

            /// <summary>
            /// Returns the live ChildWidgets sequence for any child.
            /// </summary>
            ISSCollection<AbstractTopLevelWidget> Interfaces.IParent<AbstractTopLevelWidget>.GetChildCollection(AbstractTopLevelWidget child) {
                return ChildWidgets;
            }

            #region IParent<ExtendedProperty>

            /// <summary>
            /// Mirrors the child widget add: initialize and add inside the scope-cache wrapper,
            /// then run the hook, then raise ChildCreated.
            /// </summary>
            void Interfaces.IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    ExtendedProperties = ExtendedProperties.Initialize(this, ExtendedPropertiesCollectionMetadata);
                    ExtendedProperties.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);

                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// The index is taken before RemoveAt so that OnAfterChildRemoved receives the removed
            /// item's former position.
            /// </summary>
            void Interfaces.IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child) {
                int indexInParent = ExtendedProperties.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false,
                    () => { ExtendedProperties.RemoveAt(indexInParent); });

                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards the update as a ChildUpdated change on the extended properties collection,
            /// keeping the original metadata and owner.
            /// </summary>
            void Interfaces.IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The child argument is not used; all extended properties share one collection
            /// metadata.
            /// </summary>
            CollectionMetadata Interfaces.IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child) {
                return ExtendedPropertiesCollectionMetadata;
            }

            ISSCollection<ExtendedProperty> Interfaces.IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child) {
                return ExtendedProperties;
            }

            #endregion IParent<ExtendedProperty>

            /// <summary>
            /// Top-level widget kinds are checked before the extended property kind. Expression
            /// kinds are not mapped here and fall through to the base.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                if (kind is AbstractTopLevelWidgetKind)
                    return ChildWidgetsCollectionMetadata;

                if (kind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance)
                    return ExtendedPropertiesCollectionMetadata;

                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion IParent<C> for each child/sibling kind


            #region Expression Parent

            public AbstractExpression Display => _display;

            /// <summary>
            /// Parses or assigns through AbstractExpression.SetExpression, which is given this
            /// widget and the Display descriptor rather than a field.
            /// </summary>
            public void SetDisplay(string value) {
                AbstractExpression.SetExpression(this, DisplayPropertyDescriptor, value);
            }

            /// <summary>
            /// Display is the only expression slot this class adds to the list.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Expressions {
                get {
                    yield return DisplayCollectionMetadata;
                }
            }

            /// <summary>
            /// Expressions of other indexes are resolved by the base.
            /// </summary>
            public override AbstractExpression GetExpression(CollectionIndex expressionIndex) {
                if (expressionIndex == DisplayPropertyDescriptor.CollectionIndex) {
                    return Display;
                }

                return base.GetExpression(expressionIndex);
            }

            /// <summary>
            /// Only an expression whose associated property is the Display descriptor is handled
            /// here. The slot must still be empty, and the expression is then set with
            /// PropertyChanged before the after-add hook runs. Every other expression goes to the
            /// base.
            /// </summary>
            protected override void AddExpression(AbstractExpression child) {
                if (child.AssociatedProperty.AsPropertyDescriptor == DisplayPropertyDescriptor) {
                    Display.MustNotBeSet();
                    SetDisplay(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                } else
                    base.AddExpression(child);
            }

            #endregion Expression Parent
        }

#endregion AbstractContainer


    } // WebWidgets
} // ServiceStudio.Model
