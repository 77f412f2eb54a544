/*
 * Builds the lists and actions behind an application-creation dialog. It fetches app templates
 * from the server connection, drops duplicate keys, copies icons and labels onto sample-user
 * variants and filters them by edition and a feature flag. It then splits them into an ordered
 * highlighted set and a sorted remainder, adding promotion and static Service tiles. Sample apps
 * are converted into view objects whose live-preview URLs are repaired and later extended with
 * query parameters. Failures are logged through a trace switch, sent as telemetry events and
 * returned as error text rather than thrown, and a small settings wrapper remembers whether the
 * feedback dialog was already shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using ServiceStudio.Plugin.ApplicationCreationWizard.SampleApps;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.ApplicationCreationWizard.Model;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Plugin.ApplicationCreationWizard {
    /// <summary>
    /// Apart from the shared static services, trace switch and telemetry instance, the class holds
    /// no state; each method receives the workspace it needs as a parameter.
    /// </summary>
    public static class ApplicationDialogHelper {
        private const string LOG_COMPONENT_NAME = "Application Creation Wizard";
        public const string ReactiveTemplatesAppKey = "71b8d61b-9e5e-4483-bef4-b7ba3d3edf56";
        public const int DownloadsPageHelpId = 30225;
        public const string ReactiveModelFeatureId = "ModelFeature_CrossDeviceKind";
        public const string ServiceDefaultTemplateESpaceKey = "2JKAuBlv7keucNlFaFEg9A";
        public const string LibraryDefaultTemplateESpaceKey = "3LZAuBlx7keurNSFaGFg9B";
        /// <summary>
        /// Keys compared against ApplicationTemplateInfo.Key. The SampleUser keys are alternate
        /// variants of the phone and web templates, and they replace those templates for
        /// free-edition users when the sample-template feature flag is on (see FilterTemplates).
        /// </summary>
        public const string TemplatePhone = "6c2bf74b-47e8-4573-aefd-46facf344dba";
        public const string TemplatePhoneSampleUser = "bbde33c5-4f43-4a17-95d2-3fd8579efe25";
        public const string TemplateTablet = "0015dcd0-69b6-4dc5-8249-5c9d6dc6646b";
        public const string TemplateWeb = "57b4b95a-7266-4ab2-8cec-aa1b46893be7";
        public const string TemplateWebSampleUser = "6ca9f602-d10a-431b-86c9-6f0d86e73185";

        /// <summary>
        /// Synthetic key given to the tile built by GetPromotionTemplates. It is listed first in
        /// HighlightedTemplates, so that tile sorts to the front.
        /// </summary>
        private const string TemplatePromotion = "PROMOTION_KEY";
        private const string SampleAppsPreview_AllowInstallUrlParameter = "AllowInstall";
        private const string SampleAppsPreview_ProtocolUrlParameter = "Protocol";
        /// <summary>
        /// HandleError returns this instead of the raw exception text when a personal environment
        /// answers with a 503.
        /// </summary>
        private const string UnsuspendedErrorMessage =
            "Your personal environment has reached its resource limit. _Free up the resources (CPU and memory)._ You won't lose any data.";
        private const string UnsuspendErrorUrl = "https://portal.example/goto/home";

        private const string TemplatePromotionPlatformLabel = "Reactive App";
        private const string TemplatePromotionPlatformDescription = "_Update your Platform Server_ to start creating Reactive Web apps";

        internal const string TemplatePromotionOSUILabel = "Web App";
        internal const string TemplatePromotionOSUIDescription = "_Install the new app template_ to start creating Reactive Web apps";

        internal const string TemplateServiceLabel = "Service";
        internal const string TemplateServiceDescription = "Centralize and isolate reusable logic and data that can be shared by several applications.";
        internal const string TemplateLibraryLabel = "Library";
        internal const string TemplateLibraryDescription = "Reusable resources, such as UI elements, patterns and logic flows.";

        private const string SampleAppsFeedbackDialogPresenterId = "CreateApplicationDialog";
        private const string SampleAppsFeedbackDialogDialogTitle = "Looking for something different?";
        private const string SampleAppsFeedbackDialogContentTitle = "What app and features are you looking for?";
        private const string SampleAppsFeedbackDialogInputPlaceholder = "I want a customer-facing banking app for customers to check their accounts and ask for credit approval.";

        /// <summary>
        /// Default hide list: the sample-user variants are removed unless the free-edition rule in
        /// FilterTemplates applies.
        /// </summary>
        private static readonly List<string> AppTemplateKeysToHide = new List<string> {
            TemplatePhoneSampleUser,
            TemplateWebSampleUser
        };

        /// <summary>
        /// Subtracted from AppTemplateKeysToHide for free users. It holds the same two keys, so the
        /// difference is empty and nothing from the default list stays hidden.
        /// </summary>
        private static readonly List<string> AppTemplateKeysToShowForFreeUsers = new List<string> {
            TemplatePhoneSampleUser,
            TemplateWebSampleUser
        };

        /// <summary>
        /// For free users the regular phone and web templates are hidden instead, so the
        /// sample-user variants take their place.
        /// </summary>
        private static readonly List<string> AppTemplateKeysToHideForFreeUsers = new List<string> {
            TemplatePhone,
            TemplateWeb
        };

        /// <summary>
        /// Array position is the display rank used by GetHighlightedTemplates. Every key here is
        /// also excluded by GetNormalTemplates, so a template appears in at most one of the two
        /// lists. Keys must stay unique because GetHighlightedTemplates builds a dictionary from
        /// them.
        /// </summary>
        internal static readonly string[] HighlightedTemplates = {
            TemplatePromotion, // Promotion Tile
            TemplateWeb,
            TemplateWebSampleUser,
            TemplateTablet,
            TemplatePhone,
            TemplatePhoneSampleUser
        };

        /// <summary>
        /// The level is read from application configuration under this switch name; at Off (0) Log
        /// writes nothing.
        /// </summary>
        private static readonly TraceSwitch TemplatesPluginTrace = new TraceSwitch("ApplicationCreationWizardPlugin", string.Empty);

#pragma warning disable CA2211
        // ReSharper disable once InconsistentNaming
        internal static Telemetry Telemetry = new Telemetry(typeof(ApplicationDialog.CreateApplicationDialog).Assembly);
#pragma warning restore CA2211

        /// <summary>
        /// Shared service instances reused across calls: template listing goes through
        /// AppDialogService and sample-app fetching through SampleAppsService.
        /// </summary>
        internal static ApplicationDialogService AppDialogService = new ApplicationDialogService();
        private static SampleAppsService SampleAppsService = new SampleAppsService();
        private static readonly TimeSpan SendUserFeedbackEndpointTimeout = TimeSpan.FromSeconds(20);

        /// <summary>
        /// Maps server template records to view objects. When a template has an icon, imgUrl is set
        /// to its Key (or to its Label if the Key is empty) rather than to the icon data; without
        /// an icon it is null. isPhoneAppTemplate is true only for TemplatePhone, not for the
        /// sample-user phone variant. Null templates stay null, errorMessage passes through, and a
        /// kind without a case in ToPluginSegmentationKind throws.
        /// </summary>
        internal static AppTemplateListInfo ConvertToViewTemplatesInfo(this ApplicationListInfo applicationInfoList, IWorkspace workspace) {
            return new AppTemplateListInfo {
                templates = applicationInfoList.templates?.Select(appTemp => new AppTemplateInfo {
                    applicationKind = appTemp.ApplicationKind.ParseEnum<BridaNia.Model.Plugins.SegmentationKind>().ToPluginSegmentationKind(),
                    defaultThemeIsMobile = appTemp.DefaultThemeIsMobile,
                    isPhoneAppTemplate = appTemp.Key == TemplatePhone,
                    description = appTemp.Description,
                    label = StringUtils.ToLabel(appTemp.Label),
                    key = appTemp.Key,
                    imgUrl = string.IsNullOrEmpty(appTemp.Icon) ? null : string.IsNullOrEmpty(appTemp.Key) ? appTemp.Label : appTemp.Key
                }).ToArray(),
                errorMessage = applicationInfoList.errorMessage
            };
        }

        // Include any app templates that we want to add to this list, in the method
        internal static ApplicationListInfo AppendStaticTemplates(this ApplicationListInfo applicationInfo, IWorkspace workspace) {
            // Concat is deferred, so GetStaticTemplates runs each time the result is enumerated. A
            // null template list stays null and receives no static entries.
            applicationInfo.templates = applicationInfo.templates?.Concat(GetStaticTemplates(workspace));
            return applicationInfo;
        }

        /// <summary>
        /// Keeps only templates whose key is in HighlightedTemplates and sorts them by that array
        /// position. Example: reactive enabled, not free edition, and the server returns Phone and
        /// Tablet but no Web. Web is missing, so the install-template promotion is appended and the
        /// order becomes promotion (0), Tablet (3), Phone (4). With reactive disabled, the
        /// update-platform promotion is appended instead.
        /// </summary>
        internal static ApplicationListInfo GetHighlightedTemplates(this ApplicationListInfo applicationInfo, bool reactiveEnabledInServer, bool isFreeEdition) {
            // A missing list yields an empty result that carries only the error text, which is
            // also null when applicationInfo itself is null.
            if (applicationInfo?.templates == null) {
                return new ApplicationListInfo { errorMessage = applicationInfo?.errorMessage };
            }

            // Maps each highlighted key to its index; for example, TemplateWeb maps to 1.
            var orderedTemplates = HighlightedTemplates.Select((value, index) => new { value, index }).ToDictionary(pair => pair.value, pair => pair.index);
            var validTemplates = applicationInfo.templates.Where(app => orderedTemplates.Keys.Contains(app.Key));

            if (!reactiveEnabledInServer) {
                validTemplates = validTemplates.Concat(GetPromotionTemplates(TemplatePromotionPlatformLabel, TemplatePromotionPlatformDescription));
            } else if (!validTemplates.Select(app => app.Key).Contains(TemplateWeb) && !isFreeEdition) {
                validTemplates = validTemplates.Concat(GetPromotionTemplates(TemplatePromotionOSUILabel, TemplatePromotionOSUIDescription));
            }

            // The dictionary lookup cannot miss: every remaining key, including the promotion key,
            // either passed the filter or was added from HighlightedTemplates. The sequence is
            // deferred, so the filter, the promotion image load and the sort rerun on each
            // enumeration.
            return new ApplicationListInfo {
                templates = validTemplates.OrderBy(appTemplate => orderedTemplates[appTemplate.Key]),
                errorMessage = applicationInfo.errorMessage
            };
        }

        /// <summary>
        /// Returns the templates not shown as highlighted, ordered by Icon descending. Under the
        /// default string comparer, templates with a null Icon therefore come last; ties fall back
        /// to Label ascending.
        /// </summary>
        internal static ApplicationListInfo GetNormalTemplates(this ApplicationListInfo applicationInfo) {
            if (applicationInfo?.templates == null) {
                return new ApplicationListInfo { errorMessage = applicationInfo?.errorMessage };
            }

            return new ApplicationListInfo {
                templates = applicationInfo.templates
                    .Where(app => !HighlightedTemplates.Contains(app.Key))
                    .OrderByDescending(app => app.Icon)
                    .ThenBy(app => app.Label), 
                errorMessage = applicationInfo.errorMessage
            };
        }

        /// <summary>
        /// Yields the single Service template that AppendStaticTemplates adds to a server list.
        /// </summary>
        internal static IEnumerable<ApplicationTemplateInfo> GetStaticTemplates(IWorkspace workspace) {
            yield return new ApplicationTemplateInfo {   
                ApplicationKind = SegmentationKind.Service.ToString(),
                DefaultThemeIsMobile = false,
                Label = TemplateServiceLabel,
                Description = TemplateServiceDescription,
                Key = ServiceDefaultTemplateESpaceKey
            };
        }

        /// <summary>
        /// Builds one promotion tile under TemplatePromotion, marked cross-device with a mobile
        /// default theme. Its icon is the embedded "Reactive" PNG as Base64, and because this is an
        /// iterator the image is read again on every enumeration.
        /// </summary>
        internal static IEnumerable<ApplicationTemplateInfo> GetPromotionTemplates(string label, string description) {
            yield return new ApplicationTemplateInfo {
                ApplicationKind = SegmentationKind.CrossDevice.ToString(),
                DefaultThemeIsMobile = true,
                Label = label,
                Description = description,
                Key = TemplatePromotion,
                Icon = Convert.ToBase64String(GetEmbeddedImage("Reactive"))
            };
        }

        /// <summary>
        /// One-to-one conversion by member name from the model enum to the plugin enum. A value
        /// without a case throws InvalidOperationException, so a new member needs a case here and
        /// in ToModelSegmentationKind.
        /// </summary>
        internal static SegmentationKind ToPluginSegmentationKind(this BridaNia.Model.Plugins.SegmentationKind segmentationKind) {
            return segmentationKind switch {
                BridaNia.Model.Plugins.SegmentationKind.WebResponsive => SegmentationKind.WebResponsive,
                BridaNia.Model.Plugins.SegmentationKind.Mobile => SegmentationKind.Mobile,
                BridaNia.Model.Plugins.SegmentationKind.Service => SegmentationKind.Service,
                BridaNia.Model.Plugins.SegmentationKind.Unknown => SegmentationKind.Unknown,
                BridaNia.Model.Plugins.SegmentationKind.CrossDevice => SegmentationKind.CrossDevice,
                BridaNia.Model.Plugins.SegmentationKind.ReactiveLibrary => SegmentationKind.ReactiveLibrary,
                _ => throw new InvalidOperationException("Missing case in switch for BridaNia.Model.Plugins.SegmentationKind: " + segmentationKind)
            };
        }
        /// <summary>
        /// Inverse of ToPluginSegmentationKind; the two switches must stay symmetric for a round
        /// trip to return the original value.
        /// </summary>
        internal static BridaNia.Model.Plugins.SegmentationKind ToModelSegmentationKind(this SegmentationKind segmentationKind) {
            return segmentationKind switch {
                SegmentationKind.WebResponsive => BridaNia.Model.Plugins.SegmentationKind.WebResponsive,
                SegmentationKind.Mobile => BridaNia.Model.Plugins.SegmentationKind.Mobile,
                SegmentationKind.Service => BridaNia.Model.Plugins.SegmentationKind.Service,
                SegmentationKind.Unknown => BridaNia.Model.Plugins.SegmentationKind.Unknown,
                SegmentationKind.CrossDevice => BridaNia.Model.Plugins.SegmentationKind.CrossDevice,
                SegmentationKind.ReactiveLibrary => BridaNia.Model.Plugins.SegmentationKind.ReactiveLibrary,
                _ => throw new InvalidOperationException("Missing case in switch for SegmentationKind: " + segmentationKind)
            };
        }

        /// <summary>
        /// With the cross-device model feature enabled on the server, opens the templates app by
        /// its key; otherwise opens the documentation page for the downloads help id.
        /// </summary>
        public static void HandleReactiveTemplateClick(IWorkspace workspace) {
            if (workspace.ServerConnection.HasModelFeatureEnabledInServer(ReactiveModelFeatureId)) {
                workspace.OpenAppOnForge(ReactiveTemplatesAppKey);
            } else {
                workspace.OpenDocumentation(DownloadsPageHelpId);
            }
        }

        /// <summary>
        /// Migrates a flag stored under an older key. A stored "true", in any letter case that
        /// Boolean.Parse accepts, is copied to the key that
        /// HasFeedbackDialogFromBackButtonPresented reads. False or missing values copy nothing,
        /// and a non-boolean string makes Boolean.Parse throw FormatException.
        /// </summary>
        public static void RestoreSettingValuesFromDeprecatedKeys() {
            var hasFeedbackDialogFromBackButtonPresented = PluginSettings.GetValue("HasFeedbackDialogFromBackButtonPresented");

            if (hasFeedbackDialogFromBackButtonPresented != null && Boolean.Parse(hasFeedbackDialogFromBackButtonPresented)) {
                PluginSettings.SetValue("HasFeedbackDialogFromSampleAppsPresented", hasFeedbackDialogFromBackButtonPresented);
            }
        }

        /// <summary>
        /// Shows the feedback dialog only until the flag is stored, because
        /// ShowSampleAppsSubmitFeedback sets the setting that this check reads.
        /// </summary>
        public static void HandleFeedbackDialogFromBackButtonClicked(IWorkspace workspace) {
            if (!HasFeedbackDialogFromBackButtonPresented()) {
                ShowSampleAppsSubmitFeedback(workspace);
            }
        }

        /// <summary>
        /// Reads the sample-apps key, so a value migrated by RestoreSettingValuesFromDeprecatedKeys
        /// also counts. A non-boolean stored value throws FormatException.
        /// </summary>
        public static bool HasFeedbackDialogFromBackButtonPresented() {
            var hasFeedbackDialogBackButtonFlowPresented = PluginSettings.GetValue("HasFeedbackDialogFromSampleAppsPresented");
            return hasFeedbackDialogBackButtonFlowPresented != null && Boolean.Parse(hasFeedbackDialogBackButtonFlowPresented);
        }

        /// <summary>
        /// Returns null rather than an empty array when there is no SampleApps list. Each preview
        /// URL goes through ValidateAndTryFixPreviewUrlIfNeeded, so livePreviewURL is null when the
        /// URL is missing or cannot be parsed.
        /// </summary>
        internal static SampleAppInfo[] ConvertToViewSampleAppsInfo(this ForgeSampleAppsInfo sampleAppsInfo) {
            return sampleAppsInfo.SampleApps?.Select(app => new SampleAppInfo() {
                appKey = app.AppKey,
                appName = app.Name,
                appKind = app.SegmentationKind,
                appInfoDescription = app.Description,
                appInfoScreenshotsUrls = app.ScreenshotUrls?.Select(url => url.screenshotUrl).ToArray(),
                appImageUrl = app.Icon,
                appInfoDocumentationUrl = app.DocumentationUrl,
                livePreviewURL = ValidateAndTryFixPreviewUrlIfNeeded(app.LivePreviewUrl)
            }).ToArray();
        }

        public static string ValidateAndTryFixPreviewUrlIfNeeded(string url) {
            // Ensure app has a livepreview Url and add default scheme if not present (http or https)
            if (String.IsNullOrWhiteSpace(url)) {
                return null;
            }

            var urlWithScheme = url;

            // Uri.UriSchemeHttp is "http", which is also a prefix of "https", so one check covers
            // both schemes.
            if (!url.StartsWith(Uri.UriSchemeHttp)) {
                urlWithScheme = Uri.UriSchemeHttps + "://" + url;
            }

            // Ensure url is valid
            if (!Uri.TryCreate(urlWithScheme, UriKind.Absolute, out _)) {
                // An unparsable result is reported with both the raw and the prefixed value, then
                // null is returned so the app is treated as having no preview.
                var telemetryParameters = new TelemetryParameters();
                telemetryParameters.Add("livePreviewUrlFromServer", url);
                telemetryParameters.Add("livePreviewUrlCurated", urlWithScheme);

                SendTelemetryEvent("InvalidLivePreviewUrl", telemetryParameters);
                urlWithScheme = null;
            }

            return urlWithScheme;
        }

        public static void OpenUnsuspendPersonalLink(IWorkspace workspace) {
            OpenExternalLink(workspace, UnsuspendErrorUrl);
        }

        /// <summary>
        /// new Uri throws UriFormatException for a relative or malformed string, so url must be
        /// absolute.
        /// </summary>
        public static void OpenExternalLink(IWorkspace workspace, string url) {
            workspace.OpenInBrowser(new Uri(url));
        }

        /// <summary>
        /// Expects a non-null livePreviewURL, as produced by ValidateAndTryFixPreviewUrlIfNeeded.
        /// Telemetry records the final URL, with the added query parameters, before the browser
        /// opens.
        /// </summary>
        public static void OpenLivePreviewUrl(IWorkspace workspace, SampleAppInfo app) {
            // Extend user provided url with custom request parameters
            var livePreviewUrl = GetSampleAppsLivePreviewFinalUrl(workspace, app.livePreviewURL);

            SendTelemetryEvent("OpenLivePreview", new TelemetryParameters() {
                { "appKey", app.appKey },
                { "appName", app.appName},
                { "livePreviewUrl", livePreviewUrl}
            });
            OpenExternalLink(workspace, livePreviewUrl);
        }

        /// <summary>
        /// Reads index 2 as the mobile filter and index 4 as the web filter, so appKindFilter needs
        /// at least five entries or the indexer throws. When both are selected there is no kind
        /// filter (null). Otherwise mobile maps to Mobile, and anything else, including neither
        /// selected, maps to CrossDevice.
        /// </summary>
        public static void OpenForgeResults(IWorkspace workspace, bool[] appKindFilter) {
            var mobileSelected = appKindFilter[2];
            var webSelected = appKindFilter[4];
            var bothSelected = mobileSelected & webSelected;

            var segmentationKind = bothSelected
                ? (BridaNia.Model.Plugins.SegmentationKind?)null
                : (mobileSelected ? BridaNia.Model.Plugins.SegmentationKind.Mobile : BridaNia.Model.Plugins.SegmentationKind.CrossDevice);

            var forgeCategory = "Other demos & samples";

            SendTelemetryEvent("OpenForgeSampleApps", new TelemetryParameters {
                { "kind", segmentationKind?.ToString() },
                { "category", forgeCategory}
            });
            workspace.OpenForgeCategoryResults(OpenForgeSource.ServiceStudio, forgeCategory, segmentationKind);
        }

        /// <summary>
        /// Manifest resource names are namespace-qualified: for "Reactive" this reads
        /// "&lt;namespace&gt;.ApplicationDialog.images.Reactive.png" from the executing assembly,
        /// so the image must be embedded under that folder path.
        /// </summary>
        internal static byte[] GetEmbeddedImage(string imageName) {
            var assembly = Assembly.GetExecutingAssembly();
            var resource = typeof(ApplicationDialogHelper).Namespace + ".ApplicationDialog.images." + imageName + ".png";
            using (var instr = assembly.GetManifestResourceStream(resource))
            using (var ms = new MemoryStream()) {
                instr.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// The component tag is concatenated into the format string before string.Format runs, so
        /// args fill the {0}, {1} placeholders in message, and literal braces in message or
        /// componentName would need doubling. The flush pushes each entry out immediately.
        /// </summary>
        internal static void Log(string componentName, string message, params string[] args) {
            if (TemplatesPluginTrace.Level > 0) {
                Trace.WriteLine(string.Format("[" + componentName + "] " + message, args), TemplatesPluginTrace.DisplayName);
                Trace.Flush();
            }
        }

        /// <summary>
        /// Writes two entries: the ERROR-prefixed message, then the full exception text including
        /// its stack trace.
        /// </summary>
        internal static void Log(Exception e, string componentName, string message, params string[] args) {
            Log(componentName, "ERROR " + message, args);
            Log(componentName, e.ToString());
        }

        /// <summary>
        /// Turns a template-loading exception into the text shown to the user, after logging it. A
        /// communication exception on a personal environment whose message contains "(503)" yields
        /// the fixed resource-limit message. Any other failure is sent as telemetry with its
        /// message and stacks, and its own message is returned.
        /// </summary>
        internal static string HandleError(Exception ex, IWorkspace workspace) {
            Log(ex, LOG_COMPONENT_NAME, "Exception loading application templates");
            if (ex is CommunicationException exception && workspace.ServerConnection.IsPersonalEnvironment && exception.Message.Contains("(503)")) {
                SendTelemetryEvent("ServerUnavailableOnPersonal", new TelemetryParameters {
                    { "Action", "ListTemplates" }
                });
                return UnsuspendedErrorMessage;
            }
            SendTelemetryEvent("ErrorGettingTemplates", new TelemetryParameters {
                { "Message", ex.Message },
                { "Stack", ex.StackTrace },
                { "InnerStack", ex.InnerException?.StackTrace },
            });
            return ex.Message;
        }

        /// <summary>
        /// With PublicationOnly, concurrent first reads may each run the factory and the first
        /// finished value is kept. An exception is not cached, so a later Value read retries.
        /// </summary>
        internal static Lazy<ForgeAuthenticationInfo> GetForgeAuthenticationInfo(IWorkspace workspace) {
            return new Lazy<ForgeAuthenticationInfo>(workspace.GetForgeAuthenticationInfo, LazyThreadSafetyMode.PublicationOnly);
        }

        internal static Lazy<string> GetForgeSampleAppsAddress(IWorkspace workspace) {
            return new Lazy<string>(() => workspace.ForgeSampleAppsAddress, LazyThreadSafetyMode.PublicationOnly);
        }

        /// <summary>
        /// The fetch starts on a thread-pool task only when Value is first read, and
        /// LazyThreadSafetyMode.None does not coordinate concurrent first reads. The token goes to
        /// Task.Run, so it can stop the task from starting but is not passed to the fetch; the
        /// timeout is passed to the service.
        /// </summary>
        internal static Lazy<Task<ForgeSampleAppsInfo>> GetForgeSampleAppsInfoAsync(IWorkspace workspace, Lazy<ForgeAuthenticationInfo> forgeAuthenticationInfo, Lazy<string> baseUrl, TimeSpan timeout, CancellationToken cancellationToken) {
            return new Lazy<Task<ForgeSampleAppsInfo>>(() => Task.Run(() => SampleAppsService.GetForgeSampleAppsInfo(workspace, forgeAuthenticationInfo, baseUrl, timeout), cancellationToken), LazyThreadSafetyMode.None);
        }

        /// <summary>
        /// Same load as GetTemplatesAsync, but it runs synchronously on the first Value read.
        /// Exceptions are caught and returned as a result holding only errorMessage, so even a
        /// failed load is the cached value.
        /// </summary>
        internal static Lazy<ApplicationListInfo> GetTemplatesLazy(IWorkspace workspace) {
            return new Lazy<ApplicationListInfo>(() => {
                try {
                    // GroupBy keeps source order, so duplicate keys keep their first occurrence;
                    // two records keyed TemplateWeb collapse to the one the server listed first.
                    var templateGroups = AppDialogService.ListTemplates(workspace.ServerConnection)
                        .GroupBy(t => t.Key)
                        .Select(template => template.First()).ToList();

                    // ToList makes the icon/label copy and the filter run once here, inside the
                    // try, rather than on each later enumeration of templates.
                    return new ApplicationListInfo {
                        templates = ProcessAndFilterTemplates(templateGroups, workspace).ToList()
                    };
                } catch (Exception ex) {
                    var errorMessage = HandleError(ex, workspace);
                    return new ApplicationListInfo {
                        errorMessage = errorMessage
                    };
                }
            }, LazyThreadSafetyMode.PublicationOnly);
        }

        /// <summary>
        /// Runs the same listing, deduplication and filtering on the thread pool. The token only
        /// affects whether the task starts, and exceptions thrown inside resolve to an errorMessage
        /// result rather than a faulted task.
        /// </summary>
        internal static Task<ApplicationListInfo> GetTemplatesAsync(IWorkspace workspace, CancellationToken cancellationToken) {
            return Task.Run(() => {
                try {
                    var templateGroups = AppDialogService
                        .ListTemplates(workspace.ServerConnection)
                        .GroupBy(t => t.Key)
                        .Select(template => template.First()).ToList();

                    return new ApplicationListInfo {
                        templates = ProcessAndFilterTemplates(templateGroups, workspace).ToList()
                    };
                } catch (Exception ex) {
                    var errorMessage = HandleError(ex, workspace);
                    return new ApplicationListInfo {
                        errorMessage = errorMessage
                    };
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Order matters: sample-user templates borrow icon and label from their regular
        /// counterparts before FilterTemplates may hide those counterparts.
        /// </summary>
        private static IEnumerable<ApplicationTemplateInfo> ProcessAndFilterTemplates(IList<ApplicationTemplateInfo> templates, IWorkspace workspace) {
            return FilterTemplates(SetIconAndLabelOnSampleTemplates(templates), workspace);
        }

        private static IEnumerable<ApplicationTemplateInfo> FilterTemplates(IEnumerable<ApplicationTemplateInfo> templates, IWorkspace workspace) {
            // Sample-user mode needs both a free-edition server and the feature flag. With both,
            // the except-list is empty, so only TemplatePhone and TemplateWeb are dropped and both
            // sample-user templates remain; without either, the two sample-user templates are
            // dropped.
            var useSampleAppTemplates = workspace.ServerConnection.IsFreeEdition && WorkspaceProvider.Features.IsFeatureEnabled("86fbb0be-76d9-5daa-a0dc-f69848dd20d8");

            return templates.Where(templateInfo => useSampleAppTemplates
                ? !AppTemplateKeysToHide.Except(AppTemplateKeysToShowForFreeUsers).Contains(templateInfo.Key) && !AppTemplateKeysToHideForFreeUsers.Contains(templateInfo.Key)
                : !AppTemplateKeysToHide.Contains(templateInfo.Key));
        }

        /// <summary>
        /// Mutates the template objects in place and returns the same instances, lazily, as the
        /// result is enumerated. A sample-user template takes its regular counterpart's icon and
        /// label when that counterpart exists and the value is non-null; otherwise it keeps its
        /// own. Every Key must be non-null because Equals is called on it.
        /// </summary>
        private static IEnumerable<ApplicationTemplateInfo> SetIconAndLabelOnSampleTemplates(IList<ApplicationTemplateInfo> templates) {
            return templates.Select(templateInfo => {
                if (templateInfo.Key.Equals(TemplatePhoneSampleUser)) {
                    var templatePhone = templates.FirstOrDefault(t => t.Key.Equals(TemplatePhone));
                    templateInfo.Icon = templatePhone?.Icon ?? templateInfo.Icon;
                    templateInfo.Label = templatePhone?.Label ?? templateInfo.Label;
                }
                if (templateInfo.Key.Equals(TemplateWebSampleUser)) {
                    var templateWeb = templates.FirstOrDefault(t => t.Key.Equals(TemplateWeb));
                    templateInfo.Icon = templateWeb?.Icon ?? templateInfo.Icon;
                    templateInfo.Label = templateWeb?.Label ?? templateInfo.Label;
                }
                return templateInfo;
            });
        }

        /// <summary>
        /// The caller's parameters object is modified by adding eventName, and every event is filed
        /// under the "Application Dialog Browser" category.
        /// </summary>
        internal static void SendTelemetryEvent(string eventName, TelemetryParameters parameters = null) {
            parameters ??= new TelemetryParameters();
            parameters.Add("eventName", eventName);
            Telemetry.Event(eventName, "Application Dialog Browser", parameters);
        }

        /// <summary>
        /// Stores the flag right after the show call, so HandleFeedbackDialogFromBackButtonClicked
        /// skips the dialog from then on.
        /// </summary>
        internal static void ShowSampleAppsSubmitFeedback(IWorkspace workspace) {
            workspace.ShowSampleAppsSubmitFeedbackDialog(SampleAppsFeedbackDialogPresenterId, SampleAppsFeedbackDialogDialogTitle, SampleAppsFeedbackDialogContentTitle, SampleAppsFeedbackDialogInputPlaceholder, null);
            PluginSettings.SetValue("HasFeedbackDialogFromSampleAppsPresented", Boolean.TrueString);
        }

        private static string GetSampleAppsLivePreviewFinalUrl(IWorkspace workspace, string livePreviewUrl) {
            // Prepare URL string to fill-in tokens for parametrized templates
            var uriBuilder = new UriBuilder(StringUtils.RemoveIfEndsWith(livePreviewUrl, "/")); // We remove final slash if we have one
            var urlQueryStringParameters = HttpUtility.ParseQueryString(uriBuilder.Query);
                
            // Specify Forge personal url parameter
            urlQueryStringParameters[SampleAppsPreview_AllowInstallUrlParameter] = "true";

            // Specify Service Studio protocol uri scheme
            urlQueryStringParameters[SampleAppsPreview_ProtocolUrlParameter] = workspace.GetCustomBrowserProtocolPrefix();
            // The collection returned by ParseQueryString serialises back to a URL-encoded query
            // string.
            uriBuilder.Query = urlQueryStringParameters.ToString();

            // Return parsed URL string
            return uriBuilder.ToString();
        }

        /// <summary>
        /// Carrier passed between the pipeline steps: on success templates is set, on failure only
        /// errorMessage. The filtering steps copy errorMessage forward into the new instance they
        /// return.
        /// </summary>
        internal class ApplicationListInfo {
            public IEnumerable<ApplicationTemplateInfo> templates;
            public string errorMessage;
        }

        /// <summary>
        /// Every plugin flag is stored as a string under one settings GUID and keyed by name;
        /// callers parse the values themselves.
        /// </summary>
        private class PluginSettings {
            private const string PluginSettingsKey = "60c26c80-0561-4c98-b680-2e75595263f9";
            public const string HasFeedbackDialogFromSampleAppsPresentedKey = "HasFeedbackDialogFromSampleAppsPresented";

            private static readonly Guid PluginSettingsGuid = new Guid(PluginSettingsKey);

            public static void SetValue(string key, string value) {
                WorkspaceProvider.Settings.SetSetting(PluginSettingsGuid, key, value);
            }

            public static string GetValue(string key) {
                return WorkspaceProvider.Settings.GetSetting(PluginSettingsGuid, key);
            }
        }
    }
}
