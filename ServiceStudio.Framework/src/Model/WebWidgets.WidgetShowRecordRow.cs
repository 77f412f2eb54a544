/*
 * Models a row of a single-record table whose cells are ShowRecordCell objects, and plugs it into
 * visitors, scope lookup and the property grid. Visitor calls go through the IShowRecordRow
 * interface overloads. A change to the Cells collection is passed on as a widget-collection
 * update. The row appears in scope only when it has a name. Its property descriptor list is built
 * once and shared by every ShowRecordRow: Name and Style, then a Cells children wrapper, after
 * which CustomizePropertiesOrder may reorder the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Enumerations;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.ProcessWatcher;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class ShowRecordRow: AbstractSingleRecordRow, IShowRecordRow {
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// The cast selects the visitor's IShowRecordRow overload of OnEnter instead of a more
            /// general one.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
                return visitor.OnEnter((IShowRecordRow)this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
                visitor.OnExit((IShowRecordRow)this);
            }

            /// <summary>
            /// The base handling runs first. Only a change to the Cells collection raises
            /// OnWidgetCollectionUpdated; updates to any other collection stop at the base.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                if(collection == CellsCollectionMetadata) {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }

            /// <summary>
            /// A row with an empty Name is left out of scope, so unnamed rows get no scope entry.
            /// The context and the property being edited play no part in this.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition) {
                return BridaNia.RuntimeCommon.StringUtils.IsEmpty(Name);
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new ShowRecordRowScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new ShowRecordRowScopeCache(this);
            }

#region SpecificPropertyCollection

            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    // Built once and shared by every ShowRecordRow. When reached from
                    // PropertyCollection, this build runs inside that getter's lock.
                    if(specificProperties == null) {
                        specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> {
                            new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Cells, "Cells")
                        };
                    }

                    return specificProperties;
                }
            }

#endregion

#region PropertyCollection

            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object serialises the one-time build of both static
                    // lists, so concurrent first readers cannot see a list that is only partly
                    // filled.
                    lock (typeof(ShowRecordRow))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> {
                                NamePropertyDescriptor,
                                StylePropertyDescriptor
                            };
                        }

                        // The combined list is built once, in the order Name, Style, Cells, and
                        // then reordered in place by CustomizePropertiesOrder. Every later call
                        // returns this same list instance.
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
#endregion
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetStyleProperty() {
                return StylePropertyDescriptor;
            }

            public override AbstractTable GetParentTable() {
                return Parent;
            }

            /// <summary>
            /// Worked out on every read by searching the parent's Rows for this row, so the cost
            /// grows with the number of rows.
            /// </summary>
            public override int IndexInTableRowsCollection {
                get { return Parent.Rows.IndexOf(this); }
            }

            /// <summary>
            /// The string cast selects the constructor overload that takes a name, creating a cell
            /// owned by this row with no name.
            /// </summary>
            public override AbstractCell AddCell() {
                return new ShowRecordCell(this, (string)null);
            }

            /// <summary>
            /// Presents Cells as AbstractCell through a lazy cast, for code that works on any table
            /// row.
            /// </summary>
            public override IEnumerable<AbstractCell> AllCells { get { return Cells.Cast<AbstractCell>(); } }

            /// <summary>
            /// Each of these returns one of the row's collections typed only as IEnumerable.
            /// </summary>
            IEnumerable<AbstractMetadata> MetadataWrapper() { return this.Metadata; }
            IEnumerable<ShowRecordCell> CellsWrapper() { return this.Cells; }
            IEnumerable<ExtendedProperty> ExtendedPropertiesWrapper() { return this.ExtendedProperties; }
        }
    }
}
