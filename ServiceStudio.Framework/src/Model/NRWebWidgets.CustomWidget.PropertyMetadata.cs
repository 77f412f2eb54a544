/*
 * Holds the CustomWidget model class's static property metadata, its backing fields with static
 * accessor delegates, its constructors and its post-init steps. The two constructors that take a
 * parent share one path under the write lock: they check the descriptor's kind against the runtime
 * type, store the implementation key and name, fill in defaults, and then call OnAfterInit. The
 * key-only constructor skips that path and only takes the implementation key from an optional
 * descriptor. OnAfterInit synchronizes custom properties, lets the descriptor initialize the
 * widget, sets IsInitialized, and refreshes the layout and CSS caches, while OnAfterMerge only
 * sets IsInitialized. Static property descriptors pair each property with its metadata and getter;
 * the Visible and CustomObjectImplKey descriptors are given no setter.
 */
#nullable enable
namespace ServiceStudio.Model {
    /// <summary>
    /// Class that represents all NRWeb Widgets.
    /// </summary>
    public static partial class NRWebWidgets {
        /// <summary>
        /// Class that represents Custom Widgets on NRWeb.
        /// </summary>
        public partial class CustomWidget: AbstractTopLevelWidget {
            /// <summary>
            /// Starts false on a new object and is set true at the end of OnAfterInit or in
            /// OnAfterMerge, so code that runs during the descriptor's Initialize call still sees
            /// it as false unless something set it earlier.
            /// </summary>
            public bool IsInitialized { get; set; }
            #region Properties Metadata
            /// <summary>
            /// Each metadata object is static and shared by every CustomWidget; the matching
            /// property descriptor further down returns it from its (o) =&gt; ... lambda, so
            /// changing an argument here changes the metadata for all instances.
            /// </summary>
            public static readonly global::ServiceStudio.Model.PropertyMetadata NamePropertyMetadata =
                new global::ServiceStudio.Model.PropertyMetadata(
                    @"Name",
                    @"Name",
                    true,
                    string.Empty,
                    false,
                    false,
                    false,
                    false,
                    false
                    , true, true, false, false, false, false, true, false, false, null
                );
            /// <summary>
            /// Unlike the other metadata, the fourth argument here is the string "True", and the
            /// second is null, as it is for the two Effective* entries.
            /// </summary>
            public static readonly global::ServiceStudio.Model.PropertyMetadata VisiblePropertyMetadata =
                new global::ServiceStudio.Model.PropertyMetadata(
                    @"Visible",
                    null,
                    false,
                    "True",
                    true,
                    false,
                    false,
                    false,
                    false
                    , false, false, false, false, false, false, false, false, false, null
                );
            /// <summary>
            /// The last flag before the final null is true here and for both Effective* entries,
            /// and false for Name, Visible, Width and the two margins.
            /// </summary>
            public static readonly global::ServiceStudio.Model.PropertyMetadata CustomObjectImplKeyPropertyMetadata =
                new global::ServiceStudio.Model.PropertyMetadata(
                    @"CustomObjectImplKey",
                    @"",
                    false,
                    string.Empty,
                    false,
                    false,
                    false,
                    false,
                    false
                    , false, true, false, false, false, false, false, false, true, null
                );
            /// <summary>
            /// Width, MarginLeft and MarginTop are built with identical flag values; only their
            /// name strings differ.
            /// </summary>
            public static readonly global::ServiceStudio.Model.PropertyMetadata WidthPropertyMetadata =
                new global::ServiceStudio.Model.PropertyMetadata(
                    @"Width",
                    @"Width",
                    false,
                    string.Empty,
                    true,
                    false,
                    false,
                    false,
                    false
                    , false, false, false, false, false, false, false, false, false, null
                );
            public static readonly global::ServiceStudio.Model.PropertyMetadata MarginLeftPropertyMetadata =
                new global::ServiceStudio.Model.PropertyMetadata(
                    @"MarginLeft",
                    @"MarginLeft",
                    false,
                    string.Empty,
                    true,
                    false,
                    false,
                    false,
                    false
                    , false, false, false, false, false, false, false, false, false, null
                );
            public static readonly global::ServiceStudio.Model.PropertyMetadata MarginTopPropertyMetadata =
                new global::ServiceStudio.Model.PropertyMetadata(
                    @"MarginTop",
                    @"MarginTop",
                    false,
                    string.Empty,
                    true,
                    false,
                    false,
                    false,
                    false
                    , false, false, false, false, false, false, false, false, false, null
                );
            /// <summary>
            /// Static field initializers run in textual order before the static constructor body,
            /// so this and the other metadata fields exist before the descriptors below use them
            /// and before DropDispatcher is assigned.
            /// </summary>
            public static readonly global::ServiceStudio.Model.PropertyMetadata EffectiveMarginLeftPropertyMetadata =
                new global::ServiceStudio.Model.PropertyMetadata(
                    @"EffectiveMarginLeft",
                    null,
                    false,
                    string.Empty,
                    true,
                    false,
                    false,
                    false,
                    false
                    , false, false, false, false, false, false, false, false, true, null
                );
            /// <summary>
            /// VisiblePropertyDescriptor and every other descriptor below refer to metadata
            /// declared above them; VisiblePropertyDescriptor even takes VisiblePropertyMetadata
            /// directly as an argument, so moving this region below the descriptors would hand it
            /// null.
            /// </summary>
            public static readonly global::ServiceStudio.Model.PropertyMetadata EffectiveWidthPropertyMetadata =
                new global::ServiceStudio.Model.PropertyMetadata(
                    @"EffectiveWidth",
                    null,
                    false,
                    string.Empty,
                    true,
                    false,
                    false,
                    false,
                    false
                    , false, false, false, false, false, false, false, false, true, null
                );
            #endregion Properties Metadata
            #region Members
        /// <summary>
        /// Declared non-nullable but starts as null through default!; the parent-taking
        /// constructors fill it through SetName, while the key-only constructor leaves it unset.
        /// </summary>
        private string _name = default!;
            /// <summary>
            /// Each field has a static setter and getter pair that writes or reads the field
            /// directly, with none of the work a public property setter may do.
            /// </summary>
            private static System.Action<CustomWidget, string> _nameSetter = 
                (CustomWidget obj, string val) => obj._name = val;
            private static System.Func<CustomWidget, string> _nameGetter = 
                (CustomWidget obj) => obj._name;
            /// <summary>
            /// Assigned through the CustomObjectImplKey property in the parent-taking constructors,
            /// or written directly from the descriptor's Guid in the key-only constructor.
            /// </summary>
            private System.Guid _customObjectImplKey;
            private static System.Action<CustomWidget, System.Guid> _customObjectImplKeySetter = 
                (CustomWidget obj, System.Guid val) => obj._customObjectImplKey = val;
            private static System.Func<CustomWidget, System.Guid> _customObjectImplKeyGetter = 
                (CustomWidget obj) => obj._customObjectImplKey;
        private string _width = default!;
            private static System.Action<CustomWidget, string> _widthSetter = 
                (CustomWidget obj, string val) => obj._width = val;
            private static System.Func<CustomWidget, string> _widthGetter = 
                (CustomWidget obj) => obj._width;
        /// <summary>
        /// Both margins are nullable strings, so null is an allowed stored value and
        /// InitializeDefaultValues gives them no default.
        /// </summary>
        private string? _marginLeft;
            private static System.Action<CustomWidget, string?> _marginLeftSetter = 
                (CustomWidget obj, string? val) => obj._marginLeft = val;
            private static System.Func<CustomWidget, string?> _marginLeftGetter = 
                (CustomWidget obj) => obj._marginLeft;
        private string? _marginTop;
            private static System.Action<CustomWidget, string?> _marginTopSetter = 
                (CustomWidget obj, string? val) => obj._marginTop = val;
            private static System.Func<CustomWidget, string?> _marginTopGetter = 
                (CustomWidget obj) => obj._marginTop;
        /// <summary>
        /// InitializeDefaultValues treats the enum's default value (0) as unset and replaces it
        /// with EffectiveWidthDefaultValue; the same holds for _effectiveMarginLeft below.
        /// </summary>
        private BridaNia.Model.Implementation.Enumerations.EffectiveWidthType _effectiveWidth;
            private static System.Action<CustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthSetter = 
                (CustomWidget obj, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType val) => obj._effectiveWidth = val;
            private static System.Func<CustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthGetter = 
                (CustomWidget obj) => obj._effectiveWidth;
        private BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType _effectiveMarginLeft;
            private static System.Action<CustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftSetter = 
                (CustomWidget obj, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType val) => obj._effectiveMarginLeft = val;
            private static System.Func<CustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftGetter = 
                (CustomWidget obj) => obj._effectiveMarginLeft;
        /// <summary>
        /// The five sequence fields start empty here, and each constructor resets them to empty
        /// again before any other step runs.
        /// </summary>
        private ISSSequence<CustomProperty> _customProperties = Collections.EmptySequence<CustomProperty>();
            private static System.Action<CustomWidget, ISSSequence<CustomProperty>> _customPropertiesSetter = 
                (CustomWidget obj, ISSSequence<CustomProperty> val) => obj._customProperties = val;
            private static System.Func<CustomWidget, ISSSequence<CustomProperty>> _customPropertiesGetter = 
                (CustomWidget obj) => obj._customProperties;
        private ISSSequence<NRWebWidgets.CustomPlaceholderWidget> _childPlaceholders = Collections.EmptySequence<NRWebWidgets.CustomPlaceholderWidget>();
            private static System.Action<CustomWidget, ISSSequence<NRWebWidgets.CustomPlaceholderWidget>> _childPlaceholdersSetter = 
                (CustomWidget obj, ISSSequence<NRWebWidgets.CustomPlaceholderWidget> val) => obj._childPlaceholders = val;
            private static System.Func<CustomWidget, ISSSequence<NRWebWidgets.CustomPlaceholderWidget>> _childPlaceholdersGetter = 
                (CustomWidget obj) => obj._childPlaceholders;
        private ISSSequence<NRWebWidgetEvents.EventHandler> _eventHandlers = Collections.EmptySequence<NRWebWidgetEvents.EventHandler>();
            private static System.Action<CustomWidget, ISSSequence<NRWebWidgetEvents.EventHandler>> _eventHandlersSetter = 
                (CustomWidget obj, ISSSequence<NRWebWidgetEvents.EventHandler> val) => obj._eventHandlers = val;
            private static System.Func<CustomWidget, ISSSequence<NRWebWidgetEvents.EventHandler>> _eventHandlersGetter = 
                (CustomWidget obj) => obj._eventHandlers;
        private ISSSequence<ExtendedEvent> _extendedEvents = Collections.EmptySequence<ExtendedEvent>();
            private static System.Action<CustomWidget, ISSSequence<ExtendedEvent>> _extendedEventsSetter = 
                (CustomWidget obj, ISSSequence<ExtendedEvent> val) => obj._extendedEvents = val;
            private static System.Func<CustomWidget, ISSSequence<ExtendedEvent>> _extendedEventsGetter = 
                (CustomWidget obj) => obj._extendedEvents;
        private ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
            private static System.Action<CustomWidget, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter = 
                (CustomWidget obj, ISSSequence<ExtendedProperty> val) => obj._extendedProperties = val;
            private static System.Func<CustomWidget, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter = 
                (CustomWidget obj) => obj._extendedProperties;
        /// <summary>
        /// Holds the Visible expression; InitializeDefaultValues always overwrites it with
        /// VisibleDefaultValue through SetVisible.
        /// </summary>
        private ServiceStudio.Expressions.AbstractExpression _visible;
            private static System.Action<CustomWidget, ServiceStudio.Expressions.AbstractExpression> _visibleSetter = 
                (CustomWidget obj, ServiceStudio.Expressions.AbstractExpression val) => obj._visible = val;
            private static System.Func<CustomWidget, ServiceStudio.Expressions.AbstractExpression> _visibleGetter = 
                (CustomWidget obj) => obj._visible;
            /// <summary>
            /// Describes the expression slot keyed by CollectionIndex.Visible, with
            /// AbstractExpressionKind as its element kind; VisiblePropertyDescriptor uses the same
            /// index.
            /// </summary>
            public static readonly global::ServiceStudio.Model.CollectionMetadata VisibleCollectionMetadata =
                new global::ServiceStudio.Model.CollectionMetadata(
                    BridaNia.Model.Implementation.CollectionIndex.Visible,
                    null,
                    false,
                    false,
                    false,
                    true,
                    false,
                    false,
                    false,
                    null,
                    null,
                    false,
                    typeof(ServiceStudio.Expressions.AbstractExpressionKind),
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false
                );
            #endregion Members
            #region Contructors and Initialization logic

