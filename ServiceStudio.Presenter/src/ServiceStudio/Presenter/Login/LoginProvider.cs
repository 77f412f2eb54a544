/*
 * Runs the login dialog for a top-level presenter. It opens a modal dialog, connects the view's
 * events to handlers here, and runs environment checks and login attempts on background tasks
 * while the calling thread blocks in DisplayModal. ShowLogin and DoAutoLogin share one gate on
 * loginProcessRunning, so only one login flow owns the dialog at a time; a second caller waits on
 * loginFinishedEvent and returns the first flow's dialogResult. Errors live in two fields,
 * loginProcessErrorMessage and globalErrorMessage; the SetupErrorMessage helpers set one, clear
 * the other, and push both to the view. CurrentCancellation is replaced for each dialog and
 * cancelled when the user closes it, and background steps check it between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Communication;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Communication.Identity.Identity;
using IdentityService = BridaNia.Communication.Identity.Identity.IdentityService;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.Rest;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.ExtendedLoginInfo;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ServiceStudio.Common.Concurrency;
using ILoginView = ServiceStudio.View.ILoginView;
using ServiceStudio.Presenter.LoginCheckEnvironment;
using Password = BridaNia.Communication.Identity.Login.Password;

namespace ServiceStudio.Presenter.Login {
    /// <summary>
    /// Holds per-dialog state in fields, so one instance serves one dialog at a time. The gate on
    /// loginProcessRunning enforces this for ShowLogin and DoAutoLogin.
    /// </summary>
    public class LoginProvider : ILoginProvider {
        #region Fields
        /// <summary>
        /// CheckIfEnvironmentFieldIsValid rejects any value this pattern matches, so text that ends
        /// in one or more digits matching the whole pattern is refused as an environment.
        /// </summary>
        private static readonly Regex PORT_REGEX = new Regex(@"^{0,1}[0-9]+$", RegexOptions.Compiled);

        private const string LoginOrigin = "Login";

        private readonly AutoResetEvent dialogClosedEvent = new AutoResetEvent(false);
        /// <summary>
        /// Set in OnLoginDialogClosed and reset in CreateLoginDialog. Callers that find the gate
        /// busy block on it until the current dialog closes.
        /// </summary>
        private readonly AutoResetEvent loginFinishedEvent = new AutoResetEvent(false);
        /// <summary>
        /// Guards closingByUser and the enable/disable close calls, so the Closing handler never
        /// sees a half-applied state while a login operation starts or ends.
        /// </summary>
        private readonly object loginViewLockObject = new object();

        /// <summary>
        /// MRU entries that have a non-empty host name, ordered newest LastLogin first.
        /// SetSavedConfiguration takes its first element as the fallback default, and
        /// GetCachedEnvironments lists it for the view.
        /// </summary>
        private IEnumerable<IExtendedLoginInfo> lastLoginsObtainedFromMru;
        /// <summary>
        /// Login info the dialog prefills from. After SetSavedConfiguration it is never null,
        /// because it falls back to a DefaultExtendedLoginInfo.
        /// </summary>
        private IExtendedLoginInfo savedConfiguration;
        /// <summary>
        /// Presenter that owns the open dialog. Set in CreateLoginDialog and cleared in
        /// OnLoginDialogClosed. Busy callers use it to bring that window forward, and the Closing
        /// handler uses it to finish a pending logout.
        /// </summary>
        private ITopLevelPresenter topLevelPresenterInDismiss;
        /// <summary>
        /// Holds (null, null) when no dialog is open. Most view calls use ?. because background
        /// tasks can still report after the dialog has closed.
        /// </summary>
        private (IDialogPresenter, ILoginView) loginDialog;
        /// <summary>
        /// Last token-based entry found for the host in the environment field. It is stored even
        /// when it is not displayed, because ForgetUser and NavigateNext read it later.
        /// </summary>
        private IExtendedLoginInfo existingUsernameMatch;

        /// <summary>
        /// True by default. It is false between OnBeforeLoginOperationStarts and
        /// OnAfterLoginOperationEnds, and during that window OnLoginDialogClosing cancels any close
        /// request.
        /// </summary>
        private bool closingByUser = true;
        /// <summary>
        /// Result recorded by CloseLoginDialog. Callers that waited instead of opening their own
        /// dialog return this value. CreateLoginDialog resets it to false.
        /// </summary>
        private bool dialogResult;
        /// <summary>
        /// Interlocked gate shared by ShowLogin and DoAutoLogin; only the caller that enters it
        /// creates a dialog.
        /// </summary>
        private int loginProcessRunning;

        /// <summary>
        /// Plain-text error shown in the dialog. The setters keep it exclusive with
        /// loginProcessErrorMessage, and string.Empty means none.
        /// </summary>
        protected string globalErrorMessage = string.Empty;
        /// <summary>
        /// Structured error with text, link text and link. default(ExternalEndpoint) means no
        /// error, and CreateLoginProcessErrorMessageViewModel maps that default to an empty view
        /// model.
        /// </summary>
        private protected ExternalEndpoint loginProcessErrorMessage;

        /// <summary>
        /// Entries the user chose to forget during this dialog. They are excluded from token reuse,
        /// username display and username forwarding. CreateLoginDialog clears the list, so it lasts
        /// for one dialog only.
        /// </summary>
        private List<IExtendedLoginInfo> timedLogOutSaves = new List<IExtendedLoginInfo>();

        /// <summary>
        /// A new source is created for each dialog and cancelled when the user closes it.
        /// Background steps compare the token's state between network calls and stop early.
        /// </summary>
        internal CancellationTokenSource CurrentCancellation { get; private set; }

        public bool IsLoginDialogOpen { get; private set; }

        /// <summary>
        /// Raised once on a background task when the dialog closes. Its subscribers are then
        /// removed, so each subscription is notified at most once.
        /// </summary>
        public event Action LoginDialogClosed;
        #endregion

        #region Constructors
        internal LoginProvider() {
            // Calculate the Available MRU Server List here so it does not have to be calculated on every "Refresh" of the LoginView 
            this.lastLoginsObtainedFromMru = UserSettings.Settings.Instance.MruServers
                .Where(extendedLoginInfo => extendedLoginInfo.HostInfo != null && !extendedLoginInfo.HostInfo.HostName.IsNullOrEmpty())
                .OrderByDescending(extendedLoginInfo => extendedLoginInfo.LastLogin);
        }
        #endregion

        #region ILoginProvider implementation

        /// <summary>
        /// The message is set before ShowLogin runs with isLoginError true, so ShowLogin does not
        /// clear it. If another flow holds the gate, ShowLogin returns false at once, and the
        /// message still reaches the open dialog through RefreshErrorMessages.
        /// </summary>
        public void ShowIdentityServiceError(ITopLevelPresenter topLevelPresenter, IdentityServiceException identityServiceException) {
            SetupErrorMessageByException(identityServiceException);

            ShowLogin(topLevelPresenter, null, true);
        }

        /// <summary>
        /// Requires an open dialog. SetSavedConfiguration runs without an argument, so any
        /// loginInfo passed earlier is replaced by the newest MRU entry or a default.
        /// </summary>
        public void RefreshLoginDialog() {
            DebugExtensions.MustBeSet(this.loginDialog.Item2);
            this.SetSavedConfiguration();
            this.loginDialog.Item2.RefreshState();
        }

        /// <summary>
        /// Blocks in DisplayModal until the dialog closes and returns its result. IsLoginDialogOpen
        /// is true only during that wait, and the result is false when no dialog exists.
        /// </summary>
        private bool WaitForAsyncLoginResult() {
            bool result = false;
            this.IsLoginDialogOpen = true;

            if (this.loginDialog.Item1 != null) {
                result = this.loginDialog.Item1.DisplayModal(true, null);
            }
            this.IsLoginDialogOpen = false;
            return result;
        }

        /// <summary>
        /// Opens the dialog in auto-login mode and starts the login without waiting for user input.
        /// Like ShowLogin, it either takes the gate and returns the dialog result, or waits for the
        /// flow already running and returns that flow's result.
        /// </summary>
        public virtual bool DoAutoLogin(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo loginInfo, bool isAutoLoginOnStartup, LoginOptions loginOptions = default(LoginOptions)) {
            if (InterlockedUtils.TryEnterCriticalSection(ref this.loginProcessRunning)) {
                try {
                    this.ClearErrorMessages();
                    this.CreateLoginDialog(topLevelPresenter, loginInfo, true);

                    // The login runs on a background task so the modal wait below can start at
                    // once; the task moves the view through its stages while the dialog is shown.
                    global::ServiceStudio.Common.TaskRunner.TaskRunnerProvider.Instance.Run(() => this.RunAutoLoginProcess(topLevelPresenter, loginInfo, loginOptions));

                    var dialogResult = false;
                    // The modal wait runs through ExecuteInContext, and the captured local carries
                    // its result out of the lambda.
                    topLevelPresenter.ExecuteInContext(() => dialogResult = this.WaitForAsyncLoginResult(), true);
                    return dialogResult;
                }
                finally {
                    // Releases the gate even if the dialog throws, so later calls can open a new
                    // dialog.
                    InterlockedUtils.ExitCriticalSection(ref this.loginProcessRunning);
                }
            }
            else {
                // Another flow holds the gate. The caller brings that window forward, waits
                // without limit for its dialog to close, and then sets the AutoResetEvent again.
                // An AutoResetEvent releases one waiter per Set, so this chains the release to the
                // next waiter.
                this.topLevelPresenterInDismiss?.SelectTopLevelPresenter();
                WatchDog.SkipHangDetection(Task.CurrentId, () => this.loginFinishedEvent.WaitOne(Timeout.Infinite), false);
                this.loginFinishedEvent.Set();
                return this.dialogResult;
            }
        }

        /// <summary>
        /// Runs on a background task. It checks platform health for the loginInfo host first (a
        /// null loginInfo passes a null host). If that fails, it shows the portal status error and
        /// returns. Otherwise it logs in with the defaults built from savedConfiguration, which
        /// CreateLoginDialog has already set from loginInfo.
        /// </summary>
        private void RunAutoLoginProcess(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo loginInfo, LoginOptions loginOptions) {
            try {
                var loginMethod = GetLoginMethodFromLoginInfo(loginInfo);

                if (!LoginService.IsPlatformHealthy(topLevelPresenter, loginInfo != null ? loginInfo.HostInfo?.GetCompleteHostName() : null)) {
                    // Returns the view from its busy stage so the user can act on the error.
                    if (this.loginDialog.Item2 != null) this.loginDialog.Item2.SetLoginProcessStage(LoginProcessStage.Operational);
                    this.SetupErrorMessageByOperationType(IdentityService.OperationFailType.SolutionNotChecked);
                    return;
                }

                this.Login(topLevelPresenter, this.GetDefaultLoginInfoWithUsername(), this.GetDefaultLoginInfoWithEnvironment(), loginInfo, loginMethod, loginOptions);
            }
            catch (IdentityServiceException ise) {
                // Server-API-not-found errors get no dialog message, but they are still logged and
                // reported below.
                if (!ise.IsServerAPINotFoundError()) {
                    this.SetupErrorMessageByException(ise);
                }

                topLevelPresenter.GetGeneralLogger().LogException(ise, ise.OperationType.ToString());
                IdentityServiceTelemetry.ReportIdentityServiceException(ise);
            }
        }

        /// <summary>
        /// Called before a login operation. From here until OnAfterLoginOperationEnds, the dialog
        /// cannot be closed, and OnLoginDialogClosing cancels user close attempts.
        /// </summary>
        public void OnBeforeLoginOperationStarts() {
            lock (this.loginViewLockObject) {
                this.closingByUser = false;

                if (this.loginDialog.Item1 != null) {
                    this.loginDialog.Item1.DisableClose();
                }
            }
        }

        /// <summary>
        /// Ends the lock started by OnBeforeLoginOperationStarts. The view returns to Operational,
        /// and user closes are honored again.
        /// </summary>
        public void OnAfterLoginOperationEnds() {
            lock (this.loginViewLockObject) {
                this.loginDialog.Item2?.SetLoginProcessStage(LoginProcessStage.Operational);
                this.closingByUser = true;
                if (this.loginDialog.Item1 != null) {
                    this.loginDialog.Item1.EnableClose();
                }
            }
        }

        public void OnLoginRetry() {
            lock (this.loginViewLockObject) {
                this.loginDialog.Item2?.SetLoginProcessStage(LoginProcessStage.LoggingIn);
            }
        }

        /// <summary>
        /// Opens the dialog for manual login and blocks until it closes. When isLoginError is true,
        /// any error already in the fields is kept instead of cleared. If the gate is busy, an
        /// error report returns false immediately rather than wait; any other call waits and
        /// returns the running flow's result.
        /// </summary>
        public bool ShowLogin(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo loginInfo = null, bool isLoginError = false) {
            if (InterlockedUtils.TryEnterCriticalSection(ref this.loginProcessRunning)) {
                try {
                    var dialogResult = false;
                    // Dialog creation and the modal wait both run inside ExecuteInContext, so the
                    // view is built and shown in the same context.
                    topLevelPresenter.ExecuteInContext(() => {
                        if (!isLoginError) {
                            this.ClearErrorMessages();
                        }
                        this.CreateLoginDialog(topLevelPresenter, loginInfo, false);
                        dialogResult = this.WaitForAsyncLoginResult();
                    }, true);
                    return dialogResult;
                }
                finally {
                    InterlockedUtils.ExitCriticalSection(ref this.loginProcessRunning);
                }
            }
            else {
                this.topLevelPresenterInDismiss?.SelectTopLevelPresenter();
                if (isLoginError) {
                    return false;
                }
                else {
                    WatchDog.SkipHangDetection(Task.CurrentId, () => this.loginFinishedEvent.WaitOne(Timeout.Infinite), false);
                    this.loginFinishedEvent.Set();
                    return this.dialogResult;
                }
            }
        }
        
        /// <summary>
        /// Resets per-dialog state (forgotten entries, owner presenter, finish event, result), sets
        /// savedConfiguration, creates the view, and connects every view event. Auto-login takes
        /// its LoginMethod from the loginInfo type; manual dialogs always start with
        /// AutomaticPassword.
        /// </summary>
        private void CreateLoginDialog(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo loginInfo = null, bool isAutoLogin = false) {
            this.timedLogOutSaves.Clear();
            this.topLevelPresenterInDismiss = topLevelPresenter;
            // Reset here so callers arriving during this dialog block until OnLoginDialogClosed
            // sets the event.
            this.loginFinishedEvent.Reset();
            this.dialogResult = false;

            this.SetSavedConfiguration(loginInfo);


            var dialog = topLevelPresenter.CreateDialog<ILoginView>(PresenterMessages.Unified_Title, string.Empty);
            var presenter = dialog.Item1;
            var view = dialog.Item2;
            var loginView = dialog.Item3;

            view.Type = DialogType.Custom;
            // A fresh source for each dialog, so a cancellation from a closed dialog does not
            // affect the new one.
            this.CurrentCancellation = new CancellationTokenSource();

            presenter.Closing += this.OnLoginDialogClosing;
            presenter.Closed += this.OnLoginDialogClosed;

            loginView.ShowManageEnvironments = FeaturesProvider.Values.ManageEnvironments;
            loginView.Next += (loginWithEnvironmentInfo) => this.NavigateNextInBackground(topLevelPresenter, loginWithEnvironmentInfo);
            loginView.GetCachedHosts += this.GetCachedEnvironments;
            loginView.GetDefaultLoginInfoWithEnvironment += this.GetDefaultLoginInfoWithEnvironment;
            loginView.GetDefaultLoginInfoWithUsername += this.GetDefaultLoginInfoWithUsername;
            loginView.GetLoginWithEnvironmentInfo += this.GetLoginWithEnvironmentInfo;
            loginView.GetLoginWithUsernameInfo += this.GetLoginWithUsernameInfo;
            loginView.GetLoginProcessErrorMessage += this.GetLoginProcessErrorMessage;
            loginView.ManageEnvironmentsClicked += () => this.ManageEnvironmentsClick(topLevelPresenter);
            loginView.GetLoginGlobalErrorMessage += this.GetGlobalErrorMessage;
            loginView.HostnameChanged += this.CheckExistingAccountForHost;
            loginView.ForgotPasswordClicked += (hostname) => this.ForgotPasswordClick(topLevelPresenter, hostname);
            // Logins started from the view always use ManualInput. That path builds a password
            // login from the typed values, so savedConfiguration is passed but not read there.
            loginView.Login += (loginWithUsernameInfo, loginWithEnvironmentInfo) => this.Login(topLevelPresenter, loginWithUsernameInfo, loginWithEnvironmentInfo, this.savedConfiguration, LoginMethod.ManualInput, default(LoginOptions));
            loginView.ClearErrorMessages += this.ClearErrorMessages;
            loginView.LoginErrorLinkClicked += () => this.LoginErrorLinkClick(topLevelPresenter);

            loginView.LoginMethod = isAutoLogin ? GetLoginMethodFromLoginInfo(loginInfo) : LoginMethod.AutomaticPassword;

            loginView.ForgetUsername += () => this.ForgetUser(topLevelPresenter);
            // The tuple must be stored before TryDisplayExistingUsernameMatch, because that method
            // calls into loginDialog.Item2.
            this.loginDialog = (presenter, loginView);

            this.TryDisplayExistingUsernameMatch(this.savedConfiguration.HostInfo.GetCompleteHostName());
            loginView.Load();
        }

        /// <summary>
        /// Uses loginInfo only when it has a non-empty host name. For example, an info with
        /// HostName "" falls back to the newest MRU entry, and an empty MRU list yields a new
        /// DefaultExtendedLoginInfo.
        /// </summary>
        private void SetSavedConfiguration(IExtendedLoginInfo loginInfo = null) {
            if (loginInfo?.HostInfo != null && !loginInfo.HostInfo.HostName.IsNullOrEmpty()) {
                this.savedConfiguration = loginInfo;
            } else {
                this.savedConfiguration = this.lastLoginsObtainedFromMru.Count() != 0 ?
                    this.lastLoginsObtainedFromMru.First() :
                    new DefaultExtendedLoginInfo();
            }
        }

        /// <summary>
        /// While a login operation runs, closing is cancelled. Otherwise the current cancellation
        /// is triggered so background steps stop, and a logout still in progress is marked
        /// finished.
        /// </summary>
        private void OnLoginDialogClosing(ClosingEventArgs closingEventArgs) {
            lock (this.loginViewLockObject) {
                if (!this.closingByUser) {
                    closingEventArgs.Cancel = true;
                    return;
                }

                this.CurrentCancellation?.Cancel();

                if (this.topLevelPresenterInDismiss.LoginService.IsLogoutInProgress()) {
                    this.topLevelPresenterInDismiss.LoginService.SetLogoutFinished();
                }
            }
        }

        /// <summary>
        /// Detaches the handlers and clears the tuple, so later view calls with ?. become no-ops.
        /// It then sets both events to release waiting callers and queues LoginDialogClosed.
        /// Delegates are immutable, so the queued delegate keeps its handlers after
        /// RemoveAllSubscribers empties the field.
        /// </summary>
        private void OnLoginDialogClosed() {
            this.loginDialog.Item1.Closing -= this.OnLoginDialogClosing;
            this.loginDialog.Item1.Closed -= this.OnLoginDialogClosed;
            this.loginDialog = (null, null);

            this.IsLoginDialogOpen = false;
            this.dialogClosedEvent.Set();
            this.loginFinishedEvent.Set();
            if (this.LoginDialogClosed != null) {
                global::ServiceStudio.Common.TaskRunner.TaskRunnerProvider.Instance.Run(this.LoginDialogClosed);
                this.RemoveAllSubscribers(ref this.LoginDialogClosed);
            }

            this.topLevelPresenterInDismiss = null;
        }

        /// <summary>
        /// Removes every delegate in the invocation list. With handlers A and B, the field is null
        /// after the loop; a null handler returns at once.
        /// </summary>
        private void RemoveAllSubscribers(ref Action handler) {
            Delegate[] subscribers = handler?.GetInvocationList();
            if (subscribers == null) {
                return;
            }

            foreach (Delegate subscriber in subscribers) {
                handler = (Action)Delegate.Remove(handler, subscriber);
            }
        }

        /// <summary>
        /// Stores the result before closing, so OnLoginDialogClosed and callers waiting on
        /// loginFinishedEvent read it. With no dialog open, only the stored result changes.
        /// </summary>
        public void CloseLoginDialog(bool dialogResult = true) {
            this.dialogResult = dialogResult;
            this.loginDialog.Item1?.Close(dialogResult);
        }

        /// <summary>
        /// Password-based info maps to ManualInput. Any other info, including null, maps to
        /// AutomaticPassword.
        /// </summary>
        private static LoginMethod GetLoginMethodFromLoginInfo(IExtendedLoginInfo loginInfo) {
            return loginInfo is ExtendedLoginInfoWithPassword ? LoginMethod.ManualInput : LoginMethod.AutomaticPassword;
        }

        /// <summary>
        /// Checks run in order. A detail longer than 262 characters gives DetailTooLong even when
        /// ExtraInfo has a link. A non-empty ExtraInfo gives ErrorWithLink. Then SolutionLocked
        /// gives Error, and every other type gives TroubleShooting.
        /// </summary>
        private LoginStage GetLoginStage(MessageDefinition messageDefinition) {
            if (messageDefinition.Detail.Length > 262) {
                return LoginStage.DetailTooLong;
            }

            if (!string.IsNullOrEmpty(messageDefinition.ExtraInfo)) {
                return LoginStage.ErrorWithLink;
            }

            return messageDefinition.Type == MessageType.SolutionLocked ? LoginStage.Error : LoginStage.TroubleShooting;
        }

        /// <summary>
        /// Only the Error stage is shown inline in the dialog. Every other stage opens a platform
        /// server message. Telemetry records the message id with the chosen stage.
        /// </summary>
        public void ShowLoginError(ITopLevelPresenter topLevelPresenter, MessageDefinition messageDefinition) {
            this.loginDialog.Item2?.SetLoginProcessStage(LoginProcessStage.Operational);
            LoginStage loginStage = this.GetLoginStage(messageDefinition);

            switch (loginStage) {
                case LoginStage.Error:
                    this.SetupErrorMessageByMessageInfo(LoginDialogErrorMessages.FromMessageDefinition(messageDefinition));
                    break;
                default:
                    this.ShowPlatformServerMessage(topLevelPresenter, messageDefinition, null, string.Empty);
                    break;
            }

            IdentityServiceTelemetry.TrackLoginDialogError(messageDefinition.Id, loginStage);
        }

        /// <summary>
        /// Forwards to Runtime with null as the third argument. OpenUrl and this method are
        /// virtual, so subclasses can replace the UI side effects.
        /// </summary>
        protected virtual ShowMessageResult ShowPlatformServerMessage(ITopLevelPresenter topLevelPresenter, MessageDefinition messageDefinition, Uri url = null, string urlText = "") {
            return Runtime.Instance.ShowPlatformServerMessage(topLevelPresenter, messageDefinition, null, url, urlText);
        }

        public void ShowEnvironmentUnavailableError() {
            this.loginDialog.Item2?.SetLoginProcessStage(LoginProcessStage.Operational);
            this.SetupErrorMessageByMessageInfo(LoginDialogErrorMessages.PortalStatusMessage);
        }

        /// <summary>
        /// The state comes from hostnameResponse when present. Without one, a
        /// FreeEnvironmentUnknownFailure message gives Unknown, and anything else gives Valid,
        /// which falls to default and hands messageDefinition to LoginService. Sleeping, Stopped
        /// and Deactivated open their URL only when the message result is Precond.
        /// </summary>
        public void ShowLoginError(ITopLevelPresenter topLevelPresenter, MessageDefinition messageDefinition, EnvironmentHostnameResponse hostnameResponse, string email) {
            this.loginDialog.Item2?.SetLoginProcessStage(LoginProcessStage.Operational);
            EnvironmentState environmentState = hostnameResponse?.State ?? (messageDefinition?.Id == ServerCommunicationsMessageId.FreeEnvironmentUnknownFailure.Id ? EnvironmentState.Unknown : EnvironmentState.Valid);
            switch (environmentState)
            {
                case EnvironmentState.Sleeping:
                    this.ShowPlatformServerMessageAndNavigateToUrl(topLevelPresenter, MessageDefinition.GetMessage(ServerCommunicationsMessageId.FreeEnvironmentAsleepDialogError), LoginDialogErrorMessages.BridaNiaPortalUri.AbsoluteUri, ShowMessageResult.Precond);
                    break;
                case EnvironmentState.InMaintenance:
                    // A null hostname builds an https URI with an empty host; the URI only appears
                    // inside the message text, because the url argument is empty.
                    var maintenanceUriBuilder = new UriBuilder(Uri.UriSchemeHttps, hostnameResponse?.Hostname ?? "");
                    this.ShowPlatformServerMessageAndNavigateToUrl(topLevelPresenter,
                        MessageDefinition.GetMessage(ServerCommunicationsMessageId.FreeEnvironmentInMaintenanceDialogError, maintenanceUriBuilder.Uri.ToString()),
                        string.Empty);
                    break;
                case EnvironmentState.Creating:
                    // The portal link is passed as message extra info, not as a URL to open, so
                    // nothing opens automatically here.
                    this.ShowPlatformServerMessageAndNavigateToUrl(topLevelPresenter,
                        MessageDefinition.GetMessage(ServerCommunicationsMessageId.FreeEnvironmentBeingCreatedDialogError),
                        string.Empty, ShowMessageResult.Permanent, LoginDialogErrorMessages.BridaNiaPortalUri, "Go to my environments");
                    break;
                case EnvironmentState.Stopped:
                    this.ShowPlatformServerMessageAndNavigateToUrl(topLevelPresenter, MessageDefinition.GetMessage(ServerCommunicationsMessageId.FreeEnvironmentStoppedDialogError), LoginDialogErrorMessages.BridaNiaPortalUri.AbsoluteUri, ShowMessageResult.Precond);
                    break;
                case EnvironmentState.Reconfiguring:
                    this.SetupErrorMessageByMessageInfo(LoginDialogErrorMessages.EnvironmentReconfigured);
                    break;
                case EnvironmentState.Deactivated:
                    this.ShowPlatformServerMessageAndNavigateToUrl(topLevelPresenter, MessageDefinition.GetMessage(ServerCommunicationsMessageId.DeactivatedAccountDialogError), TeamMemberInviteService.Instance.BuildBridaNiaUrl(LoginEnvironmentChecker.LoginApiType, email), ShowMessageResult.Precond);
                    break;
                case EnvironmentState.Unknown:
                    this.ShowPlatformServerMessageAndNavigateToUrl(topLevelPresenter, MessageDefinition.GetMessage(ServerCommunicationsMessageId.FreeEnvironmentUnknownFailureDialogError), string.Empty);
                    break;
                default:
                    if (messageDefinition != null)
                    {
                        topLevelPresenter.LoginService.ShowLoginError(topLevelPresenter, messageDefinition);
                    }

                    break;
            }
        }

        public void SetLoginProcessStageToLoggingIn() {
            this.loginDialog.Item2?.SetLoginProcessStage(LoginProcessStage.LoggingIn);
        }

        /// <summary>
        /// With the feature flag on, this shows the deactivated-account dialog through the
        /// Deactivated state. With it off, the email message is set inline and the login dialog is
        /// shown as an error, keeping that message.
        /// </summary>
        public void ShowAccountDeactivatedErrorMessage(ITopLevelPresenter topLevelPresenter, string email) {
            if (FeaturesProvider.Values.PGE_SS_DisplayLoginErrorDialog) {
                EnvironmentHostnameResponse hostnameResponse = new EnvironmentHostnameResponse() { State = EnvironmentState.Deactivated };
                this.ShowLoginError(topLevelPresenter, null, hostnameResponse, email);
            }
            else {
                this.SetupErrorMessageByMessageInfo(LoginDialogErrorMessages.CreateEmailMessage(email));
                this.ShowLogin(topLevelPresenter, null, true);
            }
        }
        #endregion

        #region Private Methods

        #region Auxiliar functions to ShowLogin
        /// <summary>
        /// A null exception or OperationFailType.None clears the errors. For HTTP request and
        /// WebException inner exceptions, a 302 Found status shows the portal status message and
        /// any other status shows the network message. All other inner exceptions map by operation
        /// type.
        /// </summary>
        protected void SetupErrorMessageByException(IdentityServiceException identityServiceException) {
            this.loginDialog.Item2?.SetLoginProcessStage(LoginProcessStage.Operational);
            if (identityServiceException == null || identityServiceException.OperationType == IdentityService.OperationFailType.None) {
                this.ClearErrorMessages();
                return;
            }

            Exception innerException = identityServiceException.InnerException;
            if (innerException.IsHttpRequestException()) {
                HttpStatusCode? httpStatusCode = innerException.TryExtractStatusCode();
                if (httpStatusCode.HasValue && httpStatusCode.Value == HttpStatusCode.Found) {
                    this.SetupErrorMessageByMessageInfo(LoginDialogErrorMessages.PortalStatusMessage);
                }
                else {
                    this.SetupErrorMessageByMessageInfo(LoginDialogErrorMessages.NetworkMessage);
                }
                return;
            }

            if (innerException is WebException webException) {
                if (webException.Response is HttpWebResponse response && response.StatusCode == HttpStatusCode.Found) {
                    this.SetupErrorMessageByMessageInfo(LoginDialogErrorMessages.PortalStatusMessage);
                }
                else {
                    this.SetupErrorMessageByMessageInfo(LoginDialogErrorMessages.NetworkMessage);
                }
            }
            else {
                this.SetupErrorMessageByOperationType(identityServiceException.OperationType);
            }
        }

        /// <summary>
        /// Handler for the view's Next event; the environment check runs on a background task.
        /// </summary>
        private void NavigateNextInBackground(ITopLevelPresenter topLevelPresenter, LoginWithEnvironmentInfo loginViewInfo) {
            global::ServiceStudio.Common.TaskRunner.TaskRunnerProvider.Instance.Run(() => this.NavigateNext(topLevelPresenter, loginViewInfo));
        }

        /// <summary>
        /// Validates the sanitized hostname, then starts the login process. The typed username is
        /// forwarded only when the feature flag is on and the current username match has not been
        /// forgotten; otherwise it passes null.
        /// </summary>
        protected void NavigateNext(ITopLevelPresenter topLevelPresenter, LoginWithEnvironmentInfo loginViewInfo) {
            this.ClearErrorMessages();
            this.loginDialog.Item2?.SetLoginProcessStage(LoginProcessStage.CheckingEnvironment);
            string hostnameSanitized = HostInfoUtils.SanitizeHostname(loginViewInfo.hostname);
            string username;
            if (!this.CheckIfEnvironmentFieldIsValid(hostnameSanitized)) {
                return;
            }

            if (FeaturesProvider.Values.MTSI_SendUsernameToLoginPage && !this.timedLogOutSaves.Contains(existingUsernameMatch)) {
                username = loginViewInfo.username;
            }
            else {
                username = null;
            }

            this.StartLoginProcess(topLevelPresenter, hostnameSanitized, username);
        }

        /// <summary>
        /// Maps a failure type to a message. For example, Proxy shows ProxyMessage, and Login,
        /// Logout, RefreshToken, ExternalAuthorization and TokenExchange show a plain-text resource
        /// string, which clears the structured error.
        /// </summary>
        protected virtual void SetupErrorMessageByOperationType(IdentityService.OperationFailType operationFailType) {
            switch (operationFailType) {
                case IdentityService.OperationFailType.ExternalAuthenticationProviderEnvironment:
                case IdentityService.OperationFailType.SolutionNotChecked:
                    this.SetupErrorMessageByMessageInfo(LoginDialogErrorMessages.PortalStatusMessage);
                    break;
                case IdentityService.OperationFailType.Login:
                case IdentityService.OperationFailType.Logout:
                case IdentityService.OperationFailType.RefreshToken:
                case IdentityService.OperationFailType.ExternalAuthorization:
                case IdentityService.OperationFailType.TokenExchange:
                    {
                        this.SetupErrorMessageByGlobalErrorMessage(StringResources.LookupString(260818));
                        break;
                    }
                case IdentityService.OperationFailType.Proxy:
                    this.SetupErrorMessageByMessageInfo(LoginDialogErrorMessages.ProxyMessage);
                    break;
                case IdentityService.OperationFailType.UnsupportedVersion:
                    this.SetupErrorMessageByMessageInfo(LoginDialogErrorMessages.HelpLinkMessage);
                    break;
                default:
                    this.SetupErrorMessageByMessageInfo(LoginDialogErrorMessages.GeneralErrorMessage);
                    break;
            }
        }

        /// <summary>
        /// Checks platform health, then identity service support, and stops if the dialog was
        /// cancelled after either call. Without identity support, it shows the manual username and
        /// password form. Otherwise it tries stored tokens for the host, and falls back to external
        /// authorization when that is not possible or fails. The finally block always reports the
        /// round trip.
        /// </summary>
        protected virtual void StartLoginProcess(ITopLevelPresenter topLevelPresenter, string environment, string username = null) {
            bool loginProcessCompleted = false, loginMethodPresent = false;
            var startTime = DateTime.Now;
            var platformHealthy = false;

            try {
                platformHealthy = LoginService.IsPlatformHealthy(topLevelPresenter, environment);
                if (this.CurrentCancellation?.Token.IsCancellationRequested == true) {
                    return;
                }
                if (!platformHealthy) {
                    this.loginDialog.Item2?.SetLoginProcessStage(LoginProcessStage.Operational);
                    this.SetupErrorMessageByOperationType(IdentityService.OperationFailType.SolutionNotChecked);
                    return;
                }

                loginMethodPresent = LoginService.CheckIdentityServiceSupport(topLevelPresenter, environment);
                if (this.CurrentCancellation?.Token.IsCancellationRequested == true) {
                    return;
                }
                if (!loginMethodPresent) {
                    this.ShowLoginWithEnvironmentAndUsername();
                    loginProcessCompleted = true;
                    return;
                }

                var info = this.TryGetLoginInfoForEnvironment(environment);
                if (this.CanLoginToPreviouslyConnectedEnvironment(info) &&
                    topLevelPresenter.LoginService.TryLogin(topLevelPresenter, info, default(LoginOptions), this.CurrentCancellation?.Token ?? CancellationToken.None)) {
                    this.loginDialog.Item2?.SetLoginProcessStage(LoginProcessStage.LoggingIn);
                } else {
                    this.loginDialog.Item2?.SetLoginProcessStage(LoginProcessStage.ExternalAuthorization);
                    topLevelPresenter.LoginService.OpenExternalAuthorization(topLevelPresenter, environment, username);
                }
                loginProcessCompleted = true;
            }
            catch (IdentityServiceException ise) {
                IGeneralLogger logger = topLevelPresenter.GetGeneralLogger();
                // A cancelled dialog shows nothing, but the exception is still logged and reported
                // below.
                if (this.CurrentCancellation?.Token.IsCancellationRequested != true) {
                    if (ise.IsServerAPINotFoundError()) {
                        // When the support check throws, the failure is logged and supportPhoenix
                        // stays false, which leads to the manual form.
                        bool supportPhoenix = false;
                        try {
                            supportPhoenix = topLevelPresenter.LoginService.SupportsPhoenixIdentityLogin(topLevelPresenter, environment);
                        }
                        catch (Exception innerException) {
                            logger.LogException(innerException);
                        }
                        if (supportPhoenix) {
                            this.loginDialog.Item2?.SetLoginProcessStage(LoginProcessStage.Operational);
                            this.SetupErrorMessageByMessageInfo(LoginDialogErrorMessages.TlsMessage);
                        }
                        else {
                            this.ShowLoginWithEnvironmentAndUsername();
                        }
                    }
                    else {
                        // This goes through ShowLogin with isLoginError true. While this dialog
                        // holds the gate, that call returns at once, and the message stays in the
                        // open dialog.
                        this.ShowIdentityServiceError(topLevelPresenter, ise);
                    }
                }

                logger.LogException(ise, ise.OperationType.ToString());
                IdentityServiceTelemetry.ReportIdentityServiceException(ise);
            }
            finally {
                // Cancellation is read once more here, so telemetry tells user cancellation apart
                // from failure.
                var cancelled = this.CurrentCancellation?.Token.IsCancellationRequested == true;
                IdentityServiceTelemetry.TrackStartLoginRoundTrip(loginProcessCompleted, loginMethodPresent, startTime, cancelled);
            }
        }

        /// <summary>
        /// Pushes both error fields to the view; when no dialog is open, it does nothing.
        /// </summary>
        protected virtual void RefreshErrorMessages() {
            this.loginDialog.Item2?.RefreshErrorMessages(this.GetLoginProcessErrorMessage(), this.globalErrorMessage);
        }

        /// <summary>
        /// Requires a token-based entry that was not forgotten and has a non-empty refresh token.
        /// Any null along the Token chain makes the comparison with false fail, which gives false.
        /// </summary>
        protected virtual bool CanLoginToPreviouslyConnectedEnvironment(IExtendedLoginInfo loginInfo) {
            return loginInfo is LoginInfoWithTokens loginInfoWithTokens
                && !this.timedLogOutSaves.Contains(loginInfo)
                && loginInfoWithTokens.Token?.TokenInfo?.RefreshToken.IsNullOrEmpty() == false;
        }

        /// <summary>
        /// Builds a password login from the typed values and the sanitized hostname. It returns
        /// LoginService's result, passing the dialog's token or CancellationToken.None.
        /// </summary>
        protected virtual bool TryLoginWithEnvironmentAndUsername(ITopLevelPresenter topLevelPresenter, LoginWithUsernameInfo loginWithUsernameInfo, LoginWithEnvironmentInfo loginWithEnvironmentInfo, LoginOptions loginOptions = default(LoginOptions)) {
            var loginInfo = BuildExtendedLoginInfoWithPassword(HostInfo.GetHostInfo(HostInfoUtils.SanitizeHostname(loginWithEnvironmentInfo.hostname)), loginWithUsernameInfo);
            return topLevelPresenter.LoginService.TryLogin(topLevelPresenter, loginInfo, loginOptions, this.CurrentCancellation?.Token ?? CancellationToken.None);
        }

        /// <summary>
        /// Clears errors and shows LoggingIn at once, then runs the chosen method on a background
        /// task. An unknown method throws inside that task, not to this caller.
        /// </summary>
        protected void Login(ITopLevelPresenter topLevelPresenter, LoginWithUsernameInfo loginWithUsernameInfo, LoginWithEnvironmentInfo loginWithEnvironmentInfo, IExtendedLoginInfo loginInfo, LoginMethod loginMethod, LoginOptions loginOptions) {
            this.ClearErrorMessages();
            this.loginDialog.Item2?.SetLoginProcessStage(LoginProcessStage.LoggingIn);
            global::ServiceStudio.Common.TaskRunner.TaskRunnerProvider.Instance.Run(() => {
                switch (loginMethod) {
                    case LoginMethod.ManualInput:
                        this.TryLoginWithEnvironmentAndUsername(topLevelPresenter, loginWithUsernameInfo, loginWithEnvironmentInfo, loginOptions);
                        break;
                    case LoginMethod.AutomaticPassword:
                        topLevelPresenter.LoginService.TryLogin(topLevelPresenter, loginInfo, loginOptions, this.CurrentCancellation?.Token ?? CancellationToken.None);
                        break;
                    default:
                        throw new InvalidOperationException($"{nameof(this.Login)} error: loginMethod = {loginMethod}");
                }
            });
        }

        protected virtual void ShowLoginWithEnvironmentAndUsername() {
            this.loginDialog.Item2?.SetLoginProcessStage(LoginProcessStage.Operational);
            this.loginDialog.Item2?.ShowLoginWithEnvironmentAndUsername();
        }

        /// <summary>
        /// The email is appended to the forgot-password URL only when it passes
        /// EmailValidationHelper; otherwise the base page opens.
        /// </summary>
        private void ForgotPasswordClick(ITopLevelPresenter topLevelPresenter, string email) {
            Runtime.Instance.Open(topLevelPresenter, CallHomeCommunications.BridaNiaBaseUrl + IdentityServerApiConstants.ForgotPasswordSubUrl + (EmailValidationHelper.IsValid(email) ? email : string.Empty));
        }

        /// <summary>
        /// Opens a link only when the current structured error has one.
        /// </summary>
        private void LoginErrorLinkClick(ITopLevelPresenter topLevelPresenter) {
            if (this.loginProcessErrorMessage.Link != null) {
                Runtime.Instance.Open(topLevelPresenter, this.loginProcessErrorMessage.Link);
            }
        }
        #endregion 

        /// <summary>
        /// DoNotSaveSecret is the inverse of the view's staySigned. CustomName comes from the
        /// stored password login for the same host, or "" when there is none.
        /// </summary>
        private static ExtendedLoginInfoWithPassword BuildExtendedLoginInfoWithPassword(HostInfo hostInfo, LoginWithUsernameInfo loginWithUsernameInfo) {
            ExtendedLoginInfoWithPassword loginInfoWithPassword = new ExtendedLoginInfoWithPassword {
                UserName = loginWithUsernameInfo.username,
                Password = new Password(loginWithUsernameInfo.password),
                DoNotSaveSecret = !loginWithUsernameInfo.staySigned,
                HostInfo = hostInfo,
                CustomName = LoginService.CreateLoginInfoWithPassword(hostInfo, null)?.CustomName ?? string.Empty,
                CompanyInfo = BuildCompanyInfo(hostInfo)
            };

            return loginInfoWithPassword;
        }

        /// <summary>
        /// Company info is copied only under the PGE_StartFromAppUseCase flag, from the stored
        /// password login for the host. Otherwise, or when no login is stored, it is null.
        /// </summary>
        private static CompanyInfo BuildCompanyInfo(HostInfo hostInfo) {
            bool isStartFromAppUseCase = FeaturesProvider.Values.PGE_StartFromAppUseCase;
            if (isStartFromAppUseCase) {
                IExtendedLoginInfo savedConfiguration = LoginService.CreateLoginInfoWithPassword(hostInfo, null);
                if (savedConfiguration == null) {
                    return null;
                }
                return savedConfiguration.CompanyInfo;
            }
            return null;
        }

        /// <summary>
        /// Runs on every HostnameChanged event. An empty field hides the invalid-environment error.
        /// An invalid one shows it. A valid one hides it and looks for a known username.
        /// </summary>
        private void CheckExistingAccountForHost(string hostname) {
            if (StringUtils.IsEmpty(hostname)) {
                this.loginDialog.Item2.SetInvalidEnvironmentErrorVisibility(false);
                return;
            }

            var sanitized = HostInfoUtils.SanitizeHostname(hostname);
            if (!this.CheckIfEnvironmentFieldIsValid(sanitized)) {
                this.loginDialog.Item2.SetInvalidEnvironmentErrorVisibility(true);
                return;
            }

            this.loginDialog.Item2.SetInvalidEnvironmentErrorVisibility(false);
            this.TryDisplayExistingUsernameMatch(sanitized);
        }

        /// <summary>
        /// Stores the lookup result in existingUsernameMatch whether or not it is shown, then shows
        /// the matching-username state only when ShouldDisplayExistingUsernameMatch allows.
        /// </summary>
        protected virtual void TryDisplayExistingUsernameMatch(string hostname) {
            var retrievedUsername = this.TryGetTokenForenvironment(hostname);

            this.existingUsernameMatch = retrievedUsername;
            if (this.ShouldDisplayExistingUsernameMatch(existingUsernameMatch)) {
                this.loginDialog.Item2.SetMatchingUsernameFound(true);
                return;
            }

            this.loginDialog.Item2.SetMatchingUsernameFound(false);
        }

        /// <summary>
        /// True only for a non-default entry that was not forgotten, is token-based, and has a
        /// token LoginService considers valid.
        /// </summary>
        private bool ShouldDisplayExistingUsernameMatch(IExtendedLoginInfo existingUsernameMatch) {
            return !this.existingUsernameMatch.IsNullOrDefault()
                && !this.timedLogOutSaves.Contains(this.existingUsernameMatch)
                && this.existingUsernameMatch is ExtendedLoginInfoWithTokens loginInfoWithTokens
                && LoginService.HasValidToken(loginInfoWithTokens);
        }

        /// <summary>
        /// Marks the current match as forgotten for this dialog, hides it, and opens the identity
        /// logout page. Settings are not changed here, and the mark is lost when the next dialog
        /// clears timedLogOutSaves.
        /// </summary>
        private void ForgetUser(ITopLevelPresenter topLevelPresenter) {
            if (this.existingUsernameMatch != null) {
                this.timedLogOutSaves.Add(this.existingUsernameMatch);
                this.loginDialog.Item2.SetMatchingUsernameFound(false);
                topLevelPresenter.LoginService.OpenIdentityLogoutPage(topLevelPresenter, this.existingUsernameMatch);
            }
        }

        /// <summary>
        /// Empty text and text matched by PORT_REGEX are invalid; anything else counts as valid.
        /// </summary>
        private bool CheckIfEnvironmentFieldIsValid(string environment) {
            if (StringUtils.IsEmpty(environment)) return false;
            if (!PORT_REGEX.IsMatch(environment)) return true;
            return false;
        }
        #region MessageInfo
        /// <summary>
        /// Shows the message and opens url only when url is non-empty and the message result equals
        /// showMessageResult, which defaults to Permanent.
        /// </summary>
        private void ShowPlatformServerMessageAndNavigateToUrl(ITopLevelPresenter topLevelPresenter, MessageDefinition messageDefinition, string url = "", ShowMessageResult showMessageResult = ShowMessageResult.Permanent, Uri messageNavigateExtraInfo = null, string messageNavigateExtraInfoText = "") {
            ShowMessageResult otherServerMessageResult = this.ShowPlatformServerMessage(topLevelPresenter, messageDefinition, messageNavigateExtraInfo, messageNavigateExtraInfoText);
            if (!url.IsNullOrEmpty() && otherServerMessageResult == showMessageResult) {
                this.OpenUrl(new Uri(url));
            }
        }

        protected virtual void OpenUrl(Uri url) {
            Runtime.Instance.Open(url);
        }

        /// <summary>
        /// Setting the structured error clears the plain-text one, so the view never shows both.
        /// </summary>
        private void SetupErrorMessageByMessageInfo(ExternalEndpoint errorMessage) {
            this.globalErrorMessage = string.Empty;
            this.loginProcessErrorMessage = errorMessage;
            this.RefreshErrorMessages();
        }

        /// <summary>
        /// The reverse of SetupErrorMessageByMessageInfo: it sets the plain text and resets the
        /// structured error to its default.
        /// </summary>
        private void SetupErrorMessageByGlobalErrorMessage(string errorMessage) {
            this.loginProcessErrorMessage = default(ExternalEndpoint);
            this.globalErrorMessage = errorMessage;
            this.RefreshErrorMessages();
        }

        private void ManageEnvironmentsClick(ITopLevelPresenter topLevelPresenter) {
            topLevelPresenter.ExecuteInContext(() => {
                ManageEnvironmentsProvider.Display(topLevelPresenter, ManageEnvironmentsProvider.AddEnvironmentView);
            }, false);
        }

        private void ClearErrorMessages() {
            this.globalErrorMessage = string.Empty;
            this.loginProcessErrorMessage = default(ExternalEndpoint);
            this.RefreshErrorMessages();
        }
        #endregion
        #region View Wrappers
        private LoginProcessErrorMessage GetLoginProcessErrorMessage() {
            return this.CreateLoginProcessErrorMessageViewModel(this.loginProcessErrorMessage);
        }

        private string GetGlobalErrorMessage() {
            return this.globalErrorMessage;
        }
        #endregion

        /// <summary>
        /// Finds the newest token-based entry whose complete host name matches exactly; returns
        /// null when there is none.
        /// </summary>
        private IExtendedLoginInfo TryGetLoginInfoForEnvironment(string hostname) {
            IExtendedLoginInfo info = UserSettings.Settings.Instance.MruServers.TokenBasedServersList
                .Where(extendedLoginInfoWithTokens => extendedLoginInfoWithTokens.HostInfo.GetCompleteHostName().Equals(hostname))
                .OrderByDescending(extendedLoginInfoWithTokens => extendedLoginInfoWithTokens.LastLogin)
                .FirstOrDefault();
            return info;
        }

        /// <summary>
        /// Rejects invalid input, then asks LoginService for a token login built from the host and
        /// port. If that gives null or default, it falls back to an entry matched by custom name.
        /// </summary>
        private IExtendedLoginInfo TryGetTokenForenvironment(string hostname) {
            if (!this.CheckIfEnvironmentFieldIsValid(hostname)) {
                return null;
            }

            IExtendedLoginInfo loginInfoWithTokens = LoginService.CreateLoginInfoWithTokens(this.BuildHostInfoForHostname(hostname), null);
            if (loginInfoWithTokens.IsNullOrDefault()) {
                loginInfoWithTokens = this.TryGetTokenForEnvironment(hostname);
            }

            return loginInfoWithTokens;
        }
        

        /// <summary>
        /// Matches on CustomName, not on host, so a typed environment alias can find its entry; the
        /// newest LastLogin wins.
        /// </summary>
        private IExtendedLoginInfo TryGetTokenForEnvironment(string hostname) {
            ExtendedLoginInfoWithTokens loginInfoWithTokens = UserSettings.Settings.Instance.MruServers.TokenBasedServersList
                .Where(extendedLoginInfoWithTokens => extendedLoginInfoWithTokens.CustomName == hostname)
                .OrderByDescending(extendedLoginInfoWithTokens => extendedLoginInfoWithTokens.LastLogin)
                .FirstOrDefault();
            return loginInfoWithTokens;
        }
         
        /// <summary>
        /// Lists each MRU entry with a host name as a host and custom name pair, newest first.
        /// </summary>
        private LoginWithEnvironmentInfo[] GetCachedEnvironments() {
            return this.lastLoginsObtainedFromMru.Select(d => new LoginWithEnvironmentInfo {
                hostname = d.HostInfo.GetCompleteHostName(),
                customName = d.CustomName
            }).ToArray();
        }

        /// <summary>
        /// Reads savedConfiguration without a null check, so SetSavedConfiguration must run first,
        /// as CreateLoginDialog and RefreshLoginDialog ensure.
        /// </summary>
        protected LoginWithEnvironmentInfo GetDefaultLoginInfoWithEnvironment() {
            return new LoginWithEnvironmentInfo {
                customName = this.savedConfiguration.CustomName,
                hostname = this.savedConfiguration.HostInfo.GetCompleteHostName(),
                username = this.savedConfiguration.UserName
            };
        }

        /// <summary>
        /// staySigned is true only when DoNotSaveSecret is explicitly false. With no saved
        /// configuration, the view gets empty values.
        /// </summary>
        private LoginWithUsernameInfo GetDefaultLoginInfoWithUsername() {
            if (this.savedConfiguration != null) {
                return new LoginWithUsernameInfo {
                    username = this.savedConfiguration?.UserName,
                    password = this.savedConfiguration?.Secret,
                    staySigned = this.savedConfiguration?.DoNotSaveSecret == false
                };
            }
            else {
                return new LoginWithUsernameInfo();
            }
        }

        /// <summary>
        /// An empty key gives an empty info. Otherwise the hostname is kept as typed, and the
        /// custom name and username come from the token lookup, or stay null when nothing matches.
        /// </summary>
        private LoginWithEnvironmentInfo GetLoginWithEnvironmentInfo(string key) {
            if (string.IsNullOrEmpty(key)) {
                return new LoginWithEnvironmentInfo();
            }

            var info = this.TryGetTokenForenvironment(key);
            return new LoginWithEnvironmentInfo {
                hostname = key,
                customName = info?.CustomName,
                username = info?.UserName
            };
        }

        /// <summary>
        /// Uses the first MRU entry whose non-empty HostInfo equals the one parsed from key. Only
        /// password-based entries give their secret; others give an empty password. Invalid keys
        /// and misses give empty info.
        /// </summary>
        private LoginWithUsernameInfo GetLoginWithUsernameInfo(string key) {
            if (this.CheckIfEnvironmentFieldIsValid(key)) {
                HostInfo hostInfo = this.BuildHostInfoForHostname(key);
                IExtendedLoginInfo info = UserSettings.Settings.Instance.MruServers.FirstOrDefault(extendedLoginInfo => extendedLoginInfo.HostInfo != null && !extendedLoginInfo.HostInfo.Equals(HostInfo.Empty) && extendedLoginInfo.HostInfo.Equals(hostInfo));
                if (info.IsNullOrDefault()) {
                    return new LoginWithUsernameInfo();
                }

                LoginWithUsernameInfo res = new LoginWithUsernameInfo {
                    username = info.UserName,
                    password = info is ExtendedLoginInfoWithPassword ? info.Secret : string.Empty,
                    staySigned = !info.DoNotSaveSecret
                };
                return res;
            }
            return new LoginWithUsernameInfo();
        }

        /// <summary>
        /// The host name comes from LoginService. When splits has a second element that parses as
        /// an integer (for example "8080"), it becomes the port; otherwise the port keeps the
        /// HostInfo default.
        /// </summary>
        private HostInfo BuildHostInfoForHostname(string key) {

            HostInfo hostInfo = new HostInfo();
            hostInfo.HostName = LoginService.ExtractHostNameFromHostNameWithPortNumber(key, out var splits);

            if (splits.Length > 1 && int.TryParse(splits[1], NumberStyles.Integer, Constants.IntegerFormatProvider, out var portNumber)) {
                hostInfo.PortNumber = portNumber;
            }

            return hostInfo;
        }

        /// <summary>
        /// A default endpoint maps to a default view model. Otherwise only the text and link text
        /// are copied, and LoginErrorLinkClick reads the link itself from the field.
        /// </summary>
        private LoginProcessErrorMessage CreateLoginProcessErrorMessageViewModel(ExternalEndpoint errorMessage) {
            return errorMessage.Equals(default(ExternalEndpoint)) ? default(LoginProcessErrorMessage) : new LoginProcessErrorMessage {
                message = errorMessage.Text,
                urlText = errorMessage.LinkText
            };
        }

        #endregion
    }
}
