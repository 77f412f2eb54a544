/*
 * Builds the static property metadata, collection metadata and property descriptors for the
 * list-records widget, and defines how instances are constructed. The static constructor runs in
 * three stages: delegates that read and write backing fields directly, then metadata records, then
 * descriptors wired to the public properties and Set methods. Every typed-parent constructor casts
 * its parent to the common parent interface and hands off to one constructor. That constructor
 * starts both collections empty and, under the object's write lock, sets the name, fills in
 * defaults and runs the after-init hook. The key-only private constructor skips naming and
 * defaults.
 */
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using System;
using BridaNiaModel = BridaNia.Model;
using BridaNia.MetaModel;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using Expr = ServiceStudio.Expressions;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Common;
using ModelPluginsAPI = ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.WeakReferences;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Expressions;
using Enumerations = BridaNia.Model.Implementation.Enumerations;
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {

        public sealed partial class ListRecords : AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IListRecordsWidget, BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IRecordListCompositeWidget, ServiceStudio.Model.Interfaces.ICompositeWidget, ServiceStudio.Model.Interfaces.IWidgetWithDataSource, ServiceStudio.PluginAPI.Model.UI.IWidgetWithDataSource, ServiceStudio.PluginAPI.Model.UI.IWidgetWithIterator, ServiceStudio.Model.Interfaces.IWidgetWithDesignMode, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IListRecords, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithTypeDependentOnRecordDefinition, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor {
            // Descriptor for the Style property, assigned in the static constructor; it reads and
            // writes through the public Style property, and its default callback asks each
            // instance for StyleDefaultValue.
            public static readonly StylePropertyDescriptor<ListRecords> StylePropertyDescriptor;
            // Descriptor for Name; its setter goes through SetName rather than assigning the
            // property, so any logic in SetName applies to edits made via the descriptor.
            public static readonly NamePropertyDescriptor<ListRecords> NamePropertyDescriptor;
            // Raw accessors: each getter returns a backing field and each setter overwrites it
            // directly, bypassing whatever logic the public property or Set method runs. The
            // descriptors below are built from separate delegates that use the public members
            // instead.
            private static readonly Func<ListRecords, string> _nameGetter;
            private static readonly Func<ListRecords, ListType> _typeGetter;
            private static readonly Func<ListRecords, AbstractEntity> _masterEntityGetter;
            private static readonly Func<ListRecords, Enumerations.ListRecordsLineSeparator> _lineSeparatorGetter;
            private static readonly Func<ListRecords, string> _styleGetter;
            private static readonly Func<ListRecords, string> _emptyMessageStyleGetter;
            private static readonly Func<ListRecords, Enumerations.DesignMode> _designModeGetter;
            // Collection-valued accessors hand back the ISSSequence field itself; the constructors
            // seed these fields with empty sequences, so they start non-null.
            private static readonly Func<ListRecords, ISSSequence<AbstractTopLevelWidget>> _childWidgetsGetter;
            private static readonly Func<ListRecords, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter;
            // Expression slots are stored as AbstractExpression fields; unlike the scalar
            // properties, their public setters are not wrapped as descriptor delegates.
            private static readonly Func<ListRecords, AbstractExpression> _sourceRecordListGetter;
            private static readonly Func<ListRecords, AbstractExpression> _emptyMessageGetter;
            private static readonly Func<ListRecords, AbstractExpression> _lineCountGetter;
            private static readonly Func<ListRecords, AbstractExpression> _startIndexGetter;
            // Setter counterparts of the raw getters above, one per backing field, with the same
            // bypass of property logic.
            private static readonly Action<ListRecords, string> _nameSetter;
            private static readonly Action<ListRecords, ListType> _typeSetter;
            private static readonly Action<ListRecords, AbstractEntity> _masterEntitySetter;
            private static readonly Action<ListRecords, Enumerations.ListRecordsLineSeparator> _lineSeparatorSetter;
            private static readonly Action<ListRecords, string> _styleSetter;
            private static readonly Action<ListRecords, string> _emptyMessageStyleSetter;
            private static readonly Action<ListRecords, Enumerations.DesignMode> _designModeSetter;
            private static readonly Action<ListRecords, ISSSequence<AbstractTopLevelWidget>> _childWidgetsSetter;
            private static readonly Action<ListRecords, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter;
            private static readonly Action<ListRecords, AbstractExpression> _sourceRecordListSetter;
            private static readonly Action<ListRecords, AbstractExpression> _emptyMessageSetter;
            private static readonly Action<ListRecords, AbstractExpression> _lineCountSetter;
            private static readonly Action<ListRecords, AbstractExpression> _startIndexSetter;
            // One PropertyMetadata per scalar or expression property. Each is built from a
            // property name, a second name string (empty for Type, MasterEntity and DesignMode), a
            // default-value text and a fixed row of flags.
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata SourceRecordListPropertyMetadata;
            public static readonly PropertyMetadata TypePropertyMetadata;
            public static readonly PropertyMetadata MasterEntityPropertyMetadata;
            public static readonly PropertyMetadata EmptyMessagePropertyMetadata;
            public static readonly PropertyMetadata LineSeparatorPropertyMetadata;
            public static readonly PropertyMetadata LineCountPropertyMetadata;
            public static readonly PropertyMetadata StartIndexPropertyMetadata;
            public static readonly PropertyMetadata StylePropertyMetadata;
            public static readonly PropertyMetadata EmptyMessageStylePropertyMetadata;
            public static readonly PropertyMetadata DesignModePropertyMetadata;
            // Collection metadata covers the two true collections and also the four expression
            // properties. The expression entries reuse the CollectionIndex values that the
            // matching descriptors receive.
            public static readonly CollectionMetadata ChildWidgetsCollectionMetadata;
            public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata;
            public static readonly CollectionMetadata SourceRecordListCollectionMetadata;
            public static readonly CollectionMetadata EmptyMessageCollectionMetadata;
            public static readonly CollectionMetadata LineCountCollectionMetadata;
            public static readonly CollectionMetadata StartIndexCollectionMetadata;
            // The source record list gets a widget-specific descriptor type, while the other
            // expression properties share ExpressionPropertyDescriptor.
            public static readonly WidgetSourceRecordListPropertyDescriptor<ListRecords> SourceRecordListPropertyDescriptor;
            public static readonly ModelObjectPropertyDescriptor<ListRecords, AbstractEntity> MasterEntityPropertyDescriptor;
            public static readonly ModelObjectPropertyDescriptor<ListRecords, ListType> TypePropertyDescriptor;
            // Expression descriptors are built with null where a setter would go, plus a
            // CollectionIndex and metadata, so their values are addressed as collection slots.
            public static readonly ExpressionPropertyDescriptor<ListRecords> EmptyMessagePropertyDescriptor;
            public static readonly EnumPropertyDescriptor<ListRecords, Enumerations.ListRecordsLineSeparator> LineSeparatorPropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<ListRecords> LineCountPropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<ListRecords> StartIndexPropertyDescriptor;
            public static readonly StylePropertyDescriptor<ListRecords> EmptyMessageStylePropertyDescriptor;
            public static readonly EnumPropertyDescriptor<ListRecords, Enumerations.DesignMode> DesignModePropertyDescriptor;

            // Order matters here: the metadata fields must be assigned before the descriptors.
            // Some descriptor constructors take a metadata field as a direct argument, which is
            // read at that moment; moving the descriptors up would pass null.
            static ListRecords() {
                _nameGetter = obj => obj._name;
                _nameSetter = (obj, val) => obj._name = val;
                _typeGetter = obj => obj._type;
                _typeSetter = (obj, val) => obj._type = val;
                _masterEntityGetter = obj => obj._masterEntity;
                _masterEntitySetter = (obj, val) => obj._masterEntity = val;
                _lineSeparatorGetter = obj => obj._lineSeparator;
                _lineSeparatorSetter = (obj, val) => obj._lineSeparator = val;
                _styleGetter = obj => obj._style;
                _styleSetter = (obj, val) => obj._style = val;
                _emptyMessageStyleGetter = obj => obj._emptyMessageStyle;
                _emptyMessageStyleSetter = (obj, val) => obj._emptyMessageStyle = val;
                _designModeGetter = obj => obj._designMode;
                _designModeSetter = (obj, val) => obj._designMode = val;

                // Arguments are positional: property name, second name, a flag, default-value
                // text, then a row of flags. Only Name passes true in the third position.
                NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
                SourceRecordListPropertyMetadata = new PropertyMetadata("SourceRecordList", "SourceRecordList", false, string.Empty, true, false, false, false, false, true, true, false, false, false, false, false, false, false, null);
                TypePropertyMetadata = new PropertyMetadata("Type", "", false, string.Empty, true, true, true, true, true, false, true, false, false, false, false, false, false, true, null);
                MasterEntityPropertyMetadata = new PropertyMetadata("MasterEntity", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
                // The doubled escaping leaves backslash-quote sequences inside the stored default
                // text, unlike Style's default, which holds plain quote characters.
                EmptyMessagePropertyMetadata = new PropertyMetadata("EmptyMessage", "EmptyMessage", false, "\\\"No items to show...\\\"", true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
                LineSeparatorPropertyMetadata = new PropertyMetadata("LineSeparator", "LineSeparator", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                // LineCount and StartIndex defaults are kept as expression source text ("50" and
                // "0"), not as integers.
                LineCountPropertyMetadata = new PropertyMetadata("LineCount", "LineCount", false, "50", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                StartIndexPropertyMetadata = new PropertyMetadata("StartIndex", "StartIndex", false, "0", true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
                // The Style default text is itself a quoted literal, so the stored string includes
                // the surrounding quote characters.
                StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, "\"ListRecords\"", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                EmptyMessageStylePropertyMetadata = new PropertyMetadata("EmptyMessageStyle", "EmptyMessageStyle", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
                // DesignMode shares the empty second name with Type and MasterEntity and has an
                // empty default text.
                DesignModePropertyMetadata = new PropertyMetadata("DesignMode", "", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, true, null);

                _childWidgetsGetter = obj => obj._childWidgets;
                _childWidgetsSetter = (obj, val) => obj._childWidgets = val;
                _extendedPropertiesGetter = obj => obj._extendedProperties;
                _extendedPropertiesSetter = (obj, val) => obj._extendedProperties = val;

                // The child widget collection is registered under CollectionIndex.Widgets with the
                // name "Widgets", even though the field is _childWidgets. Its element kind type is
                // AbstractTopLevelWidgetKind.
                ChildWidgetsCollectionMetadata = new CollectionMetadata(CollectionIndex.Widgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(AbstractTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);
                // Extended properties use the same shape as the widget collection but declare
                // ExtendedProperty.Kind as their element kind.
                ExtendedPropertiesCollectionMetadata = new CollectionMetadata(CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);

                _sourceRecordListGetter = obj => obj._sourceRecordList;
                _sourceRecordListSetter = (obj, val) => obj._sourceRecordList = val;
                _emptyMessageGetter = obj => obj._emptyMessage;
                _emptyMessageSetter = (obj, val) => obj._emptyMessage = val;
                _lineCountGetter = obj => obj._lineCount;
                _lineCountSetter = (obj, val) => obj._lineCount = val;
                _startIndexGetter = obj => obj._startIndex;
                _startIndexSetter = (obj, val) => obj._startIndex = val;

                // Expression collections pass null for both strings that the widget collections
                // fill with a name and "All". Each declares AbstractExpressionKind as its element
                // kind.
                SourceRecordListCollectionMetadata = new CollectionMetadata(CollectionIndex.SourceRecordList, "SourceRecordList", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, true, true, false, false, false, false, false);
                EmptyMessageCollectionMetadata = new CollectionMetadata(CollectionIndex.EmptyMessage, "EmptyMessage", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);
                LineCountCollectionMetadata = new CollectionMetadata(CollectionIndex.LineCount, "LineCount", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                StartIndexCollectionMetadata = new CollectionMetadata(CollectionIndex.StartIndex, "StartIndex", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);

                // These locals wrap the public members, so descriptor reads and writes pass
                // through property logic, unlike the raw field delegates.
                Func<ListRecords, string> getName = obj => obj.Name;
                Action<ListRecords, string> setName = (obj, val) => obj.SetName(val);
                // No setter local exists for SourceRecordList, EmptyMessage, LineCount or
                // StartIndex; their descriptors receive null in the setter position.
                Func<ListRecords, AbstractExpression> getSourceRecordList = obj => obj.SourceRecordList;
                Func<ListRecords, ListType> getType = obj => obj.Type;
                Action<ListRecords, ListType> setType = (obj, val) => obj.Type = val;
                Func<ListRecords, AbstractEntity> getMasterEntity = obj => obj.MasterEntity;
                Action<ListRecords, AbstractEntity> setMasterEntity = (obj, val) => obj.MasterEntity = val;
                Func<ListRecords, AbstractExpression> getEmptyMessage = obj => obj.EmptyMessage;
                Func<ListRecords, Enumerations.ListRecordsLineSeparator> getLineSeparator = obj => obj.LineSeparator;
                Action<ListRecords, Enumerations.ListRecordsLineSeparator> setLineSeparator = (obj, val) => obj.LineSeparator = val;
                Func<ListRecords, AbstractExpression> getLineCount = obj => obj.LineCount;
                Func<ListRecords, AbstractExpression> getStartIndex = obj => obj.StartIndex;
                Func<ListRecords, string> getStyle = obj => obj.Style;
                Action<ListRecords, string> setStyle = (obj, val) => obj.Style = val;
                Func<ListRecords, string> getEmptyMessageStyle = obj => obj.EmptyMessageStyle;
                Action<ListRecords, string> setEmptyMessageStyle = (obj, val) => obj.EmptyMessageStyle = val;
                Func<ListRecords, Enumerations.DesignMode> getDesignMode = obj => obj.DesignMode;
                Action<ListRecords, Enumerations.DesignMode> setDesignMode = (obj, val) => obj.DesignMode = val;

                // The default callback always returns null, so Name has no descriptor-supplied
                // default.
                NamePropertyDescriptor = new NamePropertyDescriptor<ListRecords>(
                    new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                    o => NamePropertyMetadata, getName, setName);

                // SourceRecordListPropertyMetadata appears twice: once through a lambda that is
                // read on each call, and once as a value captured now. This is why it must already
                // be assigned at this point.
                SourceRecordListPropertyDescriptor = new WidgetSourceRecordListPropertyDescriptor<ListRecords>(
                    new PropertyDescriptorInfo(PropertyType.SourceRecordList, "SourceRecordList", "Source Record List", null, null, false, false, false, true, true, false, false, obj => null, null),
                    o => SourceRecordListPropertyMetadata, getSourceRecordList, null, null, CollectionIndex.SourceRecordList, SourceRecordListPropertyMetadata);

                // Type and MasterEntity use the same ModelObject property type and identical info
                // flags, differing only in names and the value type they expose.
                TypePropertyDescriptor = new ModelObjectPropertyDescriptor<ListRecords, ListType>(
                    new PropertyDescriptorInfo(PropertyType.ModelObject, "Type", "Type", null, null, false, false, true, false, false, true, false, obj => null, null),
                    o => TypePropertyMetadata, getType, setType);

                MasterEntityPropertyDescriptor = new ModelObjectPropertyDescriptor<ListRecords, AbstractEntity>(
                    new PropertyDescriptorInfo(PropertyType.ModelObject, "MasterEntity", "MasterEntity", null, null, false, false, true, false, false, true, false, obj => null, null),
                    o => MasterEntityPropertyMetadata, getMasterEntity, setMasterEntity);

                // The default callback casts its argument to ListRecords and reads
                // EmptyMessageDefaultValue from that instance. Passing any other object type
                // throws an InvalidCastException.
                EmptyMessagePropertyDescriptor = new ExpressionPropertyDescriptor<ListRecords>(
                    new PropertyDescriptorInfo(PropertyType.Expression, "EmptyMessage", "Empty Message", null, null, false, false, false, true, true, true, false, obj => ((ListRecords)obj).EmptyMessageDefaultValue, null),
                    o => EmptyMessagePropertyMetadata, getEmptyMessage, null, null, CollectionIndex.EmptyMessage, EmptyMessagePropertyMetadata, false);

                // LineSeparator's default comes from the instance through the same cast pattern;
                // get and set use the public LineSeparator property.
                LineSeparatorPropertyDescriptor = new EnumPropertyDescriptor<ListRecords, Enumerations.ListRecordsLineSeparator>(
                    new PropertyDescriptorInfo(PropertyType.Enum, "LineSeparator", "Line Separator", null, null, false, false, false, true, true, false, false, obj => ((ListRecords)obj).LineSeparatorDefaultValue, null),
                    o => LineSeparatorPropertyMetadata, getLineSeparator, setLineSeparator);

                // LineCount's default is read per instance from LineCountDefaultValue, and the
                // value lives in the LineCount collection slot.
                LineCountPropertyDescriptor = new ExpressionPropertyDescriptor<ListRecords>(
                    new PropertyDescriptorInfo(PropertyType.Expression, "LineCount", "Line Count", null, null, false, false, false, true, true, false, false, obj => ((ListRecords)obj).LineCountDefaultValue, null),
                    o => LineCountPropertyMetadata, getLineCount, null, null, CollectionIndex.LineCount, LineCountPropertyMetadata, false);

                // StartIndex follows the LineCount pattern with its own collection index and
                // instance default.
                StartIndexPropertyDescriptor = new ExpressionPropertyDescriptor<ListRecords>(
                    new PropertyDescriptorInfo(PropertyType.Expression, "StartIndex", "Start Index", null, null, false, false, false, true, true, false, false, obj => ((ListRecords)obj).StartIndexDefaultValue, null),
                    o => StartIndexPropertyMetadata, getStartIndex, null, null, CollectionIndex.StartIndex, StartIndexPropertyMetadata, false);

                // The display label "Style Classes" differs from the property name "Style"; code
                // that looks descriptors up should use the name, not the label.
                StylePropertyDescriptor = new StylePropertyDescriptor<ListRecords>(
                    new PropertyDescriptorInfo(PropertyType.Style, "Style", "Style Classes", null, null, false, false, false, true, true, true, false, obj => ((ListRecords)obj).StyleDefaultValue, null),
                    o => StylePropertyMetadata, getStyle, setStyle);

                // EmptyMessageStyle's default callback returns null, unlike Style, which asks the
                // instance for a default.
                EmptyMessageStylePropertyDescriptor = new StylePropertyDescriptor<ListRecords>(
                    new PropertyDescriptorInfo(PropertyType.Style, "EmptyMessageStyle", "Empty Message Style", null, null, false, false, false, true, true, true, false, obj => null, null),
                    o => EmptyMessageStylePropertyMetadata, getEmptyMessageStyle, setEmptyMessageStyle);

                // DesignMode's info passes false in the flag positions where the other descriptors
                // here pass true.
                DesignModePropertyDescriptor = new EnumPropertyDescriptor<ListRecords, Enumerations.DesignMode>(
                    new PropertyDescriptorInfo(PropertyType.Enum, "DesignMode", "Design Mode", null, null, false, false, false, false, false, false, false, obj => ((ListRecords)obj).DesignModeDefaultValue, null),
                    o => DesignModePropertyMetadata, getDesignMode, setDesignMode);
            }

            // Expression properties are always overwritten with their defaults, while the enum and
            // style values are only replaced when still unset. For example, a LineSeparator left
            // at the enum's zero value becomes LineSeparatorDefaultValue, but a nonzero value
            // already assigned is kept.
            private void InitializeDefaultValues() {
                SetEmptyMessage(EmptyMessageDefaultValue);
                // default(enum) is the zero value, so a stored zero counts as unset and is
                // replaced.
                if (LineSeparator == default(Enumerations.ListRecordsLineSeparator)) {
                    LineSeparator = LineSeparatorDefaultValue;
                }
                // Replaces any existing line-count expression, regardless of its current state.
                SetLineCount(LineCountDefaultValue);
                SetStartIndex(StartIndexDefaultValue);
                // Only a null Style is replaced; any non-null string already set is left in place.
                if (Style == null) {
                    Style = StyleDefaultValue;
                }
                // Same zero-means-unset test as LineSeparator, applied to DesignMode.
                if (DesignMode == default(Enumerations.DesignMode)) {
                    DesignMode = DesignModeDefaultValue;
                }
            }

            // Typed overloads exist for each allowed parent kind; each casts to
            // IParent<AbstractTopLevelWidget> and forwards. The cast is checked at runtime, so a
            // parent type not implementing that interface throws InvalidCastException. A null
            // parent passes through the cast unchanged.
            public ListRecords(Nodes.AbstractWebContentNode parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {
            }

            public ListRecords(CustomPlaceholderWidget parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {
            }

            public ListRecords(AbstractCell parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {
            }

            public ListRecords(AbstractContainer parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {
            }

            public ListRecords(IfBranch parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {
            }

            // A ListRecords may itself be the parent of another ListRecords.
            public ListRecords(ListRecords parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {
            }

            public ListRecords(Link parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {
            }

            public ListRecords(EmailLink parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {
            }

            public ListRecords(Placeholder parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {
            }

            public ListRecords(PlaceholderArgument parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {
            }

            // The collections are set before the lock is taken, so SetName, the default
            // initialisation and OnAfterInit all run with non-null sequences.
            public ListRecords(IParent<AbstractTopLevelWidget> parent, string name) : base(parent) {
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                // The write lock is held for the whole naming and initialisation sequence. The
                // finally block releases it even if SetName or a default setter throws.
                EnterWriteLock();
                try {
                    // The name is set first, defaults second and OnAfterInit last, so the hook
                    // sees a named, fully defaulted widget.
                    SetName(name);
                    InitializeDefaultValues();
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }

            // This private constructor takes only a key. It takes no lock, sets no name and
            // applies no defaults, so every field other than the two collections stays at its
            // language default here.
            private ListRecords(ObjectKey key) : base(key) {
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
            }

            // The constructor takes an explicit key and repeats the public constructor's sequence:
            // empty collections, then SetName, defaults and OnAfterInit under the write lock.
            [ModelAPIConstructor]
            internal ListRecords(IParent<AbstractTopLevelWidget> parent, ObjectKey key, string name) : base(parent, key) {
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                EnterWriteLock();
                try {
                    SetName(name);
                    InitializeDefaultValues();
                    // OnAfterInit still runs inside the lock, after defaults are in place,
                    // matching the public constructor.
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }
        }
    }
}
