/*
 * Shows a modal version-conflict dialog and returns the user's choice.
 * DisplayVersionConflictDialog creates the dialog and its view and has the factory build the
 * presenter that fills the view. It then wires the footer buttons and a click handler that writes
 * to a captured answer variable. The answer starts as Cancel and is read after DisplayModal
 * returns, so closing without a handled button yields Cancel. GetFooterActions picks the buttons
 * from whether a merge undo exists, and DescriptionLabel picks the text from whether there are
 * diff conflicts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using BridaNia.Communication;
using BridaNia.FrameworkExtensions;
using ServiceStudio;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.VersionConflict;

internal class VersionConflictDialogProvider : AbstractVersionConflictDialogProvider
{
    /// <summary>
    /// Ids shared by the footer actions and the click handler's switch; both override ids lead to
    /// the same answer.
    /// </summary>
    internal const string HelpButtonId = "help";
    internal const string CompareButtonId = "compare";
    internal const string CompareVersionsButtonId = "compare-versions";
    internal const string OverrideButtonId = "overwrite";
    internal const string OverrideButtonIdExpanded = "override";
    internal const string MergeButtonId = "merge";
    internal const string CancelButtonId = "cancel";

    private const string CompareVersionsLabel = "Compare versions";
    private const string OverrideVersionLabel = "Override with this version";
    private const string CancelLabel = "Cancel";
    private const string CriticalConflictDesc = "Show differences to the latest version uploaded and select individual changes to apply to your version before publish proceeds.";
    private const string OverrideDesc = "Publish your version overriding any changes made by others.";

    private const string ConflictingVersionsMessage = "Conflicting version found";
    private const string OverrideTitle = "Override versions";
    private const string ConflictTitle = "Version Conflict";

    public override VersionConflictAnswer DisplayVersionConflictDialog(IAggregatorPresenter aggregator, ESpace eSpace, IPublishVersionComparison cmp, bool hasDiffConflicts = true)
    {
        string username = cmp.LastUploadUser;
        string  lastUploadedDateTimeStr = cmp.LastUploadDateTime.ToLocalTime().GetDateTimeString(true);
        string description = DescriptionLabel(hasDiffConflicts);

        // A merge undo hides the override button and changes the presenter's message type.
        bool undoNotEmpty = aggregator.HasMergeUndo;

        var (popupPresenter, popupView, versionConflictView) = ((ITopLevelPresenter)aggregator)
            .CreateDialog<IVersionConflictView>(ConflictTitle, description);

        VersionConflictAnswer answer = VersionConflictAnswer.Cancel;

        // ConflictTitle also serves as the presenter's dialog id.
        PresenterFactory.Current.CreateVersionConflictPresenter(ConflictTitle, username, lastUploadedDateTimeStr, eSpace.Name, versionConflictView, hasDiffConflicts, undoNotEmpty);
        popupView.Type = DialogType.Modal;
        // The footer list is rebuilt each time the view asks, using the undo state captured above.
        popupView.GetFooterActions += () => GetFooterActions(undoNotEmpty).ToArray();

        popupView.FooterActionTriggered += actionId =>
        {
            switch (actionId)
            {
                case HelpButtonId:
                    // Help opens a help topic and returns without closing, so the dialog stays
                    // open.
                    HelpCommands.ShowHelpTopic((ITopLevelPresenter)aggregator, PresenterConstants.HelpIds.VersionConflict.ToString(), ErrorAndWarningConstants.VersionConflict.WIKI_HELP_POPUP);                        
                    return;

                case OverrideButtonId:
                case OverrideButtonIdExpanded:
                    answer = VersionConflictAnswer.Override;

                    popupPresenter.Close();

                    return;

                case CancelButtonId:
                    answer = VersionConflictAnswer.Cancel;

                    popupPresenter.Close();

                    return;

                // Compare versions maps to MergeAndPublish.
                case CompareVersionsButtonId:
                    answer = VersionConflictAnswer.MergeAndPublish;

                    popupPresenter.Close();
                    return;

                case MergeButtonId:
                    // The merge and compare ids close with Override only after the user answers
                    // Yes; any other reply keeps the dialog open.
                    if ((Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.Merge_PublishMyVersion) == ShowMessageResult.Yes))
                    {
                        answer = VersionConflictAnswer.Override;
                        popupPresenter.Close();
                    }
                    return;
                case CompareButtonId:
                    if ((Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.Merge_OverrideWithThisVersion) == ShowMessageResult.Yes))
                    {
                        answer = VersionConflictAnswer.Override;

                        popupPresenter.Close();
                    }

                    return;

                // Unknown ids are ignored and leave the dialog open.
                default:
                    return;
            }
        };

        popupPresenter.DisplayModal();
        return answer;
    }

    private static IEnumerable<DialogFooterAction> GetFooterActions(bool hasMergeUndo)
    {
        yield return new DialogFooterAction
        {
            id = HelpButtonId,
            actionType = DialogFooterActionType.Help,
            alignment = DialogFooterActionAlignment.Left,
            isEnabled = true
        };

        // Override is listed only when there is no merge undo; Help, Compare versions and Cancel
        // are always listed.
        if (!hasMergeUndo)
            yield return new DialogFooterAction
            {
                id = OverrideButtonIdExpanded,
                label = OverrideVersionLabel,
                tooltip = OverrideDesc,
                actionType = DialogFooterActionType.Cancel,
                alignment = DialogFooterActionAlignment.Right,
                isEnabled = true
            };

        yield return new DialogFooterAction
        {
            id = CompareVersionsButtonId,
            label = CompareVersionsLabel,
            tooltip = "",
            actionType = DialogFooterActionType.DefaultButton,
            alignment = DialogFooterActionAlignment.Right,
            isEnabled = true
        };

        yield return new DialogFooterAction
        {
            id = CancelButtonId,
            label = CancelLabel,
            actionType = DialogFooterActionType.Generic,
            alignment = DialogFooterActionAlignment.Right,
            isEnabled = true
        };
    }

    private static string DescriptionLabel(bool hasConflicts)
    {
        // Without diff conflicts the description is the override text.
        if (!hasConflicts) return OverrideDesc;

        return CriticalConflictDesc;
    }

}
