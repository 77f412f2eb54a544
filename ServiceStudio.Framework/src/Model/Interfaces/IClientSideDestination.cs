/*
 * Combines IDestination with the plug-in API's IEventHandlerTarget, adding no members.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IClientSideDestination : IDestination, ServiceStudio.PluginAPI.Model.UI.IEventHandlerTarget
    {
    }
}
