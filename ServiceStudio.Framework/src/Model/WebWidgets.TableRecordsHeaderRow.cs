/*
 * Models the header row of a records table as a widget node whose main child collection, Cells,
 * holds header cells. The static constructor builds the Cells metadata and the field accessor
 * delegates once. Each instance starts with an empty placeholder sequence, which XML loading or
 * AddChild later replaces with a real sequence. Additions, removals and cell edits all end in
 * OnCollectionUpdate calls on the Cells metadata, and updates to Cells lead on to
 * widget-collection handling. Undo and merge serialization, XML load and save, merge ordering,
 * type-based collection lookup, visitors, scope entries and property descriptors each handle Cells
 * here and pass other collections to the base class.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using C5;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;

    public static partial class WebWidgets
    {
        public sealed partial class TableRecordsHeaderRow : IParent<TableRecordsHeaderCell>
        {
            /// <summary>
            /// Starts as an empty sequence rather than null, so Count, IsEmpty and enumeration work
            /// before any cell exists; InitializeCollectionDuringLoad and AddChild later replace it
            /// with a sequence created for this row.
            /// </summary>
            private ISSSequence<TableRecordsHeaderCell> _cells = Collections.EmptySequence<TableRecordsHeaderCell>();
            /// <summary>
            /// Static accessors over the private field, built once in the static constructor; the
            /// Cells setter hands them to Operations.CreateChangeField so that call can read and
            /// write _cells on this instance.
            /// </summary>
            private static readonly Func<TableRecordsHeaderRow, ISSSequence<TableRecordsHeaderCell>> _cellsGetter;
            private static readonly Action<TableRecordsHeaderRow, ISSSequence<TableRecordsHeaderCell>> _cellsSetter;
            /// <summary>
            /// The single metadata instance for the Cells collection; the serializers, the loader,
            /// merge, notification and lookup code in this class all receive or compare against it.
            /// </summary>
            public static readonly CollectionMetadata CellsCollectionMetadata;
            /// <summary>
            /// The property descriptor lists are static and built lazily, so one set is shared by
            /// every header row.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            static TableRecordsHeaderRow()
            {
                _cellsGetter = obj => obj._cells;
                _cellsSetter = (obj, val) => { obj._cells = val; };
                // The metadata is keyed by CollectionIndex.Cells, named "Cells" and carries the
                // type TableRecordsHeaderCell.Kind; the remaining flags are passed through as
                // given.
                CellsCollectionMetadata = new CollectionMetadata(CollectionIndex.Cells, "Cells", false, false, true, false, false, false, false, null, "All", false, typeof(TableRecordsHeaderCell.Kind), false, false, false, false, false, false, false, false, false, false);
            }

            /// <summary>
            /// Typed convenience overload: a TableRecords parent is cast to
            /// IParent&lt;TableRecordsHeaderRow&gt; and handed to the constructor below.
            /// </summary>
            public TableRecordsHeaderRow(WebWidgets.TableRecords parent)
                : this((IParent<TableRecordsHeaderRow>)parent)
            {
            }

            public TableRecordsHeaderRow(IParent<TableRecordsHeaderRow> parent) : base(parent.AsAbstractObject)
            {
                this._cells = Collections.EmptySequence<TableRecordsHeaderCell>();
                // OnAfterInit runs under the write lock, and the finally block releases the lock
                // even when OnAfterInit throws, so a failed construction does not leave the lock
                // held.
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
            /// This constructor is only used when instantiating the class from their subclasses:
            /// ObjectKey is used only for the system classes (the clientXML ctor) and deserialization for Undo/Merge (the BinaryReader ctor).
            /// On ObjectKey there's a special treatment of the system classes, that they never associate the key instance to the instance.
            /// </summary>
            private TableRecordsHeaderRow(ObjectKey key) : base(key)
            {
                // Only resets the cells; unlike the parent constructor, it takes no lock and does
                // not run OnAfterInit.
                this._cells = Collections.EmptySequence<TableRecordsHeaderCell>();
            }

            public TableRecordsHeaderRow(IUndoDeserializer reader) : base(reader)
            {
                this._cells = Collections.EmptySequence<TableRecordsHeaderCell>();
                // The cells are read after base(reader) has consumed the base data, matching the
                // order in Serialize: base data first, then Cells.
                reader.Read(out _cells);
                // A null result from the reader is replaced with an empty sequence, so Cells is
                // never null after this constructor.
                if (_cells == null)
                {
                    _cells = Collections.EmptySequence<TableRecordsHeaderCell>();
                }
            }

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                // Cells are written only when the writer selects this collection, and when written
                // they follow the base data.
                if (writer.ShouldSerialize(CellsCollectionMetadata))
                {
                    writer.Write((ISSCollection<WebWidgets.TableRecordsHeaderCell>)Cells);
                }
            }

            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                // Cells load after the base children and only when the loader selects this
                // collection; LoadChildren is given the collection index, not the metadata.
                if (loader.ShouldLoad(CellsCollectionMetadata))
                    loader.LoadChildren(this, CollectionIndex.Cells);
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                // Saving mirrors loading: base children come first, then the Cells sequence with
                // its count, skipped when the saver declines this collection for this instance.
                if (saver.ShouldSave(this, CellsCollectionMetadata))
                    saver.SaveChildren(this, CellsCollectionMetadata, Cells, Cells.Count);
            }

            /// <summary>
            /// Returns a way to navigate through all the collections of the given class (or instances thereof)
            /// over all the PSM instances that are accessible from a parent through the metamodel's containment
            /// hierarchy.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Type is the generic parameter here, not System.Type. Because this is an
                // iterator, none of these tests run until the result is enumerated. Most listed
                // types yield only Cells, because such objects can occur somewhere below a header
                // cell. Types that this row can also hold through its own ExtendedProperties or
                // Metadata yield those collections first; for example, ExtendedProperty yields
                // ExtendedProperties and then Cells.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.AbstractWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.Argument))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.CustomEventHandler))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.CustomProperty))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.ExtendedProperty))
                {
                    yield return AbstractRow.ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject is the only case here that yields three collections:
                    // Metadata, ExtendedProperties and then Cells.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractRow.ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return AbstractRow.ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractRow.ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return AbstractRow.ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.ReferenceParameterArgument))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgetEvents.OnNotify))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.AbstractSingleRecordTable))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.AbstractSubmitWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.AbstractWebBlockInstance))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Button))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ComboBox))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Container))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.CustomWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.EditRecord))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Image))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.InlineExpression))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Input))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.InputFilename))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Link))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ListBox))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ListRecords))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Placeholder))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ShowRecord))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.TableRecords))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.WebBlockInstance))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                {
                    // A type that matches no branch yields nothing beyond this check, which is
                    // given the requested type.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Narrower variant that yields only collections whose immediate elements can be of the
            /// given type. Compared with the method above, ExtendedProperty gives
            /// ExtendedProperties alone, and IIntermediateObject gives Metadata and
            /// ExtendedProperties without Cells. Types such as Argument or Button are not listed
            /// here, so they fall through to the final check and yield nothing.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(global::ServiceStudio.Model.AbstractWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.ExtendedProperty))
                {
                    yield return AbstractRow.ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractRow.ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return AbstractRow.ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractRow.ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return AbstractRow.ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return CellsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Public read access; writes go only through the private setter, which AddChild uses.
            /// </summary>
            public ISSSequence<TableRecordsHeaderCell> Cells
            {
                get { return _cells; }
                private set
                {
                    // Reference comparison: assigning the same sequence records nothing. When the
                    // sequence differs, the change is recorded first, while _cells still holds the
                    // old sequence, and only then is the field overwritten.
                    if (_cells != value)
                    {
                        Operations.CreateChangeField(this, _cellsGetter, _cellsSetter);
                        _cells = value;
                    }
                }
            }

            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                // The matched foreign object must be a TableRecordsHeaderRow; the cast throws
                // otherwise.
                var foreignObject = (TableRecordsHeaderRow)Match.ForeignObject;
                // When the match marks Cells as skipped, the local order is kept unchanged.
                if (!Match.SkipProperty(CollectionIndex.Cells))
                {
                    // A true result from MergeOrderWith means the order changed, and only then is
                    // a ChildMoved update raised; a null Cells sequence is left alone.
                    if (Cells != null && Cells.MergeOrderWith(foreignObject.Cells))
                    {
                        OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }
            }

            /// <summary>
            /// Yields each child collection of the row in a fixed order: text resources, cells,
            /// extended properties and then metadata.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CollectionIndex.Cells)
                {
                    // A kind is accepted into Cells only when it is exactly the header-cell kind
                    // instance and that kind also allows this row as its container; both
                    // conditions must hold.
                    return childKind == WebWidgets.AbstractTableRecordsCellKind<WebWidgets.TableRecordsHeaderCell.Kind>.Instance && childKind.IsAllowedIn(this);
                }
                else
                {
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.Cells)
                {
                    // Returns the field directly, whether it is still the empty placeholder or a
                    // populated sequence; skipUnloadedObjects is not used for Cells.
                    return _cells;
                }
                else
                {
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == CollectionIndex.Cells)
                {
                    // Before loading, _cells is expected to be the read-only placeholder. With the
                    // feature flag on, a collection that is not read-only is also tolerated when
                    // this collection index may contain system objects.
                    if (!global::ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_cells.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(
                            _cells.IsReadOnly ||
                            collectionIndex.MayContainSystemObjects());
                    }
                    // Empty case: a new sequence, sized for the cells about to load, replaces the
                    // placeholder.
                    if (((ISSCollection<WebWidgets.TableRecordsHeaderCell>)_cells).IsEmpty())
                    {
                        _cells = Collections.CreateSSSequence<TableRecordsHeaderCell>(this, CellsCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Non-empty case: every existing item must be a system-structure cell.
                        // Those cells stay at the front of a new sequence sized for both groups,
                        // and loaded cells are appended after them. For example, capacity 3 with 2
                        // system cells gives capacity 5, with the system cells at indices 0 and 1.
                        DebugExtensions.MustBeTrue(_cells.All(x => x.FromSystemStructure));
                        var systemInstances = _cells;
                        _cells = Collections.CreateSSSequence<TableRecordsHeaderCell>(this, CellsCollectionMetadata, capacity + systemInstances.Count);
                        _cells.AddAll(systemInstances);
                    }
                }
                else
                {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.Cells)
                {
                    // Checks the current sequence, so the empty placeholder reports true.
                    return ((ISSCollection<TableRecordsHeaderCell>)Cells).IsEmpty();
                }
                else
                {
                    return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            void IParent<TableRecordsHeaderCell>.AddChild(TableRecordsHeaderCell child, bool isLazyLoading)
            {
                // The collection change runs inside the scope-cache action, while both
                // notifications run after that action returns.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Initialize is given this row and the Cells metadata, and its result is
                    // assigned through the setter, which records a change only when a different
                    // sequence is returned.
                    Cells = Cells.Initialize(this, CellsCollectionMetadata);

                    // AndCheckResult checks the boolean returned by Add, so a refused add is not
                    // ignored.
                    DebugExtensions.AndCheckResult(((C5.IList<WebWidgets.TableRecordsHeaderCell>)Cells).Add(child));
                });

                // OnAfterChildAdded runs before the ChildCreated collection update is raised.
                OnAfterChildAdded(child);

                OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<TableRecordsHeaderCell>.RemoveChild(TableRecordsHeaderCell child)
            {
                // The index is found and checked before removal because it is needed twice: for
                // RemoveAt, and afterwards for OnAfterChildRemoved, when the child is no longer in
                // the list.
                int indexInParent = DebugExtensions.AndCheckResult((((C5.IList<WebWidgets.TableRecordsHeaderCell>)Cells).IndexOf)(child));

                // Removal is never part of lazy loading, so isLazyLoading is fixed to false.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () => { ((C5.IList<WebWidgets.TableRecordsHeaderCell>)Cells).RemoveAt(indexInParent); });

                // Unlike AddChild, the collection update here comes before the per-child callback.
                OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildDeleted);

                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<TableRecordsHeaderCell>.OnChildUpdate(TableRecordsHeaderCell child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // A change inside a cell is reported as a ChildUpdated update of the Cells
                // collection, passing on the original metadata, its owner and the change-tracking
                // flag as received.
                OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<TableRecordsHeaderCell>.GetChildCollectionMetadata(TableRecordsHeaderCell child)
            {
                // Every header cell lives in Cells, so the child argument is not examined.
                return CellsCollectionMetadata;
            }

            ISSCollection<TableRecordsHeaderCell> IParent<TableRecordsHeaderCell>.GetChildCollection(TableRecordsHeaderCell child)
            {
                return Cells;
            }

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Only the exact header-cell kind instance maps to Cells; any other kind is
                // resolved by the base class.
                if (kind == WebWidgets.AbstractTableRecordsCellKind<WebWidgets.TableRecordsHeaderCell.Kind>.Instance)
                {
                    return CellsCollectionMetadata;
                }
                else
                {
                    return base.GetChildCollectionMetadataForKind(kind);
                }
            }

            #region Visitor

            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                // The cast makes the compiler pick the visitor overload for the header-row
                // interface rather than a more general one.
                visitor.Visit((ITableRecordsHeaderRow)this);
            }

            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter((ITableRecordsHeaderRow)this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit((ITableRecordsHeaderRow)this);
            }
            #endregion

            #region CSS Classes

            [DebuggerNonUserCode]
            public override string[] CssClasses
            {
                [DebuggerNonUserCode]
                get
                {
                    // Header rows contribute no CSS classes, so the getter returns an empty array.
                    return global::BridaNia.RuntimeCommon.EmptyArray<string>.Instance;
                }
            }
            #endregion

            #region On Collection Update

            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                // Only updates to Cells trigger the widget-collection handling; updates to other
                // collections end after the base handling.
                if (collection == CellsCollectionMetadata)
                {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }

            #endregion

            #region Scope Management

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // A new scope entry is created on each call, linked to the given parent and
                // context.
                return new WebWidgets.TableRecordsHeaderRow.TableRecordsHeaderRowScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // Creates the row-specific cache for top-level scope entries, bound to this
                // instance.
                return new WebWidgets.TableRecordsHeaderRow.TableRecordsHeaderRowScopeCache(this);
            }
            #endregion

            #region PropertyDescriptors

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built on first access and then shared by all instances through the static
                    // field; it holds a single descriptor that exposes Cells as a children
                    // property.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>()
                    {
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Cells, "Cells")
                    };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the type object so that concurrent first calls build the combined
                    // list only once.
                    lock (typeof(WebWidgets.TableRecordsHeaderRow))
                    {
                        // inheritedProperties is only assigned an empty list in this class, so the
                        // combined list holds just the specific descriptors, reordered by
                        // CustomizePropertiesOrder.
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
                        // Later calls return the same list instance, so any change made to it is
                        // seen by every header row.
                        return propertyCollection;
                    }
                }
            }
            #endregion

            #region Table Members Methods

            public override WebWidgets.AbstractTable GetParentTable()
            {
                // The direct parent is returned as the table; no search up the tree takes place.
                return this.Parent;
            }

            public override int IndexInTableRowsCollection
            {
                get
                {
                    // The header row is to be ignored when obtaining DataRowIndex,
                    // therefore we will return 0 to prevent some calculation issues.
                    return 0;
                }
            }

            public override AbstractCell AddCell()
            {
                // Creates a header cell with this row as its parent and null as the second
                // argument, and returns it typed as AbstractCell.
                return new TableRecordsHeaderCell(this, null);
            }

            public override IEnumerable<AbstractCell> AllCells
            {
                // A lazy cast over the live Cells sequence, so enumerating it later reflects cells
                // added or removed in the meantime.
                get { return Cells.Cast<AbstractCell>(); }
            }

            public override bool IsUserVisible
            {
                get
                {
                    // Visibility follows the parent table's effective show-header value rather
                    // than any state held by the row.
                    return Parent.ShowHeaderEffectiveValue;
                }
            }

            public override void CreateInitialCells()
            {
            }
            #endregion

            #region Utility Methods

            public override Icon Icon
            {
                // The icon is resolved from the resource path on every access.
                get { return "ServiceStudio.Framework/Images/HeaderRow.ico".ToIcon(); }
            }

            private IEnumerable<AbstractMetadata> GetMetadataChildren()
            {
                return this.Metadata;
            }

            private IEnumerable<TableRecordsHeaderCell> GetCellsChildren()
            {
                return Cells;
            }

            private IEnumerable<ExtendedProperty> GetExtendedPropertiesChildren()
            {
                return this.ExtendedProperties;
            }
            #endregion
        }
    }
}
