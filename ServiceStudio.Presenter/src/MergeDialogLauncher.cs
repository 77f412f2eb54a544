/*
 * Shows the modal merge dialog and reports how it ended. ShowMergeDialog creates the dialog and
 * the merge editor presenter, then wires handlers that share local state: the isMerging flag, the
 * current footer list and the result to return. When the editor switches view, the caption and
 * footer are rebuilt. Footer clicks either merge through MergeSaveAndPublish, close the dialog,
 * leave an inner editor or show help, and the Closing handler decides whether a close goes
 * through. The result starts as Cancel, and only a merge branch changes it.
 */
using ServiceStudio;
using ServiceStudio.Merge;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.Merge;
using ServiceStudio.View;

internal static class MergeDialogLauncher
{
    public const string MergeDialogId = "MergeDialog";
    private const string MergeEditorCaption = "MergeEditor";
    private const string Back = "Back";
    private const string Help = "Help";
    private const string Merge = "Merge";
    private const string MergeAndPublish = "MergeAndPublish";
    private const string Cancel = "Cancel";


    public static MergeOperationResult ShowMergeDialog(
        IAggregatorPresenter parentPresenter,
        string dialogCaption,
        MatchTree previewChangedDefinitionTree,
        string panelTitle,
        string panelSubtitle,
        bool isLocalModeMerge,
        bool hasModelChanges,
        Func<IMergeActionResult> action)
    {
        // Starts true; afterwards it mirrors the mustShowBackButton value from the last
        // CurrentEditorChanged event, and both the Closing handler and the footer builder read it.
        var isMerging = true;
        MergeOperationResult mergeOperationResult = MergeOperationResult.Cancel;

        (var mergeDialogPresenter, var mergeDialogView, var mergeEditorView) = parentPresenter.CreateDialog<IMergeEditorView>(StringResources.LookupString(197361), dialogCaption);
        mergeDialogView.Type = DialogType.Large;
        var mergeEditorPresenter = PresenterFactory.Current.CreateMergeEditorPresenter(
            StringResources.LookupString(261389),
            mergeDialogPresenter.AsEditorPresenter(),
            mergeEditorView,
            previewChangedDefinitionTree,
            panelTitle,
            panelSubtitle,
            action);

        // With isMerging true at this point, the back-button branch is built, so the fourth
        // argument, read only in the single-button branch, has no effect yet.
        var footerEntries = GetFooterActions(
            isLocalModeMerge,
            hasModelChanges,
            mergeEditorPresenter.ReadOnlyMode,
            false,
            isMerging);

        // Records the new back-button state, retitles the dialog and swaps in a new footer list,
        // then asks the view to refresh so that GetFooterActions hands out the new list.
        mergeEditorPresenter.CurrentEditorChanged += (isRunningMerge, mustShowBackButton, caption) =>
        {
            isMerging = mustShowBackButton;
            string mergeDialogCaption = GetMergeDialogCaption(dialogCaption, mustShowBackButton, caption);
            mergeDialogPresenter.View.Caption = mergeDialogCaption;
            footerEntries = GetFooterActions(
                isLocalModeMerge,
                hasModelChanges,
                mergeEditorPresenter.ReadOnlyMode,
                isRunningMerge,
                isMerging);

            mergeDialogView.RefreshFooter();
        };

        mergeDialogPresenter.Closing += e =>
        {
            // Closing without a positive result asks for confirmation first. Confirmed: the merge
            // metrics record a cancel and the dialog closes; otherwise it stays open.
            if (isMerging)
            {
                // A close with a positive DialogResult, as MergeSaveAndPublish issues, passes
                // straight through without a prompt.
                if (!e.DialogResult)
                {
                    var cancelOperation = Runtime.Instance.ShowMessage(parentPresenter, PresenterMessageId.Merge_CloseWindow,
                        mergeEditorView.Caption) == ShowMessageResult.Yes;

                    if (cancelOperation)
                        previewChangedDefinitionTree.MergeMetricsContext.CancelMerge();

                    e.Cancel = !cancelOperation;
                }
            }
            else
            {
                // Outside the merging state, any close attempt, whatever its result, only closes
                // the current inner editor, and the dialog stays open.
                mergeEditorPresenter.CloseCurrentEditor();
                e.Cancel = true;
            }
        };

        // The view pulls entries through this callback, which spreads whichever list was last
        // assigned into a new collection, so a rebuilt list shows up after RefreshFooter.
        mergeDialogView.GetFooterActions += () => [.. footerEntries];
        // Action ids are compared in order against looked-up resource strings; an id matching none
        // of them is ignored.
        mergeDialogView.FooterActionTriggered += actionId =>
        {
            if (actionId == StringResources.LookupString(261480))
            {
                // Both merge branches do nothing while the tree reports that it cannot merge, so
                // the result stays as it was; the second branch passes true so that it also
                // publishes.
                if (previewChangedDefinitionTree.CanMerge)
                    mergeOperationResult = MergeSaveAndPublish(parentPresenter, mergeDialogPresenter, mergeEditorPresenter, false);
            }
            else if (actionId == StringResources.LookupString(261474))
            {
                if (previewChangedDefinitionTree.CanMerge)
                    mergeOperationResult = MergeSaveAndPublish(parentPresenter, mergeDialogPresenter, mergeEditorPresenter, true);
            }
            else if (actionId == StringResources.LookupString(261490))
            {
                // Closing with a false result goes through the Closing handler, which may prompt
                // before the dialog actually closes.
                mergeDialogPresenter.Close(false);
            }
            else if (actionId == StringResources.LookupString(261515))
            {
                mergeEditorPresenter.CloseCurrentEditor();
            }
            else if (actionId == StringResources.LookupString(261518))
            {
                mergeEditorPresenter.AsPresenter().ShowHelpForPresenter();
            }
        };
        // Builds the first footer before the dialog is shown.
        mergeDialogView.RefreshFooter();

        // The value returned below is whatever the footer handler stored by the time DisplayModal
        // returns; without a successful merge it is still Cancel.
        mergeDialogPresenter.DisplayModal(false, null);
        return mergeOperationResult;
    }

