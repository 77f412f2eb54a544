/*
 * Drives the Manage Dependencies dialog and the missing system entities feedback dialog.
 * ShowAddRemoveReferencesDialog builds a dialog and its references presenter, then
 * BindDialogEvents wires footer buttons, shortcuts and presenter events before processing starts.
 * The modal result comes back to the caller. The feedback dialog is tracked in one static tuple,
 * so a second request activates the open dialog rather than creating another. Closing the dialog
 * clears that tuple. Telemetry helpers send generic system events with named parameters. The tree
 * helpers at the end decide whether a node lies in or under the Entities folder of the "(System)"
 * node.
 */
using System;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Merge;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using ServiceStudio.CrashAPI;
using BridaNia.ObjectKeys;
using BridaNia.ServiceStudio.ShortcutKeys;

internal class AddRemoveReferencesFlow {
    internal const string AddRemoveReferencesPresenterName = "AddRemoveReferencesPresenter";
    private const string MissingSystemEntitiesFeedbackPresenter = "MissingSystemEntitiesFeedbackPresenter";
    /// <summary>
    /// Holds the open feedback dialog presenter and its view, or (null, null) when none is open. It
    /// is shared by every caller, so at most one feedback dialog is tracked at a time.
    /// </summary>
    private static (IDialogPresenter, ISystemEntitiesFeedbackView) missingSystemEntitiesFeedbackView;
    internal const string ApplyActionId = "Apply";
    internal const string RefreshAllActionId = "RefreshAll";
    internal const string CancelActionId = "Cancel";
    internal const string HelpActionId = "Help";
    private const string ManageDependenciesTitle = "Manage Dependencies";
    private const string ApplyLabel = "Apply";
    private const string RefreshAllLabel = "Refresh all";
    private const string ManageDependenciesText = "Manage Dependencies";
    private const string FeedbackDialogTitle = "What are you looking for?";
    internal const string EntitiesLabel = "Entities";
    internal const string AnotherEntityPrompt = "Looking for another entity?";
    internal const string LetUsKnowText = "Let us know.";
    private const string ApplyTelemetryLabel = "Apply";
    private const string RefreshAllTelemetryLabel = "Refresh all";
    private const string CancelLabel = "Cancel";
    private const string RefreshAllTooltipFormat = "Refresh all ({0})";
    private const string MissingSystemEntitiesFeedbackName = "MissingSystemEntitiesFeedback";

    /// <summary>
    /// Re-evaluated on each read, so it follows the current platform mapping. Both the key handler
    /// and the Refresh all tooltip use it.
    /// </summary>
    public static ShortcutKey RefreshAllShortcut => ShortcutKeysMappings.Current.MapShortcutToPlatform(ShortcutKey.ProcessAllDepedency);

    public static bool ShowAddRemoveReferencesDialog(ReferencesManager referencesManager, IAggregatorPresenter parentPresenter, ObjectKey originESpaceKey, ReferenceListMode modeTypeToUse, bool showSessionStats, TimeSpan telemetryActionExpireTime, bool isNewESpaceScenario = false) {
        // Links are processed only when an origin module key is given and the flow is a new module
        // scenario. A null key with isNewESpaceScenario true still yields false.
        var processLinks = (originESpaceKey!=null) && isNewESpaceScenario;

        var (dialogPresenter, dialogView, addRemoveReferencesView) = parentPresenter.CreateDialog<IAddRemoveReferencesView>(AddRemoveReferencesPresenterName, ManageDependenciesTitle);
        // Guards the cast to IPresenter in the next call, which needs the dialog presenter as a
        // full presenter.
        dialogPresenter.MustBe<IPresenter>();
        dialogView.Type = DialogType.Settings;
        var addRemoveReferencesPresenter = PresenterFactory.Current.CreateAddRemoveReferencesPresenter(AddRemoveReferencesPresenterName, parentPresenter, (IPresenter)dialogPresenter, addRemoveReferencesView, referencesManager, originESpaceKey, false, modeTypeToUse, processLinks);
        // Events must be bound before DisplayModal, which blocks until the dialog closes;
        // processing also starts inside this call.
        BindDialogEvents(referencesManager, parentPresenter, dialogPresenter, dialogView, addRemoveReferencesPresenter, showSessionStats, telemetryActionExpireTime, isNewESpaceScenario);
        // The result is whatever the dialog was closed with, for example true from
        // CloseDialog(true) after a successful apply.
        return dialogPresenter.DisplayModal();
    }

