/*
 * Calls a remote REST API for three things: the provider list, a login token and the tenant's
 * connectors. Each fetch joins a base address, chosen by the shared environment setting, with a
 * path from string resources. It sends the request through the injected IRestService with a
 * ten-second timeout, times the call and sends a telemetry event. The environment lives on the
 * lazily created Instance, and the static Environment property reads and writes it there. Network,
 * HTTP, client-timeout and JSON failures are logged, reported to telemetry with their message and
 * turned into a null result, while any other exception reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BridaNia.Communication.Identity.Identity;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.Rest;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.Model.DependenciesProviders;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter.IntegrationBuilder;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using RestServiceProvider = BridaNia.Communication.RESTServices.RestServiceProvider;

internal class IntegrationBuilderClient
{
    private const string STAGING_SERVER_API = "https://staging-api.example/";
    private const string PROD_SERVER_API = "https://api.example/";
    private const string API_ENDPOINT = "IntegrationBuilder_API/rest/";
    private const string PROVIDERS_ENDPOINT = "Providers/AllProviders";
    private const string PROVIDERS_ENDPOINT_PARAMS = "?ActivationCode={0}";
    private const string INCLUDE_ICONS_ENDPOINT_PARAMS = "&IncludeIcons=True";

    private const string PROVIDERS_ALL_ENDPOINT = PROVIDERS_ENDPOINT + PROVIDERS_ENDPOINT_PARAMS + INCLUDE_ICONS_ENDPOINT_PARAMS;
    private const string TENANT_CONNECTORS_ENDPOINT = "TenantData/Connectors";
    private const string INCLUDE_PROVIDER_ICONS = "&IncludeProviderIcons=True";
    private const string TENANT_CONNECTORS_ALL_ENDPOINT = TENANT_CONNECTORS_ENDPOINT + PROVIDERS_ENDPOINT_PARAMS + INCLUDE_PROVIDER_ICONS;
    private const string LOGIN_ENDPOINT = "Authentication/LoginToken";
    private const string AUTHORIZATION_HEADER = "Authorization";
    private const string POST_AUTHORIZATION_TYPE = "Bearer";
    private const string POST_SERVER_API_HOST_HEADER = "ServerApiHost";
    private const string POST_ACTIVATION_CODE_HEADER = "ActivationCode";

    private static readonly TimeSpan PROVIDERS_ENDPOINT_TIMEOUT = TimeSpan.FromSeconds(10);
    private static readonly TimeSpan TENANTS_ENDPOINT_TIMEOUT = TimeSpan.FromSeconds(10);
    private static readonly TimeSpan LOGIN_ENDPOINT_TIMEOUT = TimeSpan.FromSeconds(10);

    private static IntegrationBuilderClient integrationBuilder;

    private readonly IRestService restService;
    /// <summary>
    /// Selects the base address in GetServerApiUrl, but it is only reached through the static
    /// Environment property, which always goes to Instance.
    /// </summary>
    private ApiEnvironment _urlMode;

    private const string API_RESPONSE_EVENT = "IntegrationBuilder_APIResponse";

    /// <summary>
    /// Starts in PROD mode, but GetServerApiUrl reads the static Environment, so an instance built
    /// here follows the environment of Instance rather than its own _urlMode.
    /// </summary>
    public IntegrationBuilderClient(IRestService restService)
    {
        this.restService = restService;
        _urlMode = ApiEnvironment.PROD;
    }

    /// <summary>
    /// Builds the shared client on first read with RestServiceProvider.Instance as its transport;
    /// later reads return that same object.
    /// </summary>
    public static IntegrationBuilderClient Instance
    {
        get
        {
            if (integrationBuilder == null)
            {
                integrationBuilder = new IntegrationBuilderClient(RestServiceProvider.Instance);
            }

            return integrationBuilder;
        }
    }

    protected IRestService RestService => restService;

    /// <summary>
    /// Changing this affects every later fetch on any instance, since both the getter and the
    /// setter go through Instance.
    /// </summary>
    internal static ApiEnvironment Environment
    {
        get => Instance._urlMode;
        set => Instance._urlMode = value;
    }

    /// <summary>
    /// PROD and STAGING each map to their own looked-up base address; any other enum value, such as
    /// a cast integer, throws NotSupportedException, which is raised before the try in each fetch
    /// method and so reaches the caller.
    /// </summary>
    private string GetServerApiUrl()
    {
        switch (Environment)
        {
            case ApiEnvironment.PROD:
                return StringResources.LookupString(258588);
            case ApiEnvironment.STAGING:
                return StringResources.LookupString(258633);
            default:
                throw new NotSupportedException();
        }
    }

    private string GetApiServerUrl()
    {
        return GetServerApiUrl() + StringResources.LookupString(258683);
    }

    /// <summary>
    /// The activation code is put into the looked-up path by string.Format, and a null code becomes
    /// an empty value there. On success the elapsed time and provider names go to telemetry; on a
    /// handled failure telemetry gets only the error message and null is returned, so callers must
    /// treat null as no data.
    /// </summary>
    internal IntegrationProvider[] FetchProviders([CanBeNull] string activationCode)
    {
        string uri = string.Format(GetApiServerUrl() + StringResources.LookupString(258694), activationCode);

        try
        {
            DateTime executionStartTime = DateTime.Now;

            var request = new HttpRequestParameters(uri, timeout: PROVIDERS_ENDPOINT_TIMEOUT);

            IntegrationProvider[] providers = RestServiceExtensions.Get<IntegrationProvider[]>(RestService, request);

            DispatchGetProvidersTelemetry(DateTime.Now - executionStartTime, providers);

            return providers;
        }
        catch (Exception ex) when (ex is WebException || ex.IsHttpRequestException() || ex.IsClientTimeoutException() || ex is JsonException)
        {
            Providers.Instance.GetGeneralLogger().LogException(ex);
            DispatchGetProvidersTelemetry(null, null, ex.Message);
        }
        return null;
    }

    /// <summary>
    /// Returns null without sending any request when the identity or its access token is missing or
    /// empty. Otherwise it posts with three headers: an authorization value made of a looked-up
    /// prefix followed by the access token, the login host name and the activation code.
    /// </summary>
    internal string FetchLoginToken(ILoginInfoBase loginInfo, string activationCode, [CanBeNull] IdentityToken currentIdentity)
    {
        string currentAccessToken = currentIdentity?.TokenInfo?.AccessToken;
        if (currentAccessToken.IsNullOrEmpty())
        {
            return null;
        }

        string uri = GetApiServerUrl() + StringResources.LookupString(258754);

        // Requires loginInfo and its HostInfo to be non-null; this runs before the try, so a null
        // there throws to the caller rather than being logged.
        Dictionary<string, string> headers = new Dictionary<string, string>
        {
            { StringResources.LookupString(258792), StringResources.LookupString(258810) + currentAccessToken },
            { StringResources.LookupString(258802), loginInfo.HostInfo.HostName },
            { StringResources.LookupString(257292), activationCode }
        };

        try
        {
            DateTime executionStartTime = DateTime.Now;
            var request = new HttpRequestParameters(uri, requestHeaders: headers, timeout: LOGIN_ENDPOINT_TIMEOUT);

            // A null response gives a null token, and telemetry still records it as a timed
            // success with no error.
            var token = RestServiceExtensions.Post<LoginToken>(RestService, request)?.Token;

            DispatchGetAuthenticationTokenTelemetry(DateTime.Now - executionStartTime);

            return token;
        }
        catch (Exception ex) when (ex is WebException || ex.IsHttpRequestException() || ex.IsClientTimeoutException() || ex is JsonException)
        {
            Providers.Instance.GetGeneralLogger().LogException(ex);
            DispatchGetAuthenticationTokenTelemetry(null, errorMessage: ex.Message);
        }
        return null;
    }

    /// <summary>
    /// Uses the same guard and header set as FetchLoginToken, but sends a GET and reads the raw
    /// response text instead of a typed result.
    /// </summary>
    internal TenantConnector[] FetchTenantConnectors(ILoginInfoBase loginInfo, string activationCode, [CanBeNull] IdentityToken currentIdentity)
    {
        string currentAccessToken = currentIdentity?.TokenInfo?.AccessToken;
        if (currentAccessToken.IsNullOrEmpty())
        {
            return null;
        }

        string uri = string.Format(GetApiServerUrl() + StringResources.LookupString(257309), activationCode);

        Dictionary<string, string> headers = new Dictionary<string, string>
        {
            { StringResources.LookupString(257362), StringResources.LookupString(257388) + currentAccessToken },
            { StringResources.LookupString(257380), loginInfo.HostInfo.HostName },
            { StringResources.LookupString(257398), activationCode }
        };

        try
        {
            DateTime executionStartTime = DateTime.Now;
            var request = new HttpRequestParameters(uri, requestHeaders: headers, timeout: TENANTS_ENDPOINT_TIMEOUT);

            var responseString = RestServiceExtensions.GetStringResult(RestService.Get(request));

            // Elapsed time is taken before parsing, so telemetry measures only the request and not
            // the JSON work.
            var timeElapsed = DateTime.Now - executionStartTime;
            // The body must be a JSON object and the array is read from one property; a missing
            // property gives null tenants rather than an error, and text that is not an object
            // makes JObject.Parse throw a JsonException that the filter catches.
            var tenants = JObject.Parse(responseString).GetValue(StringResources.LookupString(257415))?.ToObject<TenantConnector[]>();

            DispatchGetTenantConnectorsTelemetry(timeElapsed, tenants);

            return tenants;
        }
        catch (Exception ex) when (ex is WebException || ex.IsHttpRequestException() || ex.IsClientTimeoutException() || ex is JsonException)
        {
            Providers.Instance.GetGeneralLogger().LogException(ex);
            DispatchGetTenantConnectorsTelemetry(null, null, ex.Message);
        }
        return null;
    }

    /// <summary>
    /// Adds the provider names as a lazy sequence, or null when providers is null as on failure,
    /// then hands off to DispatchGetGenericTelemetry with the looked-up event and endpoint names.
    /// </summary>
    private static void DispatchGetProvidersTelemetry(TimeSpan? elapsedTime, [CanBeNull] IntegrationProvider[] providers, [CanBeNull] string errorMessage = null)
    {
        TelemetryParameters additionalParameters = new TelemetryParameters
        {
            { StringResources.LookupString(257436), providers?.Select(provider => provider.Name) }
        };

        DispatchGetGenericTelemetry(StringResources.LookupString(257450),
                                    StringResources.LookupString(257483),
                                    elapsedTime, errorMessage, additionalParameters);
    }

    private static void DispatchGetTenantConnectorsTelemetry(TimeSpan? elapsedTime, [CanBeNull] TenantConnector[] tenants,
                                    [CanBeNull] string errorMessage = null)
    {
        TelemetryParameters additionalParameters = new TelemetryParameters
        {
            { StringResources.LookupString(257500), tenants?.Select(tenant => tenant.Name) }
        };

        DispatchGetGenericTelemetry(StringResources.LookupString(257513),
                                    StringResources.LookupString(257034),
                                    elapsedTime, errorMessage, additionalParameters);
    }

    /// <summary>
    /// Sends only the timing or the error, with no extra parameters.
    /// </summary>
    private static void DispatchGetAuthenticationTokenTelemetry(TimeSpan? elapsedTime,
        [CanBeNull] string errorMessage = null)
    {
        DispatchGetGenericTelemetry(StringResources.LookupString(257052),
                                    StringResources.LookupString(257085),
                                    elapsedTime, errorMessage);
    }

    /// <summary>
    /// Always records elapsed seconds and the endpoint name. Elapsed is null on failure, and 1.5
    /// seconds, for example, is sent as 1.5. The error entry is added only for a non-empty message
    /// and the extra parameters only when present, then all of them go out as one generic
    /// statistics event.
    /// </summary>
    private static void DispatchGetGenericTelemetry(string callEvent, string endpoint, TimeSpan? elapsedTime,
        [CanBeNull] string errorMessage = null,
        [CanBeNull] TelemetryParameters additionalParameters = null)
    {
        TelemetryParameters parameters = new TelemetryParameters
        {
            { StringResources.LookupString(257115), elapsedTime?.TotalSeconds },
            { StringResources.LookupString(257129), endpoint }
        };

        if (!errorMessage.IsNullOrEmpty())
        {
            parameters.Add(StringResources.LookupString(257122), errorMessage);
        }

        if (!additionalParameters.IsNullOrEmpty())
        {
            parameters.AddRange(additionalParameters);
        }

        SSTelemetry.Statistics.Generic(callEvent, parameters, null, null);
    }

    /// <summary>
    /// GetServerApiUrl supports only these two values.
    /// </summary>
    public enum ApiEnvironment
    {
        STAGING = 0,
        PROD = 1,
    }
}
