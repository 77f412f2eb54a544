using ServiceStudio.Presenter;

namespace ServiceStudio.Framework.DependencyInjection.KnownServices
{
    /// <summary>
    /// Creates a new email in a flow (from an email template when one is installed). Registered through
    /// AutoRegistryDependency; a null result means nothing was created. A null name lets the service pick one.
    /// </summary>
    public interface ICreateEmailService
    {
        ServiceStudio.Model.NRNodes.EmailScreen CreateEmailScreen(ServiceStudio.Model.NRFlows.WebFlow webFlow, IPresenter targetPresenter, string emailName = null);
    }
}
