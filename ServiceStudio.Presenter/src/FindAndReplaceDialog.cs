/*
 * Shows the find-and-replace dialog, waits for it to close and returns the user's search request,
 * or null when the dialog ends without a confirmed request or without find text. The footer
 * buttons are rebuilt from the presenter's ReplaceEnabled flag each time that flag changes. A Find
 * or Replace press copies the presenter's current options into the results before closing.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using ServiceStudio.UserSettings;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.FindAndReplace;

internal class FindAndReplaceDialog {
    internal const string Find = "find";
    internal const string Replace = "replace";
    internal const string Cancel = "cancel";
    internal const string ScreenSection = "FindAndReplace";
    private const string FindCaption = "Find";
    private const string ReplaceCaption = "Replace";
    private const string CancelCaption = "Cancel";
    private const string Caption = "Find And Replace";

    public static FindAndReplaceResults ShowFindAndReplaceDialog(IAggregatorPresenter topLevelPresenter, string findText, string replaceInLocal, bool matchCase, bool matchWholeWord, bool isLocalScope) {
        FindAndReplaceResults results = null;
        var (dialog, dialogView, view) = topLevelPresenter.CreateDialog<IFindAndReplaceView>(ScreenSection, Caption);
        dialogView.Type = DialogType.ModelessContentDialog;
        IFindAndReplacePresenter presenter = PresenterFactory.Current.CreateFindAndReplacePresenter(ScreenSection, view);
        presenter.ReplaceEnabledChanged += () => dialogView.RefreshFooter();
        // localScope offers the local-scope choice only when replaceInLocal is non-empty, while
        // localScopeSelected carries the caller's current selection.
        view.GetInitialInfo += () => new FindAndReplaceViewInfo {
            findListHistory = ConvertHistoryToString(Settings.Instance.MruFindText),
            replaceListHistory = ConvertHistoryToReplaceString(Settings.Instance.MruReplaceText),
            findText = findText,
            localScope = !string.IsNullOrEmpty(replaceInLocal),
            matchCase = matchCase,
            matchWholeWord = matchWholeWord,
            localScopeSelected = isLocalScope
        };
        dialogView.GetFooterActions += () => CreateFindFooterActions(presenter.ReplaceEnabled);
        dialogView.FooterActionTriggered += (footerActionID) =>
        {
            // Replace is ignored while the presenter reports no replace text, which leaves the
            // dialog open. Find always produces results.
            if (footerActionID == Find || footerActionID == Replace) {
                bool isFindActionTrigger = footerActionID == Find;

                if (isFindActionTrigger || presenter.ReplaceEnabled) {
                    results = presenter.GetFindAndReplaceInfo(isFindActionTrigger);
                    dialog.Close(true);
                }
            }
            if (footerActionID == Cancel) {
                dialog.Close(false);
            }
        };
        // Load runs after every handler is attached, so GetInitialInfo can be answered whenever
        // the view asks for it.
        view.Load();
        // The short-circuit reads results only when DisplayModal reports true. An empty find text
        // also yields null, for example after pressing Find with an empty box.
        if (!dialog.DisplayModal(false, null) || StringUtils.IsEmpty(results.FindText)) {
            return null;
        }
        return results;
    }

    /// <summary>
    /// Copies the history into a new array, a snapshot of the settings list at the moment the view
    /// asks for initial info.
    /// </summary>
    private static string[] ConvertHistoryToString(IEnumerable<string> history) {
        return history.Select(i => i).ToArray();
    }

    private static string[] ConvertHistoryToReplaceString(IEnumerable<string> history) {
        return history.Select(i => i).ToArray();
    }

    /// <summary>
    /// Find and Cancel are always enabled, and Replace, the primary action, follows replaceEnabled.
    /// All three are aligned right.
    /// </summary>
    public static DialogFooterAction[] CreateFindFooterActions(bool replaceEnabled) {
        return new DialogFooterAction[]
		{
			new DialogFooterAction
			{
				id = Find,
				label = FindCaption,
				actionType = DialogFooterActionType.Alternative,
				alignment = DialogFooterActionAlignment.Right,
				isEnabled = true
			},
			new DialogFooterAction
			{
				id = Replace,
				label = ReplaceCaption,
				actionType = DialogFooterActionType.Primary,
				alignment = DialogFooterActionAlignment.Right,
				isEnabled = replaceEnabled
			},
			new DialogFooterAction
			{
				id = Cancel,
				label = CancelCaption,
				actionType = DialogFooterActionType.Cancel,
				alignment = DialogFooterActionAlignment.Right,
				isEnabled = true
			}
		};
    }
}
