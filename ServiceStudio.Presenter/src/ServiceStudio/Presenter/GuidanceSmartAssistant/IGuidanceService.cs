/*
 * Guidance assistant service. Start takes an optional cancellation token, and CancelActiveSearch
 * stops the running search. Suggestions and search results are fetched asynchronously for an
 * ESpace and a request id, and searches add a search id and a first-search flag.
 */
using ServiceStudio.Model;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStudio.Presenter.GuidanceSmartAssistant
{
    public interface IGuidanceService
    {
        bool IsAvailable { get; }

        Task Start(CancellationToken cancellationToken = default);
        void CancelActiveSearch();
        Task<IGuidanceSuggestionsResponse> GetSuggestions(ESpace eSpace, Guid guidanceRequestId, string targetArea, string targetObjectKind, string targetObjectName, string helpId);
        Task<IGuidanceSearchResponse> GetSearchResults(ESpace eSpace, Guid guidanceRequestId, Guid searchId, string searchQuery, bool isFirstSearch);
    }
}
