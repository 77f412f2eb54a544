namespace ServiceStudio.Model
{
	using BridaNia.MetaModel;
	using BridaNia.MetaModel.Enumerations;
	using BridaNia.MetaModel.ModelFeatures;
	using BridaNia.Model.Implementation;
	using BridaNia.Model.Implementation.Enumerations;
	using BridaNia.ObjectKeys;
	using BridaNia.RuntimeCommon;
	using BridaNia.SOAP.Introspection;
	using ServiceStudio.CopyPaste;
	using ServiceStudio.DragDrop;
	using ServiceStudio.Expressions;
	using ServiceStudio.Import;
	using ServiceStudio.Model.Exceptions;
	using ServiceStudio.Model.HtmlModel;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.Model.PropertyDescriptors;
	using ServiceStudio.PluginAPI;
	using ServiceStudio.PluginAPI.Commands;
	using ServiceStudio.PluginAPI.DragDrop;
	using ServiceStudio.PluginAPI.Model.UI;
	using ServiceStudio.Serialization;
	using ServiceStudio.Undo;
	using ServiceStudio.Verify;
	using ServiceStudio.WeakReferences;
	using BridaNia.Model.Implementation.Keys;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

	public static partial class SMSWidgets
	{

		///<summary>
		///ListRecords
		///</summary>
		public sealed partial class ListRecords : AbstractTopLevelWidget, ITopLevelSMSWidgetParent, IRecordListCompositeWidget, global::ServiceStudio.Model.Interfaces.IWidgetWithDataSource, IHtmlElementWidget, IObjectWithTypeDependentOnRecordDefinition
		{
			private static readonly Func<ListRecords, string> _nameGetter;
			private static readonly Func<ListRecords, ListType> _typeGetter;
			private static readonly Func<ListRecords, string> _emptyMessageGetter;
			private static readonly Func<ListRecords, AbstractEntity> _masterEntityGetter;
			private static readonly Func<ListRecords, ISSSequence<AbstractTopLevelWidget>> _childWidgetsGetter;
			private static readonly Func<ListRecords, AbstractExpression> _sourceRecordListGetter;
			private static readonly Func<ListRecords, AbstractExpression> _lineCountGetter;
			private static readonly Func<ListRecords, AbstractExpression> _startIndexGetter;
			private static readonly Action<ListRecords, string> _nameSetter;
			private static readonly Action<ListRecords, ListType> _typeSetter;
			private static readonly Action<ListRecords, string> _emptyMessageSetter;
			private static readonly Action<ListRecords, AbstractEntity> _masterEntitySetter;
			private static readonly Action<ListRecords, ISSSequence<AbstractTopLevelWidget>> _childWidgetsSetter;
			private static readonly Action<ListRecords, AbstractExpression> _sourceRecordListSetter;
			private static readonly Action<ListRecords, AbstractExpression> _lineCountSetter;
			private static readonly Action<ListRecords, AbstractExpression> _startIndexSetter;
			private static readonly Func<ListRecords, SMSListRecordsLineSeparator> _lineSeparatorGetter;
			private static readonly Action<ListRecords, SMSListRecordsLineSeparator> _lineSeparatorSetter;

			/// <summary>
			/// Source Record List must be a list, while Line Count and Start Index must be
			/// integers. Any other expression is left to the base class.
			/// </summary>
			public override sealed RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
			{
				PropertyDescriptor exprDesc = exprProperty.AsPropertyDescriptor;
				if (exprDesc == SourceRecordListPropertyDescriptor)
				{
					return new RequiredTypes(this.OwnerESpace, new TypeKind[] {
							TypeKind.List});
				}

				if (exprDesc == LineCountPropertyDescriptor)
				{
					return new RequiredTypes(this.OwnerESpace, new TypeKind[] {
							TypeKind.Integer});
				}

				if (exprDesc == StartIndexPropertyDescriptor)
				{
					return new RequiredTypes(this.OwnerESpace, new TypeKind[] {
							TypeKind.Integer});
				}

				return base.GetRequiredExpressionTypes(exprProperty);
			}

			/// <summary>
			/// Only the three expression properties of this widget get their own mandatory-value
			/// messages. Everything else is handled by the base class.
			/// </summary>
			public override sealed void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
			{
				PropertyDescriptor exprDesc = exprProperty.AsPropertyDescriptor;
				if (exprDesc == SourceRecordListPropertyDescriptor)
				{
					SourceRecordListPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
				}
				else if (exprDesc == LineCountPropertyDescriptor)
				{
					LineCountPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
				}
				else if (exprDesc == StartIndexPropertyDescriptor)
				{
					StartIndexPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
				}
				else
				{
					base.ValidateMandatoryOfExpression(exprProperty, addMessage);
				}
				
			}

			#region Default property values

			/// <summary>
			/// This matches the EmptyMessagePropertyMetadata default, which stores the same text as
			/// a quoted literal. Change both together.
			/// </summary>
			public string EmptyMessageDefaultValue
			{
				get
				{
					return "No items to show...";
				}

			}

			public SMSListRecordsLineSeparator LineSeparatorDefaultValue
			{
				get
				{
					return SMSListRecordsLineSeparator.None;
				}

			}

			/// <summary>
			/// Kept as text because Line Count is an expression. This must stay equal to the "50"
			/// default in LineCountPropertyMetadata.
			/// </summary>
			public string LineCountDefaultValue
			{
				get
				{
					return "50";
				}

			}

			/// <summary>
			/// Expression text for Start Index. This must stay equal to the "0" default in
			/// StartIndexPropertyMetadata.
			/// </summary>
			public string StartIndexDefaultValue
			{
				get
				{
					return "0";
				}

			}

			private void InitializeDefaultValues()
			{
				// Only a null message is replaced. An empty string stays as it is.
				if ((this.EmptyMessage == null))
				{
					this.EmptyMessage = this.EmptyMessageDefaultValue;
				}

				if ((this.LineSeparator == SMSListRecordsLineSeparator.None))
				{
					this.LineSeparator = this.LineSeparatorDefaultValue;
				}

				// Line Count and Start Index are always overwritten with the defaults, unlike the
				// two properties above, which keep any value already set. They are set as
				// expression text ("50" and "0") through their setters, not as raw fields.
				this.SetLineCount(this.LineCountDefaultValue);
				this.SetStartIndex(this.StartIndexDefaultValue);
			}

			#endregion Default property values

			#region Property metadata

			///<summary>
			///PropertyMetadata for the Name property.
			///This serves as metadata for all properties and properties of related objects
			///</summary>
			public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false);

			///<summary>
			///PropertyMetadata for the SourceRecordList property.
			///This serves as metadata for all properties and properties of related objects
			///</summary>
			public static readonly PropertyMetadata SourceRecordListPropertyMetadata = new PropertyMetadata("SourceRecordList", "SourceRecordList", false, string.Empty, true, false, false, false, false, true, false, false, false, false, false, false, false, false);

			///<summary>
			///PropertyMetadata for the Type property.
			///This serves as metadata for all properties and properties of related objects
			///</summary>
			public static readonly PropertyMetadata TypePropertyMetadata = new PropertyMetadata("Type", string.Empty, false, string.Empty, true, true, true, true, true, false, false, false, false, false, false, false, false, true);

			///<summary>
			///PropertyMetadata for the EmptyMessage property.
			///This serves as metadata for all properties and properties of related objects
			///</summary>
			public static readonly PropertyMetadata EmptyMessagePropertyMetadata = new PropertyMetadata("EmptyMessage", "EmptyMessage", false, "\"No items to show...\"", false, false, false, false, false, false, false, false, false, false, false, false, false, false);

			///<summary>
			///PropertyMetadata for the LineSeparator property.
			///This serves as metadata for all properties and properties of related objects
			///</summary>
			public static readonly PropertyMetadata LineSeparatorPropertyMetadata = new PropertyMetadata("LineSeparator", "LineSeparator", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false);

			///<summary>
			///PropertyMetadata for the LineCount property.
			///This serves as metadata for all properties and properties of related objects
			///</summary>
			public static readonly PropertyMetadata LineCountPropertyMetadata = new PropertyMetadata("LineCount", "LineCount", false, "50", true, false, false, false, false, false, false, false, false, false, false, false, false, false);

			///<summary>
			///PropertyMetadata for the StartIndex property.
			///This serves as metadata for all properties and properties of related objects
			///</summary>
			public static readonly PropertyMetadata StartIndexPropertyMetadata = new PropertyMetadata("StartIndex", "StartIndex", false, "0", true, false, false, false, false, false, false, false, false, false, false, false, false, false);

			///<summary>
			///PropertyMetadata for the MasterEntity property.
			///This serves as metadata for all properties and properties of related objects
			///</summary>
			public static readonly PropertyMetadata MasterEntityPropertyMetadata = new PropertyMetadata("MasterEntity", string.Empty, false, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, true);

			#endregion Property metadata

			#region Collection properties Metadata

			///<summary>
			///CollectionMetadata for the ChildWidgets property
			///This serves as access metadata for all collection types for the current model class.
			///</summary>
			public static readonly CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(CollectionIndex.Widgets, "Widgets", false, false, true, false, false, false, false, null, "All", false, typeof(AbstractTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);

			///<summary>
			///CollectionMetadata for the SourceRecordList property
			///This serves as access metadata for all collection types for the current model class.
			///</summary>
			public static readonly CollectionMetadata SourceRecordListCollectionMetadata = new CollectionMetadata(CollectionIndex.SourceRecordList, "SourceRecordList", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, true, false, false, false, false, false, false);

			///<summary>
			///CollectionMetadata for the LineCount property
			///This serves as access metadata for all collection types for the current model class.
			///</summary>
			public static readonly CollectionMetadata LineCountCollectionMetadata = new CollectionMetadata(CollectionIndex.LineCount, "LineCount", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

			///<summary>
			///CollectionMetadata for the StartIndex property
			///This serves as access metadata for all collection types for the current model class.
			///</summary>
			public static readonly CollectionMetadata StartIndexCollectionMetadata = new CollectionMetadata(CollectionIndex.StartIndex, "StartIndex", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

			#endregion Collection properties Metadata

			#region Property descriptors

			///<summary>
			///A property Descriptor for the Name Property
			///This serves as a metadata descriptor for all properties and properties of related objects
			///</summary>
			public static readonly NamePropertyDescriptor<ListRecords> NamePropertyDescriptor = new NamePropertyDescriptor<ListRecords>(new PropertyDescriptorInfo(PropertyType.Text, "Name", "Name", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), (ListRecords o) => NamePropertyMetadata, (ListRecords obj) => obj.Name, (ListRecords obj, string val) => obj.SetName(val));

			///<summary>
			///A property Descriptor for the SourceRecordList Property
			///This serves as a metadata descriptor for all properties and properties of related objects
			///</summary>
			public static readonly WidgetSourceRecordListPropertyDescriptor<ListRecords> SourceRecordListPropertyDescriptor = new WidgetSourceRecordListPropertyDescriptor<ListRecords>(new PropertyDescriptorInfo(PropertyType.Expression, "SourceRecordList", "Source Record List", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), (ListRecords o) => SourceRecordListPropertyMetadata, (ListRecords obj) => obj.SourceRecordList, null, null, CollectionIndex.SourceRecordList, ListRecords.SourceRecordListPropertyMetadata);

			///<summary>
			///A property Descriptor for the Type Property
			///This serves as a metadata descriptor for all properties and properties of related objects
			///</summary>
			public static readonly ModelObjectPropertyDescriptor<ListRecords, ListType> TypePropertyDescriptor = new ModelObjectPropertyDescriptor<ListRecords, ListType>(new PropertyDescriptorInfo(PropertyType.ModelReference, "Type", "Type", null, null, false, false, true, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), (ListRecords o) => TypePropertyMetadata, (ListRecords obj) => obj.Type, (ListRecords obj, ListType val) => { obj.Type = val; });

			///<summary>
			///A property Descriptor for the EmptyMessage Property
			///This serves as a metadata descriptor for all properties and properties of related objects
			///</summary>
			public static readonly StringPropertyDescriptor<ListRecords> EmptyMessagePropertyDescriptor = new StringPropertyDescriptor<ListRecords>(new PropertyDescriptorInfo(PropertyType.String, "EmptyMessage", "Empty Message", null, null, false, false, false, true, true, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => ((ListRecords)obj).EmptyMessageDefaultValue, null), (ListRecords o) => EmptyMessagePropertyMetadata, (ListRecords obj) => obj.EmptyMessage, (ListRecords obj, string val) => obj.EmptyMessage = val, false);

			///<summary>
			///A property Descriptor for the LineSeparator Property
			///This serves as a metadata descriptor for all properties and properties of related objects
			///</summary>
			public static readonly EnumPropertyDescriptor<ListRecords, SMSListRecordsLineSeparator> LineSeparatorPropertyDescriptor = new EnumPropertyDescriptor<ListRecords, SMSListRecordsLineSeparator>(new PropertyDescriptorInfo(PropertyType.ZeroBasedEnumeration, "LineSeparator", "Line Separator", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => ((ListRecords)obj).LineSeparatorDefaultValue, null), (ListRecords o) => LineSeparatorPropertyMetadata, (ListRecords obj) => obj.LineSeparator, (ListRecords obj, SMSListRecordsLineSeparator val) => obj.LineSeparator = val);

			///<summary>
			///A property Descriptor for the LineCount Property
			///This serves as a metadata descriptor for all properties and properties of related objects
			///</summary>
			public static readonly ExpressionPropertyDescriptor<ListRecords> LineCountPropertyDescriptor = new ExpressionPropertyDescriptor<ListRecords>(new PropertyDescriptorInfo(PropertyType.Integer, "LineCount", "Line Count", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => ((ListRecords)obj).LineCountDefaultValue, null), (ListRecords o) => LineCountPropertyMetadata, (ListRecords obj) => obj.LineCount, null, null, CollectionIndex.LineCount, ListRecords.LineCountPropertyMetadata, false);

			///<summary>
			///A property Descriptor for the StartIndex Property
			///This serves as a metadata descriptor for all properties and properties of related objects
			///</summary>
			public static readonly ExpressionPropertyDescriptor<ListRecords> StartIndexPropertyDescriptor = new ExpressionPropertyDescriptor<ListRecords>(new PropertyDescriptorInfo(PropertyType.Integer, "StartIndex", "Start Index", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => ((ListRecords)obj).StartIndexDefaultValue, null), (ListRecords o) => StartIndexPropertyMetadata, (ListRecords obj) => obj.StartIndex, null, null, CollectionIndex.StartIndex, ListRecords.StartIndexPropertyMetadata, false);

			///<summary>
			///A property Descriptor for the MasterEntity Property
			///This serves as a metadata descriptor for all properties and properties of related objects
			///</summary>
			public static readonly ModelObjectPropertyDescriptor<ListRecords, AbstractEntity> MasterEntityPropertyDescriptor = new ModelObjectPropertyDescriptor<ListRecords, AbstractEntity>(new PropertyDescriptorInfo(PropertyType.ModelReference, "MasterEntity", "MasterEntity", null, null, false, false, true, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), (ListRecords o) => MasterEntityPropertyMetadata, (ListRecords obj) => obj.MasterEntity, (ListRecords obj, AbstractEntity val) => obj.MasterEntity = val);

			#endregion Property descriptors

			#region Constructors

			/// <summary>
			/// This wires the static field accessors to the private backing fields once per type.
			/// Anything using these accessors reads and writes the fields directly.
			/// </summary>
			static ListRecords()
			{
				_nameGetter = (ListRecords obj) => obj._name;
				_nameSetter = (ListRecords obj, string val) => obj._name = val;
				_typeGetter = (ListRecords obj) => obj._type;
				_typeSetter = (ListRecords obj, ListType val) => obj._type = val;
				_emptyMessageGetter = (ListRecords obj) => obj._emptyMessage;
				_emptyMessageSetter = (ListRecords obj, string val) => obj._emptyMessage = val;
				_lineSeparatorGetter = (ListRecords obj) => obj._lineSeparator;
				_lineSeparatorSetter = (ListRecords obj, SMSListRecordsLineSeparator val) => obj._lineSeparator = val;
				_masterEntityGetter = (ListRecords obj) => obj._masterEntity;
				_masterEntitySetter = (ListRecords obj, AbstractEntity val) => obj._masterEntity = val;
				_childWidgetsGetter = (ListRecords obj) => obj._childWidgets;
				_childWidgetsSetter = (ListRecords obj, ISSSequence<AbstractTopLevelWidget> val) => obj._childWidgets = val;
				_sourceRecordListGetter = (ListRecords obj) => obj._sourceRecordList;
				_sourceRecordListSetter = (ListRecords obj, AbstractExpression val) => obj._sourceRecordList = val;
				_lineCountGetter = (ListRecords obj) => obj._lineCount;
				_lineCountSetter = (ListRecords obj, AbstractExpression val) => obj._lineCount = val;
				_startIndexGetter = (ListRecords obj) => obj._startIndex;
				_startIndexSetter = (ListRecords obj, AbstractExpression val) => obj._startIndex = val;
			}

			/// <summary>
			/// Each typed parent overload just casts to the general parent interface, so all of
			/// them share one initialisation path.
			/// </summary>
			public ListRecords(Nodes.AbstractSMSContentNode parent, string name) : 
					this(((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)(parent)), name)
			{
			}

			public ListRecords(SMSWidgets.Paragraph parent, string name) : 
					this(((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)(parent)), name)
			{
			}

			public ListRecords(SMSWidgets.IfBranch parent, string name) : 
					this(((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)(parent)), name)
			{
			}

			public ListRecords(SMSWidgets.ShowRecord parent, string name) : 
					this(((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)(parent)), name)
			{
			}

			public ListRecords(SMSWidgets.ListRecords parent, string name) : 
					this(((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)(parent)), name)
			{
			}

			public ListRecords(ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget> parent, string name) : 
					base(parent)
			{
				// Children are set to an empty sequence before anything else runs, so code reached
				// from SetName or OnAfterInit never sees a null collection.
				this._childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
				// Name, defaults and OnAfterInit all run under one write lock. The finally block
				// releases it even if any of them throws.
				this.EnterWriteLock();
				try
				{
					this.SetName(name);
					this.InitializeDefaultValues();
					this.OnAfterInit();
				}
				finally
				{
					this.ExitWriteLock();
				}
			}

			/// <summary>
			/// This key-only constructor sets no name, runs no defaults and calls no OnAfterInit.
			/// Only the child collection is made non-null.
			/// </summary>
			private ListRecords(ObjectKey key) : 
					base(key)
			{
				this._childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
			}

			/// <summary>
			/// Same setup as the public parent constructor, but with a caller-supplied key instead
			/// of a new one.
			/// </summary>
			[ModelAPIConstructor]
			internal ListRecords(ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget> parent, ObjectKey key, string name) : 
					base(parent, key)
			{
				this._childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
				this.EnterWriteLock();
				try
				{
					this.SetName(name);
					this.InitializeDefaultValues();
					this.OnAfterInit();
				}
				finally
				{
					this.ExitWriteLock();
				}
			}

			///<summary>
			///This is the constructor that will be called when loading a model
			///</summary>
			public ListRecords(IUndoDeserializer reader) : 
					base(reader)
			{
				this._childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
				// Fields are read back in exactly the order Serialize writes them (name, source
				// list, type, empty message, separator, line count, start index, master entity,
				// child widgets), so reordering or adding a field must be done in both places
				// together.
				reader.Read(out this._name);
				reader.Read(out this._sourceRecordList);
				reader.Read(out this._type);
				reader.Read(out this._emptyMessage);
				reader.Read(out this._lineSeparator);
				reader.Read(out this._lineCount);
				reader.Read(out this._startIndex);
				reader.Read(out this._masterEntity);
				reader.Read(out this._childWidgets);
				// The stream may hold no child sequence; an empty sequence is put back so
				// ChildWidgets is never null after loading.
				if ((this._childWidgets == null))
				{
					this._childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
				}

			}

			#endregion Constructors

			#region Serialization

			public override void Serialize(IBinarySerializer writer)
			{
				// The base fields are written first, matching the base(reader) call that reads
				// them first on the way back.
				base.Serialize(writer);
				// Each property is written only when the writer asks for it through its metadata.
				if (writer.ShouldSerialize(NamePropertyMetadata))
				{
					writer.Write(this._name);
				}

				if (writer.ShouldSerialize(SourceRecordListPropertyMetadata))
				{
					writer.Write(this._sourceRecordList);
				}

				if (writer.ShouldSerialize(TypePropertyMetadata))
				{
					writer.Write(this._type);
				}

				if (writer.ShouldSerialize(EmptyMessagePropertyMetadata))
				{
					writer.Write(this._emptyMessage);
				}

				if (writer.ShouldSerialize(LineSeparatorPropertyMetadata))
				{
					writer.Write(this._lineSeparator);
				}

				if (writer.ShouldSerialize(LineCountPropertyMetadata))
				{
					writer.Write(this._lineCount);
				}

				if (writer.ShouldSerialize(StartIndexPropertyMetadata))
				{
					writer.Write(this._startIndex);
				}

				if (writer.ShouldSerialize(MasterEntityPropertyMetadata))
				{
					writer.Write(this._masterEntity);
				}

				if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
				{
					// The children are written through the ChildWidgets property, not the raw
					// field.
					writer.Write<AbstractTopLevelWidget>(this.ChildWidgets);
				}

			}

			#endregion Serialization

			#region Load methods

			/// <summary>
			/// The base attributes are loaded before this widget's own, matching the order used
			/// when saving.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				// Plain properties go straight into the backing fields, so the public setters are
				// skipped while loading.
				this._name = loader.GetString(NamePropertyMetadata);
				this._type = loader.LoadReference<ListType>(this, TypePropertyMetadata);
				this._emptyMessage = loader.GetString(EmptyMessagePropertyMetadata);
				this._lineSeparator = loader.GetEnum<SMSListRecordsLineSeparator>(LineSeparatorPropertyMetadata);
				this._masterEntity = loader.LoadReference<AbstractEntity>(this, MasterEntityPropertyMetadata);
				// If the expression is stored as its own element, it is loaded that way. Otherwise
				// it comes from the plain string attribute, and SetSourceRecordList is deferred
				// through ExecuteDuringLoadOrImport rather than run inline.
				if ((loader.LoadExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata) == false))
				{
					this.ExecuteDuringLoadOrImport(() => this.SetSourceRecordList(loader.GetString(SourceRecordListPropertyMetadata)));
				}

				// Same fallback as the source list: element form first, then the string attribute
				// parsed as the Line Count expression.
				if ((loader.LoadExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata) == false))
				{
					this.ExecuteDuringLoadOrImport(() => this.SetLineCount(loader.GetString(LineCountPropertyMetadata)));
				}

				// Same fallback for Start Index, so a file holding only the attribute text (for
				// example "0") still yields an expression.
				if ((loader.LoadExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata) == false))
				{
					this.ExecuteDuringLoadOrImport(() => this.SetStartIndex(loader.GetString(StartIndexPropertyMetadata)));
				}

			}

			#endregion Load methods
		}
	}
}
