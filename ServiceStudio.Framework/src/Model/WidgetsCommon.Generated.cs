namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        
        public sealed partial class ReferenceIf : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.IIfWidgetSignature, Interfaces.NRWebWidgetInterfaces.IIf, Interfaces.IIfWidget, Interfaces.IWidget, Interfaces.IContentObject, Interfaces.IObject, Undo.ITrackableObject, Serialization.ISSSerializable, WeakReferences.IObjectWithIdentifier, Serialization.IXmlSerializable, Commands.ICommandTarget, Import.IImportTarget, CopyPaste.IPasteTarget, DragDrop.IDropTarget, DragDrop.IDraggableObject, PluginAPI.DragDrop.IDraggableType, PluginAPI.Commands.ICustomCommandTarget, Interfaces.IWidgetWithDesignMode, Interfaces.IHtmlElementWidget, Model.HtmlModel.IHtmlElement, Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget, Interfaces.IAbstractNRWebWidget, Interfaces.IAbstractWebWidget
        {
        }
    }
}