    public static void ShowMissingSystemEntitiesFeedback(IAggregatorPresenter parentPresenter, string esName) {
        // Goes through the silent wrapper, so a failure while showing the dialog is handled there
        // instead of reaching the caller.
        ShowFeedbackDialogSafely(parentPresenter, esName);
    }

    private static bool IsExpandedSystemEntitiesNode(TreeViewNode<Match> node) {
        // The folder itself counts only when it is expanded and has been expanded before. A
        // descendant counts whatever the folder's expansion state.
        if (IsSystemEntitiesFolder(node) && node.IsExpanded && !node.WasNeverExpanded) {
            return true;
        }
        return HasSystemEntitiesAncestor(node);
    }

    public static bool ShouldShowSystemReferenceNode(TreeViewNode<Match> node, IBaseTopLevelPresenter topLevelPresenter) {
        // The checks short-circuit in order: feature flag, then server support, then the tree
        // walk. The walk runs only when both features allow it.
        return FeaturesProvider.Values.DBSplit_O12MissingSystemReferences
            && ModelFeatures.O12NewSystemReferences.CanBeUsedInServer(topLevelPresenter)
            && IsExpandedSystemEntitiesNode(node);
    }

    public static IAddRemoveReferencesPresenter CreateReferencesPresenter(ReferencesManager referencesManager, IAggregatorPresenter parentPresenter, ObjectKey originESpaceKey, bool isEnabled) {
        var addRemoveReferencesView = ViewImplementationProvider.Instance.CreateView<IAddRemoveReferencesView>();
        // Builds an embedded presenter with no dialog, so no footer or close events are bound; the
        // list mode is the enum default.
        return PresenterFactory.Current.CreateAddRemoveReferencesPresenter(AddRemoveReferencesPresenterName, parentPresenter, addRemoveReferencesView, referencesManager, originESpaceKey, isEnabled, default(ReferenceListMode));
    }

    public static void ShowFeedbackDialogSafely(IAggregatorPresenter parentPresenter, string serviceStudioOrigin) {
        // Any exception from showing the dialog is reported as a user interface error and
        // swallowed.
        ExecutionExtensions.ExecuteWithSilentErrorHandling(
            Safe.Action(() => ShowMissingSystemReferencesFeedback(parentPresenter, serviceStudioOrigin)),
            "Show missing system entities feedback",
            ExceptionType.UserInterface);
    }

    private static void SendMissingSystemReferencesFeedback(string serviceStudioOrigin, string reported, string missingReferences, string ohterAreaMissed) {
        // Relies on the stored dialog being open. The view raises SendFeedback only while its
        // dialog is shown, and the Closed handler resets the tuple afterwards.
        missingSystemEntitiesFeedbackView.Item1.Close();
        SendServiceStudioMessageWithMissingSystemEntities(serviceStudioOrigin, missingReferences, ohterAreaMissed, reported);
    }

    private static void CloseMissingSystemEntitiesFeedback() {
        missingSystemEntitiesFeedbackView.Item1.Close();
    }

    private static void ResetMissingSystemEntitiesFeedbackView() {
        missingSystemEntitiesFeedbackView = (null, null);
    }