    /// <summary>
    /// Runs the editor's merge and maps its outcome. Success closes the dialog with a positive
    /// result and returns Merge or MergeAndPublish according to isMergeAndPublish. A failure that
    /// carries an exception shows an error message with the exception text and also closes the
    /// dialog, while a failure without one leaves the dialog open. Both kinds of failure return
    /// Cancel.
    /// </summary>
    private static MergeOperationResult MergeSaveAndPublish(
        IAggregatorPresenter parentPresenter,
        IDialogPresenter dialogPresenter,
        IMergeEditorPresenter mergeEditorPresenter,
        bool isMergeAndPublish)
    {
        var mergeActionResult = mergeEditorPresenter.Merge(isMergeAndPublish);

        if (!mergeActionResult.Success)
        {
            if (mergeActionResult.Exception != null)
            {
                Runtime.Instance.ShowMessage(parentPresenter, PresenterMessageId.Merge_ErrorOccurredDuringMerge, mergeActionResult.Exception.ToString());
                dialogPresenter.Close(true);
            }
            return MergeOperationResult.Cancel;
        }

        dialogPresenter.Close(true);
        return isMergeAndPublish ? MergeOperationResult.MergeAndPublish : MergeOperationResult.Merge;
    }

    /// <summary>
    /// With the back button shown, the caption is the plain dialog caption; otherwise the selected
    /// tab's title is appended after a looked-up separator.
    /// </summary>
    private static string GetMergeDialogCaption(string dialogCaption, bool showBackButton, string selectedTabTitle)
    {
        if (showBackButton)
            return dialogCaption;

        return dialogCaption + StringResources.LookupString(261401) + selectedTabTitle;
    }

    /// <summary>
    /// Builds the footer for one of two states. With showBackButton, it lists a left-aligned
    /// default entry without a label, an entry for showSaveButton, an entry only when not
    /// read-only, and a primary entry whose label changes when read-only; showDeployButton swaps
    /// the Secondary and Tertiary styles of the two optional entries. Otherwise it lists one
    /// secondary entry whose label depends on hasModelChanges. For example, back button shown, no
    /// save button and read-only gives two entries: the left default one and the primary one.
    /// </summary>
    private static List<DialogFooterAction> GetFooterActions(bool showSaveButton, bool showDeployButton, bool isReadOnly, bool hasModelChanges, bool showBackButton)
    {
        var footerEntries = new List<DialogFooterAction>();

        if (showBackButton)
        {
            footerEntries.Add(new DialogFooterAction
            {
                id = StringResources.LookupString(261405),
                alignment = DialogFooterActionAlignment.Left,
                actionType = DialogFooterActionType.Default,
                isEnabled = true,
            });

            if (showSaveButton)
            {
                footerEntries.Add(new DialogFooterAction
                {
                    id = StringResources.LookupString(261392),
                    label = StringResources.LookupString(261408),
                    actionType = showDeployButton ? DialogFooterActionType.Tertiary : DialogFooterActionType.Secondary,
                    alignment = DialogFooterActionAlignment.Right,
                    isEnabled = true,
                });
            }

            if (!isReadOnly)
                footerEntries.Add(new DialogFooterAction
                {
                    id = StringResources.LookupString(261430),
                    label = StringResources.LookupString(261430),
                    actionType = showDeployButton ? DialogFooterActionType.Secondary : DialogFooterActionType.Tertiary,
                    alignment = DialogFooterActionAlignment.Right,
                    isEnabled = true,
                });

            footerEntries.Add(new DialogFooterAction
            {
                id = StringResources.LookupString(261448),
                label = isReadOnly ? StringResources.LookupString(261441) : StringResources.LookupString(261448),
                actionType = DialogFooterActionType.Primary,
                alignment = DialogFooterActionAlignment.Right,
                isEnabled = true,
            });
        }
        else
        {
            footerEntries.Add(new DialogFooterAction
            {
                id = StringResources.LookupString(261467),
                label = hasModelChanges ? StringResources.LookupString(261467) : StringResources.LookupString(261470),
                actionType = DialogFooterActionType.Secondary,
                alignment = DialogFooterActionAlignment.Right,
                isEnabled = true,
            });
        }

        return footerEntries;
    }

}
