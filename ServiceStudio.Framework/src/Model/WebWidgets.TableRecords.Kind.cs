/*
 * Declares the collection metadata for the Kind type nested in the TableRecords widget. This Kind
 * derives from AbstractTableKind, the same base as the plain Table Kind. Unlike the sequences for
 * the cell kind, its metadata includes both a header-row collection and a data-row collection
 * defined on TableRecords itself. The property is a private iterator that yields four static
 * metadata references in a fixed order each time it is enumerated. Warning 1591, about public
 * members without XML documentation comments, is suppressed until the restore at the end of the
 * file.
 */
#pragma warning disable 1591

namespace ServiceStudio.Model {
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Common;
    using ServiceStudio.Model;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.Descriptors;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.Serialization;
    using System.Collections.Generic;
    using System.Linq.Expressions;
public static partial class WebWidgets
{
    public sealed partial class TableRecords : WebWidgets.AbstractTable, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.ITableRecordsWidget, BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature, ServiceStudio.Model.Interfaces.IRecordListCompositeWidget, ServiceStudio.Model.Interfaces.ICompositeWidget, ServiceStudio.Model.Interfaces.IWidgetWithDataSource, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.UI.IWidgetWithDataSource, ServiceStudio.PluginAPI.Model.UI.IWidgetWithIterator, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidgetWithDesignMode, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecords, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithTypeDependentOnRecordDefinition, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor
    {
        public sealed partial class Kind : WebWidgets.AbstractTableKind<WebWidgets.TableRecords.Kind>
        {
            /// <summary>
            /// The yields come in this order: generic metadata from AbstractNonReferenceWidget,
            /// then extended properties from AbstractTable, then header rows, then data rows. Any
            /// consumer that relies on position gets the widget-specific row collections last. Each
            /// enumeration re-reads the static fields rather than caching them.
            /// </summary>
            private System.Collections.Generic.IEnumerable<CollectionMetadata> CollectionMetadata {
                get {
                    // This is the same first entry that the TableCell Kind yields, so both
                    // sequences begin with the shared metadata collection.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    // Extended-properties metadata is taken from AbstractTable, the table base
                    // class, whereas the TableCell Kind takes its own from AbstractCell.
                    yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
                    // This is the first entry specific to TableRecords, and the header-row
                    // collection is listed before the data-row collection.
                    yield return WebWidgets.TableRecords.HeaderRowCollectionMetadata;
                    // Data-row metadata is the fourth and final element, and enumeration ends
                    // after it.
                    yield return WebWidgets.TableRecords.DataRowCollectionMetadata;
                }
            }
        }
    }
}
}
#pragma warning restore 1591
