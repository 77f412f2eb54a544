/*
 * Shows one modal Standard Edition trial popup at a time and turns its footer clicks into browser
 * links, a login dialog or closing the popup. ShowDialog either refreshes the dialog that is
 * already open or builds a new one and wires its events. OnClosed detaches those events and clears
 * IsDialogOpen, so the next call starts fresh. The remaining-days count is read anew from
 * StandardEditionTrialMonitor on every access, so labels, actions and telemetry use the count
 * current at that moment. Each showing and each footer action or close is logged as a telemetry
 * event carrying the days left.
 */
using ServiceStudio.Common;
using ServiceStudio.Common.ExtendedLoginInfo;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using System;
using ServiceStudio.Presenter.LoginCheckEnvironment;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using System.Linq;
using BridaNia.Communication;

namespace ServiceStudio.Presenter.StandardEditionTrialPopup
{
    public class StandardEditionTrialPopupProvider
    {
        private ITopLevelPresenter _topLevelPresenter;
        /// <summary>
        /// Holds the presenter, dialog view and popup view returned by CreateDialog; these are only
        /// set once ShowDialog has built a dialog.
        /// </summary>
        private (IDialogPresenter, IDialogView, IStandardEditionTrialPopupView) _dialog;
        /// <summary>
        /// Guards against building a second dialog; it is set just before the modal display and
        /// cleared in OnClosed.
        /// </summary>
        private bool _dialogOpen = false;
        private const string _dialogPresenterId = "StandardEditionTrialPopupPresenterId";
        private const string _primaryActionLabel = "Contact us";
        private const string _secondaryActionLabelDev = "Chat with us";
        private const string _secondaryActionLabel = "Continue with a personal environment";
        private const string _tertiaryActionLabel = "Not now";
        private readonly string BridaniaLoginPortalUrl = CallHomeCommunications.BridaNiaPortalUrl;
        private const string checkoutSelfManagedUrl = "https://upgrade.example/upgrade-portal";
        private const string checkoutManagedUrl = "https://upgrade.example/extend-trial-CLP";

        private ITopLevelPresenter TopLevelPresenter
        {
            get => _topLevelPresenter;
            set => _topLevelPresenter = value;
        }

        private (IDialogPresenter DialogPresenter, IDialogView DialogView, IStandardEditionTrialPopupView PopupView) DialogObj
        {
            get => _dialog;
            set => _dialog = value;
        }

        public bool IsDialogOpen
        {
            get => _dialogOpen;
            set => _dialogOpen = value;
        }

        /// <summary>
        /// Single shared instance, so all callers share the open-dialog state.
        /// </summary>
        public static StandardEditionTrialPopupProvider Instance { get; private set; } =
            new StandardEditionTrialPopupProvider();

        private enum ActionType
        {
            Primary = 0,
            Secondary = 1,
            Close = 2
        }

        /// <summary>
        /// Null when the monitor has no current environment, which makes ShowDialog do nothing.
        /// </summary>
        private int? TrialDaysRemaining
        {
            get
            {
                var activeEnvironment = StandardEditionTrialMonitor.Instance.CurrentEnvironment;
                return activeEnvironment?.TrialDaysRemaining;
            }
        }

