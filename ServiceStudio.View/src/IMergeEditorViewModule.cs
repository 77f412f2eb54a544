/*
 * Exposes the merge editor view, events for merge data, feedback and moving between differences, a
 * feedback switch, and calls to set the inner view and refresh the data.
 */
namespace ServiceStudio.View;

public interface IMergeEditorViewModule
{
    IMergeEditorView View { get; }

    event MergeEditorViewGetMergeDataEventHandler GetMergeData;
    event MergeEditorViewGiveUsFeedbackClickedEventHandler GiveUsFeedbackClicked;
    event MergeEditorViewPreviousDifferenceClickedEventHandler PreviousDifferenceClicked;
    event MergeEditorViewNextDifferenceClickedEventHandler NextDifferenceClicked;

    bool IsFeedbackDisabled { get; set; }

    void SetInnerView(string innerViewName);

    void RefreshMergeData();
}
