namespace ServiceStudio.Model
{
    /// <summary>
    /// Provides methods and properties to manipulate and query the object <see cref="ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderRow"/>. The static methods defined in this class should be used as <see cref="ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderRow"/>'s static methods.
    /// This class should only be used by Service Studio modules (including Service Studio itself) and this usage is only allowed to extend or customize the behavior of Service Studio.
    /// </summary>
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceTableRecordsHeaderRow : ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsRow, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsHeaderRow, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractRow
        {
            private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            #region Constructor

            /// <summary>Default constructor, creates a new instance of ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderRow with the specified parent.</summary>
            public ReferenceTableRecordsHeaderRow(ServiceStudio.Model.WebWidgets.ReferenceTableRecords parent) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderRow>)parent)
            {
            }

            /// <summary>Constructor responsible for the deserialization, creates a ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderRow from the specified reader.</summary>
            public ReferenceTableRecordsHeaderRow(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                // The placeholder is set before reading so the field holds a valid sequence even
                // if the read does not assign it.
                _cells = ServiceStudio.Model.Collections.EmptySequence<ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell>();
                ((ServiceStudio.Serialization.IBinaryDeserializer)(reader)).Read<ServiceStudio.Model.ISSSequence<ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell>>(out _cells);
                // A null read means no cells were serialized; the shared empty sequence restores
                // the rule that Cells is never null.
                if(ReferenceEquals(_cells, null))
                {
                    _cells = ServiceStudio.Model.Collections.EmptySequence<ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell>();
                }
            }

            #endregion

            #region Serialize

            /// <summary>Serializes this object into the specified writer.</summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                // The base fields are written first, and deserialization reads in this same order,
                // so the two must stay aligned.
                base.Serialize(writer);
                if(writer.ShouldSerialize(CellsCollectionMetadata))
                {
                    // Cells is written only when the writer asks for it; a reader that skips it
                    // falls back to the empty sequence.
                    writer.Write(Cells);
                }
            }

            #endregion

            #region InnerLoadChildren

            /// <summary>
            /// Loads this object's children from the xml document specified by the loader. The loader is responsible to provide the xml document of the object. The object should call the method
            /// to load its children, identifing them by the name received by parameter. The actual load of the children will be done by the loader.
            /// This method should not be extended or overrided.
            /// </summary>
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
            {
                // Base children are loaded before Cells, matching the order used by SaveChildren.
                base.InnerLoadChildren(loader);
                if(loader.ShouldLoad(CellsCollectionMetadata))
                {
                    // The loader creates the cells and adds them through the collection index,
                    // which goes through InitializeCollectionDuringLoad.
                    loader.LoadChildren(this, (BridaNia.Model.Implementation.CollectionIndex)((ushort)115));
                }
            }

            #endregion

            #region SaveChildren

            /// <summary>
            /// Saves this object's children into the specified xml serializer.
            /// This method should not be extended or overrided.
            /// </summary>
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                // Saving Cells depends on the saver, so an empty or skipped collection may write
                // nothing.
                if(saver.ShouldSave(this, CellsCollectionMetadata))
                {
                    // The count is passed along with the sequence so the saver can size its
                    // output.
                    saver.SaveChildren(this, CellsCollectionMetadata, Cells, Cells.Count);
                }
            }

            #endregion

            #region Visitor

            /// <summary>Visitor for hierarchical widget structures that MUST visit all visitable children.</summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(ServiceStudio.Model.WidgetVisitor visitor)
            {
                // The cast picks the visitor overload for the header-row interface rather than a
                // more general widget overload.
                visitor.Visit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsHeaderRow)this);
            }

            #region RecursiveWidgetVisitor

            /// <summary>Wrapper method for this widget's OnEnter (for RecursiveWidgetVisitors)</summary>
            protected override ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(ServiceStudio.Model.RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsHeaderRow)this);
            }

            /// <summary>Wrapper method for this widget's OnExit (for RecursiveWidgetVisitors)</summary>
            protected override void CallOnExitOfVisitor(ServiceStudio.Model.RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsHeaderRow)this);
            }

            #endregion

            #endregion

            #region CssClasses

            /// <summary>Gets an enumerable object over the Css classes used in this widget, including the super types css classes. The collection may contain the same item more than once.</summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override string[] CssClasses
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    // This widget adds no CSS classes of its own, so it returns a shared empty
                    // array instead of allocating a new one.
                    return BridaNia.RuntimeCommon.EmptyArray<string>.Instance;
                }
            }

            #endregion

            #region OnAfterCollectionUpdate

            /// <summary>Accepts an updated collection. The collections listeners will be updated if the collection is among the collections to be listened.</summary>
            protected override void InnerOnAfterCollectionUpdate(ServiceStudio.Model.CollectionMetadata collection, ServiceStudio.Model.UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                // Only changes to Cells are forwarded as widget collection updates; other
                // collections stop after the base handling.
                if((ReferenceEquals(collection, CellsCollectionMetadata)))
                {
                    ServiceStudio.Model.WidgetExtensions.OnWidgetCollectionUpdated(this, reason);
                }
            }

            #endregion

            #region AsScopeEntry

            /// <summary>Returns this object as a scope entry, accessible from the specified context and parent.</summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, ServiceStudio.Model.AbstractObject context)
            {
                return new ReferenceTableRecordsHeaderRowScopeEntry(parent, context, this);
            }

            /// <summary>Creates a scope cache for Top-Level Scope Entries for this Widget.</summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferenceTableRecordsHeaderRowScopeCache(this);
            }

            #endregion

#region Reflexion Methods

#region PropertyCollections

            /// <summary>Gets a collection of the properties specific for this type.</summary>
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built lazily once and cached in the field, which later calls reuse.
                    if (specificProperties == null)
                    {
                        specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>(new ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor[] {
                            new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor((BridaNia.Model.Implementation.CollectionIndex)(ushort)115, "Cells")});
                    }
                    return specificProperties;
                }
            }

            /// <summary>Gets the properties collection filled with all properties of this type and all its super types.</summary>
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The type lock keeps concurrent callers from building the cached lists twice.
                    lock (typeof(ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderRow))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        }
                        if(propertyCollection==null)
                        {
                            propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            // Inherited properties come before the specific ones, and the custom
                            // ordering is then applied to the combined list.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                       }
                        return propertyCollection;
                    }
                }
            }

#endregion

#region IAbstractRow Interface
            /// <summary>Gets a list of widgets acting as the cells of this row.</summary>
            System.Collections.Generic.IEnumerable<ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCell> ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractRow.Cells
            {
                get
                {
                    // Presents the typed cells through the row interface without copying them.
                    return System.Linq.Enumerable.Cast<ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCell>(Cells);
                }
            }
#endregion

#endregion
        }
    }
}
