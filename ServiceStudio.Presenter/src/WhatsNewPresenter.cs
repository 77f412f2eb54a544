using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Newtonsoft.Json;
using BridaNia.Communication.Rest;
using BridaNia.RuntimeCommon;

using ServiceStudio;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API.Services;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;

internal class WhatsNewPresenter
{
    public static readonly WhatsNewPresenter Instance = new();
    
    private static readonly Regex VersionRegex = new Regex(@"\d+\.\d+\.\d+", RegexOptions.Compiled);

    private static string LastWhatsNewSource = string.Empty;
    
    protected IDialogPresenter? DialogPresenter;
    protected IWhatsNewView? WhatsNewView;
    private static Stopwatch? whatsNewStopWatch;

    private bool? IsContentPublishedSuccessfully;

    /// <summary>
    /// Triggered whenever the information about the What's New content has changed.
    /// </summary>
    public event Action? ContentChanged;

    protected TimeSpan DbCheckRetryDelay = TimeSpan.FromMinutes(20);
    
    protected TimeSpan CallHomeHttpTimeout = TimeSpan.FromSeconds(120);

    protected int MaxDbRetriesPerDay = 3;

    protected WhatsNewPresenter() => FeaturesProvider.ValuesChanged += FeaturesValuesChanged;

    /// <summary>
    /// Builds the URI endpoint for the What's New call home, for the specified version.
    /// </summary>
    /// <param name="version">The version to be sent when checking for available What's New content.</param>
    private static Uri GetWhatsNewUri(Version version)
    {
        return new Uri(StringResources.LookupString(83783) + version);
    }
    
    /// <summary>
    /// Checks for the available What's New content, retrying after a delay while the
    /// check does not succeed, up to a maximum number of retries.
    /// </summary>
    /// <returns>
    /// The task that performs the check.
    /// </returns>
    public Task CheckConnectionAsync(IServerCommunicationsServicesProvider? communicationsProvider)
    {
        var mRestService = communicationsProvider?.RestService;
        return TaskRunnerProvider.Instance.Run(async () =>
        {
            bool callSuccess()
            {
                // Any exception is reported silently and treated as a failed attempt, so the loop
                // keeps retrying.
                var mIsSuccessful = Safe.Function(() =>
                {
                    var mResult = mRestService!.Get(new HttpRequestParameters(GetWhatsNewUri(ServiceStudio.Common.Versioning.Version)));
                    if (mResult == null || !mResult.IsSuccessStatusCode)
                    {
                        return false;
                    }

                    var mDeserializedObject = JsonConvert.DeserializeObject<FeaturesObject>(mResult.Content.ReadAsStringAsync().Result);
                    if (mDeserializedObject == null || (mDeserializedObject.Features != null && !HasOnlyValidRedirects(mDeserializedObject)))
                    {
                        return false;
                    }

                    // The latest content takes the raw server object; the cache is then rebuilt
                    // from it by UpdateCachedFeatures, which filters dismissed features.
                    LatestFeaturesContent = mDeserializedObject;
                    UpdateCachedFeatures();
                    return true;
                }).OnError(_ => false)
                    .ExecuteWithSilentErrorHandling(StringResources.LookupString(83486), ExceptionType.HttpOther);

                return mIsSuccessful;
            }

            var mRetryCount = 0;
            while (true)
            {
                if (callSuccess())
                {
                    break;
                }

                // The delay also runs after the last failed attempt, before giving up, so with 3
                // retries and 20 minutes the task ends about 60 minutes after the first failure.
                await Task.Delay(DbCheckRetryDelay);

                // The count is checked after the delay, so MaxDbRetriesPerDay is the total number
                // of attempts, not retries after the first.
                if (++mRetryCount >= MaxDbRetriesPerDay)
                {
                    break;
                }
            }
        });
    }

    internal static bool HasOnlyValidRedirects(FeaturesObject featureObject) => AllRedirectLinksValid(featureObject);

    internal static bool AllRedirectLinksValid(FeaturesObject featuredVersion)
    {
        foreach (var feature in featuredVersion.Features)
        {
            if (StringUtils.IsEmpty(feature.RedirectLink)) continue;

            // Absolute links are required and their authority must end with the domain; empty
            // links are allowed.
            if (!Uri.TryCreate(feature.RedirectLink, UriKind.Absolute, out Uri uri) || !uri.Authority.EndsWith(CallHomeCommunications.BridaNiaDomain))
            {
                return false;
            }
        }

        return true;
    }

