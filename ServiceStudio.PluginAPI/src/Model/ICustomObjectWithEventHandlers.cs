/*
 * A custom object that exposes its event handlers as an enumerable sequence.
 */
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Model;

public interface ICustomObjectWithEventHandlers : ICustomObject
{
    IEnumerable<IEventHandler> GetEventHandlers();
}
