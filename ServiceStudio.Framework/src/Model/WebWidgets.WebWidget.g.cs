#pragma warning disable 1591

namespace ServiceStudio.Model {
    
    
    public static partial class WebWidgets {
        
        /// <summary>
        /// Reference ajax table Used in Service Studio only for preview
        /// </summary>
        public abstract partial class AbstractReferenceTable : ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget {
            private System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            
            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<ServiceStudio.Model.PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                ServiceStudio.Model.WebWidgets.AbstractReferenceTable thisToMerge = ((ServiceStudio.Model.WebWidgets.AbstractReferenceTable)(this.Match.ForeignObject));
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match, CellHeightPropertyMetadata)) {
                    skippedProperties.Add(CellHeightPropertyMetadata);
                }
                else {
                    this.SetCellHeight(thisToMerge.CellHeight, ServiceStudio.Model.SetReason.Merge);
                }
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match, CellSpacingPropertyMetadata)) {
                    skippedProperties.Add(CellSpacingPropertyMetadata);
                }
                else {
                    this.SetCellSpacing(thisToMerge.CellSpacing, ServiceStudio.Model.SetReason.Merge);
                }
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match, WidthPropertyMetadata)) {
                    skippedProperties.Add(WidthPropertyMetadata);
                }
                else {
                    this.SetWidth(thisToMerge.Width, ServiceStudio.Model.SetReason.Merge);
                }
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match, MarginLeftPropertyMetadata)) {
                    skippedProperties.Add(MarginLeftPropertyMetadata);
                }
                else {
                    this.SetMarginLeft(thisToMerge.MarginLeft, ServiceStudio.Model.SetReason.Merge);
                }
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match, MarginTopPropertyMetadata)) {
                    skippedProperties.Add(MarginTopPropertyMetadata);
                }
                else {
                    this.SetMarginTop(thisToMerge.MarginTop, ServiceStudio.Model.SetReason.Merge);
                }
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match, EffectiveWidthPropertyMetadata)) {
                    skippedProperties.Add(EffectiveWidthPropertyMetadata);
                }
                else {
                    this.SetEffectiveWidth(thisToMerge.EffectiveWidth, ServiceStudio.Model.SetReason.Merge);
                }
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match, EffectiveMarginLeftPropertyMetadata)) {
                    skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
                }
                else {
                    this.SetEffectiveMarginLeft(thisToMerge.EffectiveMarginLeft, ServiceStudio.Model.SetReason.Merge);
                }
            }
            
            protected override void InnerRefreshState(ServiceStudio.Model.RefreshReason reason, System.Func<ServiceStudio.Model.PropertyMetadata,bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if ((((((((wasSet(CellHeightPropertyMetadata) 
                            || wasSet(CellSpacingPropertyMetadata)) 
                            || wasSet(WidthPropertyMetadata)) 
                            || wasSet(MarginLeftPropertyMetadata)) 
                            || wasSet(MarginTopPropertyMetadata)) 
                            || wasSet(EffectiveWidthPropertyMetadata)) 
                            || wasSet(EffectiveMarginLeftPropertyMetadata)) 
                            == true)) {
                    this.IncreasePreviewGeneration(ServiceStudio.Model.ContentObjectChangeType.Self);
                    this.IncreaseReferersPreviewGeneration();
                }
            }
            
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if ((this.specificProperties == null)) {
                        this.specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>() {
                                WidthPropertyDescriptor,
                                MarginLeftPropertyDescriptor,
                                MarginTopPropertyDescriptor,
                                EffectiveWidthPropertyDescriptor,
                                EffectiveMarginLeftPropertyDescriptor,
                                new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties")};
                    }
                    return this.specificProperties;
                }
            }
            
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
                get {
                    lock (typeof(AbstractReferenceTable)) {
                        if ((inheritedProperties == null)) {
                            inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        }
                        if ((propertyCollection == null)) {
                            propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(this.SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            
            System.Collections.Generic.IEnumerable<ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractRow> ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable.Rows {
                get {
                    throw new System.InvalidOperationException("This method has to be explicitely overriden");
                }
            }
        }
        
        /// <summary>
        /// Reference table
        /// </summary>
        public abstract partial class AbstractReferenceTableRecordsCell : ServiceStudio.Model.WebWidgets.AbstractReferenceCellWithColumnSpan, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTableRecordsCell, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCellWithColumnSpan, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCell, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets {
        public abstract global::ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsCellKind AbstractReferenceTableRecordsCellKind { get; }
            private string _width;
            public static readonly PropertyMetadata WidthPropertyMetadata;
            public static readonly PropertyDescriptors.NonGridSizePropertyDescriptor<AbstractReferenceTableRecordsCell> WidthPropertyDescriptor;
            private System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get
                {
                    return this.TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }
            
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }
            
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }
            
            /// <summary>
            /// Indicates the kind of ServiceStudio.Model.WebWidgets.AbstractReferenceCellWithColumnSpan.
            /// </summary>
            public sealed override ServiceStudio.Model.WebWidgets.AbstractReferenceCellWithColumnSpanKind AbstractReferenceCellWithColumnSpanKind {
                get {
                    return this.AbstractReferenceTableRecordsCellKind;
                }
            }
            
            private static System.Func<AbstractReferenceTableRecordsCell, string> _widthGetter = obj => obj._width;
            
            private static System.Action<AbstractReferenceTableRecordsCell, string> _widthSetter = (obj, val) => obj._width = val;
            
            /// <summary>
            /// <para>Property that stores the size of a column within a table.</para>
            /// <para>This size can be a percentage, a value specified by the number of pixels, a command to fit the remaining width to its content or a command to divide the remaining width by the number of columns specified.</para>
            /// </summary>
            private void SetWidth(string value, SetReason reason) {
                string newValue = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if ((this._width != newValue)) {
                    this.EnterWriteLock();
                    try {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
                        this._width = newValue;
                        this.OnPropertyUpdate(WidthPropertyMetadata);
                    }
                    finally {
                        this.ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// <para>Property that stores the size of a column within a table.</para>
            /// <para>This size can be a percentage, a value specified by the number of pixels, a command to fit the remaining width to its content or a command to divide the remaining width by the number of columns specified.</para>
            /// </summary>
            public string Width {
                get {
                    return this._width;
                }
                set {
                    this.SetWidth(value, SetReason.PropertyChanged);
                }
            }
            
            /// <summary>
            /// <para>The list of all property descriptors.</para>
            /// </summary>
            public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties {
                get {
                    if ((this.properties == null)) {
                        this.properties = System.Linq.Enumerable.ToArray(BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
                                    WidthPropertyDescriptor}));
                    }
                    return this.properties;
                }
            }
            
            /// <summary>
            /// <para>Gets a property descriptor by name.</para>
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
                if ((name == WidthPropertyDescriptor.Name)) {
                    return WidthPropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }
            
            /// <summary>
            /// <para>Validates all the object's properties values.</para>
            /// </summary>
            protected override void ValidateProperties(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);
                WidthPropertyDescriptor.ValidateValue(this, addMessage);
            }
            
            static AbstractReferenceTableRecordsCell() {
                WidthPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                System.Func<AbstractReferenceTableRecordsCell, string> widthPropertyGetter = obj => obj.Width;
                System.Action<AbstractReferenceTableRecordsCell, string> widthPropertySetter = (obj, val) => obj.Width = val;
                WidthPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NonGridSizePropertyDescriptor<AbstractReferenceTableRecordsCell>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Size, "Width", "Width", ((string)(null)), ((string)(null)), false, false, false, true, false, true, false, obj => null, ((BridaNia.MetaModel.ModelFeatures.ModelFeature)(null))), o => WidthPropertyMetadata, widthPropertyGetter, widthPropertySetter);
            }
            
            protected AbstractReferenceTableRecordsCell(AbstractObject parent) : 
                    base(parent) {
                this.EnterWriteLock();
                try {
                }
                finally {
                    this.ExitWriteLock();
                }
            }
            
            protected AbstractReferenceTableRecordsCell(BridaNia.ObjectKeys.ObjectKey key) : 
                    base(key) {
            }
            
            protected internal AbstractReferenceTableRecordsCell(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key) : 
                    base(parent, key) {
                this.EnterWriteLock();
                try {
                }
                finally {
                    this.ExitWriteLock();
                }
            }
            
            protected AbstractReferenceTableRecordsCell(ServiceStudio.Undo.IUndoDeserializer reader) : 
                    base(reader) {
                ((ServiceStudio.Serialization.IBinaryDeserializer)(reader)).Read(out this._width);
            }
            
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(WidthPropertyMetadata)) {
                    writer.Write(this._width);
                }
            }
            
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                this._width = loader.GetString(WidthPropertyMetadata);
            }
            
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(((AbstractObject)(this)), ((BridaNia.MetaModel.IPropertyMetadata)(WidthPropertyMetadata)))) {
                    saver.AddAttribute(((BridaNia.MetaModel.IPropertyMetadata)(WidthPropertyMetadata)), this._width);
                }
            }
            
            protected override void CallEventsForMergedProperties(System.Func<ServiceStudio.Model.PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(WidthPropertyMetadata)) {
                    this.OnPropertyUpdate(WidthPropertyMetadata);
                }
            }
            
            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<ServiceStudio.Model.PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsCell thisToMerge = ((ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsCell)(this.Match.ForeignObject));
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match, WidthPropertyMetadata)) {
                    skippedProperties.Add(WidthPropertyMetadata);
                }
                else {
                    this.SetWidth(thisToMerge.Width, ServiceStudio.Model.SetReason.Merge);
                }
            }
            
            protected override void InnerRefreshState(ServiceStudio.Model.RefreshReason reason, System.Func<ServiceStudio.Model.PropertyMetadata,bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(WidthPropertyMetadata)) {
                    this.IncreasePreviewGeneration(ServiceStudio.Model.ContentObjectChangeType.Self);
                    this.IncreaseReferersPreviewGeneration();
                }
            }
            
            public override string GetWidth() {
                return this.Width;
            }
        }
        
        /// <summary>
        /// Reference cell Container that can use drap and drop to change position
        /// </summary>
        public abstract partial class AbstractReferenceTableRecordsRow : ServiceStudio.Model.WebWidgets.AbstractReferenceRow, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTableRecordsRow, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractRow, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget {
        public abstract global::ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsRowKind AbstractReferenceTableRecordsRowKind { get; }
            
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get
                {
                    return this.TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }
            
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }
            
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }
            
            /// <summary>
            /// Indicates the kind of ServiceStudio.Model.WebWidgets.AbstractReferenceRow.
            /// </summary>
            public sealed override ServiceStudio.Model.WebWidgets.AbstractReferenceRowKind AbstractReferenceRowKind {
                get {
                    return this.AbstractReferenceTableRecordsRowKind;
                }
            }
            
            static AbstractReferenceTableRecordsRow() {
            }
            
            protected AbstractReferenceTableRecordsRow(AbstractObject parent) : 
                    base(parent) {
                this.EnterWriteLock();
                try {
                }
                finally {
                    this.ExitWriteLock();
                }
            }
            
            protected AbstractReferenceTableRecordsRow(BridaNia.ObjectKeys.ObjectKey key) : 
                    base(key) {
            }
            
            protected internal AbstractReferenceTableRecordsRow(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key) : 
                    base(parent, key) {
                this.EnterWriteLock();
                try {
                }
                finally {
                    this.ExitWriteLock();
                }
            }
            
            protected AbstractReferenceTableRecordsRow(ServiceStudio.Undo.IUndoDeserializer reader) : 
                    base(reader) {
            }
        }
        
        /// <summary>
        /// Abstract reference server web widget that is a top-level one.
        /// </summary>
        public abstract partial class AbstractReferenceTopLevelWidget : global::ServiceStudio.Model.AbstractReferenceServerWebWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IReferableWidget, ServiceStudio.Model.Interfaces.IReferedByName {
        public abstract global::ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind { get; }
            
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get
                {
                    return this.TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }
            
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }
            
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }
            
            /// <summary>
            /// Indicates the kind of ServiceStudio.Model.WebWidgets.AbstractReferenceServerWebWidget.
            /// </summary>
            public sealed override global::ServiceStudio.Model.AbstractReferenceServerWebWidgetKind AbstractReferenceServerWebWidgetKind {
                get {
                    return this.AbstractReferenceTopLevelWidgetKind;
                }
            }
            
            /// <summary>
            /// <para>Gets the parent.</para>
            /// </summary>
            public new ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget> Parent {
                get {
                    return ((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)(this.GetParent()));
                }
            }
            
            /// <summary>
            /// <para>Safe cast of the parent.</para>
            /// </summary>
            public sealed override void Execute(ServiceStudio.Model.ParentDependentAction action) {
                action.Execute(this.Parent, this);
            }
            
            static AbstractReferenceTopLevelWidget() {
            }
            
            protected AbstractReferenceTopLevelWidget(ReferenceWebBlock parent) : 
                    this(((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)(parent))) {
            }
            
            protected AbstractReferenceTopLevelWidget(ServiceStudio.Model.WebWidgets.ReferenceCustomPlaceholderWidget parent) : 
                    this(((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)(parent))) {
            }
            
            protected AbstractReferenceTopLevelWidget(ServiceStudio.Model.WebWidgets.AbstractReferenceCell parent) : 
                    this(((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)(parent))) {
            }
            
            protected AbstractReferenceTopLevelWidget(ServiceStudio.Model.WebWidgets.AbstractReferenceContainer parent) : 
                    this(((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)(parent))) {
            }
            
            protected AbstractReferenceTopLevelWidget(ServiceStudio.Model.WebWidgets.ReferenceIfBranch parent) : 
                    this(((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)(parent))) {
            }
            
            protected AbstractReferenceTopLevelWidget(ServiceStudio.Model.WebWidgets.ReferenceListRecords parent) : 
                    this(((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)(parent))) {
            }
            
            protected AbstractReferenceTopLevelWidget(ServiceStudio.Model.WebWidgets.ReferenceLink parent) : 
                    this(((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)(parent))) {
            }
            
            protected AbstractReferenceTopLevelWidget(ServiceStudio.Model.WebWidgets.ReferenceEmailLink parent) : 
                    this(((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)(parent))) {
            }
            
            protected AbstractReferenceTopLevelWidget(ServiceStudio.Model.WebWidgets.ReferencePlaceholder parent) : 
                    this(((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)(parent))) {
            }
            
            protected AbstractReferenceTopLevelWidget(ServiceStudio.Model.WebWidgets.ReferencePlaceholderArgument parent) : 
                    this(((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)(parent))) {
            }
            
            protected AbstractReferenceTopLevelWidget(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget> parent) : 
                    base(((ServiceStudio.Model.Interfaces.IObject)(parent)).AsAbstractObject) {
                this.EnterWriteLock();
                try {
                }
                finally {
                    this.ExitWriteLock();
                }
            }
            
            protected AbstractReferenceTopLevelWidget(BridaNia.ObjectKeys.ObjectKey key) : 
                    base(key) {
            }
            
            protected internal AbstractReferenceTopLevelWidget(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key) : 
                    base(((ServiceStudio.Model.Interfaces.IObject)(parent)).AsAbstractObject, key) {
                this.EnterWriteLock();
                try {
                }
                finally {
                    this.ExitWriteLock();
                }
            }
            
            protected AbstractReferenceTopLevelWidget(ServiceStudio.Undo.IUndoDeserializer reader) : 
                    base(reader) {
            }
        }
        
        public abstract partial class AbstractReferenceTopLevelWidgetWithParentEditRecord : ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidgetWithVisibility, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget {
        public abstract global::ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordKind AbstractReferenceTopLevelWidgetWithParentEditRecordKind { get; }
            
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get
                {
                    return this.TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }
            
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }
            
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }
            
            /// <summary>
            /// Indicates the kind of ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget.
            /// </summary>
            public sealed override ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind {
                get {
                    return this.AbstractReferenceTopLevelWidgetWithParentEditRecordKind;
                }
            }
            
            /// <summary>
            /// <para>Property that stores CSS.</para>
            /// </summary>
            private void SetStyle(string value, SetReason reason) {
                string newValue = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if ((this._style != newValue)) {
                    this.EnterWriteLock();
                    try {
                        ServiceStudio.Undo.Operations.CreateChangeField<AbstractReferenceTopLevelWidgetWithParentEditRecord, string>(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                        this._style = newValue;
                        this.OnPropertyUpdate(StylePropertyMetadata);
                    }
                    finally {
                        this.ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// <para>Sets the visibility of an element.
            /// </para>
            /// <para>If { statement=true }, the element is shown. If { statement=false }, the element is hidden.
            /// </para>
            /// <para>If { RenderingMode = Server}, when element is hidden, it is not rendered and doesnt need to be loaded.
            /// </para>
            /// <para>If { RenderingMode = Client}, when element is hidden, the onReady JavaScript callback is executed.
            /// </para>
            /// </summary>
            private void SetVisible(ServiceStudio.Expressions.AbstractExpression value, SetReason reason) {
                if ((((object)(this._visible)) != ((object)(value)))) {
                    this.EnterWriteLock();
                    try {
                        ServiceStudio.Undo.Operations.CreateChangeField<AbstractReferenceTopLevelWidgetWithParentEditRecord, ServiceStudio.Expressions.AbstractExpression>(this, _visibleGetter, _visibleSetter, VisiblePropertyDescriptor.PropertyCSharpType);
                        this._visible = value;
                        if ((this.SkipPropertyUpdate(value) != true)) {
                            this.OnPropertyUpdate(VisiblePropertyMetadata);
                        }
                    }
                    finally {
                        this.ExitWriteLock();
                    }
                }
            }
        }
    }
}

#pragma warning restore 1591
