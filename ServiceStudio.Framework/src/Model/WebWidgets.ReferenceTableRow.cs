/*
 * Represents a table row whose Style text and ordered Cells are kept in shared static
 * getter/setter delegates and metadata, built once in the static constructor. Cells enter and
 * leave only through the IParent<ReferenceTableCell> members, which change the sequence inside the
 * eSpace's scope-cache guard and then raise collection notifications. The row is persisted three
 * ways: binary undo data read in the same order Serialize writes it, XML attributes for Style, and
 * XML children for Cells. Merging copies Style from the matched foreign row unless that property
 * is skipped, and a Style change refreshes the preview generation of this row and of its referers.
 */
using C5;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.CopyPaste;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

using SSExpressions = ServiceStudio.Expressions;
using UpdateReason = global::ServiceStudio.Model.UpdateReason;

namespace ServiceStudio.Model
{
	partial class WebWidgets
	{
		[DebuggerNonUserCode]
		public sealed partial class ReferenceTableRow : WebWidgets.AbstractReferenceRow, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRow, ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceTableCell>
		{
			/// <summary>
			/// Field accessors are passed as delegates so undo operations can read and restore
			/// _style and _cells without reflection; they are assigned once in the static
			/// constructor.
			/// </summary>
			private static readonly Func<ReferenceTableRow, string> _styleGetter;
			private static readonly Func<ReferenceTableRow, ISSSequence<ReferenceTableCell>> _cellsGetter;
			private static readonly Action<ReferenceTableRow, string> _styleSetter;
			private static readonly Action<ReferenceTableRow, ISSSequence<ReferenceTableCell>> _cellsSetter;
			public static readonly StylePropertyDescriptor<ReferenceTableRow> StylePropertyDescriptor;
			/// <summary>
			/// These lists are built on first read and then shared by every instance, so changes to
			/// them affect all rows.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// Forwards to the IParent&lt;ReferenceTableRow&gt; constructor, so the Cells and
			/// initialization steps there also apply to rows created under a ReferenceTable.
			/// </summary>
			public ReferenceTableRow(WebWidgets.ReferenceTable parent)
				: this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.ReferenceTableRow>)parent)
			{
			}

