/*
 * Logs the user out of the environment server from the server menu: it closes each non-fixed
 * aggregator that has an eSpace open, then logs out through the login service and shows the login
 * dialog again.
 */
using System.Linq;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.Login;

namespace ServiceStudio.Commands
{
    [Command(InteractionType.ServerMenu, "Log Out")]
    public sealed class Logout : AutoRegistryCommand<Logout, ITopLevelPresenter>
    {
        protected override bool InnerAppliesTo(ITopLevelPresenter target)
        {
            return FeaturesProvider.Values.EnvironmentServerLogout;
        }

        protected override bool InnerCanExecute(ITopLevelPresenter target, IPresenter targetPresenter)
        {
            return target.ServerCommunicationsProvider.IsLoggedIn;
        }

        protected override CommandResult InnerExecute(ITopLevelPresenter target)
        {
            var aggregators = target.GetOwnerAggregatorWindow().Aggregators.ToArray();

            foreach (var aggregator in aggregators)
            {
                // Fixed aggregators and ones with no active eSpace stay open; if closing any one
                // returns false, logout is abandoned, and aggregators already closed stay closed.
                if (!aggregator.IsFixed && aggregator.ActiveESpace != null)
                {
                    if (!aggregator.CloseAggregatorAndESpace())
                        return null;
                }
            }

            target.LoginService.Logout(target);

            var loginService = (IIdentityLoginService)target.LoginService;
            loginService.ShowLoginDialog(target);

            return null;
        }
    }
}
