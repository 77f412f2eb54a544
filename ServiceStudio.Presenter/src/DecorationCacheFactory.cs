/*
 * Hands out one decoration cache per server host name and shares it across the process through a
 * concurrent dictionary. When the user setting disables decoration caching, a fresh disabled dummy
 * is returned instead and nothing is stored. Each real cache is backed by a file in the cache
 * directory, named after the host with invalid characters removed plus the ".cache" extension.
 */
using System.Collections.Concurrent;
using System.IO;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Presenter.AddRemoveReferences;
using BridaNia.Communication.Identity.Login;

internal static class DecorationCacheFactory {
    private const string CACHE_EXTENSION = ".cache";

    private static readonly ConcurrentDictionary<string, DecorationCache> serverDecorationCaches = new ConcurrentDictionary<string, DecorationCache>();
    private static string decorationCacheDir;

    /// <summary>
    /// Resolved on first access and reused for every later call.
    /// </summary>
    internal static string DecorationCacheDir => decorationCacheDir ??= ServiceStudio.Runtime.GetDecorationCacheDir();

    public static DecorationCache GetDummyDecorationCache()
    {
        return new DummyDecorationCache();
    }

    public static DecorationCache GetDecorationCache(IExtendedLoginInfo loginInfo)
    {
        if (ServiceStudio.UserSettings.Settings.Instance.DisableDecorationCache)
        {
            return new DummyDecorationCache();
        }

        var hostName = loginInfo.HostInfo.GetCompleteHostName();
        // The GetOrAdd value argument is evaluated before the call, so a new DecorationCache is
        // built on every request, but only the first instance stored for a host name is ever
        // returned.
        DecorationCache decorationCache = serverDecorationCaches.GetOrAdd(hostName,
            new DecorationCache(hostName, Path.Combine(DecorationCacheDir, StringUtils.WithoutInvalidChars(hostName) + CACHE_EXTENSION)));

        return decorationCache;
    }
}
