/*
 * Describes a web widget that shows a table of records to the model framework. It covers how the
 * widget's name, list type, entity, style strings, design mode, header and data rows and
 * expression-valued properties are stored, defaulted and exposed. Static getter/setter delegate
 * pairs reach straight into the private backing fields, while PropertyMetadata and
 * CollectionMetadata objects hold per-property and per-collection settings. Descriptors tie each
 * property's label, metadata, accessors and default-value callback together. Some descriptors take
 * metadata objects as direct arguments, and static initializers in one file run in textual order,
 * so those metadata fields must stay declared above the descriptors.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using BridaNia.Model;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Expressions;
using static ServiceStudio.Model.Collections;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.UI.Web;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using DesignMode = BridaNia.Model.Implementation.Enumerations.DesignMode;
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		#region TableRecords
		public sealed partial class TableRecords : AbstractTable, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.ITableRecordsWidget, BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature, ServiceStudio.Model.Interfaces.IRecordListCompositeWidget, ServiceStudio.Model.Interfaces.ICompositeWidget, ServiceStudio.Model.Interfaces.IWidgetWithDataSource, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.UI.IWidgetWithDataSource, ServiceStudio.PluginAPI.Model.UI.IWidgetWithIterator, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidgetWithDesignMode, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecords, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithTypeDependentOnRecordDefinition, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor
		{
			#region Properties
			// Each delegate pair like this one reads or writes the private backing field directly,
			// so callers holding them skip whatever the public property or Set method does. They
			// are static and shared by every instance.
			public static readonly Func<TableRecords, string> _nameGetter = delegate(TableRecords obj) { return obj._name; };
			public static readonly Action<TableRecords, string> _nameSetter = delegate(TableRecords obj, string val) { obj._name = val; };

			// The ListType is held as a plain field and follows the same direct-field pattern as
			// the name pair.
			public static readonly Func<TableRecords, ListType> _typeGetter = delegate(TableRecords obj) { return obj._type; };
			public static readonly Action<TableRecords, ListType> _typeSetter = delegate(TableRecords obj, ListType val) { obj._type = val; };

			// The MasterEntity and Type descriptors below assign through the public properties
			// rather than through these field delegates.
			public static readonly Func<TableRecords, AbstractEntity> _masterEntityGetter = delegate(TableRecords obj) { return obj._masterEntity; };
			public static readonly Action<TableRecords, AbstractEntity> _masterEntitySetter = delegate(TableRecords obj, AbstractEntity val) { obj._masterEntity = val; };

			// ShowHeader is a plain bool, so its unset value false cannot be told apart from an
			// explicit false. InitializeDefaultValues relies on this.
			public static readonly Func<TableRecords, bool> _showHeaderGetter = delegate(TableRecords obj) { return obj._showHeader; };
			public static readonly Action<TableRecords, bool> _showHeaderSetter = delegate(TableRecords obj, bool val) { obj._showHeader = val; };

			// The four style strings use null to mean unset, and InitializeDefaultValues fills
			// each null from the matching default member.
			public static readonly Func<TableRecords, string> _styleGetter = delegate(TableRecords obj) { return obj._style; };
			public static readonly Action<TableRecords, string> _styleSetter = delegate(TableRecords obj, string val) { obj._style = val; };

			public static readonly Func<TableRecords, string> _headerStyleGetter = delegate(TableRecords obj) { return obj._headerStyle; };
			public static readonly Action<TableRecords, string> _headerStyleSetter = delegate(TableRecords obj, string val) { obj._headerStyle = val; };

			public static readonly Func<TableRecords, string> _oddLineStyleGetter = delegate(TableRecords obj) { return obj._oddLineStyle; };
			public static readonly Action<TableRecords, string> _oddLineStyleSetter = delegate(TableRecords obj, string val) { obj._oddLineStyle = val; };

			public static readonly Func<TableRecords, string> _evenLineStyleGetter = delegate(TableRecords obj) { return obj._evenLineStyle; };
			public static readonly Action<TableRecords, string> _evenLineStyleSetter = delegate(TableRecords obj, string val) { obj._evenLineStyle = val; };

			// The zero value of DesignMode, default(DesignMode), is treated as unset by
			// InitializeDefaultValues.
			public static readonly Func<TableRecords, DesignMode> _designModeGetter = delegate(TableRecords obj) { return obj._designMode; };
			public static readonly Action<TableRecords, DesignMode> _designModeSetter = delegate(TableRecords obj, DesignMode val) { obj._designMode = val; };

			// PropertyMetadata arguments are positional: a property name, a second name string, a
			// boolean, the default value as text, fourteen booleans and a trailing null. Changing
			// a flag means counting positions, and in this file only Name passes true in the first
			// boolean slot.
			public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
			public static readonly PropertyMetadata SourceRecordListPropertyMetadata = new PropertyMetadata("SourceRecordList", "SourceRecordList", false, string.Empty, true, false, false, false, false, true, true, false, false, false, false, false, false, false, null);
			// Type, MasterEntity and DesignMode pass an empty second name and an empty default
			// text, unlike the properties whose defaults are written as expression text.
			public static readonly PropertyMetadata TypePropertyMetadata = new PropertyMetadata("Type", "", false, string.Empty, true, true, true, true, true, false, true, false, false, false, false, false, false, true, null);
			public static readonly PropertyMetadata MasterEntityPropertyMetadata = new PropertyMetadata("MasterEntity", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
			// The default is stored as expression source text. The C# literal contains escaped
			// backslashes, so the stored text itself has a backslash before each quote character.
			public static readonly PropertyMetadata EmptyMessagePropertyMetadata = new PropertyMetadata("EmptyMessage", "EmptyMessage", false, "\\\"No items to show...\\\"", true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
			// Numeric defaults are plain expression texts: "50" for LineCount and "0" for
			// StartIndex.
			public static readonly PropertyMetadata LineCountPropertyMetadata = new PropertyMetadata("LineCount", "LineCount", false, "50", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			public static readonly PropertyMetadata StartIndexPropertyMetadata = new PropertyMetadata("StartIndex", "StartIndex", false, "0", true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
			// ShowHeader's default text is "true", matching a header that is shown unless turned
			// off.
			public static readonly PropertyMetadata ShowHeaderPropertyMetadata = new PropertyMetadata("ShowHeader", "ShowHeader", false, "true", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			// Style defaults are quoted. For example, "\"TableRecords\"" yields the text
			// "TableRecords" with its surrounding quotes, which is the form of a string literal
			// expression.
			public static readonly PropertyMetadata StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, "\"TableRecords\"", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			public static readonly PropertyMetadata HeaderStylePropertyMetadata = new PropertyMetadata("HeaderStyle", "HeaderStyle", false, "\"TableRecords_Header\"", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			public static readonly PropertyMetadata OddLineStylePropertyMetadata = new PropertyMetadata("OddLineStyle", "OddLineStyle", false, "\"TableRecords_OddLine\"", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			// The second argument here is spelled "EventLineStyle", which differs from the first
			// argument. Any lookup by the second string has to use that spelling.
			public static readonly PropertyMetadata EvenLineStylePropertyMetadata = new PropertyMetadata("EvenLineStyle", "EventLineStyle", false, "\"TableRecords_EvenLine\"", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			public static readonly PropertyMetadata DesignModePropertyMetadata = new PropertyMetadata("DesignMode", "", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, true, null);

			// The header row and the data row are each a single child object held in a field. Each
			// is also described by a CollectionMetadata below, keyed by a CollectionIndex.
			public static readonly Func<TableRecords, TableRecordsHeaderRow> _headerRowGetter = delegate(TableRecords obj) { return obj._headerRow; };
			public static readonly Action<TableRecords, TableRecordsHeaderRow> _headerRowSetter = delegate(TableRecords obj, TableRecordsHeaderRow val) { obj._headerRow = val; };

			public static readonly Func<TableRecords, TableRecordsDataRow> _dataRowGetter = delegate(TableRecords obj) { return obj._dataRow; };
			public static readonly Action<TableRecords, TableRecordsDataRow> _dataRowSetter = delegate(TableRecords obj, TableRecordsDataRow val) { obj._dataRow = val; };

			// Row collections are typed by the nested Kind of each row class and pass "All" as
			// their string argument. The remaining positional booleans are the same for both rows.
			public static readonly CollectionMetadata HeaderRowCollectionMetadata = new CollectionMetadata(CollectionIndex.HeaderRow, "HeaderRow", false, false, true, true, false, false, false, null, "All", false, typeof(TableRecordsHeaderRow.Kind), false, false, false, false, false, false, false, false, false, false);
			public static readonly CollectionMetadata DataRowCollectionMetadata = new CollectionMetadata(CollectionIndex.DataRow, "DataRow", false, false, true, true, false, false, false, null, "All", false, typeof(TableRecordsDataRow.Kind), false, false, false, false, false, false, false, false, false, false);

			// Expression-valued properties are held as AbstractExpression fields. Their
			// descriptors pass null in the two slots after the getter and identify the value by
			// CollectionIndex instead.
			public static readonly Func<TableRecords, AbstractExpression> _sourceRecordListGetter = delegate(TableRecords obj) { return obj._sourceRecordList; };
			public static readonly Action<TableRecords, AbstractExpression> _sourceRecordListSetter = delegate(TableRecords obj, AbstractExpression val) { obj._sourceRecordList = val; };

			public static readonly Func<TableRecords, AbstractExpression> _emptyMessageGetter = delegate(TableRecords obj) { return obj._emptyMessage; };
			public static readonly Action<TableRecords, AbstractExpression> _emptyMessageSetter = delegate(TableRecords obj, AbstractExpression val) { obj._emptyMessage = val; };

			public static readonly Func<TableRecords, AbstractExpression> _lineCountGetter = delegate(TableRecords obj) { return obj._lineCount; };
			public static readonly Action<TableRecords, AbstractExpression> _lineCountSetter = delegate(TableRecords obj, AbstractExpression val) { obj._lineCount = val; };

			public static readonly Func<TableRecords, AbstractExpression> _startIndexGetter = delegate(TableRecords obj) { return obj._startIndex; };
			public static readonly Action<TableRecords, AbstractExpression> _startIndexSetter = delegate(TableRecords obj, AbstractExpression val) { obj._startIndex = val; };

			// All four expression collections use AbstractExpressionKind as their type.
			// SourceRecordList sets two of the trailing flags, EmptyMessage and StartIndex set
			// one, and LineCount sets none.
			public static readonly CollectionMetadata SourceRecordListCollectionMetadata = new CollectionMetadata(CollectionIndex.SourceRecordList, "SourceRecordList", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, true, true, false, false, false, false, false);
			public static readonly CollectionMetadata EmptyMessageCollectionMetadata = new CollectionMetadata(CollectionIndex.EmptyMessage, "EmptyMessage", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);
			public static readonly CollectionMetadata LineCountCollectionMetadata = new CollectionMetadata(CollectionIndex.LineCount, "LineCount", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
			public static readonly CollectionMetadata StartIndexCollectionMetadata = new CollectionMetadata(CollectionIndex.StartIndex, "StartIndex", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);

			// The three expression values are reset unconditionally, while scalar values are
			// filled only when they still hold their unset value. Calling this after loading
			// therefore overwrites those expressions but keeps non-default scalars.
			private void InitializeDefaultValues()
			{
				SetEmptyMessage(EmptyMessageDefaultValue);
				SetLineCount(LineCountDefaultValue);
				SetStartIndex(StartIndexDefaultValue);

				// Because false is a bool's unset value, an explicit ShowHeader of false is
				// replaced here too. A widget with ShowHeader set to false ends up holding
				// ShowHeaderDefaultValue.
				if (!ShowHeader) ShowHeader = ShowHeaderDefaultValue;
				// Only null is treated as unset, so an empty style string is kept as it is.
				if (Style == null) Style = StyleDefaultValue;
				if (HeaderStyle == null) HeaderStyle = HeaderStyleDefaultValue;
				if (OddLineStyle == null) OddLineStyle = OddLineStyleDefaultValue;
				if (EvenLineStyle == null) EvenLineStyle = EvenLineStyleDefaultValue;
				// Any instance still holding the zero enum value receives DesignModeDefaultValue;
				// every other DesignMode is left untouched.
				if (DesignMode == default(DesignMode)) DesignMode = DesignModeDefaultValue;
			}
			#endregion

			#region Construction & Initialization
			// Each overload casts its typed parent to IParent<AbstractTopLevelWidget>, which
			// selects the single shared constructor, so every parent kind goes through one
			// initialization path. A null parent passes through the cast as null.
			public TableRecords(Nodes.AbstractWebContentNode parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name){}
			public TableRecords(CustomPlaceholderWidget parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name){}
			public TableRecords(AbstractCell parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name){}
			public TableRecords(AbstractContainer parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name){}
			#endregion

			#region Descriptors
			// Name edits go through SetName rather than the Name property setter, and the
			// default-value callback returns null.
			public static readonly NamePropertyDescriptor<TableRecords> NamePropertyDescriptor = new NamePropertyDescriptor<TableRecords>(
				new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null),
				o => NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val));

			// Both accessor slots after the getter are null, and the value is located by
			// CollectionIndex.SourceRecordList. The metadata object is passed directly rather than
			// through a lambda, so its field must already be initialized when this line runs.
			public static readonly WidgetSourceRecordListPropertyDescriptor<TableRecords> SourceRecordListPropertyDescriptor = new WidgetSourceRecordListPropertyDescriptor<TableRecords>(
				new PropertyDescriptorInfo(PropertyType.SourceRecordList, "SourceRecordList", "Source Record List", null, null, false, false, false, true, true, false, false, obj => null),
				o => SourceRecordListPropertyMetadata, obj => obj.SourceRecordList, null, null, CollectionIndex.SourceRecordList, SourceRecordListPropertyMetadata);

			// The default-value callback returns null, so Type has no default; values are assigned
			// through the public Type property.
			public static readonly ModelObjectPropertyDescriptor<TableRecords, ListType> TypePropertyDescriptor = new ModelObjectPropertyDescriptor<TableRecords, ListType>(
				new PropertyDescriptorInfo(PropertyType.Type, "Type", "Type", null, null, false, false, true, false, false, true, false, obj => null),
				o => TypePropertyMetadata, obj => obj.Type, (obj, val) => obj.Type = val);

			// This descriptor reuses PropertyType.Type, so code that switches only on PropertyType
			// cannot tell it from the Type descriptor. Its internal name "MasterEntity" is what
			// distinguishes them.
			public static readonly ModelObjectPropertyDescriptor<TableRecords, AbstractEntity> MasterEntityPropertyDescriptor = new ModelObjectPropertyDescriptor<TableRecords, AbstractEntity>(
				new PropertyDescriptorInfo(PropertyType.Type, "MasterEntity", "MasterEntity", null, null, false, false, true, false, false, true, false, obj => null),
				o => MasterEntityPropertyMetadata, obj => obj.MasterEntity, (obj, val) => obj.MasterEntity = val);

			// The default-value callback casts its argument to TableRecords and reads that
			// instance's EmptyMessageDefaultValue, so the default is fetched per instance each
			// time it is asked for. The metadata is passed directly here as well.
			public static readonly ExpressionPropertyDescriptor<TableRecords> EmptyMessagePropertyDescriptor = new ExpressionPropertyDescriptor<TableRecords>(
				new PropertyDescriptorInfo(PropertyType.Expression, "EmptyMessage", "Empty Message", null, null, false, false, false, true, true, true, false, obj => ((TableRecords)obj).EmptyMessageDefaultValue),
				o => EmptyMessagePropertyMetadata, obj => obj.EmptyMessage, null, null, CollectionIndex.EmptyMessage, EmptyMessagePropertyMetadata, false);

			// LineCount is defined like EmptyMessage except for one PropertyDescriptorInfo flag,
			// which is false here and true for EmptyMessage.
			public static readonly ExpressionPropertyDescriptor<TableRecords> LineCountPropertyDescriptor = new ExpressionPropertyDescriptor<TableRecords>(
				new PropertyDescriptorInfo(PropertyType.Expression, "LineCount", "Line Count", null, null, false, false, false, true, true, false, false, obj => ((TableRecords)obj).LineCountDefaultValue),
				o => LineCountPropertyMetadata, obj => obj.LineCount, null, null, CollectionIndex.LineCount, LineCountPropertyMetadata, false);

			// StartIndex shares the flag pattern of LineCount and takes its default from
			// StartIndexDefaultValue through the same cast-and-read callback.
			public static readonly ExpressionPropertyDescriptor<TableRecords> StartIndexPropertyDescriptor = new ExpressionPropertyDescriptor<TableRecords>(
				new PropertyDescriptorInfo(PropertyType.Expression, "StartIndex", "Start Index", null, null, false, false, false, true, true, false, false, obj => ((TableRecords)obj).StartIndexDefaultValue),
				o => StartIndexPropertyMetadata, obj => obj.StartIndex, null, null, CollectionIndex.StartIndex, StartIndexPropertyMetadata, false);

			// Reads and writes go through the ShowHeader property, and the default comes from
			// ShowHeaderDefaultValue on the instance passed in.
			public static readonly BooleanPropertyDescriptor<TableRecords> ShowHeaderPropertyDescriptor = new BooleanPropertyDescriptor<TableRecords>(
				new PropertyDescriptorInfo(PropertyType.ShowHeader, "ShowHeader", "Show Header", null, null, false, false, false, true, true, false, false, obj => ((TableRecords)obj).ShowHeaderDefaultValue),
				o => ShowHeaderPropertyMetadata, obj => obj.ShowHeader, (obj, val) => obj.ShowHeader = val);

			// The four style descriptors differ only in names, labels, accessors and default
			// member. Display labels can differ from internal names; for example, "Style" is shown
			// as "Style Classes".
			public static readonly StylePropertyDescriptor<TableRecords> StylePropertyDescriptor = new StylePropertyDescriptor<TableRecords>(
				new PropertyDescriptorInfo(PropertyType.Style, "Style", "Style Classes", null, null, false, false, false, true, true, true, false, obj => ((TableRecords)obj).StyleDefaultValue),
				o => StylePropertyMetadata, obj => obj.Style, (obj, val) => obj.Style = val);

			public static readonly StylePropertyDescriptor<TableRecords> HeaderStylePropertyDescriptor = new StylePropertyDescriptor<TableRecords>(
				new PropertyDescriptorInfo(PropertyType.Style, "HeaderStyle", "Header Style", null, null, false, false, false, true, true, true, false, obj => ((TableRecords)obj).HeaderStyleDefaultValue),
				o => HeaderStylePropertyMetadata, obj => obj.HeaderStyle, (obj, val) => obj.HeaderStyle = val);

			public static readonly StylePropertyDescriptor<TableRecords> OddLineStylePropertyDescriptor = new StylePropertyDescriptor<TableRecords>(
				new PropertyDescriptorInfo(PropertyType.Style, "OddLineStyle", "Odd Line Style", null, null, false, false, false, true, true, true, false, obj => ((TableRecords)obj).OddLineStyleDefaultValue),
				o => OddLineStylePropertyMetadata, obj => obj.OddLineStyle, (obj, val) => obj.OddLineStyle = val);

			public static readonly StylePropertyDescriptor<TableRecords> EvenLineStylePropertyDescriptor = new StylePropertyDescriptor<TableRecords>(
				new PropertyDescriptorInfo(PropertyType.Style, "EvenLineStyle", "Even Line Style", null, null, false, false, false, true, true, true, false, obj => ((TableRecords)obj).EvenLineStyleDefaultValue),
				o => EvenLineStylePropertyMetadata, obj => obj.EvenLineStyle, (obj, val) => obj.EvenLineStyle = val);

			// DesignMode passes false in the PropertyDescriptorInfo flags that the other
			// descriptors here set to true. Its default comes from DesignModeDefaultValue, the
			// same value InitializeDefaultValues uses.
			public static readonly EnumPropertyDescriptor<TableRecords, DesignMode> DesignModePropertyDescriptor = new EnumPropertyDescriptor<TableRecords, DesignMode>(
				new PropertyDescriptorInfo(PropertyType.DesignMode, "DesignMode", "Design Mode", null, null, false, false, false, false, false, false, false, obj => ((TableRecords)obj).DesignModeDefaultValue),
				o => DesignModePropertyMetadata, obj => obj.DesignMode, (obj, val) => obj.DesignMode = val);
			#endregion
		}
		#endregion
	}
}
