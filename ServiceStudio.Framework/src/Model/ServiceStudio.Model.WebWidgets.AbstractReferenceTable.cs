/*
 * Defines an abstract reference table widget: layout properties (cell height, cell spacing, width,
 * left and top margins, and two computed effective-layout enums) plus a child collection of
 * extended properties. A static constructor builds each property's metadata and editing descriptor
 * once for the type. Binary serialization, the undo-deserializer constructor and XML attribute
 * load/save all handle the same seven property fields in the same order, and the extended
 * properties travel separately as child objects. Constructors that take a parent fill the enum
 * defaults while holding the object's write lock. GridLayout does the layout work: it supplies
 * CSS, computes the effective values on invalidation, and is notified when the table moves or is
 * removed.
 */
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractReferenceTable : WebWidgets.AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget
        {
            /// <summary>
            /// Field-level getters, assigned once in the static constructor. They read the backing
            /// fields directly, unlike the descriptor delegates built later, so no public property
            /// accessor code runs through them.
            /// </summary>
            private static readonly System.Func<AbstractReferenceTable, string> _cellHeightGetter;
            private static readonly System.Func<AbstractReferenceTable, int?> _cellSpacingGetter;
            private static readonly System.Func<AbstractReferenceTable, string> _widthGetter;
            private static readonly System.Func<AbstractReferenceTable, string> _marginLeftGetter;
            private static readonly System.Func<AbstractReferenceTable, string> _marginTopGetter;
            private static readonly System.Func<AbstractReferenceTable, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthGetter;
            private static readonly System.Func<AbstractReferenceTable, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftGetter;
            private static readonly System.Func<AbstractReferenceTable, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesGetter;
            /// <summary>
            /// Matching field-level setters: each overwrites its backing field with no check or
            /// conversion of the value.
            /// </summary>
            private static readonly System.Action<AbstractReferenceTable, string> _cellHeightSetter;
            private static readonly System.Action<AbstractReferenceTable, int?> _cellSpacingSetter;
            private static readonly System.Action<AbstractReferenceTable, string> _widthSetter;
            private static readonly System.Action<AbstractReferenceTable, string> _marginLeftSetter;
            private static readonly System.Action<AbstractReferenceTable, string> _marginTopSetter;
            private static readonly System.Action<AbstractReferenceTable, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthSetter;
            private static readonly System.Action<AbstractReferenceTable, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftSetter;
            private static readonly System.Action<AbstractReferenceTable, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesSetter;
            /// <summary>
            /// Shared per-type metadata. The same instance is the key passed to ShouldSerialize,
            /// ShouldSave, the attribute getters, AddAttribute, OnPropertyUpdate and the wasSet
            /// callback below.
            /// </summary>
            public static readonly PropertyMetadata CellHeightPropertyMetadata;
            public static readonly PropertyMetadata CellSpacingPropertyMetadata;
            public static readonly PropertyMetadata WidthPropertyMetadata;
            public static readonly PropertyMetadata MarginLeftPropertyMetadata;
            public static readonly PropertyMetadata MarginTopPropertyMetadata;
            public static readonly PropertyMetadata EffectiveWidthPropertyMetadata;
            public static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata;
            /// <summary>
            /// Metadata for the extended-properties child collection.
            /// GetChildCollectionMetadataForKind returns it for the extended-property kind, and the
            /// binary and XML child save/load paths test it before touching the collection.
            /// </summary>
            public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata;
            /// <summary>
            /// Editing descriptors, one per property. Each pairs a PropertyDescriptorInfo with a
            /// lambda returning the property's metadata and with getter/setter delegates that go
            /// through the public properties.
            /// </summary>
            public static readonly PropertyDescriptors.NonGridSizePropertyDescriptor<AbstractReferenceTable> CellHeightPropertyDescriptor;
            public static readonly PropertyDescriptors.NullableIntegerPropertyDescriptor<AbstractReferenceTable> CellSpacingPropertyDescriptor;
            public static readonly PropertyDescriptors.WidthPropertyDescriptor<AbstractReferenceTable> WidthPropertyDescriptor;
            public static readonly PropertyDescriptors.HorizontalMarginPropertyDescriptor<AbstractReferenceTable> MarginLeftPropertyDescriptor;
            public static readonly PropertyDescriptors.VerticalMarginPropertyDescriptor<AbstractReferenceTable> MarginTopPropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<AbstractReferenceTable, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> EffectiveWidthPropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<AbstractReferenceTable, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor;
            /// <summary>
            /// Maps a child kind to its collection metadata. The kind is compared by reference with
            /// the singleton for ReferenceExtendedProperty kinds. Only that exact instance selects
            /// ExtendedPropertiesCollectionMetadata; any other object, including null, goes to the
            /// base implementation.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (((object)kind == (object)AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance))
                {
                    return ExtendedPropertiesCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
            /// <summary>
            /// Default for EffectiveWidth: the enum's default, whose underlying number is 0.
            /// InitializeDefaultValues reads it, and so does the default-value callback of
            /// EffectiveWidthPropertyDescriptor.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue
            {
                get
                {
                   return default(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType);
                }
            }
            /// <summary>
            /// Default for EffectiveMarginLeft: likewise the enum value with underlying number 0,
            /// used by InitializeDefaultValues and by its descriptor's default-value callback.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue
            {
                get
                {
                   return default(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType);
                }
            }
            /// <summary>
            /// Runs once per type, before first use, in this order: field accessors, property
            /// metadata, collection metadata, property-level delegates, then descriptors. Each
            /// descriptor's metadata lambda reads the static field at call time, so that field is
            /// assigned before any descriptor can be queried.
            /// </summary>
            static AbstractReferenceTable()
            {
                // None of these lambdas captures state; each touches only the instance passed in,
                // so a single delegate per property serves every table.
                _cellHeightGetter = ((WebWidgets.AbstractReferenceTable obj) => { return obj._cellHeight; }) ;
                _cellHeightSetter = ((WebWidgets.AbstractReferenceTable obj, string val) => { obj._cellHeight = val;}) ;
                _cellSpacingGetter = ((WebWidgets.AbstractReferenceTable obj) => { return obj._cellSpacing; }) ;
                _cellSpacingSetter = ((WebWidgets.AbstractReferenceTable obj, System.Nullable<int> val) => { obj._cellSpacing = val;}) ;
                _widthGetter = ((WebWidgets.AbstractReferenceTable obj) => { return obj._width; }) ;
                _widthSetter = ((WebWidgets.AbstractReferenceTable obj, string val) => { obj._width = val;}) ;
                _marginLeftGetter = ((WebWidgets.AbstractReferenceTable obj) => { return obj._marginLeft; }) ;
                _marginLeftSetter = ((WebWidgets.AbstractReferenceTable obj, string val) => { obj._marginLeft = val;}) ;
                _marginTopGetter = ((WebWidgets.AbstractReferenceTable obj) => { return obj._marginTop; }) ;
                _marginTopSetter = ((WebWidgets.AbstractReferenceTable obj, string val) => { obj._marginTop = val;}) ;
                _effectiveWidthGetter = ((WebWidgets.AbstractReferenceTable obj) => { return obj._effectiveWidth; }) ;
                _effectiveWidthSetter = ((WebWidgets.AbstractReferenceTable obj, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType val) => { obj._effectiveWidth = val;}) ;
                _effectiveMarginLeftGetter = ((WebWidgets.AbstractReferenceTable obj) => { return obj._effectiveMarginLeft; }) ;
                _effectiveMarginLeftSetter = ((WebWidgets.AbstractReferenceTable obj, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType val) => { obj._effectiveMarginLeft = val;}) ;
                // The five editable properties share one flag pattern: the name repeated as the
                // second argument, an empty string fourth, true fifth, every later flag false, and
                // null last.
                CellHeightPropertyMetadata = new PropertyMetadata("CellHeight", "CellHeight", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null) ;
                CellSpacingPropertyMetadata = new PropertyMetadata("CellSpacing", "CellSpacing", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null) ;
                WidthPropertyMetadata = new PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null) ;
                MarginLeftPropertyMetadata = new PropertyMetadata("MarginLeft", "MarginLeft", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null) ;
                MarginTopPropertyMetadata = new PropertyMetadata("MarginTop", "MarginTop", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null) ;
                // The two effective-layout properties differ from the five above: they pass null
                // as the second argument and true as the last boolean flag.
                EffectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null) ;
                EffectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null) ;
                _extendedPropertiesGetter = ((WebWidgets.AbstractReferenceTable obj) => { return obj._extendedProperties; }) ;
                _extendedPropertiesSetter = ((WebWidgets.AbstractReferenceTable obj, ISSSequence<ReferenceExtendedProperty> val) => { obj._extendedProperties = val;}) ;
                // The collection is keyed by CollectionIndex.ExtendedProperties, the same index
                // InnerLoadChildren passes to loader.LoadChildren. Its element kind is
                // ReferenceExtendedProperty.Kind.
                ExtendedPropertiesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false) ;
                // Unlike the field accessors, these locals go through the public properties, so an
                // edit made through a descriptor runs the property accessor's own code. They live
                // on only inside the descriptors built below.
                System.Func<WebWidgets.AbstractReferenceTable, string> CellHeightGetter= obj => obj.CellHeight;
                System.Action<WebWidgets.AbstractReferenceTable, string> CellHeightSetter= (obj, val) => obj.CellHeight = val;
                System.Func<WebWidgets.AbstractReferenceTable, System.Nullable<int>> CellSpacingGetter= obj => obj.CellSpacing;
                System.Action<WebWidgets.AbstractReferenceTable, System.Nullable<int>> CellSpacingSetter= (obj, val) => obj.CellSpacing = val;
                System.Func<WebWidgets.AbstractReferenceTable, string> WidthGetter= obj => obj.Width;
                System.Action<WebWidgets.AbstractReferenceTable, string> WidthSetter= (obj, val) => obj.Width = val;
                System.Func<WebWidgets.AbstractReferenceTable, string> MarginLeftGetter= obj => obj.MarginLeft;
                System.Action<WebWidgets.AbstractReferenceTable, string> MarginLeftSetter= (obj, val) => obj.MarginLeft = val;
                System.Func<WebWidgets.AbstractReferenceTable, string> MarginTopGetter= obj => obj.MarginTop;
                System.Action<WebWidgets.AbstractReferenceTable, string> MarginTopSetter= (obj, val) => obj.MarginTop = val;
                System.Func<WebWidgets.AbstractReferenceTable, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> EffectiveWidthGetter= obj => obj.EffectiveWidth;
                System.Action<WebWidgets.AbstractReferenceTable, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> EffectiveWidthSetter= (obj, val) => obj.EffectiveWidth = val;
                System.Func<WebWidgets.AbstractReferenceTable, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> EffectiveMarginLeftGetter= obj => obj.EffectiveMarginLeft;
                System.Action<WebWidgets.AbstractReferenceTable, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> EffectiveMarginLeftSetter= (obj, val) => obj.EffectiveMarginLeft = val;

                // Each info supplies the editor property type, the internal name and a display
                // label, for example "CellHeight" shown as "Cell Height". For the five editable
                // properties the default-value callback always returns null.
                ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo CellHeightInfo = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.NonGridSize, "CellHeight", "Cell Height", (string)null, (string)null, false, false, false, true, false, true, false, (System.Func<ServiceStudio.Model.Interfaces.IObject, object>)(obj => null), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null);
                CellHeightPropertyDescriptor= new ServiceStudio.Model.PropertyDescriptors.NonGridSizePropertyDescriptor<WebWidgets.AbstractReferenceTable>(CellHeightInfo, (WebWidgets.AbstractReferenceTable o) => CellHeightPropertyMetadata, CellHeightGetter, CellHeightSetter);
                
                // CellSpacing is typed Numeric and uses a nullable-integer descriptor, matching
                // its int? field and the GetNullableInteger call in LoadPropertyAttributes.
                ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo CellSpacingInfo = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Numeric, "CellSpacing", "Cell Spacing", (string)null, (string)null, false, false, false, true, false, true, false, (System.Func<ServiceStudio.Model.Interfaces.IObject, object>)(obj => null), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null);
                CellSpacingPropertyDescriptor= new ServiceStudio.Model.PropertyDescriptors.NullableIntegerPropertyDescriptor<WebWidgets.AbstractReferenceTable>(CellSpacingInfo, (WebWidgets.AbstractReferenceTable o) => CellSpacingPropertyMetadata, CellSpacingGetter, CellSpacingSetter);
                
                // Width uses the Width property type and descriptor; the margins below use the
                // horizontal and vertical margin variants, each typed as string.
                ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo WidthInfo = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Width, "Width", "Width", (string)null, (string)null, false, false, false, true, false, true, false, (System.Func<ServiceStudio.Model.Interfaces.IObject, object>)(obj => null), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null);
                WidthPropertyDescriptor= new ServiceStudio.Model.PropertyDescriptors.WidthPropertyDescriptor<WebWidgets.AbstractReferenceTable>(WidthInfo, (WebWidgets.AbstractReferenceTable o) => WidthPropertyMetadata, WidthGetter, WidthSetter);
                
                ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo MarginLeftInfo = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.HorizontalMargin, "MarginLeft", "Margin Left", (string)null, (string)null, false, false, false, true, false, true, false, (System.Func<ServiceStudio.Model.Interfaces.IObject, object>)(obj => null), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null);
                MarginLeftPropertyDescriptor= new ServiceStudio.Model.PropertyDescriptors.HorizontalMarginPropertyDescriptor<WebWidgets.AbstractReferenceTable>(MarginLeftInfo, (WebWidgets.AbstractReferenceTable o) => MarginLeftPropertyMetadata, MarginLeftGetter, MarginLeftSetter);
                
                ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo MarginTopInfo = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.VerticalMargin, "MarginTop", "Margin Top", (string)null, (string)null, false, false, false, true, false, true, false, (System.Func<ServiceStudio.Model.Interfaces.IObject, object>)(obj => null), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null);
                MarginTopPropertyDescriptor= new ServiceStudio.Model.PropertyDescriptors.VerticalMarginPropertyDescriptor<WebWidgets.AbstractReferenceTable>(MarginTopInfo, (WebWidgets.AbstractReferenceTable o) => MarginTopPropertyMetadata, MarginTopGetter, MarginTopSetter);
                
                // The effective-layout infos set all seven boolean flags false, unlike the
                // editable properties. Their default-value callback casts the object to
                // AbstractReferenceTable and boxes the matching DefaultValue, so passing an object
                // of another type makes that cast throw InvalidCastException.
                ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo EffectiveWidthInfo = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration, "EffectiveWidth", "EffectiveWidth", (string)null, (string)null, false, false, false, false, false, false, false, (System.Func<ServiceStudio.Model.Interfaces.IObject, object>)(obj => (object)((WebWidgets.AbstractReferenceTable)obj).EffectiveWidthDefaultValue), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null);
                EffectiveWidthPropertyDescriptor= new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<WebWidgets.AbstractReferenceTable, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(EffectiveWidthInfo, (WebWidgets.AbstractReferenceTable o) => EffectiveWidthPropertyMetadata, EffectiveWidthGetter, EffectiveWidthSetter);
                
                ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo EffectiveMarginLeftInfo = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration, "EffectiveMarginLeft", "EffectiveMarginLeft", (string)null, (string)null, false, false, false, false, false, false, false, (System.Func<ServiceStudio.Model.Interfaces.IObject, object>)(obj => (object)((WebWidgets.AbstractReferenceTable)obj).EffectiveMarginLeftDefaultValue), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null);
                EffectiveMarginLeftPropertyDescriptor= new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<WebWidgets.AbstractReferenceTable, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(EffectiveMarginLeftInfo, (WebWidgets.AbstractReferenceTable o) => EffectiveMarginLeftPropertyMetadata, EffectiveMarginLeftGetter, EffectiveMarginLeftSetter);
            }
            /// <summary>
            /// Replaces each effective-layout enum that is still at its type default with the
            /// matching DefaultValue property, assigning through the public property setter. Only
            /// the parent-taking constructors call it, and only inside the write lock.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (this.EffectiveWidth == default(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType))
                {
                    this.EffectiveWidth = this.EffectiveWidthDefaultValue;
                }
                if (this.EffectiveMarginLeft == default(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType))
                {
                    this.EffectiveMarginLeft = this.EffectiveMarginLeftDefaultValue;
                }
            }
            /// <summary>
            /// Each typed-parent constructor casts its parent to
            /// IParent&lt;AbstractReferenceTopLevelWidget&gt; and forwards to the common parent
            /// constructor. Every such parent therefore gets the same empty extended properties and
            /// default initialization.
            /// </summary>
            protected AbstractReferenceTable(ReferenceWebBlock parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }
            protected AbstractReferenceTable(WebWidgets.ReferenceCustomPlaceholderWidget parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }
            protected AbstractReferenceTable(WebWidgets.AbstractReferenceCell parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }
            protected AbstractReferenceTable(WebWidgets.AbstractReferenceContainer parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }
            protected AbstractReferenceTable(WebWidgets.ReferenceIfBranch parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }
            protected AbstractReferenceTable(WebWidgets.ReferenceListRecords parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }
            protected AbstractReferenceTable(WebWidgets.ReferenceLink parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }
            protected AbstractReferenceTable(WebWidgets.ReferenceEmailLink parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }
            protected AbstractReferenceTable(WebWidgets.ReferencePlaceholder parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }
            protected AbstractReferenceTable(WebWidgets.ReferencePlaceholderArgument parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }
            /// <summary>
            /// Common constructor for a new table under a parent. The extended properties start as
            /// an empty sequence rather than null, and the defaults are then set under the write
            /// lock.
            /// </summary>
            protected AbstractReferenceTable(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget> parent) : base(parent)
            {
                _extendedProperties = Collections . EmptySequence<ReferenceExtendedProperty>();
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                }
                finally
                {
                    // Releasing the lock in finally keeps a throwing InitializeDefaultValues from
                    // leaving the object write-locked.
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Key-only constructor: it sets the empty extended-properties sequence and nothing
            /// else. It takes no write lock and does not run InitializeDefaultValues, so the
            /// effective-layout enums keep their field defaults.
            /// </summary>
            protected AbstractReferenceTable(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
                _extendedProperties = Collections . EmptySequence<ReferenceExtendedProperty>();
            }
            /// <summary>
            /// Parent-and-key constructor: the same steps as the parent-only constructor, with the
            /// key also passed to the base.
            /// </summary>
            protected internal AbstractReferenceTable(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
            {
                _extendedProperties = Collections . EmptySequence<ReferenceExtendedProperty>();
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Rebuilds state from an undo stream after the base has read its own part. The empty
            /// sequence set first is overwritten by the reader below.
            /// </summary>
            protected AbstractReferenceTable(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                _extendedProperties = Collections . EmptySequence<ReferenceExtendedProperty>();
                // Fields are read in the order cell height, cell spacing, width, margin left,
                // margin top, effective width, effective margin left, extended properties. This is
                // the order Serialize writes them; reordering one side alone would put each later
                // value into the wrong field.
                reader . Read(out _cellHeight ); reader . Read(out _cellSpacing ); reader . Read(out _width ); reader . Read(out _marginLeft ); reader . Read(out _marginTop ); reader . Read(out _effectiveWidth ); reader . Read(out _effectiveMarginLeft ); reader . Read(out _extendedProperties ); if ((_extendedProperties == null))
                {
                    // A null sequence from the reader is swapped for an empty one, so this
                    // constructor never leaves the collection field null.
                    _extendedProperties = Collections . EmptySequence<ReferenceExtendedProperty>();
                }
            }
            /// <summary>
            /// Writes the base state first, then each property only when the writer's
            /// ShouldSerialize accepts its metadata. The order must stay in step with the
            /// undo-deserializer constructor.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(CellHeightPropertyMetadata))
                {
                    writer.Write(_cellHeight);
                }
                if (writer.ShouldSerialize(CellSpacingPropertyMetadata))
                {
                    writer.Write(_cellSpacing);
                }
                if (writer.ShouldSerialize(WidthPropertyMetadata))
                {
                    writer.Write(_width);
                }
                if (writer.ShouldSerialize(MarginLeftPropertyMetadata))
                {
                    writer.Write(_marginLeft);
                }
                if (writer.ShouldSerialize(MarginTopPropertyMetadata))
                {
                    writer.Write(_marginTop);
                }
                if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata))
                {
                    // The cast to System.Enum selects the enum overload of Write for the
                    // effective-width value; the same holds for the margin value below.
                    writer.Write((System.Enum)_effectiveWidth);
                }
                if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata))
                {
                    writer.Write((System.Enum)_effectiveMarginLeft);
                }
                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata))
                {
                    // The collection is written through the ExtendedProperties property, not the
                    // field.
                    writer.Write<ReferenceExtendedProperty>(ExtendedProperties);
                }
            }
            /// <summary>
            /// Reads the seven property values from XML attributes after the base attributes, with
            /// no ShouldLoad check. Each read uses the typed getter for the field's type: string,
            /// nullable integer or enum. Extended properties are child elements and are loaded in
            /// InnerLoadChildren instead.
            /// </summary>
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _cellHeight = loader.GetString(CellHeightPropertyMetadata);
                _cellSpacing = loader.GetNullableInteger(CellSpacingPropertyMetadata);
                _width = loader.GetString(WidthPropertyMetadata);
                _marginLeft = loader.GetString(MarginLeftPropertyMetadata);
                _marginTop = loader.GetString(MarginTopPropertyMetadata);
                _effectiveWidth = loader . GetEnum<BridaNia . Model . Implementation . Enumerations . EffectiveWidthType>(EffectiveWidthPropertyMetadata );
                _effectiveMarginLeft = loader . GetEnum<BridaNia . Model . Implementation . Enumerations . EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata );
            }
            /// <summary>
            /// Adds the seven properties as attributes after the base attributes. Each is added
            /// only when saver.ShouldSave accepts this object and that metadata; the enum values
            /// are cast to System.Enum as in Serialize.
            /// </summary>
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, CellHeightPropertyMetadata))
                {
                    saver.AddAttribute(CellHeightPropertyMetadata, _cellHeight);
                }
                if (saver.ShouldSave(this, CellSpacingPropertyMetadata))
                {
                    saver.AddAttribute(CellSpacingPropertyMetadata, _cellSpacing);
                }
                if (saver.ShouldSave(this, WidthPropertyMetadata))
                {
                    saver.AddAttribute(WidthPropertyMetadata, _width);
                }
                if (saver.ShouldSave(this, MarginLeftPropertyMetadata))
                {
                    saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft);
                }
                if (saver.ShouldSave(this, MarginTopPropertyMetadata))
                {
                    saver.AddAttribute(MarginTopPropertyMetadata, _marginTop);
                }
                if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata))
                {
                    saver.AddAttribute(EffectiveWidthPropertyMetadata, (System.Enum)_effectiveWidth);
                }
                if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata))
                {
                    saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, (System.Enum)_effectiveMarginLeft);
                }
            }
            /// <summary>
            /// Loads the base children first, then the extended properties when the loader accepts
            /// their metadata, addressing the collection by CollectionIndex.ExtendedProperties.
            /// </summary>
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties);
                }
            }
            /// <summary>
            /// Mirrors InnerLoadChildren on save: base children first, then the extended properties
            /// with their count, written only when ShouldSave accepts this object and the
            /// collection metadata.
            /// </summary>
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
                {
                    saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
                }
            }
            /// <summary>
            /// The HTML element for this widget is the fixed string "table", whatever its
            /// properties.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public string HtmlTag
            {
                [System.Diagnostics.DebuggerNonUserCode()]
                get
                {
                    return "table";
                }
            }
            /// <summary>
            /// Fills the dictionary with this widget's CSS. GridLayout adds its properties first;
            /// then CellSpacing, turned into a CSS value with unit "px", is parsed as
            /// border-spacing. Overrides can call this and add more.
            /// </summary>
            public virtual void GetCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
            {
                this.GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
                ServiceStudio.Model.HtmlModel.CssParser.ParseBorderSpacing(ServiceStudio.Model.WidgetExtensions.ToCssProperty(this.CellSpacing, "px"), dictionary);
            }
            public void InvalidateLayoutCacheProperties()
            {
                // Allowed only while OwnerESpace is upgrading or its MergeStep is non-zero;
                // otherwise it throws InvalidOperationException before changing anything. Example:
                // IsUpgrading false with MergeStep 0 throws, while IsUpgrading true proceeds
                // whatever MergeStep is.
                if (!this.OwnerESpace.IsUpgrading && ((int)this.OwnerESpace.MergeStep == 0))
                {
                    throw new System.InvalidOperationException();
                }
                // Width is recomputed and assigned before the margin, so if
                // ComputeEffectiveMarginLeft throws, EffectiveWidth has already changed. Both
                // values go through the public property setters.
                this.EffectiveWidth = this.GridLayout.ComputeEffectiveWidth();
                this.EffectiveMarginLeft = this.GridLayout.ComputeEffectiveMarginLeft();
            }
            /// <summary>
            /// Lets the base handle the move first, then passes both the old and the new index to
            /// GridLayout.
            /// </summary>
            protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
                this.GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }
            /// <summary>
            /// Same pattern for removal: the base runs first, then GridLayout gets the index the
            /// table had before it was removed.
            /// </summary>
            protected override void OnAfterRemovedFromParent(int oldIndexInParent)
            {
                base.OnAfterRemovedFromParent(oldIndexInParent);
                this.GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }
            /// <summary>
            /// Adds no inherited CSS at this level; the method is virtual so derived widgets can
            /// supply some.
            /// </summary>
            public virtual void GetInheritedCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
            {
            }
            /// <summary>
            /// After a merge, raises a property-update event for each of the seven properties that
            /// wasSet reports as set, after the base has raised its own. The extended-properties
            /// collection is not checked here. Events follow declaration order: if only Width and
            /// EffectiveMarginLeft were set, Width's update is raised first, then
            /// EffectiveMarginLeft's.
            /// </summary>
            protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(CellHeightPropertyMetadata))
                {
                    OnPropertyUpdate(CellHeightPropertyMetadata);
                }
                if (wasSet(CellSpacingPropertyMetadata))
                {
                    OnPropertyUpdate(CellSpacingPropertyMetadata);
                }
                if (wasSet(WidthPropertyMetadata))
                {
                    OnPropertyUpdate(WidthPropertyMetadata);
                }
                if (wasSet(MarginLeftPropertyMetadata))
                {
                    OnPropertyUpdate(MarginLeftPropertyMetadata);
                }
                if (wasSet(MarginTopPropertyMetadata))
                {
                    OnPropertyUpdate(MarginTopPropertyMetadata);
                }
                if (wasSet(EffectiveWidthPropertyMetadata))
                {
                    OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                }
                if (wasSet(EffectiveMarginLeftPropertyMetadata))
                {
                    OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                }
            }
        }
    }
}
