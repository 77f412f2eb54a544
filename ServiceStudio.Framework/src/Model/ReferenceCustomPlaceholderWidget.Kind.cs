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
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.RuntimeCommon;
using SysType = System.Type;
namespace ServiceStudio.Model;

public static partial class NRWebWidgets
{
    public sealed partial class ReferenceCustomPlaceholderWidget : AbstractReferenceNRWebWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Mobile.IContentSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomPlaceholderWidget, IAbstractNRWebWidget, IAbstractWebWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, IWebCustomPlaceholderWidget
    {
        /// <summary>
        /// The reference kind for a placeholder that belongs to a custom widget. It inherits its
        /// base behaviour from AbstractReferenceNRWebWidgetKind.
        /// </summary>
        public sealed partial class Kind : AbstractReferenceNRWebWidgetKind<ReferenceCustomPlaceholderWidget.Kind>
        {
        }
    }
}
