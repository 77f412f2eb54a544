/*
 * Server web content node kind that adds the draggable kind for links.
 */
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Model.Interfaces
{
    public interface IServerWebContentNodeKind : ICommonWebContentNodeKind
    {
        IDraggableKind LinkWidgetKind { get; }
    }
}
