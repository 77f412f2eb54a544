/*
 * Defines the TableRecords widget's construction, persistence, reference upkeep, visitor dispatch
 * and merge. It persists in three ways. Serialize and the reader constructor form a binary pair
 * that must keep one field order. LoadPropertyAttributes and SavePropertyAttributes handle XML
 * attributes, and InnerLoadChildren and SaveChildren handle XML child elements. The four
 * expressions (SourceRecordList, EmptyMessage, LineCount, StartIndex) go either to an attribute or
 * to a child element, chosen by the same AsElement test on both load and save. Merging copies
 * regular properties first, then expressions, and collects skipped properties.
 * CallEventsForMergedProperties then raises update events for what was set.
 */
using System.Collections.Generic;
using WebWidgets = ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class TableRecords : WebWidgets.AbstractTable, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.ITableRecordsWidget, BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature, ServiceStudio.Model.Interfaces.IRecordListCompositeWidget, ServiceStudio.Model.Interfaces.ICompositeWidget, ServiceStudio.Model.Interfaces.IWidgetWithDataSource, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.UI.IWidgetWithDataSource, ServiceStudio.PluginAPI.Model.UI.IWidgetWithIterator, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidgetWithDesignMode, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecords, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithTypeDependentOnRecordDefinition, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor {

            // Typed-parent overload. This one and the five that follow cast their parent to
            // IParent<AbstractTopLevelWidget> and forward to the general constructor, so they
            // share its naming, defaults and OnAfterInit step.
            public TableRecords(WebWidgets.IfBranch parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) {
            }

            public TableRecords(WebWidgets.ListRecords parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) {
            }

            public TableRecords(WebWidgets.Link parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) {
            }

            public TableRecords(WebWidgets.EmailLink parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) {
            }

            public TableRecords(WebWidgets.Placeholder parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) {
            }

            public TableRecords(WebWidgets.PlaceholderArgument parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) {
            }

            // General constructor. The flag is raised before the write lock is taken. The name,
            // default values and OnAfterInit run in that order while the lock is held, and the
            // finally block releases the lock even if one of them throws.
            public TableRecords(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget> parent, string name) : base(parent) {
                initializing = true;
                EnterWriteLock();
                try {
                    SetName(name);
                    // Defaults are applied after SetName, so they cannot depend on the name still
                    // being unset; OnAfterInit then runs on a fully defaulted widget.
                    InitializeDefaultValues();
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }

            // Key-only constructor. It raises the flag but takes no lock and calls none of
            // SetName, InitializeDefaultValues or OnAfterInit, so every field keeps its CLR
            // default until other code assigns it.
            private TableRecords(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
                initializing = true;
            }

            // Same sequence as the general constructor, but it hands an explicit object key to the
            // base along with the parent, instead of letting the base pick one.
            [ModelAPIConstructor]
            internal TableRecords(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key) {
                initializing = true;
                EnterWriteLock();
                try {
                    SetName(name);
                    InitializeDefaultValues();
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }

            // Rebuilds the widget from a binary stream. Fields are read in exactly the order
            // Serialize writes them: name, the four values interleaved with Type and MasterEntity,
            // the flags and styles, design mode, then header row and data row. Moving or inserting
            // a field on one side only would shift every later read.
            public TableRecords(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
                initializing = true;
                // The reader must also implement IBinaryDeserializer, or this cast throws
                // InvalidCastException before any field is read.
                var deserializer = (ServiceStudio.Serialization.IBinaryDeserializer)reader;
                deserializer.Read(out _name);
                deserializer.Read<ServiceStudio.Expressions.AbstractExpression>(out _sourceRecordList);
                deserializer.Read<ListType>(out _type);
                // The two references, Type and MasterEntity, are read with typed Read<T> calls,
                // like the expressions, so each comes back already cast to its field type.
                deserializer.Read<AbstractEntity>(out _masterEntity);
                deserializer.Read<ServiceStudio.Expressions.AbstractExpression>(out _emptyMessage);
                deserializer.Read<ServiceStudio.Expressions.AbstractExpression>(out _lineCount);
                deserializer.Read<ServiceStudio.Expressions.AbstractExpression>(out _startIndex);
                deserializer.Read(out _showHeader);
                deserializer.Read(out _style);
                deserializer.Read(out _headerStyle);
                deserializer.Read(out _oddLineStyle);
                deserializer.Read(out _evenLineStyle);
                // The enum is read through the generic overload, matching the boxed System.Enum
                // write in Serialize.
                deserializer.Read<BridaNia.Model.Implementation.Enumerations.DesignMode>(out _designMode);
                deserializer.Read<WebWidgets.TableRecordsHeaderRow>(out _headerRow);
                deserializer.Read<WebWidgets.TableRecordsDataRow>(out _dataRow);
            }

            // Writes the base state first, then each field of this class guarded by its own
            // metadata check. A field the writer declines is simply absent from the stream.
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata)) {
                    writer.Write(_name);
                }
                if (writer.ShouldSerialize(SourceRecordListPropertyMetadata)) {
                    // The cast to ISSSerializable selects the object-writing overload for
                    // expressions and references rather than any other Write overload.
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)_sourceRecordList);
                }
                if (writer.ShouldSerialize(TypePropertyMetadata)) {
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)_type);
                }
                if (writer.ShouldSerialize(MasterEntityPropertyMetadata)) {
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)_masterEntity);
                }
                if (writer.ShouldSerialize(EmptyMessagePropertyMetadata)) {
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)_emptyMessage);
                }
                if (writer.ShouldSerialize(LineCountPropertyMetadata)) {
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)_lineCount);
                }
                if (writer.ShouldSerialize(StartIndexPropertyMetadata)) {
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)_startIndex);
                }
                if (writer.ShouldSerialize(ShowHeaderPropertyMetadata)) {
                    writer.Write(_showHeader);
                }
                if (writer.ShouldSerialize(StylePropertyMetadata)) {
                    writer.Write(_style);
                }
                if (writer.ShouldSerialize(HeaderStylePropertyMetadata)) {
                    writer.Write(_headerStyle);
                }
                if (writer.ShouldSerialize(OddLineStylePropertyMetadata)) {
                    writer.Write(_oddLineStyle);
                }
                if (writer.ShouldSerialize(EvenLineStylePropertyMetadata)) {
                    writer.Write(_evenLineStyle);
                }
                if (writer.ShouldSerialize(DesignModePropertyMetadata)) {
                    // Boxing the enum as System.Enum routes it to the enum overload of Write,
                    // which the generic enum read in the reader constructor pairs with.
                    writer.Write((System.Enum)_designMode);
                }
                if (writer.ShouldSerialize(HeaderRowCollectionMetadata)) {
                    // The header and data rows are written through their properties, HeaderRow and
                    // DataRow, not through the backing fields that the reader constructor fills.
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)HeaderRow);
                }
                if (writer.ShouldSerialize(DataRowCollectionMetadata)) {
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)DataRow);
                }
            }

            // Reads plain values straight from attributes and resolves Type and MasterEntity with
            // this widget passed as the referrer. For an expression,
            // LoadExpressionOrSQLExpressionAsElement returning true means InnerLoadChildren will
            // load it as a child element. Returning false means it is read here from its attribute
            // string.
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                // References are loaded through LoadReference rather than read as strings, so the
                // loader is handed both the owning widget and the property being resolved.
                _type = loader.LoadReference<ListType>(this, TypePropertyMetadata);
                _masterEntity = loader.LoadReference<AbstractEntity>(this, MasterEntityPropertyMetadata);
                _showHeader = loader.GetBoolean(ShowHeaderPropertyMetadata);
                _style = loader.GetString(StylePropertyMetadata);
                _headerStyle = loader.GetString(HeaderStylePropertyMetadata);
                _oddLineStyle = loader.GetString(OddLineStylePropertyMetadata);
                _evenLineStyle = loader.GetString(EvenLineStylePropertyMetadata);
                _designMode = ((ServiceStudio.Serialization.IObjectSimpleAttributeReader)loader).GetEnum<BridaNia.Model.Implementation.Enumerations.DesignMode>(DesignModePropertyMetadata);
                // The attribute-form expression is not parsed on the spot. Its setter is queued
                // through ExecuteDuringLoadOrImport, and the string read happens inside the lambda
                // when that queued call runs.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => SetSourceRecordList(loader.GetString(SourceRecordListPropertyMetadata)));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(EmptyMessagePropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => SetEmptyMessage(loader.GetString(EmptyMessagePropertyMetadata)));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata)) {
                    // LineCount and StartIndex follow the same attribute-or-element rule as the
                    // two expressions above.
                    ExecuteDuringLoadOrImport(() => SetLineCount(loader.GetString(LineCountPropertyMetadata)));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => SetStartIndex(loader.GetString(StartIndexPropertyMetadata)));
                }
            }

            // Writes each simple property and reference as an attribute only when ShouldSave
            // approves it for this widget. The base attributes are always written first.
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)NamePropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)NamePropertyMetadata, _name);
                }
                if (saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)TypePropertyMetadata)) {
                    // References go through SaveReference with this widget as owner and a null
                    // third argument, mirroring LoadReference on the load side.
                    saver.SaveReference(this, TypePropertyMetadata, null, _type);
                }
                if (saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)MasterEntityPropertyMetadata)) {
                    saver.SaveReference(this, MasterEntityPropertyMetadata, null, _masterEntity);
                }
                if (saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)ShowHeaderPropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)ShowHeaderPropertyMetadata, _showHeader);
                }
                if (saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)StylePropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)StylePropertyMetadata, _style);
                }
                if (saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)HeaderStylePropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)HeaderStylePropertyMetadata, _headerStyle);
                }
                if (saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)OddLineStylePropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)OddLineStylePropertyMetadata, _oddLineStyle);
                }
                if (saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)EvenLineStylePropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)EvenLineStylePropertyMetadata, _evenLineStyle);
                }
                if (saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)DesignModePropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)DesignModePropertyMetadata, (System.Enum)_designMode);
                }
                // An expression becomes an attribute only when it is not saved as an element and
                // ShouldSave agrees. SaveChildren uses the same AsElement test in the opposite
                // sense, so each expression is written in at most one of the two places.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata) && saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)SourceRecordListPropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)SourceRecordListPropertyMetadata, _sourceRecordList);
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(EmptyMessagePropertyMetadata) && saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)EmptyMessagePropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)EmptyMessagePropertyMetadata, _emptyMessage);
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata) && saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)LineCountPropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)LineCountPropertyMetadata, _lineCount);
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata) && saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)StartIndexPropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)StartIndexPropertyMetadata, _startIndex);
                }
            }

            // Element-form loading, the counterpart of LoadPropertyAttributes. An expression is
            // loaded here only when the AsElement test is true, into the collection index taken
            // from its property descriptor. The header and data rows use fixed collection indices
            // and their own ShouldLoad checks.
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata)) {
                    loader.LoadChildren(this, SourceRecordListPropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement(EmptyMessagePropertyMetadata)) {
                    loader.LoadChildren(this, EmptyMessagePropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata)) {
                    loader.LoadChildren(this, LineCountPropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata)) {
                    loader.LoadChildren(this, StartIndexPropertyDescriptor.CollectionIndex);
                }
                // Header row comes before data row, matching the order SaveChildren writes them
                // in.
                if (loader.ShouldLoad(HeaderRowCollectionMetadata)) {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.HeaderRow);
                }
                if (loader.ShouldLoad(DataRowCollectionMetadata)) {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.DataRow);
                }
            }

            // Element-form saving, the counterpart of InnerLoadChildren. An expression is written
            // as a child only when AsElement is true and ShouldSave approves. The rows are saved
            // with their collection metadata.
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata) && saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)SourceRecordListPropertyMetadata)) {
                    // The child is saved under the descriptor's collection index, the same index
                    // InnerLoadChildren passes to LoadChildren for this property.
                    saver.SaveChild((BridaNia.MetaModel.IPropertyMetadata)SourceRecordListPropertyMetadata, SourceRecordListPropertyDescriptor.CollectionIndex, SourceRecordList);
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement(EmptyMessagePropertyMetadata) && saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)EmptyMessagePropertyMetadata)) {
                    saver.SaveChild((BridaNia.MetaModel.IPropertyMetadata)EmptyMessagePropertyMetadata, EmptyMessagePropertyDescriptor.CollectionIndex, EmptyMessage);
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata) && saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)LineCountPropertyMetadata)) {
                    saver.SaveChild((BridaNia.MetaModel.IPropertyMetadata)LineCountPropertyMetadata, LineCountPropertyDescriptor.CollectionIndex, LineCount);
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata) && saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)StartIndexPropertyMetadata)) {
                    saver.SaveChild((BridaNia.MetaModel.IPropertyMetadata)StartIndexPropertyMetadata, StartIndexPropertyDescriptor.CollectionIndex, StartIndex);
                }
                // Rows are saved through the overload that takes the owner and collection
                // metadata, not a property metadata and index.
                if (saver.ShouldSave(this, HeaderRowCollectionMetadata)) {
                    saver.SaveChild(this, HeaderRowCollectionMetadata, HeaderRow);
                }
                if (saver.ShouldSave(this, DataRowCollectionMetadata)) {
                    saver.SaveChild(this, DataRowCollectionMetadata, DataRow);
                }
            }

            // Repoints Type or MasterEntity when the object it refers to is replaced. The new
            // object is converted with as, so if it is not of the field's type the reference
            // becomes null. The change goes through the setter with SetReason.ReferenceReplaced.
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
                base.ReplaceReferences(previousObject, newObject);
                // The null check matters. With _type null and previousObject null, ReferenceEquals
                // alone would be true and SetType would run needlessly.
                if (_type != null && ReferenceEquals(previousObject, _type)) {
                    ListType newType = newObject as ListType;
                    SetType(newType, SetReason.ReferenceReplaced);
                }
                if (_masterEntity != null && ReferenceEquals(previousObject, _masterEntity)) {
                    AbstractEntity newMasterEntity = newObject as AbstractEntity;
                    SetMasterEntity(newMasterEntity, SetReason.ReferenceReplaced);
                }
            }

            // Drops references to an object being removed. It assigns the fields directly and does
            // not go through SetType or SetMasterEntity with a reason, as ReplaceReferences does.
            public override void CleanupReferences(AbstractObject previousObject) {
                base.CleanupReferences(previousObject);
                // Asserts that the owning eSpace is not tracking changes while these direct field
                // writes happen.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
                if (_type != null && ReferenceEquals(previousObject, _type)) {
                    _type = null;
                }
                if (_masterEntity != null && ReferenceEquals(previousObject, _masterEntity)) {
                    _masterEntity = null;
                }
            }

            // Lazily yields the base's references first, then Type, then MasterEntity, skipping
            // whichever is null. An empty table yields only what the base yields.
            public override IEnumerable<AbstractObject> ReferedObjects {
                get {
                    foreach (AbstractObject referedObject in base.ReferedObjects) {
                        yield return referedObject;
                    }
                    if (_type != null) {
                        yield return _type;
                    }
                    if (_masterEntity != null) {
                        yield return _masterEntity;
                    }
                }
            }

            // Double dispatch: the cast to ITableRecords makes the compiler pick the visitor's
            // ITableRecords overload rather than a more general one.
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor) {
                visitor.Visit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecords)this);
            }

            // Same cast for recursive visitors. The VisitorResult returned by OnEnter is passed
            // back unchanged to the base traversal.
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
                return visitor.OnEnter((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecords)this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
                visitor.OnExit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecords)this);
            }

            // Derived on every read from Style: the string is split on the space character through
            // SafeSplit, so each class name set in Style becomes one array entry.
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override string[] CssClasses {
                [System.Diagnostics.DebuggerNonUserCode]
                get {
                    return BridaNia.RuntimeCommon.StringUtils.SafeSplit(Style, ' ');
                }
            }

            // Only changes to the header or data row collections are forwarded to
            // WidgetExtensions.OnWidgetCollectionUpdated. Any other collection is handled by the
            // base call alone.
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                if (ReferenceEquals(collection, HeaderRowCollectionMetadata) || ReferenceEquals(collection, DataRowCollectionMetadata)) {
                    WidgetExtensions.OnWidgetCollectionUpdated(this, reason);
                }
            }

            // Runs after merging. For each of this class's properties the wasSet predicate
            // reports, it raises OnPropertyUpdate, after the base has raised its own. Regular
            // properties and expressions are both listed; the row collections are not.
            protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata)) {
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                if (wasSet(SourceRecordListPropertyMetadata)) {
                    OnPropertyUpdate(SourceRecordListPropertyMetadata);
                }
                if (wasSet(TypePropertyMetadata)) {
                    OnPropertyUpdate(TypePropertyMetadata);
                }
                if (wasSet(MasterEntityPropertyMetadata)) {
                    OnPropertyUpdate(MasterEntityPropertyMetadata);
                }
                if (wasSet(EmptyMessagePropertyMetadata)) {
                    OnPropertyUpdate(EmptyMessagePropertyMetadata);
                }
                if (wasSet(LineCountPropertyMetadata)) {
                    OnPropertyUpdate(LineCountPropertyMetadata);
                }
                if (wasSet(StartIndexPropertyMetadata)) {
                    OnPropertyUpdate(StartIndexPropertyMetadata);
                }
                if (wasSet(ShowHeaderPropertyMetadata)) {
                    OnPropertyUpdate(ShowHeaderPropertyMetadata);
                }
                if (wasSet(StylePropertyMetadata)) {
                    OnPropertyUpdate(StylePropertyMetadata);
                }
                if (wasSet(HeaderStylePropertyMetadata)) {
                    OnPropertyUpdate(HeaderStylePropertyMetadata);
                }
                if (wasSet(OddLineStylePropertyMetadata)) {
                    OnPropertyUpdate(OddLineStylePropertyMetadata);
                }
                if (wasSet(EvenLineStylePropertyMetadata)) {
                    OnPropertyUpdate(EvenLineStylePropertyMetadata);
                }
                if (wasSet(DesignModePropertyMetadata)) {
                    OnPropertyUpdate(DesignModePropertyMetadata);
                }
            }

            // Copies regular properties from the matched foreign object. Match.ForeignObject is
            // cast to TableRecords, so it must be of this type. For each property, SkipProperty
            // decides whether to keep the local value and record it in skippedProperties, or to
            // set it from the foreign object with SetReason.Merge.
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                WebWidgets.TableRecords foreign = (WebWidgets.TableRecords)Match.ForeignObject;
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, NamePropertyMetadata)) {
                    skippedProperties.Add(NamePropertyMetadata);
                } else {
                    SetName(foreign.Name, SetReason.Merge);
                }
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, TypePropertyMetadata)) {
                    skippedProperties.Add(TypePropertyMetadata);
                } else {
                    // A reference cannot be copied as is, because it points into the foreign tree.
                    // MatchTree.ForeignToLocal maps it to the local counterpart. For example, if
                    // the foreign Type is list type X whose local match is Y, Type becomes Y, and
                    // if Y is a zombie, Type becomes null instead.
                    ListType foreignType = foreign.Type;
                    // A null foreign reference skips the lookup and sets the local reference to
                    // null.
                    ListType localType = foreignType == null ? null : (ListType)MatchTree.ForeignToLocal(foreignType);
                    if (localType != null && localType.IsZombie) {
                        localType = null;
                    }
                    SetType(localType, SetReason.Merge);
                }
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, MasterEntityPropertyMetadata)) {
                    skippedProperties.Add(MasterEntityPropertyMetadata);
                } else {
                    // MasterEntity is mapped with the same foreign-to-local lookup and zombie
                    // check as Type.
                    AbstractEntity foreignMasterEntity = foreign.MasterEntity;
                    AbstractEntity localMasterEntity = foreignMasterEntity == null ? null : (AbstractEntity)MatchTree.ForeignToLocal(foreignMasterEntity);
                    if (localMasterEntity != null && localMasterEntity.IsZombie) {
                        localMasterEntity = null;
                    }
                    SetMasterEntity(localMasterEntity, SetReason.Merge);
                }
                // Flags and style strings have no references, so the foreign values are set
                // directly.
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, ShowHeaderPropertyMetadata)) {
                    skippedProperties.Add(ShowHeaderPropertyMetadata);
                } else {
                    SetShowHeader(foreign.ShowHeader, SetReason.Merge);
                }
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, StylePropertyMetadata)) {
                    skippedProperties.Add(StylePropertyMetadata);
                } else {
                    SetStyle(foreign.Style, SetReason.Merge);
                }
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, HeaderStylePropertyMetadata)) {
                    skippedProperties.Add(HeaderStylePropertyMetadata);
                } else {
                    SetHeaderStyle(foreign.HeaderStyle, SetReason.Merge);
                }
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, OddLineStylePropertyMetadata)) {
                    skippedProperties.Add(OddLineStylePropertyMetadata);
                } else {
                    SetOddLineStyle(foreign.OddLineStyle, SetReason.Merge);
                }
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, EvenLineStylePropertyMetadata)) {
                    skippedProperties.Add(EvenLineStylePropertyMetadata);
                } else {
                    SetEvenLineStyle(foreign.EvenLineStyle, SetReason.Merge);
                }
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, DesignModePropertyMetadata)) {
                    skippedProperties.Add(DesignModePropertyMetadata);
                } else {
                    // Design mode is the last regular property; expressions are merged afterwards
                    // in MergeExpressionsAndSQLExpressions.
                    SetDesignMode(foreign.DesignMode, SetReason.Merge);
                }
            }

            // Second merge phase, for the four expressions. SkipProperty also receives the foreign
            // expression here. When a property is not skipped, SetExpression copies the foreign
            // expression and maps any objects it refers to into the local tree through
            // ForeignToLocal.
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                WebWidgets.TableRecords foreign = (WebWidgets.TableRecords)Match.ForeignObject;
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, SourceRecordListPropertyMetadata, foreign?.SourceRecordList)) {
                    skippedProperties.Add(SourceRecordListPropertyMetadata);
                } else {
                    // Builds the local copy of the foreign SourceRecordList, translating each
                    // referenced object through the match tree.
                    ServiceStudio.Expressions.AbstractExpression.SetExpression(this, SourceRecordListPropertyDescriptor, foreign.SourceRecordList, obj => MatchTree.ForeignToLocal(obj));
                    // After copying, the local expression takes over the foreign expression's
                    // Match, and that Match's LocalObject is pointed back at the local copy. This
                    // keeps the match tree linked to the new object rather than to one that was
                    // replaced.
                    if (foreign.SourceRecordList != null) {
                        SourceRecordList.Match = foreign.SourceRecordList.Match;
                        SourceRecordList.Match.LocalObject = SourceRecordList;
                    }
                }
                // EmptyMessage follows the same copy-then-relink steps as SourceRecordList.
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, EmptyMessagePropertyMetadata, foreign?.EmptyMessage)) {
                    skippedProperties.Add(EmptyMessagePropertyMetadata);
                } else {
                    ServiceStudio.Expressions.AbstractExpression.SetExpression(this, EmptyMessagePropertyDescriptor, foreign.EmptyMessage, obj => MatchTree.ForeignToLocal(obj));
                    if (foreign.EmptyMessage != null) {
                        EmptyMessage.Match = foreign.EmptyMessage.Match;
                        EmptyMessage.Match.LocalObject = EmptyMessage;
                    }
                }
                // LineCount is merged the same way; its Match is relinked only when the foreign
                // value is not null.
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, LineCountPropertyMetadata, foreign?.LineCount)) {
                    skippedProperties.Add(LineCountPropertyMetadata);
                } else {
                    ServiceStudio.Expressions.AbstractExpression.SetExpression(this, LineCountPropertyDescriptor, foreign.LineCount, obj => MatchTree.ForeignToLocal(obj));
                    if (foreign.LineCount != null) {
                        LineCount.Match = foreign.LineCount.Match;
                        LineCount.Match.LocalObject = LineCount;
                    }
                }
                // StartIndex completes the four expressions, again copying, then adopting and
                // relinking the foreign Match.
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, StartIndexPropertyMetadata, foreign?.StartIndex)) {
                    skippedProperties.Add(StartIndexPropertyMetadata);
                } else {
                    ServiceStudio.Expressions.AbstractExpression.SetExpression(this, StartIndexPropertyDescriptor, foreign.StartIndex, obj => MatchTree.ForeignToLocal(obj));
                    if (foreign.StartIndex != null) {
                        StartIndex.Match = foreign.StartIndex.Match;
                        StartIndex.Match.LocalObject = StartIndex;
                    }
                }
            }
        }
    }
}
