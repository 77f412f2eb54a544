/*
 * Adds identity-service flows to the base login. These include a login dialog with optional info,
 * title and instructions, and an external authorization opened per environment and completed by a
 * redirect carrying an authorization code. It also shows identity errors, opens a logout page, and
 * tracks a logout state read by IsLogoutInProgress and ended by SetLogoutFinished.
 */
using ServiceStudio.Common;
using ServiceStudio.Model;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Communication.Rest;

namespace ServiceStudio.Presenter.Login
{
    public interface IIdentityLoginService : IBaseLoginService
    {
        bool ShowLoginDialog(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo? loginInfo = null, string? dialogTitle = null, string? instructions = null, Icon instructionsIcon = default(Icon));
        void OpenExternalAuthorization(ITopLevelPresenter topLevelPresenter, string environment, string? username = null);
        void HandleExternalAuthorizationRedirect(ITopLevelPresenter topLevelPresenter, string environment, string authCode);
        void ShowIdentityServiceErrorMessage(ITopLevelPresenter topLevelPresenter, IdentityServiceException identityServiceException);
        void OpenIdentityLogoutPage(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo loginInfo);
        bool IsLogoutInProgress();
        void SetLogoutFinished();
    }
}
