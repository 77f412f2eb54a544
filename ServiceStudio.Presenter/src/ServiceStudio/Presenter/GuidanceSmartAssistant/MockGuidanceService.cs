/*
 * An IGuidanceService that does nothing. IsAvailable is always false, Start completes at once, and
 * CancelActiveSearch has no effect. Both query methods throw NotImplementedException, so calling
 * them on this service fails.
 */
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStudio.Presenter.GuidanceSmartAssistant
{
    public class MockGuidanceService : IGuidanceService
    {
        public bool IsAvailable => false;

        public Task Start(CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }

        public void CancelActiveSearch()
        {
            
        }
        
        public Task<IGuidanceSuggestionsResponse> GetSuggestions(ESpace eSpace, Guid guidanceRequestId, string targetArea,
            string targetObjectKind, string targetObjectName, string helpId)
        {
            throw new NotImplementedException();
        }

        public Task<IGuidanceSearchResponse> GetSearchResults(ESpace eSpace, Guid guidanceRequestId, Guid searchId,
            string searchQuery, bool isFirstSearch)
        {
            throw new NotImplementedException();
        }
    }
}
