/*
 * Implements the native app builder REST client. Every public method builds a URL on the logged-in
 * host from a fixed relative path plus query parameters, attaches the user name with the Base64
 * form of the login's request secret, and sends one GET, POST or DELETE through the injected
 * IRestService. CreateUrl and BuildQueryString are the shared helpers. The only state is the
 * injected service and constants, so calls need no particular order. Only CreateBuild and
 * UpdateConfigurations send a request body, a BuildConfigurations object; every other argument
 * travels in the query string.
 */
using Newtonsoft.Json;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.Rest;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.NativeAppsBuilder;

using FakeSystemWeb;

class NativeAppsBuilderClient : INativeAppsBuilderServices {

    /// <summary>
    /// Passed as the timeout of every request this class builds, so each call is bounded at 30
    /// seconds whatever endpoint it targets.
    /// </summary>
    private readonly TimeSpan NATIVEAPPBUILDER_REST_TIMEOUT = TimeSpan.FromSeconds(30);

    /// <summary>
    /// Relative paths that CreateUrl appends after the module name; they carry no leading slash,
    /// and one would be stripped there anyway.
    /// </summary>
    private const string BUILDS_URL = "builds";
    private const string BUILD_LATEST_URL = "builds/latest";
    private const string BUILDS_STATUS_URL = "builds/status";
    private const string BUILD_STATUS_TYPES = "builds/types";
    private const string BUILDS_FINISH_URL = "builds/finish";
    private const string STATUS_TYPES_URL = "status/types";
    private const string GET_PLATFORMS = "platforms";
    private const string GET_CONFIGURATIONS = "configurations";
    private const string ERRORS_URL = "errors";
    private const string ERROR_TYPES_URL = "errors/types";

    /// <summary>
    /// Query parameter keys are written verbatim by BuildQueryString, which encodes only the
    /// values, so any new key must already be URL-safe.
    /// </summary>
    private const string PARAM_APPKEY = "appKey";
    private const string PARAM_APPNAME = "appName";
    private const string PARAM_HOST_NAME = "hostname";
    private const string PARAM_PLATFORM_ID = "platformId";
    private const string PARAM_IS_DISMISSED = "isDismissed";
    private const string PARAM_ERROR_TYPE_ID = "errorTypeId";
    private const string PARAM_BUILD_ID = "buildId";
    private const string PARAM_MESSAGE = "message";
    private const string PARAM_CODE = "code";


    /// <summary>
    /// Sole transport for every call; each method hands it a fully built request and returns
    /// whatever object it yields for the requested response type.
    /// </summary>
    readonly IRestService service;

    public NativeAppsBuilderClient(IRestService service) {
        this.service = service;
    }

    #region INativeAppsBuilderServices implementation

    /// <summary>
    /// Two host names are involved: the login's host forms the URL authority, while the hostname
    /// argument is only a query parameter sent alongside appKey.
    /// </summary>
    public LatestBuildResponse GetLatestBuilds(ILoginInfoBase loginInfo, string protocol, string appKey, string hostname) {
        Uri url = CreateUrl(protocol, loginInfo.HostInfo.GetCompleteHostName(), BUILD_LATEST_URL, new Dictionary<string, string>() {
            { PARAM_APPKEY, appKey },
            { PARAM_HOST_NAME, hostname}
        });

        // The secret is turned into ASCII bytes and then Base64 before being paired with the user
        // name. Every method repeats this exact sequence, so a change to the header format has to
        // be made in all of them.
        byte[] encodedString = Encoding.ASCII.GetBytes(loginInfo.GetSecretForWebServiceRequest());

        HttpRequestParameters httpRequestParameters = new HttpRequestParameters(url, timeout: NATIVEAPPBUILDER_REST_TIMEOUT, logStandardRestRequests: true);
        httpRequestParameters.AddAuthenticationHeader(loginInfo.UserName, Convert.ToBase64String(encodedString));

        return service.Get<LatestBuildResponse>(httpRequestParameters);
    }

    /// <summary>
    /// Has no query parameters, so CreateUrl receives null and the URL gets no query part; the path
    /// requested is builds/types.
    /// </summary>
    public BuildStatusTypesResponse GetBuildStatusTypes(ILoginInfoBase loginInfo, string protocol) {
        Uri url = CreateUrl(protocol, loginInfo.HostInfo.GetCompleteHostName(), BUILD_STATUS_TYPES);

        byte[] encodedString = Encoding.ASCII.GetBytes(loginInfo.GetSecretForWebServiceRequest());

        HttpRequestParameters httpRequestParameters = new HttpRequestParameters(url, timeout: NATIVEAPPBUILDER_REST_TIMEOUT, logStandardRestRequests: true);
        httpRequestParameters.AddAuthenticationHeader(loginInfo.UserName, Convert.ToBase64String(encodedString));

        return service.Get<BuildStatusTypesResponse>(httpRequestParameters);
    }

