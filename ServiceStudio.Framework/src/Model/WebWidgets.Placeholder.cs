/*
 * Holds the Placeholder web widget's own property values and exposes them to the model framework
 * through property descriptors, validation, visitors, grid layout and child-collection lookup.
 * Every public setter goes through a private Set method. That method normalizes string input,
 * skips the write when nothing changed, and otherwise records an undo entry, stores the value and
 * raises a property update, all under the object's write lock. Two values are built lazily and
 * cached in fields: the descriptor list and the grid layout helper. The Ajax-refresh flag may
 * recompute cached properties when it is read, but only if a shared monitor can be taken at once.
 */
using System;
using System.Linq;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class Placeholder : AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget, BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature, Interfaces.IServerPlaceholderWidget, Interfaces.IPlaceholderWidget, Interfaces.IArgumentParameter, Interfaces.IReferedByName, Interfaces.IObject, Undo.ITrackableObject, Serialization.ISSSerializable, WeakReferences.IObjectWithIdentifier, Serialization.IXmlSerializable, Commands.ICommandTarget, Import.IImportTarget, CopyPaste.IPasteTarget, DragDrop.IDropTarget, DragDrop.IDraggableObject, PluginAPI.DragDrop.IDraggableType, PluginAPI.Commands.ICustomCommandTarget, Interfaces.IHtmlElementWidget, Interfaces.IWidget, Interfaces.IContentObject, HtmlModel.IHtmlElement, Interfaces.IObjectWithExtendedProperties, Interfaces.ILegacyWidgetWithFormatting, Interfaces.IUserVisibleReferenceableElement, Interfaces.IReferenceableElement, Interfaces.IGridChildWidgetWithHeight, Interfaces.IGridChildWidget, Interfaces.IObjectWithSizeProperties, Interfaces.ITopLevelWidgetParent, Interfaces.WebWidgetInterfaces.IPlaceholder, Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, Interfaces.IAbstractServerWebWidget, Interfaces.IServerWidget, Interfaces.IAbstractWebWidget, Interfaces.IObjectWithDescription, Interfaces.IObjectWithWritableName, PluginAPI.Model.UI.IBuiltinWidget, PluginAPI.Model.IReferenceableObject, PluginAPI.Model.IModelObjectWithName, PluginAPI.Model.UI.IObjectWithWidgets, Interfaces.IWidgetWithAlignment
        {
            // Built on the first read of GridLayout and cached; InvalidateGridLayout sets it back
            // to null so the next read creates a fresh helper for the widget's current state.
            private AbstractGridLayoutHelper gridLayout;
            // Margin, height and width strings are stored in the form their Set methods produce,
            // so comparisons against them see already-normalized values.
            private string _marginLeft;
            private string _marginTop;
            // Unlike the string fields, the two enum fields are stored exactly as given, with no
            // normalization step in their setters.
            private BridaNia.Model.Implementation.Enumerations.EffectiveWidthType _effectiveWidth;
            private BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType _effectiveMarginLeft;
            private string _height;
            private string _name;
            private string _description;
            private BridaNia.Model.Implementation.Enumerations.Align _align;
            private string _style;
            // Cached flag that the public getter may refresh through RefreshCacheProperties before
            // returning it; the private setter writes it through SetThisOrAncestorIsAjaxRefreshed.
            private bool _thisOrAncestorIsAjaxRefreshed;
            private string _width;
            // Lazily filled descriptor cache; null means not built yet, and once set it is reused
            // on every later read of Properties.
            private System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            // Every string setter in this file follows this pattern: normalize, compare, then
            // lock, record undo, write and notify. The reason argument is accepted so all Set
            // methods share one signature, but the body does not read it.
            private void SetMarginLeft(string value, SetReason reason) {
                // Normalizing before the comparison makes two inputs that normalize to the same
                // text count as equal, so they produce no undo entry and no update event.
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                // When the normalized value equals the stored one, the method returns without
                // taking the lock, creating undo history or raising OnPropertyUpdate.
                if (_marginLeft != value) {
                    // The lock is held across the undo record, the field write and the
                    // notification, so these three steps are done as one unit under the object's
                    // lock.
                    EnterWriteLock();
                    try {
                        // The change is registered with the undo system through the field's getter
                        // and setter delegates while the field still holds its old value, before
                        // the assignment below.
                        Undo.Operations.CreateChangeField<Placeholder,string>(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
                        _marginLeft = value;
                        // The update is raised only after the field holds the new value, so any
                        // handler that reads MarginLeft sees the value just written.
                        OnPropertyUpdate(MarginLeftPropertyMetadata);
                    }
                    finally {
                        // Releasing the lock in finally keeps it balanced even if the undo call or
                        // a property-update handler throws.
                        ExitWriteLock();
                    }
                }
            }

            // Same steps as SetMarginLeft, applied to the top margin with its own getter and
            // setter delegates and its own metadata.
            private void SetMarginTop(string value, SetReason reason) {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_marginTop != value) {
                    EnterWriteLock();
                    try {
                        Undo.Operations.CreateChangeField<Placeholder,string>(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
                        _marginTop = value;
                        OnPropertyUpdate(MarginTopPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            // Enum values are compared directly with no normalization. For example, assigning the
            // value EffectiveWidth already holds returns at once with no lock, undo entry or
            // event.
            private void SetEffectiveWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason) {
                if (_effectiveWidth != value) {
                    EnterWriteLock();
                    try {
                        Undo.Operations.CreateChangeField<Placeholder,BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
                        _effectiveWidth = value;
                        OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            // Same change-guarded steps as SetEffectiveWidth, for the effective left margin.
            private void SetEffectiveMarginLeft(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason) {
                if (_effectiveMarginLeft != value) {
                    EnterWriteLock();
                    try {
                        Undo.Operations.CreateChangeField<Placeholder,BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
                        _effectiveMarginLeft = value;
                        OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            // Same normalize, compare, lock, undo and notify sequence as the margin setters,
            // applied to the height string.
            private void SetHeight(string value, SetReason reason) {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_height != value) {
                    EnterWriteLock();
                    try {
                        Undo.Operations.CreateChangeField<Placeholder,string>(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
                        _height = value;
                        OnPropertyUpdate(HeightPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Name of the widget (default name if it is not specified by the user)
            /// </summary>
            public sealed override string Name {
                // Name has no public setter here; it is changed through SetName, and the getter
                // only returns the stored field.
                get {
                    return this._name;
                }
            }

            /// <summary>
            /// Sets the Name 
            /// </summary>
            public void SetName(string value) {
                // Public entry point that tags the change as PropertyChanged and forwards to the
                // two-argument SetName overload.
                SetName(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// Description of the widget(I.e. Widget's tooltip displayed on the Studio - when hovering)
            /// </summary>
            public string Description {
                get {
                    return this._description;
                }
                set {
                    // Writes go through SetDescription so they follow the same change tracking as
                    // the other properties, rather than assigning the field directly.
                    this.SetDescription(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Set's the horizontal alignment for the widget. Used for Container, Images and Tables.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.Align Align {
                get {
                    return this._align;
                }
                set {
                    this.SetAlign(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Specifies the widget styles, in the standard CSS syntax. This will override the Style attribute of the widget.
            /// </summary>
            public string Style {
                get {
                    return this._style;
                }
                set {
                    this.SetStyle(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Determines if this widget is ancestor of an Ajax Refresh target
            /// </summary>
            public bool ThisOrAncestorIsAjaxRefreshed {
                get {
                    // The && short-circuits, so the monitor is tried only when the owning eSpace
                    // allows a cache refresh. Monitor.TryEnter with no timeout returns false at
                    // once if another thread holds the lock on typeof(Commands.Command), and in
                    // that case no refresh happens. Because monitors are reentrant, a thread that
                    // already holds that lock gets true and refreshes.
                    if (this.OwnerESpace.CanRefreshCachePropertiesNow && System.Threading.Monitor.TryEnter(typeof(Commands.Command))) {
                        try {
                            // The refresh may update the cached Ajax flag before the return below,
                            // so this getter can have side effects.
                            RefreshCacheProperties();
                        }
                        finally {
                            // Exit runs only on the path where TryEnter returned true, which keeps
                            // the enter and exit calls paired.
                            System.Threading.Monitor.Exit(typeof(Commands.Command));
                        }
                    }
                    // This returns whatever the field holds, refreshed or not. When the monitor
                    // was busy or a refresh was not allowed, the value may be the one from an
                    // earlier refresh.
                    return this._thisOrAncestorIsAjaxRefreshed;
                }
                  // Private, so only code in this class can set the flag, and it does so through
                  // the same change-tracked Set method as the public properties.
                  private set {
                    this.SetThisOrAncestorIsAjaxRefreshed(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Set the width of the Widget.
            /// </summary>
            public string Width {
                get {
                    return this._width;
                }
                set {
                    // Like the other setters, this delegates to a Set method with PropertyChanged
                    // instead of writing _width.
                    this.SetWidth(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Defines the empty space to the left of the placeholder.
            /// </summary>
            public string MarginLeft {
                get {
                    return this._marginLeft;
                }
                set {
                    this.SetMarginLeft(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Defines the empty space to the top of the placeholder.
            /// </summary>
            public string MarginTop {
                get {
                    return this._marginTop;
                }
                set {
                    this.SetMarginTop(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// The computed value from Width and Block Type of the Placeholder
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth {
                get {
                    return this._effectiveWidth;
                }
                set {
                    this.SetEffectiveWidth(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// The computed value from Width, MarginLeft and Block Type of the Placeholder
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeft {
                get {
                    return this._effectiveMarginLeft;
                }
                set {
                    this.SetEffectiveMarginLeft(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Defines the 'fixed' height of the Placeholder.
            /// </summary>
            public string Height {
                get {
                    return this._height;
                }
                set {
                    this.SetHeight(value, SetReason.PropertyChanged);
                }
            }

            // The override returns a constant false for every Placeholder, whatever its state.
            public override bool IsMergeUnit {
                get {
                    return false;
                }
            }

            /// <summary>
            /// Indicates whether this object supports the Replace operation
            /// </summary>
            public override bool SupportsReplace {
                // The override returns a constant false, so a Placeholder always reports that it
                // cannot be replaced.
                get {
                    return false;
                }
            }

            // Double dispatch: calling Visit with this as the argument picks the visitor's
            // Placeholder overload. Being sealed, no subclass can reroute it.
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor) {
                visitor.Visit(this);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Returns all the properties of this Object
            /// </summary>
            public override System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties {
                get {
                    // Built once per instance. Later reads return the same array, so a change in
                    // base.Properties after the first read is not seen here.
                    if (properties == null) {
                        // The base descriptors come first, then this class's 11 in a fixed order.
                        // ToArray evaluates the concatenation once, so callers enumerate a stored
                        // array rather than re-running the concat. A new property added to this
                        // class must be added here and in GetPropertyByName.
                        properties = BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new PropertyDescriptors.PropertyDescriptor[] { NamePropertyDescriptor, DescriptionPropertyDescriptor, AlignPropertyDescriptor, StylePropertyDescriptor, ThisOrAncestorIsAjaxRefreshedPropertyDescriptor, WidthPropertyDescriptor, MarginLeftPropertyDescriptor, MarginTopPropertyDescriptor, EffectiveWidthPropertyDescriptor, EffectiveMarginLeftPropertyDescriptor, HeightPropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            // Checks the 11 local descriptors one by one with ordinal, case-sensitive string
            // equality and returns the first whose Name matches; otherwise it defers to the base
            // class.
            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
                if (name == NamePropertyDescriptor.Name) {
                    return NamePropertyDescriptor;
                }
                if (name == DescriptionPropertyDescriptor.Name) {
                    return DescriptionPropertyDescriptor;
                }
                if (name == AlignPropertyDescriptor.Name) {
                    return AlignPropertyDescriptor;
                }
                if (name == StylePropertyDescriptor.Name) {
                    return StylePropertyDescriptor;
                }
                if (name == ThisOrAncestorIsAjaxRefreshedPropertyDescriptor.Name) {
                    return ThisOrAncestorIsAjaxRefreshedPropertyDescriptor;
                }
                if (name == WidthPropertyDescriptor.Name) {
                    return WidthPropertyDescriptor;
                }
                if (name == MarginLeftPropertyDescriptor.Name) {
                    return MarginLeftPropertyDescriptor;
                }
                if (name == MarginTopPropertyDescriptor.Name) {
                    return MarginTopPropertyDescriptor;
                }
                if (name == EffectiveWidthPropertyDescriptor.Name) {
                    return EffectiveWidthPropertyDescriptor;
                }
                if (name == EffectiveMarginLeftPropertyDescriptor.Name) {
                    return EffectiveMarginLeftPropertyDescriptor;
                }
                if (name == HeightPropertyDescriptor.Name) {
                    return HeightPropertyDescriptor;
                }
                // Names not matched above, including any base-class property names, are resolved
                // by the base implementation; a null name matches none of the checks here unless a
                // descriptor's Name is itself null.
                return base.GetPropertyByName(name);
            }

            // Base validation runs first, so its messages reach addMessage before this class's.
            // The local checks then run in a fixed order, and each one can report through the same
            // callback.
            protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);

                // A Description longer than 2000 characters is reported through addMessage.
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
                StylePropertyDescriptor.Validate(this, addMessage);
                // Width gets a minimum-value check with a lower bound of 0 and then the
                // descriptor's general value check, so one bad width can produce more than one
                // message.
                WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
                WidthPropertyDescriptor.ValidateValue(this, addMessage);
                MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
                MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
                HeightPropertyDescriptor.ValidateValue(this, addMessage);
            }

            System.Collections.Generic.IEnumerable<AbstractExtendedProperty> Interfaces.IObjectWithExtendedProperties.ExtendedProperties {
                get {
                    // The typed collection is viewed through its non-generic IEnumerable and
                    // converted with LINQ Cast. The conversion is lazy, and an element that is not
                    // an AbstractExtendedProperty raises InvalidCastException only when
                    // enumeration reaches it.
                    return ((System.Collections.IEnumerable)this.ExtendedProperties).Cast<AbstractExtendedProperty>();
                }
            }

            CollectionMetadata Interfaces.IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata {
                get {
                    // Explicit interface implementation that exposes the class's own
                    // ExtendedPropertiesCollectionMetadata under the interface member.
                    return ExtendedPropertiesCollectionMetadata;
                }
            }

            /// <summary>
            /// The dimensions that are displayed through the Layout Editor
            /// </summary>
            public Interfaces.Dimension SupportedGridDimensions {
                get {
                    // A flags combination of three dimensions. Height is not among them, so the
                    // layout editor works with width and the two margins only.
                    return Interfaces.Dimension.Width | Interfaces.Dimension.MarginLeft | Interfaces.Dimension.MarginTop;
                }
            }

            /// <summary>
            /// The default value of the Width property of the widget in the grid environment
            /// </summary>
            public string WidthDefaultValue {
                get {
                    // A fresh or reset grid width is empty text rather than a number.
                    return string.Empty;
                }
            }

            /// <summary>
            /// Returns the AbstractGridLayoutHelper associated with this widget
            /// </summary>
            public AbstractGridLayoutHelper GridLayout {
                get {
                    // Lazy creation: the first read builds the helper from this widget, typed as
                    // IAbstractWebWidget, and later reads reuse it until InvalidateGridLayout
                    // clears the field. No lock guards this check-then-assign.
                    if (this.gridLayout == null) {
                        gridLayout = AbstractGridLayoutHelper.CreateInstance((Interfaces.IAbstractWebWidget)this);
                    }

                    return gridLayout;
                }
            }

            // Clears the cached helper, so the next GridLayout read builds a new one from the
            // widget's current state.
            public void InvalidateGridLayout() {
                gridLayout = null;
            }

            /// <summary>
            /// Returns all the collections that might have objects of the given type as children
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // The generic parameter named Type shadows System.Type, so typeof(Type) here means
                // the requested type argument. Matching is exact type equality, not assignability,
                // so a subtype of a listed type falls through to the final check. Because this is
                // an iterator, none of these tests run until the caller starts enumerating, and
                // each yield break stops the sequence after one branch.
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Argument)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomEventHandler)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomProperty)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // ExtendedProperty is one of the cases that yields two collections, and it yields
                // ExtendedProperties before ChildWidgets. Callers that depend on the order see
                // that sequence.
                if (typeof(Type) == typeof(ExtendedProperty)) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IAjaxRefreshTarget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ICompositeWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ICustomEventsConsumer)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ICustomObject)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IIfWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInlineExpressionWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // The only branch that yields three collections: the metadata collection inherited
                // from AbstractNonReferenceWidget, then ExtendedProperties, then ChildWidgets.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IIntermediateObjectWithCommands)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // For this type, and for IObjectWithMetadata and IReferenceableElement below,
                // ChildWidgets is yielded before ExtendedProperties, the reverse of the
                // ExtendedProperty branch.
                if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IPlaceholderWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IRecordCompositeWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IRecordListCompositeWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferableWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferedByName)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferenceableElement)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferenceParametersConsumer)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IServerPlaceholderWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IServerWebBlockInstanceWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IValidationWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWatchable)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWebBlockInstanceWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWidgetWithVariables)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferenceParameterArgument)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgetEvents.OnNotify)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.WebWidgetInterfaces.IAbstractTable)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Button)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ComboBox)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Container)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.CustomWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.EditRecord)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Image)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.InlineExpression)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Input)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.InputFilename)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Link)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ListBox)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ListRecords)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Placeholder lists itself, so a Placeholder may hold other Placeholders in its
                // ChildWidgets collection.
                if (typeof(Type) == typeof(WebWidgets.Placeholder)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ShowRecord)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.TableRecords)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.WebBlockInstance)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Reached only for a type argument that matched none of the branches, and only
                // once the caller enumerates this far. The sequence then yields nothing, provided
                // the call returns normally.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
