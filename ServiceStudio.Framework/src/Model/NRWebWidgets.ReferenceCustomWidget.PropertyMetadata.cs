/*
 * Models a referenced custom widget inside a parent top-level widget. It acts as the parent of its
 * extended-property children and turns their removal or update into collection-update
 * notifications. It owns one expression slot, Visible: every expression hook handles Visible's
 * descriptor here and passes any other descriptor to the base class. Static metadata objects,
 * property descriptors and getter/setter delegate pairs describe each stored property and
 * collection. The parent-bound constructors take the write lock, check the custom object kind,
 * store the implementation key, fill enum defaults and finish in OnAfterInit, which synchronizes
 * custom properties and marks the object initialized.
 */
using System;
using System.Collections.Generic;
using C5;
using ServiceStudio.Expressions;
using static ServiceStudio.Expressions.ExpressionParser;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;


namespace ServiceStudio.Model {
    public static partial class NRWebWidgets {
        public partial class ReferenceCustomWidget : AbstractReferenceTopLevelWidget, Interfaces.NRWebWidgetInterfaces.ICustomWidget, IGridChildWidget, IObjectWithSizeProperties, IObjectWithExtendedProperties, IWebCustomWidget, IReferenceCustomObject, ServiceStudio.PluginAPI.Model.UI.IWidgetWithPlaceholders, ServiceStudio.PluginAPI.Model.ICustomObjectWithEventHandlers, CustomWidgetCommonBehaviors.ICustomWidgetCommon, IParent<ReferenceExtendedProperty> {
            /// <summary>
            /// Backing field for the Visible expression; null means no Visible expression is
            /// attached. AddExpression asserts it is still null before filling it, and
            /// RemoveExpression asserts it is set before clearing it.
            /// </summary>
            private AbstractExpression _visible;

            /// <summary>
            /// Removes an extended property through the parent interface. The debug check asserts
            /// that the child is actually in ExtendedProperties. Notifications run only after the
            /// removal, first for the whole collection and then per child.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ReferenceExtendedProperty>.RemoveChild(ReferenceExtendedProperty child) {
            	global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(ExtendedProperties.IndexOf(child));
            	// The index is captured before removal because OnAfterChildRemoved is given the
            	// child's former position, which no longer exists once RemoveAt has run.
            	int? indexInParent = ExtendedProperties.IndexOf(child).AndCheckResult();
            	// The removal runs inside the owning eSpace's scope-cache change wrapper rather
            	// than directly, so the list change happens within that call.
            	OwnerESpace.DoModelChangeAffectingScopeCaches(() => {
            		ExtendedProperties.RemoveAt(indexInParent.Value);
            	});
            	OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
            	OnAfterChildRemoved(child, indexInParent.Value);
            }

            /// <summary>
            /// A change inside one extended property is reported as a ChildUpdated change of the
            /// whole ExtendedProperties collection. The original metadata, owner and
            /// change-tracking flag are passed through so listeners can still see which inner
            /// property changed. The per-child hook runs after that.
            /// </summary>
            void IParent<ReferenceExtendedProperty>.OnChildUpdate(ReferenceExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            	OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            	OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The child argument is not used: every extended property belongs to the single
            /// ExtendedProperties collection, so the answer is the same for any child.
            /// </summary>
            CollectionMetadata IParent<ReferenceExtendedProperty>.GetChildCollectionMetadata(ReferenceExtendedProperty child) {
                return ExtendedPropertiesCollectionMetadata;
            }

            /// <summary>
            /// Returns the live collection rather than a copy, so RemoveChild's IndexOf and
            /// RemoveAt act on this same sequence.
            /// </summary>
            ISSCollection<ReferenceExtendedProperty> IParent<ReferenceExtendedProperty>.GetChildCollection(ReferenceExtendedProperty child)
            {
                return ExtendedProperties;
            }

            /// <summary>
            /// Maps a child kind to the collection that stores children of that kind. For example,
            /// the placeholder-widget kind resolves to ChildPlaceholdersCollectionMetadata. Only
            /// three kinds are matched here, by instance identity against each kind's singleton;
            /// any other kind goes to the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                if (kind == AbstractObjectKind<ReferenceCustomProperty.Kind>.Instance) {
                    return CustomPropertiesCollectionMetadata;
                } else if (kind == AbstractReferenceNRWebWidgetKind<ReferenceCustomPlaceholderWidget.Kind>.Instance) {
                    return ChildPlaceholdersCollectionMetadata;
                }
                else if (kind == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance) {
                    return ExtendedPropertiesCollectionMetadata;
                } else {
                    return base.GetChildCollectionMetadataForKind(kind);
                }
            }