        public void ShowDialog(ITopLevelPresenter topLevelPresenter)
        {
            if (FeaturesProvider.Values.PGE_SS_StandardEditionTrial && topLevelPresenter != null &&
                TrialDaysRemaining.HasValue)
            {
                // The seen event is sent on every qualifying call, including calls that only
                // refresh a dialog that is already open.
                SendTelemetryEventLogPopupShown(TrialDaysRemaining.Value);

                if (IsDialogOpen)
                {
                    // Refreshing in place instead of creating another dialog keeps one popup and
                    // one set of handlers.
                    DialogObj.PopupView.Refresh(TrialDaysRemaining.Value);
                    DialogObj.DialogView.RefreshFooter();
                    return;
                }
                
                TopLevelPresenter = topLevelPresenter;
                DialogObj = topLevelPresenter.CreateDialog<IStandardEditionTrialPopupView>(
                    _dialogPresenterId,
                    string.Empty);
                // Handlers are attached before Load and DisplayModal, so they are in place before
                // the view loads and the modal is shown.
                DialogObj.DialogView.GetFooterActions += OnGetFooterActions;
                DialogObj.DialogView.FooterActionTriggered += OnFooterActionTriggered;
                DialogObj.DialogPresenter.Closed += OnClosed;
                DialogObj.DialogPresenter.Closing += OnClosing;
                DialogObj.PopupView.InitialTrialDaysRemaining = TrialDaysRemaining.Value;
                DialogObj.PopupView.LinkClicked += OnLinkWithUrlClicked;
                DialogObj.PopupView.Load();
                // Marked open before the modal is shown, so a ShowDialog call made while it is
                // displayed takes the refresh path.
                IsDialogOpen = true;
                DialogObj.DialogPresenter.DisplayModal(true, null);
            }
        }

        /// <summary>
        /// Logs a Close action when the popup is dismissed other than by a footer button that
        /// closes it, then unsubscribes so it logs at most once per dialog.
        /// </summary>
        private void OnClosing(ClosingEventArgs obj)
        {
            SendTelemetryActionOnClosingPopup(ActionType.Close, TrialDaysRemaining.Value);
            DialogObj.DialogPresenter.Closing -= OnClosing;
        }

        /// <summary>
        /// Detaching the handlers attached in ShowDialog stops a later dialog from sharing them
        /// with this one. OnClosing detaches itself when it runs, and OnShowLoginDialog detaches
        /// itself after running.
        /// </summary>
        private void OnClosed()
        {
            this.IsDialogOpen = false;
            DialogObj.DialogView.GetFooterActions -= OnGetFooterActions;
            DialogObj.DialogView.FooterActionTriggered -= OnFooterActionTriggered;
            DialogObj.PopupView.LinkClicked -= OnLinkWithUrlClicked;
            DialogObj.DialogPresenter.Closed -= OnClosed;
        }

