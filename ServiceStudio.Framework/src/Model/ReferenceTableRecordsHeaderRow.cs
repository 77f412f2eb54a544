/*
 * Lets a header row own an ordered sequence of header cells and keep that sequence consistent
 * while it is loaded and edited. The static constructor builds the field accessors and the Cells
 * collection metadata that every other member uses to identify the collection. While loading,
 * InitializeCollectionDuringLoad swaps the read-only empty placeholder set by the constructors for
 * a writable sequence sized for the incoming children. The explicit IParent members then add,
 * remove and report updates of cells, and each one raises a collection update that carries the
 * matching UpdateReason. Requests for any other collection index are passed to the base class.
 */
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model
{
    /// <summary>
    /// Provides methods and properties to manipulate and query the object <see cref="ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderRow"/>. The static methods defined in this class should be used as <see cref="ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderRow"/>'s static methods.
    /// This class should only be used by Service Studio modules (including Service Studio itself) and this usage is only allowed to extend or customize the behavior of Service Studio.
    /// </summary>
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceTableRecordsHeaderRow : ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsRow, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsHeaderRow, ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell>
        {
            /// <summary>
            /// Accessor delegates assigned once in the static constructor, so code that is handed
            /// them can read or replace the _cells field of any given row without touching the
            /// field directly.
            /// </summary>
            private static readonly System.Func<ReferenceTableRecordsHeaderRow, ISSSequence<ReferenceTableRecordsHeaderCell>> _cellsGetter;
            private static readonly System.Action<ReferenceTableRecordsHeaderRow, ISSSequence<ReferenceTableRecordsHeaderCell>> _cellsSetter;
            /// <summary>
            /// A single shared instance for the type, so reference comparisons against it reliably
            /// pick out the Cells collection in update, save and lookup code.
            /// </summary>
            public static readonly CollectionMetadata CellsCollectionMetadata;
            /// <summary>
            /// Called while children are loaded, before they are added, to give Cells a writable
            /// sequence with room for capacity items. On entry _cells must still be read-only, as
            /// the placeholder is. The only exception is when the feature flag is set and the index
            /// may hold system objects.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == (BridaNia.Model.Implementation.CollectionIndex.Cells))
                {
                    // With the flag off, a writable _cells here fails the assertion outright. With
                    // the flag on, a writable sequence is tolerated only for an index that may
                    // contain system objects.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _cells.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        ((_cells.IsReadOnly) || (collectionIndex.MayContainSystemObjects())).MustBeTrue();
                    }
                    // In the common case the placeholder is empty and is simply replaced by a new
                    // sequence of the requested capacity.
                    if (ServiceStudio.Model.Collections.IsEmpty(_cells))
                    {
                        _cells = ServiceStudio.Model.Collections.CreateSSSequence<ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell>(this, CellsCollectionMetadata, capacity);
                    }
                    else
                    {
                        ((System.Linq.Enumerable.All(_cells, x => x.FromSystemStructure))).MustBeTrue();
                        // Any cells already present must all come from the system structure. They
                        // are kept by copying them into the new sequence.
                        ServiceStudio.Model.ISSSequence<ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell> oldCollection = _cells;
                        // Capacity covers both sets, for example 3 incoming cells plus 2 existing
                        // ones gives a sequence sized for 5.
                        _cells = ServiceStudio.Model.Collections.CreateSSSequence<ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell>(this, CellsCollectionMetadata, (capacity + oldCollection.Count));
                        _cells.AddAll(oldCollection);
                    }
                }
                else
                {
                    // Any other collection index belongs to the base class.
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            #region Children
            
            /// <summary>
            /// Answers for Cells from the field's sequence and leaves every other index to the base
            /// class.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                if(collectionIndex == (BridaNia.Model.Implementation.CollectionIndex.Cells))
                {
                    return ServiceStudio.Model.Collections.IsEmpty(Cells);
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// Collections.Initialize replaces the placeholder with a real sequence before the add,
            /// and AndCheckResult asserts that Add succeeded. Both steps run inside
            /// DoModelChangeAffectingScopeCaches, with isLazyLoading passed through. The
            /// child-added hook and the ChildCreated update fire only after that block finishes.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell>.AddChild(ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    Cells = ServiceStudio.Model.Collections.Initialize(this.Cells, this, CellsCollectionMetadata);
                    (Cells.Add(child)).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(CellsCollectionMetadata, ServiceStudio.Model.UpdateReason.ChildCreated);
            }

            /// <summary>
            /// The index is looked up and checked before removal, so OnAfterChildRemoved receives
            /// the position the cell held. Here the ChildDeleted update is raised before the
            /// after-removal hook, which is the reverse of the order used when adding.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell>.RemoveChild(ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell child)
            {
                int indexInParent = ((Cells.IndexOf(child))).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Cells.RemoveAt(indexInParent));
                OnCollectionUpdate(CellsCollectionMetadata, ServiceStudio.Model.UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Passes the original change metadata, its owner and the change-tracking flag through
            /// unchanged, so listeners of the Cells update can see which property of the child
            /// actually changed.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell>.OnChildUpdate(ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell child, ServiceStudio.Model.Metadata originalChangeMetadata, ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(CellsCollectionMetadata, ServiceStudio.Model.UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every header cell lives in Cells, so the answer does not depend on the child.
            /// </summary>
            ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell>.GetChildCollectionMetadata(ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell child)
            {
                return CellsCollectionMetadata;
            }

            ServiceStudio.Model.ISSCollection<ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell> ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell>.GetChildCollection(ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell child)
            {
                return Cells;
            }

            /// <summary>
            /// Matches only the singleton header-cell kind, viewed through its generic base kind.
            /// Any other kind is resolved by the base class.
            /// </summary>
            public override ServiceStudio.Model.CollectionMetadata GetChildCollectionMetadataForKind(ServiceStudio.Model.AbstractObjectKind kind)
            {
                if(kind == ((ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsCellKind<ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell.Kind>)ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell.Kind.Instance))
                {
                    return CellsCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion

            #region Initialize

            /// <summary>
            /// Static initialization runs once, before first use of the type, so the accessors and
            /// metadata are ready for every instance.
            /// </summary>
            static ReferenceTableRecordsHeaderRow()
            {
                _cellsGetter = obj => obj._cells;
                _cellsSetter = (obj, val) => obj._cells = val;
                CellsCollectionMetadata = new ServiceStudio.Model.CollectionMetadata((BridaNia.Model.Implementation.CollectionIndex.Cells), "Cells", false, false, true, false, false, false, false, null, "All", false, typeof(ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell.Kind), false, false, false, false, false, false, false, false, false, false);
            }

            /// <summary>
            /// The parent is passed to the base class as its abstract-object view.
            /// </summary>
            public ReferenceTableRecordsHeaderRow(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderRow> parent) : base(parent.AsAbstractObject)
            {
            }

            /// <summary>Default constructor is private so it only reachable from within the class</summary>
            private ReferenceTableRecordsHeaderRow(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
                // Starts with the shared empty sequence, so _cells is never null after
                // construction.
                _cells = ServiceStudio.Model.Collections.EmptySequence<ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell>();
            }

            #endregion

            #region Properties

            #endregion
        }
    }
}
