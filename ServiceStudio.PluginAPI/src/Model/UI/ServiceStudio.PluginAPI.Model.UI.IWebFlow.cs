/*
 * Web flow listing its external URLs and web screens, with a display name and screen creation.
 */
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.PluginAPI.Model.UI
{
    public interface IWebFlow : IModelObject, ICustomCommandTarget
    {
        IEnumerable<IExternalURL> ExternalURLS { get; }

        IEnumerable<IWebScreen> WebScreens { get; }

        string DisplayName { get; }

        IWebScreen CreateWebScreen();
    }
}
