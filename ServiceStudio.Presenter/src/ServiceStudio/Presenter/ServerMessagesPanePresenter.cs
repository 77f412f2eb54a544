/*
 * Drives a bottom-pane data grid that lists the messages of one server operation, such as numbered
 * step messages, build results and errors, under a footer that holds a progress bar, one clickable
 * notice and a set of buttons. Callers add rows through AddMessage or AddStepMessage, and both go
 * through AddMessageRow. That method sets step icons and progress, refreshes the rows at once or
 * after a short debounce, and updates the pane status; on the first fatal message it also sends a
 * crash report and telemetry. Flags raised while messages arrive decide which notice
 * EndServerOperation puts in the footer before it adds a Dismiss button. The footer is replaced as
 * a whole on every change, and footer clicks are routed back through two button dictionaries keyed
 * by caption. The context menu and keyboard shortcuts share one item list built from the selected
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using BridaNia.RuntimeCommon;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Model;
using static ServiceStudio.Model.TestFlows;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using BridaNia.ObjectKeys;
using ServiceStudio.Presenter.Commands;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.Model.Presenter;
using ServiceStudio.Presenter.GuidanceSmartAssistant;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Grid presenter whose rows wrap a MessageDefinition. The base class owns the rows, selection
    /// and view refreshes, and calls the protected overrides below to get cell values, links,
    /// icons, tooltips and the footer.
    /// </summary>
    public class ServerMessagesPanePresenter : AbstractDataGridEditorPresenter<Message<MessageDefinition>>, IServerMessagesPanePresenter
    {
        /// <summary>
        /// Telemetry areas and labels this pane reports (guided assistance and data grid events).
        /// </summary>
        private static class Areas
        {
            // chosen: the tree holds no value for this
            public const string Documentation = "Documentation";
            public const string Syntax = "Syntax";
        }

        /// <summary>
        /// Label reported with the grid's telemetry events. GetTelemetryData pairs it with the
        /// Syntax area.
        /// </summary>
        private static class LNGDatagrid
        {
            // chosen: the tree holds no value for this
            public const string ServerMessagesPane = "ServerMessagesPane";
        }

        /// <summary>
        /// Identifies the operation this pane belongs to. SetServerProcess checks the started
        /// process against it, and crash reporting uses it so that only one report is sent per
        /// operation.
        /// </summary>
        private readonly int serverOperationId;
        private readonly ESpace eSpace;
        private readonly IBottomPanePresenter bottomPanePresenter;
        /// <summary>
        /// Raised by AddMessage when a message text starts with the Business Process API references
        /// prefix. EndServerOperation reads it to pick the footer notice, and AddStepMessage clears
        /// it when the grid is empty.
        /// </summary>
        private bool showActivationNotice;
        /// <summary>
        /// Number of the next step message, starting at 1. AddStepMessage post-increments it, so
        /// the first step gets icon index 0 and progress is computed against numberOfSteps.
        /// </summary>
        private int currentStep = 1;
        /// <summary>
        /// Raised by registration-completed and build-ended messages. It takes precedence over the
        /// other two notices in EndServerOperation.
        /// </summary>
        private bool showUpgradeNotice;
        /// <summary>
        /// Raised by the AppNotAvailable message. EndServerOperation then offers a footer link that
        /// removes the Business Process API references.
        /// </summary>
        private bool showRemoveReferencesNotice;
        /// <summary>
        /// Set by Dispose so that a second Close does nothing.
        /// </summary>
        private bool isDisposed;
        /// <summary>
        /// Becomes true when a fatal message is added. From then on AddMessageRow still adds rows,
        /// but it returns null and skips the pane status, crash report and telemetry.
        /// </summary>
        private bool hasFatalError;
        /// <summary>
        /// Last operation id for which a crash report was thrown. It keeps repeated fatal messages
        /// of the same operation from producing more than one report.
        /// </summary>
        private int lastReportedServerOperationId;
        /// <summary>
        /// Denominator of the step progress percentage. It is set by the constructor and extended
        /// by RecycleNumberOfSteps.
        /// </summary>
        private int numberOfSteps;
        private const string HeaderColumnId = "Header";
        private const string DetailColumnId = "Detail";
        private const string ConflictDetectedTitle = "Conflict Detected";
        private const string ESpaceNotBasedOnPreviousMessage = "The eSpace version is not based on previous.";
        private const string LicensingTitle = "Licensing";
        private const string UpgradePlatformServerText = "Upgrade your Platform Server";
        private const string SentenceEnd = ".";
        private const string CheckLicensingText = "Click here to check your licensing information";
        private const string ContactAdministratorText = " or contact your system administrator.";
        private const string BusinessProcessApiReferencesText = "You have added references to entities of the Business Process API, which is not licensed. ";
        private const string RemoveReferencesText = "Click here if you want to remove them";
        private const string ReferencesRemovedText = "The references to the Business Process API entities were removed.";
        private const string CloseCaption = "Close";
        private const string SubmitFeedbackCaption = "Submit Feedback";
        private const string HelpCaption = "_Help";
        private const string CopyMessageCaption = "_Copy Message";
        private const string OpenModuleCaption = "_Open {0} module";
        private const string ShowErrorsCaption = "Show Errors";
        private const string ShowWarningsCaption = "Show Warnings";
        /// <summary>
        /// Current footer state, replaced as a whole by UpdateFooter and returned to the view by
        /// OnGetFooter. Every helper reads the parts it keeps from here.
        /// </summary>
        private DataGridFooter footer;
        /// <summary>
        /// Callback for the clickable text of the footer notice. Each ShowFooterMessage call
        /// overwrites it, so only the latest notice's action runs.
        /// </summary>
        private Action footerClickableTextAction;
        /// <summary>
        /// Counts rows added in delayed mode. ScheduleRowsRefresh compares snapshots of it to tell
        /// whether more messages arrived during the delay.
        /// </summary>
        private int pendingMessagesCount;
        /// <summary>
        /// Context menu items registered per test case name. GetMessageInteractionItems returns
        /// them for test passed and failed messages whose quoted name matches a key.
        /// </summary>
        private readonly Dictionary<string, InteractionItem[]> testCaseInteractionItems = new Dictionary<string, InteractionItem[]>();
        /// <summary>
        /// Static, so every pane instance shares one lock around delayed row additions and the
        /// pending counter.
        /// </summary>
        private static readonly object messagesLock = new object();
        /// <summary>
        /// Plain footer buttons keyed by caption. OnFooterButtonClicked looks buttons up here
        /// first.
        /// </summary>
        private IDictionary<string, ButtonDefinition> footerButtons = new Dictionary<string, ButtonDefinition>();

        /// <summary>
        /// Footer buttons that carry an option list, keyed by caption, which is also their footer
        /// id.
        /// </summary>
        private IDictionary<string, OptionButtonDefinition> optionFooterButtons = new Dictionary<string, OptionButtonDefinition>();

        /// <summary>
        /// Subscribes to the bottom pane's selection changes, and Dispose unsubscribes them. The
        /// environment-change notification is raised both here and in Dispose.
        /// </summary>
        public ServerMessagesPanePresenter(string id, int serverOperationId, IBottomPanePresenter parentPresenter, IDataGridView view, ESpace eSpace, int numOfSteps) : 
                base(id, parentPresenter as AbstractPresenter, MergeContext.None, view)
        {
            this.serverOperationId = serverOperationId;
            this.eSpace = eSpace;
            bottomPanePresenter = parentPresenter;
            numberOfSteps = numOfSteps;
            parentPresenter.SelectedPaneChanged += OnBottomPaneSelectedPaneChanged;
            Aggregator.OnEnvironmentChanged(EnvironmentChangeType.ServerUnavailable);

            SetupView();
        }

        public event Action Closed;

        /// <summary>
        /// Exposed so callers and SetServerProcess can match this pane to a running operation.
        /// </summary>
        public int ServerOperationId => serverOperationId;

        /// <summary>
        /// Projects each grid row back to the MessageDefinition it was created from, in row order.
        /// </summary>
        public IEnumerable<MessageDefinition> Messages => RootItems.Select(item => item.Object.ExtraInfo);

        public Commands.ServerProcess ServerProcess { get; private set; }

        public bool UseMessageRecycling { get; set; }

        /// <summary>
        /// Captions are unique across both button dictionaries, so a caption already used by either
        /// kind of button is ignored and the existing button keeps its action.
        /// </summary>
        public void AddButton(string caption, Icon icon, Action action)
        {
            if (ContainsButton(caption)) { return; }

            AddFooterButton(caption, icon, action);
        }

        /// <summary>
        /// Same uniqueness rule as AddButton. The selected value must equal the value of one of the
        /// options, or RefreshFooterButtons fails when it looks up the selected label.
        /// </summary>
        public void AddButtonWithOptions(string caption, Icon icon, string optionsLabel, IEnumerable<Pair<string, object>> options, object selected, Action<object> optionChangeAction, Action<object> buttonClickAction)
        {
            if (ContainsButton(caption)) { return; }

            AddFooterButtonWithOptions(caption, icon, optionsLabel, options, selected, optionChangeAction, buttonClickAction);
        }

        /// <summary>
        /// For the header column, shows the detail text when there is any. Otherwise it shows
        /// TextUsedWithLink, which AddMessage fills for the personal environment message whose
        /// detail is empty.
        /// </summary>
        protected override object GetCellValue(DataGridItem<Message<MessageDefinition>> row, DataGridColumn column)
        {
            if (column.Id == nameof(Message<MessageDefinition>.Header))
            {
                Message<MessageDefinition> message = row.Object;
                return message.Detail.IsNullOrEmpty() ? message.TextUsedWithLink : message.Detail;
            }

            return base.GetCellValue(row, column);
        }

        /// <summary>
        /// A link is offered only in the detail column, and only when the message has non-empty
        /// detail, a link URI and non-empty link text; every other cell falls back to the base
        /// behaviour.
        /// </summary>
        protected override (string, string, DataGridViewCellLinkPosition) GetCellLink(DataGridItem<Message<MessageDefinition>> row, DataGridColumn column)
        {
            if (column.Id == nameof(Message<MessageDefinition>.Detail))
            {
                Message<MessageDefinition> message = row.Object;

                if (!message.Detail.IsNullOrEmpty() && message.LinkUri != null && !message.LinkText.IsNullOrEmpty())
                {
                    return (message.LinkUri.AbsoluteUri, message.LinkText, message.LinkPosition);
                }
            }

            return base.GetCellLink(row, column);
        }

        /// <summary>
        /// Rewrites some definitions before the row is added, then records which footer notice
        /// EndServerOperation should show. The notice flags are checked in order, so one message
        /// sets at most one flag.
        /// </summary>
        public void AddMessage(MessageDefinition msgDef, bool considerForProgress)
        {
            // Rebuilds the download-URL request with an empty string and false in those two
            // positions of the constructor, and copies every other field unchanged.
            if (msgDef.Id == PresenterMessageId.RequestSSDownloadURL.Id)
            {
                msgDef = new MessageDefinition(msgDef.Id, msgDef.Type, msgDef.Message, msgDef.Detail, msgDef.ModelFeature, msgDef.ExtraInfo, msgDef.Footer, "", msgDef.HelpRef, msgDef.Submitable, msgDef.Buttons, msgDef.DefaultButton, msgDef.CancelButton, false);
            }

            bool isServerUnavailable = msgDef.IsServerUnavailableError();

            // True only for a server-unavailable error when licensing info is loaded and reports a
            // personal edition. Null providers or missing info give false.
            bool isPersonalEnvironment = isServerUnavailable
                && (Aggregator?.ServerCommunicationsProvider?.ServerLicensingInfo.HasValue ?? false)
                && Aggregator.ServerCommunicationsProvider.ServerLicensingInfo.Value.IsPersonalEdition;

            if (isPersonalEnvironment)
            {
                // Replaces the text with a fixed headline and empty detail; the original detail is
                // dropped from the row.
                msgDef = new MessageDefinition(msgDef.Id, msgDef.Type, "Personal environment detected", "", msgDef.ModelFeature, msgDef.ExtraInfo, msgDef.Footer, "", msgDef.HelpRef, msgDef.Submitable, msgDef.Buttons, msgDef.DefaultButton, msgDef.CancelButton, false);
            }

            // A null return means a fatal message was already shown, so the link and the personal
            // environment telemetry are skipped for this message.
            Message message = AddMessageRow(msgDef, null, considerForProgress);
            if (message != null)
            {
                if (isPersonalEnvironment)
                {
                    message.LinkText = "Learn more";
                    message.LinkUri = new Uri($"{CallHomeCommunications.BridaNiaBaseUrl}/help/personal-environment");
                    message.TextUsedWithLink = "Personal environment detected.";
                    message.LinkPosition = DataGridViewCellLinkPosition.Before;

                    msgDef.SendServerUnavailableOnPersonalTelemetry("AddMessage");
                }
            }

            // A fatal, submitable message hides the progress bar unless a Submit button is already
            // in the footer.
            if (msgDef.Submitable && !ContainsButton(Constants.SubmitCaption) && msgDef.Type == MessageType.Fatal)
            {
                HideProgress();
            }
            if (msgDef.Id.IsOneOf(PresenterMessageId.SystemRegistration_Completed, PresenterMessageId.BuildEnded_OnlyErrors, PresenterMessageId.BuildEnded_WithWarnings, PresenterMessageId.BuildEnded_Successfully))
            {
                showUpgradeNotice = true;
            }
            else if (msgDef.Id == PresenterMessageId.AppNotAvailable.Id)
            {
                showRemoveReferencesNotice = true;
            }
            else if (msgDef.Message.StartsWith(Constants.ServiceStudioAddReferencesToBPAPIEntities))
            {
                showActivationNotice = true;
            }
        }

        /// <summary>
        /// A step message arriving while the grid is empty starts a fresh run. It clears the three
        /// notice flags and the footer notice, and keeps the progress and buttons.
        /// </summary>
        public void AddStepMessage(MessageDefinition msg, bool considerForProgress)
        {
            if (RootItems.IsEmpty())
            {
                showActivationNotice = showUpgradeNotice = showRemoveReferencesNotice = false;
                UpdateFooter(footer.progress, default(DataGridFooterMessage), footer.buttons);
            }

            AddMessageRow(msg, currentStep++, considerForProgress);
        }

        /// <summary>
        /// Adds the steps already shown to the new count, so progress keeps rising. For example,
        /// after 3 steps currentStep is 4; a new count of 5 gives 5 + 3 = 8, so the next step, 4,
        /// shows 50%.
        /// </summary>
        public void RecycleNumberOfSteps(int numOfSteps)
        {
            numberOfSteps = numOfSteps + (currentStep - 1);
        }

        /// <summary>
        /// Guards against a second Dispose, since Dispose raises Closed and unsubscribes each time
        /// it runs.
        /// </summary>
        public void Close()
        {
            if (isDisposed)
            {
                return;
            }

            Dispose();
        }

        /// <summary>
        /// Unsubscribes handlers and marks the pane disposed before raising Closed, so a Close call
        /// from a Closed handler returns early.
        /// </summary>
        public override void Dispose()
        {
            UnsubscribeViewEventHandlers();
            isDisposed = true;
            bottomPanePresenter.SelectedPaneChanged -= OnBottomPaneSelectedPaneChanged;
            Closed?.Invoke();
            Aggregator.OnEnvironmentChanged(EnvironmentChangeType.ServerUnavailable);

            base.Dispose();
        }

        /// <summary>
        /// Checks both dictionaries, since plain and option buttons share one caption space.
        /// </summary>
        public bool ContainsButton(string caption)
        {
            return footerButtons.ContainsKey(caption) || optionFooterButtons.ContainsKey(caption);
        }

        /// <summary>
        /// Asks the bottom pane to select this pane's view.
        /// </summary>
        public void EnsureIsOpen()
        {
            bottomPanePresenter.SelectPane(View);
        }

        /// <summary>
        /// Removes the most recently added row and redraws the grid at once.
        /// </summary>
        public void RemoveLastMessage()
        {
            RemoveRootItem(RootItems.Last());
            RefreshRows();
        }

        public void PauseProgress()
        {
        }

        public void ResumeProgress()
        {
        }

        /// <summary>
        /// May be called only once per pane. The started process must exist and carry this pane's
        /// operation id, or the assertions fail.
        /// </summary>
        public void SetServerProcess()
        {
            ServerProcess.MustNotBeSet();
            ServerProcess = Commands.ServerProcess.GetStartedESpaceServerProcess(Aggregator).AndCheckNotNull();
            ServerProcess.ServerOperationId.MustBeEqualTo(ServerOperationId);
        }

        /// <summary>
        /// Ends the progress display, adds the caller's buttons, then shows at most one notice. The
        /// upgrade notice needs a logged-in user and wins over the activation notice, which also
        /// needs a login; the remove-references notice needs neither. The Dismiss button is added
        /// last.
        /// </summary>
        public void EndServerOperation(bool success, params Triplet<string, Icon, Action>[] actions)
        {
            if (success)
            {
                // Success fills the bar to 100%, keeps it visible and marks it completed; failure
                // only hides it.
                UpdateProgress(100, true, true);
            }
            else
            {
                HideProgress();
            }

            foreach (Triplet<string, Icon, Action> action in actions)
            {
                // Added without the ContainsButton check, so a caption already in the dictionary
                // gets its action replaced.
                AddFooterButton(action.First, action.Second, action.Third);
            }

            bool useApplicationObjects = false;

            // The licensing info comes from this aggregator and falls back to the owner window's
            // provider. If neither has any, the upgrade link opens with useApplicationObjects
            // false.
            ServerLicensingInfo? serverLicensingInfo = Aggregator.ServerCommunicationsProvider.ServerLicensingInfo;
            if (serverLicensingInfo == null)
            {
                OSTrace.Debug("No licensing info from the browser");
                serverLicensingInfo = Aggregator.GetOwnerAggregatorWindow().ServerCommunicationsProvider.ServerLicensingInfo;
                if (serverLicensingInfo != null)
                {
                    useApplicationObjects = serverLicensingInfo.Value.UseApplicationObjects;
                }
                else
                {
                    OSTrace.Debug("No licensing info loaded at all");
                }
            }
            else
            {
                useApplicationObjects = useApplicationObjects || serverLicensingInfo.Value.UseApplicationObjects;
            }

            bool isLoggedIn = Aggregator.ServerCommunicationsProvider.IsLoggedIn;
            if (showUpgradeNotice && isLoggedIn)
            {
                ShowFooterMessage(PresenterConstants.Icons.WarningSS.ToIcon(), null, StringResources.LookupString(34259), LNGMessageVerifyServer.Details_MsgText, () => HelpCommands.OpenUpgradeNowInBrowser(Aggregator, Aggregator.ServerCommunicationsProvider.LicensingService.TryGetConsumedSoftwareUnits(), useApplicationObjects));
            }
            else if (showActivationNotice && isLoggedIn)
            {
                // The license lookup runs before the message is shown, so if it throws, the
                // activation notice is not shown.
                CommunicationsProvider.TryDoIgnoringIdentityErrors(() =>
                {
                    _ = Aggregator.ServerCommunicationsProvider.LicensingService.GetLicenseInformation().ActivationInfo.Type;
                    ShowFooterMessage(Icon.Empty, null, StringResources.LookupString(33042), StringResources.LookupString(33091), OpenServiceCenterActivation);
                });
            }
            else if (showRemoveReferencesNotice)
            {
                ShowFooterMessage(Icon.Empty, StringResources.LookupString(34300), StringResources.LookupString(33881), LNGMessageVerifyServer.Details_MsgText, () => Command.Execute(GetPresenterContext(), StringResources.LookupString(33124), RemoveBusinessProcessReferences));
            }

            // Dismiss closes and disposes the pane.
            AddFooterButton(LNGMessageVerifyServer.Dismiss, Icon.Empty, Close);
        }

        private void OpenServiceCenterActivation()
        {
            AutoRegistryType<ServiceCenterCommands.OpenServiceCenterActivation>.Instance.Execute(Aggregator, this);
        }

        /// <summary>
        /// Deletes only the entities that need the Business Process API, from the first Service
        /// Center reference, if there is one. A confirmation notice replaces the footer notice
        /// either way, and its link opens activation.
        /// </summary>
        private void RemoveBusinessProcessReferences()
        {
            Reference serviceCenterReference = eSpace.References.FirstOrDefault(reference => reference.IsServiceCenterReference);
            if (serviceCenterReference != null)
            {
                // Materialized first, so that deleting entities does not change the sequence being
                // enumerated.
                ReferenceEntity[] entitiesToRemove = serviceCenterReference.ReferenceEntities.Where(entity => Constants.IsEntityRequiringBusinessProcessAPI(entity.OriginalKey)).ToArray();
                foreach (ReferenceEntity entity in entitiesToRemove)
                {
                    entity.TryDelete(false);
                }
            }

            ShowFooterMessage(Icon.Empty, StringResources.LookupString(33183), null, null, OpenServiceCenterActivation);
        }

        /// <summary>
        /// All items must be of the ServerMessages interaction type. Dictionary.Add throws if the
        /// same test case name is registered twice.
        /// </summary>
        public void SetTestInteractionItems(AbstractTestCase testCase, params InteractionItem[] testInteractionItems)
        {
            testInteractionItems.All(item => item.InteractionType == InteractionType.ServerMessages).MustBeTrue();

            testCaseInteractionItems.Add(testCase.Name, testInteractionItems);
        }

        /// <summary>
        /// Built from the first selected row. The list holds message-specific items, Copy Message,
        /// an open-module item for consumer messages, and either guided assistance or Help. Order
        /// values, not the order of insertion, place the items.
        /// </summary>
        public override IEnumerable<InteractionItem> GetContextMenuItems()
        {
            DataGridItem<Message<MessageDefinition>> selectedItem = SelectedItems.FirstOrDefault();
            Message<MessageDefinition> message = selectedItem?.Object;

            // With nothing selected there are no items, which also lets InnerOnKeyPressed fall
            // through to its copy handling.
            if (message == null) { return Enumerable.Empty<InteractionItem>(); }

            MessageDefinition messageDefinition = ServerMessagesPanePresenterExtensions.GetMessageDefinition(message);

            List<InteractionItem> interactionItems = GetMessageInteractionItems(messageDefinition).ToList();

            interactionItems.Add(new InteractionItem(InteractionType.ServerMessages, LNGMessageVerifyServer.CopyMessage_Text) { Text = LNGMessageVerifyServer.CopyMessage_Text, ShortcutKey = AutoRegistryType<HelpCommands.CopyVerifyMessageToClipboard>.Instance.GetCurrentPlatformShortcutKey(null, this), Icon = PresenterConstants.Icons.NotificationCopyShortcut.ToIcon(), Action = () => HelpCommands.CopyToClipboard(messageDefinition), Order = CommandsOrder.CopyMessageDefinitionToClipboard });

            if (IsConsumerMessage(messageDefinition.Id))
            {
                // Consumer messages carry the consumer name and its object key text in ExtraInfo,
                // separated by ';'. The first two parts are used and anything after them is
                // ignored.
                string[] parts = message.ExtraInfo.ExtraInfo.Split(';');
                string consumerName = parts[0];
                string consumerObjectKeyText = parts[1];
                interactionItems.Add(new InteractionItem(InteractionType.ServerMessages, LNGMessageVerifyServer.OpenConsumerModule) { Text = string.Format(LNGMessageVerifyServer.OpenConsumerModule, consumerName), ShortcutKey = BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.CommandOrControl_Enter, Icon = PresenterConstants.Icons.Error.ToIcon(), Action = () => Runtime.Instance.DoSlowOperation(Aggregator, () => AcrossTabCommands.OpenModuleInAggregator(Aggregator, ObjectKey.Parse(consumerObjectKeyText), consumerName, null, false, null)), Order = CommandsOrder.OpenOutdatedConsumer });
            }

            // When guided assistance is available it replaces the Help item, whatever the HelpRef.
            if (TopLevelPresenter.GuidedAssistanceProvider.IsAvailable())
            {
                string objectName = message.Header;
                // chosen: the tree holds no value for this (the text between the help title and
                // the message's object name)
                const string guidedAssistanceForObject = " for ";
                string suggestGuidedAssistanceId = GuidedAssistanceProvider2.GetHelpTitle + guidedAssistanceForObject + objectName + StringResources.LookupString(34590);
                interactionItems.Add(new InteractionItem(InteractionType.ServerMessages, suggestGuidedAssistanceId)
                {
                    Text = suggestGuidedAssistanceId,
                    Icon = GuidedAssistanceProvider2.GetHelpIcon,
                    Order = CommandsOrder.GetGuidanceForServerPaneMessage,
                    Action = () => GuidedAssistanceCommands.AdHocOpenGuidedAssistance(this,
                        new GuidedAssistanceEntryPointContext
                        {
                            EntryPoint = GuidedAssistanceEntryPointType.ContextMenu,
                            TargetArea = Areas.Documentation,
                            TargetObjectKind = null,
                            TargetObjectName = null,
                            TargetObjectDisplayName = objectName,
                            HelpRef = messageDefinition.HelpRef.ToString()
                        })
                });

            }
            else if (messageDefinition.HelpRef == 0)
            {
                return interactionItems;
            }
            else
            {
                interactionItems.Add(new InteractionItem(InteractionType.ServerMessages, LNGMessageVerifyServer.Help_ToolTip) { Text = LNGMessageVerifyServer.Help_Text, ShortcutKey = ShortcutKeysMappings.Current.OpenDocumentationShortcutKey, Icon = PresenterConstants.Icons.Help.ToIcon(), Action = () => HelpCommands.ShowHelpTopic(Aggregator, messageDefinition.HelpRef, StringResources.LookupString(33245)), Order = CommandsOrder.HelpFromMessageDefinition });
            }

            return interactionItems;
        }

        /// <summary>
        /// Runs the context menu item bound to the pressed key. SingleOrDefault throws if two items
        /// share a shortcut. The copy shortcut is handled again for the case where no item list was
        /// built, and it is consumed even when nothing is selected.
        /// </summary>
        internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            if (GetContextMenuItems().SingleOrDefault(item => item.ShortcutKey == key) is InteractionItem interactionItem)
            {
                interactionItem.Action();

                return true;
            }

            if (key == AutoRegistryType<HelpCommands.CopyVerifyMessageToClipboard>.Instance.GetCurrentPlatformShortcutKey(null, this))
            {
                DataGridItem<Message<MessageDefinition>> selectedItem = SelectedItems.FirstOrDefault();

                if (selectedItem != null)
                {
                    HelpCommands.CopyToClipboard(selectedItem.Object.ExtraInfo);
                }

                return true;
            }

            return base.InnerOnKeyPressed(key, checkParent);
        }

        /// <summary>
        /// Fixed grid behaviour: no column resizing or header, the grid scrolls to the last row as
        /// messages arrive, and all rows are rendered.
        /// </summary>
        protected override bool IsColumnsResizeEnabled => false;
        protected override bool ShowGridHeader => false;
        protected override bool ShouldScrollToLastRow => true;
        protected override bool UseVirtualization => false;

        /// <summary>
        /// A double click acts as Command/Ctrl+Enter, which runs the Show Errors, Show Warnings or
        /// open-module item when the message has one.
        /// </summary>
        protected override void OnItemDoubleClick(DataGridItem<Message<MessageDefinition>> item, string columnId)
        {
            OnKeyPressed(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.CommandOrControl_Enter);
        }

        /// <summary>
        /// Only the header icon cell has a tooltip, taken from the message.
        /// </summary>
        protected override string GetTooltip(DataGridItem<Message<MessageDefinition>> row, DataGridColumn column)
        {
            if (column.Id != "Header.icon")
                return string.Empty;

            return row.Object.ToolTip;
        }

        /// <summary>
        /// Adds the message's timestamp as extra info to the header text cell.
        /// </summary>
        protected override DataGridCellExtraInfo GetCellExtraInfo(DataGridItem<Message<MessageDefinition>> row, DataGridColumn column)
        {
            if (column.Id == "Header.text")
            {
                return new DataGridCellExtraInfo { text = row.Object.DateTime };
            }

            return default;
        }

        /// <summary>
        /// The message icon, or the step icon for step messages, is drawn in the detail column
        /// only.
        /// </summary>
        protected override Icon GetCellIcon(DataGridItem<Message<MessageDefinition>> row, DataGridColumn column)
        {
            if (column.Id != "Detail")
            {
                return Icon.Empty;
            }

            return row.Object.Icon;

        }

        /// <summary>
        /// Only the header icon cell hands the whole message object to the view.
        /// </summary>
        protected override object GetCellObject(DataGridItem<Message<MessageDefinition>> row, DataGridColumn column)
        {
            if (column.Id != "Header.icon")
            {
                return null;
            }

            return row.Object;
        }

        protected override DataGridTelemetry GetTelemetryData()
        {
            return new DataGridTelemetry { area = Areas.Syntax, label = LNGDatagrid.ServerMessagesPane, useCellValueAsLabel = true };
        }

        /// <summary>
        /// The header column adjusts to its content and header, while the detail column gets
        /// GridDimension(1, true).
        /// </summary>
        protected override void SetupDataGridColumns()
        {
            DataGridColumn headerColumn = new DataGridColumn(nameof(Message<MessageDefinition>.Header), string.Empty, nameof(Message<MessageDefinition>.Header), false, false, GridDimension.AdjustToContentAndHeader, null, true);
            AddColumn(headerColumn, null);

            DataGridColumn detailColumn = new DataGridColumn(nameof(Message<MessageDefinition>.Detail), string.Empty, nameof(Message<MessageDefinition>.Detail), false, false, new GridDimension(1d, true), null, true);
            AddColumn(detailColumn, null);
        }

        /// <summary>
        /// A new footer starts with a visible progress bar at 0%.
        /// </summary>
        protected override void SetupViewFooter()
        {
            base.SetupViewFooter();
            UpdateProgress(0, true);
        }

        /// <summary>
        /// Shared by AddMessage and AddStepMessage. A non-null step sets the step icon and
        /// progress. The row is always added; the method returns null only when an earlier fatal
        /// message was shown.
        /// </summary>
        private Message AddMessageRow(MessageDefinition messageDefinition, int? step, bool considerForProgress)
        {
            Message<MessageDefinition> message = CreateMessage(messageDefinition);

            if (step != null)
            {
                int stepIndex = step.Value - 1;
                // Steps beyond the icon table get no icon. For example, with 5 step icons, step 6
                // has index 5 and gets Icon.Empty.
                message.Icon = stepIndex >= PresenterConstants.Icons.StepIcons.Length ? Icon.Empty : PresenterConstants.Icons.StepIcons[stepIndex].ToIcon();

                // Rounded up, so the bar moves on every step. For example, step 1 of 3 gives
                // 33.33, shown as 34, and step 3 of 3 gives 100.
                int percentage = (int)Math.Ceiling(step.Value / (double)numberOfSteps * 100);
                UpdateProgress(percentage, considerForProgress);
            }

            // With the delay feature on, rows are added under the shared lock and the refresh is
            // debounced. Otherwise every message redraws the rows at once.
            if (Common.FeatureManagement.FeaturesProvider.Values.ServerMessagesPaneDelayMessages)
            {
                lock (messagesLock)
                {
                    this.AddRootItem(message);
                    pendingMessagesCount++;
                }

                ScheduleRowsRefresh();
            }
            else
            {
                this.AddRootItem(message);
                RefreshRows();
            }

            if (hasFatalError)
            {
                return null;
            }

            // Step messages and all non-information messages update the pane's status text as
            // "header: detail".
            if (step != null || messageDefinition.Type != MessageType.Information)
            {
                bottomPanePresenter.SetPaneStatus(View, message.Icon, $"{message.Header}: {message.Detail}", default);
            }

            // Assignment inside the condition, so hasFatalError records whether this message is
            // fatal. The earlier check means this runs for the first fatal message only.
            if (hasFatalError = messageDefinition.Type == MessageType.Fatal)
            {
                bool requiresSubmit = messageDefinition.Submitable || messageDefinition.Message == LNGMessageVerifyServer.Error;
                // The thrown exception is the crash report. It is caught by the silent handler and
                // recorded as handled, so the caller goes on. The operation id check allows only
                // one report per operation.
                CrashAPI.ExecutionExtensions.ExecuteWithSilentErrorHandling(CrashAPI.Safe.Action(() =>
                {
                    if (requiresSubmit)
                    {
                        if (lastReportedServerOperationId != ServerOperationId)
                        {
                            lastReportedServerOperationId = ServerOperationId;
                            string exceptionMessage = messageDefinition.Message + Constants.DoubleBreakLine + messageDefinition.Detail + Environment.NewLine + messageDefinition.Description + Environment.NewLine + messageDefinition.ExtraInfo;
                            throw new RuntimeImplementation.FullStackException(new Exception(messageDefinition.Detail), exceptionMessage);
                        }
                    }
                }), "Sending Server message", CrashAPI.ExceptionType.Handled);
                // Telemetry failures are logged and never reach the caller.
                try
                {
                    const string SERVER_MESSAGE_EVENT_ID = "server.message";
                    var systemTelemetry = new TelemetryParameters();
                    systemTelemetry.Add(MessageConstants.SERVER_MESSAGE_ID_TELEMETRY_PARAM, messageDefinition.Id);
                    systemTelemetry.Add(MessageConstants.SERVER_MESSAGE_HEADER_TELEMETRY_PARAM, messageDefinition.Message);
                    systemTelemetry.Add(MessageConstants.SERVER_MESSAGE_DETAIL_TELEMETRY_PARAM, messageDefinition.Detail);
                    systemTelemetry.Add(MessageConstants.SERVER_MESSAGE_MODELFEATURE_TELEMETRY_PARAM, messageDefinition.ModelFeature);
                    systemTelemetry.Add(MessageConstants.SERVER_MESSAGE_DESCRIPTION_TELEMETRY_PARAM, messageDefinition.Description);
                    systemTelemetry.Add(MessageConstants.SERVER_MESSAGE_FOOTER_TELEMETRY_PARAM, messageDefinition.Footer);
                    systemTelemetry.Add(MessageConstants.SERVER_MESSAGE_EXTRAINFO_TELEMETRY_PARAM, messageDefinition.ExtraInfo);
                    systemTelemetry.Add(MessageConstants.SERVER_MESSAGE_HELPREF_TELEMETRY_PARAM, messageDefinition.HelpRef);
                    systemTelemetry.Add(MessageConstants.SERVER_MESSAGE_SUBMITABLE_TELEMETRY_PARAM, messageDefinition.Submitable);
                    systemTelemetry.Add(MessageConstants.SERVER_MESSAGE_BUTTONS_TELEMETRY_PARAM, messageDefinition.ButtonsString);
                    systemTelemetry.Add(MessageConstants.SERVER_MESSAGE_DEFAULT_BUTTON_TELEMETRY_PARAM, messageDefinition.DefaultButton);
                    systemTelemetry.Add(MessageConstants.SERVER_MESSAGE_CANCEL_BUTTON_TELEMETRY_PARAM, messageDefinition.CancelButton);
                    systemTelemetry.Add(MessageConstants.SERVER_MESSAGE_TOOLTIP_TELEMETRY_PARAM, message.ToolTip);
                    systemTelemetry.Add(MessageConstants.SERVER_MESSAGE_SUGGESTIONS_AVAILABLE_TELEMETRY_PARAM, message.HasSuggestions);
                    systemTelemetry.Add(MessageConstants.SERVER_MESSAGE_SUGGESTIONS_TOOLTIP_TELEMETRY_PARAM, message.SuggestionToolTip);
                    systemTelemetry.Add(MessageConstants.SERVER_MESSAGE_HELP_AVAILABLE_TELEMETRY_PARAM, message.HasHelp);
                    systemTelemetry.Add(MessageConstants.SERVER_MESSAGE_HELP_TOOLTIP_TELEMETRY_PARAM, message.HelpToolTip);
                    systemTelemetry.Add(MessageConstants.SERVER_OPERATION_ID, ServerOperationId);
                    systemTelemetry.Add(MessageConstants.SIMULTANEOUS_RUNNING_OPERATIONS_COUNT, RuntimeImplementation.AreAllPresentersFreeEdition());
                    systemTelemetry.Add(MessageConstants.SERVER_MESSAGE_RELEVANT, requiresSubmit && !(lastReportedServerOperationId == ServerOperationId));
                    SSTelemetry.SystemEvent.Change(SERVER_MESSAGE_EVENT_ID, null, null, null, systemTelemetry);
                }
                catch (Exception exception)
                {
                    TopLevelPresenter.GetGeneralLogger().LogException(exception);
                }
            }

            return message;
        }

        /// <summary>
        /// Stamps the row with the current local time and builds a multi-line tooltip from the
        /// detail text.
        /// </summary>
        private Message<MessageDefinition> CreateMessage(MessageDefinition messageDefinition)
        {
            return new Message<MessageDefinition>(messageDefinition.GetIcon(), messageDefinition.Message, messageDefinition.Detail, messageDefinition.Detail.ToMultiLineToolTipString(), false, false, messageDefinition, false, false, "", "")
            {
                DateTime = BridaNia.FrameworkExtensions.DateTimeUtils.GetDateTimeString(DateTime.Now)
            };
        }

        /// <summary>
        /// Replaces the footer notice and stores its click action. The progress indicator is reset
        /// to its default value, and the buttons are kept.
        /// </summary>
        private void ShowFooterMessage(Icon icon, string previousText, string clickableText, string followingText, Action callback)
        {
            DataGridFooterMessage message = new DataGridFooterMessage
            {
                iconUrl = icon.URL,
                previousText = previousText,
                clickableText = clickableText,
                followingText = followingText
            };

            footerClickableTextAction = callback;

            UpdateFooter(default(DataGridFooterProgressIndicator), message, footer.buttons);
        }

        /// <summary>
        /// Stores the action under the caption, overwriting any earlier entry, then appends a
        /// matching footer button.
        /// </summary>
        private void AddFooterButton(string caption, Icon icon, Action action)
        {
            footerButtons[caption] = new ButtonDefinition
            {
                Caption = caption,
                Action = action
            };

            RefreshFooterButtons(caption, null, null, null);
        }

        /// <summary>
        /// Same as AddFooterButton, for buttons that carry an option list.
        /// </summary>
        private void AddFooterButtonWithOptions(string caption, Icon icon, string optionsLabel, IEnumerable<Pair<string, object>> options, object selected, Action<object> optionChangeAction, Action<object> buttonClickAction)
        {
            optionFooterButtons[caption] = new OptionButtonDefinition
            {
                Id = caption,
                Label = optionsLabel,
                Options = options,
                SelectedOption = selected,
                OptionChanged = optionChangeAction,
                ButtonClicked = buttonClickAction
            };

            RefreshFooterButtons(caption, optionsLabel, options, selected);
        }

        /// <summary>
        /// Copies the current footer buttons and appends a new enabled, visible one whose id and
        /// label are the caption. Distinct then drops entries that compare equal.
        /// </summary>
        private void RefreshFooterButtons(string caption, string optionsLabel, IEnumerable<Pair<string, object>> options, object selectedOptionKey)
        {
            DataGridFooterButton[] buttons = footer.buttons;
            List<DataGridFooterButton> list = new List<DataGridFooterButton>();
            if (!buttons.IsNullOrEmpty())
            {
                list.AddRange(buttons);
            }

            DataGridFooterButton button = new DataGridFooterButton
            {
                id = caption,
                label = caption,
                isEnabled = true,
                isVisible = true
            };

            if (!options.IsNullOrEmpty())
            {
                button.options = new DatagridFooterButtonOptions
                {
                    label = optionsLabel,
                    list = options.Select(pair => pair.First).ToArray(),
                    selectedOption = options.First(pair => pair.Second.Equals(selectedOptionKey)).First
                };
            }

            list.Add(button);

            list = list.Distinct().ToList();
            UpdateFooter(footer.progress, footer.message, list.ToArray());
        }

        /// <summary>
        /// Show progress on the footer.
        /// </summary>
        /// <param name="isOperationComplete">Flag that informs if this is the last part of the progress bar, i.e., operation complete</param>
        private void UpdateProgress(int percentage, bool? showPane, bool isOperationComplete = false)
        {
            DataGridFooterProgressIndicator currentProgress = footer.progress;

            DataGridFooterProgressIndicator progress = new DataGridFooterProgressIndicator
            {
                percentage = percentage,
                isVisible = showPane.HasValue ? showPane.Value : currentProgress.isVisible,
                isCompleted = isOperationComplete
            };

            UpdateFooter(progress, footer.message, footer.buttons);
        }

        /// <summary>
        /// Hides the bar but keeps its percentage and completion, so a later update with showPane
        /// null stays hidden.
        /// </summary>
        private void HideProgress()
        {
            DataGridFooterProgressIndicator currentProgress = footer.progress;

            DataGridFooterProgressIndicator progress = new DataGridFooterProgressIndicator
            {
                isVisible = false,
                percentage = currentProgress.percentage,
                isCompleted = currentProgress.isCompleted
            };

            UpdateFooter(progress, footer.message, footer.buttons);
        }

        /// <summary>
        /// Every footer change goes through here, so the view always redraws a complete footer.
        /// </summary>
        private void UpdateFooter(DataGridFooterProgressIndicator progress, DataGridFooterMessage message, DataGridFooterButton[] buttons)
        {
            footer = new DataGridFooter
            {
                progress = progress,
                message = message,
                buttons = buttons
            };

            RefreshFooter();
        }

        /// <summary>
        /// Debounces delayed refreshes. Each message snapshots the counter, and after 200 ms it
        /// refreshes only if no other message arrived since. For example, with three messages 50 ms
        /// apart, only the third one's continuation redraws.
        /// </summary>
        private void ScheduleRowsRefresh()
        {
            int count;
            lock (messagesLock)
            {
                count = pendingMessagesCount;
            }

            Task.Delay(200).ContinueWith(delegate
            {
                if (count == pendingMessagesCount)
                {
                    RefreshRows();
                }
            });
        }

        protected override DataGridFooter OnGetFooter()
        {
            return footer;
        }

        /// <summary>
        /// Plain buttons are checked first. For an option button, the clicked option's label is
        /// mapped back to its value before the callback, and First throws if no label matches.
        /// </summary>
        protected override void OnFooterButtonClicked(string buttonId, string option)
        {
            if (footerButtons.TryGetValue(buttonId, out var button) && button != null)
            {
                button.Action?.Invoke();
                return;
            }

            optionFooterButtons.TryGetValue(buttonId, out var optionButton);
            if (optionButton != null)
            {
                var first = optionButton.Options.First(pair => pair.First == option);
                optionButton.ButtonClicked(first.Second);
            }
        }

        /// <summary>
        /// Runs the option callback, then rebuilds that footer button at the same position with the
        /// new selection. The progress indicator is reset to its default value.
        /// </summary>
        protected override void OnFooterButtonSelectedOptionChanged(string buttonId, string option)
        {
            if (optionFooterButtons.TryGetValue(buttonId, out var optionButton) && optionButton != null)
            {
                var first = optionButton.Options.First(pair => pair.First == option);
                optionButton.OptionChanged(first.Second);
                List<DataGridFooterButton> list = footer.buttons.ToList();
                DataGridFooterButton item = list.First(button => button.id == buttonId);
                int index = list.IndexOf(item);
                list.Remove(item);
                DataGridFooterButton updatedDataGridFooterButton = new DataGridFooterButton
                {
                    id = item.id,
                    label = item.label,
                    isEnabled = item.isEnabled,
                    isVisible = item.isVisible,
                    options = new DatagridFooterButtonOptions
                    {
                        label = item.options.label,
                        list = item.options.list,
                        selectedOption = option
                    }
                };

                list.Insert(index, updatedDataGridFooterButton);

                UpdateFooter(default(DataGridFooterProgressIndicator), footer.message, list.ToArray());
            }
        }

        /// <summary>
        /// Runs the action of the notice shown last, if any.
        /// </summary>
        protected override void OnFooterClickableTextClicked()
        {
            footerClickableTextAction?.Invoke();
        }

        /// <summary>
        /// Items specific to certain message ids: Show Errors or Show Warnings, which highlight in
        /// the verify pane, or the items registered for a test case.
        /// </summary>
        private IEnumerable<InteractionItem> GetMessageInteractionItems(MessageDefinition message)
        {
            if (message.Id.IsOneOf(PresenterMessageId.FileSave_Errors_1CP, PresenterMessageId.FileSave_Errors_Run))
            {
                return new InteractionItem(InteractionType.ServerMessages, LNGMessageVerifyServer.Show_Errors) { Text = LNGMessageVerifyServer.Show_Errors, ShortcutKey = BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.CommandOrControl_Enter, Action = HighlightFirstError }.ToEnumerable();
            }

            if (message.Id.IsOneOf(PresenterMessageId.TestPassed))
            {
                // The test case name is the text between the first and last single quote of the
                // detail. For example, "Behavior 'Login ok' passed" gives "Login ok". Detail
                // without a quote makes Substring throw.
                string behaviorName = message.Detail.Substring(message.Detail.IndexOf('\'') + 1);
                string testCaseName = behaviorName.Substring(0, behaviorName.LastIndexOf('\''));

                return CollectionsExtensions.GetValueOrDefault(testCaseInteractionItems, testCaseName) ?? Enumerable.Empty<InteractionItem>();
            }

            if (message.Id.IsOneOf(PresenterMessageId.TestFailed))
            {
                // Same extraction as for passed tests, but it reads the message text instead of
                // the detail.
                string behaviorNameFirstPart = message.Message.Substring(message.Message.IndexOf('\'') + 1);
                string testCaseName = behaviorNameFirstPart.Substring(0, behaviorNameFirstPart.LastIndexOf('\''));

                return CollectionsExtensions.GetValueOrDefault(testCaseInteractionItems, testCaseName) ?? Enumerable.Empty<InteractionItem>();
            }

            if (message.Id.IsOneOf(PresenterMessageId.OneCP_ImportantWarnings))
            {
                return new InteractionItem(InteractionType.ServerMessages, LNGMessageVerifyServer.Show_Errors) { Text = LNGMessageVerifyServer.Show_Warnings, ShortcutKey = BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.CommandOrControl_Enter, Action = HighlightFirstWarning }.ToEnumerable();
            }


            return Enumerable.Empty<InteractionItem>();
        }

        /// <summary>
        /// Consumer messages are the two outdated-consumer ids and the upgrade-affected ones. Their
        /// ExtraInfo must hold "name;objectKey".
        /// </summary>
        private bool IsConsumerMessage(string messageDefinitionId)
        {
            return messageDefinitionId.IsOneOf(PresenterMessageId.OutDated_And_Possibly_Broken_Consumer, PresenterMessageId.OutDated_And_No_Consumers_MsgTitle) || IsUpgradeAffectedMessage(messageDefinitionId);
        }

        private bool IsUpgradeAffectedMessage(string messageDefinitionId)
        {
            return messageDefinitionId == "59928" || messageDefinitionId.IsOneOf(PresenterMessageId.ModuleCurentlyEditedAffectedByUpgrade);
        }

        /// <summary>
        /// Selecting the server messages pane in the bottom pane tells the view it has become
        /// active.
        /// </summary>
        public void OnBottomPaneSelectedPaneChanged(ServiceStudio.View.BottomPaneType selectedBottomPaneType)
        {
            if (selectedBottomPaneType == BottomPaneType.ServerMessagesPane)
            {
                this.NotifyViewActivated();
            }
        }

        /// <summary>
        /// Delegates to the verify messages pane, which owns the error list.
        /// </summary>
        private void HighlightFirstError()
        {
            bottomPanePresenter.VerifyMessagesPanePresenter.TryToHighlightFirstError();
        }

        private void HighlightFirstWarning()
        {
            bottomPanePresenter.VerifyMessagesPanePresenter.TryToHighlightFirstWarning();
        }

        /// <summary>
        /// Action of a plain footer button, looked up by caption when the button is clicked.
        /// </summary>
        private class ButtonDefinition
        {
            public string Caption { get; set; }

            public Action Action { get; set; }
        }

        /// <summary>
        /// Option list and callbacks of a footer button with options. Options pairs a visible label
        /// with the value passed to the callbacks.
        /// </summary>
        private class OptionButtonDefinition
        {
            public string Id { get; set; }

            public string Label { get; set; }

            public IEnumerable<Pair<string, object>> Options { get; set; }

            public object SelectedOption { get; set; }

            public Action<object> OptionChanged { get; set; }

            public Action<object> ButtonClicked { get; set; }
        }
    }
}
