/*
 * Refreshes environment info for a hostname and credentials, and exposes the last
 * CommunityLoginResponse and the active personal EnvironmentHost.
 */
using ServiceStudio.Presenter.LoginCheckEnvironment;

namespace ServiceStudio.Presenter
{
    public interface ILoginCheckEnvironmentService
    {
        CommunityLoginResponse LastEnvironmentsInfo { get; }

        void RefreshEnvironmentsInfo(string hostname, string username, string password);
        EnvironmentHost GetActivePersonalEnvironment();
    }
}
