using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.DragDrop {
    public sealed partial class UIDropDispatcher {
        /// <summary>
        /// Checks (and, unless the drop is a test, performs) a drop through the handler registered for one type of dragged
        /// objects; null when that handler does not take the drop.
        /// </summary>
        delegate ServiceStudio.PluginAPI.DragDrop.DropFeedback HandleDropDelegate(IUIDropHandler dropHandler, DropParameters dropParameters, IContentNode dropTargetContentNode,
            ICustomWidget dropTargetCustomWidget, IWidget originalDropTargetWidget, DropRelativePosition dropRelativePosition);
    }
}
