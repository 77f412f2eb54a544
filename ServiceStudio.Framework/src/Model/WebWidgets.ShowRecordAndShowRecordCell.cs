/*
 * Defines the ShowRecord widget and its ShowRecordCell. During a merge, ShowRecord copies the
 * foreign widget's source record expression and carries that expression's match across. Its source
 * record also feeds text resource visits, scope entries and the data-source interfaces. It builds
 * its property descriptor list lazily and, on refresh, bumps preview generations after style
 * changes and re-syncs its type when the source record was set. ShowRecordCell adapts the cell to
 * the BridaNia widget interfaces by forwarding each member to its own properties, and routes
 * actions and visitors to the typed overloads.
 */
#pragma warning disable 1591

using BridaNia.Model.Implementation;
using ServiceStudio.Expressions;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using static BridaNia.Model.Enumerations.CultureExtensions;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{

		public sealed partial class ShowRecord : AbstractSingleRecordTable,

			ISingleRecordTable,
			IShowRecord,

			IRecordCompositeWidget,
			BridaNia.Model.UI.Web.Widgets.IShowRecordWidget,
			IWidgetWithDataSource,
			ILegacyWidgetWithFormatting,

			BridaNia.Model.UI.Web.Widgets.IShowRecordWidgetSignature,
			BridaNia.Model.UI.Web.Widgets.IWebWidget,
			PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor

		{
			/// <summary>
			/// Per-instance list holding only NamePropertyDescriptor; it is built inside the locked
			/// PropertyCollection getter.
			/// </summary>
			private List<IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Static, so it is filled on the first read of SpecificPropertyCollection and then
			/// shared by every ShowRecord.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			/// <summary>
			/// Per-instance cache of the inherited plus specific descriptors after reordering; once
			/// set, it is never rebuilt.
			/// </summary>
			private List<IPropertyDescriptor> propertyCollection;
			#region Merge

			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
			{
				// The base merge runs first, so the source record is handled after the inherited
				// expressions.
				base.MergeExpressionsAndSQLExpressions(skippedProperties);

				var foreignWidget = this.Match.ForeignObject as ShowRecord;
				// A foreign object that is not a ShowRecord is tested as a null source record; a
				// skipped property is added to skippedProperties so the caller knows it was left
				// unmerged.
				if (this.Match.SkipProperty(SourceRecordPropertyMetadata, foreignWidget == null ? null : foreignWidget.SourceRecord))
				{
					skippedProperties.Add(SourceRecordPropertyMetadata);
				}
				else
				{
					// Copies the foreign expression onto this widget, mapping each referenced
					// foreign object to its local counterpart through MatchTree.
					AbstractExpression.SetExpression(this, SourceRecordPropertyDescriptor, foreignWidget.SourceRecord, obj => this.MatchTree.ForeignToLocal(obj));
					if (foreignWidget.SourceRecord != null)
					{
						// The new local expression takes the foreign expression's Match, and
						// LocalObject is repointed so that match now pairs with the local copy.
						this.SourceRecord.Match = foreignWidget.SourceRecord.Match;
						this.SourceRecord.Match.LocalObject = this.SourceRecord;
					}
				}
			}

			#endregion

			#region Visit Text Resources

			internal override void ApplyToTextResources(VisitTextResource action)
			{
				base.ApplyToTextResources(action);

				// Visits the source record's resources only when it exists and the object kind
				// reports translation resources for the "SourceRecord" property.
				if (SourceRecord != null && this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "SourceRecord", this.SourceRecord))
				{
					this.SourceRecord.ApplyToTextResources(action);
				}
			}

			#endregion

			#region Scope

			protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
			{
				// Never excluded from scope, whatever the context or the property being edited.
				return false;
			}

			public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new ShowRecordScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new ShowRecordScopeCache(this);
			}

			#endregion

			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);

				// Any of the three style properties changing marks this widget's preview and its
				// referers' previews as stale.
				if (wasSet(StylePropertyMetadata) || wasSet(DefaultCaptionStylePropertyMetadata) || wasSet(DefaultValueStylePropertyMetadata))
				{
					IncreasePreviewGeneration(ContentObjectChangeType.Self);
					IncreaseReferersPreviewGeneration();
				}

				// Only imported or merged objects get Type and MasterEntity re-coerced; ordinary
				// refreshes skip this.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
					MasterEntityPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}

			protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					// The listed order is the order these descriptors enter the combined list
					// before CustomizePropertiesOrder runs; Rows is exposed through a wrapper over
					// the Rows child collection.
					return specificProperties ?? (specificProperties = new List<IPropertyDescriptor> {
						SourceRecordPropertyDescriptor,
						WidthPropertyDescriptor,
						MarginLeftPropertyDescriptor,
						MarginTopPropertyDescriptor,
						DisplayColumnsPropertyDescriptor,
						CaptionWidthPropertyDescriptor,
						CellHeightPropertyDescriptor,
						CellSpacingPropertyDescriptor,
						StylePropertyDescriptor,
						DefaultCaptionStylePropertyDescriptor,
						DefaultValueStylePropertyDescriptor,
						TypePropertyDescriptor,
						MasterEntityPropertyDescriptor,
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.Rows, "Rows"),
					}
					);
				}
			}

			protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Locking on the type object serializes list building across all instances, so
					// two threads cannot build the same caches at once.
					lock (typeof(ShowRecord))
					{
						if (this.inheritedProperties == null)
						{
							this.inheritedProperties = new List<IPropertyDescriptor>{
						NamePropertyDescriptor
					};
						}
						if (this.propertyCollection == null)
						{
							this.propertyCollection = new List<IPropertyDescriptor>();
							// Name comes first, then the specific descriptors; for example, the
							// combined list has 15 entries (1 + 14) before reordering.
							this.propertyCollection.AddRange(this.inheritedProperties);
							this.propertyCollection.AddRange(SpecificPropertyCollection);

							// Change the order of the properties to improve their organization
							CustomizePropertiesOrder(this.propertyCollection);
						}
						return this.propertyCollection;
					}
				}
			}

			public override PropertyDescriptor GetStyleProperty()
			{
				return StylePropertyDescriptor;
			}

			/// <summary>
			/// Exposes the Rows collection as AbstractRow for code that works on any single-record
			/// table.
			/// </summary>
			public override IEnumerable<AbstractRow> AllRows => this.Rows.Cast<AbstractRow>();

			public override AbstractRow AddEmptyRow()
			{
				// Creates a ShowRecordRow, passing this widget and null to its constructor.
				return new ShowRecordRow(this, null);
			}

			public override string GetDefaultCaptionStyle()
			{
				return this.DefaultCaptionStyle;
			}

			public override string GetDefaultValueStyle()
			{
				return this.DefaultValueStyle;
			}

			protected override PropertyMetadata GetDefaultCaptionStylePropertyMetadata()
			{
				return DefaultCaptionStylePropertyMetadata;
			}

			protected override PropertyMetadata GetDefaultValueStylePropertyMetadata()
			{
				return DefaultValueStylePropertyMetadata;
			}

			internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
				// Unlike InnerRefreshState, this override resynchronizes the widget type whenever
				// the source record was set, after the base refresh.
				base.RefreshState(reason, wasSet, additionalDataGetter);

				if (wasSet(SourceRecordPropertyMetadata))
				{
					ScopeUtils.SyncronizeType(this);
				}
			}

			#region IRecordCompositeWidget Interface

			/// <summary>
			/// Both explicit interface members return the same SourceRecord descriptor, so it
			/// serves as both record source and data source.
			/// </summary>
			PropertyDescriptor IRecordCompositeWidget.SourceRecordPropertyDescriptor => SourceRecordPropertyDescriptor;

			#endregion

			#region IWidgetWithDataSource Interface

			PropertyDescriptor IWidgetWithDataSource.DataSourcePropertyDescriptor => SourceRecordPropertyDescriptor;

			#endregion

			#region IShowRecordWidgetSignature Members

			public global::ServiceStudio.Model.AbstractType ElementType
			{
				get
				{
					return this.Type;
				}
				set
				{
					// The `as` cast turns any type that is not an AbstractRecord into null rather
					// than throwing.
					this.Type = (value as AbstractRecord);
				}
			}

			#endregion

			#region IWidgetWithReplaceableDataDescriptor Interface

			/// <summary>
			/// The widget itself is the context, every widget kind is processed, and the data
			/// source is looked up from the current SourceRecord on each read.
			/// </summary>
			PluginAPI.Model.UI.IWidget PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor.ContextForAfterReplaceData => this;

			PluginAPI.Descriptors.Builtin.AfterReplaceWidgets PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor.WidgetTypesToProcess => PluginAPI.Descriptors.Builtin.AfterReplaceWidgets.All;

			PluginAPI.Model.IWidgetDataSource PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor.DataSource => PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryGetDataSource(this.SourceRecord);

			#endregion
		}

		public sealed partial class ShowRecordCell : AbstractSingleRecordCell,

			IShowRecordCell,
			BridaNia.Model.UI.Web.Widgets.ICellWidget
		{

			#region Collection Properties

			/// <summary>
			/// Each access returns a new wrapper around a getter for Metadata.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata => new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);

			/// <summary>
			/// Metadata is created with this cell as owner and no key.
			/// </summary>
			T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, key: null, name: name, managedBy);

			/// <summary>
			/// Yields an empty sequence when the cell has no TextResources.
			/// </summary>
			IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

			/// <summary>
			/// The BridaNia culture is converted to a CultureInfo before the translation is stored.
			/// </summary>
			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => this.CreateOrUpdateTranslationBehavior(id, behavior);

			#endregion
			#region ICellWidget Members

			int? BridaNia.Model.UI.Web.Widgets.ICellWidget.ColumnSpan { get => ColumnSpan; set => ColumnSpan = value; }
			string BridaNia.Model.UI.Web.Widgets.ICellWidget.Height { get => Height; set => Height = value; }
			/// <summary>
			/// Setting Name goes through SetName instead of a plain assignment.
			/// </summary>
			string BridaNia.Model.UI.Web.Widgets.ICellWidget.Name { get => Name; set => SetName(value); }
			string BridaNia.Model.UI.Web.Widgets.ICellWidget.StyleClasses { get => Style; set => Style = value; }
			/// <summary>
			/// Both directions cast between the two VerticalAlignment enums by underlying value.
			/// </summary>
			BridaNia.Model.Enumerations.VerticalAlignment BridaNia.Model.UI.Web.Widgets.ICellWidget.VerticalAlignment { get => (BridaNia.Model.Enumerations.VerticalAlignment)VerticalAlignment; set => VerticalAlignment = (BridaNia.Model.Implementation.Enumerations.VerticalAlignment)value; }

			BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> BridaNia.Model.UI.Web.Widgets.ICellWidget.ExtendedProperties => new SequenceOfModelObjects<BridaNia.Model.IExtendedProperty, ExtendedProperty>(() => this.ExtendedProperties, c => c);
			/// <summary>
			/// Child widgets are exposed as IWebWidget through a wrapper over ChildWidgets.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.UI.Web.Widgets.IWebWidget> BridaNia.Model.UI.Web.Widgets.ICellWidget.Widgets => new SequenceOfModelObjects<BridaNia.Model.UI.Web.Widgets.IWebWidget, AbstractTopLevelWidget>(() => this.ChildWidgets, c => c);

			BridaNia.Model.IExtendedProperty BridaNia.Model.UI.Web.Widgets.ICellWidget.CreateExtendedProperty() => new ExtendedProperty(this);

			/// <summary>
			/// The interface key is converted with ToObjectKey before the widget is created under
			/// this cell.
			/// </summary>
			T BridaNia.Model.UI.Web.Widgets.ICellWidget.CreateWidget<T>(string name, BridaNia.Model.IKey key) => ModelFactory.Create<T>(this, key: AbstractObject.ToObjectKey(key), name);

			#endregion
			#region ICellWidgetSignature Members

			int? BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.ColumnSpan => ColumnSpan;
			string BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.Height => Height;
			string BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.StyleClasses => Style;
			BridaNia.Model.Enumerations.VerticalAlignment BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.VerticalAlignment => (BridaNia.Model.Enumerations.VerticalAlignment)VerticalAlignment;
			/// <summary>
			/// OfType drops entries that do not implement the signature interface instead of
			/// throwing.
			/// </summary>
			IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.ExtendedProperties => ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>();
			IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.Widgets => ChildWidgets.OfType<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature>();

			#endregion
			#region IAbstractSingleRecordCell Members

			/// <summary>
			/// The cell kind is the single shared instance for this cell's Kind.
			/// </summary>
			public sealed override AbstractSingleRecordCellKind AbstractSingleRecordCellKind => AbstractSingleRecordCellKind<Kind>.Instance;

			#endregion

			/// <summary>
			/// Hides the base Parent with a typed one; a parent that is not a ShowRecordRow throws
			/// InvalidCastException.
			/// </summary>
			public new ShowRecordRow Parent => (ShowRecordRow)base.GetParent();

			public sealed override void Execute(ParentDependentAction action)
			{
				// The action receives both the typed parent row and this cell.
				action.Execute<ShowRecordCell>(this.Parent, this);
			}

			[DebuggerNonUserCode]
			public sealed override void Accept(global::ServiceStudio.Model.Visitor visitor)
			{
				// Calling Visit with the concrete type selects the visitor's ShowRecordCell
				// overload.
				visitor.Visit(this);
			}

			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(global::ServiceStudio.Model.RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(global::ServiceStudio.Model.RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}
		}
	}

}
