using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model
{
    /// <summary>
    /// Provides methods and properties to manipulate and query the object <see cref="ServiceStudio.Model.WebWidgets.ReferenceTableRow"/>. The static methods defined in this class should be used as <see cref="ServiceStudio.Model.WebWidgets.ReferenceTableRow"/>'s static methods.
    /// This class should only be used by Service Studio modules (including Service Studio itself) and this usage is only allowed to extend or customize the behavior of Service Studio.
    /// </summary>
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceTableRow : ServiceStudio.Model.WebWidgets.AbstractReferenceRow, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRow, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting
        {
            #region Initialize

#endregion

#region InitializeCollectionDuringLoad

            /// <summary>
            /// Same load rules as the header row: Cells must be the read-only placeholder (or may
            /// hold system objects with the flag on), and existing system cells are kept ahead of
            /// the loaded ones.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                if(collectionIndex == (BridaNia.Model.Implementation.CollectionIndex.Cells))
                {
                    if(!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _cells.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_cells.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    if(ServiceStudio.Model.Collections.IsEmpty(_cells))
                    {
                        _cells = ServiceStudio.Model.Collections.CreateSSSequence<ServiceStudio.Model.WebWidgets.ReferenceTableCell>(this, CellsCollectionMetadata, capacity);
                    }
                    else
                    {
                        (System.Linq.Enumerable.All(_cells, x => x.FromSystemStructure)).MustBeTrue();
                        // Capacity grows by the count of kept cells, for example 1 kept plus
                        // capacity 4 gives 4 + 1 = 5.
                        ServiceStudio.Model.ISSSequence<ServiceStudio.Model.WebWidgets.ReferenceTableCell> oldCollection = _cells;
                        _cells = ServiceStudio.Model.Collections.CreateSSSequence<ServiceStudio.Model.WebWidgets.ReferenceTableCell>(this, CellsCollectionMetadata, (capacity + oldCollection.Count));
                        _cells.AddAll(oldCollection);
                    }
                }
                else
                {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

#endregion

#region TemplatesChildren

            /// <summary>
            /// Gets an indication of if the specified child collection is empty or not. This is a more efficient method than checking if the collection is empty or not, 
            /// as those collections may need to be loaded from disk just to be checked if they have children or not.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                if(collectionIndex == (BridaNia.Model.Implementation.CollectionIndex.Cells))
                {
                    // Checks the property value rather than the raw field.
                    return ServiceStudio.Model.Collections.IsEmpty(Cells);
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

#endregion
        }
    }
}
