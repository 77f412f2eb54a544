/*
 * Decides whether the logged-in environment can start a Standard Edition trial, and starts one.
 * Eligibility needs four things: the feature flag on, a logged-in session, a personal environment,
 * and cached environment info whose details mark the user as eligible. Any null along that chain
 * yields false. StartTrial opens the trial URL, logs the user out, and shows the login dialog
 * again with a new, empty password login info.
 */
using System;
using BridaNia.Communication;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Presenter.Login;
using ServiceStudio.Presenter.LoginCheckEnvironment;

namespace ServiceStudio.Presenter.SeverPagePresenter.StandardEditionTrial
{
    public class StandardEditionTrialService: IStandardEditionTrialService
    {
        private readonly ITopLevelPresenter topLevelPresenter;
        private readonly ILoginCheckEnvironmentService loginCheckEnvironmentService;

        /// <summary>
        /// Defaults to the shared environment checker, the same instance the trial monitor uses by
        /// default, so both read the same last environments info.
        /// </summary>
        public StandardEditionTrialService(ITopLevelPresenter topLevelPresenter)
            : this(topLevelPresenter, LoginEnvironmentChecker.SharedInstance)
        { }
        public StandardEditionTrialService(ITopLevelPresenter topLevelPresenter, ILoginCheckEnvironmentService loginCheckEnvironmentService)
        {
            this.topLevelPresenter = topLevelPresenter;
            this.loginCheckEnvironmentService = loginCheckEnvironmentService;
        }

        public bool IsLoggedEnvironmentTrialEligible
        {
            get
            {
                if (FeaturesProvider.Values.PGE_SS_StandardEditionTrial
                    && topLevelPresenter?.ServerCommunicationsProvider?.IsLoggedIn == true
                    && EnvironmentHelper.IsPersonalEnvironment(topLevelPresenter?.ServerCommunicationsProvider?.LoginInfo?.HostInfo?.HostEnvironmentType)
                    && loginCheckEnvironmentService.LastEnvironmentsInfo?.Details?.IsTrialEligible == true)
                {
                    return true;
                }
                return false;
            }
        }

        public void StartTrial()
        {
            // If the configured trial URL is not a valid absolute URI, nothing is opened and the
            // user stays logged in.
            if (Uri.TryCreate(ServiceStudio.ServerCommunications.CallHomeCommunications.StandardFreeTrialUrl, UriKind.Absolute, out Uri? baseUrl))
            {
                Runtime.Instance.Open(topLevelPresenter, baseUrl);
                // The next line casts the login service to IIdentityLoginService. It throws
                // InvalidCastException if the service does not implement that interface, and by
                // then the logout has already run.
                topLevelPresenter.LoginService.Logout(topLevelPresenter);
                ((IIdentityLoginService)topLevelPresenter.LoginService).ShowLoginDialog(topLevelPresenter, new ServiceStudio.Common.ExtendedLoginInfo.ExtendedLoginInfoWithPassword(), null, null, default(ServiceStudio.Model.Icon));
            }
        }
    }
}
