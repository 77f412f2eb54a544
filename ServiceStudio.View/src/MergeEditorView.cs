/*
 * Merge editor callbacks: the view pulls its merge data and reports feedback clicks and moves to
 * the next or previous difference, which carry no index.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate MergeData MergeEditorViewGetMergeDataEventHandler();

    public delegate void MergeEditorViewGiveUsFeedbackClickedEventHandler();

    public delegate void MergeEditorViewNextDifferenceClickedEventHandler();

    public delegate void MergeEditorViewPreviousDifferenceClickedEventHandler();
}
