/*
 * Decides whether the start-from-app-use-case tutorial may be offered and resolves which use case
 * and app type pair applies. That pair comes from a running guided tour session, then the static
 * UseCaseAppType override, then user settings, which SaveUseCaseSettings persists.
 * ShouldShowAppUseCaseTutorial runs a chain of gates: feature flags, the show setting, a match
 * against a comma and pipe separated feature list, and a check that the template and the modules
 * named in a JSON feature value exist on the environment. A true result can start a background
 * logo download that reports telemetry. NormalizeAppType reduces free-form app types to three
 * values, and matching and template selection rely on those values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Presenter.Login;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using Newtonsoft.Json;
using BridaNia.Communication.Rest;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.GuidedTour;
using SegmentationKind = BridaNia.MetaModel.Enumerations.SegmentationKind;

namespace ServiceStudio.Presenter.StartFromAppUseCase {
    public class StartFromAppUseCaseProvider {
        public const string ToDoAppName = "To Do app";
        // chosen: the tree holds no value for this (markers around the use-case app type given on the command line)
        public const string UseCaseAppTypeBegin = "[";
        // chosen: the tree holds no value for this
        public const string UseCaseAppTypeEnd = "]";
        public const string RetailBankingUseCase = "Retail Banking";
        public const string CityInspectionsUseCase = "City Inspections";
        public const string FieldServicesUseCase = "Field Services";
        public const string InsuranceUseCase = "Insurance";
        public const string RetailCatalogUseCase = "Retail Catalog";
        public const string EnergyPortalUseCase = "Energy Portal";
        public const string OrderManagementUseCase = "Order Management";
        public const string SalesCrmUseCase = "Sales CRM";
        public const string EmployeeDirectoryUseCase = "Employee Directory";
        public const string EmployeeOnboardingUseCase = "Employee Onboarding";
        public const string HealthcareUseCase = "Healthcare";
        public const string TaskManagerUseCase = "Task Manager";
        public const string OtherUseCase = "Other";
        public const string ExternalWebPortalAppType = "External Web Portal";
        public const string InternalWebPortalAppType = "Internal Web Portal";
        public const string MicroWebPortalAppType = "Micro Web Portal";
        public const string MicroPhoneAppType = "Micro Phone App";
        public const string MobileWorkforceAppType = "Mobile Workforce";
        public const string PhonePwaNativeMobileAppType = "Phone PWA,Native Mobile App";
        public const string OtherAppType = "Other";
        public const string MobileAppType = "Mobile";
        public const string PhoneAppType = "Phone";
        public const string WebPortalAppType = "Web";
        /// <summary>
        /// Both keys are parsed once, when the type is initialized.
        /// GetAppKindAndTemplateKeyForTutorial returns the mobile key for app types that
        /// IsMobileApp accepts. It returns the other key for every remaining type except the one
        /// matched first, which gets the external web portal template.
        /// </summary>
        private static readonly ObjectKey TutorialTemplateKeyMobile = ObjectKey.Parse(global::StringResources.LookupString(180547));
        private static readonly ObjectKey TutorialTemplateKey = ObjectKey.Parse(global::StringResources.LookupString(180582));

        /// <summary>
        /// Maps a use case to its tutorial app name. ShouldShowTutorialForMobile only accepts a use
        /// case that is a key here. GetTutorialAppName returns an empty string for a missing key.
        /// Collection initializers call Add, so a duplicate key throws when the type is
        /// initialized, and this holds for all three tables.
        /// </summary>
        internal static readonly Dictionary<string, string> TutorialAppNames = new Dictionary<string, string> {
                {global::StringResources.LookupString(180633), global::StringResources.LookupString(180650)},
                {global::StringResources.LookupString(180668), global::StringResources.LookupString(180675)},
                {global::StringResources.LookupString(180694), global::StringResources.LookupString(180711)},
                {global::StringResources.LookupString(180724), global::StringResources.LookupString(180226)},
                {global::StringResources.LookupString(180245), global::StringResources.LookupString(180262)},
                {global::StringResources.LookupString(180296), global::StringResources.LookupString(180314)},
                {global::StringResources.LookupString(180328), global::StringResources.LookupString(180351)},
                {global::StringResources.LookupString(180354), global::StringResources.LookupString(180376)},
                {global::StringResources.LookupString(180394), global::StringResources.LookupString(180394)},
                {global::StringResources.LookupString(180415), global::StringResources.LookupString(180419)},
                {global::StringResources.LookupString(180456), global::StringResources.LookupString(180453)},
                {global::StringResources.LookupString(181003), global::StringResources.LookupString(181003)}
        };
        /// <summary>
        /// Keyed by template key and read by GetUseCaseAppTypeForKey. Several keys map to the same
        /// use case and app type pair.
        /// </summary>
        internal static readonly Dictionary<string, UseCaseAppType> DefaultUseCaseAppTypes = new Dictionary<string, UseCaseAppType> {
                {global::StringResources.LookupString(180998), new UseCaseAppType(global::StringResources.LookupString(180633), global::StringResources.LookupString(181022))},
                {global::StringResources.LookupString(181026), new UseCaseAppType(global::StringResources.LookupString(180633), global::StringResources.LookupString(181022))},
                {global::StringResources.LookupString(181047), new UseCaseAppType(global::StringResources.LookupString(180668), global::StringResources.LookupString(181068))},
                {global::StringResources.LookupString(181072), new UseCaseAppType(global::StringResources.LookupString(180694), global::StringResources.LookupString(181068))},
                {global::StringResources.LookupString(180724), new UseCaseAppType(global::StringResources.LookupString(180724), global::StringResources.LookupString(181022))},
                {global::StringResources.LookupString(181093), new UseCaseAppType(global::StringResources.LookupString(180245), global::StringResources.LookupString(181022))},
                {global::StringResources.LookupString(181130), new UseCaseAppType(global::StringResources.LookupString(180296), global::StringResources.LookupString(181022))},
                {global::StringResources.LookupString(181151), new UseCaseAppType(global::StringResources.LookupString(180328), global::StringResources.LookupString(181068))},
                {global::StringResources.LookupString(181156), new UseCaseAppType(global::StringResources.LookupString(180328), global::StringResources.LookupString(181068))}
        };

        /// <summary>
        /// Maps each key to a use case and app type pair. Several keys share a use case and differ
        /// only in app type.
        /// </summary>
        internal static readonly Dictionary<string, UseCaseAppType> TutorialUseCaseAppTypes = new Dictionary<string, UseCaseAppType> {
                {global::StringResources.LookupString(180650), new UseCaseAppType(global::StringResources.LookupString(180633), global::StringResources.LookupString(181022))},
                {global::StringResources.LookupString(181174), new UseCaseAppType(global::StringResources.LookupString(180394), global::StringResources.LookupString(181212))},
                {global::StringResources.LookupString(181219), new UseCaseAppType(global::StringResources.LookupString(180394), global::StringResources.LookupString(180745))},
                {global::StringResources.LookupString(180761), new UseCaseAppType(global::StringResources.LookupString(180724), global::StringResources.LookupString(181022))},
                {global::StringResources.LookupString(180780), new UseCaseAppType(global::StringResources.LookupString(180694), global::StringResources.LookupString(181068))},
                {global::StringResources.LookupString(180790), new UseCaseAppType(global::StringResources.LookupString(180694), global::StringResources.LookupString(180824))},
                {global::StringResources.LookupString(180847), new UseCaseAppType(global::StringResources.LookupString(180245), global::StringResources.LookupString(180849))},
                {global::StringResources.LookupString(180262), new UseCaseAppType(global::StringResources.LookupString(180245), global::StringResources.LookupString(181022))},
                {global::StringResources.LookupString(180893), new UseCaseAppType(global::StringResources.LookupString(180328), global::StringResources.LookupString(181068))},
                {global::StringResources.LookupString(180901), new UseCaseAppType(global::StringResources.LookupString(180328), global::StringResources.LookupString(180824))},
                {global::StringResources.LookupString(180941), new UseCaseAppType(global::StringResources.LookupString(180354), global::StringResources.LookupString(181068))},
                {global::StringResources.LookupString(180956), new UseCaseAppType(global::StringResources.LookupString(180354), global::StringResources.LookupString(180824))},
                {global::StringResources.LookupString(180963), new UseCaseAppType(global::StringResources.LookupString(180668), global::StringResources.LookupString(181068))},
                {global::StringResources.LookupString(179467), new UseCaseAppType(global::StringResources.LookupString(180668), global::StringResources.LookupString(180824))},
                {global::StringResources.LookupString(180296), new UseCaseAppType(global::StringResources.LookupString(180296), global::StringResources.LookupString(181022))},
                {global::StringResources.LookupString(179475), new UseCaseAppType(global::StringResources.LookupString(180296), global::StringResources.LookupString(180849))},
                {global::StringResources.LookupString(180419), new UseCaseAppType(global::StringResources.LookupString(180415), global::StringResources.LookupString(181068))},
                {global::StringResources.LookupString(180453), new UseCaseAppType(global::StringResources.LookupString(180456), global::StringResources.LookupString(181022))},
                {global::StringResources.LookupString(179494), new UseCaseAppType(global::StringResources.LookupString(180456), global::StringResources.LookupString(180849))},
                {global::StringResources.LookupString(179508), new UseCaseAppType(global::StringResources.LookupString(181003), global::StringResources.LookupString(181022))},
                {global::StringResources.LookupString(179544), new UseCaseAppType(global::StringResources.LookupString(181003), global::StringResources.LookupString(180849))}
                };

        /// <summary>
        /// Result of GetAppKindAndTemplateKeyForTutorial, pairing the template to create from with
        /// the segmentation kind of the new application. As a struct, it is copied on assignment.
        /// </summary>
        public struct NewApplicationInfo {
            public ObjectKey appTemplateKey;
            public SegmentationKind appKind;
        }

        /// <summary>
        /// Process-wide override, shared by every caller. GetCurrentUseCaseAppType reads it only
        /// when no start-from-app-use-case guided tour session is running. If it is null, or its
        /// use case is empty, the settings are used instead.
        /// </summary>
        public static UseCaseAppType UseCaseAppType = null;

        public static string Industry = null;

        /// <summary>
        /// Resolution order: a running guided tour session, then the static override, then
        /// settings. The journey id comes from the session, or else from a stored data integration
        /// journey bound to the owner eSpace.
        /// </summary>
        internal static UseCaseAppType GetCurrentUseCaseAppType(ITopLevelPresenter topLevelPresenter, out string tutorialJourneyId, out bool isDataIntegrationTutorial)
        {
            // Both out parameters start at their defaults, so every path assigns them before
            // returning.
            tutorialJourneyId = null;
            UseCaseAppType useCaseAppType = null;

            isDataIntegrationTutorial = false;
            var startFromAppUseCaseState = global::GuidedTourControllerWrapper.Instance.GetRunningGuidedTourSession(topLevelPresenter, GuidedTourType.StartFromAppUseCaseTutorial);
            if (startFromAppUseCaseState != null)
            {
                // Set whenever a session is running, even if its parameters turn out not to map to
                // a use case.
                isDataIntegrationTutorial = true;
                var parameters = startFromAppUseCaseState.Parameters;
                // Null parameters leave the result null, and the settings fallback below then
                // replaces it.
                useCaseAppType = parameters != null ? global::UseCaseGuidedTourMapper.ToUseCaseAppType(parameters) : null;
                // Guid.Empty counts as no journey id, so the value stays null and the
                // stored-journey lookup below can still fill it.
                if (startFromAppUseCaseState.TutorialJourneyId != Guid.Empty)
                {
                    tutorialJourneyId = startFromAppUseCaseState.TutorialJourneyId.ToString();
                }
            }
            else if (UseCaseAppType != null)
            {
                useCaseAppType = UseCaseAppType;
            }

            // The whole pair is replaced, so a non-empty app type is discarded along with an empty
            // use case. The settings app type is taken as stored, without NormalizeAppType, unlike
            // GetSettingsUseCaseAppType.
            if (useCaseAppType == null || useCaseAppType.UseCase.IsNullOrEmpty())
            {
                useCaseAppType = new UseCaseAppType(Settings.Instance.ApplicationUseCase, Settings.Instance.TutorialAppType);
            }

            // Without an owner eSpace the journey id stays as already found, possibly null.
            var eSpace = topLevelPresenter.OwnerESpace;
            if (tutorialJourneyId == null && eSpace != null)
            {
                // Takes the first stored journey, in the dictionary's enumeration order, that is a
                // DataIntegrationJourney whose eSpace key string equals the owner eSpace key. If
                // none matches, the id stays null.
                tutorialJourneyId = (Settings.Instance.Journeys.Values.FirstOrDefault(journey => journey is DataIntegrationJourney dataIntegrationJourney
                                                                                         && dataIntegrationJourney.ESpaceKey == eSpace.Key.ToString()) as DataIntegrationJourney)?.TutorialJourneyId;
            }

            return useCaseAppType;
        }

        /// <summary>
        /// Same settings pair as the fallback in GetCurrentUseCaseAppType, but with the app type
        /// reduced by NormalizeAppType.
        /// </summary>
        internal static UseCaseAppType GetSettingsUseCaseAppType() => new UseCaseAppType(Settings.Instance.ApplicationUseCase, NormalizeAppType(Settings.Instance.TutorialAppType));

        /// <summary>
        /// Null or whitespace arguments leave the stored values untouched. Settings are written to
        /// disk at most once, and only when something was assigned.
        /// </summary>
        internal static void SaveUseCaseSettings(IExtendedLoginInfo loginInfo, string useCase, string tutorialAppType)
        {
            bool shouldSaveSettings = false;
            if (!string.IsNullOrWhiteSpace(useCase))
            {
                Settings.Instance.ApplicationUseCase = useCase;
                shouldSaveSettings = true;
            }

            if (!string.IsNullOrWhiteSpace(tutorialAppType))
            {
                Settings.Instance.TutorialAppType = tutorialAppType;
                shouldSaveSettings = true;
            }

            // Checked after the assignments above, so it also fires when useCase was blank but the
            // stored use case already matches. It forces the paired app type and marks a save only
            // when the app type differs.
            if (Settings.Instance.ApplicationUseCase == global::StringResources.LookupString(182012) && Settings.Instance.TutorialAppType != global::StringResources.LookupString(180493))
            {
                Settings.Instance.TutorialAppType = global::StringResources.LookupString(180493);
                shouldSaveSettings = true;
            }

            // A null loginInfo or missing company info skips the most-recently-used server update.
            if (loginInfo?.CompanyInfo != null)
            {
                Settings.Instance.MruServers.AddFirst(loginInfo);
                shouldSaveSettings = true;
            }

            if (shouldSaveSettings)
            {
                Settings.Instance.Save(true);
            }
        }

        /// <summary>
        /// Each failing gate returns false. Any exception goes to the OnError handler, which also
        /// returns false, so callers always get a boolean.
        /// </summary>
        public static bool ShouldShowAppUseCaseTutorial(ITopLevelPresenter topLevelPresenter, bool shouldCheckShowExternalWebPortalTutorial = true,
                                                        UseCaseAppType selectedUseCaseAppType = null)
        {
            var task = Safe.Function(() => {
                // Both feature flags must be enabled before any setting or server state is read.
                if (!FeaturesProvider.Values.PGE_StartFromAppUseCase)
                {
                    return false;
                }

                if (!FeaturesProvider.Values.PGE_SAUCE_Tutorial)
                {
                    return false;
                }

                // Callers can pass false to ignore a Never setting. The later Auto and Yes checks
                // still apply.
                if (shouldCheckShowExternalWebPortalTutorial && Settings.Instance.ShouldShowExternalWebPortalTutorial == ShouldShow.Never)
                {
                    return false;
                }

                var loginInfo = topLevelPresenter.ServerCommunicationsProvider.LoginInfo;
                // Blocks the calling thread until the company details task finishes. A null task
                // skips the wait.
                LoginService.GetCompanyDetailsTask(loginInfo)?.Wait();
                // An explicit selection wins over settings. The settings app type is not
                // normalized here because ShouldShowTutorialForMobile and CanCreateApplication
                // normalize it themselves.
                var useCaseAppType = selectedUseCaseAppType ?? new UseCaseAppType(Settings.Instance.ApplicationUseCase, Settings.Instance.TutorialAppType);
                if (!ShouldShowTutorialForMobile(useCaseAppType))
                    return false;

                if (!HasRequiredModules(topLevelPresenter, useCaseAppType))
                    return false;

                // Auto becomes Yes, and is saved, only after the mobile and module checks have
                // passed.
                if (Settings.Instance.ShouldShowExternalWebPortalTutorial == ShouldShow.Auto)
                {
                    Settings.Instance.ShouldShowExternalWebPortalTutorial = ShouldShow.Yes;
                    Settings.Instance.Save(true);
                }

                if (Settings.Instance.ShouldShowExternalWebPortalTutorial == ShouldShow.Yes)
                {
                    // Starts the logo fetch without waiting, so true is returned before any
                    // download finishes.
                    GetExternalWebPortalCompanyInfo(topLevelPresenter.ServerCommunicationsProvider.RestService, loginInfo);
                    return true;
                }

                // Reached when the setting is neither Yes nor Auto, for example Never with the
                // check above bypassed.
                return false;
            }).OnError(e => {
                // A failure while the setting is still Auto turns it into Never and saves it, so
                // later calls stop at the Never check. Yes and Never are left unchanged.
                if (Settings.Instance.ShouldShowExternalWebPortalTutorial == ShouldShow.Auto)
                {
                    Settings.Instance.ShouldShowExternalWebPortalTutorial = ShouldShow.Never;
                    Settings.Instance.Save(true);
                }

                return false;
            });

            // The exception is logged and handled rather than rethrown. The result is the lambda's
            // value, or false from OnError.
            return task.ExecuteWithSilentErrorHandling(global::StringResources.LookupString(180497), ExceptionType.LoggedAndHandled);
        }

        /// <summary>
        /// Downloads only when a logo URL is known and no logo bytes are stored yet. The download
        /// runs through the task runner, so the caller does not wait for it.
        /// </summary>
        private static void GetExternalWebPortalCompanyInfo(IRestService restService, IExtendedLoginInfo loginInfo)
        {
            var companyInfo = loginInfo.CompanyInfo;
            if (companyInfo?.LogoUrl != null && companyInfo.Logo == null)
            {
                ServiceStudio.Common.TaskRunner.TaskRunnerProvider.Instance.Run(() => GetExternalWebPortalCompanyInfoAsync(restService, loginInfo, companyInfo.LogoUrl));
            }
        }

        private static void GetExternalWebPortalCompanyInfoAsync(IRestService restService, IExtendedLoginInfo loginInfo, string logoUrl)
        {
            // Exceptions not caught inside DownloadLogoAndLogTelemetry are logged here instead of
            // escaping the background task.
            var task = Safe.Action(() => DownloadLogoAndLogTelemetry(restService, loginInfo, logoUrl));
            task.ExecuteWithSilentErrorHandling(global::StringResources.LookupString(181868), ExceptionType.LoggedAndHandled);
        }

        /// <summary>
        /// Validates the URL, fetches the logo with a 3000 ms timeout, stores it on the company
        /// info and persists settings. It then reports the outcome through telemetry.
        /// </summary>
        private static void DownloadLogoAndLogTelemetry(IRestService restService, IExtendedLoginInfo loginInfo, string logoUrl)
        {
            // An empty URL returns early, and no telemetry is sent.
            if (logoUrl.IsNullOrEmpty())
            {
                return;
            }

            var telemetryParameters = new TelemetryParameters();
            string error;

            // Only absolute http or https URLs are requested. Any other scheme, or an unparsable
            // string, records a fixed error and sends telemetry without a request.
            if (Uri.TryCreate(logoUrl, UriKind.Absolute, out var uri) && uri.Scheme.IsOneOf(new[] { Uri.UriSchemeHttp, Uri.UriSchemeHttps }))
            {
                var timer = System.Diagnostics.Stopwatch.StartNew();

                try
                {
                    // The 3000 ms timeout matches the value reported as the timeout in telemetry
                    // below.
                    var requestParams = new HttpRequestParameters(uri, null, null, TimeSpan.FromMilliseconds(3000), true, true);
                    var logo = restService.Get(requestParams).GetStringResult();
                    timer.Stop();
                    // Elapsed time is recorded only on success, truncated to whole milliseconds.
                    // For example, 850.7 ms is recorded as 850.
                    telemetryParameters.Add(global::StringResources.LookupString(179564), (int)timer.Elapsed.TotalMilliseconds);
                    // The body was read as a string and is stored as its UTF-8 bytes. Saving lets
                    // the Logo null check in GetExternalWebPortalCompanyInfo skip future
                    // downloads.
                    loginInfo.CompanyInfo.Logo = Encoding.UTF8.GetBytes(logo);
                    Settings.Instance.Save(true);
                    error = null;
                }
                catch (Exception e) when (e.ContainsExceptionOfType<BridaNia.Communication.Rest.TimeoutException>(out _))
                {
                    error = global::StringResources.LookupString(179576);
                }
                catch (Exception e) when (e.IsHttpRequestException())
                {
                    error = e.Message;
                }
            }
            else
            {
                error = global::StringResources.LookupString(179568);
            }

            // Sent on success with a null error, and on each handled failure with its message.
            SendTelemetryLogoDownload(logoUrl, 3000, error, telemetryParameters);
        }

        /// <summary>
        /// Builds the fixed fields (event name, URL, timeout and error) and combines them with the
        /// extra parameters, such as the download time, into one generic system event.
        /// </summary>
        private static void SendTelemetryLogoDownload(string logoUrl, int timeout_ms, string error, TelemetryParameters extraParameters)
        {

            var commonParameters = new TelemetryParameters
              {
                { global::StringResources.LookupString(181878), global::StringResources.LookupString(181900)},
                { global::StringResources.LookupString(181910), logoUrl },
                { global::StringResources.LookupString(181933), timeout_ms},
                { global::StringResources.LookupString(181946), error }
              };

            TelemetryParameters parameters = commonParameters + extraParameters;

            SSTelemetry.SystemEvent.Generic(global::StringResources.LookupString(181900), null, null, null, parameters);
        }

        /// <summary>
        /// Returns one of three values. The first resource string is kept when matched exactly,
        /// otherwise the result is either the mobile value or the fallback value. A null appType
        /// fails the equality check and then throws a NullReferenceException inside IsMobileApp.
        /// </summary>
        internal static string NormalizeAppType(string appType)
        {
            if (appType == global::StringResources.LookupString(181948))
            {
                return global::StringResources.LookupString(181948);
            }

            return IsMobileApp(appType) ? global::StringResources.LookupString(181952) : global::StringResources.LookupString(181977);
        }

        /// <summary>
        /// Uses ordinal, case-sensitive substring matching, so any app type containing either
        /// marker counts as mobile.
        /// </summary>
        private static bool IsMobileApp(string appType) => appType.Contains(global::StringResources.LookupString(181981)) || appType.Contains(global::StringResources.LookupString(181975));

        /// <summary>
        /// The feature value is read as entries separated by commas, each of the form
        /// useCase|appType. For example, "A|B,C" yields the pair A and B, while "C" has fewer than
        /// two parts and is skipped. Parts after the second are ignored, and nothing is trimmed.
        /// Matching is exact against the raw use case and the normalized app type, and the use case
        /// must also have a tutorial app name.
        /// </summary>
        private static bool ShouldShowTutorialForMobile(UseCaseAppType useCaseAppType)
        {
            string appType = NormalizeAppType(useCaseAppType.AppType);
            string useCase = useCaseAppType.UseCase;

            var useCases = FeaturesProvider.Values.PGE_AppUseCaseTutorials.Split(',');
            foreach (var pair in useCases)
            {
                var pairArray = pair.Split('|');
                if (pairArray.Length < 2) continue;
                var featureUseCase = pairArray[0];
                var featureAppType = pairArray[1];

                if (useCase == featureUseCase && appType == featureAppType)
                {
                    if (TutorialAppNames.TryGetValue(useCase, out _))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A null appUseCase throws ArgumentNullException from TryGetValue.
        /// </summary>
        public static string GetTutorialAppName(string appUseCase)
        {
            return TutorialAppNames.TryGetValue(appUseCase, out string tutorialAppName) ? tutorialAppName : string.Empty;
        }

        /// <summary>
        /// The exact match is tested before IsMobileApp, so that app type always gets the external
        /// web portal template even if it contains a mobile marker.
        /// </summary>
        public static NewApplicationInfo GetAppKindAndTemplateKeyForTutorial(string applicationType)
        {
            if (applicationType == global::StringResources.LookupString(181992))
            {
                return new NewApplicationInfo {
                    appKind = SegmentationKind.HyperApp,
                    appTemplateKey = BridaNia.RuntimeCommon.Constants.Template_ExternalWebPortal
                };
            }

            if (IsMobileApp(applicationType))
            {
                return new NewApplicationInfo {
                    appKind = SegmentationKind.ODCMulti_Business,
                    appTemplateKey = TutorialTemplateKeyMobile
                };
            }

            return new NewApplicationInfo {
                appKind = SegmentationKind.HyperApp,
                appTemplateKey = TutorialTemplateKey
            };
        }

        /// <summary>
        /// A null, empty or unknown key returns null. A hit returns a new UseCaseAppType built from
        /// the table entry, not the stored instance.
        /// </summary>
        internal static UseCaseAppType GetUseCaseAppTypeForKey(string templateKey)
        {
            if (templateKey.IsNullOrEmpty() || !DefaultUseCaseAppTypes.TryGetValue(templateKey, out UseCaseAppType useCaseAppType))
            {
                return null;
            }

            return new UseCaseAppType(useCaseAppType?.UseCase, useCaseAppType?.AppType);
        }

        /// <summary>
        /// An empty feature value means no module requirements are configured, and the answer is
        /// false. Malformed JSON throws from DeserializeObject, and inside
        /// ShouldShowAppUseCaseTutorial that exception ends in its OnError handler.
        /// </summary>
        internal static bool HasRequiredModules(ITopLevelPresenter topLevelPresenter, UseCaseAppType useCaseAppType)
        {
            string jsonModuleDict = FeaturesProvider.Values.PGE_AppUseCaseTutorials_Modules;

            if (jsonModuleDict.IsNullOrEmpty())
            {
                return false;
            }

            var useCases = JsonConvert.DeserializeObject<UseCaseModules[]>(jsonModuleDict);

            return CanCreateApplication(topLevelPresenter, useCases, useCaseAppType);
        }

        // Checks that the template and the modules the use case needs are installed on the environment
        private static bool CanCreateApplication(ITopLevelPresenter topLevelPresenter, UseCaseModules[] useCases, UseCaseAppType useCaseAppType)
        {
            // The requested app type is normalized before comparison, so the AppType values in the
            // JSON must be the normalized values.
            var useCase = useCases.FirstOrDefault(u => u.UseCase == useCaseAppType.UseCase);
            var appTypes = useCase?.AppTypes.FirstOrDefault(a => a.AppType == NormalizeAppType(useCaseAppType.AppType));
            var templateModuleKeys = appTypes?.ModuleKeys;

            // False when the use case or app type has no entry, or when the entry has no
            // ModuleKeys.
            if (templateModuleKeys == null)
            {
                return false;
            }

            // Queries the environment's modules on every call, comparing keys by their database
            // string form.
            var envModuleKeys = topLevelPresenter.ServerCommunicationsProvider.ApplicationManagementService.GetModules().Select(m => m.Key.DatabaseValue()).ToList();
            var newApplicationInfo = GetAppKindAndTemplateKeyForTutorial(useCaseAppType.AppType);

            string appKey = newApplicationInfo.appTemplateKey.DatabaseValue();

            // The template the tutorial would create from must itself be installed, whatever the
            // module list says.
            if (!envModuleKeys.Any(i => i == appKey))
            {
                return false;
            }

            // Every listed module key must be present. An empty ModuleKeys array passes, because
            // All is true for an empty sequence.
            return templateModuleKeys.All(m => envModuleKeys.Contains(m));
        }

        /// <summary>
        /// Shape of each element in the JSON modules feature value. Newtonsoft maps the property
        /// names to JSON keys and falls back to case-insensitive matching.
        /// </summary>
        [Serializable]
        internal class UseCaseModules
        {
            public string UseCase { get; set; }
            public AppTypeModules[] AppTypes { get; set; }
        }

        [Serializable]
        internal class AppTypeModules
        {
            public string AppType { get; set; }
            public string[] ModuleKeys { get; set; }
        }
    }
}
