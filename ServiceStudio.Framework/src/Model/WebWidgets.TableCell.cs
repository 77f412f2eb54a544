/*
 * Supplies two private iterator properties for the Kind type nested in the TableCell widget. One
 * lists the collection metadata for the cell kind. The other lists its key static event triplets.
 * Both are built only from static members and literal values, and neither reads or changes state
 * on a Kind instance. Warning 1591, about public members without XML documentation comments, is
 * suppressed up to the restore at the end of the file.
 */
#pragma warning disable 1591

namespace ServiceStudio.Model {
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Common;
    using ServiceStudio.Model;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Descriptors;
    using ServiceStudio.PluginAPI.Descriptors.Builtin;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Serialization;
    using System.Collections.Generic;
    using System.Linq.Expressions;
public static partial class WebWidgets
{
    public sealed partial class TableCell : WebWidgets.AbstractCellWithColumnAndRowSpan, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.ICellWidget, BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableCell, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCellWithColumnAndRowSpan, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCellWithColumnSpan, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCell, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets
    {
        public sealed partial class Kind : WebWidgets.AbstractCellWithColumnAndRowSpanKind<WebWidgets.TableCell.Kind>
        {
            /// <summary>
            /// Yields three metadata references in a fixed order. The shared metadata collection
            /// from AbstractNonReferenceWidget comes first, followed by the child-widget collection
            /// and then the extended-properties collection, both from AbstractCell. A consumer that
            /// reads by position sees them in that order.
            /// </summary>
            private System.Collections.Generic.IEnumerable<CollectionMetadata> CollectionMetadata {
                get {
                    // This entry is taken from AbstractNonReferenceWidget rather than from a cell
                    // type. The same entry also leads the TableRecords Kind sequence.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    // The child-widget metadata is read from AbstractCell, the base of the cell
                    // hierarchy, not from a TableCell member. Editing that shared static changes
                    // what this Kind yields.
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    // The third and last entry is the extended-properties metadata, also from
                    // AbstractCell. Enumeration stops after it, so the sequence always has three
                    // elements.
                    yield return WebWidgets.AbstractCell.ExtendedPropertiesCollectionMetadata;
                }
            }
            
            /// <summary>
            /// Follows the same pattern as the Table Kind's KeyStaticEvents: a lazily run iterator
            /// with one entry.
            /// </summary>
            private System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> KeyStaticEvents {
                get {
                    // The triplet is recreated on each enumeration with the fixed values "Id",
                    // true and "Text", matching the Table Kind's entry value for value.
                    BridaNia.RuntimeCommon.Triplet<string, bool, string> IdTriplet = BridaNia.RuntimeCommon.Triplet.Create("Id", true, "Text");
                    yield return IdTriplet;
                }
            }
        }
    }
}
}
#pragma warning restore 1591
