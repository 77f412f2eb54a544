/*
 * Manages the login dialog for a top-level presenter: showing it, moving it to the logging-in
 * stage, refreshing it and closing it, reported through LoginDialogClosed and IsLoginDialogOpen.
 * Hooks run before and after a login operation and on retry. DoAutoLogin has a flag for logging in
 * at startup, and several methods show identity-service, unavailable-environment,
 * deactivated-account and general login errors.
 */
using BridaNia.Communication.Identity.Exceptions;
using ServiceStudio.Common;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter.LoginCheckEnvironment;
using System;

namespace ServiceStudio.Presenter.Login
{
    public interface ILoginProvider
    {
        event Action LoginDialogClosed;

        bool IsLoginDialogOpen { get; }

        bool ShowLogin(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo loginInfo = null, bool isLoginError = false);

        void ShowIdentityServiceError(ITopLevelPresenter topLevelPresenter, IdentityServiceException identityServiceException);

        void SetLoginProcessStageToLoggingIn();

        void CloseLoginDialog(bool dialogResult = true);

        void OnBeforeLoginOperationStarts();

        void OnAfterLoginOperationEnds();

        void OnLoginRetry();

        bool DoAutoLogin(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo loginInfo, bool isAutoLoginOnStartup, LoginOptions loginOptions = default(LoginOptions));

        void ShowLoginError(ITopLevelPresenter topLevelPresenter, MessageDefinition messageDefinition);

        void ShowEnvironmentUnavailableError();

        /// <summary>
        /// This overload also takes the environment hostname response and the email.
        /// </summary>
        void ShowLoginError(ITopLevelPresenter topLevelPresenter, MessageDefinition messageDefinition, EnvironmentHostnameResponse hostnameResponse, string email);

        void ShowAccountDeactivatedErrorMessage(ITopLevelPresenter topLevelPresenter, string email);

        void RefreshLoginDialog();
    }
}
