/*
 * Defines two reference web widgets: a show-record row that owns a sequence of show-record cells,
 * and a table with Align, Style and Height values and a sequence of rows. The row connects its
 * Cells collection to the generic child-collection machinery. Static collection metadata
 * identifies the collection, kind checks send the cell kind to it, and the IParent methods add,
 * remove and report child updates while notifying the scope caches and collection-update handlers.
 * The row's binary and XML serialization write base data before the cells. The table's setters
 * compare against the stored field, record an undo change through static getter/setter delegates,
 * assign the field and raise a property update, all under the write lock.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using System;
using System.Collections.Generic;
using System.Linq;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model;
public static partial class WebWidgets
{
    public sealed partial class ReferenceShowRecordRow : WebWidgets.AbstractReferenceSingleRecordRow, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IShowRecordRow, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractSingleRecordRow, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractRow, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IParent<ReferenceShowRecordCell>
    {
        /// <summary>
        /// Static accessor delegates for the row's _cells field, one getter and one setter shared
        /// by every instance.
        /// </summary>
        private static readonly Func<ReferenceShowRecordRow, ISSSequence<ReferenceShowRecordCell>> _cellsGetter;
        private static readonly Action<ReferenceShowRecordRow, ISSSequence<ReferenceShowRecordCell>> _cellsSetter;
        /// <summary>
        /// Metadata that names the Cells collection everywhere the row is asked about its children:
        /// routing, serialization, saving and update notifications.
        /// </summary>
        public static readonly CollectionMetadata CellsCollectionMetadata;
        /// <summary>
        /// Lazily built property-descriptor lists, static and shared by every row;
        /// PropertyCollection builds the inherited and full lists under a lock.
        /// </summary>
        private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
        private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Yields the row's child collections in a fixed order: text resources, then cells, then
        /// extended properties.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return CellsCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
            }
        }

        /// <summary>
        /// The Cells collection accepts a child only when its kind is the shared cell-kind
        /// singleton, compared by reference, and that kind's IsAllowedIn agrees for this row. Other
        /// collections defer to the base class.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Cells)
            {
                return childKind == AbstractReferenceSingleRecordCellKind<ReferenceShowRecordCell.Kind>.Instance && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Returns the _cells field directly for Cells, whatever skipUnloadedObjects says.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Cells)
            {
                return _cells;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Prepares Cells before loaded children are added. The debug checks assert that the
        /// current sequence is read-only, or, when the feature flag is on, that the collection may
        /// hold system objects.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Cells)
            {
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_cells.IsReadOnly); else global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_cells.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                // No cells yet: a fresh sequence sized for the incoming children replaces the
                // empty one.
                if (Collections.IsEmpty(_cells))
                {
                    _cells = Collections.CreateSSSequence<ReferenceShowRecordCell>(this, CellsCollectionMetadata, capacity);
                    return;
                }
                // Existing cells must all come from the system structure. They are kept at the
                // front, and the new sequence is sized for both groups. For example, 2 system
                // cells and a capacity of 3 give a sequence sized 5, with the 2 system cells
                // first.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_cells.All(x => x.FromSystemStructure));
                ISSSequence<ReferenceShowRecordCell> oldChildren = _cells;
                _cells = Collections.CreateSSSequence<ReferenceShowRecordCell>(this, CellsCollectionMetadata, (capacity + oldChildren.Count));
                _cells.AddAll(oldChildren);
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Cells)
            {
                return Collections.IsEmpty(Cells);
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// Adds a cell. The collection change runs inside DoModelChangeAffectingScopeCaches so the
        /// owning space's scope caches see it. The two notifications follow only after that block
        /// returns.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<ReferenceShowRecordCell>.AddChild(ReferenceShowRecordCell child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // The constructors leave Cells as Collections.EmptySequence, so it is passed
                // through Collections.Initialize and reassigned before Add. AndCheckResult checks
                // the Add result.
                Cells = Collections.Initialize(Cells, this, CellsCollectionMetadata);
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(Cells.Add(child));
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Removes a cell. Its index is taken before removal because OnAfterChildRemoved needs the
        /// old position, which no longer exists afterwards. For example, removing the middle of
        /// three cells reports index 1. The collection-update notification comes before the
        /// after-removed hook, the reverse of AddChild's order.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<ReferenceShowRecordCell>.RemoveChild(ReferenceShowRecordCell child)
        {
            int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(Cells.IndexOf(child));
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
            {
                Cells.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Turns a cell's own change into a ChildUpdated update on the Cells collection. It passes
        /// along the originating metadata, its owner and the change-tracking flag, then runs the
        /// after-updated hook.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<ReferenceShowRecordCell>.OnChildUpdate(ReferenceShowRecordCell child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ReferenceShowRecordCell>.GetChildCollectionMetadata(ReferenceShowRecordCell child)
        {
            return CellsCollectionMetadata;
        }

        ISSCollection<ReferenceShowRecordCell> ServiceStudio.Model.Interfaces.IParent<ReferenceShowRecordCell>.GetChildCollection(ReferenceShowRecordCell child)
        {
            return Cells;
        }

        /// <summary>
        /// Uses the same kind test as AcceptsKindInCollection, so a cell kind maps to Cells and
        /// every other kind is resolved by the base class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == AbstractReferenceSingleRecordCellKind<ReferenceShowRecordCell.Kind>.Instance)
            {
                return CellsCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        static ReferenceShowRecordRow()
        {
            _cellsGetter = (obj) => obj._cells;
            _cellsSetter = (obj, val) => obj._cells = val;
            // Cells collection metadata keyed by CollectionIndex.Cells, with
            // ReferenceShowRecordCell.Kind as the child kind type.
            CellsCollectionMetadata = new CollectionMetadata(CollectionIndex.Cells, "Cells", false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceShowRecordCell.Kind), false, false, false, false, false, false, false, false, false, false);
        }


        /// <summary>
        /// Gives a typed ReferenceShowRecord parent to the IParent-based constructor through an
        /// interface cast.
        /// </summary>
        public ReferenceShowRecordRow(ReferenceShowRecord parent) : this((ServiceStudio.Model.Interfaces.IParent<ReferenceShowRecordRow>)parent)
        {
        }

        /// <summary>
        /// Attaches the row to its parent, with no cells yet, as ReferenceEditRecordRow does.
        /// </summary>
        public ReferenceShowRecordRow(ServiceStudio.Model.Interfaces.IParent<ReferenceShowRecordRow> parent) : base(parent.AsAbstractObject)
        {
            // Cells starts as the shared empty sequence. OnAfterInit then runs while the write
            // lock is held, and the finally block releases the lock even if OnAfterInit throws.
            _cells = Collections.EmptySequence<ReferenceShowRecordCell>();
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
        /// Key-based constructor. It only sets the empty cell sequence and, unlike the parent
        /// constructor, neither takes the write lock nor calls OnAfterInit.
        /// </summary>
        private ReferenceShowRecordRow(BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {
            _cells = Collections.EmptySequence<ReferenceShowRecordCell>();
        }

        /// <summary>
        /// Rebuilds the row from an undo stream after the base fields are read. This order must
        /// match Serialize, which writes base data before the cells.
        /// </summary>
        public ReferenceShowRecordRow(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
        {
            _cells = Collections.EmptySequence<ReferenceShowRecordCell>();
            reader.Read(out _cells);
            // A null sequence read from the stream is replaced by the empty sequence, so code that
            // counts or enumerates Cells still works.
            if (_cells is null) _cells = Collections.EmptySequence<ReferenceShowRecordCell>();
        }

        /// <summary>
        /// Base data is written first and the cells only when the writer selects the Cells
        /// metadata. The undo constructor reads them back in the same order.
        /// </summary>
        public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(CellsCollectionMetadata))
            {
                writer.Write(Cells);
            }
        }

        /// <summary>
        /// XML load runs the base children first, then the cells, and loads the cells only when the
        /// loader selects the Cells metadata.
        /// </summary>
        protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(CellsCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Cells);
            }
        }

        /// <summary>
        /// XML save mirrors the load order and passes the current cell count along with the
        /// sequence.
        /// </summary>
        public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, CellsCollectionMetadata))
            {
                saver.SaveChildren(this, CellsCollectionMetadata, Cells, Cells.Count);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(WidgetVisitor visitor)
        {
            // The cast to IShowRecordRow picks the visitor overload for that interface at compile
            // time.
            visitor.Visit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IShowRecordRow)this);
        }

        protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
        {
            return visitor.OnEnter((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IShowRecordRow)this);
        }

        protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
        {
            visitor.OnExit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IShowRecordRow)this);
        }

        /// <summary>
        /// After the base handling, a change to Cells alone is forwarded to
        /// WidgetExtensions.OnWidgetCollectionUpdated with the same reason.
        /// </summary>
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);
            if (collection == CellsCollectionMetadata)
            {
                WidgetExtensions.OnWidgetCollectionUpdated(this, reason);
            }
        }

        /// <summary>
        /// Each call builds a new scope entry for this row under the given parent and context.
        /// </summary>
        public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceShowRecordRowScopeEntry(parent, context, this);
        }

        protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceShowRecordRowScopeCache(this);
        }

        /// <summary>
        /// Built on first read as a single descriptor that wraps the Cells children. There is no
        /// lock here, so the lock in PropertyCollection covers it only when it is reached from
        /// there.
        /// </summary>
        protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = [new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Cells, "Cells"),];
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Under a lock on the type object, the shared list is built once: the inherited
        /// descriptors, then the specific ones, then reordered by CustomizePropertiesOrder. Every
        /// later call returns the same list.
        /// </summary>
        protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(ReferenceShowRecordRow))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = [];
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = [];
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// Returns the style descriptor declared on the AbstractReferenceSingleRecordRow base type
        /// rather than one of this class's own.
        /// </summary>
        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetStyleProperty()
        {
            return AbstractReferenceSingleRecordRow.StylePropertyDescriptor;
        }

        /// <summary>
        /// The interface view casts each cell lazily as the sequence is enumerated, so no copy of
        /// Cells is made.
        /// </summary>
        IEnumerable<ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCell> ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractRow.Cells
        {
            get { return Cells.Cast<ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCell>(); }
        }

}

    public sealed partial class ReferenceTable : WebWidgets.AbstractReferenceTable, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITable, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IGridChildWidgetWithHeight, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget
    {
        // Static accessor delegates for the table's fields. The setters pass them to the undo
        // operations so a change can be read back and undone without reflection.
        private static readonly Func<ReferenceTable, BridaNia.Model.Implementation.Enumerations.Align> _alignGetter = obj => obj._align;
        private static readonly Func<ReferenceTable, string> _heightGetter = obj => obj._height;
        private static readonly Func<ReferenceTable, ISSSequence<ReferenceTableRow>> _rowsGetter = obj => obj._rows;
        private static readonly Func<ReferenceTable, string> _styleGetter = obj => obj._style;
        private static readonly Action<ReferenceTable, BridaNia.Model.Implementation.Enumerations.Align> _alignSetter = (obj, val) => obj._align = val;
        private static readonly Action<ReferenceTable, string> _heightSetter = (obj, val) => obj._height = val;
        private static readonly Action<ReferenceTable, ISSSequence<ReferenceTableRow>> _rowsSetter = (obj, val) => obj._rows = val;
        private static readonly Action<ReferenceTable, string> _styleSetter = (obj, val) => obj._style = val;
        // Property, collection and descriptor metadata, static and shared by every table instance.
        public static readonly PropertyMetadata AlignPropertyMetadata;
        public static readonly PropertyMetadata HeightPropertyMetadata;
        public static readonly PropertyMetadata StylePropertyMetadata;
        public static readonly CollectionMetadata RowsCollectionMetadata;
        public static readonly PropertyDescriptors.EnumPropertyDescriptor<ReferenceTable, BridaNia.Model.Implementation.Enumerations.Align> AlignPropertyDescriptor;
        public static readonly PropertyDescriptors.NonGridSizePropertyDescriptor<ReferenceTable> HeightPropertyDescriptor;
        public static readonly PropertyDescriptors.StylePropertyDescriptor<ReferenceTable> StylePropertyDescriptor;
        // Align, Style and Height as the sibling AbstractReferenceContainer sets them, the rows as ReferenceEditRecord's.
        static ReferenceTable()
        {
            AlignPropertyMetadata = new PropertyMetadata("Align", "Align", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            HeightPropertyMetadata = new PropertyMetadata("Height", "Height", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            RowsCollectionMetadata = new CollectionMetadata(CollectionIndex.Rows, null, false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceTableRow.Kind), false, false, false, false, false, false, false, false, false, false);
            // Align's default comes from each instance's AlignDefaultValue, while Style and Height
            // have a default of null. Each descriptor reads and writes through the public
            // properties, so edits made through descriptors go through the setters below.
            AlignPropertyDescriptor = new PropertyDescriptors.EnumPropertyDescriptor<ReferenceTable, BridaNia.Model.Implementation.Enumerations.Align>(
                new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration, "Align", "Align", null, null, false, false, false, true, false, false, false, obj => ((ReferenceTable)obj).AlignDefaultValue, null),
                o => AlignPropertyMetadata, obj => obj.Align, (obj, val) => obj.Align = val);
            StylePropertyDescriptor = new PropertyDescriptors.StylePropertyDescriptor<ReferenceTable>(
                new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Style, "Style", "Style Classes", null, null, false, false, false, true, false, true, false, obj => null, null),
                o => StylePropertyMetadata, obj => obj.Style, (obj, val) => obj.Style = val);
            HeightPropertyDescriptor = new PropertyDescriptors.NonGridSizePropertyDescriptor<ReferenceTable>(
                new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Height, "Height", "Height", null, null, false, false, false, true, false, true, false, obj => null, null),
                o => HeightPropertyMetadata, obj => obj.Height, (obj, val) => obj.Height = val);
        }
        // Backing fields for the table's rows and its three editable values.
        private ISSSequence<ReferenceTableRow> _rows;
        private BridaNia.Model.Implementation.Enumerations.Align _align;
        private string _style;
        private string _height;
        // Per-instance cache of the full property list, filled on the first read of Properties.
        private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
        // Returns an empty sequence instead of null when there is no TextResources object.
        System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();

        void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            // Converts the model culture to a CultureInfo with ToCultureInfo before delegating to
            // the instance method.
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        // The explicit enum cast converts by underlying numeric value, so the two Align enums must
        // keep matching numbers. The same applies to the margin and width casts below.
        BridaNia.Model.Enumerations.Align BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.Align => (BridaNia.Model.Enumerations.Align)Align;

        string BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.CellHeight => CellHeight;

        int? BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.CellSpacing => CellSpacing;

        BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.EffectiveMarginLeft => (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft;

        BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.EffectiveWidth => (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth;

        string BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.Height => Height;

        string BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.MarginLeft => MarginLeft;

        string BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.MarginTop => MarginTop;

        string BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.StyleClasses => Style;

        string BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.Width => Width;

        // OfType drops any extended property or row that does not implement the signature
        // interface, and does not throw on them.
        System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.ExtendedProperties => ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>();

        System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature> BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature.Rows => Rows.OfType<BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature>();


        public sealed override AbstractReferenceTableKind AbstractReferenceTableKind
        {
            get
            {
                // Returns the kind singleton for this table's Kind type.
                return AbstractReferenceTableKind<Kind>.Instance;
            }
        }

        // An unchanged value returns without locking, recording undo or notifying. Otherwise the
        // undo record is created before the assignment, while the getter still returns the old
        // value. The property update is raised after the assignment, and the write lock is always
        // released in finally.
        private void SetAlign(BridaNia.Model.Implementation.Enumerations.Align value, SetReason reason)
        {
            if (_align != value)
            {
                EnterWriteLock();
                try
                {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _alignGetter, _alignSetter, AlignPropertyDescriptor.PropertyCSharpType);
                    _align = value;
                    OnPropertyUpdate(AlignPropertyMetadata);
                }
                finally { ExitWriteLock(); }
            }
        }

        private void SetStyle(string value, SetReason reason)
        {
            // The value is normalized before the comparison, so a value that equals the stored one
            // after normalization creates no undo entry and no update.
            value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_style != value)
            {
                EnterWriteLock();
                try
                {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                    _style = value;
                    OnPropertyUpdate(StylePropertyMetadata);
                }
                finally { ExitWriteLock(); }
            }
        }

        private void SetHeight(string value, SetReason reason)
        {
            // Height is normalized the same way as Style before it is compared and stored.
            value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_height != value)
            {
                EnterWriteLock();
                try
                {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
                    _height = value;
                    OnPropertyUpdate(HeightPropertyMetadata);
                }
                finally { ExitWriteLock(); }
            }
        }

        // The setter sends every assignment through SetAlign with PropertyChanged, so assignments
        // made through descriptors get the same undo recording and notification.
        public BridaNia.Model.Implementation.Enumerations.Align Align
        {
            get
            {
                return _align;
            }
            set
            {
                SetAlign(value, SetReason.PropertyChanged);
            }
        }

        public string Style
        {
            get
            {
                return _style;
            }
            set
            {
                SetStyle(value, SetReason.PropertyChanged);
            }
        }

        public string Height
        {
            get
            {
                return _height;
            }
            set
            {
                SetHeight(value, SetReason.PropertyChanged);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // The argument's static type is ReferenceTable, so the visitor overload for this exact
            // class is chosen.
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        // Computed once per instance: the base descriptors followed by Align, Style and Height,
        // copied into an array so later reads return the same snapshot.
        public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = base.Properties.Concat([AlignPropertyDescriptor, StylePropertyDescriptor, HeightPropertyDescriptor]).ToArray();
                }
                return properties;
            }
        }

        // Matches the three own descriptors by exact name first, then falls back to the base
        // lookup.
        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == AlignPropertyDescriptor.Name) return AlignPropertyDescriptor;
            if (name == StylePropertyDescriptor.Name) return StylePropertyDescriptor;
            if (name == HeightPropertyDescriptor.Name) return HeightPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        // Runs base validation first, then the Style and Height checks. Align gets no extra check
        // here.
        protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            StylePropertyDescriptor.Validate(this, addMessage);
            HeightPropertyDescriptor.ValidateValue(this, addMessage);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(AbstractWidget)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) { yield return ExtendedPropertiesCollectionMetadata; yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) { yield return ExtendedPropertiesCollectionMetadata; yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ReferenceImage)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ReferencePlaceholder)) { yield return RowsCollectionMetadata; yield break; }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(AbstractWidget)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) { yield return ExtendedPropertiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) { yield return ExtendedPropertiesCollectionMetadata; yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) { yield return RowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) { yield return RowsCollectionMetadata; yield break; }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        public ISSSequence<ReferenceTableRow> Rows
        {
            get
            {
                return _rows;
            }
            // Replacing the rows sequence records an undo change only when the reference differs.
            // Unlike the value setters, it takes no write lock and raises no property update.
            private set
            {
                if (_rows != value)
                {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _rowsGetter, _rowsSetter);
                    _rows = value;
                }
            }
        }

    }

}
