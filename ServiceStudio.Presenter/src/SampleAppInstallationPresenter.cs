/*
 * Drives the sample-app installation dialog by turning stage reports into one weighted progress
 * value and by wiring the dialog's links and buttons. The constructor sets the name, links and
 * video telemetry on the view. Callers register the apps through ReportProgressInfos, and
 * ReportInstallProgress then folds each stage value into currentPercentage and pushes it to the
 * view. OnInstallCompleted forces 100. Links are only shown or clicked through when they parse as
 * absolute URIs with an accepted scheme; otherwise a statistics event records the missing link.
 */
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

internal class SampleAppInstallationPresenter : ISampleInstallationPresenter
{
    private const string SampleAppsFeatureName = "SampleApps";
    /// <summary>
    /// Stage weights sum to 1.0, so stage values in the 0 to 1 range give a currentPercentage in
    /// that range and an OverallPercentage of 0 to 100.
    /// </summary>
    private const double StageDependenciesAnalysis = 0.1;
    private const double StagePreparingApp = 0.1;
    private const double StageAppsInstalling = 0.8;

    /// <summary>
    /// The next three fields hold the latest value per stage. The apps stage holds the mean of all
    /// registered apps' progress.
    /// </summary>
    private double dependencyAnalysisPercentage;
    private double preparingAppPercentage;
    private double appsInstallingPercentage;
    private double currentPercentage;

    /// <summary>
    /// Null until ReportProgressInfos first runs. Until then, app-stage reports and
    /// IsSampleInstalled find no app.
    /// </summary>
    private IList<AppInstallationProgressInfo> appsInstallationProgressInfo = null;

    private readonly IInstallationView installationView;

    public double OverallPercentage => currentPercentage * 100;

    // How far the installation got, in percent.
    public double Progress => OverallPercentage;

    public SampleAppInstallationPresenter(string applicationName, string documentationURL, string videoURL,
        string livePreviewUrl, IInstallationView installationView)
    {
        this.installationView = installationView;

        this.installationView.ApplicationName = applicationName;
        SetupLinks(applicationName, documentationURL, videoURL, livePreviewUrl);

        // The handlers capture applicationName and videoURL, so later telemetry always reports the
        // values given here.
        this.installationView.LogVideoEvent += videoEvent => {

            LogVideoEvent(videoEvent, applicationName, videoURL);
        };
        this.installationView.LogVideoError += videoError => {

            // Errors are logged under a fixed event string, and the view's error text goes into
            // the optional extra parameter.
            LogVideoEvent(StringResources.LookupString(58008), applicationName, videoURL, videoError);
        };
    }

    /// <summary>
    /// Each call updates one stage, recomputes the weighted total and sends it to the view. The
    /// exception is an apps-stage report that does not raise an app's progress: it returns without
    /// recomputing or updating the view.
    /// </summary>
    public void ReportInstallProgress(string appKey, SampleAppInstallationProgressStage progressStage , double value)
    {
        switch (progressStage)
        {
            case SampleAppInstallationProgressStage.DependencyAnalysis:
                dependencyAnalysisPercentage = value;
                break;
            case SampleAppInstallationProgressStage.PreparingApp:
                preparingAppPercentage = value;
                break;
            case SampleAppInstallationProgressStage.AppsInstallation:
                // Once apps are installing, the earlier stages count as done even if they were
                // never reported.
                if (dependencyAnalysisPercentage == 0) dependencyAnalysisPercentage = 1;

                if(preparingAppPercentage == 0) preparingAppPercentage = 1;

                AppInstallationProgressInfo targetApp = this.appsInstallationProgressInfo?.Where(x => x.AppKey == appKey).FirstOrDefault();

                // An unknown app key still falls through to the recompute below, so the view is
                // refreshed with unchanged totals.
                if (targetApp is null)
                {
                    break;
                }

                // Progress per app only moves forward. A repeated or lower value is ignored.
                if (value > targetApp.Progress)
                {
                    this.appsInstallationProgressInfo.Where(x => x.AppKey == appKey).FirstOrDefault().Progress = value;
                }
                else
                {
                    return;
                }
                // The list is non-empty here because targetApp was found in it. For example, two
                // apps at 0.5 and 0 average 0.25.
                appsInstallingPercentage = appsInstallationProgressInfo.Sum(x => x.Progress);
                appsInstallingPercentage = appsInstallingPercentage / appsInstallationProgressInfo.Count();

                break;
        }

        // Continuing the example with both early stages at 1: 0.1 + 0.1 + 0.25 × 0.8 = 0.4, shown
        // as 40.
        currentPercentage = (dependencyAnalysisPercentage * StageDependenciesAnalysis)
                            + (preparingAppPercentage * StagePreparingApp)
                            + (appsInstallingPercentage * StageAppsInstalling);

        installationView.UpdatePercentage(OverallPercentage);
    }