    public IDialogWindowView ShowWhatsNewDialog(ITopLevelPresenter presenter, string sourceLabel = "toolbar_icon")
    {
        IDialogWindowView? lDialogWindowView = OpenDialog(presenter, sourceLabel, null);

        // Opening the dialog marks the current content as seen; the toolbar is redrawn only when
        // the stored state actually changed.
        if (RefreshMainToolBarIcon())
        {
            presenter.RefreshMainToolBar();
        }

        return lDialogWindowView;
    }
    
    internal IDialogWindowView OpenDialog(ITopLevelPresenter presenter, string sourceLabel, FeaturesObject? forcedFeaturesContent)
    {
        // Only one dialog exists at a time; a second request brings the open one forward and
        // ignores the new source label and forced content.
        if (DialogPresenter != null)
        {
            DialogPresenter.Activate();
            return DialogPresenter.View;
        }
        
        var (lDialogPresenter, lDialogView, lWhatsNewView) = presenter.CreateDialog<IWhatsNewView>("CL_WhatsNewDialog", "InAppNotifications");

        lDialogView.Type = ServiceStudio.View.DialogType.Default;
        lWhatsNewView.ShowHideWhatsNewOnStartupCheckbox = FeaturesProvider.Values.WhatsNew_ShowOnStartup;
        lWhatsNewView.HideWhatsNewOnStartup = Settings.Instance.HideWhatsNewOnStartup;
        lWhatsNewView.ToggleHideWhatsNewOnStartup += ToggleHideWhatsNewMessageHandler;
        // Content is read when the view asks for it, so it reflects the cache at that moment
        // unless forced content was given.
        lWhatsNewView.GetWhatsNew += () => GetWhatsNewFeatures(forcedFeaturesContent ?? CachedFeaturesContent!);
        
        lDialogPresenter.Closed += WhatsNewClosed;
        
        DialogPresenter = lDialogPresenter;
        WhatsNewView = lWhatsNewView;
        // Stored for the close telemetry, which reports how the dialog was opened.
        LastWhatsNewSource = sourceLabel;
        
        lWhatsNewView.Load();

        // Started just before Display so the reported duration covers only the time the dialog is
        // shown.
        whatsNewStopWatch = Stopwatch.StartNew();
        lDialogPresenter.Display();

        return lDialogPresenter.View;
    }

    private void WhatsNewClosed()
    {
        whatsNewStopWatch!.Stop();

        TelemetryParameters lTelemParams = new();

        lTelemParams[StringResources.LookupString(83933)] = Settings.Instance.HideWhatsNewOnStartup;
        lTelemParams[StringResources.LookupString(83943)] = whatsNewStopWatch.ElapsedMilliseconds;
        lTelemParams[StringResources.LookupString(83955)] = LastWhatsNewSource;
        
        SSTelemetry.Statistics.Generic(StringResources.LookupString(83902), lTelemParams);

        // Clearing the presenter lets the next request create a fresh dialog instead of activating
        // the closed one.
        DialogPresenter!.Closed -= WhatsNewClosed;
        DialogPresenter = null;

        WhatsNewView = null;
    }

    private void ToggleHideWhatsNewMessageHandler() => Settings.Instance.HideWhatsNewOnStartup = !Settings.Instance.HideWhatsNewOnStartup;

    private FeatureProperties[] GetWhatsNewFeatures(FeaturesObject featuresObject)
    {
        // Features must be non-null here; the array keeps the source order and length.
        var whatsNewFeatures =
            new FeatureProperties[featuresObject.Features!.Length];
        
        var i = 0;
        
        foreach (var lFeature in featuresObject.Features!)
        {
            whatsNewFeatures[i++] =
                new FeatureProperties
                {
                    img = lFeature.Img,
                    desc = lFeature.Desc,
                    redirectLink = lFeature.RedirectLink,
                    redirectLabel = lFeature.RedirectLabel
                };
        }

        return whatsNewFeatures;
    }

