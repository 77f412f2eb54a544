/*
 * Defines the Table web widget: how it is built, stored, merged and described to the property
 * editor. New Tables get their name and defaults under the write lock and then one row holding one
 * cell; the key-only constructor sets up just an empty row list. Field state moves through two
 * channels: a binary undo stream (Serialize and the IUndoDeserializer constructor, both in the
 * order name, align, style, height, rows) and XML (attributes for the four properties, child
 * elements for the rows). Property descriptor lists live in static fields, so every Table instance
 * shares them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Web;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.API;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
	partial class WebWidgets
	{
		public sealed partial class Table : AbstractTable, Interfaces.WebWidgetInterfaces.ITable, IObjectWithWritableName
		{
			/// <summary>
			/// Built on first read of SpecificPropertyCollection and shared by all Table instances.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Inherited descriptors followed by the specific ones, then reordered by
			/// CustomizePropertiesOrder; built once under the type lock in PropertyCollection.
			/// </summary>
			private static List<IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// Each typed-parent constructor casts its parent to the common parent interface and
			/// forwards to the general constructor, so all of them initialize the same way.
			/// </summary>
			public Table(ListRecords parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
			{
			}
			public Table(WebWidgets.Link parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
			{
			}
			public Table(WebWidgets.EmailLink parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
			{
			}
			public Table(WebWidgets.Placeholder parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
			{
			}
			public Table(WebWidgets.PlaceholderArgument parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
			{
			}
			/// <summary>
			/// Rows start as an empty sequence before anything else runs. Name, defaults and the
			/// first row are set inside the write lock, and the finally block releases the lock
			/// even if one of those steps throws.
			/// </summary>
			public Table(IParent<WebWidgets.AbstractTopLevelWidget> parent, string name) : base(parent)
			{
				_rows = Collections.EmptySequence<TableRow>();

				EnterWriteLock();
				try {
					SetName(name);
					InitializeDefaultValues();

					OnAfterInit();
				} finally {
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Sets only the empty row list: no name, no defaults and no initial row are applied
			/// here.
			/// </summary>
			private Table(global::BridaNia.ObjectKeys.ObjectKey key) : base(key) {
				_rows = Collections.EmptySequence<TableRow>();
			}

			/// <summary>
			/// Same steps as the public general constructor, but the base gets an explicit object
			/// key.
			/// </summary>
			[ModelAPIConstructor]
			internal Table(IParent<WebWidgets.AbstractTopLevelWidget> parent, global::BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key) {
				_rows = Collections.EmptySequence<TableRow>();

				EnterWriteLock();
				try {
					SetName(name);
					InitializeDefaultValues();

					OnAfterInit();
				} finally {
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Fields are read in exactly the order Serialize writes them; changing one side
			/// without the other shifts every later field.
			/// </summary>
			public Table(IUndoDeserializer reader) : base(reader)
			{
				_rows = Collections.EmptySequence<TableRow>();
				reader.Read(out _name);
				reader.Read(out _align);
				reader.Read(out _style);
				reader.Read(out _height);
				reader.Read(out _rows);
				// Keeps Rows non-null even when the stream holds no row collection.
				if (_rows == null) _rows = Collections.EmptySequence<TableRow>();
			}

			/// <summary>
			/// Base fields come first, then each Table field only when the writer asks for its
			/// metadata.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				if (writer.ShouldSerialize(NamePropertyMetadata)) writer.Write(_name);
				if (writer.ShouldSerialize(AlignPropertyMetadata)) writer.Write(_align);
				if (writer.ShouldSerialize(StylePropertyMetadata)) writer.Write(_style);
				if (writer.ShouldSerialize(HeightPropertyMetadata)) writer.Write(_height);
				if (writer.ShouldSerialize(RowsCollectionMetadata)) writer.Write(Rows);
			}

			/// <summary>
			/// Reads all four attributes with no ShouldLoad check, so any attribute missing from
			/// the loader takes whatever value the loader returns for it.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				_name = loader.GetString(NamePropertyMetadata);
				_align = loader.GetEnum<Align>(AlignPropertyMetadata);
				_style = loader.GetString(StylePropertyMetadata);
				_height = loader.GetString(HeightPropertyMetadata);
			}

			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, NamePropertyMetadata)) saver.AddAttribute(NamePropertyMetadata, _name);
				if (saver.ShouldSave(this, AlignPropertyMetadata)) saver.AddAttribute(AlignPropertyMetadata, _align);
				if (saver.ShouldSave(this, StylePropertyMetadata)) saver.AddAttribute(StylePropertyMetadata, _style);
				if (saver.ShouldSave(this, HeightPropertyMetadata)) saver.AddAttribute(HeightPropertyMetadata, _height);
			}

			/// <summary>
			/// Rows are loaded as child elements, addressed by the collection's index rather than
			/// its metadata.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if (loader.ShouldLoad(RowsCollectionMetadata)) loader.LoadChildren(this, RowsCollectionMetadata.Index);
			}

			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, RowsCollectionMetadata)) saver.SaveChildren(this, RowsCollectionMetadata, Rows, Rows.Count);
			}

			#region Visitor

			[DebuggerNonUserCode]
			public override sealed void Accept(WidgetVisitor visitor)
			{
				visitor.Visit(this);
			}

			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
			{
				visitor.OnExit(this);
			}

			#endregion

			#region Updating

			/// <summary>
			/// Each space-separated token of Style becomes one CSS class; for example, "card wide"
			/// gives ["card", "wide"].
			/// </summary>
			[DebuggerNonUserCode]
			public override sealed string[] CssClasses => Style.SafeSplit(' ');

			public override void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
			{
				base.GetCssPropertiesFromWidgetProperties(dictionary);

				// Height is converted to CSS and parsed into the dictionary after the base entries
				// have been added.
				CssParser.ParseHeight(Height.ToCssProperty(), dictionary);
			}

			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
			{
				base.InnerOnAfterCollectionUpdate(collection, reason);
				// Only changes to the row collection raise the widget-collection update; other
				// collections stop at the base handling.
				if (collection == RowsCollectionMetadata) {
					this.OnWidgetCollectionUpdated(reason);
				}
			}

			/// <summary>
			/// Raises a property update only for the merged properties that were actually set,
			/// after the base has raised its own updates.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(NamePropertyMetadata)) OnPropertyUpdate(NamePropertyMetadata);
				if (wasSet(AlignPropertyMetadata)) OnPropertyUpdate(AlignPropertyMetadata);
				if (wasSet(StylePropertyMetadata)) OnPropertyUpdate(StylePropertyMetadata);
				if (wasSet(HeightPropertyMetadata)) OnPropertyUpdate(HeightPropertyMetadata);
			}

			internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				// The matched foreign object is cast to Table, so the merge assumes both sides are
				// Tables and throws if they are not.
				var referenceWidget = (WebWidgets.Table)Match.ForeignObject;

				// A skipped property is recorded for the caller and left untouched. Every other
				// property takes the foreign value, with SetReason.Merge passed as the reason.
				if (Match.SkipProperty(NamePropertyMetadata)) {
					skippedProperties.Add(NamePropertyMetadata);
				} else { SetName(referenceWidget.Name, SetReason.Merge); };

				if (Match.SkipProperty(AlignPropertyMetadata)) {
					skippedProperties.Add(AlignPropertyMetadata);
				} else { SetAlign(referenceWidget.Align, SetReason.Merge); };

				if (Match.SkipProperty(StylePropertyMetadata)) {
					skippedProperties.Add(StylePropertyMetadata);
				} else { SetStyle(referenceWidget.Style, SetReason.Merge); };

				if (Match.SkipProperty(HeightPropertyMetadata)) {
					skippedProperties.Add(HeightPropertyMetadata);
				} else { SetHeight(referenceWidget.Height, SetReason.Merge); };
			}

			#endregion

			#region Exclude from scope

			/// <summary>
			/// Returns True if the Table doesn't have a name set.
			/// </summary>
			protected override sealed bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
			{
				return Name.IsEmpty();
			}

			/// <summary>
			/// Creates a new instance of TableScopeEntry.
			/// </summary>
			public override sealed Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
			{
				return new TableScopeEntry(parent, context, this);
			}

			protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new TableScopeCache(this);
			}

			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				// Align, style and height affect the preview, so the Table and the objects that
				// refer to it both get a new preview generation; a name change does not trigger
				// this.
				if (wasSet(AlignPropertyMetadata) || wasSet(StylePropertyMetadata) || wasSet(HeightPropertyMetadata)) {
					IncreasePreviewGeneration(ContentObjectChangeType.Self);
					IncreaseReferersPreviewGeneration();
				}
			}

			#endregion

			#region Properties

			/// <summary>
			/// An optional name matches InnerExcludeFromScope, which keeps unnamed Tables out of
			/// scope.
			/// </summary>
			bool IObjectWithWritableName.NameIsOptional => true;

			PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					// This check-then-create has no lock of its own; when reached through
					// PropertyCollection it runs under the type lock.
					if (specificProperties == null) {
						specificProperties = new List<IPropertyDescriptor>
						{
							NamePropertyDescriptor,
							WidthPropertyDescriptor,
							HeightPropertyDescriptor,
							MarginLeftPropertyDescriptor,
							MarginTopPropertyDescriptor,
							AlignPropertyDescriptor,
							StylePropertyDescriptor,
							CellHeightPropertyDescriptor,
							CellSpacingPropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor(RowsCollectionMetadata.Index, "Rows")
						};
					}
					return specificProperties;
				}
			}

			protected override List<IPropertyDescriptor> PropertyCollection {
				get {
					// Locking on the Table type means concurrent first reads cannot build two
					// lists.
					lock (typeof(Table)) {
						// Nothing is ever added to inheritedProperties here, so propertyCollection
						// ends up holding only the specific descriptors, reordered.
						if (inheritedProperties == null) {
							inheritedProperties = new List<IPropertyDescriptor>();
						}
						if (propertyCollection == null) {
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					};
				}
			}

			#endregion

			#region Collections

			public override PropertyDescriptor GetStyleProperty()
			{
				return StylePropertyDescriptor;
			}

			protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
			{
				base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

				// A rename clears the cached verify results of every AjaxRefresh node that refers
				// to this Table as its target widget.
				if (metadata == NamePropertyMetadata) {
					ReferersOfType<Nodes.AjaxRefresh>().Where(e => e.WidgetOrWebBlock == this).Apply(o => o.InvalidateSelfVerifyCache());
					return;
				}
			}

			#endregion

			#region On After Init

			/// <summary>
			/// Adds an initial row with a single cell to the Table.
			/// </summary>
			public override void OnAfterInit()
			{
				base.OnAfterInit();
				// AddEmptyRow returns the new row, so the call chain adds the single initial cell
				// to that row.
				AddEmptyRow().AddCell();
			}

			#endregion

			#region Table Rows

			public override AbstractRow AddEmptyRow()
			{
				// The row is given this Table as its parent and a null name.
				return new TableRow(this, (string)null);
			}

			/// <summary>
			/// Exposes Rows as the base row type through a lazy cast; no copy is made.
			/// </summary>
			public override IEnumerable<AbstractRow> AllRows => Rows.Cast<AbstractRow>();

			#endregion
		}
	}
}