    private static void BindDialogEvents(ReferencesManager referencesManager, IAggregatorPresenter parentPresenter, IDialogPresenter dialogPresenter, IDialogView dialogView, IAddRemoveReferencesPresenter addRemoveReferencesPresenter, bool showSessionStats, TimeSpan telemetryActionExpireTime, bool isNewESpaceScenario) {
        dialogView.GetFooterActions += () => CreateFooterActions(addRemoveReferencesPresenter);
        dialogView.FooterActionTriggered += (actionId) => OnFooterActionTriggered(actionId, parentPresenter, dialogPresenter, addRemoveReferencesPresenter);
        dialogView.KeyPressed += (shortcutKey) => OnKeyPressed(addRemoveReferencesPresenter, shortcutKey);

        // Set once closing has begun, so availability changes raised during shutdown no longer
        // touch the footer of a closing dialog.
        bool isClosing = false;

        addRemoveReferencesPresenter.CommandsAvailabilityChanged += () => {
            if (isClosing) {
                return;
            }
            dialogView.SetFooterActionStatus(ApplyActionId, addRemoveReferencesPresenter.HasCommandsAvailable);
            // Refresh all needs both flags, matching the initial state built in
            // CreateFooterActions.
            dialogView.SetFooterActionStatus(RefreshAllActionId, addRemoveReferencesPresenter.HasCommandsAvailable && addRemoveReferencesPresenter.CanRefreshAll);
        };

        void CloseDialog(bool applied) {
            isClosing = true;
            dialogPresenter.Close(applied);
        }

        // Apply from the footer does not close the dialog itself; closing happens here once the
        // presenter reports success (true) or failure (false).
        addRemoveReferencesPresenter.Applied += () => {
            CloseDialog(true);
        };

        addRemoveReferencesPresenter.ApplyFailed += () => {
            CloseDialog(false);
        };

        // Tells the Closed handler whether processing finished, so unfinished work can be
        // cancelled.
        bool isProccessed = false;

        addRemoveReferencesPresenter.FinishedProcessing += () => {
            isProccessed = true;
        };

        // Started only after FinishedProcessing is subscribed, so a fast completion still sets
        // isProccessed.
        addRemoveReferencesPresenter.StartProcessing(showSessionStats, telemetryActionExpireTime, isNewESpaceScenario);

        dialogPresenter.Closing += (e) => {
            // Vetoes any close, including the footer Cancel, while the presenter says it cannot be
            // closed yet.
            e.Cancel = !addRemoveReferencesPresenter.CanBeClosed();
        };

        dialogPresenter.Closed += () => {
            if (!isProccessed) {
                // Closing before processing finished cancels the work in progress so it does not
                // keep running after the dialog is gone.
                addRemoveReferencesPresenter.CancelProcessing();
            }
            var cache = referencesManager.DecorationCache;
            // The cache may be null, in which case nothing is saved.
            cache?.Save();
            if(ServiceStudio.Runtime.Instance.Recorder.IsActive) {
                ServiceStudio.Runtime.Instance.Recorder.ClearCheckedAndRefreshedReferences();
            }
        };
    }

    private static bool OnKeyPressed(IAddRemoveReferencesPresenter addRemoveReferencesPresenter, ShortcutKey shortcutKey) {
        // Returns true only for the Refresh all shortcut, which marks the key as handled. Other
        // keys return false.
        if (shortcutKey == RefreshAllShortcut) {
            addRemoveReferencesPresenter.RefreshAll();
            return true;
        }
        return false;
    }

    private static void OnFooterActionTriggered(string actionId, IAggregatorPresenter parentPresenter, IDialogPresenter dialogPresenter, IAddRemoveReferencesPresenter addRemoveReferencesPresenter) {
        // An unknown action id falls through with no effect.
        switch (actionId) {
            case ApplyActionId:
                addRemoveReferencesPresenter.Apply();
                break;
            case RefreshAllActionId:
                addRemoveReferencesPresenter.RefreshAll();
                break;
            case CancelActionId:
                // Cancels the presenter's pending work first, then closes with a false result,
                // which goes through the Closing veto.
                addRemoveReferencesPresenter.Cancel();
                dialogPresenter.Close(false);
                break;
            case HelpActionId:
                HelpCommands.ShowHelpTopic(parentPresenter, addRemoveReferencesPresenter.HelpId, ShortcutKeysMappings.Current.OpenDocumentationShortcutKey.GetDescription());
                break;
        }
    }