            // Set by the static constructor below and read by TryHandleDrop (CustomWidget.NRWebSpecific.cs).
            private static readonly ServiceStudio.DragDrop.UIDropDispatcher DropDispatcher;

            /// <summary>
            /// Runs once per type, after the static field initializers, before the first instance
            /// is created or the first static member is used.
            /// </summary>
            static CustomWidget()
            {
                // The dispatcher is built once and shared by every CustomWidget instance.
                DropDispatcher = SetupDropDispatcher();
            }

            /// <summary>
            /// Creates a new element of type CustomWidget
            /// The creation inference (if omitted) assumes:
            ///
            /// The creation must be associated to a <see cref="ServiceStudio.Model.Interfaces.IParent ">parent</see>.
            /// </summary>
            /// <param name="customObjectImplKey">Custom Implementation Key</param>
            protected CustomWidget(ServiceStudio.Model.Interfaces.IParent<NRWebWidgets.AbstractTopLevelWidget> parent, 
                string name,
                System.Guid customObjectImplKey):
                base(parent)
            {
                // Resetting these collections before taking the lock guarantees that
                // SynchronizeCustomProperties and the descriptor's Initialize, both called from
                // OnAfterInit, start from empty sequences.
                this._customProperties = Collections.EmptySequence<CustomProperty>();
                this._childPlaceholders = Collections.EmptySequence<NRWebWidgets.CustomPlaceholderWidget>();
                this._eventHandlers = Collections.EmptySequence<NRWebWidgetEvents.EventHandler>();
                this._extendedEvents = Collections.EmptySequence<ExtendedEvent>();
                this._extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                // Everything from the descriptor check through OnAfterInit runs while holding the
                // write lock, and the finally block releases it even when a step throws.
                EnterWriteLock();
                try
                {
                    // The descriptor is looked up before CustomObjectImplKey is assigned a few
                    // lines below; when it is null, both kind checks are skipped.
                    var customObjectDescriptor = this.GetCustomObjectDescriptor();
                    if (customObjectDescriptor != null)
                    {
                        // Converts the descriptor to an object kind so it can be compared with the
                        // generic CustomWidget kind singleton.
                        var kind = customObjectDescriptor.ToObjectKind();
                        // A descriptor of a more specific kind means the object must belong to a
                        // subclass: MustNotBe checks that GetType() is not exactly
                        // NRWebWidgets.CustomWidget. For example, constructing a plain
                        // CustomWidget for such a descriptor fails this check with the message
                        // naming the kind.
                        if (kind != NRWebWidgets.AbstractTopLevelWidgetKind<NRWebWidgets.CustomWidget.Kind>.Instance) {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBe(GetType(), typeof(NRWebWidgets.CustomWidget), $"A concrete custom object of kind {kind} must be created instead of NRWebWidgets.CustomWidget");
                        }
                        // Whether the kind is the generic one or a specific one, it must still be
                        // a CustomWidget.Kind.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBe<NRWebWidgets.CustomWidget.Kind>(kind, $"Kind {kind} is not a NRWebWidgets.CustomWidget kind");
                    }
                    // Set before SetName and the defaults, so the name and InitializeDefaultValues
                    // run with the implementation key already in place.
                    CustomObjectImplKey = customObjectImplKey;
                    this.SetName(name);
                    // Defaults come after the key and name are set, and before OnAfterInit, so
                    // OnAfterInit works with a Visible expression and filled Width and Effective*
                    // values.
                    InitializeDefaultValues();
                    // Called inside the lock, so the post-init work (property sync, descriptor
                    // Initialize, cache invalidation) finishes before any other writer can reach
                    // the object.
                    OnAfterInit();
                }
                finally
                {
                    // Pairs with EnterWriteLock above on every path, including exceptions from the
                    // descriptor checks or OnAfterInit.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Visible is always reset, while the other three fields keep any value already present
            /// and only take their defaults when unset.
            /// </summary>
            private void InitializeDefaultValues()
            {
                this.SetVisible(this.VisibleDefaultValue);
                // default(string) is null, so only a null Width is replaced: a Width of "100" is
                // kept, a null one becomes WidthDefaultValue, and an empty string counts as set.
                if (this.Width == default(string))
                {
                    this.Width = this.WidthDefaultValue;
                }
                // Holds only when EffectiveWidth still equals the enum's zero value; any other
                // value is kept.
                if (this.EffectiveWidth == default(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType))
                {
                    this.EffectiveWidth = this.EffectiveWidthDefaultValue;
                }
                // Uses the same zero-value rule as EffectiveWidth, this time with
                // EffectiveMarginLeftDefaultValue.
                if (this.EffectiveMarginLeft == default(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType))
                {
                    this.EffectiveMarginLeft = this.EffectiveMarginLeftDefaultValue;
                }
            }

            #region AfterMerge/Init/Finish Logic
            /// <summary>
            /// After a merge the widget only runs the base merge logic and sets IsInitialized;
            /// properties are not synchronized, the descriptor's Initialize is not called, and
            /// layout and CSS caches are not invalidated here.
            /// </summary>
            public override void OnAfterMerge()
            {
                base.OnAfterMerge();
                // Set after base.OnAfterMerge returns, so the base merge logic runs while the flag
                // still has its earlier value.
                this.IsInitialized = true;
            }
            /// <summary>
            /// Kept apart from OnAfterInit and called as its last step, so the CSS is invalidated
            /// only after the layout cache and the grid layout have been updated.
            /// </summary>
            private void ExtraOnAfterInit()
            {
                this.InvalidateWidgetCss();
            }

            /// <summary>
            /// Base initialization runs first so the inherited state is ready before custom
            /// properties are synchronized against it.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                // Runs before the descriptor's Initialize, so Initialize sees custom properties
                // already in sync.
                this.SynchronizeCustomProperties(true);
                /**
				 * Only call descriptor Initialize if the descriptor exists
				 */

                if (this.GetCustomObjectDescriptor() != null)
                {
                    // GetCustomObjectDescriptor is called again here rather than reusing the
                    // earlier result; the null check guards only the first call.
                    this.GetCustomObjectDescriptor().Initialize(this);
                }
                // Set only after the descriptor's Initialize returns, so a newly constructed
                // widget is not yet marked as initialized during that call.
                this.IsInitialized = true;
                // Comes after IsInitialized is set and before the grid layout is notified, so the
                // layout caches are cleared before OnAfterWidgetInit runs.
                this.InvalidateLayoutCacheProperties();
                // The grid layout is told that the widget finished initialization only after the
                // custom properties, the descriptor and the layout caches are settled.
                this.GridLayout.OnAfterWidgetInit();
                // CSS invalidation comes last, once every earlier step has updated the widget.
                ExtraOnAfterInit();
            }
            #endregion

            /// <summary>
            /// Constructor for a new unloaded object of type CustomWidget. Parameters are set to default values.
            /// </summary>
            /// <param name="key">OID to be assigned to the new object</param>
            /// <param name="customObjectDescriptor">Descriptor of the Custom Object (if it exists)</param>
            protected CustomWidget(BridaNia.ObjectKeys.ObjectKey key, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor? customObjectDescriptor = null):
                base(key)
            {
                // This constructor takes no lock, sets no name, applies no defaults and does not
                // call OnAfterInit; it only resets the collections and optionally reads the
                // implementation key.
                this._customProperties = Collections.EmptySequence<CustomProperty>();
                this._childPlaceholders = Collections.EmptySequence<NRWebWidgets.CustomPlaceholderWidget>();
                this._eventHandlers = Collections.EmptySequence<NRWebWidgetEvents.EventHandler>();
                this._extendedEvents = Collections.EmptySequence<ExtendedEvent>();
                this._extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                // With no descriptor, _customObjectImplKey keeps the Guid default of all zeros.
                if (customObjectDescriptor != null)
                {
                    // Writes the field directly and does not go through the CustomObjectImplKey
                    // property; the cast throws InvalidCastException if the descriptor is not an
                    // AbstractCustomObjectDescriptor.
                    this._customObjectImplKey = ((BridaNia.Model.Plugins.AbstractCustomObjectDescriptor)customObjectDescriptor).GetGuid();
                }
            }

            /// <summary>
            /// Undo Constructor for an object of type CustomWidget.
            /// </summary>
            /// <param name="parent">Parent of type NRWebWidgets.AbstractTopLevelWidget</param>
            /// <param name="key">OID to be assigned to the new object</param>
            /// <param name="name">Custom Name</param>
            /// <param name="customObjectImplKey">Custom Implementation Key</param>
            [ModelAPIConstructor]
            internal CustomWidget(ServiceStudio.Model.Interfaces.IParent<NRWebWidgets.AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key, 
                string name, System.Guid customObjectImplKey):
                base(parent, key)
            {
                // Same reset as the other parent-taking constructor, done before the lock so every
                // later step sees empty collections.
                this._customProperties = Collections.EmptySequence<CustomProperty>();
                this._childPlaceholders = Collections.EmptySequence<NRWebWidgets.CustomPlaceholderWidget>();
                this._eventHandlers = Collections.EmptySequence<NRWebWidgetEvents.EventHandler>();
                this._extendedEvents = Collections.EmptySequence<ExtendedEvent>();
                this._extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                // Follows the same locked sequence as the protected parent-taking constructor; the
                // only difference is that the key is passed to the base constructor together with
                // the parent.
                EnterWriteLock();
                try
                {
                    var customObjectDescriptor = this.GetCustomObjectDescriptor();
                    if (customObjectDescriptor != null)
                    {
                        var kind = customObjectDescriptor.ToObjectKind();
                        if (kind != NRWebWidgets.AbstractTopLevelWidgetKind<NRWebWidgets.CustomWidget.Kind>.Instance) {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBe(GetType(), typeof(NRWebWidgets.CustomWidget), $"A concrete custom object of kind {kind} must be created instead of NRWebWidgets.CustomWidget");
                        }
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBe<NRWebWidgets.CustomWidget.Kind>(kind, $"Kind {kind} is not a NRWebWidgets.CustomWidget kind");
                    }
                    // As in the protected constructor, the descriptor check above ran before this
                    // key was assigned.
                    CustomObjectImplKey = customObjectImplKey;
                    this.SetName(name);
                    this.InitializeDefaultValues();
                    // Runs inside the lock, exactly as in the protected constructor, so both
                    // parent-taking paths end in the same initialized state.
                    this.OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            #endregion

            #region IObject Logic

            /// <summary>
            /// Invalidates the widget CSS so it is rebuilt from the values that the undo reader has
            /// just restored; the reader itself is not used.
            /// </summary>
            private void ExtraDeserialize(ServiceStudio.Undo.IUndoDeserializer reader) {
                this.InvalidateWidgetCss();
            }
            #endregion
        #region "Property Descriptors"
        /// <summary>
        /// PropertyDescriptor for the CustomWidget's <see cref="CustomWidget.Name">Name</see>
        /// </summary>
        /// <param name="entity">The entity containing <see cref="Name">the property</see></param>
        /// <param name="value">The new value for <see cref="Name">the property</see></param>
        public static ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<NRWebWidgets.CustomWidget> NamePropertyDescriptor = new(
            new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null), 
            (o) => NamePropertyMetadata, 
            (NRWebWidgets.CustomWidget obj) => obj.Name,
            (NRWebWidgets.CustomWidget obj, string val) => obj.SetName(val));
        /// <summary>
        /// PropertyDescriptor for the CustomWidget's <see cref="CustomWidget.Visible">Visible</see> <br/>
        /// <p>
        ///     True if Visible is not invariable.
        /// </p>
        /// </summary>
        /// <param name="entity">The entity containing <see cref="Visible">the property</see></param>
        /// <param name="value">The new value for <see cref="Visible">the property</see></param>
        public static ExpressionPropertyDescriptor<NRWebWidgets.CustomWidget> VisiblePropertyDescriptor = new(
            new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.BooleanExpression, "Visible", "Visible", null, null, false, false, false, true, true, false, false, obj => ((NRWebWidgets.CustomWidget)(obj)).VisibleDefaultValue, null), 
            (o) => VisiblePropertyMetadata, 
            (NRWebWidgets.CustomWidget obj) => obj.Visible, 
            null,
            null,
            BridaNia.Model.Implementation.CollectionIndex.Visible,
            VisiblePropertyMetadata,
            false);
        /// <summary>
        /// Represents a PropertyDescriptor for the CustomWidget's <see cref="CustomWidget.CustomObjectImplKey">CustomObjectImplKey</see>
        /// </summary>
        /// <param name="entity">The entity containing <see cref="CustomObjectImplKey">the property</see></param>
        /// <param name="value">The new value for <see cref="CustomObjectImplKey">the property</see></param>
        public static ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<NRWebWidgets.CustomWidget, System.Guid> CustomObjectImplKeyPropertyDescriptor = new(
            new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Guid, "CustomObjectImplKey", "CustomObjectImplKey", null, null, true, false, false, false, false, false, false, obj => default(System.Guid), null), 
            (o) => CustomObjectImplKeyPropertyMetadata, 
            (NRWebWidgets.CustomWidget obj) => obj.CustomObjectImplKey,
            null);
        /// <summary>
        /// PropertyDescriptor for the CustomWidget's <see cref="CustomWidget.Width">Width</see>
        /// </summary>
        /// <param name="entity">The entity containing <see cref="Width">the property</see></param>
        /// <param name="value">The new value for <see cref="Width">the property</see></param>
        public static ServiceStudio.Model.PropertyDescriptors.WidthPropertyDescriptor<NRWebWidgets.CustomWidget> WidthPropertyDescriptor = new(
            new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Width, "Width", "Width", null, null, false, false, true, false, true, false, false, obj => null, null), 
            (o) => WidthPropertyMetadata, 
            (NRWebWidgets.CustomWidget obj) => obj.Width,
            (NRWebWidgets.CustomWidget obj, string val) => obj.Width = val);
        /// <summary>
        /// PropertyDescriptor for the CustomWidget's <see cref="CustomWidget.MarginLeft">MarginLeft</see>
        /// </summary>
        /// <param name="entity">The entity containing <see cref="MarginLeft">the property</see></param>
        /// <param name="value">The new value for <see cref="MarginLeft">the property</see></param>
        public static ServiceStudio.Model.PropertyDescriptors.HorizontalMarginPropertyDescriptor<NRWebWidgets.CustomWidget> MarginLeftPropertyDescriptor = new(
            new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.HorizontalMargin, "MarginLeft", "Margin Left", null, null, false, false, true, false, true, false, false, obj => null, null), 
            (o) => MarginLeftPropertyMetadata, 
            (NRWebWidgets.CustomWidget obj) => obj.MarginLeft,
            (NRWebWidgets.CustomWidget obj, string? val) => obj.MarginLeft = val);
        /// <summary>
        /// PropertyDescriptor for the CustomWidget's <see cref="CustomWidget.MarginTop">MarginTop</see>
        /// </summary>
        /// <param name="entity">The entity containing <see cref="MarginTop">the property</see></param>
        /// <param name="value">The new value for <see cref="MarginTop">the property</see></param>
        public static ServiceStudio.Model.PropertyDescriptors.VerticalMarginPropertyDescriptor<NRWebWidgets.CustomWidget> MarginTopPropertyDescriptor = new(
            new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.VerticalMargin, "MarginTop", "Margin Top", null, null, false, false, true, false, true, false, false, obj => null, null), 
            (o) => MarginTopPropertyMetadata, 
            (NRWebWidgets.CustomWidget obj) => obj.MarginTop,
            (NRWebWidgets.CustomWidget obj, string? val) => obj.MarginTop = val);
        /// <summary>
        /// PropertyDescriptor for the CustomWidget's <see cref="CustomWidget.EffectiveWidth">EffectiveWidth</see>
        /// </summary>
        /// <param name="entity">The entity containing <see cref="EffectiveWidth">the property</see></param>
        /// <param name="value">The new value for <see cref="EffectiveWidth">the property</see></param>
        public static ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<NRWebWidgets.CustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> EffectiveWidthPropertyDescriptor = new(
            new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration, "EffectiveWidth", "EffectiveWidth", null, null, false, false, false, false, false, false, false, obj => ((NRWebWidgets.CustomWidget)(obj)).EffectiveWidthDefaultValue, null), 
            (o) => EffectiveWidthPropertyMetadata, 
            (NRWebWidgets.CustomWidget obj) => obj.EffectiveWidth,
            (NRWebWidgets.CustomWidget obj, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType val) => obj.EffectiveWidth = val);
        /// <summary>
        /// PropertyDescriptor for the CustomWidget's <see cref="CustomWidget.EffectiveMarginLeft">EffectiveMarginLeft</see>
        /// </summary>
        /// <param name="entity">The entity containing <see cref="EffectiveMarginLeft">the property</see></param>
        /// <param name="value">The new value for <see cref="EffectiveMarginLeft">the property</see></param>
        public static ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<NRWebWidgets.CustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor = new(
            new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration, "EffectiveMarginLeft", "EffectiveMarginLeft", null, null, false, false, false, false, false, false, false, obj => ((NRWebWidgets.CustomWidget)(obj)).EffectiveMarginLeftDefaultValue, null), 
            (o) => EffectiveMarginLeftPropertyMetadata, 
            (NRWebWidgets.CustomWidget obj) => obj.EffectiveMarginLeft,
            (NRWebWidgets.CustomWidget obj, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType val) => obj.EffectiveMarginLeft = val);
        #endregion
        }
    }
}
