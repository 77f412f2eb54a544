/*
 * Stores authorization request info keyed by aggregator window and environment name. It supports
 * lookup, caching and clearing, and checks whether a login is already in progress for that pair.
 */
using BridaNia.Communication.Identity.Identity;

namespace ServiceStudio.Presenter.Login
{
    public interface IAuthorizationRequestsCache
    {
        bool TryGetValue(IAggregatorWindow window, string environment, out AuthorizationRequestInfo? authorizationRequestInfo);
        void CacheValue(IAggregatorWindow window, string environment, AuthorizationRequestInfo authorizationRequestInfo);
        bool IsLoginInProgressForTargetEnvironment(IAggregatorWindow window, string environment);
        void ClearValue(IAggregatorWindow window, string environment);
    }
}
