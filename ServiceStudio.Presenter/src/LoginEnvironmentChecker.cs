/*
 * Decides whether a username and password may sign in to a cloud environment. It calls a
 * check-environment REST endpoint, parses the JSON reply into environment details and turns the
 * environment's state into a yes or no, showing error dialogs where needed. A login check flows
 * from ValidateAndLogin through CheckIfCanLoginInEnvironmentMultipleInfrastructuresAPI and
 * GetDataFromCheckEnvironmentAPI to the HTTP call and UpdateEnvironmentInfo. One shared instance
 * holds all state: the login API type that picks the URL and headers, the parsed environment list
 * and a cached username with its prospect flag. SilentLogin reads that cache, and
 * GetActivePersonalEnvironment needs the list from an earlier parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using BridaNia.Communication;
using static BridaNia.Communication.Identity.HostInfo;
using BridaNia.Communication.Rest;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Common;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.LoginCheckEnvironment;
using ServiceStudio.ProcessWatcher;
using BridaNia.Communication.RESTServices;
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Presenter.MultipleEnvironments;
using ServiceStudio.Common.TaskRunner;
using static ServiceStudio.Presenter.LoginCheckEnvironment.LoginAPIType;
using WatchDog = ServiceStudio.ProcessWatcher.WatchDog;
using TelemetryEvents = BridaNia.Telemetry.TelemetryEvents;
using UnauthorizedException = BridaNia.Communication.Rest.UnauthorizedException;

/// <summary>
/// Reached through SharedInstance; the constructor is protected, so other code uses that instance
/// or a subclass.
/// </summary>
internal class LoginEnvironmentChecker : ILoginCheckEnvironmentService
{
    /// <summary>
    /// The last non-empty username checked and its IsProspect flag. SilentLogin reads it so a
    /// repeat call for the same user skips the network.
    /// </summary>
    private Pair<string, bool> _lastLoginEnvironmentRequestInfo;

    protected LoginEnvironmentChecker(
        IRestService restService)
    {
        m_RestService = restService;
    }

    /// <summary>
    /// Created on first access with the provider's REST service. The static LoginApiType property
    /// reads and writes this same instance.
    /// </summary>
    internal static LoginEnvironmentChecker SharedInstance => s_Instance ??= new LoginEnvironmentChecker(RestServiceProvider.Instance);

    private readonly IRestService m_RestService;

    /// <summary>
    /// Passed to TeamMemberInviteService to choose the endpoint URL and credential header for every
    /// request.
    /// </summary>
    private LoginAPIType m_LoginApiType = PRD;

    public static LoginAPIType LoginApiType
    {
        get => SharedInstance.m_LoginApiType;
        internal set => SharedInstance.m_LoginApiType = value;
    }

    /// <summary>
    /// Hostname of the fallback response from UpdateEnvironmentInfo. GetDataFromCheckEnvironmentAPI
    /// treats a response with this hostname as an unauthorised result.
    /// </summary>
    private const string Unknown = "Unknown";
    private const string LogGetHostname = "FreeEdition Get hostname";
    private static LoginEnvironmentChecker s_Instance;

    /// <summary>
    /// Logs every attempt to telemetry, stops at usernames that fail IsValidEmail, and otherwise
    /// uses the environment check. If the wrapped code fails, the error fallback gives true only
    /// when a hostname was passed, so an empty hostname gives false.
    /// </summary>
    internal bool ValidateAndLogin(ITopLevelPresenter topLevelPresenter, string username, string password, string hostname)
    {
        return Safe.Function(() =>
        {
            string tryGetEnvironmentErrorTypeChanged = "PGE_SS_TryGetEnvironmentErrorTypeChanged";

            RegisterTelemetryEvent(tryGetEnvironmentErrorTypeChanged, true, username);

            if (!IsValidEmail(username))
            {
                RegisterTelemetryEventWithEnvironmentHostnameResponse("Username is not valid", null, username);
                    
                return false;
            }
                
            return CheckIfCanLoginInEnvironmentMultipleInfrastructuresAPI(topLevelPresenter, username, password, hostname);
        }).OnError(_ => !hostname.IsNullOrEmpty()).ExecuteWithSilentErrorHandling();
    }

    /// <summary>
    /// A set unauthorised flag, which the error fallback also sets, rejects the login. A null
    /// response without that flag, as from an empty body, is accepted only when a hostname is
    /// known. Otherwise the prospect flag is cached and the state decides the result.
    /// </summary>
    private bool CheckIfCanLoginInEnvironmentMultipleInfrastructuresAPI(ITopLevelPresenter topLevelPresenter, string username, string password, string hostname)
    {
        (var checkEnvResponse, bool unauthorisedException) = Safe.Function(() => GetDataFromCheckEnvironmentAPI(username, password)).OnError(_ => new ValueTuple<EnvironmentHostnameResponse, bool>(null, true)).ExecuteWithSilentErrorHandling();

        if (unauthorisedException)
            return false;
        if (checkEnvResponse is null)
            return !hostname.IsNullOrEmpty();

        // Check the response and show the right message
        SaveLoginEnvironmentRequestInfo(username, checkEnvResponse.IsProspect);

        // Only Active returns true. Deactivated gets its own dialog, and the listed states get the
        // generic error. Any other state is first logged to telemetry by name, then treated like
        // the listed states.
        switch (checkEnvResponse.State)
        {
            case EnvironmentState.Active:
                return true;
            case EnvironmentState.Deactivated:
                topLevelPresenter.LoginService.ShowAccountDeactivatedErrorMessage(topLevelPresenter, username);
                return false;
            case EnvironmentState.Invalid:
            case EnvironmentState.Shutdown:
            case EnvironmentState.External:
            case EnvironmentState.Decommissioned:
            case EnvironmentState.Archived:
            case EnvironmentState.InMaintenance:
                ShowLoginError(topLevelPresenter, checkEnvResponse);
                return false;
            default:
                RegisterTelemetryEventUnknownState(checkEnvResponse.State.ToString());

                ShowLoginError(topLevelPresenter, checkEnvResponse);

                return false;
        }
    }

    /// <summary>
    /// With the feature flag off, no dialog appears, but the caller still returns false.
    /// </summary>
    private static void ShowLoginError(ITopLevelPresenter topLevelPresenter, EnvironmentHostnameResponse checkEnvResponse)
    {
        if (FeaturesProvider.Values.PGE_SS_DisplayLoginErrorDialog)
            topLevelPresenter.LoginService.LoginProvider.ShowLoginError(topLevelPresenter, null, checkEnvResponse, "");
    }

    /// <summary>
    /// Runs the request on the task runner and blocks on Result, with the current task id excluded
    /// from hang detection. The result is (null, true) for an invalid email, (null, HTTP flag) for
    /// an empty body, and otherwise the parsed response. In that last case the flag is true only if
    /// parsing fell back to the Unknown hostname.
    /// </summary>
    private (EnvironmentHostnameResponse enviromentResponse, bool unatorizedException) GetDataFromCheckEnvironmentAPI(string username, string password)
    {
        return WatchDog.SkipHangDetection(Task.CurrentId, () => TaskRunnerProvider.Instance.Run<(EnvironmentHostnameResponse, bool)>(() =>
        {
            if (!IsValidEmail(username))
                return (null, true);

            (var webCallResult, bool unauthorisedException) = GetStringFromCheckEnvironmentMultipleInfrastructuresAPI(username, password);

            if (webCallResult.IsNullOrEmpty())
                return (null, unauthorisedException);

            var checkEnvResponse = UpdateEnvironmentInfo(webCallResult);

            RegisterTelemetryEventWithEnvironmentHostnameResponse(LogGetHostname, checkEnvResponse, username);

            return (checkEnvResponse, checkEnvResponse.Hostname == Unknown);
        }).Result);
    }

    /// <summary>
    /// Returns true only when a response arrives with state Deactivated. An empty username, a
    /// failure or a missing body all give false.
    /// </summary>
    internal bool IsDeactivatedAccount(string username, string password)
    {
        if (username.IsNullOrEmpty())
            return false;

        var checkEnvResponse = Safe.Function(() => GetDataFromCheckEnvironmentAPI(username, password)).OnError(_ => new ValueTuple<EnvironmentHostnameResponse, bool>(null, true)).ExecuteWithSilentErrorHandling().Item1;

        return checkEnvResponse != null && checkEnvResponse.State == EnvironmentState.Deactivated;
    }

    /// <summary>
    /// The third argument is logged as the error-info property.
    /// </summary>
    private static void RegisterTelemetryEvent(string eventName, bool tryGetEnvironmentErrorTypeChanged, string startOfErrorMessage)
    {
        Runtime.Instance.LogToTelemetry(eventName, new()
        {
            {TelemetryPropertyNames.KEY_TRY_GET_ENVIRONMENT_ERROR_TYPE_CHANGED, tryGetEnvironmentErrorTypeChanged.ToString()},
            {TelemetryPropertyNames.KEY_ERROR_INFO, startOfErrorMessage}
        });
    }

    private static void RegisterTelemetryEventUnknownState(string state)
    {
        Runtime.Instance.LogToTelemetry("FreeEdition_EnvironmentState", new()
        {
            {TelemetryPropertyNames.KEY_ENVIRONMENT_STATE, state}
        });
    }

    /// <summary>
    /// Hostname and state become empty strings when no response exists, as on the invalid-username
    /// path.
    /// </summary>
    private static void RegisterTelemetryEventWithEnvironmentHostnameResponse(string eventName, EnvironmentHostnameResponse hostnameResponse, string environmentUsername)
    {
        Runtime.Instance.LogToTelemetry(eventName, new()
        {
            {TelemetryPropertyNames.KEY_LOGIN_API_TYPE, environmentUsername},
            {TelemetryPropertyNames.KEY_ENVIRONMENT_URL, hostnameResponse?.Hostname ?? ""},
            {TelemetryPropertyNames.KEY_ENVIRONMENT_STATE, hostnameResponse?.State.ToString() ?? ""}
        });
    }

    /// <summary>
    /// Sends the exception to the general logger and to telemetry. The response text is always the
    /// fixed connection-error constant, including for JSON parse failures.
    /// </summary>
    private static void RegisterTelemetryEventWithException(string operation, Exception exception)
    {
        IExceptionLogger logService = Providers.Instance.GetGeneralLogger();
        logService.LogException(exception);

        Runtime.Instance.LogToTelemetry(TelemetryPropertyNames.KEY_LOGIN_ERROR_MESSAGE_LOCAL_DATA, new()
        {
            {TelemetryPropertyNames.KEY_LOGIN_API_TYPE, operation},
            {TelemetryEvents.KEY_RESPONSE_STRING, UIConstants.ERROR_CONNECTING_SERVER},
            {TelemetryEvents.KEY_EXCEPTION_MESSAGE, exception.ToString()}
        });
    }

    /// <summary>
    /// Non-empty text passes if EmailValidationHelper accepts it, or if it has exactly three
    /// characters and no uppercase. For example "abc" passes and "Abc" fails; null and "" fail.
    /// </summary>
    private static bool IsValidEmail(string text)
    {
        if (text is { Length: > 0 })
            if (EmailValidationHelper.IsValid(text) || (text.Length == 3 && text.ToLower() == text))
                return true;
        return false;
    }

    /// <summary>
    /// An empty username leaves the earlier cached pair in place.
    /// </summary>
    private void SaveLoginEnvironmentRequestInfo(string username, bool isProspect)
    {
        if (!username.IsNullOrEmpty())
            _lastLoginEnvironmentRequestInfo = Pair.Create(username, isProspect);
    }

    /// <summary>
    ///     Public method to see if the Account type chosen is a Free one registered in a personal environment with
    ///     IsProspect=true or not
    /// </summary>
    /// <returns>True if it is a Free User in a Personal Enviroment; false if it is a Paid User or in another environment</returns>
    public bool SilentLogin(string username, string password)
    {
        return Safe.Function(() =>
        {
            // The API is called only for a username that differs from the cached one. If that call
            // yields no response, false is cached for the user, so later calls for the same user
            // return false without retrying.
            if (!username.IsNullOrEmpty() && (_lastLoginEnvironmentRequestInfo == null || _lastLoginEnvironmentRequestInfo.First != username))
            {
                var checkEnvResponse = GetDataFromCheckEnvironmentAPI(username, password).enviromentResponse;
                SaveLoginEnvironmentRequestInfo(username, checkEnvResponse?.IsProspect ?? false);
            }
            return _lastLoginEnvironmentRequestInfo?.Second ?? false;
        }).OnError(_ => false).ExecuteWithSilentErrorHandling();
    }

    /// <summary>
    /// Set only when UpdateEnvironmentInfo parses with the multiple-infrastructures flag on.
    /// </summary>
    public CommunityLoginResponse LastEnvironmentsInfo { get; private set; }

    /// <summary>
    /// Requires LastEnvironmentsInfo to hold an earlier multiple-infrastructure parse. Returns the
    /// first entry that is both personal and active, or null.
    /// </summary>
    public EnvironmentHost GetActivePersonalEnvironment() => LastEnvironmentsInfo.Infrastructures.FirstOrDefault(environment => EnvironmentHelper.IsPersonalEnvironment(environment.EnvType) && EnvironmentHelper.IsActive(environment.State));

    /// <summary>
    /// The selected response is discarded; the call's effect is refreshing LastEnvironmentsInfo. If
    /// the request fails, the body is null and nothing is changed.
    /// </summary>
    public void RefreshEnvironmentsInfo(string hostname, string username, string password)
    {
        UpdateEnvironmentInfo(GetStringFromCheckEnvironmentMultipleInfrastructuresAPI(username, password).stringResponse, hostname);
    }

    /// <summary>
    /// On success returns the body with the flag false. Unauthorized and cancellation give (null,
    /// true). An HTTP request failure is logged, and its flag comes from the
    /// PGE_SS_TryGetEnvironmentErrorTypeChanged feature value. Other exceptions reach the callers'
    /// Safe wrappers.
    /// </summary>
    private (string stringResponse, bool unauthorizedException) GetStringFromCheckEnvironmentMultipleInfrastructuresAPI(string username, string password)
    {
        try
        {
            var parameters = new HttpRequestParameters(TryGetEnvironmentInfraURLMultipleInfrastructuresAPI(), timeout: TimeSpan.FromSeconds(60));
            // Sends the infrastructure credential header and the Environment-Username header, then
            // adds authentication built from the username and password.
            parameters.RequestHeaders.AddRange(new[] {TryGetEnvironmentInfraURLHeaderMultipleInfrastructure(), new("Environment-Username", username)});
            parameters.AddAuthenticationHeader(username, password);

            return (m_RestService.Get(parameters).GetStringResult(), false);
        }
        catch (UnauthorizedException)
        {
            return (null, true);
        }
        catch (Exception exception) when(exception.IsHttpRequestException())
        {
            RegisterTelemetryEventWithException(LogGetHostname, exception);
            return (null, FeaturesProvider.Values.PGE_SS_TryGetEnvironmentErrorTypeChanged);
        }
        catch (Exception exception) when (exception.ContainsExceptionOfType<TaskCanceledException>(out _))
        {
            return (null, true);
        }
    }

    /// <summary>
    /// The multiple-infrastructures flag picks alternate over default credentials, both keyed by
    /// m_LoginApiType.
    /// </summary>
    private KeyValuePair<string, string> TryGetEnvironmentInfraURLHeaderMultipleInfrastructure() =>
        FeaturesProvider.Values.PGE_SS_MultipleInfrastructuresAPI ? TeamMemberInviteService.Instance.GetAlternateLoginCredentials(m_LoginApiType) : TeamMemberInviteService.Instance.GetDefaultLoginCredentials(m_LoginApiType);

    /// <summary>
    /// The same flag picks the team-member base URL over the login host, keeping the URL in step
    /// with the header choice.
    /// </summary>
    private Uri TryGetEnvironmentInfraURLMultipleInfrastructuresAPI() => new(FeaturesProvider.Values.PGE_SS_MultipleInfrastructuresAPI ? TeamMemberInviteService.Instance.GetTeamMemberBaseUrl(m_LoginApiType) : TeamMemberInviteService.Instance.GetLoginHost(m_LoginApiType));

    /// <summary>
    /// Handles two reply formats chosen by the feature flag. With the flag on, the environment list
    /// is stored and one entry is picked: by MultipleEnvironmentsManager priority when no hostname
    /// is given, otherwise the first entry whose Hostname matches exactly. With the flag off, the
    /// reply is a single environment object.
    /// </summary>
    private EnvironmentHostnameResponse UpdateEnvironmentInfo(string webCallResult, string receivedHostname = null)
    {
        EnvironmentHostnameResponse updatedHostnameResponse = null;

        if (webCallResult != null)
        {
            try
            {
                if (FeaturesProvider.Values.PGE_SS_MultipleInfrastructuresAPI)
                {
                    LastEnvironmentsInfo = JsonConvert.DeserializeObject<CommunityLoginResponse>(webCallResult);
                    // Rewrites parsed SelfSignUp entries as Production before selection, so the
                    // stored list and the pick both show Production.
                    LastEnvironmentsInfo.Infrastructures.ToList().ForEach(ChangeSelfSignUpToProduction);

                    if (receivedHostname.IsNullOrEmpty())
                        updatedHostnameResponse = MultipleEnvironmentsManager.Instance.GetEnvironmentByPriority();
                    else
                        updatedHostnameResponse = LastEnvironmentsInfo.Infrastructures.FirstOrDefault(e => e.Hostname == receivedHostname);
                }
                else
                {
                    // Single-environment format; its SelfSignUp type is rewritten the same way.
                    updatedHostnameResponse = JsonConvert.DeserializeObject<EnvironmentHostnameResponse>(webCallResult);

                    ChangeSelfSignUpToProduction(updatedHostnameResponse);
                }
            }
            catch (JsonException exception)
            {
                // JSON errors are logged and swallowed, so the fallback below is returned.
                RegisterTelemetryEventWithException(LogGetHostname, exception);
            }
        }

        // Never returns null. A null body, a parse error or no match all give a response with
        // Hostname Unknown.
        return updatedHostnameResponse ?? new EnvironmentHostnameResponse {Hostname = Unknown};
    }

    private void ChangeSelfSignUpToProduction(EnvironmentHostnameResponse environmentHost)
    {
        // Null responses and other environment types are left unchanged.
        if (environmentHost is { EnvType: EnvironmentType.SelfSignUp })
            environmentHost.EnvType = EnvironmentType.Production;
    }
}