    public void ReportProgressInfos(IEnumerable<AppInstallationProgressInfo> appsInstallationProgressInfo)
    {
        // Lists from repeated calls accumulate; the existing entries are never cleared or
        // deduplicated here.
        this.appsInstallationProgressInfo ??= new List<AppInstallationProgressInfo>();
        this.appsInstallationProgressInfo.AddRange(appsInstallationProgressInfo);
    }

    public void OnInstallCompleted()
    {
        installationView.UpdatePercentage(100);
        installationView.InstallationFinished();
    }

    /// <summary>
    /// Returns true as soon as the key was registered through ReportProgressInfos, regardless of
    /// its progress.
    /// </summary>
    public bool IsSampleInstalled(string appKey)
    {
        return appsInstallationProgressInfo?.Any(x => x.AppKey == appKey) ?? false;
    }

    private void OpenURL(string address, string link)
    {
        ServiceStudio.Runtime.Instance.Open(link);

        string name = StringResources.LookupString(58294);

        // Records which link was opened, together with the application name passed as address.
        TelemetryParameters parameters = new TelemetryParameters()
                                         {
                                             { StringResources.LookupString(58324), StringResources.LookupString(58338) },
                                             { StringResources.LookupString(58367), address },
                                             { StringResources.LookupString(58359), link }
                                         };

        SSTelemetry.SystemEvent.Generic(name, parameters: parameters);
    }

    /// <summary>
    /// Each call adds another subscription, so calling it twice runs both callbacks twice per
    /// click.
    /// </summary>
    public void ShowInstallPrompt(Action onOpenInBrowser, Action onCustomizeApp)
    {
        installationView.OpenInBrowserClicked += () => onOpenInBrowser.Invoke();
        installationView.CustomizeAppClicked += () => onCustomizeApp.Invoke();
    }

    private void SetupLinks(string address, string documentationLink, string videoLink, string livePreviewLink)
    {
        // Documentation and live-preview links get both a click handler and a visibility flag. The
        // video link only gets its URL set, with no visibility flag.
        if (HasValidLink(documentationLink, Uri.UriSchemeHttps))
        {
            installationView.DocumentationLinkClicked += () => OpenURL(address, documentationLink);
            installationView.ShowDocumentationLink = true;
        }
        else
        {
           installationView.ShowDocumentationLink = false;

           LogInsalidLinkAvaliability(address, StringResources.LookupString(58200), documentationLink, StringResources.LookupString(58222));
        }

        // Video links may be http or https, while documentation and live preview require
        // https.
        if (HasValidLink(videoLink, Uri.UriSchemeHttps) || HasValidLink(videoLink, Uri.UriSchemeHttp))
        {
            installationView.VideoUrl = videoLink;
        }
        else
        {
            LogInsalidLinkAvaliability(address, StringResources.LookupString(58230), videoLink, StringResources.LookupString(58252));
        }

        if (HasValidLink(livePreviewLink, Uri.UriSchemeHttps))
        {
            installationView.LivePreviewClicked += () => OpenURL(address, livePreviewLink);
            installationView.ShowLivePreviewLink = true;
        }
        else
        {
            installationView.ShowLivePreviewLink = false;

            LogInsalidLinkAvaliability(address, StringResources.LookupString(58268), livePreviewLink,
                                                           StringResources.LookupString(58284));
        }
    }

    /// <summary>
    /// With a null or empty scheme, any absolute URI passes. Otherwise the parsed scheme must equal
    /// the given scheme string exactly.
    /// </summary>
    private bool HasValidLink(string link, string scheme = null)
    {
        bool result = Uri.TryCreate(link, UriKind.Absolute, out Uri uri);

        return result && (scheme.IsNullOrEmpty() || uri.Scheme == scheme);
    }

    /// <summary>
    /// The link parameter is keyed by a per-link name, so each missing link is distinguishable in
    /// the statistics.
    /// </summary>
    private void LogInsalidLinkAvaliability(string address, string linkKey, string link, string featureName)
    {
        string name = StringResources.LookupString(57862);

        TelemetryParameters parameters = new TelemetryParameters()
                                        {
                                            { linkKey, link },
                                            { StringResources.LookupString(57875), address },
                                        };

        SSTelemetry.Statistics.Generic(name, parameters, featureName);
    }

    private void LogVideoEvent(string videoEvent, string address, string videoURL, string parameters = null)
    {
        string name = StringResources.LookupString(57993);

        // Captures the view's remaining time and the current overall percentage at the moment of
        // the video event.
        TelemetryParameters actionParameters = new TelemetryParameters
        {
            { StringResources.LookupString(57891), StringResources.LookupString(57913) },
            { StringResources.LookupString(57910), videoURL },
            { StringResources.LookupString(57933), videoEvent },
            { StringResources.LookupString(57946), address },
            { StringResources.LookupString(57938), installationView.GetTimeLeft() },
            { StringResources.LookupString(57961), OverallPercentage },
        };

        if (parameters != null) actionParameters.Add(StringResources.LookupString(57982), parameters);

        SSTelemetry.SystemEvent.Generic(name, parameters: actionParameters);
    }
}
