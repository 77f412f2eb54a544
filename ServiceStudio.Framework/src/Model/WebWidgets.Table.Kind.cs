/*
 * Declares, on the Kind type nested in the Table widget, a private sequence of key static event
 * triplets. Kind derives from AbstractTableKind with itself as the type argument, so the base
 * class is typed on this concrete Kind. Warning 1591, about publicly visible members without XML
 * documentation comments, is switched off from here to the matching restore at the end of the
 * file.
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
    using ServiceStudio.UserSettings;
    using System.Collections.Generic;
    using System.Linq.Expressions;
public static partial class WebWidgets
{
    public sealed partial class Table : WebWidgets.AbstractTable, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.ITableWidget, BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IGridChildWidgetWithHeight, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITable, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithWritableName
    {
        public sealed partial class Kind : WebWidgets.AbstractTableKind<WebWidgets.Table.Kind>
        {
            
            /// <summary>
            /// Private iterator property. Its body runs only when a caller enumerates it, and each
            /// new enumeration starts again from the top, so no progress is carried from one
            /// enumeration to the next.
            /// </summary>
            private System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> KeyStaticEvents {
                get {
                    // A new triplet is built on every enumeration from three fixed values: the
                    // string "Id", the flag true and the string "Text". Every enumeration
                    // therefore yields a triplet with the same three values.
                    BridaNia.RuntimeCommon.Triplet<string, bool, string> IdTriplet = BridaNia.RuntimeCommon.Triplet.Create("Id", true, "Text");
                    // This is the only yield, so every enumeration produces a sequence of exactly
                    // one element and then ends.
                    yield return IdTriplet;
                }
            }
        }
    }
}
}
#pragma warning restore 1591
