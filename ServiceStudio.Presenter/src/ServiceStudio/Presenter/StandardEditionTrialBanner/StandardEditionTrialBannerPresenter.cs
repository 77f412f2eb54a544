/*
 * Drives a prospect engagement banner that offers a standard-edition trial and reports its use
 * through telemetry. Visibility and trial eligibility are read-only properties that combine
 * feature flags, the login state, the host environment type and the environment details last
 * cached by the login-check service. The first time the banner reads as visible, an appearance
 * event is logged once for this presenter. The trial button and the close button both turn off the
 * user setting that enables the banner and log their own event; the close button also raises
 * CloseButtonClicked. Every event from one presenter shares the banner id in its telemetry
 * context.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using BridaNia.Communication;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.Login;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ExceptionType = ServiceStudio.CrashAPI.ExceptionType;

namespace ServiceStudio.Presenter.StandardEditionTrialBanner
{
    public class StandardEditionTrialBannerPresenter : IStandardEditionTrialBannerPresenter
    {
        private const string BannerAppearedAction = "Banner appeared";
        private const string BannerDismissedAction = "Banner dismissed";
        private const string BannerButtonSelected = "Banner button selected";

        private readonly IStandardEditionTrialBannerView view;
        private readonly ITopLevelPresenter topLevelPresenter;
        private readonly ILoginCheckEnvironmentService loginCheckEnvironmentService;

        private readonly ITelemetryParameters telemetryParameters;
        
        private bool telemetryWasLogged;

        /// <summary>
        /// Uses the shared login environment checker; the other constructor accepts any
        /// implementation of the service.
        /// </summary>
        public StandardEditionTrialBannerPresenter(ITopLevelPresenter topLevelPresenter, IStandardEditionTrialBannerView view) : this(topLevelPresenter, view, LoginEnvironmentChecker.SharedInstance)
        {
        }

        public StandardEditionTrialBannerPresenter(ITopLevelPresenter topLevelPresenter, IStandardEditionTrialBannerView view, ILoginCheckEnvironmentService loginCheckEnvironmentService)
        {
            this.view = view;
            this.topLevelPresenter = topLevelPresenter;
            this.loginCheckEnvironmentService = loginCheckEnvironmentService;

            // A new banner id is created for each presenter, so events from separate banner
            // instances can be told apart.
            telemetryParameters = new ProspectEngagementBannerTelemetryContext(Guid.NewGuid());
            
            // Handlers are attached before view.Load() so that clicks during or after loading
            // reach this presenter.
            view.StartTrialClicked += OnStartTrialClicked;
            view.CloseButtonClicked += OnCloseButtonClicked;

            this.view.Load();
        }

        public event CloseButtonClickedHandler CloseButtonClicked;

        public bool IsProspectEngagementBannerVisible
        {
            get
            {
                // Every condition must hold: the user setting, both feature flags, an active
                // login, a personal environment and cached details that mark the environment as a
                // prospect; any null along the chains makes the banner hidden.
                if (Settings.Instance.IsProspectEngagementBannerEnabled &&
                    FeaturesProvider.Values.PGE_SS_MultipleInfrastructuresAPI &&
                    FeaturesProvider.Values.DA_IPA_EnableProspectEngagementBanner &&
                    topLevelPresenter?.ServerCommunicationsProvider?.IsLoggedIn == true &&
                    EnvironmentHelper.IsPersonalEnvironment(topLevelPresenter?.ServerCommunicationsProvider?.LoginInfo?.HostInfo?.HostEnvironmentType) &&
                    loginCheckEnvironmentService.LastEnvironmentsInfo?.Details?.IsProspect == true)
                {
                    // The property getter logs the appearance event only on its first true result
                    // for this presenter, however often the view reads it.
                    if (!telemetryWasLogged) {
                        telemetryWasLogged = true;
                        LogTelemetry(BannerAppearedAction);    
                    }

                    return true;
                }

                return false;
            }
        }

        public bool IsLoggedEnvironmentTrialEligible 
        {
            get
            {
                // Unlike banner visibility, this check ignores the user setting and logs no
                // telemetry; missing cached details count as not eligible.
                if (FeaturesProvider.Values.PGE_SS_StandardEditionTrial &&
                    topLevelPresenter?.ServerCommunicationsProvider?.IsLoggedIn == true &&
                    EnvironmentHelper.IsPersonalEnvironment(topLevelPresenter?.ServerCommunicationsProvider?.LoginInfo?.HostInfo?.HostEnvironmentType))
                {
                    return loginCheckEnvironmentService.LastEnvironmentsInfo?.Details?.IsTrialEligible == true;
                }
                return false;
            }
        }

        public void StartTrial()
        {
            // If the trial URL is not a valid absolute URI, nothing happens. On success, the
            // browser opens, the user is logged out, and the login dialog is shown with an empty
            // password login, in that order (the login dialog here has no sign-up mode).
            if (Uri.TryCreate(CallHomeCommunications.StandardFreeTrialUrl, UriKind.Absolute, out var uri))
            {
                Runtime.Instance.Open(topLevelPresenter, uri);
                topLevelPresenter.LoginService.Logout(topLevelPresenter);
                topLevelPresenter.LoginService.ShowLoginDialog(topLevelPresenter, new ServiceStudio.Common.ExtendedLoginInfo.ExtendedLoginInfoWithPassword());
            }
        }

        private void OnStartTrialClicked()
        {   
            var helpTopic = 30448;
            var source = "PGE_SS_StandardFreeTrialBanner_btn";
            Commands.HelpCommands.ShowHelpTopic(topLevelPresenter, helpTopic, source);
            // Turning the setting off makes IsProspectEngagementBannerVisible return false from
            // now on; this handler does not call StartTrial.
            Settings.Instance.IsProspectEngagementBannerEnabled = false;
            LogTelemetry(BannerButtonSelected);
        }

        private void OnCloseButtonClicked()
        {
            // The setting is cleared before the event is raised, so subscribers that check
            // visibility already see the banner as hidden.
            Settings.Instance.IsProspectEngagementBannerEnabled = false;
            
            CloseButtonClicked?.Invoke();
            LogTelemetry(BannerDismissedAction);
        }

        private void LogTelemetry(string action)
        {
            var bannerAppearedAction = "LogTelemetry";
            var frameName = "StandardEditionTrialBannerPresenter";
            var frameDescription = "Telemetry error context - Send Telemetry";

            // Sends a generic system event with the shared context; a failure goes to the silent
            // handler with this composed description and the telemetry exception type.
            Safe.Action(() => SSTelemetry.SystemEvent.Generic(action, frameName, null, null, telemetryParameters, false))
                .ExecuteWithSilentErrorHandling($"{frameName} - {bannerAppearedAction} - {frameDescription} - {action} Failed", ExceptionType.Telemetry);
        }


        /// <summary>
        /// Telemetry payload whose JSON property names come from the JsonProperty attributes; only
        /// the banner id varies between instances.
        /// </summary>
        [Serializable]
        private class ProspectEngagementBannerTelemetryContext: ITelemetryParameters
        {
            private readonly Guid bannerId;

            public ProspectEngagementBannerTelemetryContext(Guid bannerId)
            {
                this.bannerId = bannerId;
            }

            [JsonProperty("eventName")]
            public string EventName => "org.bridania.studio.studio_freetrial_banner";

            [JsonProperty("banner_id")]
            public Guid BannerId => bannerId;

            [JsonProperty("target_name")]
            public string TargetName => "Free Trial button";
        }

        /// <summary>
        /// Detaches both click handlers before disposing the view.
        /// </summary>
        public void Dispose()
        {
            view.StartTrialClicked -= OnStartTrialClicked;
            view.CloseButtonClicked -= OnCloseButtonClicked;
            view.Dispose();
        }
    }
}
