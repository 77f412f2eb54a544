/*
 * Fetches application templates, their labels, their module binaries and screen template bundles
 * from the server, with every call made through the authenticated-operation wrapper on the shared
 * communications object. Most calls try a newer endpoint first and move to an older endpoint or
 * API when the first fails, and each outcome is sent to telemetry. The template list feeds a label
 * cache that lives for the lifetime of the instance. Bundle requests go through one generic helper
 * in a blocking and an async form, and their raw result is then turned into a bundle by decoding
 * its Base64 module text.
 */
using System.Diagnostics;
using System.Runtime.Caching;
using System.ServiceModel;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.ServiceCenter;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.Communication.Rest;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;

namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using API;
    using BridaNia.Communication.Rest;
    using ServiceStudio.Telemetry.Data;
    using UserSettings;
    using BridaNia.Communication.Rest.Exceptions;
    using NotFoundException = BridaNia.Communication.Rest.NotFoundException;
    using TemplateManagerRESTService = BridaNia.Communication.TemplateManager.TemplateManagerRESTService;

    public class TemplatesService : ServiceCenterService, ITemplatesService
    {
        /// <summary>
        /// Newer route for the bundle calls; GetRequest also reports this base as "serviceUsed"
        /// when the primary attempt succeeds.
        /// </summary>
        private const string ServiceBaseUrl = "/TemplateManager/rest/TemplateServices/";
        private const string ListAvailableBundlesEndpoint = ServiceBaseUrl + "ESpaces_GetScreenTemplatesBundleList";
        private const string GetBundleEndpoint = ServiceBaseUrl + "ESpace_GetScreenTemplatesBundle";
        /// <summary>
        /// Older route, used only as the retry path after the newer endpoint throws an HTTP request
        /// exception.
        /// </summary>
        private const string OldServiceBaseUrl = "/ServiceCenter/rest/TemplateServices/";
        private const string OldListAvailableBundlesEndpoint = OldServiceBaseUrl + "ESpaces_GetScreenTemplatesBundleList";
        private const string OldGetBundleEndpoint = OldServiceBaseUrl + "ESpace_GetScreenTemplatesBundle";
        private const string LogComponentName = "Templates Service";
        private const string TelemetryContextListScreenTemplates = "List Screen Templates";
        private const string TelemetryContextGetScreenTemplates = "Get Screen Templates";
        private const string TelemetryLabelListTemplates = "List Templates";
        private const string TelemetryLabelGetTemplates = "Get Templates";
        private const string TelemetryContextServerCommunication = "ServerCommunication";
        private const string TelemetryLogEventEmitter = "Templates Browser";

        /// <summary>
        /// The trace switch gates every LogScreenTemplatesPlugin write; at TraceLevel.Off nothing
        /// is written.
        /// </summary>
        private static readonly TraceSwitch TemplatesPluginTrace = new TraceSwitch("TemplatesCommonPlugin", string.Empty);

        private readonly IServerCommonService serverCommonService;
        /// <summary>
        /// Maps a template key's string form to its label, with each entry expiring 20 minutes
        /// after it was last set by GetApplicationTemplateLabel.
        /// </summary>
        private readonly MemoryCache templateLabelCache;

        private const string TelemetryServerCommunication = "ServerCommunication";
        /// <summary>
        /// List available application template infos
        /// </summary>
        /// <returns>Collection of template info</returns>
        public IEnumerable<ApplicationTemplateInfo> ListApplicationTemplates()
        {
            // Raw server records; they are turned into API-side ApplicationTemplateInfo objects
            // only in the final Select.
            IEnumerable<BridaNia.Communication.ServiceCenter.ApplicationTemplateInfo> templateInfos;
            try
            {
                // The Where filter is lazy, so IsSegmentationKindSupported runs only when the
                // caller enumerates, and it runs again on each enumeration. Only this REST path
                // applies the filter.
                templateInfos = ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () =>
                                    TemplateManagerRESTService.ListTemplates(ServerCommunications.ServiceCenterRest.RestService,TimeSpan.FromSeconds(Settings.Instance.ServerCommunicationShortTimeoutInSeconds),
                                    ServerCommunications.Protocol, LoginInfo.HostInfo.HostName, LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest()))
                                .Where(app => IsSegmentationKindSupported(app.ApplicationKind));

                SSTelemetry.SystemEvent.Generic(TelemetryLabelListTemplates, null, null, TelemetryServerCommunication, new TelemetryParameters {
                    { "webService", "REST" },
                    { "success", "true" }
                });
            }
            catch (CommunicationException e)
            {
                // Only a CommunicationException wrapping NotFoundException leads to the older API,
                // meaning the REST route is absent on this server. Any other
                // CommunicationException is rethrown after telemetry, and other exception types
                // pass through with no telemetry at all.
                if (e.InnerException is NotFoundException)
                {
                    try
                    {
                        // The fallback list is used as returned, with no segmentation-kind filter.
                        templateInfos = ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo,
                            () => ServerCommunications.ServiceCenterApi.ListTemplates(LoginInfo.UserName,
                                LoginInfo.GetSecretForWebServiceRequest()));

                        SSTelemetry.SystemEvent.Generic(TelemetryLabelListTemplates, null, null, TelemetryServerCommunication, new TelemetryParameters {
                            { "webService", "SOAP" },
                            { "success", "true" }
                        });
                    }
                    catch (CommunicationException ex)
                    {
                       SSTelemetry.SystemEvent.Generic(TelemetryLabelListTemplates, null, null, TelemetryServerCommunication, new TelemetryParameters {
                            { "success", "false" },
                            { "exception", ex.Message }
                        });
                       // A bare throw keeps the original stack trace of the fallback failure.
                       throw;
                    }
                }
                else
                {
                // Records the REST failure before rethrowing it to the caller unchanged.
                SSTelemetry.SystemEvent.Generic(TelemetryLabelListTemplates, null, null, TelemetryServerCommunication, new TelemetryParameters {
                        { "success", "false" },
                        { "exception", e.Message }
                    });
                    throw;
                }
            }
            // Deferred projection; each enumeration by the caller runs the Where and this Select
            // again over the fetched records.
            return templateInfos.Select(t => t.ToApplicationTemplateInfo());
        }

        /// <summary>
        /// Returns the cached label when present. Otherwise it lists all templates, caches every
        /// label, and returns the matching one or null. A key absent from the list is never cached,
        /// so each lookup for such a key fetches the list again.
        /// </summary>
        public string GetApplicationTemplateLabel(ObjectKey templateKey)
        {
            if (templateKey == null)
            {
                return null;
            }
            // The pattern check treats a missing entry and a non-string value the same, and both
            // go to the refresh path.
            if (templateLabelCache.Get(templateKey.ToString()) is string fromCache)
            {
                return fromCache;
            }

            // Example: on a cache miss for key K, the list holds templates A, B and K. All three
            // labels are stored with expiry now plus 20 minutes, and K's label is returned.
            var templateList = ListApplicationTemplates();
            // refresh the cache
            templateList.Apply(t => templateLabelCache.Set(t.Key.ToString(), t.Label, DateTimeOffset.Now.AddMinutes(20)));

            // FirstOrDefault because it can return null if the end user doesn't have permissions to access app templates
            return templateList.FirstOrDefault(t => t.Key.Equals(templateKey))?.Label;
        }

        /// <summary>
        /// Returns the template's module binary from the REST service, or from the older API if the
        /// REST call throws anything. It returns null when both fail, and it does not throw.
        /// </summary>
        public byte[] GetESpaceForApplicationTemplate(ObjectKey templateKey)
        {
            byte[] espace = null;
            try
            {
                // The output key from the service call is not used; only the returned bytes are
                // kept.
                espace = ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () => {
                    string espaceKey;
                    return TemplateManagerRESTService.GetESpaceForTemplate(ServerCommunications.ServiceCenterRest.RestService,
                        templateKey.DatabaseValue(), TimeSpan.FromSeconds(Settings.Instance.ServerCommunicationShortTimeoutInSeconds),
                        ServerCommunications.Protocol, LoginInfo.HostInfo.HostName, LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(),
                        out espaceKey);
                });
                SSTelemetry.SystemEvent.Generic(TelemetryLabelGetTemplates, null, null, TelemetryServerCommunication, new TelemetryParameters {
                    { "webService", "REST" },
                    { "success", "true" }
                });
            }
            catch (Exception ex)
            {
                // Second attempt through the older API with the same credentials and template key.
                try
                {
                    espace = ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () => {
                        string espaceKey;
                        return ServerCommunications.ServiceCenterApi.GetESpaceForTemplate(LoginInfo.UserName,
                            LoginInfo.GetSecretForWebServiceRequest(), templateKey.DatabaseValue(),
                            out espaceKey);
                    });

                    SSTelemetry.SystemEvent.Generic(TelemetryLabelGetTemplates, null, null, TelemetryServerCommunication, new TelemetryParameters {
                        { "webService", "SOAP" },
                        { "success", "true" }
                    });
                }
                catch
                {
                    // Telemetry here records the message of the first, REST, exception and not
                    // that of the fallback failure.
                    SSTelemetry.SystemEvent.Generic(TelemetryLabelGetTemplates, null, null, TelemetryServerCommunication, new TelemetryParameters {
                        { "success", "false" },
                        { "exception", ex.Message }
                    });
                }
            }

            return espace;
        }

        /// <summary>
        /// Single call to the older API with no fallback, so any exception from the wrapper reaches
        /// the caller. The result pairs the template's name with its key, both read from the out
        /// parameter.
        /// </summary>
        public Pair<string, ObjectKey> GetApplicationTemplateInfo(ObjectKey templateKey)
        {
            return ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () =>
            {
                BridaNia.Communication.ServiceCenter.BasicESpaceInfo templateInfo = default;
                ServerCommunications.ServiceCenterApi.GetTemplateInfo(
                    LoginInfo.UserName,
                    LoginInfo.GetSecretForWebServiceRequest(), templateKey.DatabaseValue(),
                    out templateInfo);

                return Pair.Create(templateInfo.Name, templateInfo.Key);
            });
        }

        /// <summary>
        /// Returns default, null for this sequence type, when both endpoints fail, so callers must
        /// handle a null list.
        /// </summary>
        public IEnumerable<ScreenTemplatesBundleKey> GetTemplatesBundlesList(string pluginId)
        {
            var request = GetRequest<IEnumerable<ScreenTemplatesBundleKey>>(
                ListAvailableBundlesEndpoint,
                OldListAvailableBundlesEndpoint,
                TelemetryContextListScreenTemplates,
                pluginId: pluginId);
            return request;
        }

        [Obsolete("Please use async version")]
        public ScreenTemplatesBundle GetTemplatesModule(string templateKey, string pluginId)
        {
            // The template key is placed into the query string as given, with no encoding applied
            // here.
            var query = $"ESpace_Key={templateKey}";
            var request = GetRequest<TemplatesBundle>(
                GetBundleEndpoint,
                OldGetBundleEndpoint,
                TelemetryContextGetScreenTemplates,
                query,
                pluginId);
            // GetRequest returns default(TemplatesBundle) when both endpoints fail; ToTemplatesBundle
            // then gives a bundle whose Key and ESpace are null.
            return ToTemplatesBundle(request);
        }

        /// <summary>
        /// Same request as GetTemplatesModule but awaited. ConfigureAwait(false) means the code
        /// after the await does not return to the caller's synchronization context.
        /// </summary>
        public async Task<ScreenTemplatesBundle> GetTemplatesModuleAsync(string templateKey, string pluginId)
        {
            var query = $"ESpace_Key={templateKey}";
            var request = await GetRequestAsync<TemplatesBundle>(
                GetBundleEndpoint,
                OldGetBundleEndpoint,
                TelemetryContextGetScreenTemplates,
                query,
                pluginId)
                .ConfigureAwait(false);
            return ToTemplatesBundle(request);
        }
        /// <summary>
        /// Blocking request with fallback that never throws to its caller. An HTTP request
        /// exception on the primary endpoint triggers one retry on the fallback endpoint. Any other
        /// exception, or a fallback failure, yields default(T). Each attempt sends its own
        /// telemetry event.
        /// </summary>
        [Obsolete("Please use async version")]
        private T GetRequest<T>(string primaryEndpoint, string fallbackEndpoint, string telemetryContext, string query = "", string pluginId = null)
        {
            // Host, user and scheme are read once, so both attempts target the same server with
            // the same settings.
            var host = LoginInfo.HostInfo.HostName;
            LogScreenTemplatesPlugin(LogComponentName, $"Connecting to server '{host}' using user '{LoginInfo.UserName}'");
            // The query is set once and survives the later path change, so the fallback request
            // carries the same query.
            var url = new UriBuilder
            {
                Scheme = ServerCommunications.Protocol,
                Host = host,
                Path = primaryEndpoint,
                Query = query
            };

            // The short timeout is applied to each attempt separately, so the worst case is about
            // twice this value plus retry overhead.
            var timeoutInSeconds = Settings.Instance.ServerCommunicationShortTimeoutInSeconds;
            var stopWatch = Stopwatch.StartNew();

            try
            {
                LogScreenTemplatesPlugin(LogComponentName, $"Connecting to endpoint '{primaryEndpoint}'");
                // The cast picks the interface overload of SafeDoAuthenticatedOperation for this
                // blocking delegate. The async method calls the member without the cast.
                T request = ((IServerCommunications)ServerCommunications).SafeDoAuthenticatedOperation(LoginInfo, () =>
                {
                    var httpRequestParameters = new HttpRequestParameters(url.Uri, timeout: TimeSpan.FromSeconds(timeoutInSeconds));
                    httpRequestParameters.AddAuthenticationHeader(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest());
                    return ServerCommunications.ServiceCenterRest.RestService.Get<T>(httpRequestParameters);
                });
                // Stopped before the telemetry call, so elapsedTimeMs covers only the request
                // itself.
                stopWatch.Stop();
                SendScreenTemplatesPluginTelemetryEvent(pluginId, telemetryContext, new TelemetryParameters
                {
                    { "success", "true" },
                    { "serviceUsed", ServiceBaseUrl },
                    { "context", TelemetryContextServerCommunication },
                    { "elapsedTimeMs", stopWatch.ElapsedMilliseconds.ToString() },
                    {"urlUsed", url.Uri.ToString() },
                    {"timeoutUsed", timeoutInSeconds }
                });
                return request;
            }
            catch (Exception ex) when (ex.IsHttpRequestException())
            {
                // The failure of the primary attempt is reported before the retry, so one call
                // that recovers produces two events: one failure and one success.
                stopWatch.Stop();
                SendScreenTemplatesPluginTelemetryEvent(pluginId, telemetryContext, new TelemetryParameters
                {
                    { "success", "false" },
                    { "exception", ex.Message },
                    { "context", TelemetryContextServerCommunication },
                    { "elapsedTimeMs", stopWatch.ElapsedMilliseconds.ToString() },
                    { "urlUsed", url.Uri.ToString() },
                    { "timeoutUsed", timeoutInSeconds }
                });
                LogScreenTemplatesPlugin(ex, LogComponentName, "Exception while performing a request");
                try
                {
                    // Restart resets the elapsed time to zero, so the fallback event times only
                    // the second attempt.
                    stopWatch.Restart();
                    LogScreenTemplatesPlugin(LogComponentName,
                        $"Retrying with endpoint '{fallbackEndpoint}'");
                    // Mutates the shared builder, so url.Uri in the fallback telemetry and in the
                    // lambda below now points at the old endpoint.
                    url.Path = fallbackEndpoint;
                    T requestFallback = ((IServerCommunications)ServerCommunications).SafeDoAuthenticatedOperation(LoginInfo, () =>
                    {
                        var httpRequestParameters = new HttpRequestParameters(url.Uri, timeout: TimeSpan.FromSeconds(timeoutInSeconds));
                        httpRequestParameters.AddAuthenticationHeader(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest());
                        return ServerCommunications.ServiceCenterRest.RestService.Get<T>(httpRequestParameters);
                    });
                    stopWatch.Stop();
                    SendScreenTemplatesPluginTelemetryEvent(pluginId, telemetryContext, new TelemetryParameters
                    {
                        { "success", "true" },
                        { "serviceUsed", OldServiceBaseUrl },
                        { "context", TelemetryContextServerCommunication },
                        { "elapsedTimeMs", stopWatch.ElapsedMilliseconds.ToString() },
                        {"urlUsed", url.Uri.ToString() },
                        {"timeoutUsed", timeoutInSeconds }
                    });
                    return requestFallback;
                }
                catch (Exception fallbackException)
                {
                    stopWatch.Stop();
                    SendScreenTemplatesPluginTelemetryEvent(pluginId, telemetryContext, new TelemetryParameters
                    {
                        { "success", "false" },
                        { "exception", fallbackException.Message },
                        { "context", TelemetryContextServerCommunication },
                        { "elapsedTimeMs", stopWatch.ElapsedMilliseconds.ToString() },
                        { "urlUsed", url.Uri.ToString() },
                        { "timeoutUsed", timeoutInSeconds }
                    });
                    // The fallback failure is only reported to telemetry and not written to the
                    // trace log.
                    return default(T);
                }
            }
            catch (Exception ex)
            {
                // Non-HTTP failures of the primary attempt skip the fallback entirely and return
                // default(T) at once.
                stopWatch.Stop();
                SendScreenTemplatesPluginTelemetryEvent(pluginId, telemetryContext, new TelemetryParameters
                {
                    { "success", "false" },
                    { "exception", ex.Message },
                    { "context", TelemetryContextServerCommunication },
                    { "elapsedTimeMs", stopWatch.ElapsedMilliseconds.ToString() },
                    { "urlUsed", url.Uri.ToString() },
                    { "timeoutUsed", timeoutInSeconds }
                });
                return default(T);
            }
        }

        /// <summary>
        /// Async twin of GetRequest with the same flow: primary, then a fallback on HTTP request
        /// exceptions only, and default(T) on any remaining failure. The HTTP parameters here are
        /// built without an explicit timeout, though the telemetry still reports the settings
        /// value.
        /// </summary>
        private async Task<T> GetRequestAsync<T>(string primaryEndpoint, string fallbackEndpoint, string telemetryContext, string query = "", string pluginId = null)
        {
            var host = LoginInfo.HostInfo.HostName;
            LogScreenTemplatesPlugin(LogComponentName,
                $"Connecting to server '{host}' using user '{LoginInfo.UserName}'");
            var url = new UriBuilder
            {
                Scheme = ServerCommunications.Protocol,
                Host = host,
                Path = primaryEndpoint,
                Query = query
            };

            var timeoutInSeconds = Settings.Instance.ServerCommunicationShortTimeoutInSeconds;
            var stopWatch = Stopwatch.StartNew();
            try
            {
                LogScreenTemplatesPlugin(LogComponentName, $"Connecting to endpoint '{primaryEndpoint}'");
                // The wrapper returns the task produced by the lambda, and awaiting it means
                // exceptions from the HTTP call land in the catch clauses below.
                T request = await ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () =>
                {
                    var httpRequestParameters = new HttpRequestParameters(url.Uri);
                    httpRequestParameters.AddAuthenticationHeader(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest());
                    return ServerCommunications.ServiceCenterRest.RestService.GetAsync<T>(httpRequestParameters);                    
                }).ConfigureAwait(false);
                stopWatch.Stop();
                SendScreenTemplatesPluginTelemetryEvent(pluginId, telemetryContext, new TelemetryParameters
                {
                    { "success", "true" },
                    { "serviceUsed", "TemplateManager" },
                    { "context", TelemetryContextServerCommunication },
                    { "elapsedTimeMs", stopWatch.ElapsedMilliseconds.ToString() },
                    {"urlUsed", url.Uri.ToString() },
                    {"timeoutUsed", timeoutInSeconds }
                });
                return request;
            }
            catch (Exception ex) when (ex.IsHttpRequestException())
            {
                stopWatch.Stop();
                SendScreenTemplatesPluginTelemetryEvent(pluginId, telemetryContext, new TelemetryParameters
                {
                    { "success", "false" },
                    { "exception", ex.Message },
                    { "context", TelemetryContextServerCommunication },
                    { "elapsedTimeMs", stopWatch.ElapsedMilliseconds.ToString() },
                    { "urlUsed", url.Uri.ToString() },
                    { "timeoutUsed", timeoutInSeconds }
                });
                LogScreenTemplatesPlugin(ex, LogComponentName, "Exception while performing a request");
                try
                {
                    stopWatch.Restart();
                    LogScreenTemplatesPlugin(LogComponentName,
                        $"Retrying with endpoint '{fallbackEndpoint}'");
                    // As in the blocking version, changing the path keeps the query and changes
                    // the URL reported in the later telemetry.
                    url.Path = fallbackEndpoint;
                    T requestFallback = await ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () =>
                    {
                        var httpRequestParameters = new HttpRequestParameters(url.Uri);
                        httpRequestParameters.AddAuthenticationHeader(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest());
                        return ServerCommunications.ServiceCenterRest.RestService.GetAsync<T>(httpRequestParameters);
                    }).ConfigureAwait(false);
                    stopWatch.Stop();
                    SendScreenTemplatesPluginTelemetryEvent(pluginId, telemetryContext, new TelemetryParameters
                    {
                        { "success", "true" },
                        { "serviceUsed", OldServiceBaseUrl },
                        { "context", TelemetryContextServerCommunication },
                        { "elapsedTimeMs", stopWatch.ElapsedMilliseconds.ToString() },
                        {"urlUsed", url.Uri.ToString() },
                        {"timeoutUsed", timeoutInSeconds }
                    });
                    return requestFallback;
                }
                catch (Exception fallbackException)
                {
                    stopWatch.Stop();
                    SendScreenTemplatesPluginTelemetryEvent(pluginId, telemetryContext, new TelemetryParameters
                    {
                        { "success", "false" },
                        { "exception", fallbackException.Message },
                        { "context", TelemetryContextServerCommunication },
                        { "elapsedTimeMs", stopWatch.ElapsedMilliseconds.ToString() },
                        { "urlUsed", url.Uri.ToString() },
                        { "timeoutUsed", timeoutInSeconds }
                    });
                    return default(T);
                }
            }
            catch (Exception ex)
            {
                stopWatch.Stop();
                SendScreenTemplatesPluginTelemetryEvent(pluginId, telemetryContext, new TelemetryParameters
                {
                    { "success", "false" },
                    { "exception", ex.Message },
                    { "context", TelemetryContextServerCommunication },
                    { "elapsedTimeMs", stopWatch.ElapsedMilliseconds.ToString() },
                    { "urlUsed", url.Uri.ToString() },
                    { "timeoutUsed", timeoutInSeconds }
                });
                return default(T);
            }
        }

        /// <summary>
        /// The ESpace field arrives as Base64 text. Convert.FromBase64String throws FormatException
        /// on malformed input; a null ESpace stays null.
        /// </summary>
        private static ScreenTemplatesBundle ToTemplatesBundle(TemplatesBundle template)
        {
            return new ScreenTemplatesBundle
            {
                Hash = template.Hash,
                Key = template.Key,
                ESpace = template.ESpace == null ? null : Convert.FromBase64String(template.ESpace)
            };
        }

        /// <summary>
        /// Each instance owns its own named label cache, so labels are not shared between
        /// instances.
        /// </summary>
        public TemplatesService(ServiceCenterCommunications serverCommunicationsBridge, IServerCommonService serverCommonService) : base(serverCommunicationsBridge)
        {
            this.serverCommonService = serverCommonService;

            templateLabelCache = new MemoryCache("templateLabelCache");
        }

        private bool CanModelFeatureBeUsedInServer(ModelFeature modelFeature)
        {
            return ModelFeatures.ModelFeatures.CanBeUsedInServer(modelFeature, serverCommonService.ServerModelFeaturesInfo);
        }

        /// <summary>
        /// Web segmentation kinds need the TraditionalWeb model feature on the server and a server
        /// flag that is not false. All other kinds are always supported. Virtual, so subclasses can
        /// change the filter used by ListApplicationTemplates.
        /// </summary>
        public virtual bool IsSegmentationKindSupported(SegmentationKind kind)
        {
            if (kind.IsWeb())
            {
                // The flag is compared with != false, so null (unknown) counts as supported.
                // Example: feature usable and flag null gives true, while flag false gives false
                // whatever the feature check returns.
                return CanModelFeatureBeUsedInServer(ModelFeatures.ModelFeatures.TraditionalWeb) &&
                    ServerCommunications.IsTraditionalWebSupported != false;
            }
            return true;
        }

        /// <summary>
        /// Writes one timestamped line tagged with the component and the switch's display name,
        /// then flushes so the line reaches listeners at once.
        /// </summary>
        private static void LogScreenTemplatesPlugin(string componentName, string message, params string[] args)
        {
            if (TemplatesPluginTrace.Level > TraceLevel.Off)
            {
                // string.Format runs only when args are given, so messages with braces and no
                // args, such as exception text, are written as they are.
                var formattedMessage = args.Length > 0 ? string.Format(message, args) : message;
                Trace.WriteLine($"{DateTime.Now} [{componentName}] {formattedMessage}", TemplatesPluginTrace.DisplayName);
                Trace.Flush();
            }
        }

        /// <summary>
        /// Writes two trace lines: the message prefixed with "ERROR", then the full exception text,
        /// including its stack trace.
        /// </summary>
        private static void LogScreenTemplatesPlugin(Exception exception, string componentName, string message, params string[] args)
        {
            LogScreenTemplatesPlugin(componentName, "ERROR " + message, args);
            LogScreenTemplatesPlugin(componentName, $"{exception}");
        }

        /// <summary>
        /// Sends a plugin event under the fixed emitter name; the telemetry context given by the
        /// callers becomes the event name.
        /// </summary>
        private static void SendScreenTemplatesPluginTelemetryEvent(string pluginId, string eventName, TelemetryParameters parameters = null)
        { 
            SSTelemetry.SystemEvent.PluginEvent(pluginId, eventName, TelemetryLogEventEmitter, parameters);
        }
    }
}