    private static DialogFooterAction[] CreateFooterActions(IAddRemoveReferencesPresenter addRemoveReferencesPresenter) {
        // The initial enabled states match those later set by the CommandsAvailabilityChanged
        // handler: Apply needs available commands, Refresh all also needs CanRefreshAll. The Help
        // link has no label.
        return new[] {
            new DialogFooterAction
            {
                id = HelpActionId,
                actionType = DialogFooterActionType.Link,
                alignment = DialogFooterActionAlignment.Left,
                isEnabled = true,
                telemetryData = new DialogViewTelemetry { area = AddRemoveReferencesPresenterName },
            }, new DialogFooterAction {
                id = ApplyActionId,
                label = ApplyLabel,
                actionType = DialogFooterActionType.Primary,
                alignment = DialogFooterActionAlignment.Right,
                isEnabled = addRemoveReferencesPresenter.HasCommandsAvailable,
                telemetryData = new DialogViewTelemetry { area = AddRemoveReferencesPresenterName, label = ApplyTelemetryLabel }
            }, new DialogFooterAction
            {
                id = RefreshAllActionId,
                label = RefreshAllLabel,
                actionType = DialogFooterActionType.Default,
                alignment = DialogFooterActionAlignment.Right,
                isEnabled = addRemoveReferencesPresenter.HasCommandsAvailable && addRemoveReferencesPresenter.CanRefreshAll,
                telemetryData = new DialogViewTelemetry { area = AddRemoveReferencesPresenterName, label = RefreshAllTelemetryLabel },
                tooltip = string.Format(RefreshAllTooltipFormat, RefreshAllShortcut.GetDescription(ShortcutKeysMappings.Current))
            }, new DialogFooterAction {
                id = CancelActionId,
                label = CancelLabel,
                actionType = DialogFooterActionType.Secondary,
                alignment = DialogFooterActionAlignment.Right,
                isEnabled = true,
                telemetryData = new DialogViewTelemetry { area = AddRemoveReferencesPresenterName }
            }
        };
    }

    private static void ShowMissingSystemReferencesFeedback(IAggregatorPresenter parentPresenter, string serviceStudioOrigin) {
        // in case there is already a feedback presenter opened, just activate it and do not open another one
        if (missingSystemEntitiesFeedbackView.Item1 != null && missingSystemEntitiesFeedbackView.Item2 != null) {
            missingSystemEntitiesFeedbackView.Item1.Activate();
            return;
        }
        var (dialogPresenter, _, missingSystemEntitiesFeedbackViewP) =
        parentPresenter.CreateDialog<ISystemEntitiesFeedbackView>(MissingSystemEntitiesFeedbackPresenter, FeedbackDialogTitle);

        // Clearing the tuple on close lets the next request create a new dialog.
        dialogPresenter.Closed += ResetMissingSystemEntitiesFeedbackView;
        missingSystemEntitiesFeedbackViewP.Cancel += CloseMissingSystemEntitiesFeedback;
        missingSystemEntitiesFeedbackViewP.SendFeedback += (reported, missingReferences, ohterAreaMissed) => {
            SendMissingSystemReferencesFeedback(serviceStudioOrigin, reported, missingReferences, ohterAreaMissed);
        };
        // The view is loaded before the dialog is shown.
        missingSystemEntitiesFeedbackViewP.Load();

        // Stored before Display, so a request made while the dialog is showing takes the activate
        // path.
        missingSystemEntitiesFeedbackView = (dialogPresenter, missingSystemEntitiesFeedbackViewP);

        dialogPresenter.Display();

        // Sent only when a new dialog opens; activating an existing one sends nothing.
        SendMissingSystemReferencesTelemetry(serviceStudioOrigin);
    }

