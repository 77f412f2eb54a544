/*
 * Contract for logging a user in: silently where possible, through a login dialog, or through an
 * external authorization flow. In that flow, OpenExternalAuthorization starts the process for an
 * environment and HandleExternalAuthorizationRedirect receives an authorization code for an
 * environment. The contract also covers showing identity service errors and opening a logout page.
 * IsLogoutInProgress and SetLogoutFinished together track whether a logout is still under way.
 */
using System.Threading;
using BridaNia.Communication.Identity.Exceptions;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.Login
{
    public interface ILoginAuthenticationService
    {
        /// <summary>
        /// Tries to Login the user silently.
        /// When not possible, show a Login Dialog
        /// </summary>
        bool TryLogin(ITopLevelPresenter aggregator, IExtendedLoginInfo loginInfo, LoginOptions loginOptions = default(LoginOptions), CancellationToken token = default(CancellationToken));

        bool ShowLoginDialog(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo loginInfo = null, string dialogTitle = null, string instructions = null, Icon instructionsIcon = default(Icon), LoginMethod? loginMethod = null);

        void OpenExternalAuthorization(ITopLevelPresenter topLevelPresenter, string environment, string username = null);

        void HandleExternalAuthorizationRedirect(ITopLevelPresenter topLevelPresenter, string environment, string authCode);

        void ShowIdentityServiceErrorMessage(ITopLevelPresenter topLevelPresenter, IdentityServiceException identityServiceException);

        void OpenIdentityLogoutPage(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo loginInfo);

        bool IsLogoutInProgress();

        void SetLogoutFinished();
    }
}
