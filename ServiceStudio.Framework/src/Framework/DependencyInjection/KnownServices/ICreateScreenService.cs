using ServiceStudio.Presenter;
using ServiceStudio.PluginAPI.Descriptors.Builtin;

namespace ServiceStudio.Framework.DependencyInjection.KnownServices
{
    /// <summary>
    /// Creates a new screen in a flow for the screen commands and for screens created from a referer
    /// (from a template when one is installed). Registered through AutoRegistryDependency; a null result
    /// means nothing was created.
    /// </summary>
    public interface ICreateScreenService
    {
        ServiceStudio.Model.Nodes.WebScreen CreateWebScreen(ServiceStudio.Model.Flows.WebFlow webFlow, IPresenter targetPresenter);

        ServiceStudio.Model.NRNodes.WebScreen CreateWebScreen(ServiceStudio.Model.NRFlows.WebFlow webFlow, IPresenter targetPresenter);

        /// <summary>
        /// As above, with the widget whose data the new screen is built from (null for none).
        /// </summary>
        ServiceStudio.Model.NRNodes.WebScreen CreateWebScreen(ServiceStudio.Model.NRFlows.WebFlow webFlow, IPresenter targetPresenter, IWidgetWithReplaceableDataDescriptor widgetDescriptor = null);
    }
}