    /// <summary>
    /// POSTs to builds with the configurations as body. UpdateConfigurations posts to the same
    /// path, and the only difference in the request is the platformId query parameter sent here.
    /// </summary>
    public CreateBuildResponse CreateBuild(ILoginInfoBase loginInfo, string protocol, string hostname, string appKey, string appName, string platformId, BuildConfigurations configurations) {
        Uri url = CreateUrl(protocol, loginInfo.HostInfo.GetCompleteHostName(), BUILDS_URL, new Dictionary<string, string>() {
            { PARAM_HOST_NAME, hostname },
            { PARAM_APPKEY, appKey },
            { PARAM_APPNAME, appName },
            { PARAM_PLATFORM_ID, platformId }
        });

        byte[] encodedString = Encoding.ASCII.GetBytes(loginInfo.GetSecretForWebServiceRequest());

        // The second constructor argument is the request body; the GET methods use the overload
        // without it.
        HttpRequestParameters httpRequestParameters = new HttpRequestParameters(url, configurations, timeout: NATIVEAPPBUILDER_REST_TIMEOUT, logStandardRestRequests: true);
        httpRequestParameters.AddAuthenticationHeader(loginInfo.UserName, Convert.ToBase64String(encodedString));

        return service.Post<CreateBuildResponse>(httpRequestParameters);
    }

    /// <summary>
    /// Sends the same two query parameters, hostname and appKey, that GetConfigurations sends to
    /// the configurations path.
    /// </summary>
    public BuildStatusResponse GetBuildsStatus(ILoginInfoBase loginInfo, string protocol, string hostname, string appKey) {
        Uri url = CreateUrl(protocol, loginInfo.HostInfo.GetCompleteHostName(), BUILDS_STATUS_URL, new Dictionary<string, string>() {
            { PARAM_HOST_NAME, hostname },
            { PARAM_APPKEY, appKey},
        });

        byte[] encodedString = Encoding.ASCII.GetBytes(loginInfo.GetSecretForWebServiceRequest());

        HttpRequestParameters httpRequestParameters = new HttpRequestParameters(url, timeout: NATIVEAPPBUILDER_REST_TIMEOUT, logStandardRestRequests: true);
        httpRequestParameters.AddAuthenticationHeader(loginInfo.UserName, Convert.ToBase64String(encodedString));

        return service.Get<BuildStatusResponse>(httpRequestParameters);
    }

    /// <summary>
    /// Requests status/types, not builds/types, which is the path GetBuildStatusTypes uses.
    /// </summary>
    public GetBuildTypesResponse GetBuildTypes(ILoginInfoBase loginInfo, string protocol) {
        Uri url = CreateUrl(protocol, loginInfo.HostInfo.GetCompleteHostName(), STATUS_TYPES_URL);

        byte[] encodedString = Encoding.ASCII.GetBytes(loginInfo.GetSecretForWebServiceRequest());

        HttpRequestParameters httpRequestParameters = new HttpRequestParameters(url, timeout: NATIVEAPPBUILDER_REST_TIMEOUT, logStandardRestRequests: true);
        httpRequestParameters.AddAuthenticationHeader(loginInfo.UserName, Convert.ToBase64String(encodedString));

        return service.Get<GetBuildTypesResponse>(httpRequestParameters);
    }

    public GetMobilePlatformsResponse GetPlatforms(ILoginInfoBase loginInfo, string protocol) {
        Uri url = CreateUrl(protocol, loginInfo.HostInfo.GetCompleteHostName(), GET_PLATFORMS);

        byte[] encodedString = Encoding.ASCII.GetBytes(loginInfo.GetSecretForWebServiceRequest());

        HttpRequestParameters httpRequestParameters = new HttpRequestParameters(url, timeout: NATIVEAPPBUILDER_REST_TIMEOUT, logStandardRestRequests: true);
        httpRequestParameters.AddAuthenticationHeader(loginInfo.UserName, Convert.ToBase64String(encodedString));

        return service.Get<GetMobilePlatformsResponse>(httpRequestParameters);
    }

