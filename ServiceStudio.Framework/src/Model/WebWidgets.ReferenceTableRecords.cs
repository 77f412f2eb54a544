/*
 * Models a widget that renders a table from a set of records. It holds a line-count expression, a
 * show-header flag, four style strings, a design mode, and one header-row and one data-row child.
 * A static constructor builds per-property accessor delegates, metadata and descriptors once, and
 * the serializers, loaders and property editors below key on them. Instances come from a parent
 * (under a write lock, applying the DesignMode default and then OnAfterInit), from a bare key, or
 * from an undo reader. State is written as binary in a fixed field order, or as XML where scalars
 * are attributes, rows are children, and LineCount goes either way as the XML serializer decides.
 */
#pragma warning restore 108, 109, 618, 649

namespace ServiceStudio.Model
{
#pragma warning disable 1591 // Disables missing documentation warnings.

public static partial class WebWidgets
{
        /// <summary>
    /// Widget used to produce a table from a set of records.
    /// </summary>   
    public sealed partial class ReferenceTableRecords : AbstractReferenceTable,
        ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecords,
        BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature
    {
        /// <summary>
        /// Getter delegates read the backing fields directly and bypass the public properties, so
        /// reading through them runs none of the property logic.
        /// </summary>
        private static readonly System.Func<ReferenceTableRecords, bool> _showHeaderGetter;
        private static readonly System.Func<ReferenceTableRecords, string> _styleGetter;
        private static readonly System.Func<ReferenceTableRecords, string> _headerStyleGetter;
        private static readonly System.Func<ReferenceTableRecords, string> _oddLineStyleGetter;
        private static readonly System.Func<ReferenceTableRecords, string> _evenLineStyleGetter;
        private static readonly System.Func<ReferenceTableRecords, BridaNia.Model.Implementation.Enumerations.DesignMode> _designModeGetter;
        private static readonly System.Func<ReferenceTableRecords, ReferenceTableRecordsHeaderRow> _headerRowGetter;
        private static readonly System.Func<ReferenceTableRecords, ReferenceTableRecordsDataRow> _dataRowGetter;
        private static readonly System.Func<ReferenceTableRecords, Expressions.AbstractExpression> _lineCountGetter;
        /// <summary>
        /// Setter delegates write the backing fields directly, so a value assigned through them
        /// raises no OnPropertyUpdate. Callers that need update events must use the properties
        /// instead.
        /// </summary>
        private static readonly System.Action<ReferenceTableRecords, bool> _showHeaderSetter;
        private static readonly System.Action<ReferenceTableRecords, string> _styleSetter;
        private static readonly System.Action<ReferenceTableRecords, string> _headerStyleSetter;
        private static readonly System.Action<ReferenceTableRecords, string> _oddLineStyleSetter;
        private static readonly System.Action<ReferenceTableRecords, string> _evenLineStyleSetter;
        private static readonly System.Action<ReferenceTableRecords, BridaNia.Model.Implementation.Enumerations.DesignMode> _designModeSetter;
        private static readonly System.Action<ReferenceTableRecords, ReferenceTableRecordsHeaderRow> _headerRowSetter;
        private static readonly System.Action<ReferenceTableRecords, ReferenceTableRecordsDataRow> _dataRowSetter;
        private static readonly System.Action<ReferenceTableRecords, Expressions.AbstractExpression> _lineCountSetter;
        /// <summary>
        /// Collection metadata for the two row children and for the line-count expression child.
        /// Serialize, SaveChildren, InnerLoadChildren and InnerOnAfterCollectionUpdate compare
        /// against these exact instances, and reference identity is what selects the matching
        /// branch.
        /// </summary>
        public static readonly CollectionMetadata HeaderRowCollectionMetadata;
        public static readonly CollectionMetadata DataRowCollectionMetadata;
        public static readonly CollectionMetadata LineCountCollectionMetadata;
        /// <summary>
        /// Descriptors expose each property to generic property handling by display name, type and
        /// default. The style, boolean and enum descriptors go through the public properties rather
        /// than the raw fields.
        /// </summary>
        public static readonly ExpressionPropertyDescriptor<ReferenceTableRecords> LineCountPropertyDescriptor;
        public static readonly PropertyDescriptors.BooleanPropertyDescriptor<ReferenceTableRecords> ShowHeaderPropertyDescriptor;
        public static readonly PropertyDescriptors.StylePropertyDescriptor<ReferenceTableRecords> StylePropertyDescriptor;
        public static readonly PropertyDescriptors.StylePropertyDescriptor<ReferenceTableRecords> HeaderStylePropertyDescriptor;
        public static readonly PropertyDescriptors.StylePropertyDescriptor<ReferenceTableRecords> OddLineStylePropertyDescriptor;
        public static readonly PropertyDescriptors.StylePropertyDescriptor<ReferenceTableRecords> EvenLineStylePropertyDescriptor;
        public static readonly PropertyDescriptors.EnumPropertyDescriptor<ReferenceTableRecords, BridaNia.Model.Implementation.Enumerations.DesignMode> DesignModePropertyDescriptor;
        /// <summary>
        /// Runs once per AppDomain, before any instance is built. Order matters:
        /// LineCountPropertyMetadata is passed by value at the LineCount descriptor, not only
        /// inside a lambda, so it must already be assigned when that line runs.
        /// </summary>
        static ReferenceTableRecords()
        {
            // Each getter and setter pair closes over nothing but its argument, so one static
            // delegate serves all instances.
            _showHeaderGetter = obj => obj._showHeader;
            _showHeaderSetter = (obj, val) => obj._showHeader = val;

 
            _styleGetter = obj => obj._style;
            _styleSetter = (obj, val) => obj._style = val;

 
            _headerStyleGetter = obj => obj._headerStyle;
            _headerStyleSetter = (obj, val) => obj._headerStyle = val;

 
            _oddLineStyleGetter = obj => obj._oddLineStyle;
            _oddLineStyleSetter = (obj, val) => obj._oddLineStyle = val;

 
            _evenLineStyleGetter = obj => obj._evenLineStyle;
            _evenLineStyleSetter = (obj, val) => obj._evenLineStyle = val;

 
            _designModeGetter = obj => obj._designMode;
            _designModeSetter = (obj, val) => obj._designMode = val;


            // Every property metadata takes its property name as the first argument through
            // nameof, so renaming a property keeps that argument in step.
            LineCountPropertyMetadata = new PropertyMetadata(nameof(LineCount), nameof(LineCount), false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            ShowHeaderPropertyMetadata = new PropertyMetadata(nameof(ShowHeader), nameof(ShowHeader), false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            StylePropertyMetadata = new PropertyMetadata(nameof(Style), nameof(Style), false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            HeaderStylePropertyMetadata = new PropertyMetadata(nameof(HeaderStyle), nameof(HeaderStyle), false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            OddLineStylePropertyMetadata = new PropertyMetadata(nameof(OddLineStyle), nameof(OddLineStyle), false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            EvenLineStylePropertyMetadata = new PropertyMetadata(nameof(EvenLineStyle), "EventLineStyle", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            DesignModePropertyMetadata = new PropertyMetadata(nameof(DesignMode), "", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
            // The row getters and setters are assigned after the property metadata. Nothing in
            // this constructor reads them, so their position does not matter.
            _headerRowGetter = obj => obj._headerRow;
            _headerRowSetter = (obj, val) => obj._headerRow = val;
            _dataRowGetter = obj => obj._dataRow;
            _dataRowSetter = (obj, val) => obj._dataRow = val;

            // The header-row and data-row metadata are built identically except for their
            // collection index and element kind type. Any flag change to one should be weighed
            // against the other, since callers treat them as a pair.
            HeaderRowCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.HeaderRow, null, false, false, true, true, false, false, false, null, "All", false, typeof(ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderRow.Kind), false, false, false, false, false, false, false, false, false, false);
            DataRowCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.DataRow, null, false, false, true, true, false, false, false, null, "All", false, typeof(ServiceStudio.Model.WebWidgets.ReferenceTableRecordsDataRow.Kind), false, false, false, false, false, false, false, false, false, false);
            _lineCountGetter = obj => obj._lineCount;
            _lineCountSetter = (obj, val) => obj._lineCount = val;
            // The line-count metadata is named after the LineCount property, passes null where the
            // row collections pass "All", and takes the expression kind as its element type. This
            // is what lets the expression be stored as a child element.
            LineCountCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.LineCount, nameof(LineCount), false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
            
            // Unlike the others, this descriptor is built with the LineCount collection index and
            // metadata. InnerLoadChildren and SaveChildren read CollectionIndex back from it to
            // route the expression child.
            LineCountPropertyDescriptor = new ExpressionPropertyDescriptor<ReferenceTableRecords>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.BlockExpression, nameof(LineCount), "Line Count", null, null, false, false, false, true, false, false, false, _ => null, null), _ => LineCountPropertyMetadata, obj => obj.LineCount, null, null, (BridaNia.Model.Implementation.CollectionIndex.LineCount), LineCountPropertyMetadata, false);
            
            // The default-value lambda returns false, so the editor treats an unset header flag as
            // false.
            ShowHeaderPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<ReferenceTableRecords>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, nameof(ShowHeader), "Show Header", null, null, false, false, false, true, false, false, false, _ => false, null), _ => ShowHeaderPropertyMetadata, obj => obj.ShowHeader, (obj, val) => obj.ShowHeader = val);

             
            // The style-type descriptors all report a default of null. The public properties do
            // the reading and writing.
            StylePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StylePropertyDescriptor<ReferenceTableRecords>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Style, nameof(Style), "Style Classes", null, null, false, false, false, true, false, true, false, _ => null, null), _ => StylePropertyMetadata, obj => obj.Style, (obj, val) => obj.Style = val);

 
            HeaderStylePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StylePropertyDescriptor<ReferenceTableRecords>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Style, nameof(HeaderStyle), "Header Style", null, null, false, false, false, true, false, true, false, _ => null, null), _ => HeaderStylePropertyMetadata, obj => obj.HeaderStyle, (obj, val) => obj.HeaderStyle = val);

 
            OddLineStylePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StylePropertyDescriptor<ReferenceTableRecords>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Style, nameof(OddLineStyle), "Odd Line Style", null, null, false, false, false, true, false, true, false, _ => null, null), _ => OddLineStylePropertyMetadata, obj => obj.OddLineStyle, (obj, val) => obj.OddLineStyle = val);

 
            EvenLineStylePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StylePropertyDescriptor<ReferenceTableRecords>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Style, nameof(EvenLineStyle), "Even Line Style", null, null, false, false, false, true, false, true, false, _ => null, null), _ => EvenLineStylePropertyMetadata, obj => obj.EvenLineStyle, (obj, val) => obj.EvenLineStyle = val);

            // The default comes from the instance's DesignModeDefaultValue rather than a constant.
            // The lambda casts its argument, so it must only be handed a ReferenceTableRecords.
            DesignModePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ReferenceTableRecords, BridaNia.Model.Implementation.Enumerations.DesignMode>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.EnumInt32, nameof(DesignMode), "Design Mode", null, null, false, false, false, false, false, false, false, obj => ((ReferenceTableRecords)obj).DesignModeDefaultValue, null), _ => DesignModePropertyMetadata, obj => obj.DesignMode, (obj, val) => obj.DesignMode = val);
        }
        
        /// <summary>
        /// Gives DesignMode its default only when nothing has set it yet. It is called from the
        /// parent-based constructors, so those start with that default.
        /// </summary>
        private void InitializeDefaultValues()
        {
            // The test is against the enum's zero value, so a DesignMode that was deliberately set
            // to that value is treated as unset and replaced.
            if (DesignMode == default(BridaNia.Model.Implementation.Enumerations.DesignMode))
            {
                DesignMode = DesignModeDefaultValue;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceTableRecords"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public ReferenceTableRecords(ReferenceWebBlock parent)
            : this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent)
            { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceTableRecords" /> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public ReferenceTableRecords(ReferenceCustomPlaceholderWidget parent)
            : this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent)
            { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceTableRecords" /> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public ReferenceTableRecords(AbstractReferenceCell parent)
            : this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent)
            { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceTableRecords" /> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public ReferenceTableRecords(AbstractReferenceContainer parent)
            : this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent)
            { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceTableRecords" /> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public ReferenceTableRecords(ReferenceIfBranch parent)
            : this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent)
            { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceTableRecords" /> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public ReferenceTableRecords(ReferenceListRecords parent)
            : this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent)
            { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceTableRecords" /> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public ReferenceTableRecords(ReferenceLink parent)
            : this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent)
            { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceTableRecords" /> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public ReferenceTableRecords(ReferenceEmailLink parent)
            : this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent)
            { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceTableRecords" /> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public ReferenceTableRecords(ReferencePlaceholder parent)
            : this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent)
            { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceTableRecords" /> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public ReferenceTableRecords(ReferencePlaceholderArgument parent)
            : this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent)
            { }


        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceTableRecords"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public ReferenceTableRecords(ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget> parent)
        : base(parent)
        {
            
            // The write lock covers default initialization and OnAfterInit together, so no reader
            // sees the widget before both have run.
            this.EnterWriteLock();
            try
            {
                // Defaults are applied before OnAfterInit, so any post-init logic already sees
                // DesignMode filled in.
                this.InitializeDefaultValues();
                
                this.OnAfterInit();
            }
            finally
            {
                // Releasing in finally keeps the lock from leaking if defaulting or OnAfterInit
                // throws.
                this.ExitWriteLock();
            }
        }

/// <summary>
        /// Initializes a new instance of the <see cref="ReferenceTableRecords"/> class.
        /// </summary>
        /// <param name="key">Key.</param>
        private ReferenceTableRecords(BridaNia.ObjectKeys.ObjectKey key)
        : base(key)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceTableRecords"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="key">Key.</param>
        [ModelAPIConstructor]
        internal ReferenceTableRecords(ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key)
        : base(parent, key)
        {
            
            // Same sequence as the public parent constructor. This key-taking overload is marked
            // as a model API constructor, so keys supplied by the model API get the same defaults
            // and post-init handling.
            this.EnterWriteLock();
            try
            {
                this.InitializeDefaultValues();
                
                this.OnAfterInit();
            }
            finally
            {
                this.ExitWriteLock();
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceTableRecords"/> class.
        /// </summary>
        /// <param name="reader">The deserializer.</param>
        public ReferenceTableRecords(ServiceStudio.Undo.IUndoDeserializer reader)
        : base(reader)
        {
            
            // Fields are read in the exact order Serialize writes them: line count, show header,
            // the four styles, design mode, then header and data rows. Reordering either side
            // breaks the stream. Unlike the parent constructors, no defaults or OnAfterInit are
            // applied here, because every field comes from the reader.
            reader.Read(out _lineCount);
            reader.Read(out _showHeader);
            reader.Read(out _style);
            reader.Read(out _headerStyle);
            reader.Read(out _oddLineStyle);
            reader.Read(out _evenLineStyle);
            reader.Read(out _designMode);
            reader.Read(out _headerRow);
            reader.Read(out _dataRow);
        }

        /// <summary>
        /// Serializes the given writer object.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
        {
            // The base class writes first, so its data precedes this widget's fields in the
            // stream.
            base.Serialize(writer);
            // Each field is written only when the writer's ShouldSerialize accepts its metadata,
            // so the writer decides which properties the stream contains.
            if (writer.ShouldSerialize(LineCountPropertyMetadata)) { writer.Write(this._lineCount); }
        
            if (writer.ShouldSerialize(ShowHeaderPropertyMetadata)) { writer.Write(this._showHeader); }
        
            if (writer.ShouldSerialize(StylePropertyMetadata)) { writer.Write(this._style); }
        
            if (writer.ShouldSerialize(HeaderStylePropertyMetadata)) { writer.Write(this._headerStyle); }
        
            if (writer.ShouldSerialize(OddLineStylePropertyMetadata)) { writer.Write(this._oddLineStyle); }
        
            if (writer.ShouldSerialize(EvenLineStylePropertyMetadata)) { writer.Write(this._evenLineStyle); }
        
            if (writer.ShouldSerialize(DesignModePropertyMetadata)) { writer.Write(this._designMode); }
        
            // The rows are written through the HeaderRow and DataRow properties, not the raw
            // fields, and are gated by their collection metadata rather than property metadata.
            if (writer.ShouldSerialize(HeaderRowCollectionMetadata)) { writer.Write(this.HeaderRow); }
        
            if (writer.ShouldSerialize(DataRowCollectionMetadata)) { writer.Write(this.DataRow); }
        
        }


        /// <summary>
        /// Load the data from the serialized object ID.
        /// </summary>
        /// <param name="loader">Deserializer.</param>
       public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
        {
            // Base attributes load first. Each scalar is then assigned to its field directly, so
            // no property-update events fire during load.
            base.LoadPropertyAttributes(loader);
            
            this._showHeader = loader.GetBoolean(ShowHeaderPropertyMetadata);

            this._style = loader.GetString(StylePropertyMetadata);

            this._headerStyle = loader.GetString(HeaderStylePropertyMetadata);

            this._oddLineStyle = loader.GetString(OddLineStylePropertyMetadata);

            this._evenLineStyle = loader.GetString(EvenLineStylePropertyMetadata);

            this._designMode = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.DesignMode>(DesignModePropertyMetadata);
            // When the loader keeps expressions as child elements, LineCount is skipped here and
            // picked up in InnerLoadChildren. Otherwise it arrives as a string attribute.
            if (!loader.LoadExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata))
            {
            // The attribute text is turned into an expression through SetLineCount, deferred with
            // ExecuteDuringLoadOrImport rather than assigned to the field.
            ExecuteDuringLoadOrImport(() => SetLineCount(loader.GetString(LineCountPropertyMetadata)));
            }
        }

        /// <summary>
        /// Saves the data to the serialized object ID.
        /// </summary>
        /// <param name="saver">Serializer.</param>
        public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
        {
            // Mirrors LoadPropertyAttributes. Each scalar is written as an attribute only when the
            // saver's ShouldSave accepts it for this instance.
            base.SavePropertyAttributes(saver);
            
            if (saver.ShouldSave(this, ShowHeaderPropertyMetadata)) { saver.AddAttribute(ShowHeaderPropertyMetadata, this._showHeader); }

            if (saver.ShouldSave(this, StylePropertyMetadata)) { saver.AddAttribute(StylePropertyMetadata, this._style); }

            if (saver.ShouldSave(this, HeaderStylePropertyMetadata)) { saver.AddAttribute(HeaderStylePropertyMetadata, this._headerStyle); }

            if (saver.ShouldSave(this, OddLineStylePropertyMetadata)) { saver.AddAttribute(OddLineStylePropertyMetadata, this._oddLineStyle); }

            if (saver.ShouldSave(this, EvenLineStylePropertyMetadata)) { saver.AddAttribute(EvenLineStylePropertyMetadata, this._evenLineStyle); }

            if (saver.ShouldSave(this, DesignModePropertyMetadata)) { saver.AddAttribute(DesignModePropertyMetadata, this._designMode); }
            // LineCount is saved as an attribute only when the saver does not use element form,
            // which is the complement of the check in SaveChildren. A given saver therefore writes
            // the expression in exactly one place. Short-circuit evaluation skips ShouldSave when
            // element form is on.
            if (!saver.SaveExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata) && saver.ShouldSave(this, LineCountPropertyMetadata)) { saver.AddAttribute(LineCountPropertyMetadata, this._lineCount); }
        }

        /// <summary>
        /// Loads the children of this instance.
        /// </summary>
        /// <param name="loader">Serializer.</param>
                        protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
        {
            // Base children load first. The LineCount child, when present, is loaded before the
            // two row collections.
            base.InnerLoadChildren(loader); 
            // This is the same element-form test that LoadPropertyAttributes negates, so exactly
            // one of the two methods loads LineCount.
            if (loader.LoadExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata))
            {
                loader.LoadChildren(this, LineCountPropertyDescriptor.CollectionIndex);
            }
 
            // Each row collection loads only if the loader accepts its metadata, and a skipped
            // collection keeps whatever value it had.
            if (loader.ShouldLoad(HeaderRowCollectionMetadata)) { loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.HeaderRow);
}
            if (loader.ShouldLoad(DataRowCollectionMetadata)) { loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.DataRow);
}        }

        /// <summary>
        /// Saves the children of this instance.
        /// </summary>
        /// <param name="saver">Serializer.</param>
                public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
        {
            // The save order is base children, the LineCount child (in element form only), the
            // header row, then the data row.
            base.SaveChildren(saver);
            // Element form alone is not enough: ShouldSave must also accept LineCount, as in the
            // attribute path.
            if (saver.SaveExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata) && saver.ShouldSave(this, LineCountPropertyMetadata))
            {
                saver.SaveChild(LineCountPropertyMetadata, LineCountPropertyDescriptor.CollectionIndex, LineCount);
            }
        
            // Rows are saved with their collection metadata, so the XML child names come from that
            // metadata.
            if (saver.ShouldSave(this, HeaderRowCollectionMetadata)) { saver.SaveChild(this, HeaderRowCollectionMetadata, this.HeaderRow); }
            
            if (saver.ShouldSave(this, DataRowCollectionMetadata)) { saver.SaveChild(this, DataRowCollectionMetadata, this.DataRow); }
        }
        
        /// <summary>
        /// Double dispatch: visitor.Visit(this) selects the visitor's overload for this exact type.
        /// Sealing keeps subclasses from changing which overload is reached.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(WidgetVisitor visitor) { visitor.Visit(this); }
        
        /// <summary>
        /// The recursive-visitor hooks likewise dispatch on the concrete type, on enter and on
        /// exit.
        /// </summary>
        protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) { return visitor.OnEnter(this); }
        protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) { visitor.OnExit(this); }
        
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override string[] CssClasses
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                // The class list is derived from Style on every read, split on single spaces.
                // Nothing is cached, so a new Style is reflected at once.
                return BridaNia.RuntimeCommon.StringUtils.SafeSplit(this.Style, ' ');
            }
        }

        
        
        /// <summary>
        /// Called after any child collection changes. The base handling always runs first.
        /// </summary>
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);
            // Only header-row and data-row changes count as widget-collection updates. A change to
            // the LineCount expression collection raises no OnWidgetCollectionUpdated.
            if (collection == HeaderRowCollectionMetadata || collection == DataRowCollectionMetadata) { this.OnWidgetCollectionUpdated(reason); }
        }

            /// <summary>
            /// After a merge, raises an update for each of this widget's seven scalar properties
            /// that the wasSet callback reports as set, after the base class has raised its own.
            /// </summary>
            protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            
            // The events fire in a fixed order, LineCount first and DesignMode last. The header
            // and data rows are not covered here, since their changes go through
            // InnerOnAfterCollectionUpdate.
            if (wasSet(LineCountPropertyMetadata)) { this.OnPropertyUpdate(LineCountPropertyMetadata); }
            
            if (wasSet(ShowHeaderPropertyMetadata)) { this.OnPropertyUpdate(ShowHeaderPropertyMetadata); }
             
            if (wasSet(StylePropertyMetadata)) { this.OnPropertyUpdate(StylePropertyMetadata); }
 
            if (wasSet(HeaderStylePropertyMetadata)) { this.OnPropertyUpdate(HeaderStylePropertyMetadata); }
 
            if (wasSet(OddLineStylePropertyMetadata)) { this.OnPropertyUpdate(OddLineStylePropertyMetadata); }
 
            if (wasSet(EvenLineStylePropertyMetadata)) { this.OnPropertyUpdate(EvenLineStylePropertyMetadata); }
 
            if (wasSet(DesignModePropertyMetadata)) { this.OnPropertyUpdate(DesignModePropertyMetadata); }
        }


    }
}
#pragma warning restore 108, 109, 618, 649
}
