/*
 * Keeps the bottom-pane grid of verification messages for every opened module in step with the
 * model, and pushes a one-line status (icon, summary, tooltip) to the parent bottom pane.
 * InnerRefreshView drives it all: it compares each module's ViewGeneration with the generation
 * last rendered, reuses cached rows for unchanged modules, rebuilds changed ones through
 * UpdateMessagesForESpace, and drops the rows of closed modules. It then reorders the grid to
 * match orderedMessages and restores the selection. Per-module state lives in several dictionaries
 * keyed by the module InstanceId, and these must stay consistent with each other. Rows are created
 * through CreateMessageWithoutFileLog, which adds them to the grid at once; their position is set
 * later by the reorder step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ServiceStudio.Commands.VerifyMessages.SimilarVerifyMessages;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Commands;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Properties;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Grid presenter whose row objects are Message wrappers around VerifyMessage. For each module
    /// the rows come in this order: its message rows, then an optional hidden-warnings row, then a
    /// summary row.
    /// </summary>
    public class VerifyMessagesPanePresenter : AbstractDataGridEditorPresenter<Message<VerifyMessage>>, IVerifyMessagesPanePresenter
    {
        private const String HEADER_ID = @$"Header";
        private const String DETAIL_ID = @$"Detail";
        private const string HELP_COLUMN_ID = @$"help";
        private const string SUGGESTION_COLUMN_ID = @$"suggestion";
        private const String TRUE_CHANGE_TAG = @$"True Change";
        private const string VALID_MESSAGE_FORMAT = "The {0} is valid";
        private const string TRUE_CHANGE_TOOLTIP = "TrueChange";
        private const string ONE_ERROR_MESSAGE = "1 error was found in this {0}";
        private const string X_ERRORS_MESSAGE = "{0} errors were found in this {1}";
        private const string ONE_ERROR_TOOLTIP = "1 Error";
        private const string X_ERRORS_TOOLTIP = "{0} Errors";
        private const string ONE_ERROR_ONE_WARNING_MESSAGE = "1 error and 1 warning were found in this {0}";
        private const string X_ERRORS_ONE_WARNING_MESSAGE = "{0} errors and 1 warning was found in this {1}";
        private const string ONE_ERROR_X_WARNINGS_MESSAGE = "1 error and {0} warnings were found in this {1}";
        private const string X_ERRORS_X_WARNINGS_MESSAGE = "{0} errors and {1} warnings were found in this {2}";
        private const string ONE_ERROR_ONE_WARNING_TOOLTIP = "1 Error, 1 Warning";
        private const string X_ERRORS_ONE_WARNING_TOOLTIP = "{0} Errors, 1 Warning";
        private const string ONE_ERROR_X_WARNINGS_TOOLTIP = "1 Error, {0} Warnings";
        private const string X_ERRORS_X_WARNINGS_TOOLTIP = "{0} Errors, {1} Warnings";
        private const string ONE_WARNING_MESSAGE = "1 warning was found in this {0}";
        private const string X_WARNINGS_MESSAGE = "{0} warnings were found in this {1}";
        private const string ONE_WARNING_TOOLTIP = "1 Warning";
        private const string X_WARNINGS_TOOLTIP = "{0} Warnings";
        private const string SUGGESTIONS_TOOLTIP_FORMAT = "Suggestions that fix this {0}";
        private const string HELP_TOOLTIP_FORMAT = "Help fixing this {0}";
        private const string HIGHLIGHT_FIRST_WARNING = "Highlight first warning message";
        private const string HIGHLIGHT_FIRST_ERROR = "Highlight first error message";

        /// <summary>
        /// Orders messages by severity. GetMessagesFromESpace sorts with it in descending order, so
        /// errors come first, then information, then warnings.
        /// </summary>
        private static readonly IComparer<VerifyMessage> comparer = new VerifyMessageComparer();

        private readonly IBottomPanePresenter bottomPaneControllerPresenter;
        private string currentHostName;
        private Icon icon;
        private string summary;
        private string tooltip;
        /// <summary>
        /// For each module, maps each VerifyMessage to the grid row built for it. Lookups use
        /// VerifyMessage equality, so an equal message found on a later verification reuses its row
        /// instead of creating a new one.
        /// </summary>
        private readonly Dictionary<Guid, Dictionary<VerifyMessage, Message<VerifyMessage>>> verifyMessagesIdsByESpaceId = new Dictionary<Guid, Dictionary<VerifyMessage, Message<VerifyMessage>>>();
        /// <summary>
        /// For each module, holds the summary row together with the error count and the
        /// visible-warning count it was built from. The row is rebuilt only when either count
        /// changes.
        /// </summary>
        private readonly Dictionary<Guid, Triplet<Message<VerifyMessage>, int, int>> summaryMessagesByESpaceId = new Dictionary<Guid, Triplet<Message<VerifyMessage>, int, int>>();
        /// <summary>
        /// For each module, holds the hidden-warnings row and the hidden count it was built for.
        /// The row is null when VerifyUtils gives no message for that count, but the count is still
        /// stored so an unchanged count does not create a row again.
        /// </summary>
        private readonly Dictionary<Guid, Pair<Message<VerifyMessage>, int>> hiddenWarningsMessageByESpaceId = new Dictionary<Guid, Pair<Message<VerifyMessage>, int>>();
        /// <summary>
        /// Per-module toggle for showing hidden warnings as dimmed rows; a missing entry means
        /// false.
        /// </summary>
        private readonly Dictionary<Guid, bool> showHiddenWarningsByESpaceId = new Dictionary<Guid, bool>();
        /// <summary>
        /// ViewGeneration last rendered for each module, where -1 stands for never. Whenever an
        /// entry matches the module's current generation, all three per-module dictionaries above
        /// hold an entry for that module, so InnerRefreshView can index them directly.
        /// </summary>
        private readonly Dictionary<Guid, long> lastVerifyViewGenerationByESpaceId = new Dictionary<Guid, long>();
        /// <summary>
        /// The target row order for the grid, rebuilt on each refresh that gets past the early
        /// returns. It holds only Message&lt;VerifyMessage&gt; instances, which is what the
        /// Messages cast relies on.
        /// </summary>
        private readonly List<Message> orderedMessages = new List<Message>();
        /// <summary>
        /// Cleared at the end of the first successful module pass. New messages found during that
        /// pass are therefore not reported as new-error telemetry.
        /// </summary>
        private bool isInitialRender = true;

        public VerifyMessagesPanePresenter(String id, IBottomPanePresenter parentPresenter, IDataGridView view)
            : base(id, parentPresenter as AbstractPresenter, MergeContext.None, view)
        {
            // The parent is kept under its pane interface for status, selection and visibility
            // calls. It is also passed to the base class as the presenter parent. Dispose removes
            // the event subscription made here.
            bottomPaneControllerPresenter = parentPresenter;
            parentPresenter.SelectedPaneChanged += OnBottomPaneSelectedPaneChanged;
            SetupView();
        }

        /// <summary>
        /// Set by callers before a hide or show action. UpdateMessagesForESpace uses it to decide
        /// which row to select after the rebuild, and then clears it.
        /// </summary>
        public VerifyMessage MessageBeingHiddenOrDisplayed { get; set; }

        public IEnumerable<InteractionItem> GetInteractionItems(Message message)
        {
            // Rows whose message was not confirmed by the latest verification (InUse false) get no
            // actions. This also keeps the suggestion icon off them in GetCellExtraInfo.
            return message.InUse ? ((IPresenter)this).ApplicableInteractions(((Message<VerifyMessage>)message).ExtraInfo, InteractionType.ContextMenu).InOrder() : Enumerable.Empty<InteractionItem>();
        }

        public void UpdatePaneStatus()
        {
            // Only the first summary entry found is used. With several modules open, the pane
            // status reflects a single module's counts.
            var summaryMessageTriplet = summaryMessagesByESpaceId.Values.FirstOrDefault();
            var abstractObjectKind = AbstractObjectKind<ESpace.Kind>.Instance.DisplayName;

            Icon newIcon;
            string newSummary, newTooltip;

            // A missing summary and a zero/zero summary both produce the valid state with the
            // TrueChange tooltip.
            if (summaryMessageTriplet == null)
            {
                newIcon = MessageType.Message.GetIcon();
                newSummary = string.Format(Resources.VerifyMessage_TheXisValid, abstractObjectKind);
                newTooltip = Resources.VerifyMessage_TrueChange;

            }
            else if (summaryMessageTriplet.Second == 0 && summaryMessageTriplet.Third == 0)
            {
                newIcon = MessageType.Message.GetIcon();
                newSummary = String.Format(Resources.VerifyMessage_TheXisValid, abstractObjectKind);
                newTooltip = Resources.VerifyMessage_TrueChange;
            }
            else if (summaryMessageTriplet.Second != 0)
            {
                if (summaryMessageTriplet.Third == 0)
                {
                    newIcon = MessageType.Error.GetIcon();
                    newSummary = summaryMessageTriplet.Second == 1 ?
                        String.Format(Resources.VerifyMessage_1Error, abstractObjectKind)
                        : String.Format(Resources.VerifyMessage_XErrors, summaryMessageTriplet.Second, abstractObjectKind);
                    newTooltip = summaryMessageTriplet.Second == 1 ? Resources.ToolTipMessage_1Error : String.Format(
                        Resources.ToolTipMessage_XErrors, summaryMessageTriplet.Second);
                }
                else if (summaryMessageTriplet.Second == 1)
                {
                    newIcon = MessageType.Error.GetIcon();
                    newSummary = summaryMessageTriplet.Third == 1 ?
                        String.Format(Resources.VerifyMessage_1Erroranda1Warning, abstractObjectKind)
                        : String.Format(Resources.VerifyMessage_1Erroranda_Warnings, summaryMessageTriplet.Third, abstractObjectKind);
                    newTooltip = summaryMessageTriplet.Third == 1 ? Resources.ToolTipMessage_1Errora1Warning : string.Format(Resources.ToolTipMessage_1ErroraXWarnings, summaryMessageTriplet.Third);
                }
                else
                {
                    newIcon = MessageType.Error.GetIcon();
                    newSummary = summaryMessageTriplet.Third == 1 ?
                        String.Format(Resources.VerifyMessage_XErrorsanda1Warning, summaryMessageTriplet.Second, abstractObjectKind)
                        : String.Format(Resources.String_VerifyXErrorsandXWarning, summaryMessageTriplet.Second, summaryMessageTriplet.Third, abstractObjectKind);
                    newTooltip = summaryMessageTriplet.Third == 1 ? String.Format(Resources.ToolTipMessage_XErrorsa1Warning, summaryMessageTriplet.Second) : string.Format(Resources.ToolTipMessage_XErrorsXWarnings, summaryMessageTriplet.Second, summaryMessageTriplet.Third);
                }
            }
            else
            {
                newIcon = MessageType.Warning.GetIcon();
                newSummary = summaryMessageTriplet.Third == 1 ?
                        String.Format(Resources.VerifyMessage_1Warning, abstractObjectKind)
                        : String.Format(Resources.String_VerifyXWarnings, summaryMessageTriplet.Third, abstractObjectKind);
                newTooltip = summaryMessageTriplet.Third == 1 ? Resources.ToolTipMessage_1Warning : string.Format(Resources.ToolTipMessage_XWarnings, summaryMessageTriplet.Third);
            }
            // The analytics event fires whenever the icon kind changes, including the first call,
            // when icon has no value yet.
            if (newIcon != icon)
            {
                AnalyticsUtils.PublishPortalEvent(Constants.TAG_VERIFY);
            }

            // Skips pushing to the parent pane when nothing changed. This avoids redundant status
            // updates on every refresh.
            if (newIcon == icon && newSummary == summary && newTooltip == tooltip)
            {
                return;
            }
            icon = newIcon;
            summary = newSummary;
            tooltip = newTooltip;
            bottomPaneControllerPresenter.SetPaneStatus(View, icon, summary, tooltip);
        }

        public void ToggleShowHiddenWarnings(Guid eSpaceInstanceId)
        {
            // Flips the stored toggle and forgets the module's rendered generation. The next
            // InnerRefreshView then sees the module as stale and runs UpdateMessagesForESpace
            // again, which adds or removes the hidden warning rows.
            var showHiddenWarnings = ShowHiddenWarnings(eSpaceInstanceId);
            showHiddenWarningsByESpaceId[eSpaceInstanceId] = !showHiddenWarnings;
            lastVerifyViewGenerationByESpaceId.Remove(eSpaceInstanceId);
        }

        public void TryToHighlightFirstError()
        {
            // Takes the first error in row order. Summary and hidden-warnings rows are passed over
            // because their ExtraInfo is null or not an error.
            var message = Messages.FirstOrDefault(message => message.ExtraInfo != null && message.ExtraInfo.Type == MessageType.Error);
            TryToHighlightMessage(message);
        }

        public bool ShowHiddenWarnings(Guid eSpaceInstanceId)
        {
            return showHiddenWarningsByESpaceId.GetValueOrDefault(eSpaceInstanceId, false);
        }

        public void TryToHighlightMessage(Message<VerifyMessage> messageToHighlight)
        {
            // The pane is brought to front even when there is no message to highlight.
            if (bottomPaneControllerPresenter.SelectedPane != this)
            {
                bottomPaneControllerPresenter.SelectPane(View);
            }
            if (messageToHighlight == null)
            {
                return;
            }
            SelectMessage(messageToHighlight);
            var messageObject = messageToHighlight.ExtraInfo;
            // The bottom pane is opened only for errors. Warnings are selected but leave a closed
            // pane closed.
            if (messageObject == null || messageObject.Type != MessageType.Error)
            {
                return;
            }

            if (!bottomPaneControllerPresenter.IsOpen)
            {
                bottomPaneControllerPresenter.TogglePaneVisibility();
            }
        }

        public IEnumerable<Message<VerifyMessage>> Messages => orderedMessages.Cast<Message<VerifyMessage>>();

        public void HighlightLastMessage()
        {
            if (bottomPaneControllerPresenter.SelectedPane != this)
            {
                bottomPaneControllerPresenter.SelectPane(View);
            }
            // The last row selected is usually a summary row. The pane is then opened only if an
            // error row exists anywhere in the grid.
            SelectMessage(Messages.LastOrDefault());
            var firstError = Messages.FirstOrDefault(message => message.ExtraInfo != null && message.ExtraInfo.Type == MessageType.Error);
            if (firstError == null)
            {
                return;
            }

            if (!bottomPaneControllerPresenter.IsOpen)
            {
                bottomPaneControllerPresenter.TogglePaneVisibility();
            }
        }

        public void TryToHighlightFirstWarning()
        {
            var message = Messages.FirstOrDefault(message => message.ExtraInfo != null && message.ExtraInfo.Type == MessageType.Warning);
            TryToHighlightMessage(message);
        }

        public override int HelpId
        {
            get
            {
                var selectedItem = SelectedItem;
                Message<VerifyMessage> message = selectedItem != null ? selectedItem.Object : null;
                // Uses the help reference of the selected message's definition. A null value (no
                // selection or no ExtraInfo) or 0 falls back to the base help id.
                var helpRef = message?.ExtraInfo?.MessageDefinition.HelpRef;
                return helpRef is null or 0 ? base.HelpId : helpRef.Value;
            }
        }

        /// <summary>
        /// Commands act on the VerifyMessage of the first selected row; summary rows give a null
        /// target.
        /// </summary>
        public override ICommandTarget CommandTarget => SelectedItem?.Object.ExtraInfo;

        public override InteractionType ContextMenuInteractionType => InteractionType.VerifyMessageContextMenu;

        public override InteractionType ShortcutKeysInteractionType => InteractionType.VerifyMessageContextMenu;

        public override IEnumerable<InteractionItem> GetSpecialInteractionItems(InteractionType interactionType)
        {
            // Only rows that are visible in the grid count. A visible error is preferred, and the
            // first visible warning is used only when no visible error exists.
            var messageWithSuggestion = Messages.FirstOrDefault(message => message.IsVisible && message.ExtraInfo != null && message.ExtraInfo.Type == MessageType.Error);

            Message<VerifyMessage> messageWarning = null;
            var areErrorsHidden = false;
            if (messageWithSuggestion is null)
            {
                messageWarning = Messages.FirstOrDefault(message => message.IsVisible && message.ExtraInfo != null && message.ExtraInfo.Type == MessageType.Warning);
                areErrorsHidden = true;
            }

            // Produces a single bold button whose label says whether it will show an error or a
            // warning. With neither available, the base items are used.
            if (messageWithSuggestion != null || messageWarning != null)
            {
                return new InteractionItem(
                    InteractionType.VerifyMessageContextMenu,
                    Resources.TreeCommandCategory_UpdateChildReferences)
                {
                    IsEnabled = true, IsBold = true, 
                    Text = areErrorsHidden ? 
                        Resources.VerifyMessagesPanePresenter_Button_Show_Warning:
                        Resources.VerifyMessagesPanePresenter_Button_Show_Error,

                    Action = () =>
                    {
                        // Selects and, for errors, reveals the chosen row, then runs the
                        // go-to-error shortcut so the editor navigates to the element that owns
                        // the message.
                        TryToHighlightMessage(messageWithSuggestion ?? messageWarning);
                        InnerOnKeyPressed(ShortcutKey.ViewGoToError, false);
                    }
                }.ToEnumerable();
            }

            return base.GetSpecialInteractionItems(interactionType);
        }

        public override string HelpUrl
        {
            get
            {
                var selectedItem = SelectedItem;
                var messageObject = selectedItem != null ? selectedItem.Object.ExtraInfo : null;
                // Only custom verify messages carry their own help URL; every other selection uses
                // the base URL.
                var customVerifyMessage = messageObject as CustomVerifyMessage;
                if (customVerifyMessage == null)
                {
                    return base.HelpUrl;
                }
                return customVerifyMessage.HelpUrl;
            }
        }

        public override void Dispose()
        {
            // Unsubscribes from the parent pane before the base teardown, undoing the subscription
            // made in the constructor.
            bottomPaneControllerPresenter.SelectedPaneChanged -= OnBottomPaneSelectedPaneChanged;
            UnsubscribeViewEventHandlers();
            base.Dispose();
        }

        public void SelectMessage(Message<VerifyMessage> message)
        {
            if (message == null)
            {
                return;
            }
            // Looks up the grid item that wraps this row object, and replaces the current
            // selection with it.
            var messagesItem = GetRootItem(message);

            ChangeSelection(new List<DataGridItem<Message<VerifyMessage>>> { messagesItem });
        }

        private void SelectItem(DataGridItem<Message<VerifyMessage>> item)
        {
            if (item == null)
            {
                return;
            }
            ChangeSelection(new List<DataGridItem<Message<VerifyMessage>>> { item });
        }


        protected override bool ShowGridHeader => false;

        protected override bool IsColumnsResizeEnabled => false;

        protected override DataGridCellExtraInfo GetCellExtraInfo(DataGridItem<Message<VerifyMessage>> row, DataGridColumn column)
        {
            // Icons are supplied only for the help column, and only for rows flagged as having
            // suggestions when they were created, which covers warnings and errors.
            if (column.Id != Constants.ESPACE_VERIFY_GRID_COLUMN_HELP)
            {
                return default;
            }

            var hasSuggestions = row.Object.HasSuggestions;
            if (!hasSuggestions)
            {
                return default;
            }
            var hasHelp = row.Object.HasHelp;
            var icons = new List<DataGridIcon>();

            // The lamp icon appears only when the message currently has applicable context-menu
            // actions. Its id routes clicks to ShowSuggestionListCommand in OnCellIconClicked.
            if (GetInteractionItems(row.Object).Any())
            {
                icons.Add(
                    new DataGridIcon()
                    {
                        id = SUGGESTION_COLUMN_ID,
                        tooltip = row.Object.SuggestionToolTip,
                        source = "fix_lamp",
                        supportsHighContrast = true,
                        telemetry = new DataGridTelemetry
                        {
                            type = Constants.TELEMETRY_VERIFY_GRID_ICON,
                            label = row.Object.ExtraInfo.MessageId.ToString()
                        }
                    });
            }

            // The help icon id routes clicks to ShowHelp. Both icons report the message id as
            // their telemetry label.
            if (hasHelp)
            {
                icons.Add(
                    new DataGridIcon()
                    {
                        id = HELP_COLUMN_ID,
                        tooltip = row.Object.HelpToolTip,
                        source = "help",
                        supportsHighContrast = true,
                        telemetry = new DataGridTelemetry
                        {
                            type = Constants.TELEMETRY_VERIFY_GRID_ICON,
                            label = row.Object.ExtraInfo.MessageId.ToString()
                        }
                    });
            }

            return new DataGridCellExtraInfo { icons = icons.ToArray() };
        }

        protected override void InnerRefreshView()
        {
            // The status-bar text about recent automatic fixes is updated on every refresh, even
            // when the grid itself is left unchanged.
            UpdateHealedObjectsStatusMessage();

            String newHostName = Aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo.HostName;
            // A different server host makes every module stale by clearing all rendered
            // generations, which forces a full re-verification.
            if (newHostName != currentHostName)
            {
                lastVerifyViewGenerationByESpaceId.Clear();
            }

            // Returns early only when every opened module's generation is already rendered and no
            // rendered entry remains for a module that is no longer open.
            if (Aggregator.OpenedESpaces.All(e => lastVerifyViewGenerationByESpaceId.GetValueOrDefault(e.InstanceId, -1) == e.ViewGeneration) &&
                lastVerifyViewGenerationByESpaceId.Keys.All(id => Aggregator.OpenedESpaces.Any(espace => espace.InstanceId == id)))
            {
                return;
            }

            currentHostName = newHostName;

            // The selected item and its index are captured before the grid changes.
            // SelectPreviousMessageInNewGeneration uses them to pick a neighbouring row if this
            // one disappears.
            var messageSelected = SelectedItem;
            var wasPreviouslySelectedItemInView = SortedItems.IndexOf(messageSelected);

            orderedMessages.Clear();
            // Starts from every cached module id; ids still left after the loop over opened
            // modules belong to closed modules.
            var missingESpaceIDs = new List<Guid>(verifyMessagesIdsByESpaceId.Keys);
            var messagesWereUpdated = false;
            foreach (var eSpace in Aggregator.OpenedESpaces)
            {
                missingESpaceIDs.Remove(eSpace.InstanceId);
                var espaceVerificationIsUpdated = lastVerifyViewGenerationByESpaceId.GetValueOrDefault(eSpace.InstanceId, -1) == eSpace.ViewGeneration;

                // For an unchanged module the cached rows are appended in the standard order
                // (messages, hidden-warnings row, summary), so the reorder step keeps them in
                // place.
                if (espaceVerificationIsUpdated)
                {
                    foreach (var message in verifyMessagesIdsByESpaceId[eSpace.InstanceId].Values)
                    {
                        orderedMessages.Add(message);
                    }

                    var hiddenWarningsMessage = hiddenWarningsMessageByESpaceId[eSpace.InstanceId];
                    if (hiddenWarningsMessage.First != null)
                    {
                        orderedMessages.Add(hiddenWarningsMessage.First);
                    }
                    var summaryMessageTriplet = summaryMessagesByESpaceId[eSpace.InstanceId];
                    orderedMessages.Add(summaryMessageTriplet.First);
                    continue;
                }
                // The generation is recorded before the rebuild. If the rebuild fails, its cleanup
                // callback removes this entry again so the module is retried on the next refresh.
                lastVerifyViewGenerationByESpaceId[eSpace.InstanceId] = eSpace.ViewGeneration;
                messagesWereUpdated = true;
                UpdateMessagesForESpace(eSpace);
            }

            // For each closed module, removes its message rows, hidden-warnings row and summary
            // row from the grid, then forgets all of its cached state.
            foreach (var instanceId in missingESpaceIDs)
            {
                foreach (var messageVerify in verifyMessagesIdsByESpaceId[instanceId].Values)
                {
                    var messagesItem = GetRootItem(messageVerify);
                    RemoveRootItem(messagesItem);
                }
                DebugExtensions.AndCheckResult(verifyMessagesIdsByESpaceId.Remove(instanceId));

                var messageHidden = hiddenWarningsMessageByESpaceId[instanceId].First;
                if (messageHidden != null)
                {
                    var messagesItem = GetRootItem(messageHidden);
                    RemoveRootItem(messagesItem);
                }
                DebugExtensions.AndCheckResult(hiddenWarningsMessageByESpaceId.Remove(instanceId));

                var messageTriplet = summaryMessagesByESpaceId[instanceId].First;
                var messagesTripletItem = GetRootItem(messageTriplet);
                RemoveRootItem(messagesTripletItem);
                DebugExtensions.AndCheckResult(summaryMessagesByESpaceId.Remove(instanceId));
                lastVerifyViewGenerationByESpaceId.Remove(instanceId);

            }
            // When no module was re-verified and none was closed, the grid order and pane status
            // are left as they were.
            if (!messagesWereUpdated && missingESpaceIDs.Count == 0)
            {
                return;
            }
            UpdatePaneStatus();

            // Rearranges a copy of the current items so their order matches orderedMessages,
            // moving existing items rather than recreating them. The copy is then assigned back as
            // a whole.
            var sortedItems = new ObservableCollection<DataGridItem<Message<VerifyMessage>>>(SortedItems);
            sortedItems.SetOrderTo(orderedMessages, (sortedItem, message) => Equals(sortedItem.Object, message), (oldIndex, newIndex) =>
            {
                sortedItems.Move(oldIndex, newIndex);
            });
            SortedItems = sortedItems;
            SelectPreviousMessageInNewGeneration(messageSelected, wasPreviouslySelectedItemInView);
            RefreshRows();
        }

        private void SelectPreviousMessageInNewGeneration(DataGridItem<Message<VerifyMessage>> messageSelected, Int32 wasPreviouslySelectedItemInView)
        {
            if (messageSelected == null)
            {
                return;
            }
            // Nothing is done when a selection still exists or the old item survived the refresh.
            if (SelectedItem != null || SortedItems.Contains(messageSelected))
            {
                return;
            }
            // Picks the row now at the old index, which is the row that followed the removed one.
            // For example, if index 4 of 6 is removed, the new row 4 is selected; if only 3 rows
            // remain, the last row is selected. An old index of -1 also falls back to the last
            // row.
            var itemToSelect = SortedItems.ElementAtOrDefault(wasPreviouslySelectedItemInView) ?? SortedItems.LastOrDefault();
            if (itemToSelect == null)
            {
                return;
            }

            SelectItem(itemToSelect);
        }

        protected override DataGridTelemetry GetTelemetryData()
        {
            return new DataGridTelemetry { label = Constants.TELEMETRY_VERIFY_MESSAGES_TABLE, area = Constants.TELEMETRY_VERIFY_MESSAGES_TABLE, useCellValueAsLabel = true };
        }
        
        protected override bool IsSummary(DataGridItem<Message<VerifyMessage>> row)
        {
            // Bold rows are treated as summary rows by the base grid.
            return row.Object.IsBold;
        }

        /// <summary>
        /// Rows without a VerifyMessage, such as summary rows, are never marked as hidden.
        /// </summary>
        protected override bool IsMarkedAsHidden(DataGridItem<Message<VerifyMessage>> row) => row.Object.ExtraInfo?.IsHidden ?? false;

        protected override Icon GetCellIcon(DataGridItem<Message<VerifyMessage>> row, DataGridColumn column)
        {
            return column.Id == Constants.ESPACE_VERIFY_GRID_COLUMN_IMAGE ? row.Object.Icon : Icon.Empty;
        }

        protected override object GetCellObject(DataGridItem<Message<VerifyMessage>> row, DataGridColumn column)
        {
            return column.Id == Constants.ESPACE_VERIFY_GRID_COLUMN_HELP ? row.Object : null;
        }

        protected override void OnItemDoubleClick(DataGridItem<Message<VerifyMessage>> item, string columnId)
        {
            // Double-clicking any cell behaves like the go-to-error shortcut on the selected
            // message.
            OnKeyPressed(ShortcutKey.ViewGoToError);
        }

        protected override string GetTooltip(DataGridItem<Message<VerifyMessage>> row, DataGridColumn column)
        {
            // Only the message column shows a tooltip; every other column returns an empty string.
            if (column.Id != Constants.ESPACE_VERIFY_GRID_COLUMN_MESSAGE)
            {
                return string.Empty;
            }
            return row.Object.ToolTip;
        }

        private DataGridItem<Message<VerifyMessage>> SelectedItem => SelectedItems.FirstOrDefault();

        private void UpdateHealedObjectsStatusMessage()
        {
            // IntelliWarp operations from the last undoable command take priority. Healed objects
            // are reported only when there are none, and the status message is cleared when both
            // lists are empty.
            var lastAffectedKindsWithCount = Undo.UndoManager.GetLastCommandIntelliWarpOperations(Aggregator).ToList();
            if (!lastAffectedKindsWithCount.IsEmpty())
            {
                // Groups the operations by operation type, sorted by that type. Each group becomes
                // the type followed by one count-and-kind phrase per affected kind, joined with
                // HTML line breaks.
                var fixes = from kindOperation in lastAffectedKindsWithCount
                            let operationType = kindOperation.Key.First
                            group kindOperation by operationType into operationGroup
                            let affectedKey = operationGroup.Key
                            orderby affectedKey
                            select affectedKey + " " + (from affected in operationGroup
                                                        let kind = affected.Key.Second
                                                        let count = affected.Value
                                                        select GetPluralForm(count, kind)).ToArray().StrCat("<br />", "<br />");
                Aggregator.SetStatusMessage("<b>" + fixes.StrCat("<br />"));
                return;
            }

            var lastHealedObjects = Undo.UndoManager.GetLastCommandHealedObjects(Aggregator).ToList();
            if (!lastHealedObjects.IsEmpty())
            {
                // Joins the healed-object phrases with commas after the localized prefix.
                var fixesMessage = $"{Resources.String_LegacyIntelliWarp_ChangeStatusBarMessage_HealedObjects} " + (from healedObjects in lastHealedObjects
                                                                                                                   let kind = healedObjects.Key
                                                                                                                   let count = healedObjects.Value
                                                                                                                   select GetPluralForm(count, kind)).ToArray().StrCat(", ", ", ");
                Aggregator.SetStatusMessage(fixesMessage);
                return;
            }

            Aggregator.SetStatusMessage(null);
        }

        private static string GetPluralForm(int count, AbstractObjectKind kind)
        {
            // Lower-cases the kind's display name and adds a property suffix for widget kinds
            // other than web block instances.
            var text = kind.DisplayName.ToLower() + (kind is AbstractWidgetKind && !(kind is AbstractWebBlockInstanceKind) ? " (property)" : string.Empty);
            // The count always comes first. For a count of 1 the singular text is used, for
            // example "1 entity", and any other count, including 0, uses ToPlural.
            return count + " " + (count == 1 ? text : text.ToPlural());
        }

        private void UpdateMessagesForESpace(ESpace eSpace)
        {
            // The first callback drops every cached entry for this module, including its rendered
            // generation, so a later refresh treats the module as never verified. The second
            // callback does the actual rebuild.
            Runtime.SafeExecute(ExceptionType.UnhandledException, _ =>
                {
                    verifyMessagesIdsByESpaceId.Remove(eSpace.InstanceId);
                    summaryMessagesByESpaceId.Remove(eSpace.InstanceId);
                    hiddenWarningsMessageByESpaceId.Remove(eSpace.InstanceId);
                    lastVerifyViewGenerationByESpaceId.Remove(eSpace.InstanceId);
                }, delegate 
                {
                    var errorCount = 0;
                    var warningCount = 0;

                    if (!verifyMessagesIdsByESpaceId.TryGetValue(eSpace.InstanceId, out var messagesById))
                    {
                        messagesById = new Dictionary<VerifyMessage, Message<VerifyMessage>>();
                        verifyMessagesIdsByESpaceId.Add(eSpace.InstanceId, messagesById);
                    }

                    // Mark phase: every cached row starts as unused. Rows confirmed by this
                    // verification are marked used again, and those still unused at the end are
                    // swept out of the grid.
                    foreach (var message in verifyMessagesIdsByESpaceId[eSpace.InstanceId])
                    {
                        message.Value.InUse = false;
                    }

                    var messagesBelongingToESpace = GetMessagesFromESpace(eSpace);
                    Message<VerifyMessage> lastMessageAddedToView = null;
                    var shouldShowHiddenWarnings = ShowHiddenWarnings(eSpace.InstanceId);
                    var shouldSelectInsteadOfHide = false;
                    var hiddenWarnings = 0;

                    foreach (var messageVerify in messagesBelongingToESpace)
                    {
                        // Messages flagged as test values never reach the grid, so their cached
                        // rows, if any, are removed by the sweep.
                        if (messageVerify.IsForTestValue)
                        {
                            continue;
                        }

                        // When the loop reaches the message being hidden or shown: with hidden
                        // warnings visible, that message itself is selected; otherwise the
                        // previous visible row is selected; and with no previous row, the next row
                        // to reach the view is selected.
                        if (MessageBeingHiddenOrDisplayed is not null && messageVerify == MessageBeingHiddenOrDisplayed)
                        {
                            if (shouldShowHiddenWarnings)
                            {
                                shouldSelectInsteadOfHide = true;
                            } else if (lastMessageAddedToView is not null)
                            {
                                SelectMessage(lastMessageAddedToView);
                            }
                            else
                            {
                                shouldSelectInsteadOfHide = true;
                            }
                            MessageBeingHiddenOrDisplayed = null;
                        }

                        // Hidden warnings are always counted, but they are skipped unless the
                        // module shows them. When skipped, they stay unused and are removed by the
                        // sweep.
                        if (messageVerify.IsHidden)
                        {
                            hiddenWarnings++;
                            if (!shouldShowHiddenWarnings)
                            {
                                continue;
                            }
                        }
                        var alreadyInUse = false;
                        // Reuses the existing row for an equal message and refreshes its type,
                        // data and dimmed state. If that row was already marked used during this
                        // pass, an equal message came earlier, and the duplicate is neither
                        // counted nor added again.
                        if (verifyMessagesIdsByESpaceId[eSpace.InstanceId].TryGetValue(messageVerify, out var messageFromViewWithEqualId))
                        {
                            alreadyInUse = messageFromViewWithEqualId.InUse;
                            messageFromViewWithEqualId.MsgType = messageVerify.Type;
                            messageFromViewWithEqualId.InUse = true;
                            messageFromViewWithEqualId.UpdateExtraInfo(messageVerify);
                            messageFromViewWithEqualId.IsDimmed = messageVerify.IsHidden;
                        }
                        else
                        {
                            // A new row is created and registered in the module dictionary.
                            // Telemetry for new messages is skipped during the very first pass.
                            messageFromViewWithEqualId = CreateMessageWithVerifyMessage(eSpace, messageVerify);
                            if (!isInitialRender)
                            {
                                TraceNewMessageTelemetry(messageVerify);
                            }
                        }

                        if (shouldSelectInsteadOfHide)
                        {
                            SelectMessage(messageFromViewWithEqualId);
                            shouldSelectInsteadOfHide = false;
                        }
                        lastMessageAddedToView = messageFromViewWithEqualId;

                        // Only the first occurrence is counted. Errors always count, warnings
                        // count only when not hidden, and other message types are listed without
                        // being counted.
                        if (!alreadyInUse)
                        {
                            switch (messageVerify.Type)
                            {
                                case MessageType.Error:
                                    errorCount++;
                                    break;
                                case MessageType.Warning:
                                    if (!messageVerify.IsHidden)
                                    {
                                        warningCount++;
                                    }

                                    break;
                            }
                            orderedMessages.Add(messageFromViewWithEqualId);
                        }
                    }

                    // A missing pair creates the row. A changed hidden count replaces both the row
                    // and the pair. An unchanged count reuses the stored row, which may be null
                    // when no row is needed.
                    var hiddenWarningsPair = hiddenWarningsMessageByESpaceId.GetValueOrDefault(eSpace.InstanceId);
                    if (hiddenWarningsPair == null)
                    {
                        var newMessage = CreateHiddenWarnedMessageIfNeeded(eSpace, hiddenWarnings);
                        if (newMessage != null)
                        {
                            orderedMessages.Add(newMessage);
                        }
                    }
                    else if (hiddenWarningsPair.Second != hiddenWarnings)
                    {
                        hiddenWarningsMessageByESpaceId.Remove(eSpace.InstanceId);
                        if (hiddenWarningsPair.First != null)
                        {
                            RemoveRootItem(GetRootItem(hiddenWarningsPair.First));
                        }

                        var newMessage = CreateHiddenWarnedMessageIfNeeded(eSpace, hiddenWarnings);
                        if (newMessage != null)
                        {
                            orderedMessages.Add(newMessage);
                        }
                    }
                    else if (hiddenWarningsPair.First != null)
                    {
                        orderedMessages.Add(hiddenWarningsPair.First);
                    }

                    // The summary row is recreated only when the error or warning count differs
                    // from the stored counts; otherwise the cached row is appended.
                    var messageTriple = summaryMessagesByESpaceId.GetValueOrDefault(eSpace.InstanceId);
                    if (messageTriple == null)
                    {
                        orderedMessages.Add(CreateSummaryMessage(eSpace, errorCount, warningCount));
                    }
                    else if (messageTriple.Second != errorCount || messageTriple.Third != warningCount)
                    {
                        summaryMessagesByESpaceId.Remove(eSpace.InstanceId);
                        RemoveRootItem(GetRootItem(messageTriple.First));
                        orderedMessages.Add(CreateSummaryMessage(eSpace, errorCount, warningCount));
                    }
                    else
                    {
                        orderedMessages.Add(messageTriple.First);
                    }

                    // Sweep phase: rows not confirmed in this pass are removed from the dictionary
                    // and from the grid. The results are collected into an array first so the
                    // dictionary can be changed inside the loop.
                    var messagesDifference = verifyMessagesIdsByESpaceId[eSpace.InstanceId].Where(keyValue => !keyValue.Value.InUse).ToArray();
                    for (var i = 0; i < messagesDifference.Length; i++)
                    {
                        var messageToRemove = messagesDifference[i];
                        // A disappearing error is reported with its object key, message id, first
                        // property name (or an empty string) and a UTC timestamp.
                        if (messageToRemove.Key.Type == MessageType.Error)
                        {
                            Telemetry.SSTelemetry.SystemEvent.Change(Constants.TE_VERIFY_DELETED_ERROR, null, null, null, new TelemetryParameters
                            {
                                ["ObjectKey"] = messageToRemove.Key.ObjectIdentifier.GetObjectKey().ToString(),
                                ["MessageId"] = messageToRemove.Key.MessageId.ToString(),
                                ["Property"] = 
                                    messageToRemove.Key.PropertyNames.Any() 
                                        ? messageToRemove.Key.PropertyNames.First() : "",
                                ["Timestamp"] = DateTime.UtcNow
                            });
                        }
                        if (messageToRemove.Key is ModelFeatureVerifyMessage modelFeatureVerifyMessage)
                        {
                            InsertModelFeatureMessageTelemetry(
                                modelFeatureVerifyMessage,
                                Constants.TE_VERIFY_MODEL_FEATURE_MESSAGE_CLOSED
                                );
                        }
                        verifyMessagesIdsByESpaceId[eSpace.InstanceId].Remove(messageToRemove.Key);
                        RemoveRootItem(GetRootItem(messageToRemove.Value));
                    }
                    isInitialRender = false;
                },
                GetPresenterContext()
            );

            // orderedMessages at this point also holds rows from modules handled earlier in the
            // same refresh, not only rows from this module.
            var verifyMessagesInView = orderedMessages.OfType<Message<VerifyMessage>>().Select(message => message.ExtraInfo);
            SimilarVerifyMessagesCacheService.Instance.InvalidateIfNeeded(eSpace.InstanceId, verifyMessagesInView);
        }

        private Message<VerifyMessage> CreateHiddenWarnedMessageIfNeeded(ESpace eSpace, int numberOfHidden)
        {
            // The stored pair always records the hidden count, even when no row is created. This
            // is what lets UpdateMessagesForESpace detect an unchanged count.
            var hiddenWarningsMessage = VerifyUtils.GetHiddenWarningsMessage(eSpace, numberOfHidden);
            var createdMessage = hiddenWarningsMessage != null ? CreateMessageWithoutFileLog(hiddenWarningsMessage.MessageDefinition, hiddenWarningsMessage, false) : null;
            hiddenWarningsMessageByESpaceId.Add(eSpace.InstanceId, Pair.Create(createdMessage, numberOfHidden));
            return createdMessage;
        }

        private Message<VerifyMessage> CreateSummaryMessage(ESpace eSpace, Int32 errorCount, Int32 warningCount)
        {
            // Summary rows carry no VerifyMessage and are created with isSummary true.
            var summary = CreateMessageWithoutFileLog(VerifyUtils.GetSummaryMessage(eSpace, errorCount, warningCount), null, true);
            summaryMessagesByESpaceId.Add(eSpace.InstanceId, Triplet.Create(summary, errorCount, warningCount));
            return summary;
        }

        private Message<VerifyMessage> CreateMessageWithVerifyMessage(ESpace eSpace, VerifyMessage messageData)
        {
            // The category is the lower-cased definition type. For a definition of type Error it
            // is "error", which gives the tooltips "Suggestions that fix this error" and "Help
            // fixing this error".
            var category = messageData.MessageDefinition.Type.ToString().ToLowerInvariant();
            var message1 = CreateMessageWithoutFileLog(
                messageData.MessageDefinition,
                messageData,
                false,
                messageData.Type == MessageType.Warning || messageData.Type == MessageType.Error,
                HasHelp(messageData),
                string.Format(SUGGESTIONS_TOOLTIP_FORMAT, category),
                string.Format(HELP_TOOLTIP_FORMAT, category));
            // Precondition: the module's dictionary must already exist. UpdateMessagesForESpace
            // creates it before any row is built.
            verifyMessagesIdsByESpaceId[eSpace.InstanceId].Add(messageData, message1);
            return message1;
        }

        /// <summary>
        /// Gets the verification messages of the eSpace, grouped by message id and ordered by severity
        /// </summary>
        private IEnumerable<VerifyMessage> GetMessagesFromESpace(ESpace espace)
        {
            // Verification runs once and its results are materialised. Iteration is lazy, so
            // Verify is called only when the caller enumerates the result.
            var messages = espace.Verify(Aggregator).ToList();
            // One message per MessageId is sorted with the comparer, and then every message with
            // that id is yielded in its original order. For example, [warning A, error B, warning
            // A'] with A and A' sharing an id yields B, A, A'.
            foreach (var distinctMessage in messages.Distinct(message => message.MessageId).OrderByDescending(v => v, comparer))
            {
                foreach (var message in messages.Where(message => Equals(message.MessageId, distinctMessage.MessageId)))
                {
                    yield return message;
                }
            }
        }

        private static Boolean HasHelp(VerifyMessage warningFromModel)
        {
            // A message has help when it is a custom message with a non-null URL or when its
            // definition has a non-zero help reference.
            var customVerifyMessage = warningFromModel as CustomVerifyMessage;
            if (customVerifyMessage != null && customVerifyMessage.HelpUrl != null)
            {
                return true;
            }

            return warningFromModel.MessageDefinition.HelpRef != 0;
        }

        private void TraceNewMessageTelemetry(VerifyMessage message)
        {
            // Model-feature messages report an opened event, which pairs with the closed event
            // sent by the sweep in UpdateMessagesForESpace.
            if (message is ModelFeatureVerifyMessage modelFeatureVerifyMessage)
            {
                InsertModelFeatureMessageTelemetry(
                    modelFeatureVerifyMessage,
                    Constants.TE_VERIFY_MODEL_FEATURE_MESSAGE_OPENED);
            }

            // New errors report the object kind, the object key, the message id, the property
            // names joined with commas, the message text, the detail JSON and a UTC timestamp.
            if (message.Type == MessageType.Error)
            {
                Telemetry.Data.TelemetryParameters telemetryParameters = new Telemetry.Data.TelemetryParameters();
                telemetryParameters.Add(@"ObjectKind", message.ObjectIdentifier.GetAbstractObject().AbstractObjectKind.TagName);
                telemetryParameters.Add(@"ObjectKey", message.ObjectIdentifier.GetObjectKey().ToString());
                telemetryParameters.Add(@"MessageId", message.MessageId.ToString());
                telemetryParameters.Add(@"Property", string.Join(", ", message.PropertyNames));
                telemetryParameters.Add(@"Message", message.MessageDefinition.Message);
                telemetryParameters.Add(@"Timestamp", DateTime.UtcNow);
                telemetryParameters.Add(@"DetailJson", message.MessageDefinition.Detail);
                Telemetry.SSTelemetry.SystemEvent.Change(
                    Constants.TE_VERIFY_NEW_ERROR,
                    null,
                    null,
                    null,
                    telemetryParameters);
            }

            // The extra aggregate telemetry is sent only while the bulk entity actions feature is
            // enabled and only for the entity-action-inside-loop message.
            if (FeaturesProvider.Values.DBSplit_NewBulkEntityActions && message.Id == VerifyMessageId.EntityActionInsideLoop.Id)
            {
                TraceClientEntityAggregateRemoveActionTelemetry(message);
            }
        }

        private static void InsertModelFeatureMessageTelemetry(
            ModelFeatureVerifyMessage message,
            string telemetryEvent)
        {
            Telemetry.Data.TelemetryParameters telemetryParameters = new Telemetry.Data.TelemetryParameters();
            telemetryParameters.Add(Constants.TELEMETRY_VERIFY_MODEL_FEATURE_MESSAGE_ID, message.MessageId.ToString());
            telemetryParameters.Add(Constants.TELEMETRY_VERIFY_MODEL_FEATURE_TYPE, message.Type.ToString());
            telemetryParameters.Add(Constants.TELEMETRY_VERIFY_MODEL_FEATURE_OVER_FEATURE, GetModelFeatureTelemetryParameterValue(message.Feature));
            Telemetry.SSTelemetry.SystemEvent.Change(
                telemetryEvent,
                null,
                null,
                null,
                telemetryParameters);
        }

        private static string GetModelFeatureTelemetryParameterValue(ModelFeature modelFeature)
        {
            // Formats the feature as "(Feature: <uuid>@<status>)".
            var telemetryParameter = $"(Feature: {modelFeature.Uuid}@{modelFeature.Status})";
            return telemetryParameter;
        }

        /// <summary>
        /// Inserts telemetry data trace for a client entity aggregate remove action.
        /// The corresponding telemetry handler will register this occurrence for analysis.
        /// </summary>
        private void TraceClientEntityAggregateRemoveActionTelemetry(VerifyMessage message)
        {
            // Null-conditional access keeps the event flowing when the object is not an execute
            // action or its action is not an entity action; those fields are then null.
            var executeAction = message.ObjectIdentifier.GetAbstractObject() as AbstractExecuteAction;
            var executeActionInterface = executeAction?.Action;
            var entityAction = executeActionInterface as AbstractEntityAction;

            Telemetry.Data.TelemetryParameters telemetryParameters = new Telemetry.Data.TelemetryParameters();
            telemetryParameters.Add(@"AggregateType", @"Entity");
            telemetryParameters.Add(@"MessageId", message.MessageId.Id);
            telemetryParameters.Add(@"DetailJson", message.MessageDefinition.Detail);
            telemetryParameters.Add(@"ActionType", entityAction?.AbstractEntityActionKind.TagName);
            telemetryParameters.Add(@"IsClientEntity", entityAction?.Parent.IsClientEntity);
            telemetryParameters.Add(
                @"HasRefactors",
              !((IPresenter)this)
                    .ApplicableInteractions(message, InteractionType.ContextMenu)
                    .IsEmpty());

            Telemetry.SSTelemetry.SystemEvent.Generic(
                Constants.TEC_VERIFY_AGGREGATE_REMOVE_ACTION,
                null, 
                null, 
                null,
                telemetryParameters);
        }

        private Message<VerifyMessage> CreateMessageWithoutFileLog(MessageDefinition message, VerifyMessage messageData, Boolean isSummary, Boolean hasSuggestions = false, Boolean hasHelp = false, string suggestionToolTip = "", string helpToolTip = "")
        {
            // Every row starts marked used and is added to the grid immediately. Its final
            // position is set later by the reorder step in InnerRefreshView.
            var message1 = new Message<VerifyMessage>(message.GetIcon(), message.Message, message.Detail, message.GetToolTipForMessage(), isSummary, messageData != null && messageData.IsHidden, messageData, hasSuggestions, hasHelp, suggestionToolTip, helpToolTip)
            {
                InUse = true
            };
            AddRootItem(message1);
            return message1;
        }

        protected override void OnCellIconClicked(string iconId, DataGridItem<Message<VerifyMessage>> row, string columnKey, double x, double y, double token)
        {
            // Icon ids match the ids assigned in GetCellExtraInfo; any other id is ignored.
            switch (iconId)
            {
                case HELP_COLUMN_ID:
                    ShowHelp(row);
                    break;
                case SUGGESTION_COLUMN_ID:
                    ShowSuggestionListCommand(row, x, y, token);
                    break;
            }
        }

        public void OnBottomPaneSelectedPaneChanged(BottomPaneType selectedBottomPaneType)
        {
            // Activation is signalled only when this pane becomes the selected bottom pane.
            if (selectedBottomPaneType == BottomPaneType.VerifyMessagesPane)
            {
                NotifyViewActivated();
            }
        }

        private void ShowHelp(DataGridItem<Message<VerifyMessage>> row)
        {
            // The row is selected first so the documentation shortcut acts on its message through
            // CommandTarget and HelpId.
            SelectMessage(row.Object);
            InnerOnKeyPressed(ShortcutKeysMappings.Current.OpenDocumentationShortcutKey, true);
        }

        private void ShowSuggestionListCommand(DataGridItem<Message<VerifyMessage>> row, double x, double y, double token)
        {
            // The same action list that decided whether the lamp icon appears is shown as a
            // context menu at the clicked position.
            var interactionItems = GetInteractionItems(row.Object);
            ShowContextMenu(interactionItems, x, y, token);
        }

        protected override void SetupDataGridColumns()
        {
            // The image column fits its content. The message column uses a GridDimension(1, true)
            // and shows the text and tooltip.
            var columnMessage = new DataGridColumn(
                Constants.ESPACE_VERIFY_GRID_COLUMN_IMAGE,
                string.Empty,
                Constants.ESPACE_VERIFY_GRID_COLUMN_IMAGE,
                false,
                false, GridDimension.AdjustToContentAndHeader, null, true);
            AddColumn(columnMessage, null);

            var columnFlag = new DataGridColumn(
                Constants.ESPACE_VERIFY_GRID_COLUMN_MESSAGE,
                string.Empty,
                Constants.ESPACE_VERIFY_GRID_COLUMN_MESSAGE,
                false,
                false, new GridDimension(1, true), null, true);
            AddColumn(columnFlag, null);
        }

        private class VerifyMessageComparer : IComparer<VerifyMessage>
        {
            private const string TOP_WARNING_MESSAGE = "Top warning message";

            /// <summary>
            /// The ranking is error 3, information 2, warning 1 and any other type 0. A higher rank
            /// sorts first under the descending order used by GetMessagesFromESpace.
            /// </summary>
            private int GetTypeOrder(MessageType type)
            {
                if (type == MessageType.Warning)
                {
                    return 1;
                }
                if (type == MessageType.Error)
                {
                    return 3;
                }
                if (type == MessageType.Information)
                {
                    return 2;
                }
                return 0;
            }

            public int Compare(VerifyMessage msg1, VerifyMessage msg2)
            {
                // A null on either side compares as equal.
                if (msg1 == null || msg2 == null)
                {
                    return 0;
                }

                var order1 = GetTypeOrder(msg1.Type);
                var order2 = GetTypeOrder(msg2.Type);
                if (order1 != order2)
                {
                    return order1 > order2 ? 1 : -1;
                }

                // When two warnings have different texts, the one whose text matches
                // TOP_WARNING_MESSAGE ranks higher; in every other case of differing texts, msg1
                // ranks lower.
                if (msg1.Type == MessageType.Warning && msg2.Type == MessageType.Warning &&
                    !msg1.MessageDefinition.Message.Equals(msg2.MessageDefinition.Message))
                {
                    return msg1.MessageDefinition.Message == TOP_WARNING_MESSAGE ? 1 : -1;
                }

                // Messages of the same rank and text are ordered by the string form of their
                // MessageId, so under the descending sort a larger id string comes first.
                return msg1.MessageId.ToString().CompareTo(msg2.MessageId.ToString());
            }
        }
    }
}