    /// <summary>
    /// Handles locally dismissed features. Checks if a feature is time limited using
    /// FTUuid property. If Feature has a string in FTUuid property then it means that it is
    /// time limited and should be handled.
    /// </summary>
    /// <param name="feature">Feature to check</param>
    /// <returns>True if feature is time limited and user dismissed it before, false otherwise</returns>
    private static bool IsFeatureDismissed(Feature feature)
    {
        // A feature is dismissed when its uuid maps to false in the feature values; features
        // without a uuid are never dismissed.
        return !StringUtils.IsEmpty(feature.FTUuid) &&
               !FeaturesProvider.GetValue<bool>(feature.FTUuid!);
    }

    /// <summary>
    /// Gets the hash set of all time-limited features
    /// </summary>
    /// <returns>Hash set of FTUuid of all time-limited features</returns>
    private HashSet<string> GetTimeLimitedFeaturesUuids()
    {
        if (CachedFeaturesContent?.Features == null)
            return new HashSet<string>();
        return CachedFeaturesContent.Features.Where(f => !StringUtils.IsEmpty(f.FTUuid))
            .Select(f => f.FTUuid!).ToHashSet();
    }

    /// <summary>
    /// Used to parse content version
    /// </summary>
    /// <param name="versionCandidate">String to be parsed to version object</param>
    /// <param name="version">Content version</param>
    private static bool TryGetContentVersion(string? versionCandidate, out Version? version)
    {
        version = null;
        while (true)
        {
            if (string.IsNullOrEmpty(versionCandidate))
            {
                return false;
            }

            // Only the first x.y.z match counts, e.g. "content-2.3.10-b" gives 2.3.10; a candidate
            // without three numeric parts fails.
            var match = VersionRegex.Match(versionCandidate);
            if (match.Success)
            {
                return Version.TryParse(match.Value, out version);
            }

            break;
        }

        return false;
    }

    /// <summary>
    /// Updates the version of the cached content, removing all features that were seen in the previous version or filtered for different reasons
    /// This will likely not produce any useful result if failed to retrieve latest version of content information from the server
    /// </summary>
    private void UpdateCachedFeatures()
    {
        // Without server content the cache is cleared too, so HasFeatures becomes false and
        // nothing is shown.
        if (LatestFeaturesContent?.Features == null)
        {
            CachedFeaturesContent = null;
            IsContentPublishedSuccessfully = null;
            return;
        }

        var featuresExist = CachedFeaturesContent != null;
        var previousGuid = CachedFeaturesContent?.Guid;
        var previousTimeLimitedFeaturesUuids = GetTimeLimitedFeaturesUuids();

        // Dismissed features are dropped from the cache, which changes the uuid set compared above
        // and so triggers a refresh.
        var newFeatures = LatestFeaturesContent.Features!
            .Where(feature => !IsFeatureDismissed(feature)).ToArray();

        CachedFeaturesContent = new FeaturesObject
        {
            Features = newFeatures,
            Guid = LatestFeaturesContent.Guid
        };
        
        var newTimeLimitedFeaturesUuids = GetTimeLimitedFeaturesUuids();
        
        // Unchanged content with the same time-limited uuids needs no refresh or event; a first
        // load (no previous cache) always goes on.
        if (featuresExist && CachedFeaturesContent.Guid == previousGuid && newTimeLimitedFeaturesUuids.SetEquals(previousTimeLimitedFeaturesUuids))
        {
            return;
        }
        
        if (WhatsNewView != null)
        {
            WhatsNewView.RefreshContent();
            RefreshMainToolBarIcon();
        }

        IsContentPublishedSuccessfully = null;

        ContentChanged?.Invoke();
    }

    private void FeaturesValuesChanged(Dictionary<string, bool> values) => UpdateCachedFeatures();

