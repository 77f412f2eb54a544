using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    // NOTES:
    // - This interface was generated from the platform file "View/ViewHost.ts".
    // - Any changes you make to this file will NOT be preserved.

    public partial interface IExternalRefs : IViewHost
    {
    }
}
