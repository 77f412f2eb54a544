/*
 * Fetches the sample app catalogue from a Forge REST endpoint and prepares it for the dialog. The
 * lazy authentication and URL values are forced, then a GET is sent with the auth headers and the
 * given timeout. Entries missing a name or key are dropped, missing optional fields are reported
 * through telemetry, and a "More..." tile is appended. HTTP, timeout and JSON failures are caught
 * and reported, leaving SampleApps null; other errors go to ExecuteWithSilentErrorHandling with a
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using BridaNia.Communication.Rest;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.Plugin.ApplicationCreationWizard.SampleApps;

namespace ServiceStudio.Plugin.ApplicationCreationWizard
{
    internal class SampleAppsService
    {
        /// <summary>
        /// Key given to the appended placeholder tile, letting it be told apart from real sample
        /// apps.
        /// </summary>
        internal const string MoreKey = "GET_MORE";
        // The more tile is loaded manually because of .bin issue inside the assembly 
        // where the data of it will be different when we install the plugin through Azure
        private const string MoreTitle = "More...";

        #region Static images
        /// <summary>
        /// Computed once, when the class is first used. An exception here becomes a
        /// TypeInitializationException on every use of the class.
        /// </summary>
        private static readonly string MorePreview = GetEmbeddedImageBase64("more");
        #endregion


        internal virtual ForgeSampleAppsInfo GetForgeSampleAppsInfo(IWorkspace workspace, Lazy<ForgeAuthenticationInfo> forgeAuthenticationInfo, Lazy<string> baseUrl, TimeSpan timeout)
        {
            // Both lazy values are forced here, before the empty-URL check, so their factories run
            // even when no request follows.
            return InnerGetForgeSampleAppsInfo(workspace, forgeAuthenticationInfo.Value, baseUrl.Value, timeout);
        }

        private ForgeSampleAppsInfo InnerGetForgeSampleAppsInfo(IWorkspace workspace, ForgeAuthenticationInfo forgeAuthenticationInfo, string baseUrl, TimeSpan timeout)
        {
            ForgeSampleAppsInfo sampleAppsInfo = new ForgeSampleAppsInfo();

            // An empty or null URL returns an info whose SampleApps is null, with no More tile
            // added.
            if (baseUrl.IsNullOrEmpty())
            {
                return sampleAppsInfo;
            }

            Safe.Action(
                () =>
                {
                    try
                    {
                        var httpRequestParams = new HttpRequestParameters(baseUrl, null, forgeAuthenticationInfo.AuthenticationHeaders, timeout);
                        // The response body is deserialized straight into ForgeSampleApp objects.
                        IEnumerable<ForgeSampleApp> sampleApps = workspace.RestService.Get<IEnumerable<ForgeSampleApp>>(httpRequestParams);
                        sampleAppsInfo.SampleApps = ValidateAndRemoveInvalidJsonObjects(sampleApps);
                    }
                    catch (Exception ex) when (ex.IsHttpRequestException() || ex.IsClientTimeoutException() || ex is JsonException)
                    {
                        // Telemetry records the exception type and message, plus the status code
                        // for HTTP failures; SampleApps stays null.
                        TelemetryParameters telemetryParameters = new TelemetryParameters() { { "Type", ex.GetType().FullName }, { "Message", ex.Message } };
                        if (ex.IsHttpRequestException())
                        {
                            telemetryParameters.Add("Status", ex.TryExtractStatusCode());
                        }
                        ApplicationDialogHelper.SendTelemetryEvent("GetForgeSampleAppsInfoFailed", telemetryParameters);
                    }
                }).ExecuteWithSilentErrorHandling("SampleApps: Failed to retrieve sample apps info");

            // The tile is added only when at least one valid app remains. For example, three valid
            // apps become four entries, the last keyed GET_MORE, while a failed or all-invalid
            // fetch yields none.
            if (!sampleAppsInfo.SampleApps.IsNullOrEmpty()) 
            { 
                sampleAppsInfo.SampleApps = sampleAppsInfo.SampleApps.Concat(MorePlaceholder());
            }

            return sampleAppsInfo;
        }

        private IEnumerable<ForgeSampleApp> ValidateAndRemoveInvalidJsonObjects(IEnumerable<ForgeSampleApp> sampleApps)
        {
            // Create a list out of sampleApps so that we can remove elements,
            // since IEnumerable does not implement any method for that.
            List<ForgeSampleApp> filteredSampleApps = sampleApps.ToList();

            TelemetryParameters eventParameters = new TelemetryParameters();
            // Critical warning: This app was filtered out due to missing informations
            List<string> criticalInfoMissingApps = new List<string>();
            // Non critical warning: This app is still preserved in the plugin (default info active)
            List<Pair<string, List<string>>> nonCriticalInfoMissingApps = new List<Pair<string, List<string>>>();

            // Check if name or app key are missing
            foreach (ForgeSampleApp sampleApp in sampleApps)
            {
                var nonCriticalFields = new List<string>();

                var sampleAppCritialInfo = $"{sampleApp.Name}:{sampleApp.AppKey}";
                // Critical warning: This app will be filtered out" 
                if (sampleApp.Name.IsNullOrEmpty() || sampleApp.AppKey.IsNullOrEmpty())
                {
                    // Remove matches by the overridden Equals, so it deletes the first entry with
                    // the same AppKey.
                    filteredSampleApps.Remove(sampleApp);
                    criticalInfoMissingApps.Add(sampleAppCritialInfo);
                }

                // These checks also run for apps dropped above, so one app can appear in both
                // telemetry lists.
                if (sampleApp.Icon.IsNullOrEmpty())
                {
                    nonCriticalFields.Add("AppIcon");
                }

                if (sampleApp.Description.IsNullOrEmpty())
                {
                    nonCriticalFields.Add("AppDescription");
                }

                // A single blank URL flags the whole field; for example, three screenshots with
                // one empty URL still count as missing.
                if (sampleApp.ScreenshotUrls.IsNullOrEmpty() || sampleApp.ScreenshotUrls.Any(screenshotUrl => screenshotUrl.screenshotUrl.IsNullOrEmpty()))
                {
                    nonCriticalFields.Add("AppScreenshotUrls");
                }

                if (sampleApp.LivePreviewUrl.IsNullOrEmpty())
                {
                    nonCriticalFields.Add("LivePreviewUrl");
                }

                if (!nonCriticalFields.IsEmpty())
                {
                    nonCriticalInfoMissingApps.Add(new Pair<string, List<string>>(sampleAppCritialInfo, nonCriticalFields));
                }
            }

            // Send telemetry event
            if (!criticalInfoMissingApps.IsEmpty())
            {
                eventParameters.Add("Critical", criticalInfoMissingApps);
            }

            if (!nonCriticalInfoMissingApps.IsEmpty())
            {
                eventParameters.Add("NonCritical", nonCriticalInfoMissingApps);
            }

            // Both lists go in one event, under Critical and NonCritical; no event is sent when
            // every app is complete.
            if (!eventParameters.IsEmpty())
            {
                ApplicationDialogHelper.SendTelemetryEvent("MissingInformationOfSampleAppsFromForge", eventParameters);
            }

            return filteredSampleApps;
        }

        private static ForgeSampleApp[] MorePlaceholder()
        {
            // ScreenshotUrls, DocumentationUrl and LivePreviewUrl stay null on the placeholder.
            var more = new ForgeSampleApp
            {
                Name = MoreTitle,
                Description = string.Empty,
                AppKey = MoreKey,
                Icon = MorePreview,
                SegmentationKind = SegmentationKind.Unknown
            };

            return new[] { more };
        }

        public static string GetEmbeddedImageBase64(string imageName)
        {
            byte[] image = ApplicationDialogHelper.GetEmbeddedImage(imageName);
            // Produces the same base64 form that Icon holds and IconBytes decodes.
            return Convert.ToBase64String(image);
        }
    }
}