    public GetConfigurationsResponse GetConfigurations(ILoginInfoBase loginInfo, string protocol, string hostname, string appKey) {
        Uri url = CreateUrl(protocol, loginInfo.HostInfo.GetCompleteHostName(), GET_CONFIGURATIONS, new Dictionary<string, string>() {
            { PARAM_HOST_NAME, hostname },
            { PARAM_APPKEY, appKey },
        });

        byte[] encodedString = Encoding.ASCII.GetBytes(loginInfo.GetSecretForWebServiceRequest());

        HttpRequestParameters httpRequestParameters = new HttpRequestParameters(url, timeout: NATIVEAPPBUILDER_REST_TIMEOUT, logStandardRestRequests: true);
        httpRequestParameters.AddAuthenticationHeader(loginInfo.UserName, Convert.ToBase64String(encodedString));

        return service.Get<GetConfigurationsResponse>(httpRequestParameters);
    }

    public GetErrorTypesResponse GetErrorsTypes(ILoginInfoBase loginInfo, string protocol) {
        Uri url = CreateUrl(protocol, loginInfo.HostInfo.GetCompleteHostName(), ERROR_TYPES_URL);

        byte[] encodedString = Encoding.ASCII.GetBytes(loginInfo.GetSecretForWebServiceRequest());

        HttpRequestParameters httpRequestParameters = new HttpRequestParameters(url, timeout: NATIVEAPPBUILDER_REST_TIMEOUT, logStandardRestRequests: true);
        httpRequestParameters.AddAuthenticationHeader(loginInfo.UserName, Convert.ToBase64String(encodedString));

        return service.Get<GetErrorTypesResponse>(httpRequestParameters);
    }

    /// <summary>
    /// isDismissed goes through bool.ToString, so the query carries isDismissed=True or
    /// isDismissed=False with a capital first letter.
    /// </summary>
    public GetErrorsResponse GetErrors(ILoginInfoBase loginInfo, string protocol, bool isDismissed) {
        Uri url = CreateUrl(protocol, loginInfo.HostInfo.GetCompleteHostName(), ERRORS_URL, new Dictionary<string, string>() {
            { PARAM_IS_DISMISSED, isDismissed.ToString() },
        });

        byte[] encodedString = Encoding.ASCII.GetBytes(loginInfo.GetSecretForWebServiceRequest());

        HttpRequestParameters httpRequestParameters = new HttpRequestParameters(url, timeout: NATIVEAPPBUILDER_REST_TIMEOUT, logStandardRestRequests: true);
        httpRequestParameters.AddAuthenticationHeader(loginInfo.UserName, Convert.ToBase64String(encodedString));

        return service.Get<GetErrorsResponse>(httpRequestParameters);
    }

    /// <summary>
    /// POSTs with no body, so appKey and errorTypeId are the whole payload; errorTypeId is sent as
    /// its decimal text, for example 3 becomes errorTypeId=3.
    /// </summary>
    public FinishBuildResponse FinishBuild(ILoginInfoBase loginInfo, string protocol, string appKey, int errorTypeId) {
        Uri url = CreateUrl(protocol, loginInfo.HostInfo.GetCompleteHostName(), BUILDS_FINISH_URL, new Dictionary<string, string>() {
            { PARAM_APPKEY, appKey },
            { PARAM_ERROR_TYPE_ID, errorTypeId.ToString() }
        });

        byte[] encodedString = Encoding.ASCII.GetBytes(loginInfo.GetSecretForWebServiceRequest());

        HttpRequestParameters httpRequestParameters = new HttpRequestParameters(url, timeout: NATIVEAPPBUILDER_REST_TIMEOUT, logStandardRestRequests: true);
        httpRequestParameters.AddAuthenticationHeader(loginInfo.UserName, Convert.ToBase64String(encodedString));

        return service.Post<FinishBuildResponse>(httpRequestParameters);
    }

    public UpdateConfigurationsResponse UpdateConfigurations(ILoginInfoBase loginInfo, string protocol, string hostName, string appKey, string appName, BuildConfigurations configurations) {
        Uri url = CreateUrl(protocol, loginInfo.HostInfo.GetCompleteHostName(), BUILDS_URL, new Dictionary<string, string>() {
            { PARAM_HOST_NAME, hostName },
            { PARAM_APPKEY, appKey },
            { PARAM_APPNAME, appName },
        });

        byte[] encodedString = Encoding.ASCII.GetBytes(loginInfo.GetSecretForWebServiceRequest());

        HttpRequestParameters httpRequestParameters = new HttpRequestParameters(url, configurations, timeout: NATIVEAPPBUILDER_REST_TIMEOUT, logStandardRestRequests: true);
        httpRequestParameters.AddAuthenticationHeader(loginInfo.UserName, Convert.ToBase64String(encodedString));

        return service.Post<UpdateConfigurationsResponse>(httpRequestParameters);
    }

