/*
 * Adapts a top-level presenter to the plugin-facing IWorkspace interface, so plugins can show
 * messages, prompts, file, folder and wait dialogs and feedback forms, open browser and help
 * pages, and reach server, telemetry and guided-tour state. Most dialog and message methods first
 * read FeaturesProvider.Values.UseWorkspaceOperationsProvider and, when it is set, hand the whole
 * call with the presenter to WorkspaceProvider.WorkspaceOperations; otherwise they drive
 * Runtime.Instance or another singleton directly. The presenter given to the constructor is the
 * only instance state, and members needing windows, the server or the eSpace resolve them from it
 * on each call. Messages shown through the private path are also written to the presenter's
 * general logger.
 */
using ServiceStudio.CrashAPI;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.View;
using ServiceStudio.PluginAPI.Workspace;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.CrudWrappers;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.Forge;
using ServiceStudio.Presenter.Login;
using ServiceStudio.Presenter.StartFromAppUseCase;
using static ServiceStudio.Runtime;
using ServiceStudio.Telemetry;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Text;
using BridaNia.Communication.Rest;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.Plugins;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using PluginDialogMessageType = ServiceStudio.PluginAPI.DialogMessageType;
using MessageDefinition = BridaNia.RuntimeCommon.MessageDefinition;
using ServiceStudio.ServerCommunications;
using BridaNia.Model.Data;
using FeaturesProvider = ServiceStudio.Common.FeatureManagement.FeaturesProvider;
using SegmentationKind = BridaNia.Model.Plugins.SegmentationKind;
using FileDialogFilter = ServiceStudio.Runtime.FileDialogFilter;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Direct casts further down (to CommunicationsProvider, ICommandTarget, AbstractObject,
    /// ViewHost) throw InvalidCastException when the object is of another type, while the as-casts
    /// yield null instead.
    /// </summary>
    public sealed class PluginWorkspace : IWorkspace
    {
        private readonly ITopLevelPresenter presenter;

        public PluginWorkspace(ITopLevelPresenter presenter)
        {
            this.presenter = presenter;
        }

        /// <summary>
        /// The feature flag is read anew on every call rather than cached here, and the login
        /// result comes from whichever path it selects.
        /// </summary>
        public bool ShowLoginDialog()
        {
            return FeaturesProvider.Values.UseWorkspaceOperationsProvider 
                ? ServiceStudio.PluginAPI.WorkspaceProvider.WorkspaceOperations.ShowLoginDialog(this.presenter) 
                : this.presenter.ShowLoginDialog();
        }

        /// <summary>
        /// The cast is applied before the null-conditional, so a null provider gives a null
        /// connection, but a provider that does not implement the interface throws.
        /// </summary>
        public ServerConnection ServerConnection => ((ServiceStudio.PluginAPI.IServerCommunicationsProvider)this.presenter.ServerCommunicationsProvider)?.GetServerConnection();

        /// <summary>
        /// Context is the wrapped presenter itself.
        /// </summary>
        public IContext Context => this.presenter;

        /// <summary>
        /// Immutable carrier of the two telemetry identifiers; either may be null when telemetry or
        /// its context is unavailable.
        /// </summary>
        private struct ComponentInfoData : IComponentInfo
        {
            public string SessionId { get; }
            public string InstallerId { get; }
            
            public ComponentInfoData(string sessionId, string installerId)
            {
                this.SessionId = sessionId;
                this.InstallerId = installerId;
            }
        }

        IComponentInfo IWorkspace.ComponentInfo
        {
            get
            {
                // Each access builds a new struct from the current telemetry context; a null
                // provider or context gives null identifiers rather than an exception.
                ServiceStudioContext? getServiceStudioContext = SSTelemetry.Instance.TelemetryProvider?.GetServiceStudioContext();
                string? sessionId = getServiceStudioContext?.SessionId;
                return new ComponentInfoData(sessionId, getServiceStudioContext?.InstallerId);
            }
        }

        public bool IsUnattended => this.presenter.IsUnattended;
        
        public BridaNia.Model.IESpace? OwnerESpace
        {
            get
            {
                // The chained as-casts yield null unless the presenter implements both
                // IAggregatorPresenter and ICommandTarget.
                return (this.presenter as IAggregatorPresenter as ICommandTarget)?.OwnerESpace;
            }
        }

        public string ForgeSampleAppsAddress => ForgeUrls.ForgeSampleAppsAddress;
        
        #region Forge

        public PluginAPI.Model.ForgeAuthenticationInfo GetForgeAuthenticationInfo()
        {
            // The API key header is always sent; Basic authorization is added only when a user
            // name is configured.
            var headers = new Dictionary<string, string>
            {
                { ForgeAPIAuthentication.ApiKeyHeader.Key, ForgeAPIAuthentication.ApiKeyHeader.Value }
            };

            if (!ForgeAPIAuthentication.Username.IsNullOrEmpty())
            {
                // Example: user name u and password p give u:p, which is UTF-8 encoded and Base64
                // encoded to dTpw and sent as Basic dTpw; a null password leaves u: since
                // interpolation writes null as empty.
                var credentials = $"{ForgeAPIAuthentication.Username}:{ForgeAPIAuthentication.Password}";
                var base64Credentials = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));

                headers.Add("Authorization", $"Basic {base64Credentials}");
            }

            return new ForgeAuthenticationInfo(headers);
        }

        #endregion

        /// <summary>
        /// Throws when the provider is not a CommunicationsProvider, and on a null provider, since
        /// no null-conditional is used.
        /// </summary>
        public IRestService RestService => ((ServerCommunications.CommunicationsProvider)this.presenter.ServerCommunicationsProvider).RestService;

        #region Messages and dialogs

        public void ShowMessage(string title, string message, string extraInfo, PluginDialogMessageType type, string? helpRef = null)
        {
            if (FeaturesProvider.Values.UseWorkspaceOperationsProvider)
            {
                ServiceStudio.PluginAPI.WorkspaceProvider.WorkspaceOperations.ShowMessage(this.presenter, title, message, extraInfo, type, helpRef);
                return;
            }

            // Information and Warning get their own dialogs; every other value, including unknown
            // ones, falls to the error dialog.
            switch (type)
            {
                case PluginDialogMessageType.Information:
                    ShowInfo(title, message, extraInfo, helpRef);
                    break;
                case PluginDialogMessageType.Warning:
                    ShowWarning(title, message, extraInfo, helpRef);
                    break;
                default:
                    ShowError(title, message, extraInfo, helpRef);
                    break;
            }
        }

        public void ShowMessage(string title, string message, PluginDialogMessageType type, string? helpRef = null)
        {
            if (FeaturesProvider.Values.UseWorkspaceOperationsProvider)
            {
                ServiceStudio.PluginAPI.WorkspaceProvider.WorkspaceOperations.ShowMessage(this.presenter, title, message, type, helpRef);
                return;
            }

            // Reuses the overload above with extraInfo null, which then picks the info, warning or
            // error path.
            ShowMessage(
                title,
                message,
                extraInfo: null,
                type,
                helpRef);
        }

        public MessageButtonResult ShowMessage(string title, string message, PluginDialogMessageType type, MessageButton[] btns, string? helpRef = null)
        {
            if (FeaturesProvider.Values.UseWorkspaceOperationsProvider)
            {
                return ServiceStudio.PluginAPI.WorkspaceProvider.WorkspaceOperations.ShowMessage(this.presenter, title, message, type, btns, helpRef);
            }

            var parsedHelpRef = 0;

            // A help reference that is null, empty or not an integer becomes 0, so "12a" gives 0
            // and "42" gives 42.
            if (!int.TryParse(helpRef, out parsedHelpRef))
            {
                parsedHelpRef = 0;
            }
            
            // Starts as Error so any type other than Information or Warning shows an error dialog,
            // matching the other overload.
            var typeOfMessage = MessageType.Error;

            switch (type)
            {
                case PluginDialogMessageType.Information:
                    typeOfMessage = MessageType.Info;
                    break;
                case PluginDialogMessageType.Warning:
                    typeOfMessage = MessageType.Warning;
                    break;
            }

            // The title is the message line and the plugin's text its detail, as in the message
            // templates the other overload fills.
            var messageDefinition = new MessageDefinition(
                id: BridaNia.RuntimeCommon.Constants.APP_NAME,
                type: typeOfMessage,
                message: title,
                detail: message,
                helpRef: parsedHelpRef,
                buttons: ConvertToMessageButtons(btns)
            );

            var dialogResult = Runtime.Instance.ShowMessage(this.presenter, messageDefinition);
            // Only ShowMessageResult.Ok maps to OK; every other result reports Cancel to the
            // plugin.
            return dialogResult == ShowMessageResult.Ok ? MessageButtonResult.OK : MessageButtonResult.Cancel;
        }

        public void ShowWaitDialog(string title, Action operation)
        {
            if (FeaturesProvider.Values.UseWorkspaceOperationsProvider)
            {
                ServiceStudio.PluginAPI.WorkspaceProvider.WorkspaceOperations.ShowWaitDialog(this.presenter, title, operation);
                return;
            }

            // Runs the operation under the runtime's slow-operation handling, tagged with the
            // ShowWaitDialog id.
            Runtime.Instance.DoVerySlowOperation(this.presenter, title, operation, VerySlowOperationId.ShowWaitDialog);
        }

        public TResult ShowWaitDialog<TResult>(string title, Func<TResult> operation)
        {
            if (FeaturesProvider.Values.UseWorkspaceOperationsProvider)
            {
                return ServiceStudio.PluginAPI.WorkspaceProvider.WorkspaceOperations.ShowWaitDialog<TResult>(this.presenter, title, operation);
            }

            // The lambda wraps the Func so its value comes back through DoVerySlowOperation to the
            // caller.
            return Runtime.Instance.DoVerySlowOperation(this.presenter, title, () => { return operation(); }, VerySlowOperationId.ShowWaitDialog);
        }

        public bool ShowConfirmation(string title, string description)
        {
            // True only when the question dialog returns Ok; any other answer is false.
            return FeaturesProvider.Values.UseWorkspaceOperationsProvider
                ? ServiceStudio.PluginAPI.WorkspaceProvider.WorkspaceOperations.ShowConfirmation(this.presenter, title, description)
                : Runtime.Instance.ShowMessage(this.presenter, (MessageId)PresenterMessageId.CustomObject_Question, title, description) == ShowMessageResult.Ok;
        }

        public void ShowDialog(IViewHost view, string id, string windowTitle)
        {
            if (FeaturesProvider.Values.UseWorkspaceOperationsProvider)
            {
                ServiceStudio.PluginAPI.WorkspaceProvider.WorkspaceOperations.ShowDialog(this.presenter, view, id, windowTitle);
                return;
            }

            // The view must be a ViewHost; its handlers are attached before DisplayModal so it
            // receives this popup's closing and closed events.
            var viewHost = (ViewHost) view;
            var popup = this.presenter.CreateDialog(viewHost, id, windowTitle);
            popup.Closed += viewHost.OnClosed;
            popup.Closing += viewHost.OnClosing;

            popup.DisplayModal(false, null);
        }

        public void OpenInBrowser(Uri uri)
        {
            Runtime.Instance.Open(this.presenter, uri);
        }

        public string ShowPrompt(string title, string prompt, string defaultValue)
        {
            if (FeaturesProvider.Values.UseWorkspaceOperationsProvider)
            {
                return ServiceStudio.PluginAPI.WorkspaceProvider.WorkspaceOperations.ShowPrompt(this.presenter, title, prompt, defaultValue);
            }

            return AbstractPromptInputProvider.Instance.PromptInput(title, prompt, defaultValue, this.presenter, null, null, null);
        }

        public string? ShowOptionPrompt(string title, string prompt, string[] options)
        {
            if (FeaturesProvider.Values.UseWorkspaceOperationsProvider)
            {
                return ServiceStudio.PluginAPI.WorkspaceProvider.WorkspaceOperations.ShowOptionPrompt(this.presenter, title, prompt, options);
            }

            // SelectOption gives the chosen index or null; null maps to a null result and an index
            // to its entry, so index 1 of {a, b, c} returns b.
            var index = AbstractMessagesProvider.Instance.SelectOption(title, prompt, options, this.presenter);

            return index == null ? null : options[index.Value];
        }

        public string? ShowOpenFileDialog(string title, string? initialFilename, IDictionary<string, string[]>? fileFilters = null)
        {
            if (FeaturesProvider.Values.UseWorkspaceOperationsProvider)
            {
                return ServiceStudio.PluginAPI.WorkspaceProvider.WorkspaceOperations.ShowOpenFileDialog(this.presenter, title, initialFilename, fileFilters);
            }

            // Starts at LastUsedFolder.UserHomeLocation with the caller's filters, whereas the
            // image dialog below starts at LastUsedFolder.ImageLocation with the fixed image
            // filter.
            return Runtime.Instance.ShowOpenFileDialog(this.presenter, title, LastUsedFolder.UserHomeLocation, initialFilename, fileFilters);
        }

        public string? ShowSelectFolderDialog(string title)
        {
            if (FeaturesProvider.Values.UseWorkspaceOperationsProvider)
            {
                return ServiceStudio.PluginAPI.WorkspaceProvider.WorkspaceOperations.ShowSelectFolderDialog(this.presenter, title);
            }

            return Runtime.Instance.ShowSelectFolderDialog(this.presenter, title, LastUsedFolder.UserHomeLocation);
        }

        public byte[] ReadFileBinary(string operationName, string path)
        {
            // Unlike the dialogs, binary reads do not consult the feature flag and always go
            // through Runtime.Instance.
            return Runtime.Instance.ReadBinary(this.presenter, operationName, path);
        }

        public string? ShowOpenImageFileDialog(string title, string? initialFilename)
        {
            if (FeaturesProvider.Values.UseWorkspaceOperationsProvider)
            {
                return ServiceStudio.PluginAPI.WorkspaceProvider.WorkspaceOperations.ShowOpenImageFileDialog(this.presenter, title, initialFilename);
            }

            return Runtime.Instance.ShowOpenFileDialog(this.presenter, title, LastUsedFolder.ImageLocation, initialFilename, FileDialogFilter.Image);
        }

        public byte[] ReadImageBinary(string operationName, string path)
        {
            return Runtime.Instance.ReadImageBinary(this.presenter, operationName, path);
        }
        #endregion

        public void OpenDocumentation(int helpId)
        {
            // No feature-flag branch applies; helpId is passed through unchanged.
            this.presenter.Concrete().ShowHelpTopic(helpId);
        }

        public void OpenForgeCategoryResults(OpenForgeSource source, string category = "", SegmentationKind? kind = null)
        {
            // SampleApps and ScreenTemplates keep their own OpenForgeFrom values; every other
            // source becomes Other.
            var openFrom = source is OpenForgeSource.SampleApps 
                ? OpenForgeFrom.SampleApps 
                : source is OpenForgeSource.ScreenTemplates 
                    ? OpenForgeFrom.ScreenTemplates 
                    : OpenForgeFrom.Other;

            // A missing kind defaults to SegmentationKind.Other before conversion; the aggregator
            // window and browser presenter are dereferenced without null checks here.
            presenter.GetOwnerAggregatorWindow().BridaNiaBrowserPresenter.FilterForCategory(openFrom, category,kind.GetValueOrDefault(SegmentationKind.Other).AsSegmentationKind());
        }

        public void OpenAppOnForge(string appKey)
        {
            presenter.GetOwnerAggregatorWindow().BridaNiaBrowserPresenter.OpenUpdatingApp(appKey);
        }

        public void OpenForgeSampleAppsPage()
        {
            // Null-conditional access makes this call do nothing when the window or its browser
            // presenter is null.
            presenter.GetOwnerAggregatorWindow()?.BridaNiaBrowserPresenter?.OpenSampleAppsPageInForge();
        }

        public void ShowSubmitFeedback(CSATFeedbackSource source, string prefix)
        {
            if (FeaturesProvider.Values.UseWorkspaceOperationsProvider)
            {
                ServiceStudio.PluginAPI.WorkspaceProvider.WorkspaceOperations.ShowSubmitFeedback(this.presenter, source, prefix);
                return;
            }

            // Only the screen-template source keeps its own measured source; all other values are
            // reported as Generic.
            var measuredSource = source switch
            {
                CSATFeedbackSource.CreateScreenFromTemplateDialog => CSATSource.CreateScreenFromTemplateDialog,
                _ => CSATSource.Generic,
            };

            SingletonBase.Instance.ShowFeedbackDialog(presenter, measuredSource);
        }

        public void ShowSampleAppsSubmitFeedbackDialog(string source, string dialogTitle, string contentTitle, string inputPlaceholder, Func<string, bool>? sendFeedbackEventHandler = null)
        {
            // The source is prefixed for the feedback entry, so source Home becomes
            // SampleApps_Home.
            InternalShowSubmitFeedbackDialog(CSATFeedbackType.SampleAppsSuggestion, CSATSource.SampleAppsSuggestion, $"SampleApps_{source}", dialogTitle, contentTitle, inputPlaceholder, sendFeedbackEventHandler);
        }
        
        public void ShowEmailTemplateSubmitFeedbackDialog(string source, string dialogTitle, string contentTitle, string inputPlaceholder, Func<string, bool>? sendFeedbackEventHandler = null)
        {
            if (FeaturesProvider.Values.UseWorkspaceOperationsProvider)
            {
                ServiceStudio.PluginAPI.WorkspaceProvider.WorkspaceOperations.ShowEmailTemplateSubmitFeedbackDialog(this.presenter, source, dialogTitle, contentTitle, inputPlaceholder, sendFeedbackEventHandler);
                return;
            }
            
            // Source Welcome becomes EmailTemplate_Welcome and is filed with the email-template
            // feedback type and source.
            InternalShowSubmitFeedbackDialog(CSATFeedbackType.EmailTemplateSuggestion, CSATSource.CreateEmailFromTemplateDialog, $"EmailTemplate_{source}", dialogTitle, contentTitle, inputPlaceholder, sendFeedbackEventHandler);
        }

        public void InstallSampleApp(string appKey, string appName, string? livePreviewUrl = null)
        {
            presenter.GetOwnerAggregatorWindow().ServerPagePresenter.InstallSampleAppFromForge(appKey, appName, livePreviewUrl);
        }

        public void StartStarsAnimation(IModelObject obj)
        {
            // Stars play only when the selected top-level presenter is an aggregator; otherwise
            // the call does nothing.
            if (presenter.GetOwnerAggregatorWindow().SelectedTopLevelPresenter is IAggregatorPresenter agg)
            {
                agg.StartStarsAnimation(obj.AsAbstractObject());
            }
        }

        public string GetAppUseCase()
        {
            // Only the use case string is returned; the device type and popup flag outputs are
            // discarded.
            return StartFromAppUseCaseProvider.GetCurrentUseCaseAppType(presenter, out string deviceType, out bool shouldShowDevicePopup).UseCase;
        }

        public string GetCustomBrowserProtocolPrefix()
        {
            // Built from the major version, so major version 11 gives serviceportal11.
            return $"serviceportal{ServiceStudio.Common.Versioning.Version.Major.ToString()}";
        }

        #region Private methods regarding Feedback

        private void InternalShowSubmitFeedbackDialog(CSATFeedbackType csatFeedbackType, CSATSource source, string entityTypeDetails, string dialogTitle, string contentTitle, string inputPlaceholder, Func<string, bool>? sendFeedbackEventHandler = null)
        {
            // ShowFeedbackForm receives contentTitle before dialogTitle, the reverse of this
            // method's parameter order.
            SingletonBase.Instance.ShowFeedbackForm(presenter, csatFeedbackType, source, entityTypeDetails, contentTitle, dialogTitle, inputPlaceholder, sendFeedbackEventHandler);
        }
        #endregion

        public string GetApplicationUrl()
        {
            // Both casts are direct, so a presenter of another type throws, and a null eSpace
            // throws on Key; the eSpace key is what the management service looks up.
            var espaceKey = ((AbstractObject)((ICommandTarget)presenter).OwnerESpace).Key;
            var service = presenter.ServerCommunicationsProvider.ApplicationManagementService;
            return service.GetApplicationUrl(espaceKey);
        }
        
        public bool IsGuidedTourRunning()
        {
            return GuidedTourControllerWrapper.Instance.IsGuidedTourRunning();
        }

        public bool MeetsUseCaseTutorialRequirements(GuidedTourParameters? tourParameters)
        {
            StartFromAppUseCase.UseCaseAppType? useCaseAppType = null;
            // Without parameters the use case stays null and the provider is told so through the
            // second argument; with parameters, Parameters must be a dictionary holding non-null
            // AppType and UseCase entries, or the cast, indexer or ToString throws.
            if (tourParameters != null)
            {
                string appType = ((Dictionary<string, object>)tourParameters.Parameters)[MgmtUseCaseConstants.AppType].ToString();
                string useCase = ((Dictionary<string, object>)tourParameters.Parameters)[MgmtUseCaseConstants.UseCase].ToString();
                useCaseAppType = new StartFromAppUseCase.UseCaseAppType(useCase, appType);
            }
            return StartFromAppUseCaseProvider.ShouldShowAppUseCaseTutorial(presenter, tourParameters == null, useCaseAppType);
        }
        
        PluginAPI.Workspace.UseCaseAppType IWorkspace.GetDefaultUseCaseAppType()
        {
            var useCaseAppType = StartFromAppUseCaseProvider.GetSettingsUseCaseAppType();
            // Copies the settings value into the plugin-facing type, keeping use case and app type
            // in the same constructor order.
            return new PluginAPI.Workspace.UseCaseAppType(useCaseAppType.UseCase, useCaseAppType.AppType);
        }
        
        public void WaitForCompanyDetails()
        {
            var loginInfo = this.presenter.ServerCommunicationsProvider?.LoginInfo;

            // Returns at once when there is no provider or no login info.
            if (loginInfo == null)
            {
                return;
            }

            var task = LoginService.GetCompanyDetailsTask(loginInfo);

            // Blocks the calling thread until the company details task ends; a null task is
            // skipped, and a faulted task makes Wait throw an AggregateException.
            task?.Wait();
        }

        public IServerAction GenerateCreateOrUpdateWrapper(IServerEntity entity)
        {
            // Errors raised inside are handled by ExecuteWithSilentErrorHandling under this
            // operation name.
            return Safe.Function(() =>
            {
                var aggregatorPresenter = this.presenter as IAggregatorPresenter;
                // Debug checks require an aggregator presenter and an entity from the same eSpace
                // as that presenter.
                DebugExtensions.MustBeSet(aggregatorPresenter, "SnapshotButtonPresenter.GenerateWrapper");
                DebugExtensions.MustBeSet(entity.GetESpace(), "PluginWorkspace.GenerateCreateOrUpdateWrapper");
                DebugExtensions.MustBeEqualTo(entity.GetESpace(),
                    aggregatorPresenter!.OwnerESpace, "PluginWorkspace.GenerateCreateOrUpdateWrapper");
                // Item2 of the tuple from CreateWrapper is what the plugin gets back as the server
                // action.
                return aggregatorPresenter.CrudWrappersService.CreateWrapper(entity, CrudWrapperKind.CreateOrUpdate).Item2;
            }).ExecuteWithSilentErrorHandling("PluginWorkspace.GenerateCreateOrUpdateWrapper");
        }

        #region Private methods

        private MessageDefinition.Button[] ConvertToMessageButtons(MessageButton[] buttons)
        {
            // Buttons map one to one in order; OK stays OK and any other type becomes Cancel. An
            // empty array gives a dialog definition with no buttons, and a null array throws on
            // Length.
            MessageDefinition.Button[] messageDefinitionButtons = new MessageDefinition.Button[buttons.Length];

            for (int i = 0; i < buttons.Length; i++)
            {
                messageDefinitionButtons[i] = new MessageDefinition.Button(
                                                    buttons[i].Type == MessageButtonResult.OK ? MessageDefinition.ButtonType.OK : MessageDefinition.ButtonType.Cancel,
                                                    buttons[i].Caption,
                                                    string.Empty,
                                                    true);
            }

            return messageDefinitionButtons;
        }

        private string GetMessageDefinitionText(MessageDefinition messageDefinition)
        {
            // Joins message, detail and extra info with the PluginEventsOut separators,
            // substituting empty text for nulls, so the log line keeps all three sections; Title,
            // Body and null give Title, separator, Body, separator, then nothing.
            return $"{(messageDefinition.Message ?? string.Empty)}{PluginEventsOut.DETAILS_SEPARATOR}{(messageDefinition.Detail ?? string.Empty)}{PluginEventsOut.EXTRAINFO_SEPARATOR}{(messageDefinition.ExtraInfo ?? string.Empty)}";

        }
        /// <summary>
        /// Each helper pairs a message template id with the diagnostic operation name under which
        /// the shown text is logged.
        /// </summary>
        private void ShowInfo(string title, string message, string extraInfo, string? helpRef = null)
        {
            ShowMessage(PresenterMessageId.CustomObject_Info,
                "DevExplorer_ShowInfo_Diagnostic",
                title, message, extraInfo, helpRef);
        }

        private void ShowWarning(string title, string message, string extraInfo, string? helpRef = null)
        {
            ShowMessage(PresenterMessageId.CustomObject_Warning,
                "DevExplorer_ShowWarning_Diagnostic",
                title, message, extraInfo, helpRef);
        }

        private void ShowError(string title, string message, string extraInfo, string? helpRef = null)
        {
            ShowMessage(PresenterMessageId.CustomObject_Error,
                "DevExplorer_ShowError_Diagnostic",
                title, message, extraInfo, helpRef);
        }

        private void ShowMessage(PresenterMessageId messageId, string operationName, string title, string message, string extraInfo, string? helpRef = null)
        {
            // A help reference is attached only when it parses as an integer; otherwise the
            // template's own value is left as built, unlike the button overload, which sets 0.
            var messageDefinition = MessageDefinition.GetMessage((MessageId)messageId, title, message, extraInfo);
            if (int.TryParse(helpRef, out var parsedHelpRef))
            {
                messageDefinition = messageDefinition.WithHelpRef(parsedHelpRef);
            }

            // Logging follows the display and uses the definition as shown, including any attached
            // help reference.
            Runtime.Instance.ShowMessage(presenter, messageDefinition);
            presenter.GetGeneralLogger().LogOperation(operationName, GetMessageDefinitionText(messageDefinition));
        }
        #endregion
    }
}
