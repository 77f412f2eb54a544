/*
 * Data grid of FindResultsPaneEntry rows that holds find results, with replace and next/previous
 * navigation queries, list-boundary flags and a Closed event.
 */
using ServiceStudio.View;
namespace ServiceStudio.Presenter
{
    public interface IFindResultsPanePresenter : IFindResultsHolder, IDataGridEditorPresenter<FindResultsPaneEntry>
    {
        event System.Action      Closed;

        bool CanReplace { get; }
        bool CanSelectNext { get; }
        bool CanSelectPrevious { get; }
        bool ForFindUsages { get; }

        /// <summary>
        /// Unlike the Can* properties, these two flags are settable, so callers can mark a list
        /// boundary as reached.
        /// </summary>
        bool StartOfListReached { get; set; }
        bool EndOfListReached { get; set; }

        void Close(); 
        void ReplaceWith();
        void NavigateToResult(FindResultsPaneEntry entry);

        void SetUsagesHaveBeenReplaced();

    }
}
