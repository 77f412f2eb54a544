using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.UIProviders {
    /// <summary>
    /// This provider creates and configures the RichWidget instances used to create some generic widgets in the service studio.
    /// </summary>
    public sealed class RichWidgetsProvider : IRichWidgetsProvider {
    }
}
