/*
 * Models a reference custom widget in the web widget model. Its kind is checked against a custom
 * object descriptor identified by CustomObjectImplKey. It holds width and margin strings, two
 * effective-size enums and three child collections: custom properties, child placeholders and
 * extended properties. The static constructor builds the accessors, metadata and descriptors that
 * the serializers and property descriptors consult. The two parent-based constructors take a write
 * lock, check the descriptor's kind, fill defaults and run OnAfterInit, while the key-only and
 * undo constructors only set fields. Data round-trips through binary Serialize paired with the
 * undo constructor, and through XML attribute load/save plus InnerLoadChildren.
 */
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public partial class ReferenceCustomWidget : WebWidgets.AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ICustomWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IWebCustomWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.PluginAPI.Model.ICustomObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.Model.Interfaces.IReferenceCustomObject, ServiceStudio.PluginAPI.Model.UI.Legacy.ILegacyCustomWidget, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.UI.IWidgetWithPlaceholders, ServiceStudio.PluginAPI.Model.ICustomObjectWithEventHandlers, CustomWidgetCommonBehaviors.ICustomWidgetCommon
        {
            // Set to true at the end of OnAfterInit, OnAfterMerge and LoadPropertyAttributes;
            // nothing in this class sets it back to false, so an instance built by the key-only or
            // undo constructor stays false until one of those runs.
            public bool IsInitialized { get; set; }
            // Static field getters read the backing fields directly, skipping any logic in the
            // public properties; one delegate per member is shared by all instances.
            private static readonly System.Func<ReferenceCustomWidget, System.Guid> _customObjectImplKeyGetter;
            private static readonly System.Func<ReferenceCustomWidget, string> _widthGetter;
            private static readonly System.Func<ReferenceCustomWidget, string> _marginLeftGetter;
            private static readonly System.Func<ReferenceCustomWidget, string> _marginTopGetter;
            private static readonly System.Func<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthGetter;
            private static readonly System.Func<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftGetter;
            private static readonly System.Func<ReferenceCustomWidget, ISSSequence<ReferenceCustomProperty>> _customPropertiesGetter;
            private static readonly System.Func<ReferenceCustomWidget, ISSSequence<ReferenceCustomPlaceholderWidget>> _childPlaceholdersGetter;
            private static readonly System.Func<ReferenceCustomWidget, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesGetter;
            // Matching field setters, also writing the backing fields directly with no property
            // logic or change tracking of their own.
            private static readonly System.Action<ReferenceCustomWidget, System.Guid> _customObjectImplKeySetter;
            private static readonly System.Action<ReferenceCustomWidget, string> _widthSetter;
            private static readonly System.Action<ReferenceCustomWidget, string> _marginLeftSetter;
            private static readonly System.Action<ReferenceCustomWidget, string> _marginTopSetter;
            private static readonly System.Action<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthSetter;
            private static readonly System.Action<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftSetter;
            private static readonly System.Action<ReferenceCustomWidget, ISSSequence<ReferenceCustomProperty>> _customPropertiesSetter;
            private static readonly System.Action<ReferenceCustomWidget, ISSSequence<ReferenceCustomPlaceholderWidget>> _childPlaceholdersSetter;
            private static readonly System.Action<ReferenceCustomWidget, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesSetter;
            // Per-property metadata objects; Serialize, SavePropertyAttributes and
            // LoadPropertyAttributes pass these to the writer, saver and loader to identify and
            // filter each member.
            public static readonly PropertyMetadata CustomObjectImplKeyPropertyMetadata;
            public static readonly PropertyMetadata WidthPropertyMetadata;
            public static readonly PropertyMetadata MarginLeftPropertyMetadata;
            public static readonly PropertyMetadata MarginTopPropertyMetadata;
            public static readonly PropertyMetadata EffectiveWidthPropertyMetadata;
            public static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata;
            // Collection metadata for the three child sequences, consulted by Serialize and
            // InnerLoadChildren to decide whether each collection is written or loaded.
            public static readonly CollectionMetadata CustomPropertiesCollectionMetadata;
            public static readonly CollectionMetadata ChildPlaceholdersCollectionMetadata;
            public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata;
            // Property descriptors wrap the public property getters and setters rather than the
            // fields, so reads and writes through them go through the class's own property logic.
            public static readonly PropertyDescriptors.PropertyDescriptor<ReferenceCustomWidget, System.Guid> CustomObjectImplKeyPropertyDescriptor;
            public static readonly PropertyDescriptors.WidthPropertyDescriptor<ReferenceCustomWidget> WidthPropertyDescriptor;
            public static readonly PropertyDescriptors.HorizontalMarginPropertyDescriptor<ReferenceCustomWidget> MarginLeftPropertyDescriptor;
            public static readonly PropertyDescriptors.VerticalMarginPropertyDescriptor<ReferenceCustomWidget> MarginTopPropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> EffectiveWidthPropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor;
            // Runs once per type before first use and fills every static member above. Field
            // accessors are created first, then metadata, then the property-based delegates and
            // descriptors. The descriptors capture the metadata through lambdas such as o =>
            // WidthPropertyMetadata, so they read the static field each time they are invoked.
            static ReferenceCustomWidget()
            {
                _customObjectImplKeyGetter = obj => obj._customObjectImplKey;
                _customObjectImplKeySetter = (obj, val) => obj._customObjectImplKey = val;
                _widthGetter = obj => obj._width;
                _widthSetter = (obj, val) => obj._width = val;
                _marginLeftGetter = obj => obj._marginLeft;
                _marginLeftSetter = (obj, val) => obj._marginLeft = val;
                _marginTopGetter = obj => obj._marginTop;
                _marginTopSetter = (obj, val) => obj._marginTop = val;
                _effectiveWidthGetter = obj => obj._effectiveWidth;
                _effectiveWidthSetter = (obj, val) => obj._effectiveWidth = val;
                _effectiveMarginLeftGetter = obj => obj._effectiveMarginLeft;
                _effectiveMarginLeftSetter = (obj, val) => obj._effectiveMarginLeft = val;

                // The CustomObjectImplKey metadata gets an empty second argument, where Width and
                // the margins repeat their own name. Its value is read back on the critical path
                // in LoadCriticalPropertyAttributes, not in LoadPropertyAttributes.
                CustomObjectImplKeyPropertyMetadata = new PropertyMetadata("CustomObjectImplKey", "", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                WidthPropertyMetadata = new PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MarginLeftPropertyMetadata = new PropertyMetadata("MarginLeft", "MarginLeft", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MarginTopPropertyMetadata = new PropertyMetadata("MarginTop", "MarginTop", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                // The two effective-value entries pass null as the second argument and share the
                // key's final true flag, unlike Width and the margins.
                EffectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                EffectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

                _customPropertiesGetter = obj => obj._customProperties;
                _customPropertiesSetter = (obj, val) => obj._customProperties = val;
                _childPlaceholdersGetter = obj => obj._childPlaceholders;
                _childPlaceholdersSetter = (obj, val) => obj._childPlaceholders = val;
                _extendedPropertiesGetter = obj => obj._extendedProperties;
                _extendedPropertiesSetter = (obj, val) => obj._extendedProperties = val;

                // Each collection is keyed by a CollectionIndex value and tied to the Kind type of
                // its child objects. The same CollectionIndex values are passed to
                // loader.LoadChildren in InnerLoadChildren. Only the extended properties
                // collection is given a name; the other two pass null.
                CustomPropertiesCollectionMetadata = new CollectionMetadata(global::BridaNia.Model.Implementation.CollectionIndex.CustomProperties, null, false, false, true, false, false, false, false, null, "All", false, typeof(ServiceStudio.Model.ReferenceCustomProperty.Kind), false, false, false, false, false, false, false, false, false, false);
                ChildPlaceholdersCollectionMetadata = new CollectionMetadata(global::BridaNia.Model.Implementation.CollectionIndex.ChildPlaceholders, null, false, false, true, false, false, false, false, null, "All", false, typeof(ServiceStudio.Model.WebWidgets.ReferenceCustomPlaceholderWidget.Kind), false, false, false, false, false, false, false, false, false, false);
                ExtendedPropertiesCollectionMetadata = new CollectionMetadata(global::BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ServiceStudio.Model.ReferenceExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);

                // These delegates call the public properties, unlike the field accessors above.
                // CustomObjectImplKey has a getter but no setter here, which makes its descriptor
                // read-only.
                System.Func<ReferenceCustomWidget, System.Guid> getCustomObjectImplKey = obj => obj.CustomObjectImplKey;
                System.Func<ReferenceCustomWidget, string> getWidth = obj => obj.Width;
                System.Action<ReferenceCustomWidget, string> setWidth = (obj, val) => obj.Width = val;
                System.Func<ReferenceCustomWidget, string> getMarginLeft = obj => obj.MarginLeft;
                System.Action<ReferenceCustomWidget, string> setMarginLeft = (obj, val) => obj.MarginLeft = val;
                System.Func<ReferenceCustomWidget, string> getMarginTop = obj => obj.MarginTop;
                System.Action<ReferenceCustomWidget, string> setMarginTop = (obj, val) => obj.MarginTop = val;
                System.Func<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> getEffectiveWidth = obj => obj.EffectiveWidth;
                System.Action<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> setEffectiveWidth = (obj, val) => obj.EffectiveWidth = val;
                System.Func<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> getEffectiveMarginLeft = obj => obj.EffectiveMarginLeft;
                System.Action<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> setEffectiveMarginLeft = (obj, val) => obj.EffectiveMarginLeft = val;

                // The setter argument is null, so the key cannot be changed through this
                // descriptor. The default value is default(Guid), which is Guid.Empty.
                CustomObjectImplKeyPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceCustomWidget, System.Guid>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Guid, "CustomObjectImplKey", "CustomObjectImplKey", null, null, true, false, false, false, false, false, false, obj => default(System.Guid), null),
                    o => CustomObjectImplKeyPropertyMetadata, getCustomObjectImplKey, null);
                // Width, MarginLeft and MarginTop descriptors report null as their default and use
                // specialised descriptor types for width, horizontal margin and vertical margin.
                WidthPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.WidthPropertyDescriptor<ReferenceCustomWidget>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Width, "Width", "Width", null, null, false, false, false, true, false, true, false, obj => null, null),
                    o => WidthPropertyMetadata, getWidth, setWidth);
                MarginLeftPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.HorizontalMarginPropertyDescriptor<ReferenceCustomWidget>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.HorizontalMargin, "MarginLeft", "Margin Left", null, null, false, false, false, true, false, true, false, obj => null, null),
                    o => MarginLeftPropertyMetadata, getMarginLeft, setMarginLeft);
                MarginTopPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.VerticalMarginPropertyDescriptor<ReferenceCustomWidget>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.VerticalMargin, "MarginTop", "Margin Top", null, null, false, false, false, true, false, true, false, obj => null, null),
                    o => MarginTopPropertyMetadata, getMarginTop, setMarginTop);
                // The default is computed per instance: obj is cast to ReferenceCustomWidget and
                // its EffectiveWidthDefaultValue is read. Passing an object of another type would
                // make the cast throw InvalidCastException.
                EffectiveWidthPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration, "EffectiveWidth", "EffectiveWidth", null, null, false, false, false, false, false, false, false, obj => ((ReferenceCustomWidget)obj).EffectiveWidthDefaultValue, null),
                    o => EffectiveWidthPropertyMetadata, getEffectiveWidth, setEffectiveWidth);
                // Same per-instance default scheme as EffectiveWidth, reading
                // EffectiveMarginLeftDefaultValue from the cast instance.
                EffectiveMarginLeftPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration, "EffectiveMarginLeft", "EffectiveMarginLeft", null, null, false, false, false, false, false, false, false, obj => ((ReferenceCustomWidget)obj).EffectiveMarginLeftDefaultValue, null),
                    o => EffectiveMarginLeftPropertyMetadata, getEffectiveMarginLeft, setEffectiveMarginLeft);
            }

            // Builds a widget under a parent and runs full initialization. Collections start as
            // empty sequences before any other step, so later code sees empty rather than null
            // sequences. The descriptor check, key assignment, defaults and OnAfterInit all run
            // under the write lock.
            protected ReferenceCustomWidget(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget> parent, System.Guid customObjectImplKey) : base(parent)
            {
                this._customProperties = Collections.EmptySequence<ServiceStudio.Model.ReferenceCustomProperty>();
                this._childPlaceholders = Collections.EmptySequence<ServiceStudio.Model.WebWidgets.ReferenceCustomPlaceholderWidget>();
                this._extendedProperties = Collections.EmptySequence<ServiceStudio.Model.ReferenceExtendedProperty>();
                // The write lock is held across all initialization steps; the finally block
                // releases it even if a check or OnAfterInit throws.
                this.EnterWriteLock();
                try
                {
                    ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor descriptor = this.GetCustomObjectDescriptor();
                    if (descriptor != null)
                    {
                        // The descriptor is turned into an object kind so it can be compared with
                        // the generic ReferenceCustomWidget kind singleton.
                        global::ServiceStudio.Model.AbstractObjectKind objectKind = CustomObjectExtensions.ToObjectKind(descriptor);
                        // When the descriptor maps to a more specific kind, a plain
                        // ReferenceCustomWidget is the wrong class. The check then requires
                        // GetType() to be a subclass rather than exactly this type.
                        if (objectKind != ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetKind<ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.Kind>.Instance)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBe<System.Type, System.Type>(this.GetType(), typeof(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget), System.String.Format("A concrete custom object of kind {0} must be created instead of WebWidgets.ReferenceCustomWidget", objectKind));
                        }

                        // Whatever the branch above decided, the kind must still be a
                        // ReferenceCustomWidget.Kind, with the message naming the offending kind.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBe<ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.Kind>(objectKind, System.String.Format("Kind {0} is not a WebWidgets.ReferenceCustomWidget kind", objectKind));
                    }

                    // Assigned through the property, not the field, so any logic in the property
                    // setter runs.
                    this.CustomObjectImplKey = customObjectImplKey;
                    // Defaults are filled before OnAfterInit, so SynchronizeCustomProperties and
                    // the descriptor's Initialize see concrete effective values instead of
                    // Undefined.
                    this.InitializeDefaultValues();
                    this.OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            // Same sequence as the protected constructor but with an explicit ObjectKey passed to
            // the base; marked with ModelAPIConstructorAttribute.
            [ModelAPIConstructorAttribute]
            internal ReferenceCustomWidget(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key, System.Guid customObjectImplKey) : base(parent, key)
            {
                // Empty sequences again precede the lock, keeping the three collections non-null
                // for OnAfterInit.
                this._customProperties = Collections.EmptySequence<ServiceStudio.Model.ReferenceCustomProperty>();
                this._childPlaceholders = Collections.EmptySequence<ServiceStudio.Model.WebWidgets.ReferenceCustomPlaceholderWidget>();
                this._extendedProperties = Collections.EmptySequence<ServiceStudio.Model.ReferenceExtendedProperty>();
                this.EnterWriteLock();
                try
                {
                    ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor = this.GetCustomObjectDescriptor();
                    if (customObjectDescriptor != null)
                    {
                        global::ServiceStudio.Model.AbstractObjectKind kind = CustomObjectExtensions.ToObjectKind(customObjectDescriptor);
                        // Identical kind rule: a more specific kind requires a subclass instance.
                        if (kind != ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetKind<ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.Kind>.Instance)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBe<System.Type, System.Type>(this.GetType(), typeof(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget), System.String.Format("A concrete custom object of kind {0} must be created instead of WebWidgets.ReferenceCustomWidget", kind));
                        }

                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBe<ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.Kind>(kind, System.String.Format("Kind {0} is not a WebWidgets.ReferenceCustomWidget kind", kind));
                    }

                    // Key, defaults and OnAfterInit run in the same order as in the other
                    // parent-based constructor, still inside the lock.
                    this.CustomObjectImplKey = customObjectImplKey;
                    this.InitializeDefaultValues();
                    this.OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            // Replaces only Undefined values; any other value already present is kept. Example:
            // EffectiveWidth is Undefined and becomes EffectiveWidthDefaultValue, while an
            // EffectiveMarginLeft that already holds a defined value is left unchanged.
            private void InitializeDefaultValues()
            {
                if (this.EffectiveWidth == BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Undefined)
                {
                    this.EffectiveWidth = this.EffectiveWidthDefaultValue;
                }

                if (this.EffectiveMarginLeft == BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.Undefined)
                {
                    this.EffectiveMarginLeft = this.EffectiveMarginLeftDefaultValue;
                }
            }

            // After a merge the widget is only marked initialized; custom properties are not
            // resynchronised and the descriptor's Initialize is not called here.
            public override void OnAfterMerge()
            {
                base.OnAfterMerge();
                this.IsInitialized = true;
            }

            // Base initialization runs first, then custom properties are synchronised with true,
            // then the descriptor, if present, initializes this instance. IsInitialized is set
            // last, so code that checks it during these steps still sees the earlier value.
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                this.SynchronizeCustomProperties(true);
                if (this.GetCustomObjectDescriptor() != null)
                {
                    // GetCustomObjectDescriptor is called a second time here rather than reusing
                    // the result of the null check.
                    this.GetCustomObjectDescriptor().Initialize(this);
                }

                this.IsInitialized = true;
            }
            
            // Lightweight constructor: no lock, no kind check, no defaults and no OnAfterInit, so
            // IsInitialized stays false. The key is written straight into the field from the
            // descriptor's GUID. With no descriptor the field is left untouched.
            protected ReferenceCustomWidget(BridaNia.ObjectKeys.ObjectKey key, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor = null) : base(key)
            {
                this._customProperties = Collections.EmptySequence<ServiceStudio.Model.ReferenceCustomProperty>();
                this._childPlaceholders = Collections.EmptySequence<ServiceStudio.Model.WebWidgets.ReferenceCustomPlaceholderWidget>();
                this._extendedProperties = Collections.EmptySequence<ServiceStudio.Model.ReferenceExtendedProperty>();
                if (customObjectDescriptor != null)
                {
                    this._customObjectImplKey = customObjectDescriptor.GetGuid();
                }

            }

            // Rebuilds the widget from an undo stream. Fields are read in the same order Serialize
            // writes them: key, width, margins, the two enums, then the three collections. Values
            // go straight into the fields, with no lock, defaults or OnAfterInit.
            public ReferenceCustomWidget(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                this._customProperties = Collections.EmptySequence<ServiceStudio.Model.ReferenceCustomProperty>();
                this._childPlaceholders = Collections.EmptySequence<ServiceStudio.Model.WebWidgets.ReferenceCustomPlaceholderWidget>();
                this._extendedProperties = Collections.EmptySequence<ServiceStudio.Model.ReferenceExtendedProperty>();
                // Each Read fills the backing field by out parameter, so property setters and
                // their side effects are skipped.
                reader.Read(out this._customObjectImplKey);
                reader.Read(out this._width);
                reader.Read(out this._marginLeft);
                reader.Read(out this._marginTop);
                reader.Read<BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(out this._effectiveWidth);
                reader.Read<BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(out this._effectiveMarginLeft);
                // A null collection from the reader is replaced with an empty sequence, so all
                // three collections are non-null after this constructor.
                reader.Read<global::ServiceStudio.Model.ISSSequence<ReferenceCustomProperty>>(out this._customProperties);
                if (this._customProperties == null)
                {
                    this._customProperties = Collections.EmptySequence<ServiceStudio.Model.ReferenceCustomProperty>();
                }

                reader.Read<global::ServiceStudio.Model.ISSSequence<WebWidgets.ReferenceCustomPlaceholderWidget>>(out this._childPlaceholders);
                if (this._childPlaceholders == null)
                {
                    this._childPlaceholders = Collections.EmptySequence<ServiceStudio.Model.WebWidgets.ReferenceCustomPlaceholderWidget>();
                }

                reader.Read<global::ServiceStudio.Model.ISSSequence<ReferenceExtendedProperty>>(out this._extendedProperties);
                if (this._extendedProperties == null)
                {
                    this._extendedProperties = Collections.EmptySequence<ServiceStudio.Model.ReferenceExtendedProperty>();
                }

            }

            // Writes base data first, then each member in the order the undo constructor reads
            // them. Each member is skipped when writer.ShouldSerialize returns false for its
            // metadata. Scalars come from backing fields; the collections are written through the
            // public CustomProperties, ChildPlaceholders and ExtendedProperties properties.
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.CustomObjectImplKeyPropertyMetadata))
                {
                    writer.Write(this._customObjectImplKey);
                }

                if (writer.ShouldSerialize(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.WidthPropertyMetadata))
                {
                    writer.Write(this._width);
                }

                if (writer.ShouldSerialize(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.MarginLeftPropertyMetadata))
                {
                    writer.Write(this._marginLeft);
                }

                if (writer.ShouldSerialize(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.MarginTopPropertyMetadata))
                {
                    writer.Write(this._marginTop);
                }

                if (writer.ShouldSerialize(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.EffectiveWidthPropertyMetadata))
                {
                    writer.Write(this._effectiveWidth);
                }

                if (writer.ShouldSerialize(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.EffectiveMarginLeftPropertyMetadata))
                {
                    writer.Write(this._effectiveMarginLeft);
                }

                // Collections follow the scalar members, matching the undo constructor's read
                // order.
                if (writer.ShouldSerialize(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.CustomPropertiesCollectionMetadata))
                {
                    writer.Write<ServiceStudio.Model.ReferenceCustomProperty>(this.CustomProperties);
                }

                if (writer.ShouldSerialize(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.ChildPlaceholdersCollectionMetadata))
                {
                    writer.Write<ServiceStudio.Model.WebWidgets.ReferenceCustomPlaceholderWidget>(this.ChildPlaceholders);
                }

                if (writer.ShouldSerialize(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.ExtendedPropertiesCollectionMetadata))
                {
                    writer.Write<ServiceStudio.Model.ReferenceExtendedProperty>(this.ExtendedProperties);
                }

            }

            // Reads width, margins and the effective enums from XML attributes straight into the
            // fields, bypassing property setters. It then marks the widget initialized without
            // running InitializeDefaultValues or OnAfterInit. An Undefined enum read here
            // therefore stays Undefined.
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                this._width = loader.GetString(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.WidthPropertyMetadata);
                this._marginLeft = loader.GetString(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.MarginLeftPropertyMetadata);
                this._marginTop = loader.GetString(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.MarginTopPropertyMetadata);
                this._effectiveWidth = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.EffectiveWidthPropertyMetadata);
                this._effectiveMarginLeft = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.EffectiveMarginLeftPropertyMetadata);
                // Set after the five field loads, so the flag is raised only once the attribute
                // values are in place.
                this.IsInitialized = true;
            }

            // Only the implementation key is read on this critical path, apart from what the base
            // loads. The key is kept out of LoadPropertyAttributes.
            public override void LoadCriticalPropertyAttributes(ServiceStudio.Serialization.IObjectSimpleAttributeReader loader)
            {
                base.LoadCriticalPropertyAttributes(loader);
                this._customObjectImplKey = loader.GetGuid(CustomObjectImplKeyPropertyMetadata);
            }

            // Writes each member as an XML attribute only when saver.ShouldSave(this, metadata)
            // agrees, reading backing fields. The key is saved here alongside the others, although
            // it is loaded back through LoadCriticalPropertyAttributes.
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.CustomObjectImplKeyPropertyMetadata))
                {
                    saver.AddAttribute(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.CustomObjectImplKeyPropertyMetadata, this._customObjectImplKey);
                }

                if (saver.ShouldSave(this, ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.WidthPropertyMetadata))
                {
                    saver.AddAttribute(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.WidthPropertyMetadata, this._width);
                }

                if (saver.ShouldSave(this, ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.MarginLeftPropertyMetadata))
                {
                    saver.AddAttribute(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.MarginLeftPropertyMetadata, this._marginLeft);
                }

                if (saver.ShouldSave(this, ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.MarginTopPropertyMetadata))
                {
                    saver.AddAttribute(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.MarginTopPropertyMetadata, this._marginTop);
                }

                if (saver.ShouldSave(this, ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.EffectiveWidthPropertyMetadata))
                {
                    saver.AddAttribute(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.EffectiveWidthPropertyMetadata, this._effectiveWidth);
                }

                if (saver.ShouldSave(this, ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.EffectiveMarginLeftPropertyMetadata))
                {
                    saver.AddAttribute(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.EffectiveMarginLeftPropertyMetadata, this._effectiveMarginLeft);
                }

            }

            // Loads child collections after the base's children. Each collection is loaded only if
            // loader.ShouldLoad accepts its metadata, and is addressed by the same CollectionIndex
            // used to build that metadata.
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.CustomPropertiesCollectionMetadata))
                {
                    loader.LoadChildren(this, global::BridaNia.Model.Implementation.CollectionIndex.CustomProperties);
                }

                if (loader.ShouldLoad(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.ChildPlaceholdersCollectionMetadata))
                {
                    loader.LoadChildren(this, global::BridaNia.Model.Implementation.CollectionIndex.ChildPlaceholders);
                }

                if (loader.ShouldLoad(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.ExtendedPropertiesCollectionMetadata))
                {
                    loader.LoadChildren(this, global::BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties);
                }

            }
        }

    }
}
