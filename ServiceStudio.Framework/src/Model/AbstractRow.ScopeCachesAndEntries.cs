/*
 * Defines the scope caches and scope entries for rows, single-record cells, single-record rows and
 * single-record tables. Each cache and entry pair subclasses the pair of its base widget type, so
 * entry building runs through the inherited chain. Every cache here only forwards AddEntries to
 * its base, and every entry adds a typed Owner view. The single-record row entry also extends its
 * children with an integer Id runtime property. AbstractRow additionally keeps its extended
 * properties collection in step on child insert and remove.
 */
using ServiceStudio.Common;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Scope;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Undo;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        #region AbstractRow
        public abstract partial class AbstractRow : AbstractServerWebWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, IHtmlElementWidget, Interfaces.IWidget, IContentObject, Interfaces.IObject, ITrackableObject, ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IHtmlElement, IObjectWithExtendedProperties, IAbstractRow, IAbstractServerWebWidget, IServerWidget, IAbstractWebWidget {
            /// <summary>
            /// This is the scope cache for AbstractRow. AbstractSingleRecordRowScopeCache derives
            /// from it, so whatever it contributes through AddEntries also reaches single-record
            /// rows.
            /// </summary>
            protected class AbstractRowScopeCache : AbstractServerWebWidget.AbstractServerWebWidgetScopeCache {
                /// <summary>
                /// Narrows the base cache's owner field to AbstractRow; an owner of any other type
                /// makes the cast throw InvalidCastException.
                /// </summary>
                AbstractRow Owner { get { return (AbstractRow)owner; } }
                public AbstractRowScopeCache(AbstractRow owner) : base(owner) { }
                /// <summary>
                /// Only forwards to the base, so the entries are exactly those of
                /// AbstractServerWebWidgetScopeCache. A derived override that skipped its own
                /// base.AddEntries call would lose them.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// This is the scope entry for a row; parent, context and owner are passed unchanged to
            /// the server web widget entry.
            /// </summary>
            protected class AbstractRowScopeEntry : AbstractServerWebWidget.AbstractServerWebWidgetScopeEntry {
                /// <summary>
                /// Reads OwnerObject from the base entry and casts it, throwing
                /// InvalidCastException if it is not an AbstractRow.
                /// </summary>
                AbstractRow Owner { get { return (AbstractRow)OwnerObject; } }
                public AbstractRowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractRow owner) : base(parent, context, owner) { }
            }

            /// <summary>
            /// Same pattern as the placeholder-argument insert: ExtendedProperties is reassigned
            /// from Collections.Initialize before Add, and the Add result goes to
            /// DebugExtensions.AndCheckResult.
            /// </summary>
            public void InsertChildInExtendedPropertiesCollection(ExtendedProperty child, int indexInParent) {
                ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata, null);
                DebugExtensions.AndCheckResult(ExtendedProperties.Add(child));
            }

            /// <summary>
            /// Removes by position rather than by the child reference, so indexInParent must be the
            /// child's current index and ExtendedProperties must already be non-null.
            /// </summary>
            public void RemoveChildFromExtendedPropertiesCollection(ExtendedProperty child, int indexInParent) {
                ExtendedProperties.RemoveAt(indexInParent);
            }

        }
        #endregion
        #region AbstractSingleRecordCell
        public abstract partial class AbstractSingleRecordCell : AbstractCellWithColumnAndRowSpan, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ICompositeWidgetCell, Interfaces.IWidget, IContentObject, Interfaces.IObject, ITrackableObject, ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IAbstractSingleRecordCell, IAbstractCellWithColumnAndRowSpan, IAbstractCellWithColumnSpan, IAbstractCell, ILegacyWidgetWithFormatting, IHtmlElementWidget, IHtmlElement, IObjectWithExtendedProperties, IAbstractServerWebWidget, IServerWidget, IAbstractWebWidget, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, IGridChildWidget, IObjectWithSizeProperties {
            /// <summary>
            /// This single-record cell cache is chained on the column-and-row-span cell cache and
            /// adds no entries of its own.
            /// </summary>
            protected class AbstractSingleRecordCellScopeCache : AbstractCellWithColumnAndRowSpan.AbstractCellWithColumnAndRowSpanScopeCache {
                AbstractSingleRecordCell Owner { get { return (AbstractSingleRecordCell)owner; } }
                public AbstractSingleRecordCellScopeCache(AbstractSingleRecordCell owner) : base(owner) { }
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// This entry is chained on the span cell entry; like the row entry, it only adds a
            /// typed Owner view over OwnerObject.
            /// </summary>
            protected class AbstractSingleRecordCellScopeEntry : AbstractCellWithColumnAndRowSpan.AbstractCellWithColumnAndRowSpanScopeEntry {
                AbstractSingleRecordCell Owner { get { return (AbstractSingleRecordCell)OwnerObject; } }
                public AbstractSingleRecordCellScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSingleRecordCell owner) : base(parent, context, owner) { }
            }

        }
        #endregion

        #region AbstractSingleRecordRow
        public abstract partial class AbstractSingleRecordRow : AbstractRow, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ICompositeWidgetRow, Interfaces.IWidget, IContentObject, Interfaces.IObject, ITrackableObject, ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, ILegacyWidgetWithFormatting, IAjaxRefreshTarget, IReferableWidget, IReferedByName, IAbstractSingleRecordRow, IAbstractRow, IHtmlElementWidget, IHtmlElement, IObjectWithExtendedProperties, IAbstractServerWebWidget, IServerWidget, IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithWritableName {
            /// <summary>
            /// Derives from AbstractRowScopeCache, so its base.AddEntries call runs the row cache's
            /// AddEntries, which in turn runs the server web widget cache's.
            /// </summary>
            protected class AbstractSingleRecordRowScopeCache : AbstractRow.AbstractRowScopeCache {
                AbstractSingleRecordRow Owner { get { return (AbstractSingleRecordRow)owner; } }
                public AbstractSingleRecordRowScopeCache(AbstractSingleRecordRow owner) : base(owner) { }
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Among the entries in this file, this is the one that changes its child list.
            /// </summary>
            protected class AbstractSingleRecordRowScopeEntry : AbstractRow.AbstractRowScopeEntry {
                AbstractSingleRecordRow Owner { get { return (AbstractSingleRecordRow)OwnerObject; } }
                public AbstractSingleRecordRowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSingleRecordRow owner) : base(parent, context, owner) { }

                /// <summary>
                /// Base children come first, then the runtime properties. Concat is lazy, so
                /// nothing is built until the scope is enumerated, and each enumeration rebuilds
                /// the sequence.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren() {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                /// <summary>
                /// Each pass yields a new RuntimeProperty object, so two enumerations of the
                /// children give distinct Id instances.
                /// </summary>
                private IEnumerable<ScopeEntry> GetRuntimeProperties() {
                    // Exposes Id as an Integer-kind runtime property under this entry, using the
                    // same context that this row entry was built with.
                    yield return new RuntimeProperty(this, context, "Id", true, TypeKind.Integer);
                }
            }

        }
        #endregion

        #region AbstractSingleRecordTable
        public abstract partial class AbstractSingleRecordTable : AbstractTable, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, IAbstractSingleRecordTable, IAbstractTable, IHtmlElementWidget, Interfaces.IWidget, IContentObject, Interfaces.IObject, ITrackableObject, ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IHtmlElement, IObjectWithExtendedProperties, IGridChildWidget, IObjectWithSizeProperties, IAbstractTopLevelWidget, IAbstractServerWebWidget, IServerWidget, IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithWritableName {
        /// <summary>
        /// Each concrete single-record table must report its AbstractSingleRecordTableKind through
        /// this abstract getter.
        /// </summary>
        public abstract global::ServiceStudio.Model.WebWidgets.AbstractSingleRecordTableKind AbstractSingleRecordTableKind { get; }
            /// <summary>
            /// This cache is chained on the table cache, and its AddEntries adds nothing beyond the
            /// inherited table entries.
            /// </summary>
            protected class AbstractSingleRecordTableScopeCache : AbstractTable.AbstractTableScopeCache {
                AbstractSingleRecordTable Owner { get { return (AbstractSingleRecordTable)owner; } }
                public AbstractSingleRecordTableScopeCache(AbstractSingleRecordTable owner) : base(owner) { }
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// This entry is chained on the table entry. It narrows OwnerObject to
            /// AbstractSingleRecordTable with a cast that throws for any other type.
            /// </summary>
            protected class AbstractSingleRecordTableScopeEntry : AbstractTable.AbstractTableScopeEntry {
                AbstractSingleRecordTable Owner { get { return (AbstractSingleRecordTable)OwnerObject; } }
                public AbstractSingleRecordTableScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSingleRecordTable owner) : base(parent, context, owner) { }
            }

        }
        #endregion
    }
}
