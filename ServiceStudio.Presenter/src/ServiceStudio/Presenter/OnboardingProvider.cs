/*
 * Keeps a process-wide registry of onboarding providers and picks the one to use for a guided tour
 * type. Providers register through Register, and GetOnboardingFor returns a registered provider
 * whose AppliesTo accepts the type, or null when none does. TutorialOnboardingProvider is one such
 * provider. It maps a tour's parameters to a use case and a tutorial app name, and maps that app
 * name to a tutorial video URL.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.Presenter.StartFromAppUseCase;

namespace ServiceStudio.Presenter
{
    public static class OnboardingProvider
    {
        private static readonly HashSet<IOnboardingProvider> OnboardingProviders = new();

        public static void Register(IOnboardingProvider onboardingProvider)
        {
            // Only AutoRegistryType instances are accepted, checked by MustBe before the set is
            // touched.
            onboardingProvider.MustBe<AutoRegistryType>();

            // Registration locks on typeof(EditorRegistry), so it is serialized with any other
            // code taking that same lock. HashSet.Add returns false for a provider already
            // present, and that result goes through AndCheckResult.
            lock (typeof(EditorRegistry))
            {
                OnboardingProviders.Add(onboardingProvider).AndCheckResult();
            }
        }

        public static IOnboardingProvider GetOnboardingFor(GuidedTourType guidedTourType)
        {
            // HashSet enumeration order is not tied to registration order. If several providers
            // apply to one type, the order of Register calls does not decide which one is
            // returned.
            return OnboardingProviders.FirstOrDefault(onboardingProvider => onboardingProvider.AppliesTo(guidedTourType));
        }
    }
}

/// <summary>
/// Supplies tutorial videos for the Onboarding tour on a first session, only while both onboarding
/// feature flags are on.
/// </summary>
internal class TutorialOnboardingProvider : OnboardingProviderBase<TutorialOnboardingProvider>
{
    private const string unsupportedVideosHost = "http://publicvideo.videos.example/SAUCEVIDEOS/";

    /// <summary>
    /// Maps app name keys to tutorial video URLs; keys are matched case-sensitively by the default
    /// comparer. ResolveDialogVersion reads this map.
    /// </summary>
    private static readonly Dictionary<string, string>
        OnboardingVideoUrls = new()
        {
            { "StartFromMobileApp", $"{unsupportedVideosHost}MobileAppDesignerOverview/MobileDevelopmentWithBridaNia.mp4" },
            { "TopCRM", $"{unsupportedVideosHost}TopCRM_VideoTutorial/TopCRM_VideoTutorial.mp4" },
            { "BookingsIntegrationWithSalesforce", $"{unsupportedVideosHost}BookingsIntegrationWithSalesforce_VideoTutorial/BookingsIntegrationWithSalesforce_VideoTutorial.mp4" },
            { "BookingsStartFromNewDatabase", $"{unsupportedVideosHost}BookingsStartFromNewDatabase/BookingsStartFromNewDatabase.mp4" },
            { "BookingsStartFromExistingDatabase", $"{unsupportedVideosHost}BookingsStartFromDatabase_VideoTutorial/BookingsStartFromDatabase_VideoTutorial.mp4" },
            { "StartFromExisitngServices", $"{unsupportedVideosHost}Start-From-Existing-Services/Start-From-Existing-Services.mp4" },
            { "StartFromWordDocument", $"{unsupportedVideosHost}StartFromFileSystem_VideoTutorial/StartFromFileSystem_VideoTutorial.mp4" },
            { "APIIntegrationWithRESTAPI", $"{unsupportedVideosHost}APIIntegrationWithRESTAPI/APIIntegrationWithRESTAPI.mp4" },
            { "APIIntegrationWithSOAPWebService", $"{unsupportedVideosHost}APIIntegrationWithSOAPWebServices/APIIntegrationWithSOAPWebServices.mp4" },
            { "ExternalLogIn", $"{unsupportedVideosHost}ExternalLogin_VideoTutorial/ExternalLogin_VideoTutorial.mp4" },
            { "Notifications", $"{unsupportedVideosHost}PushNotifications_VideoTutorial/PushNotifications_VideoTutorial.mp4" },
            { "IncidentReporter", $"{unsupportedVideosHost}IncidentReporter/IncidentReporter.mp4" },
        };

    public override bool AppliesTo(GuidedTourType guidedTourType)
    {
        var usesBridaniaHost = FeaturesProvider.Values.PGE_Onboarding_Videos;
        if (usesBridaniaHost &&
            FeaturesProvider.Values.PGE_SAUCE_Tutorial && Runtime.Instance.IsFirstSession)
        {
            return guidedTourType is GuidedTourType.Onboarding;
        }

        return false;
    }

    protected override string ResolveDialogVersion(string appName)
    {
        // TryGetValue leaves the out value null for an unknown app name, so such an app resolves
        // to no video instead of throwing.
        OnboardingVideoUrls.TryGetValue(appName, out var onboardingVideoUrl);
        return onboardingVideoUrl;
    }

    protected override string ResolveTutorial(GuidedTourParameters guidedTourParameters, out string useCase)
    {
        // Without tour parameters the use case comes from the settings; otherwise it is mapped
        // from the parameters. Either way, the tutorial app name is then looked up from that use
        // case.
        useCase = guidedTourParameters switch
        {
            null => StartFromAppUseCaseProvider.GetSettingsUseCaseAppType().UseCase,
            _ => UseCaseGuidedTourMapper.ToUseCaseAppType(guidedTourParameters).UseCase,
        };

        return StartFromAppUseCaseProvider.GetTutorialAppName(useCase);
    }
}
