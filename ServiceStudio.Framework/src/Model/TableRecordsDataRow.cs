/*
 * Models a data row of a table-records widget that owns a `Cells` collection of
 * `TableRecordsDataCell` children. It answers type queries about where descendants can occur, and
 * it routes cell additions, removals and updates through `IParent<TableRecordsDataCell>`, so each
 * change runs inside the owning eSpace's scope-cache wrapper and raises a collection notification.
 * The `_cells` field starts as an empty sequence and is replaced by a real sequence either on the
 * first added child or during load. Merging, binary undo serialization and XML save/load each
 * handle the base data first and the cells second.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Logic;
using static BridaNia.Model.Service;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model {
	public static partial class WebWidgets {
		public sealed partial class TableRecordsDataRow : AbstractTableRecordsRow, ITableRecordsDataRow, ServiceStudio.Model.Interfaces.IParent<TableRecordsDataCell> {
			/// <summary>
			/// Returns the shared row-kind singleton for this row type. `AcceptsKindInCollection`
			/// and `GetChildCollectionMetadataForKind` compare kinds by reference against such
			/// singletons.
			/// </summary>
			public sealed override WebWidgets.AbstractTableRecordsRowKind AbstractTableRecordsRowKind { get {
				return WebWidgets.AbstractTableRecordsRowKind<TableRecordsDataRow.Kind>.Instance;
			}}
			/// <summary>
			/// The explicit cast throws `InvalidCastException` if the parent is anything other than
			/// a `TableRecords`.
			/// </summary>
			public TableRecords Parent { get { return  (WebWidgets.TableRecords) this.GetParent(); } }
			/// <summary>
			/// Passes both the typed parent and this row, so the action can act relative to the
			/// owning table.
			/// </summary>
			public sealed override void Execute(ParentDependentAction action) { action.Execute<TableRecordsDataRow>(this.Parent, this); }
			
			/// <summary>
			/// Double dispatch: each visitor hook calls the overload for this concrete type.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode] public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
			[System.Diagnostics.DebuggerNonUserCode] protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
			[System.Diagnostics.DebuggerNonUserCode] protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
			/// <summary>
			/// Lists the child collections under which an object of the queried type may be found.
			/// Most widget types map only to `Cells`, because cells hold nested widgets. For
			/// example, `Button` yields just `CellsCollectionMetadata`, while the `Directly`
			/// variant below does not list `Button` at all. Being an iterator, none of this runs
			/// until the result is enumerated.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode] public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
				if (typeof(Type) == typeof(AbstractWidget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(Argument)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(CustomEventHandler)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(CustomProperty)) { yield return CellsCollectionMetadata; yield break; }
				// Extended properties can sit in this row's own collection and also inside cells,
				// so both are yielded, own collection first.
				if (typeof(Type) == typeof(ExtendedProperty)) { yield return WebWidgets.AbstractRow.ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) { yield return CellsCollectionMetadata; yield break; }
				// The only type answered with three collections: metadata, extended properties and
				// cells.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) { yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; yield return WebWidgets.AbstractRow.ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) { yield return WebWidgets.AbstractRow.ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) { yield return WebWidgets.AbstractRow.ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) { yield return WebWidgets.AbstractRow.ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ReferenceParameterArgument)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(WebWidgetEvents.OnNotify)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(AbstractSingleRecordTable)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(AbstractSubmitWidget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(AbstractWebBlockInstance)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(Button)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ComboBox)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(Container)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(CustomWidget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(EditRecord)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(Image)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(InlineExpression)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(Input)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(InputFilename)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(Link)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ListBox)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ListRecords)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(Placeholder)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ShowRecord)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(TableRecords)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(WebBlockInstance)) { yield return CellsCollectionMetadata; yield break; }
				// Any type not listed above reaches this call, and the iterator then finishes
				// without yielding a collection.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// Narrower counterpart that only lists collections whose immediate children can be of
			/// the queried type. Many types from the method above are missing here and fall through
			/// to the check with no result.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode] public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
				if (typeof(Type) == typeof(AbstractWidget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ExtendedProperty)) { yield return WebWidgets.AbstractRow.ExtendedPropertiesCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) { yield return CellsCollectionMetadata; yield break; }
				// Unlike the previous method, `Cells` is absent here, so only metadata and
				// extended properties are yielded.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) { yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; yield return WebWidgets.AbstractRow.ExtendedPropertiesCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) { yield return WebWidgets.AbstractRow.ExtendedPropertiesCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) { yield return WebWidgets.AbstractRow.ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) { yield return WebWidgets.AbstractRow.ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) { yield return CellsCollectionMetadata; yield break; }
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) { yield return CellsCollectionMetadata; yield break; }
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// Holds an empty sequence until `AddChild` or the load path installs a real one. The
			/// constructors reset it to the same state.
			/// </summary>
			private  ISSSequence<TableRecordsDataCell> _cells = Collections.EmptySequence<TableRecordsDataCell>();
			public ISSSequence<TableRecordsDataCell> Cells {
				get {
					return _cells;
				}
				private set { 
					// Both operands are interface-typed, so `!=` compares references. A change is
					// recorded only when a different sequence instance is assigned.
					if (_cells != value) {
						// Runs before the assignment, while `_cells` still holds the old value,
						// and receives the static accessor pair so it can read and write the field
						// later.
						Operations.CreateChangeField<TableRecordsDataRow, ISSSequence<TableRecordsDataCell>>(this, _cellsGetter, _cellsSetter);
						_cells = value; 
					}
				}
			}
			/// <summary>
			/// Aligns the order of this row's cells with the matched foreign row during a merge,
			/// after the base class has merged its own sequences.
			/// </summary>
			internal override void MergeSequencesOrder() {
				base.MergeSequencesOrder();
				var otherObject = (TableRecordsDataRow) Match.ForeignObject;
				if (!Match.SkipProperty(CollectionIndex.Cells)) {
					// Raises a `ChildMoved` update only when `MergeOrderWith` reports that it
					// changed the order, so an unchanged order produces no notification.
					if (Cells!=null && Cells.MergeOrderWith(otherObject.Cells)) { OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildMoved, null, null, false); }
				}
			}
			/// <summary>
			/// Static accessors shared by every instance. They read and write the field directly,
			/// bypassing the `Cells` setter and its change recording.
			/// </summary>
			static readonly System.Func<TableRecordsDataRow, ISSSequence<TableRecordsDataCell>> _cellsGetter = (TableRecordsDataRow obj) => obj._cells;
			static readonly System.Action<TableRecordsDataRow, ISSSequence<TableRecordsDataCell>> _cellsSetter = (TableRecordsDataRow obj, ISSSequence<TableRecordsDataCell> val) => obj._cells = val;
			/// <summary>
			/// Describes the `Cells` collection: index `CollectionIndex.Cells`, name "Cells" and
			/// child kind `TableRecordsDataCell.Kind`. This one instance is the key used for
			/// notifications, serialization, save/load checks and kind lookups throughout the
			/// class.
			/// </summary>
			public static readonly CollectionMetadata CellsCollectionMetadata = new CollectionMetadata(CollectionIndex.Cells, "Cells", false, false, true, false, false, false, false, null, "All", false, typeof(TableRecordsDataCell.Kind), false, false, false, false, false, false, false, false, false, false);
			/// <summary>
			/// Reports the four child collections in a fixed order: text resources, cells, extended
			/// properties, then metadata.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections { get {
				yield return AbstractObject.TextResourcesCollectionMetadata;
				yield return CellsCollectionMetadata;
				yield return WebWidgets.AbstractRow.ExtendedPropertiesCollectionMetadata;
				yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
			}}
			public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind) {
				// Accepts only the exact `TableRecordsDataCell` kind singleton, compared by
				// reference, and only when that kind also allows this row as its container. All
				// other collection indexes go to the base class.
				if (collectionIndex==CollectionIndex.Cells) return ((object) childKind == (object) WebWidgets.AbstractTableRecordsCellKind<TableRecordsDataCell.Kind>.Instance) && childKind.IsAllowedIn(this);
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
			protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
				// Returns the field as is; `skipUnloadedObjects` has no effect for cells.
				if (collectionIndex==CollectionIndex.Cells) return _cells;
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
			internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity) {
				// The existing collection must be read-only, or, when the feature flag allows
				// writable system collections, read-only or able to contain system objects.
				if (collectionIndex==CollectionIndex.Cells) { if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) { _cells.IsReadOnly.MustBeTrue();} else { (_cells.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue(); } 
					// An empty collection is simply replaced by a new sequence pre-sized to the
					// expected child count.
					if (_cells.IsEmpty()) { _cells = Collections.CreateSSSequence<TableRecordsDataCell>( this, CellsCollectionMetadata, capacity); } else {
						// A non-empty collection at load time must hold only cells from the system
						// structure.
						_cells.All(x => x.FromSystemStructure).MustBeTrue();
						var prevCollection = _cells;
						// The replacement is sized for both groups, and the earlier cells are
						// added first, ahead of anything added later. Example: 2 system cells and
						// a capacity of 5 give a sequence of capacity 7 holding the system cells
						// at indexes 0 and 1. Writing the field directly records no undo change.
						_cells = Collections.CreateSSSequence<TableRecordsDataCell>( this, CellsCollectionMetadata, capacity + prevCollection.Count);
						_cells.AddAll(prevCollection);
					}
				} else base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}
			public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
				// Reads the field, so the empty placeholder counts as empty.
				if (collectionIndex==CollectionIndex.Cells) return _cells.IsEmpty();
				return base.ChildCollectionIsEmpty(collectionIndex);
			}

			
			/// <summary>
			/// Inside the scope-cache wrapper, `Initialize` turns the placeholder into a real
			/// sequence through the `Cells` setter, so the swap is recorded. The add result is then
			/// checked. After the wrapper, `OnAfterChildAdded` runs first and the `ChildCreated`
			/// notification second.
			/// </summary>
			void ServiceStudio.Model.Interfaces.IParent<TableRecordsDataCell>.AddChild(TableRecordsDataCell child, bool isLazyLoading) { OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate { Cells = Collections.Initialize(Cells, this, CellsCollectionMetadata); Cells.Add(child).AndCheckResult(); }); OnAfterChildAdded(child); OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildCreated, null, null, false); }
			/// <summary>
			/// The index is looked up before removal because `OnAfterChildRemoved` needs the cell's
			/// former position, for example 2 for the third cell. The `ChildDeleted` notification
			/// comes before the after-hook, the reverse of the order used when adding.
			/// </summary>
			void ServiceStudio.Model.Interfaces.IParent<TableRecordsDataCell>.RemoveChild(TableRecordsDataCell child) { var indexInParent = Cells.IndexOf(child).AndCheckResult(); OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate { Cells.RemoveAt(indexInParent); }); OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false); OnAfterChildRemoved(child, indexInParent); }
			/// <summary>
			/// Forwards the original change metadata and its owner unchanged, raising the
			/// `ChildUpdated` collection update before the per-child hook.
			/// </summary>
			void ServiceStudio.Model.Interfaces.IParent<TableRecordsDataCell>.OnChildUpdate(TableRecordsDataCell child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) { OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking); OnAfterChildUpdated(child); }
			/// <summary>
			/// Every cell belongs to `Cells`, so the argument is not inspected in either lookup.
			/// </summary>
			CollectionMetadata ServiceStudio.Model.Interfaces.IParent<TableRecordsDataCell>.GetChildCollectionMetadata(TableRecordsDataCell child) { return CellsCollectionMetadata; }
			ISSCollection<TableRecordsDataCell> ServiceStudio.Model.Interfaces.IParent<TableRecordsDataCell>.GetChildCollection(TableRecordsDataCell child) { return Cells; }

			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
				// Reference comparison against the cell kind singleton; any other kind is resolved
				// by the base class.
				if ((object) kind == (object) WebWidgets.AbstractTableRecordsCellKind<TableRecordsDataCell.Kind>.Instance) return CellsCollectionMetadata;
				return base.GetChildCollectionMetadataForKind(kind);
			}
			/// <summary>
			/// Convenience overload whose cast requires `TableRecords` to implement
			/// `IParent&lt;TableRecordsDataRow&gt;`; otherwise it throws.
			/// </summary>
			public TableRecordsDataRow(TableRecords parent) 
				: this((ServiceStudio.Model.Interfaces.IParent<TableRecordsDataRow>) parent) {
			}
			/// <summary>
			/// The base class receives the parent's `AbstractObject` view. `OnAfterInit` runs under
			/// the write lock, and `finally` releases the lock even if initialization throws.
			/// </summary>
			public TableRecordsDataRow(ServiceStudio.Model.Interfaces.IParent<TableRecordsDataRow> parent) : base(parent.AsAbstractObject)
			{
			    _cells = Collections.EmptySequence<TableRecordsDataCell>();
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
			/// Key-only construction sets up the empty cells but takes no lock and does not call
			/// `OnAfterInit`.
			/// </summary>
			private TableRecordsDataRow(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
				_cells = Collections.EmptySequence<TableRecordsDataCell>();
			}
			/// <summary>
			/// Restores a row from undo data after the base fields. The read order here must match
			/// the write order in `Serialize`.
			/// </summary>
			public TableRecordsDataRow(IUndoDeserializer reader) : base(reader) {
				_cells = Collections.EmptySequence<TableRecordsDataCell>();
				((IBinaryDeserializer) reader).Read(out _cells);
				// A null read is replaced by the empty sequence, so later calls such as `IsEmpty`
				// and `Count` have an object to work on.
				if (_cells == null) { _cells = Collections.EmptySequence<TableRecordsDataCell>(); }
			}

			public override void Serialize(IBinarySerializer writer) {
				base.Serialize(writer);
				// Writes the cells only when the writer asks for this collection, after all base
				// data.
				if (writer.ShouldSerialize(CellsCollectionMetadata)) { writer.Write(Cells); }
			}
			protected override void InnerLoadChildren(IXmlDeserializer loader ) {
				base.InnerLoadChildren(loader);
				// Loads the cells after the base children, only when the loader selects this
				// collection, by passing the `Cells` index.
				if (loader.ShouldLoad(CellsCollectionMetadata)) { loader.LoadChildren(this, CollectionIndex.Cells);}
			}
			public override void SaveChildren(IXmlSerializer saver) {
				base.SaveChildren(saver);
				// Passes the current count with the sequence, and saves only when the saver
				// accepts this row's cells collection.
				if (saver.ShouldSave(this, CellsCollectionMetadata)) { saver.SaveChildren(this, CellsCollectionMetadata, Cells, Cells.Count); }
			}
		}
	}
}
