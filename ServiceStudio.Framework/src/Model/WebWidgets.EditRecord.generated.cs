/*
 * Models an edit-record web widget, a form bound to one record: it holds a source-record
 * expression, a record-definition reference with its saved previous value, a master-entity
 * reference, three style strings and a collection of rows. The static constructor builds field
 * accessors, persistence metadata and property descriptors once for the type, and every instance
 * member uses that metadata to decide what each serializer writes or reads. Instances are built
 * from a parent and name, which applies the style defaults under the write lock, or from the undo
 * deserializer, which reads fields in the order Serialize writes them. XML load and save split
 * each property between attributes and child elements. ReplaceReferences, CleanupReferences,
 * ReferedObjects and Rebind keep the record-definition and master-entity references in step when
 * the objects they point at are replaced, deleted or renamed.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        #region EditRecord
        public sealed partial class EditRecord : AbstractSingleRecordTable, BridaNia.Model.UI.Web.Widgets.IEditRecordWidget, BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.IWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.ISingleRecordTable, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.Model.Interfaces.IRecordCompositeWidget, ServiceStudio.Model.Interfaces.IWidgetWithDataSource, ServiceStudio.PluginAPI.Model.UI.IWidgetWithDataSource, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IValidationWidget, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEditRecord, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IObjectWithTypeProperty, ServiceStudio.Model.Interfaces.IObjectWithTypeDependentOnRecordDefinition, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor {
            /// <summary>
            /// Static getter delegates that read each backing field directly, bypassing the public
            /// properties; they are assigned once in the static constructor and shared by all
            /// instances.
            /// </summary>
            private static readonly Func<EditRecord, AbstractRecord> _typeGetter;
            private static readonly Func<EditRecord, PreviousValue> _previousTypeValueGetter;
            private static readonly Func<EditRecord, AbstractEntity> _masterEntityGetter;
            private static readonly Func<EditRecord, string> _styleGetter;
            private static readonly Func<EditRecord, string> _defaultCaptionStyleGetter;
            private static readonly Func<EditRecord, string> _defaultValueStyleGetter;
            private static readonly Func<EditRecord, ISSSequence<EditRecordRow>> _rowsGetter;
            private static readonly Func<EditRecord, AbstractExpression> _sourceRecordGetter;
            /// <summary>
            /// Matching setter delegates that write the backing fields directly, so whatever logic
            /// the public property setters carry is skipped when these are used.
            /// </summary>
            private static readonly Action<EditRecord, AbstractRecord> _typeSetter;
            private static readonly Action<EditRecord, PreviousValue> _previousTypeValueSetter;
            private static readonly Action<EditRecord, AbstractEntity> _masterEntitySetter;
            private static readonly Action<EditRecord, string> _styleSetter;
            private static readonly Action<EditRecord, string> _defaultCaptionStyleSetter;
            private static readonly Action<EditRecord, string> _defaultValueStyleSetter;
            private static readonly Action<EditRecord, ISSSequence<EditRecordRow>> _rowsSetter;
            private static readonly Action<EditRecord, AbstractExpression> _sourceRecordSetter;
            /// <summary>
            /// Describes SourceRecord as a child collection slot that holds at most the one
            /// expression, keyed by the SourceRecord collection index, so it can be saved and
            /// loaded as an element instead of an attribute.
            /// </summary>
            public static readonly CollectionMetadata SourceRecordCollectionMetadata;
            /// <summary>
            /// Public descriptors through which editors and generic property code reach each
            /// property; unlike the static delegates above, their accessors go through the instance
            /// properties.
            /// </summary>
            public static readonly PropertyDescriptors.WidgetSourceRecordPropertyDescriptor<EditRecord> SourceRecordPropertyDescriptor;
            /// <summary>
            /// The record-definition reference; its descriptor is built with the PreviousTypeValue
            /// accessors, so the type and its remembered previous value are handled as a pair.
            /// </summary>
            public static readonly PropertyDescriptors.TypePropertyDescriptor<EditRecord, AbstractRecord> TypePropertyDescriptor;
            /// <summary>
            /// Second descriptor over the same Type property, exposed under the name
            /// TypeRecordDefinition; it wraps TypePropertyDescriptor and reuses its accessors.
            /// </summary>
            public static readonly PropertyDescriptors.TypeRecordDefinitionPropertyDescriptor<EditRecord, AbstractRecord> TypeRecordDefinitionPropertyDescriptor;
            public static readonly PropertyDescriptors.PreviousValuePropertyDescriptor<EditRecord> PreviousTypeValuePropertyDescriptor;
            public static readonly PropertyDescriptors.ModelObjectPropertyDescriptor<EditRecord, AbstractEntity> MasterEntityPropertyDescriptor;
            public static readonly PropertyDescriptors.StylePropertyDescriptor<EditRecord> StylePropertyDescriptor;
            public static readonly PropertyDescriptors.StylePropertyDescriptor<EditRecord> DefaultCaptionStylePropertyDescriptor;
            public static readonly PropertyDescriptors.StylePropertyDescriptor<EditRecord> DefaultValueStylePropertyDescriptor;
            /// <summary>
            /// Order matters in this constructor: every metadata object must be assigned before the
            /// descriptors that take it as an argument, and TypePropertyDescriptor before the two
            /// descriptors that wrap it, since an unassigned static readonly field would still be
            /// null when passed.
            /// </summary>
            static EditRecord() {
                // Raw field accessors, paired per property, which the metadata and descriptors
                // below do not use.
                _typeGetter = (obj) => obj._type;
                _typeSetter = (obj, val) => obj._type = val;
                _previousTypeValueGetter = (obj) => obj._previousTypeValue;
                _previousTypeValueSetter = (obj, val) => obj._previousTypeValue = val;
                _masterEntityGetter = (obj) => obj._masterEntity;
                _masterEntitySetter = (obj, val) => obj._masterEntity = val;
                _styleGetter = (obj) => obj._style;
                _styleSetter = (obj, val) => obj._style = val;
                _defaultCaptionStyleGetter = (obj) => obj._defaultCaptionStyle;
                _defaultCaptionStyleSetter = (obj, val) => obj._defaultCaptionStyle = val;
                _defaultValueStyleGetter = (obj) => obj._defaultValueStyle;
                _defaultValueStyleSetter = (obj, val) => obj._defaultValueStyle = val;
                // Persistence metadata per property: the name, the serialized name and the flags
                // that ShouldSerialize and ShouldSave consult. An empty serialized name (Type,
                // PreviousTypeValue, MasterEntity) differs from the property name, and
                // DefaultCaptionStyle and DefaultValueStyle are written as CaptionStyle and
                // ValueStyle.
                SourceRecordPropertyMetadata = new PropertyMetadata(/*name:*/ "SourceRecord", /*serializedName:*/ "SourceRecord", /*hasDefaultValue:*/ false, /*defaultValue:*/ string.Empty, /*isPersistant:*/ true, /*isModelObjectProperty:*/ false, /*isDesigner:*/ false, /*isContentObjectProperty:*/ false, /*isFunctionalAspectLogic:*/ false, /*isUniverse:*/ true, /*isTableRecordField:*/ true, /*isReferer:*/ false, /*isCreatedDynamically:*/ false, /*isReference:*/ false, /*cloneValues:*/ false, false, false, false, null);
                TypePropertyMetadata = new PropertyMetadata(/*name:*/ "Type", /*serializedName:*/ "", /*hasDefaultValue:*/ false, /*defaultValue:*/ string.Empty, /*isPersistant:*/ true, /*isModelObjectProperty:*/ true, /*isDesigner:*/ true, /*isContentObjectProperty:*/ true, /*isFunctionalAspectLogic:*/ false, /*isUniverse:*/ true, /*isTableRecordField:*/ true, /*isReferer:*/ false, /*isCreatedDynamically:*/ false, /*isReference:*/ false, /*cloneValues:*/ false, false, false, false, null);
                // PreviousTypeValue and MasterEntity are the only properties here flagged as
                // functional-aspect logic, and they differ from the others in the final positional
                // flag as well.
                PreviousTypeValuePropertyMetadata = new PropertyMetadata(/*name:*/ "PreviousTypeValue", /*serializedName:*/ "", /*hasDefaultValue:*/ false, /*defaultValue:*/ string.Empty, /*isPersistant:*/ true, /*isModelObjectProperty:*/ false, /*isDesigner:*/ false, /*isContentObjectProperty:*/ false, /*isFunctionalAspectLogic:*/ true, /*isUniverse:*/ false, /*isTableRecordField:*/ true, /*isReferer:*/ false, /*isCreatedDynamically:*/ false, /*isReference:*/ false, /*cloneValues:*/ false, false, false, true, null);
                MasterEntityPropertyMetadata = new PropertyMetadata(/*name:*/ "MasterEntity", /*serializedName:*/ "", /*hasDefaultValue:*/ false, /*defaultValue:*/ string.Empty, /*isPersistant:*/ true, /*isModelObjectProperty:*/ false, /*isDesigner:*/ false, /*isContentObjectProperty:*/ false, /*isFunctionalAspectLogic:*/ true, /*isUniverse:*/ false, /*isTableRecordField:*/ true, /*isReferer:*/ false, /*isCreatedDynamically:*/ false, /*isReference:*/ false, /*cloneValues:*/ false, false, false, true, null);
                StylePropertyMetadata = new PropertyMetadata(/*name:*/ "Style", /*serializedName:*/ "Style", /*hasDefaultValue:*/ false, /*defaultValue:*/ "\"EditRecord\"", /*isPersistant:*/ true, /*isModelObjectProperty:*/ false, /*isDesigner:*/ false, /*isContentObjectProperty:*/ false, /*isFunctionalAspectLogic:*/ false, /*isUniverse:*/ false, /*isTableRecordField:*/ false, /*isReferer:*/ false, /*isCreatedDynamically:*/ false, /*isReference:*/ false, /*cloneValues:*/ false, false, false, false, null);
                DefaultCaptionStylePropertyMetadata = new PropertyMetadata(/*name:*/ "DefaultCaptionStyle", /*serializedName:*/ "CaptionStyle", /*hasDefaultValue:*/ false, /*defaultValue:*/ "\"EditRecord_Caption\"", /*isPersistant:*/ true, /*isModelObjectProperty:*/ false, /*isDesigner:*/ false, /*isContentObjectProperty:*/ false, /*isFunctionalAspectLogic:*/ false, /*isUniverse:*/ false, /*isTableRecordField:*/ false, /*isReferer:*/ false, /*isCreatedDynamically:*/ false, /*isReference:*/ false, /*cloneValues:*/ false, false, false, false, null);
                DefaultValueStylePropertyMetadata = new PropertyMetadata(/*name:*/ "DefaultValueStyle", /*serializedName:*/ "ValueStyle", /*hasDefaultValue:*/ false, /*defaultValue:*/ "\"EditRecord_Value\"", /*isPersistant:*/ true, /*isModelObjectProperty:*/ false, /*isDesigner:*/ false, /*isContentObjectProperty:*/ false, /*isFunctionalAspectLogic:*/ false, /*isUniverse:*/ false, /*isTableRecordField:*/ false, /*isReferer:*/ false, /*isCreatedDynamically:*/ false, /*isReference:*/ false, /*cloneValues:*/ false, false, false, false, null);
                // The rows collection starts out as a shared empty sequence in every constructor,
                // so its field is set before any code reads it.
                _rowsGetter = (obj) => obj._rows;
                _rowsSetter = (obj, val) => obj._rows = val;
                // Rows metadata ties the collection to its collection index and to
                // EditRecordRow.Kind as the allowed child kind, with the annotation "All".
                RowsCollectionMetadata = new CollectionMetadata(/*index:*/ BridaNia.Model.Implementation.CollectionIndex.Rows, /*name:*/ "Rows", /*isParentRelation:*/ false, /*isPersistant:*/ false, /*isUniverse:*/ true, /*isTableRecordField:*/ false, /*isReferer:*/ false, /*isCreatedDynamically:*/ false, /*isReference:*/ false, /*serializedName:*/ null, /*annotation:*/ "All", /*emitLegacyPlaceholder:*/ false, /*collectionKind:*/ typeof(EditRecordRow.Kind), /*functionalAspectIsConstant:*/ false, /*functionalAspectIsLogic:*/ false, /*aspectIsServerSide:*/ false, /*aspectIsClientSide:*/ false, /*aspectIsOffline:*/ false, /*aspectIsDuringPageInit:*/ false, /*aspectIsAfterPageInit:*/ false, /*areObjectLifeCyclesBlocked:*/ false, /*isBlackBox:*/ false, /*processAsLogic:*/ false);
                _sourceRecordGetter = (obj) => obj._sourceRecord;
                _sourceRecordSetter = (obj, val) => obj._sourceRecord = val;
                // SourceRecord is marked as client-side and offline in its aspect flags and
                // accepts children of AbstractExpressionKind.
                SourceRecordCollectionMetadata = new CollectionMetadata(/*index:*/ BridaNia.Model.Implementation.CollectionIndex.SourceRecord, /*name:*/ "SourceRecord", /*isParentRelation:*/ false, /*isPersistant:*/ false, /*isUniverse:*/ false, /*isTableRecordField:*/ true, /*isReferer:*/ false, /*isCreatedDynamically:*/ false, /*isReference:*/ false, /*serializedName:*/ null, /*annotation:*/ null, /*emitLegacyPlaceholder:*/ false, /*collectionKind:*/ typeof(AbstractExpressionKind), /*functionalAspectIsConstant:*/ false, /*functionalAspectIsLogic:*/ false, /*aspectIsServerSide:*/ false, /*aspectIsClientSide:*/ true, /*aspectIsOffline:*/ true, /*aspectIsDuringPageInit:*/ false, /*aspectIsAfterPageInit:*/ false, /*areObjectLifeCyclesBlocked:*/ false, /*isBlackBox:*/ false, /*processAsLogic:*/ false);
                // Descriptor accessors call the public properties, so reads and writes through a
                // descriptor take the same path as direct code. SourceRecord has a getter only and
                // is passed with null setters.
                Func<EditRecord, AbstractExpression> sourceRecordPropertyDescriptorGetter = (obj) => obj.SourceRecord;
                Func<EditRecord, AbstractRecord> typePropertyDescriptorGetter = (obj) => obj.Type;
                Action<EditRecord, AbstractRecord> typePropertyDescriptorSetter = (obj, val) => obj.Type = val;
                Func<EditRecord, PreviousValue> previousTypeValuePropertyDescriptorGetter = (obj) => obj.PreviousTypeValue;
                Action<EditRecord, PreviousValue> previousTypeValuePropertyDescriptorSetter = (obj, val) => obj.PreviousTypeValue = val;
                Func<EditRecord, AbstractEntity> masterEntityPropertyDescriptorGetter = (obj) => obj.MasterEntity;
                Action<EditRecord, AbstractEntity> masterEntityPropertyDescriptorSetter = (obj, val) => obj.MasterEntity = val;
                Func<EditRecord, string> stylePropertyDescriptorGetter = (obj) => obj.Style;
                Action<EditRecord, string> stylePropertyDescriptorSetter = (obj, val) => obj.Style = val;
                Func<EditRecord, string> defaultCaptionStylePropertyDescriptorGetter = (obj) => obj.DefaultCaptionStyle;
                Action<EditRecord, string> defaultCaptionStylePropertyDescriptorSetter = (obj, val) => obj.DefaultCaptionStyle = val;
                Func<EditRecord, string> defaultValueStylePropertyDescriptorGetter = (obj) => obj.DefaultValueStyle;
                Action<EditRecord, string> defaultValueStylePropertyDescriptorSetter = (obj, val) => obj.DefaultValueStyle = val;
                // The source-record descriptor also receives its collection index and metadata,
                // which InnerLoadChildren and SaveChildren later use to find the element slot. Its
                // default value is null.
                SourceRecordPropertyDescriptor = new PropertyDescriptors.WidgetSourceRecordPropertyDescriptor<EditRecord>(new PropertyDescriptors.PropertyDescriptorInfo(/*type:*/ BridaNia.MetaModel.Enumerations.PropertyType.Expression, /*name:*/ "SourceRecord", /*displayName:*/ "Source Record", /*description:*/ null, /*category:*/ null, /*isStatic:*/ false, /*isReadOnly:*/ false, /*isLicenseChecker:*/ false, /*isPersistent:*/ true, /*isVisibleInUI:*/ true, /*canUpdateUniverse:*/ true, /*canDisableLogic:*/ false, /*defaultValue:*/ obj => null, /*referedModelFeature:*/ null), new Func<EditRecord, PropertyMetadata>(o => SourceRecordPropertyMetadata), sourceRecordPropertyDescriptorGetter, null, null, BridaNia.Model.Implementation.CollectionIndex.SourceRecord, SourceRecordPropertyMetadata);
                // Visible in the UI as Record Definition. It gets both the type and previous-value
                // accessor pairs, so changing the type can record or clear the remembered previous
                // value.
                TypePropertyDescriptor = new PropertyDescriptors.TypePropertyDescriptor<EditRecord, AbstractRecord>(new PropertyDescriptors.PropertyDescriptorInfo(/*type:*/ BridaNia.MetaModel.Enumerations.PropertyType.TypeReference, /*name:*/ "Type", /*displayName:*/ "Record Definition", /*description:*/ null, /*category:*/ null, /*isStatic:*/ false, /*isReadOnly:*/ false, /*isLicenseChecker:*/ false, /*isPersistent:*/ true, /*isVisibleInUI:*/ true, /*canUpdateUniverse:*/ false, /*canDisableLogic:*/ false, /*defaultValue:*/ obj => null, /*referedModelFeature:*/ null), new Func<EditRecord, PropertyMetadata>(o => TypePropertyMetadata), typePropertyDescriptorGetter, typePropertyDescriptorSetter, previousTypeValuePropertyDescriptorGetter, previousTypeValuePropertyDescriptorSetter);
                // The trailing true is an extra flag that this wrapper receives and
                // TypePropertyDescriptor does not.
                TypeRecordDefinitionPropertyDescriptor = new PropertyDescriptors.TypeRecordDefinitionPropertyDescriptor<EditRecord, AbstractRecord>(TypePropertyDescriptor, new PropertyDescriptors.PropertyDescriptorInfo(/*type:*/ BridaNia.MetaModel.Enumerations.PropertyType.TypeReference, /*name:*/ "TypeRecordDefinition", /*displayName:*/ "Record Definition", /*description:*/ null, /*category:*/ null, /*isStatic:*/ false, /*isReadOnly:*/ false, /*isLicenseChecker:*/ false, /*isPersistent:*/ true, /*isVisibleInUI:*/ true, /*canUpdateUniverse:*/ false, /*canDisableLogic:*/ false, /*defaultValue:*/ obj => null, /*referedModelFeature:*/ null), new Func<EditRecord, PropertyMetadata>(o => TypePropertyMetadata), typePropertyDescriptorGetter, typePropertyDescriptorSetter, previousTypeValuePropertyDescriptorGetter, previousTypeValuePropertyDescriptorSetter, true);
                // Hidden, non-persistent descriptor with a getter only; it is linked to
                // TypePropertyDescriptor, whose value it shadows.
                PreviousTypeValuePropertyDescriptor = new PropertyDescriptors.PreviousValuePropertyDescriptor<EditRecord>(new PropertyDescriptors.PropertyDescriptorInfo(/*type:*/ BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, /*name:*/ "PreviousTypeValue", /*displayName:*/ "PreviousTypeValue", /*description:*/ null, /*category:*/ null, /*isStatic:*/ true, /*isReadOnly:*/ false, /*isLicenseChecker:*/ false, /*isPersistent:*/ false, /*isVisibleInUI:*/ false, /*canUpdateUniverse:*/ false, /*canDisableLogic:*/ false, /*defaultValue:*/ obj => null, /*referedModelFeature:*/ null), new Func<EditRecord, PropertyMetadata>(o => PreviousTypeValuePropertyMetadata), previousTypeValuePropertyDescriptorGetter, TypePropertyDescriptor);
                // Master entity is hidden and non-persistent at descriptor level but is flagged as
                // a license checker, and it can update the universe.
                MasterEntityPropertyDescriptor = new PropertyDescriptors.ModelObjectPropertyDescriptor<EditRecord, AbstractEntity>(new PropertyDescriptors.PropertyDescriptorInfo(/*type:*/ BridaNia.MetaModel.Enumerations.PropertyType.TypeReference, /*name:*/ "MasterEntity", /*displayName:*/ "MasterEntity", /*description:*/ null, /*category:*/ null, /*isStatic:*/ false, /*isReadOnly:*/ false, /*isLicenseChecker:*/ true, /*isPersistent:*/ false, /*isVisibleInUI:*/ false, /*canUpdateUniverse:*/ true, /*canDisableLogic:*/ false, /*defaultValue:*/ obj => null, /*referedModelFeature:*/ null), new Func<EditRecord, PropertyMetadata>(o => MasterEntityPropertyMetadata), masterEntityPropertyDescriptorGetter, masterEntityPropertyDescriptorSetter);
                // The three style descriptors compute their default per instance from the matching
                // DefaultValue property rather than from a fixed constant. The cast through as
                // relies on the descriptor only ever being applied to an EditRecord.
                StylePropertyDescriptor = new PropertyDescriptors.StylePropertyDescriptor<EditRecord>(new PropertyDescriptors.PropertyDescriptorInfo(/*type:*/ BridaNia.MetaModel.Enumerations.PropertyType.String, /*name:*/ "Style", /*displayName:*/ "Style Classes", /*description:*/ null, /*category:*/ null, /*isStatic:*/ false, /*isReadOnly:*/ false, /*isLicenseChecker:*/ false, /*isPersistent:*/ true, /*isVisibleInUI:*/ true, /*canUpdateUniverse:*/ true, /*canDisableLogic:*/ false, /*defaultValue:*/ obj => (obj as EditRecord).StyleDefaultValue, /*referedModelFeature:*/ null), new Func<EditRecord, PropertyMetadata>(o => StylePropertyMetadata), stylePropertyDescriptorGetter, stylePropertyDescriptorSetter);
                DefaultCaptionStylePropertyDescriptor = new PropertyDescriptors.StylePropertyDescriptor<EditRecord>(new PropertyDescriptors.PropertyDescriptorInfo(/*type:*/ BridaNia.MetaModel.Enumerations.PropertyType.String, /*name:*/ "DefaultCaptionStyle", /*displayName:*/ "Label Style", /*description:*/ null, /*category:*/ null, /*isStatic:*/ false, /*isReadOnly:*/ false, /*isLicenseChecker:*/ false, /*isPersistent:*/ true, /*isVisibleInUI:*/ true, /*canUpdateUniverse:*/ true, /*canDisableLogic:*/ false, /*defaultValue:*/ obj => (obj as EditRecord).DefaultCaptionStyleDefaultValue, /*referedModelFeature:*/ null), new Func<EditRecord, PropertyMetadata>(o => DefaultCaptionStylePropertyMetadata), defaultCaptionStylePropertyDescriptorGetter, defaultCaptionStylePropertyDescriptorSetter);
                DefaultValueStylePropertyDescriptor = new PropertyDescriptors.StylePropertyDescriptor<EditRecord>(new PropertyDescriptors.PropertyDescriptorInfo(/*type:*/ BridaNia.MetaModel.Enumerations.PropertyType.String, /*name:*/ "DefaultValueStyle", /*displayName:*/ "Value Style", /*description:*/ null, /*category:*/ null, /*isStatic:*/ false, /*isReadOnly:*/ false, /*isLicenseChecker:*/ false, /*isPersistent:*/ true, /*isVisibleInUI:*/ true, /*canUpdateUniverse:*/ true, /*canDisableLogic:*/ false, /*defaultValue:*/ obj => (obj as EditRecord).DefaultValueStyleDefaultValue, /*referedModelFeature:*/ null), new Func<EditRecord, PropertyMetadata>(o => DefaultValueStylePropertyMetadata), defaultValueStylePropertyDescriptorGetter, defaultValueStylePropertyDescriptorSetter);
            }

            /// <summary>
            /// Fills only styles that are still null, so a value set earlier, for example by a base
            /// constructor or OnAfterInit in a subclass chain, is kept. Called only from the two
            /// constructors that take a parent and run under the write lock.
            /// </summary>
            void InitializeDefaultValues() {
                if (this.Style == null) Style = this.StyleDefaultValue;
                if (this.DefaultCaptionStyle == null) DefaultCaptionStyle = this.DefaultCaptionStyleDefaultValue;
                if (this.DefaultValueStyle == null) DefaultValueStyle = this.DefaultValueStyleDefaultValue;
            }

            /// <summary>
            /// The parent-specific overloads each cast their parent to the common parent interface
            /// and delegate to the main constructor, so the allowed parent kinds are fixed by which
            /// overloads exist.
            /// </summary>
            public EditRecord(Nodes.AbstractWebContentNode parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            public EditRecord(CustomPlaceholderWidget parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            public EditRecord(AbstractCell parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            public EditRecord(AbstractContainer parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            public EditRecord(IfBranch parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            public EditRecord(ListRecords parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            public EditRecord(Link parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            public EditRecord(EmailLink parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            public EditRecord(Placeholder parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            public EditRecord(PlaceholderArgument parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            /// <summary>
            /// Main construction path for new widgets: rows are set to the empty sequence, then
            /// defaults and OnAfterInit run inside the write lock, and the finally block releases
            /// the lock even if either step throws.
            /// </summary>
            public EditRecord(ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget> parent, string name) : base (parent, name) {
                _rows = Collections.EmptySequence<EditRecordRow>();
                EnterWriteLock();
                try {
                    InitializeDefaultValues();
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-only construction for an object whose state is filled in afterwards, so it sets
            /// no style defaults and does not call OnAfterInit.
            /// </summary>
            private EditRecord(BridaNia.ObjectKeys.ObjectKey key) : base (key) {
                _rows = Collections.EmptySequence<EditRecordRow>();
            }

            /// <summary>
            /// Same steps as the main constructor, but with an explicit object key passed to the
            /// base class.
            /// </summary>
            [ModelAPIConstructor] internal EditRecord(ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base (parent, key, name) {
                _rows = Collections.EmptySequence<EditRecordRow>();
                EnterWriteLock();
                try {
                    InitializeDefaultValues();
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Rebuilds the widget from undo data. The reads must stay in exactly the order
            /// Serialize writes the fields, since each read consumes the next value from the
            /// stream.
            /// </summary>
            public EditRecord(ServiceStudio.Undo.IUndoDeserializer reader) : base (reader) {
                _rows = Collections.EmptySequence<EditRecordRow>();
                reader.Read(out _sourceRecord);
                reader.Read(out _type);
                reader.Read(out _previousTypeValue);
                reader.Read(out _masterEntity);
                reader.Read(out _style);
                reader.Read(out _defaultCaptionStyle);
                reader.Read(out _defaultValueStyle);
                // The reader may hand back null for the rows, and the line after restores the
                // empty sequence so callers can count and enumerate Rows without null checks.
                reader.Read(out _rows);
                if (_rows == null) this._rows = Collections.EmptySequence<EditRecordRow>();
            }

            /// <summary>
            /// Writes the base state first, then each field only if the writer accepts its
            /// metadata. For rows it writes the public Rows property, not the field.
            /// </summary>
            public override void Serialize(IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(SourceRecordPropertyMetadata)) writer.Write(_sourceRecord);
                if (writer.ShouldSerialize(TypePropertyMetadata)) writer.Write(_type);
                if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata)) writer.Write(_previousTypeValue);
                if (writer.ShouldSerialize(MasterEntityPropertyMetadata)) writer.Write(_masterEntity);
                if (writer.ShouldSerialize(StylePropertyMetadata)) writer.Write(_style);
                if (writer.ShouldSerialize(DefaultCaptionStylePropertyMetadata)) writer.Write(_defaultCaptionStyle);
                if (writer.ShouldSerialize(DefaultValueStylePropertyMetadata)) writer.Write(_defaultValueStyle);
                if (writer.ShouldSerialize(RowsCollectionMetadata)) writer.Write(Rows);
            }

            /// <summary>
            /// Reads references, the previous type value and the three styles from XML attributes.
            /// A missing style attribute is taken as whatever GetString returns for it;
            /// InitializeDefaultValues is not run on this path.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                _type = loader.LoadReference<AbstractRecord>(this, TypePropertyMetadata);
                _previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
                _masterEntity = loader.LoadReference<AbstractEntity>(this, MasterEntityPropertyMetadata);
                _style = loader.GetString(StylePropertyMetadata);
                _defaultCaptionStyle = loader.GetString(DefaultCaptionStylePropertyMetadata);
                _defaultValueStyle = loader.GetString(DefaultValueStylePropertyMetadata);
                // When the source record is not stored as a child element, its text attribute is
                // read now but applied through ExecuteDuringLoadOrImport. SetSourceRecord then
                // runs at that deferred point rather than during attribute parsing, which may
                // matter if the expression refers to objects not yet loaded.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(SourceRecordPropertyMetadata))
                    ExecuteDuringLoadOrImport(() => SetSourceRecord(loader.GetString(SourceRecordPropertyMetadata)));
            }

            /// <summary>
            /// Mirror of LoadPropertyAttributes; each property is written only when the saver
            /// accepts it for this object.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                // The type is saved as a reference with the PreviousTypeValue metadata passed
                // along, so the saver has access to both when writing the link.
                if (saver.ShouldSave(this, TypePropertyMetadata))
                    saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type == null ? null : _type);
                // The previous value is written as a plain attribute only when no type is set.
                // Example: if the record definition was deleted, _type is null and the remembered
                // previous value is saved so a later Rebind can restore the link; once a type is
                // set, this attribute is omitted.
                if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata) && _previousTypeValue != null && _type == null)
                    saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
                if (saver.ShouldSave(this, MasterEntityPropertyMetadata))
                    saver.SaveReference(this, MasterEntityPropertyMetadata, null, _masterEntity == null ? null : _masterEntity);
                if (saver.ShouldSave(this, StylePropertyMetadata)) saver.AddAttribute(StylePropertyMetadata, _style);
                if (saver.ShouldSave(this, DefaultCaptionStylePropertyMetadata)) saver.AddAttribute(DefaultCaptionStylePropertyMetadata, _defaultCaptionStyle);
                if (saver.ShouldSave(this, DefaultValueStylePropertyMetadata)) saver.AddAttribute(DefaultValueStylePropertyMetadata, _defaultValueStyle);
                // The source record goes either into an element, handled in SaveChildren, or into
                // an attribute here; the same SaveExpressionOrSQLExpressionAsElement test decides
                // both, so it is never written twice.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(SourceRecordPropertyMetadata)) 
                    if (saver.ShouldSave(this, SourceRecordPropertyMetadata)) saver.AddAttribute(SourceRecordPropertyMetadata, _sourceRecord);
            }

            /// <summary>
            /// Loads child elements after the base: the source-record expression when it was saved
            /// as an element, then the rows if the loader accepts their metadata.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(SourceRecordPropertyMetadata))
                    loader.LoadChildren(this, SourceRecordPropertyDescriptor.CollectionIndex);
                if (loader.ShouldLoad(RowsCollectionMetadata))
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Rows);
            }

            /// <summary>
            /// Saves the source record as a single child under its collection index when element
            /// mode applies, then all rows with their count.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver) {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(SourceRecordPropertyMetadata)) {
                    if (saver.ShouldSave(this, SourceRecordPropertyMetadata))
                        saver.SaveChild(SourceRecordPropertyMetadata, SourceRecordPropertyDescriptor.CollectionIndex, SourceRecord);
                }
                if (saver.ShouldSave(this, RowsCollectionMetadata)) saver.SaveChildren(this, RowsCollectionMetadata, this.Rows, this.Rows.Count);
            }

            /// <summary>
            /// Called when one model object stands in for another. Each reference is updated only
            /// if it pointed at the replaced object, and the update goes through the setter with
            /// reason ReferenceReplaced. If newObject is not of the expected type, the as cast
            /// yields null and that null is passed to the setter.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
                base.ReplaceReferences(previousObject, newObject);
                if (_type != null && previousObject == (AbstractObject)_type) {
                    AbstractRecord newReferedObject = newObject as AbstractRecord;
                    SetType(newReferedObject, SetReason.ReferenceReplaced);
                }
                if (_masterEntity != null && previousObject == (AbstractObject)_masterEntity) {
                    AbstractEntity newReferedObject = newObject as AbstractEntity;
                    SetMasterEntity(newReferedObject, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Clears any reference to previousObject by writing the field directly, without going
            /// through SetType or SetMasterEntity.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject) {
                base.CleanupReferences(previousObject);
                // Asserts that change tracking is off before the fields are changed in place.
                OwnerESpace.TrackChanges.MustBeFalse();
                if (_type != null && previousObject == (AbstractObject)_type) {
                    _type = null;
                }
                if (_masterEntity != null && previousObject == (AbstractObject)_masterEntity) {
                    _masterEntity = null;
                }
            }

            /// <summary>
            /// Lazily yields the base references first, then the record definition and the master
            /// entity, skipping whichever is null, so the sequence lists only live references.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects {
                get {
                    foreach (var obj in base.ReferedObjects) yield return obj;
                    if (_type != null) yield return _type;
                    if (_masterEntity != null) yield return _masterEntity;
                }
            }

            /// <summary>
            /// Tries to re-link the record definition after an object is renamed. It returns false
            /// only when a name match is found but the link cannot be restored, and true when there
            /// was nothing to do or the rebind succeeded.
            /// </summary>
            bool ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.Rebind(ServiceStudio.Model.Interfaces.IReferedByName renamedObj) {
                bool result = true;
                // The old reference name is taken as this widget saw it, which can differ from the
                // bare name when the reference is qualified.
                string oldReferenceName = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string newName = renamedObj.AsAbstractObject.Name;
                // Only acts when a previous value is remembered and the object's new name matches
                // it case-insensitively. Example: PreviousName "Customer" and a record renamed to
                // "customer" passes this test, while any other name leaves result true and changes
                // nothing.
                if (PreviousTypeValue != null && newName.EqualsIgnoreCase(PreviousTypeValue.PreviousName)) {
                    // A renamed object of the matching name that is not a record cannot be the
                    // lost type, so the rebind fails.
                    if (!(renamedObj is AbstractRecord newValue)) {
                        result = false;
                    }
                    else if (oldReferenceName.EqualsIgnoreCase(PreviousTypeValue.PreviousNameUsedInReference) && 
                        TypePropertyDescriptor.IsValid(this, renamedObj) && 
                        IsValidValueForPropertyRebind(TypePropertyDescriptor,renamedObj))
                    {
                        // All three checks passed, so the type is set through the property and the
                        // remembered previous value is dropped, since the reference is live again.
                        Type = newValue;
                        PreviousTypeValue = null;
                    } else {
                        // The name matched but the reference name or a validity check did not, so
                        // the link stays broken and the previous value is kept for a later try.
                        result = false;
                    }
                }
                return result;
            }
        }
        #endregion // EditRecord
    }
}