    private static void SendServiceStudioMessageWithMissingSystemEntities(string serviceStudioOrigin, string missingReferences, string ohterAreaMissed, string reported = null) {
        // The event type is also sent as the Status parameter. Reported stays null unless the
        // caller passes it.
        const string eventType = EventName.ServiceStudioMessage;
        const string serviceStudioMessage = "ServiceStudioMessageMissingSystemEntities";

        TelemetryParameters additionalInfo = new TelemetryParameters() {
            { GenericParameters.Status, eventType },
            { GenericParameters.Origin, serviceStudioOrigin },
            { GenericParameters.MissingReferences, missingReferences },
            { GenericParameters.OhterAreaMissed, ohterAreaMissed },
            { GenericParameters.Reported, reported }
        };

        SSTelemetry.SystemEvent.Generic(eventType, null, null, serviceStudioMessage, additionalInfo);
    }

    internal static void TrackUsageEvent(string reported, string ohterAreaMissed) {
        const string eventType = EventName.MissingSystemEntities;
        const string eventValue = EventName.MissingSystemEntities;
        // The event type and value are the same name, and TargetWindow carries that name as well.
        var additionalInfo = new TelemetryParameters() {
            { GenericParameters.TargetWindow, eventType },
            { GenericParameters.Reported, reported },
            { GenericParameters.OhterAreaMissed, ohterAreaMissed }
        };
        SSTelemetry.SystemEvent.Generic(eventType, null, null, eventValue, additionalInfo);
    }

    private static void SendMissingSystemReferencesTelemetry(string serviceStudioOrigin) {
        const string eventType = EventName.MissingSystemEntitiesDialog;
        const string eventValue = EventName.MissingSystemEntitiesDialog;
        var additionalInfo = new TelemetryParameters() {
            { GenericParameters.TargetWindow, EventName.MissingSystemEntitiesDialog },
            { GenericParameters.Origin, serviceStudioOrigin }
        };
        SSTelemetry.SystemEvent.Generic(eventType, null, null, eventValue, additionalInfo);
    }

    internal static bool IsSystemEntitiesFolder(TreeViewNode<Match> node) {
        // Null-safe: a null node or a node without a parent gives false before IsFolder is read.
        // The parent is matched by display name only.
        return node?.Parent?.DisplayName == "(System)"
            && node.IsFolder
            && node.DisplayName == EntitiesLabel;
    }

    internal static bool HasSystemEntitiesAncestor(TreeViewNode<Match> node) {
        // Checks the ancestors only, not the node itself. Example: an item inside (System) >
        // Entities gives true at its parent, while the Entities folder itself gives false.
        while (node?.Parent != null) {
            if (IsSystemEntitiesFolder(node.Parent)) {
                return true;
            }
            node = node.Parent;
        }
        return false;
    }

    // chosen: the tree holds no value for this (telemetry names of the missing system entities events)
    private static class EventName {
        public const string ServiceStudioMessage = "ServiceStudioMessage";
        public const string MissingSystemEntities = "MissingSystemEntities";
        public const string MissingSystemEntitiesDialog = "MissingSystemEntitiesDialog";
    }

    private static class GenericParameters {
        public const string Status = "Status";
        public const string Origin = "Origin";
        public const string MissingReferences = "MissingReferences";
        /// <summary>
        /// The telemetry key sent is "OtherAreaMissed", whatever the constant is called.
        /// </summary>
        public const string OhterAreaMissed = "OtherAreaMissed";
        public const string Reported = "Reported";
        public const string TargetWindow = "TargetWindow";
    }
}