            /// <summary>
            /// Expression, visible property
            /// </summary>
            public AbstractExpression Visible {
                get {
                    return _visible;
                }
            }

            /// <summary>
            /// Sets Visible from text through the shared expression helper, keyed by
            /// VisiblePropertyDescriptor, instead of writing _visible directly.
            /// </summary>
            public void SetVisible(string value) {
                AbstractExpression.SetExpression(this, VisiblePropertyDescriptor, value);
            }

            /// <summary>
            /// Adds to the ExpressionAware.ExpressionsMetadata list the 'Visible' CollectionMetadata property
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> Expressions {
                // Lists only Visible's collection metadata; the sealed override adds nothing from
                // the base class.
                get {
                    yield return VisibleCollectionMetadata;
                }
            }

            /// <summary>
            /// Gets the expression set on the property for the given index
            /// </summary>
            public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex) {
                // Matches on collection index. A request for CollectionIndex.Visible returns the
                // Visible field, which may be null; any other index is resolved by the base class.
                if (expressionIndex == VisiblePropertyDescriptor.CollectionIndex) {
                    return Visible;
                } else {
                    return base.GetExpression(expressionIndex);
                }
            }

            protected sealed override void AddExpression(AbstractExpression child) {
                // Attaching an expression whose descriptor is Visible requires the slot to be
                // empty (debug assertion). The expression is stored with reason PropertyChanged,
                // and then the added-child hook fires. Any other descriptor is handled by the base
                // class.
                if (child.AssociatedProperty.AsPropertyDescriptor == VisiblePropertyDescriptor) {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(Visible);
                    SetVisible(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                } else {
                    base.AddExpression(child);
                }
            }

            protected sealed override void RemoveExpression(AbstractExpression child) {
                // Detaching the Visible expression requires that one is set (debug assertion) and
                // clears the slot by storing null with reason PropertyChanged.
                if (child.AssociatedProperty.AsPropertyDescriptor == VisiblePropertyDescriptor) {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(Visible);
                    SetVisible(null, SetReason.PropertyChanged);
                } else {
                    base.RemoveExpression(child);
                }
            }

            /// <summary>
            /// Get the children properties expression meta data
            /// </summary>
            protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
                // Maps an attached expression to its owning collection: Visible's descriptor gives
                // VisibleCollectionMetadata, and any other descriptor is resolved by the base
                // class.
                if (child.AssociatedProperty.AsPropertyDescriptor == VisiblePropertyDescriptor) {
                    return VisibleCollectionMetadata;
                } else {
                    return base.GetExpressionCollectionId(child);
                }
            }

            /// <summary>
            /// Visible accepts an expression of any type (RequiredTypes.Any) at this level. Other
            /// expression properties keep the base class's type requirements.
            /// </summary>
            public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
                RequiredTypes retVal;

                if (exprProperty.AsPropertyDescriptor == VisiblePropertyDescriptor) {
                    retVal = RequiredTypes.Any;
                } else {
                    retVal = base.GetRequiredExpressionTypes(exprProperty);
                }
                return retVal;
            }

            /// <summary>
            /// Validates the mandatory property of the expression of the property descriptor
            /// </summary>
            public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage) {
                // For Visible, the mandatory-value check is handed to the descriptor itself, which
                // reports through the addMessage callback. Other expression properties are
                // validated by the base class.
                if (exprProperty.AsPropertyDescriptor == VisiblePropertyDescriptor) {
                    VisiblePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                } else {
                    base.ValidateMandatoryOfExpression(exprProperty, addMessage);
                }
            }

                /// <summary>
                /// The default is the zero value of the enum, the same value
                /// InitializeDefaultValues treats as unset.
                /// </summary>
                public EffectiveWidthType EffectiveWidthDefaultValue {
            	get { return default(EffectiveWidthType); }
            }

            public EffectiveMarginLeftType EffectiveMarginLeftDefaultValue {
            	get { return default(EffectiveMarginLeftType); }
            }

            // Property Visible

            internal static readonly PropertyMetadata VisiblePropertyMetadata = new PropertyMetadata("Visible", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            // Property CustomObjectImplKey

            internal static readonly PropertyMetadata CustomObjectImplKeyPropertyMetadata = new PropertyMetadata("CustomObjectImplKey", "", false, string.Empty, false, false, false, false, false, false, false, false, false, true, false, false, false, false, null);

            /// <summary>
            /// Each getter/setter pair gives code holding only the static delegate read and write
            /// access to one private backing field of a given instance. This pair serves the
            /// implementation key.
            /// </summary>
            static readonly Func<ReferenceCustomWidget, Guid> _customObjectImplKeyGetter = (obj) => obj._customObjectImplKey;
            static readonly Action<ReferenceCustomWidget, Guid> _customObjectImplKeySetter = (obj, val) => obj._customObjectImplKey = val;

            // Property Width

            internal static readonly PropertyMetadata WidthPropertyMetadata = new PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// Width is stored as a plain string; this pair reads and writes that string field.
            /// </summary>
            static readonly Func<ReferenceCustomWidget, String> _widthGetter = (obj) => obj._width;
            static readonly Action<ReferenceCustomWidget, String> _widthSetter = (obj, val) => obj._width = val;

            // Property MarginLeft

            internal static readonly PropertyMetadata MarginLeftPropertyMetadata = new PropertyMetadata("MarginLeft", "MarginLeft", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// Delegate pair for the MarginLeft string field.
            /// </summary>
            static readonly Func<ReferenceCustomWidget, String> _marginLeftGetter = (obj) => obj._marginLeft;
            static readonly Action<ReferenceCustomWidget, String> _marginLeftSetter = (obj, val) => obj._marginLeft = val;

            // Property MarginTop

            internal static readonly PropertyMetadata MarginTopPropertyMetadata = new PropertyMetadata("MarginTop", "MarginTop", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// Delegate pair for the MarginTop string field.
            /// </summary>
            static readonly Func<ReferenceCustomWidget, String> _marginTopGetter = (obj) => obj._marginTop;
            static readonly Action<ReferenceCustomWidget, String> _marginTopSetter = (obj, val) => obj._marginTop = val;

            // Property CustomProperties

            internal static readonly CollectionMetadata CustomPropertiesCollectionMetadata = new CollectionMetadata(CollectionIndex.CustomProperties, null, false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceCustomProperty.Kind), false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// The setter replaces the whole sequence reference instead of editing elements. The
            /// same holds for the placeholder and extended-property pairs below.
            /// </summary>
            static readonly Func<ReferenceCustomWidget, ISSSequence<ReferenceCustomProperty>> _customPropertiesGetter = (obj) => obj._customProperties;
            static readonly Action<ReferenceCustomWidget, ISSSequence<ReferenceCustomProperty>> _customPropertiesSetter = (obj, val) => obj._customProperties = val;

            // Property ChildPlaceholders

            internal static readonly CollectionMetadata ChildPlaceholdersCollectionMetadata = new CollectionMetadata(CollectionIndex.ChildPlaceholders, null, false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceCustomPlaceholderWidget.Kind), false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Delegate pair for the child placeholder sequence, whose kind
            /// GetChildCollectionMetadataForKind maps to ChildPlaceholdersCollectionMetadata.
            /// </summary>
            static readonly Func<ReferenceCustomWidget, ISSSequence<ReferenceCustomPlaceholderWidget>> _childPlaceholdersGetter = (obj) => obj._childPlaceholders;
            static readonly Action<ReferenceCustomWidget, ISSSequence<ReferenceCustomPlaceholderWidget>> _childPlaceholdersSetter = (obj, val) => obj._childPlaceholders = val;

            // Property ExtendedProperties

            internal static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata = new CollectionMetadata(CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Delegate pair for the extended-property sequence, the collection that the IParent
            /// members above operate on.
            /// </summary>
            static readonly Func<ReferenceCustomWidget, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesGetter = (obj) => obj._extendedProperties;
            static readonly Action<ReferenceCustomWidget, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesSetter = (obj, val) => obj._extendedProperties = val;

            // Visible Expression meta data

            internal static readonly CollectionMetadata VisibleCollectionMetadata = new CollectionMetadata(CollectionIndex.Visible, null, false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Writes _visible without any of the checks or notifications in AddExpression or
            /// RemoveExpression.
            /// </summary>
            static readonly Func<ReferenceCustomWidget, AbstractExpression> _visibleGetter = (obj) => obj._visible;
            static readonly Action<ReferenceCustomWidget, AbstractExpression> _visibleSetter = (obj, val) => obj._visible = val;

            // Property Visible

            internal static readonly ExpressionPropertyDescriptor<ReferenceCustomWidget> VisiblePropertyDescriptor = new ExpressionPropertyDescriptor<ReferenceCustomWidget>(new PropertyDescriptorInfo(PropertyType.Expression, "Visible", "Visible", null, null, false, false, false, true, false, false, false, obj => null, null), o => VisiblePropertyMetadata, obj => obj.Visible, null, null, collectionIndex: CollectionIndex.Visible, propertyMetadata: VisiblePropertyMetadata, false);

            // Property CustomObjectImplKey

            internal static readonly PropertyDescriptor<ReferenceCustomWidget, Guid> CustomObjectImplKeyPropertyDescriptor = new PropertyDescriptor<ReferenceCustomWidget, Guid>(new PropertyDescriptorInfo(PropertyType.Guid, "CustomObjectImplKey", "CustomObjectImplKey", null, null, true, false, false, false, false, false, false, obj => default(Guid), null), o => CustomObjectImplKeyPropertyMetadata, obj => obj.CustomObjectImplKey, null);

            // Property Width

            internal static readonly WidthPropertyDescriptor<ReferenceCustomWidget> WidthPropertyDescriptor = new WidthPropertyDescriptor<ReferenceCustomWidget>(new PropertyDescriptorInfo(PropertyType.String, "Width", "Width", null, null, false, false, false, true, false, true, false, obj => null, null), o => WidthPropertyMetadata, obj => obj.Width, (obj, val) => obj.Width = val);
            // Property MarginLeft

            internal static readonly HorizontalMarginPropertyDescriptor<ReferenceCustomWidget> MarginLeftPropertyDescriptor = new HorizontalMarginPropertyDescriptor<ReferenceCustomWidget>(new PropertyDescriptorInfo(PropertyType.HorizontalMargin, "MarginLeft", "Margin Left", null, null, false, false, false, true, false, true, false, obj => null, null), o => MarginLeftPropertyMetadata, obj => obj.MarginLeft, (obj, val) => obj.MarginLeft = val);
            // Property MarginTop

            internal static readonly VerticalMarginPropertyDescriptor<ReferenceCustomWidget> MarginTopPropertyDescriptor = new VerticalMarginPropertyDescriptor<ReferenceCustomWidget>(new PropertyDescriptorInfo(PropertyType.VerticalMargin, "MarginTop", "Margin Top", null, null, false, false, false, true, false, true, false, obj => null, null), o => MarginTopPropertyMetadata, obj => obj.MarginTop, (obj, val) => obj.MarginTop = val);
            // Property EffectiveWidth

            internal static readonly PropertyMetadata EffectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, true, false, false, false, false, null);

            /// <summary>
            /// Delegate pair for the stored EffectiveWidth enum value.
            /// </summary>
            static readonly Func<ReferenceCustomWidget, EffectiveWidthType> _effectiveWidthGetter = (obj) => obj._effectiveWidth;
            static readonly Action<ReferenceCustomWidget, EffectiveWidthType> _effectiveWidthSetter = (obj, val) => obj._effectiveWidth = val;

            // Property EffectiveMarginLeft

            internal static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft", null, false, string.Empty, true, false, false, false, false, false, false, false, false, true, false, false, false, false, null);

            /// <summary>
            /// Delegate pair for the stored EffectiveMarginLeft enum value.
            /// </summary>
            static readonly Func<ReferenceCustomWidget, EffectiveMarginLeftType> _effectiveMarginLeftGetter = (obj) => obj._effectiveMarginLeft;
            static readonly Action<ReferenceCustomWidget, EffectiveMarginLeftType> _effectiveMarginLeftSetter = (obj, val) => obj._effectiveMarginLeft = val;

            // Property EffectiveWidth

            internal static readonly EnumPropertyDescriptor<ReferenceCustomWidget, EffectiveWidthType> EffectiveWidthPropertyDescriptor = new EnumPropertyDescriptor<ReferenceCustomWidget, EffectiveWidthType>(new PropertyDescriptorInfo(PropertyType.Enumeration, "EffectiveWidth", "EffectiveWidth", null, null, false, false, false, false, false, false, false, obj => ((ReferenceCustomWidget)obj).EffectiveWidthDefaultValue, null), o => EffectiveWidthPropertyMetadata, obj => obj.EffectiveWidth, (obj, val) => obj.EffectiveWidth = val);
            // Property EffectiveMarginLeft

            internal static readonly EnumPropertyDescriptor<ReferenceCustomWidget, EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor = new EnumPropertyDescriptor<ReferenceCustomWidget, EffectiveMarginLeftType>(new PropertyDescriptorInfo(PropertyType.Enumeration, "EffectiveMarginLeft", "EffectiveMarginLeft", null, null, false, false, false, false, false, false, false, obj => ((ReferenceCustomWidget)obj).EffectiveMarginLeftDefaultValue, null), o => EffectiveMarginLeftPropertyMetadata, obj => obj.EffectiveMarginLeft, (obj, val) => obj.EffectiveMarginLeft = val);


            /// <summary>
            /// Runs in both parent-bound constructors after the key is assigned and before
            /// OnAfterInit. An Effective* value still equal to zero counts as unset and is replaced
            /// by the matching DefaultValue property. Non-zero values that are already present are
            /// left alone.
            /// </summary>
            private void InitializeDefaultValues()
            {
            	if (EffectiveWidth == 0) { EffectiveWidth = EffectiveWidthDefaultValue; }
            	if (EffectiveMarginLeft == 0) { EffectiveMarginLeft = EffectiveMarginLeftDefaultValue; }
            }

            /// <summary>
            /// Creates the widget under a parent. The write lock is held for the whole setup and is
            /// released in finally, even when a check or OnAfterInit throws.
            /// </summary>
            protected ReferenceCustomWidget(IParent<AbstractReferenceTopLevelWidget> parent, Guid customObjectImplKey) : base(parent) {
                EnterWriteLock();

                try {
                    // If a custom object descriptor resolves, its kind is checked. When it is not
                    // this class's own kind, the runtime type must be a subclass rather than
                    // ReferenceCustomWidget itself. In every case the kind must still be a
                    // ReferenceCustomWidget.Kind.
                    CustomObjectDescriptor customObjectDescriptor = GetCustomObjectDescriptor();
                    if (customObjectDescriptor != null) {
                        AbstractObjectKind objectKind = customObjectDescriptor.ToObjectKind();
                        if (objectKind != AbstractReferenceTopLevelWidgetKind<ReferenceCustomWidget.Kind>.Instance) {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBe(GetType(), typeof(ReferenceCustomWidget), $"A concrete custom object of kind {objectKind} must be created instead of NRWebWidgets.ReferenceCustomWidget");
                        }
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBe<ReferenceCustomWidget.Kind>(objectKind, $"Kind {objectKind} is not a NRWebWidgets.ReferenceCustomWidget kind");
                    }

                    // The key is stored before OnAfterInit, which looks up the descriptor again
                    // and initializes this object from it.
                    CustomObjectImplKey = customObjectImplKey;
                    InitializeDefaultValues();

                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// A merged object counts as initialized once the base merge has finished; no
            /// custom-property synchronization runs on this path.
            /// </summary>
            public override void OnAfterMerge() {
                base.OnAfterMerge();

                IsInitialized = true;
            }

            /// <summary>
            /// Runs the base hook first and then synchronizes custom properties. If a descriptor
            /// resolves, it initializes this widget; GetCustomObjectDescriptor is called once for
            /// the test and again for the call. IsInitialized is set only at the end, so it stays
            /// false while synchronization and descriptor initialization run.
            /// </summary>
            public override void OnAfterInit() {
                base.OnAfterInit();
                CustomObjectExtensions.SynchronizeCustomProperties(this, true);

                if (GetCustomObjectDescriptor() != null) {
                    GetCustomObjectDescriptor().Initialize(this);
                }
                IsInitialized = true;
            }

            // Constructor for plugins
            protected ReferenceCustomWidget(BridaNia.ObjectKeys.ObjectKey key, CustomObjectDescriptor customObjectDescriptor = null) : base(key) {
                // Unlike the parent-bound constructors, this one takes no lock, checks no kind,
                // fills no defaults and does not call OnAfterInit. The key is written straight to
                // the field from the descriptor's GUID. The cast to AbstractCustomObjectDescriptor
                // throws for any descriptor of a different type; without a descriptor, the key
                // keeps its default value.
                if (customObjectDescriptor != null) {
                    _customObjectImplKey = ((AbstractCustomObjectDescriptor)customObjectDescriptor).GetGuid();
                }

            }

            /// <summary>
            /// Creates the widget with an explicit object key and otherwise follows the same steps
            /// in the same order as the parent-only constructor: lock, kind checks, key, defaults,
            /// OnAfterInit, unlock.
            /// </summary>
            [ModelAPIConstructorAttribute]
            internal ReferenceCustomWidget(IParent<AbstractReferenceTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key, Guid customObjectImplKey) : base(parent, key) {

                // The write lock covers the kind checks, the key assignment and OnAfterInit; the
                // finally block below releases it on every exit.
                EnterWriteLock();

                try {
                    // The same descriptor kind checks as in the other parent-bound constructor: a
                    // mismatching kind is allowed only on a subclass, and the kind must be a
                    // ReferenceCustomWidget.Kind.
                    CustomObjectDescriptor customObjectDescriptor = GetCustomObjectDescriptor();
                    if (customObjectDescriptor != null) {
                        AbstractObjectKind objectKind = customObjectDescriptor.ToObjectKind();
                        if (objectKind != AbstractReferenceTopLevelWidgetKind<ReferenceCustomWidget.Kind>.Instance) {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBe(GetType(), typeof(ReferenceCustomWidget), $"A concrete custom object of kind {objectKind} must be created instead of NRWebWidgets.ReferenceCustomWidget");
                        }
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBe<ReferenceCustomWidget.Kind>(objectKind, $"Kind {objectKind} is not a NRWebWidgets.ReferenceCustomWidget kind");
                    }

                    // As in the other constructor, the key goes through the CustomObjectImplKey
                    // property, not the raw field, and is set before defaults and OnAfterInit.
                    CustomObjectImplKey = customObjectImplKey;

                    InitializeDefaultValues();

                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

        }

    }
}