        /// <summary>
        /// Only absolute URLs are opened; relative or malformed strings are ignored.
        /// </summary>
        public void OnLinkWithUrlClicked(string url)
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                Runtime.Instance.Open(TopLevelPresenter, uri);
            }
        }

        /// <summary>
        /// Labels depend on the live day count. At 0 days the primary button reads Not now and the
        /// secondary offers a personal environment with tertiary styling; otherwise they read
        /// Contact us and Chat with us. The ids are the ActionType names, which
        /// OnFooterActionTriggered parses back.
        /// </summary>
        private DialogFooterAction[] OnGetFooterActions()
        {
            return new[]
            {
                new DialogFooterAction
                {
                    id = ActionType.Primary.ToString(),
                    label = TrialDaysRemaining == 0 ? _tertiaryActionLabel : _primaryActionLabel,
                    actionType = DialogFooterActionType.Primary,
                    alignment = DialogFooterActionAlignment.Right,
                    isEnabled = true
                },
                new DialogFooterAction
                {
                    id = ActionType.Secondary.ToString(),
                    label = TrialDaysRemaining == 0 ? _secondaryActionLabel : _secondaryActionLabelDev,
                    actionType = TrialDaysRemaining == 0 ? DialogFooterActionType.Tertiary : DialogFooterActionType.Secondary,
                    alignment = DialogFooterActionAlignment.Right,
                    isEnabled = true
                }
            };
        }

        private void OnFooterActionTriggered(string id)
        {
            // Parses an id produced by OnGetFooterActions, for example "Secondary" back to
            // ActionType.Secondary.
            var actionType = (ActionType)Enum.Parse(typeof(ActionType), id);
            SendTelemetryActionOnClosingPopup(actionType, TrialDaysRemaining.Value);
            ProcessButtonClick(actionType, TrialDaysRemaining.Value);
        }

        /// <summary>
        /// Example: with 5 days left, Primary opens the managed checkout link, Secondary does
        /// nothing in the switch, and both then close the popup. With 0 days, Primary opens the
        /// self-managed checkout link and leaves the popup open, while Secondary closes it.
        /// </summary>
        private void ProcessButtonClick(ActionType actionType, int transientTrialDaysRemaining)
        {
            switch (actionType)
            {
                case ActionType.Primary:
                    if (transientTrialDaysRemaining == 0)
                    {
                        Runtime.Instance.Open(TopLevelPresenter, checkoutSelfManagedUrl);
                    }
                    else
                    {
                        Runtime.Instance.Open(TopLevelPresenter, checkoutManagedUrl);
                    }

                    break;
                case ActionType.Secondary:
                    if ((actionType == ActionType.Secondary) && (transientTrialDaysRemaining == 0))
                    {
                        // With no active personal environment the portal is opened. Otherwise the
                        // login dialog waits for the popup's Closed event, which the close below
                        // raises.
                        if (LoginEnvironmentChecker.SharedInstance.GetActivePersonalEnvironment() == null)
                        {
                            Runtime.Instance.Open(TopLevelPresenter, BridaniaLoginPortalUrl);
                        }
                        else
                        {
                            DialogObj.DialogPresenter.Closed += OnShowLoginDialog;
                        }
                    }
                    break;
            }

            // If the count is null, both comparisons are false and the popup stays open.
            if (TrialDaysRemaining > 0 ||
                (TrialDaysRemaining == 0 && actionType == ActionType.Secondary))
            {
                // Unsubscribing OnClosing first keeps this button-driven close from also logging a
                // Close action.
                DialogObj.DialogPresenter.Closing -= OnClosing;
                DialogObj.DialogPresenter.Close();
            }
        }

        private void OnShowLoginDialog()
        {
            // Uses the active personal environment's hostname as both the display name and the
            // host name; the environment is fetched again here rather than carried over from the
            // click.
            var extendedLoginInfo = new ExtendedLoginInfoWithPassword();
            var activePersonalEnvironment = LoginEnvironmentChecker.SharedInstance.GetActivePersonalEnvironment();
            extendedLoginInfo.HostInfo = new BridaNia.Communication.Identity.HostInfo
            {
                DisplayName = activePersonalEnvironment.Hostname,
                HostName = activePersonalEnvironment.Hostname
            };
            TopLevelPresenter.LoginService.ShowLoginDialog(TopLevelPresenter, extendedLoginInfo, null);
            DialogObj.DialogPresenter.Closed -= OnShowLoginDialog;
        }

        /// <summary>
        /// The event name is StandardEditionTrial_StandardTrialPlanPopup_Closed. For a Close at 3
        /// days the parameters are Days Left 3 and LocationSelected Close.
        /// </summary>
        private void SendTelemetryActionOnClosingPopup(ActionType actionType, int daysLeft)
        {
            string actionName = "StandardTrialPlanPopup_Closed";
            var telemetryParameters = new TelemetryParameters();
            telemetryParameters.Add("LocationSelected", actionType.ToString());

            SSTelemetry.Statistics.Generic($"StandardEditionTrial_{actionName}", ConvertToExpectedFormat(daysLeft, telemetryParameters), null, null);
        }

        private void SendTelemetryEventLogPopupShown(int daysLeft)
        {
            string actionName = "StandardTrialPlanPopup_Seen";

            SSTelemetry.Statistics.Generic($"StandardEditionTrial_{actionName}", ConvertToExpectedFormat(daysLeft), null, null);
        }

        /// <summary>
        /// Builds parameters with Days Left first and copies any extra entries after it; with no
        /// extras only Days Left is sent.
        /// </summary>
        private ITelemetryParameters ConvertToExpectedFormat(int daysLeft,
            TelemetryParameters parameters = null)
        {
            var telemetryParameters = new TelemetryParameters
            {
                {"Days Left", daysLeft}
            };
            if (parameters != null)
            {
                parameters.ToList().ForEach(p => telemetryParameters.Add(p.Key, p.Value));
            }

            return telemetryParameters;
        }
    }
}