    /// <summary>
    /// POSTs to the errors path, which GetErrors reads with GET and DeleteErrors uses with DELETE,
    /// so the HTTP verb alone tells the three apart. Message and code are free text carried in the
    /// query, each URL-encoded by BuildQueryString.
    /// </summary>
    public UpdateErrorsResponse UpdateErrors(ILoginInfoBase loginInfo, string protocol, string appKey, string appName, int buildId, int errorTypeId, string message, string code) {
        Uri url = CreateUrl(protocol, loginInfo.HostInfo.GetCompleteHostName(), ERRORS_URL, new Dictionary<string, string>() {
            { PARAM_APPKEY, appKey },
            { PARAM_APPNAME, appName },
            { PARAM_BUILD_ID, buildId.ToString() },
            { PARAM_ERROR_TYPE_ID, errorTypeId.ToString() },
            { PARAM_MESSAGE, message },
            { PARAM_CODE, code },
        });

        byte[] encodedString = Encoding.ASCII.GetBytes(loginInfo.GetSecretForWebServiceRequest());

        HttpRequestParameters httpRequestParameters = new HttpRequestParameters(url, timeout: NATIVEAPPBUILDER_REST_TIMEOUT, logStandardRestRequests: true);
        httpRequestParameters.AddAuthenticationHeader(loginInfo.UserName, Convert.ToBase64String(encodedString));

        return service.Post<UpdateErrorsResponse>(httpRequestParameters);
    }

    /// <summary>
    /// Sends DELETE to errors with appKey and errorTypeId as query parameters and no body.
    /// </summary>
    public DeleteErrorsResponse DeleteErrors(ILoginInfoBase loginInfo, string protocol, string appKey, int errorTypeId) {
        Uri url = CreateUrl(protocol, loginInfo.HostInfo.GetCompleteHostName(), ERRORS_URL, new Dictionary<string, string>() {
            { PARAM_APPKEY, appKey },
            { PARAM_ERROR_TYPE_ID, errorTypeId.ToString() },
        });

        byte[] encodedString = Encoding.ASCII.GetBytes(loginInfo.GetSecretForWebServiceRequest());

        HttpRequestParameters httpRequestParameters = new HttpRequestParameters(url, timeout: NATIVEAPPBUILDER_REST_TIMEOUT, logStandardRestRequests: true);
        httpRequestParameters.AddAuthenticationHeader(loginInfo.UserName, Convert.ToBase64String(encodedString));

        return service.Delete<DeleteErrorsResponse>(httpRequestParameters);
    }

    #endregion

    #region Auxiliar methods

    private Uri CreateUrl(string protocol, string hostname, string methodUrl, IDictionary<string, string>? query = null) {

        // This is not full proof but a quick solution to prevent errors
        const string startSubSite = "/";
        // Only one leading slash is removed, so "/builds" becomes "builds" and the path has no
        // double slash after the module name; "//builds" would still keep one.
        bool hasSubSite = methodUrl.StartsWith(startSubSite);
        if (hasSubSite) { 
            methodUrl = methodUrl.Substring(startSubSite.Length);
        }
        
        UriBuilder url = new UriBuilder {
            Scheme = protocol,
            Host = hostname,
            Path = Constants.NativeAppsBuilder.MODULE_NAME + "/" + methodUrl
        };

        // A null query leaves the URL without a query string, while an empty dictionary sets an
        // empty one.
        if (null != query) {
            url.Query = BuildQueryString(query);
        }
        return url.Uri;

    }

    /// <summary>
    /// Joins key=value pairs with '&amp;' in the dictionary's enumeration order, encoding values
    /// but not keys. For example, a value a&amp;b is encoded before joining, so its ampersand
    /// cannot split the parameter in two.
    /// </summary>
    private static string BuildQueryString(IDictionary<string, string> queryParameters) {

        IEnumerable<string> queryList = queryParameters.Select(i => i.Key + "=" + HttpUtility.UrlEncode(i.Value));
        return string.Join("&", queryList.ToArray());
    }

    #endregion
}
