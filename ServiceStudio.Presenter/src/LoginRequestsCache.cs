/*
 * Remembers pending authorization requests in memory at two levels: an outer map keyed by the
 * aggregator window's Id and, per window, an inner map keyed by the sanitized environment
 * hostname. Every public method treats a null or empty environment as absent, sanitizes the
 * hostname, then fetches or creates the window's inner map before acting on it. Even reads
 * therefore leave an empty inner map behind for a window not seen before. Both levels are
 * concurrent dictionaries, so calls from several threads do not corrupt the maps.
 */
using BridaNia.Communication.Identity;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Login;
using System.Collections.Concurrent;
using ServiceStudio.Common;
using ServiceStudio.CrashAPI;
using Identity = BridaNia.Communication.Identity.Identity;

class LoginRequestsCache : IAuthorizationRequestsCache
{
    /// <summary>
    /// Process-wide instance; the private protected setter means only derived classes in the same
    /// assembly can replace it.
    /// </summary>
    public static IAuthorizationRequestsCache Default { get; private protected set; } = new LoginRequestsCache();

    public bool TryGetValue(IAggregatorWindow window, string environment, out Identity.AuthorizationRequestInfo authorizationRequestInfo)
    {
        if (string.IsNullOrEmpty(environment))
        {
            authorizationRequestInfo = null;
            return false;
        }

        var sanitizedEnvironment = HostInfoUtils.SanitizeHostname(environment);
        // GetOrAdd builds a fresh inner dictionary on every call but stores it only if the window
        // had none; the lookup returns false with a null out value when the environment is not
        // cached.
        return authRequestCache.GetOrAdd(GetAggregatorWindowForAuthRequestKey(window), new ConcurrentDictionary<string, Identity.AuthorizationRequestInfo>()).TryGetValue(sanitizedEnvironment, out authorizationRequestInfo);
    }

    public void CacheValue(IAggregatorWindow window, string environment, Identity.AuthorizationRequestInfo authorizationRequestInfo)
    {
        if (string.IsNullOrEmpty(environment))
        {
            return;
        }

        var sanitizedEnvironment = HostInfoUtils.SanitizeHostname(environment);
        // The indexer overwrites any request already cached for the same window and environment.
        authRequestCache.GetOrAdd(GetAggregatorWindowForAuthRequestKey(window), new ConcurrentDictionary<string, Identity.AuthorizationRequestInfo>())[sanitizedEnvironment] = authorizationRequestInfo;
    }

    public bool IsLoginInProgressForTargetEnvironment(IAggregatorWindow window, string environment)
    {
        if (string.IsNullOrEmpty(environment))
        {
            return false;
        }

        var sanitizedEnvironment = HostInfoUtils.SanitizeHostname(environment);
        // Only presence is checked, so an entry counts as a login in progress even if its cached
        // value is null.
        return this.authRequestCache.GetOrAdd(GetAggregatorWindowForAuthRequestKey(window), new ConcurrentDictionary<string, Identity.AuthorizationRequestInfo>()).ContainsKey(sanitizedEnvironment);
    }

    public void ClearValue(IAggregatorWindow window, string environment)
    {
        if (string.IsNullOrEmpty(environment))
        {
            return;
        }

        var sanitizedEnvironment = HostInfoUtils.SanitizeHostname(environment);
        // Removing an environment that is not cached is a no-op.
        authRequestCache.GetOrAdd(GetAggregatorWindowForAuthRequestKey(window), new ConcurrentDictionary<string, Identity.AuthorizationRequestInfo>()).TryRemove(sanitizedEnvironment, out _);
    }

    /// <summary>
    /// A window that is not an AbstractPresenter makes the cast throw; the error is reported
    /// silently under the cache's telemetry tag and the key stays string.Empty, so all such windows
    /// share one inner map.
    /// </summary>
    private static string GetAggregatorWindowForAuthRequestKey(IAggregatorWindow window)
    {
        string aggregatorWindowId = string.Empty;

        ServiceStudio.CrashAPI.Safe.Action(() =>
        {
            if (!(window is AbstractPresenter aggregator))
            {
                throw new System.InvalidCastException(PresenterTelemetryTags.ErrorCastingIAggregatorWindowToAbstractPresenter);
            }
            aggregatorWindowId = aggregator.Id;
        }).ExecuteWithSilentErrorHandling(PresenterTelemetryTags.AuthorizationRequestsCache, ExceptionType.ExceptionExceptionCannotCast);

        return aggregatorWindowId;
    }

    private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, Identity.AuthorizationRequestInfo>> authRequestCache = new ConcurrentDictionary<string, ConcurrentDictionary<string, Identity.AuthorizationRequestInfo>>();
}

/// <summary>
/// Telemetry names and messages the login request cache reports its errors under.
/// </summary>
internal static class PresenterTelemetryTags
{
    internal const string AuthorizationRequestsCache = "AuthorizationRequestsCache"; // chosen: the tree holds no value for this
    internal const string ErrorCastingIAggregatorWindowToAbstractPresenter = "The aggregator window is not an AbstractPresenter."; // chosen: the tree holds no value for this
}
