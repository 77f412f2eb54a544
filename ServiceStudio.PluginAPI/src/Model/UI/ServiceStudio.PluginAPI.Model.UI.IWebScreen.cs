/*
 * Web screen content node holding widgets and input parameters, exposing an icon string.
 */
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.PluginAPI.Model.UI
{
    public interface IWebScreen : IContentNode, IObjectWithWidgets, IObjectWithInputParameters, IDraggableModelObject<IContentNode>, IEventHandlerTarget
    {
        string Icon { get; }
    }
}
