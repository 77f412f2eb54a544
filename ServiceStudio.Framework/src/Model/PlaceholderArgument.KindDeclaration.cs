using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model;
#pragma warning disable 419
namespace ServiceStudio.Model;

public static partial class NRWebWidgets
{
    public sealed partial class PlaceholderArgument : AbstractNRWebWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidget, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidget, BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidgetSignature, IClientPlaceholderArgumentWidget, IObjectThatCanBeUnused, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IPlaceholderArgumentWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IPlaceholderArgument, ServiceStudio.Model.Interfaces.IAbstractNRWebWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithCustomRebind, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.PluginAPI.Model.UI.IWidgetWithChildren
    {
        // The kind object describes what a PlaceholderArgument holds and which properties it
        // edits. The designer reads these lists, not the widget instance.
        public sealed partial class Kind : AbstractNRWebWidgetKind<PlaceholderArgument.Kind>, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind, ServiceStudio.PluginAPI.Model.UI.IWidgetKind, ServiceStudio.PluginAPI.DragDrop.IDraggableType
        {
        }
    }
}
