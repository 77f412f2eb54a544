/*
 * Gives the kind of a referenced custom widget a conversion list that is always empty, through a
 * private iterator property on Kind, so the kind offers no kind conversions from this property.
 */
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Telemetry;
using SysType = System.Type;
using WebWidgetInterfaces = ServiceStudio.Model.Interfaces.IWidget;
namespace ServiceStudio.Model;

public static partial class NRWebWidgets
{
    public partial class ReferenceCustomWidget : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomWidget, IHtmlElementWidget, WebWidgetInterfaces, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, IWebCustomWidget, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractNRWebWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.PluginAPI.Model.ICustomObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.Model.Interfaces.IReferenceCustomObject, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.UI.IWidgetWithPlaceholders, ServiceStudio.PluginAPI.Model.ICustomObjectWithEventHandlers, CustomWidgetCommonBehaviors.ICustomWidgetCommon
    {
        public partial class Kind : AbstractReferenceTopLevelWidgetKind<ReferenceCustomWidget.Kind>, ICustomObjectKind, ServiceStudio.PluginAPI.IDiscoverable
        {

            /// <summary>
            /// Being private, this can be read only by members of Kind in its partial parts. Its
            /// type is a sequence, so readers can only enumerate it, and a count taken with LINQ
            /// comes to zero.
            /// </summary>
            private System.Collections.Generic.IEnumerable<IKindConversion> Conversions
            {
                // Because the getter uses yield, the language makes it an iterator. Each read
                // returns a new, non-null enumerable, so callers can loop over it without a null
                // check.
                get
                {
                    // Ends the sequence at once: the first MoveNext returns false, so any foreach
                    // over Conversions runs its body zero times.
                    yield break;
                }
            }
        }
    }
}