    private bool RefreshMainToolBarIcon()
    {
        WhatsNewSeenState whatsNewSeenState =
            Settings.Instance.WhatsNewSeenState;
        
        while (true)
        {
            var currentGuid = CachedFeaturesContent?.Guid;
            var seenGuid = whatsNewSeenState.ContentGuid;

            // When the seen content has a newer version than the current content, the toolbar
            // state is left untouched so older content never overwrites a newer seen state.
            if (seenGuid != currentGuid && TryGetContentVersion(whatsNewSeenState?.ContentGuid, out Version? seenVersion) && TryGetContentVersion(currentGuid, out Version? currentVersion) && seenVersion > currentVersion)
            {
                return false;
            }

            var availableFeaturesUuids = GetTimeLimitedFeaturesUuids();
            
            // Seen uuids are merged only for the same content, so uuids seen earlier stay recorded
            // even after they are dismissed and drop out of the cache.
            if (seenGuid == currentGuid)
            {
                availableFeaturesUuids.UnionWith(whatsNewSeenState.SeenFTUuids);
            }
            
            if (seenGuid == currentGuid)
            {
                // Nothing new is visible, so the stored state is left unchanged and the caller
                // does not refresh the toolbar.
                if (availableFeaturesUuids.SetEquals(whatsNewSeenState.SeenFTUuids))
                {
                    return false;
                }
            }

            Settings.Instance.WhatsNewSeenState = new WhatsNewSeenState
            {
                ContentGuid = currentGuid,
                SeenFTUuids = availableFeaturesUuids
            };

            break;
        }

        // Resets the cached result so IsSeenStateCached recomputes against the new stored seen
        // state.
        IsContentPublishedSuccessfully = null;
        
        return true;
    }

    /// <summary>
    /// Gets whether the WhatsNew has already been seen, computing it once and caching the result until the content or its seen state changes.
    /// </summary>
    public bool IsSeenStateCached
    {
        get
        {
            // Computed lazily and kept until content or seen state changes reset it to null.
            if (!IsContentPublishedSuccessfully.HasValue)
            {
                IsContentPublishedSuccessfully = HasBeenSeen();
            }

            return IsContentPublishedSuccessfully.Value;
        }
    }
    
    /// <summary>
    /// Gets whether the WhatsNew has already been seen, i.e. the seen state of the WhatsNew is up to date and therefore seeing it again is redundant.
    /// If the WhatsNew has already been seen, there is no need to bother the designer with the WhatsNew.
    /// </summary>
    private bool HasBeenSeen()
    {
        if (CachedFeaturesContent == null)
        {
            return false;
        }
        
        WhatsNewSeenState whatsNewState =
            Settings.Instance.WhatsNewSeenState;
        
        if (!string.IsNullOrEmpty(whatsNewState?.ContentGuid))
        {
            if (whatsNewState!.ContentGuid == CachedFeaturesContent.Guid)
            {
                // With the same content, it counts as seen only if every time-limited uuid was
                // recorded; an absent set counts as empty, so any uuid makes it unseen.
                return GetTimeLimitedFeaturesUuids().IsSubsetOf(whatsNewState.SeenFTUuids ?? new HashSet<string>());
            }

            if (TryGetContentVersion(whatsNewState.ContentGuid, out Version? currentVersion))
            {
                // A stored seen version newer than the cached content counts as seen, e.g. seen
                // "1.2.0" against content "1.1.5".
                if (TryGetContentVersion(CachedFeaturesContent.Guid, out Version? newVersion) && currentVersion > newVersion)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private FeaturesObject? LatestFeaturesContent { get; set; }

    private FeaturesObject? CachedFeaturesContent { get; set; }

    /// <summary>
    /// Gets whether there are cached What's New features to display.
    /// </summary>
    public bool HasFeatures => CachedFeaturesContent?.Features?.Length > 0;

    /// <summary>
    /// Gets whether the WhatsNew alert should be displayed.
    /// </summary>
    public bool ShouldShowWhatsNew
    {
        get
        {
            bool mIsAlertDisplayed = FeaturesProvider.Values.WhatsNew_ShowOnStartup;

            if (!mIsAlertDisplayed)
            {
                return false;
            }

            bool mIsWhatNewHidden = Settings.Instance.HideWhatsNewOnStartup;

            if (mIsWhatNewHidden)
            {
                return false;
            }

            if (!HasFeatures)
            {
                return false;
            }

            if (IsSeenStateCached)
            {
                return false;
            }

            // The alert is never shown in the first session, even when every other condition
            // allows it.
            return !Runtime.Instance.IsFirstSession;
        }
    }

    [Serializable]
    internal class FeaturesObject
    {
        public Feature[]? Features { get; set; }
        public string? Guid { get; set; }
    }

    [Serializable]
    internal class Feature
    {
        public string? Img { get; set; }
        public string? Desc { get; set; }
        public string? RedirectLink { get; set; }
        public string? RedirectLabel { get; set; }

        /// <summary>
        /// Optional field for whenever a feature is tracked locally, i.e. can be dismissed by the user.
        /// </summary>
        public string? FTUuid { get; set; }
    }
}
