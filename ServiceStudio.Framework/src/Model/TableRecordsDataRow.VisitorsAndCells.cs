/*
 * Gives the data row of a records table its visitor dispatch, scope objects, property descriptors
 * and cell handling. Visitors receive the row typed as ITableRecordsDataRow, so the interface
 * overloads are the ones chosen. Property descriptors are built lazily into static lists that
 * every row shares. The specific list holds one wrapper for the Cells collection, and the combined
 * list joins the inherited list with it before passing the result to CustomizePropertiesOrder.
 * Cells are created as TableRecordsDataCell objects tied to this row, and none are created up
 * front.
 */
using System.Linq;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class TableRecordsDataRow : AbstractTableRecordsRow, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsDataRow
        {
            /// <summary>
            /// Built on the first read of SpecificPropertyCollection and shared by every
            /// TableRecordsDataRow.
            /// </summary>
            private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Cached combined list; once built it is returned as is, so later changes to either
            /// source list do not reach it.
            /// </summary>
            private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            #region Visitor Pattern

            /// <summary>
            /// The cast to the interface selects the visitor's ITableRecordsDataRow overload rather
            /// than one for a base type.
            /// </summary>
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsDataRow)this);
            }
            
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsDataRow)this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsDataRow)this);
            }

            #endregion

            public override string[] CssClasses
            {
                get { return BridaNia.RuntimeCommon.EmptyArray<string>.Instance;  }
            }


            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, ServiceStudio.Model.UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                // The base handles every collection first; only changes to the Cells collection
                // raise the widget collection notification.
                if (collection == CellsCollectionMetadata)
                {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }

            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                return new TableRecordsDataRowScopeEntry(parent, context, this);
            }

            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new TableRecordsDataRowScopeCache(this);
            }
            
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // This null check runs without its own lock; reached through
                    // PropertyCollection, it runs under that getter's lock.
                    if (specificProperties == null)
                    {
                        specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                {
                        new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Cells, "Cells")
                };
                    }
                    return specificProperties;
                }
            }

            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object serialises the first build across threads, so two
                    // callers can't each create and fill the shared lists.
                    lock (typeof(TableRecordsDataRow))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            // Inherited descriptors come first, then the Cells wrapper, and only
                            // then is the combined list handed to CustomizePropertiesOrder.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            public override AbstractTable GetParentTable() { return Parent; }

            public override int IndexInTableRowsCollection
            {
                // A fixed value for every data row; the row's position in the parent's rows is not
                // looked up.
                get { return 1; }
            }

            public override AbstractCell AddCell()
            {
                // The new cell is a TableRecordsDataCell constructed with this row as its owner.
                return new TableRecordsDataCell(this);
            }

            public override System.Collections.Generic.IEnumerable<AbstractCell> AllCells
            {
                // Cells yields TableRecordsDataCell items (see EnumerateCells); here they are
                // upcast to the AbstractCell view.
                get { return Cells.Cast<AbstractCell>(); }
            }

            /// <summary>
            /// Does nothing, so a new data row has no cells until some are added.
            /// </summary>
            public override void CreateInitialCells()
            {
            }

            bool ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsDataRow.IsEmpty
            {
                get
                {
                    // True when the row holds no cells.
                    return Cells.IsEmpty();
                }
            }

            /// <summary>
            /// This helper and the two below return the row's own collections without filtering
            /// them.
            /// </summary>
            private System.Collections.Generic.IEnumerable<AbstractMetadata> EnumerateMetadata()
            {
                return this.Metadata;
            }

            private System.Collections.Generic.IEnumerable<TableRecordsDataCell> EnumerateCells()
            {
                return Cells;
            }

            private System.Collections.Generic.IEnumerable<ExtendedProperty> EnumerateExtendedProperties()
            {
                return this.ExtendedProperties;
            }
        }
    }
}
