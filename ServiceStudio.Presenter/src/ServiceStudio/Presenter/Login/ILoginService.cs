/*
 * Combines identity and base login into the full service. It starts logins, auto-logs in at
 * startup by AutoLoginType, tries auto-login or shows the dialog, picks the login info to use and
 * logs out. It also decides whether a login is needed, whether activation is missing and whether a
 * user is a prospect, and exposes the identity service API and its ILoginProvider.
 */
using ServiceStudio.Common;
using ServiceStudio.Model;
using System.Threading;
using BridaNia.RuntimeCommon;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.Identity.Identity;
using BridaNia.Communication.Identity.Identity.IdentityService;

namespace ServiceStudio.Presenter.Login
{
    public interface ILoginService : IIdentityLoginService, IBaseLoginService
    {
        bool StartLogin(ITopLevelPresenter aggregator, IExtendedLoginInfo loginInfo, LoginOptions loginOptions, CancellationToken token = default);
        void DoAutoLoginOnServiceStudioStartup(ITopLevelPresenter topLevelPresenter, AutoLoginType autoLoginType);
        bool TryAutoLoginOrShowLoginDialog(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo? loginInfo, LoginOptions loginOptions = default(LoginOptions), string? dialogTitle = null, string? loginInstructions = null, Icon loginInstructionsIcon = default(Icon));
        /// <summary>
        /// Same signature as on ILoginProvider, which this interface does not inherit; that method
        /// is reachable through LoginProvider.
        /// </summary>
        void ShowAccountDeactivatedErrorMessage(ITopLevelPresenter topLevelPresenter, string email);
        bool IsLoginActivationMissing(ILoginInfoBase loginInfo);
        bool IsProspectUser(string username, string password);
        IExtendedLoginInfo GetLoginToUse(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo loginInfo);
        void Logout(ITopLevelPresenter topLevelPresenter);
        void ShowLoginError(ITopLevelPresenter topLevelPresenter, MessageDefinition messageDefinition);
        bool MustLogin(ITopLevelPresenter target, ILoginInfoBase loginInfo);
        IIdentityServiceAPI GetIdentityService();
        bool SupportsPhoenixIdentityLogin(ITopLevelPresenter topLevelPresenter, string hostname);
        ILoginProvider LoginProvider { get; }
    }
}
