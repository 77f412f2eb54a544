/*
 * Declares the contract for a guided assistance view. It has events for suggestions, search
 * results, search requests, result clicks, a looking-for-something-different button, how-to groups
 * and how-to links. It has flags for feedback and fetching, a starting search mode, and commands
 * to set fetching for a term, show the starting step and refresh suggestions or results.
 */
namespace ServiceStudio.View
{
    public interface IGuidedAssistanceViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IGuidedAssistanceView View { get; }

        event GuidedAssistanceViewGetSuggestionsEventHandler GetSuggestions;
        event GuidedAssistanceViewGetSearchResultsEventHandler GetSearchResults;
        event GuidedAssistanceViewSearchRequestedEventHandler SearchRequested;
        event GuidedAssistanceViewSearchResultItemClickedEventHandler SearchResultItemClicked;
        event GuidedAssistanceViewLookingForSomethingDifferentButtonClickedEventHandler LookingForSomethingDifferentButtonClicked;
        event GuidedAssistanceViewGetHowTosGroupsEventHandler GetHowTosGroups;
        event GuidedAssistanceViewHowTosLinkItemClickedEventHandler HowTosLinkItemClicked;

        bool IsFeedbackDisabled { get; set; }
        /// <summary>
        /// Fetching can be set by the IsFetchingResults property or by SetIsFetchingResults, which
        /// takes the search term.
        /// </summary>
        bool IsFetchingResults { get; set; }
        StartingSearchMode StartingSearchMode { get; set; }

        /*—————————————————————————————————————————————————————————————————————————*/
        /* METHODS */
        /*—————————————————————————————————————————————————————————————————————————*/
        void SetIsFetchingResults(string searchTerm);
        /// <summary>
        /// StartingSearchMode is settable, and ShowStartingSearchStep shows the step.
        /// </summary>
        void ShowStartingSearchStep();
        /// <summary>
        /// Suggestions and results each have a query event and a refresh command.
        /// </summary>
        void RefreshSuggestions();
        void RefreshSearchResults();
    }
}