			[DebuggerNonUserCode]
			void IParent<ReferenceTableCell>.AddChild(ReferenceTableCell child, bool isLazyLoading)
			{
				// The sequence change runs inside the scope-cache guard; the notifications run
				// after it, so listeners see the cell already in place.
				OwnerESpace.DoModelChangeAffectingScopeCaches(
					isLazyLoading,
					delegate
					{
						// Replaces the empty placeholder sequence with a real one bound to this
						// row before the first Add; AndCheckResult checks the Add result.
						Cells = Collections.Initialize(Cells, this, CellsCollectionMetadata);
						Cells.Add(child).AndCheckResult();
					});
				OnAfterChildAdded(child);
				OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildCreated);
			}

			[DebuggerNonUserCode]
			void IParent<ReferenceTableCell>.RemoveChild(ReferenceTableCell child)
			{
				// The index is taken before removal because OnAfterChildRemoved needs the cell's
				// old position, which RemoveAt would lose.
				int indexInParent = Cells.IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(
					isLazyLoading: false,
					delegate
					{
						Cells.RemoveAt(indexInParent);
					});
				OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}

			[DebuggerNonUserCode]
			void IParent<ReferenceTableCell>.OnChildUpdate(
				ReferenceTableCell child,
				Metadata originalChangeMetadata,
				AbstractObject originalChangeMetadataOwner,
				bool ignoreChangeTracking)
			{
				// A change inside a cell is reported as an update of the Cells collection, passing
				// the original metadata and owner along unchanged.
				OnCollectionUpdate(
					CellsCollectionMetadata,
					UpdateReason.ChildUpdated,
					originalChangeMetadata,
					originalChangeMetadataOwner,
					ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			[DebuggerNonUserCode]
			CollectionMetadata IParent<ReferenceTableCell>.GetChildCollectionMetadata(ReferenceTableCell child)
			{
				return CellsCollectionMetadata;
			}

			[DebuggerNonUserCode]
			ISSCollection<ReferenceTableCell> IParent<ReferenceTableCell>.GetChildCollection(ReferenceTableCell child)
			{
				return Cells;
			}

			[DebuggerNonUserCode]
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				// Only the table-cell kind maps to Cells; any other kind is resolved by the base
				// class.
				if (ReferenceEquals(kind, WebWidgets.AbstractReferenceCellWithColumnAndRowSpanKind<ReferenceTableCell.Kind>.Instance))
				{
					return CellsCollectionMetadata;
				}

				return base.GetChildCollectionMetadataForKind(kind);
			}

			static ReferenceTableRow()
			{
				_styleGetter = obj => obj._style;
				_styleSetter = (obj, val) => obj._style = val;
				// Style metadata has an empty-string default; the same instance is later used as
				// the key for serialization, merge and refresh checks.
				StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				_cellsGetter = obj => obj._cells;
				_cellsSetter = (obj, val) => obj._cells = val;
				CellsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Cells, "Cells", false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceTableCell.Kind), false, false, false, false, false, false, false, false, false, false);
				Func<ReferenceTableRow, string> styleValueGetter = obj => obj.Style;
				Action<ReferenceTableRow, string> styleValueSetter = (obj, val) => obj.Style = val;
				// The descriptor goes through the public Style property, unlike
				// _styleGetter/_styleSetter, so edits made through it take the SetStyle path.
				StylePropertyDescriptor = new PropertyDescriptors.StylePropertyDescriptor<ReferenceTableRow>(
					new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Style, "Style", "Style Classes", null, null, false, false, false, true, false, true, false, obj => null, null),
					o => StylePropertyMetadata,
					styleValueGetter,
					styleValueSetter);
			}

			public ReferenceTableRow(IParent<ReferenceTableRow> parent) : base(parent.AsAbstractObject)
			{
			    // Cells starts as a shared empty sequence rather than null, so readers such as
			    // Count or Cast never need a null check.
			    _cells = Collections.EmptySequence<ReferenceTableCell>();
			    // OnAfterInit runs under the write lock, and the finally releases it even if
			    // initialization throws.
			    EnterWriteLock();
			    try
			    {
			        OnAfterInit();
			    }
			    finally
			    {
			        ExitWriteLock();
			    }
			}

			/// <summary>
			/// Builds a row from its key only, with no initialization hook and no parent.
			/// </summary>
			private ReferenceTableRow(ObjectKey key)
				: base(key)
			{
				_cells = Collections.EmptySequence<ReferenceTableCell>();
			}

			public ReferenceTableRow(IUndoDeserializer reader)
				: base(reader)
			{
				_cells = Collections.EmptySequence<ReferenceTableCell>();
				// Reads must follow the order Serialize writes: base data, then Style, then Cells.
				reader.Read(out _style);
				reader.Read(out _cells);
				// A missing Cells entry in the undo data leaves _cells null, so it is reset to the
				// empty sequence to keep the non-null rule.
				if (_cells == null)
				{
					_cells = Collections.EmptySequence<ReferenceTableCell>();
				}
			}

			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				// Each value is written only when the writer asks for that metadata, so a partial
				// write can hold Style without Cells or the reverse.
				if (writer.ShouldSerialize(StylePropertyMetadata))
				{
					writer.Write(_style);
				}
				if (writer.ShouldSerialize(CellsCollectionMetadata))
				{
					writer.Write<ReferenceTableCell>(Cells);
				}
			}

			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				// Style is read back as an attribute keyed by its metadata, matching what
				// SavePropertyAttributes writes.
				_style = loader.GetString(StylePropertyMetadata);
			}

			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, StylePropertyMetadata))
				{
					saver.AddAttribute(StylePropertyMetadata, _style);
				}
			}

			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if (loader.ShouldLoad(CellsCollectionMetadata))
				{
					// Cells are loaded by collection index, so the loader adds each cell back
					// through this row's parent interface.
					loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Cells);
				}
			}

			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, CellsCollectionMetadata))
				{
					saver.SaveChildren<ReferenceTableCell>(this, CellsCollectionMetadata, Cells, Cells.Count);
				}
			}

			[DebuggerNonUserCode]
			public sealed override void Accept(WidgetVisitor visitor)
			{
				// The cast picks the visitor's ITableRow overload instead of one for the concrete
				// class.
				visitor.Visit((ITableRow)this);
			}

			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
			{
				return visitor.OnEnter((ITableRow)this);
			}

			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
			{
				visitor.OnExit((ITableRow)this);
			}

			[DebuggerNonUserCode]
			public sealed override string[] CssClasses
			{
				[DebuggerNonUserCode]
				get { return StringUtils.SafeSplit(Style, ' '); }
			}

			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
			{
				base.InnerOnAfterCollectionUpdate(collection, reason);
				if (ReferenceEquals(collection, CellsCollectionMetadata))
				{
					// Only changes to Cells trigger the widget-level collection update; other
					// collections stop at the base handling.
					WidgetExtensions.OnWidgetCollectionUpdated(this, reason);
				}
			}

			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(StylePropertyMetadata))
				{
					OnPropertyUpdate(StylePropertyMetadata);
				}
			}

			internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				// Match.ForeignObject is the row this one was paired with in the merge and must be
				// a ReferenceTableRow.
				ReferenceTableRow mergeMatch = (ReferenceTableRow) Match.ForeignObject;
				// A skipped Style is recorded in skippedProperties and left unchanged; otherwise
				// the foreign Style is applied with the Merge reason.
				if (Match.SkipProperty(StylePropertyMetadata))
				{
					skippedProperties.Add(StylePropertyMetadata);
					return;
				}
				SetStyle(mergeMatch.Style, SetReason.Merge);
			}

			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new ReferenceTableRowScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new ReferenceTableRowScopeCache(this);
			}

			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				if (wasSet(StylePropertyMetadata))
				{
					// A changed Style alters how this row looks, so its own preview and the
					// previews of objects that refer to it are marked for regeneration.
					IncreasePreviewGeneration(ContentObjectChangeType.Self);
					IncreaseReferersPreviewGeneration();
				}
			}

			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						// Cells is shown as a single children entry in the property list.
						specificProperties = new List<IPropertyDescriptor>
						{
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Cells, "Cells")
						};
					}
					return specificProperties;
				}
			}

			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// The lock ensures the shared list is built only once; the inherited part is
					// empty, so the result holds only the specific entries after
					// CustomizePropertiesOrder reorders them.
					lock (typeof(ReferenceTableRow))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor>();
						}
						if (propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}

			public override PropertyDescriptors.PropertyDescriptor GetStyleProperty()
			{
				return StylePropertyDescriptor;
			}

			IEnumerable<IAbstractCell> IAbstractRow.Cells
			{
				// Exposes the cells through the general row interface as IAbstractCell, keeping
				// their order.
				get { return Cells.Cast<IAbstractCell>(); }
			}
		}
	}
}
