using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Threading.Tasks;
using BridaNia.Communication.Rest;
using BridaNia.Communication.RESTServices;
using BridaNia.RuntimeCommon;
using Newtonsoft.Json.Linq;
using ServiceStudio.Common;
using ServiceStudio.Presenter.LoginCheckEnvironment;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Addresses and credentials of the login API that tells which environments a user can sign in
    /// to, by API environment (DEV, QA, PRD). As with ForgeAPIAuthentication, the application settings
    /// override them; the secrets stay placeholders. Only the members the login environment check
    /// calls are here.
    /// </summary>
    internal sealed class TeamMemberInviteService
    {
        public static TeamMemberInviteService Instance { get; } = new TeamMemberInviteService();

        private const string ApiKeyHeaderName = "LoginAPI-ApiKey"; // chosen: the tree holds no value for this

        private TeamMemberInviteService()
        {
        }

        /// <summary>
        /// Address of the environment check of the single-infrastructure login API.
        /// </summary>
        public string GetLoginHost(LoginAPIType apiType) =>
            Setting("LoginAPI_Host") ?? ByType(apiType, "https://login-api.example/CheckEnvironment", "https://qa-login-api.example/CheckEnvironment", "https://dev-login-api.example/CheckEnvironment"); // chosen: the tree holds no value for this

        /// <summary>
        /// Address of the environment check of the multiple-infrastructures (team member) API.
        /// </summary>
        public string GetTeamMemberBaseUrl(LoginAPIType apiType) =>
            Setting("TeamMemberAPI_BaseUrl") ?? ByType(apiType, "https://team-api.example/CheckEnvironment", "https://qa-team-api.example/CheckEnvironment", "https://dev-team-api.example/CheckEnvironment"); // chosen: the tree holds no value for this

        public KeyValuePair<string, string> GetDefaultLoginCredentials(LoginAPIType apiType) =>
            new KeyValuePair<string, string>(ApiKeyHeaderName, Setting("LoginAPI_ApiKey") ?? ByType(apiType, "<LOGIN_API_KEY_PRD>", "<LOGIN_API_KEY_QA>", "<LOGIN_API_KEY_DEV>"));

        public KeyValuePair<string, string> GetAlternateLoginCredentials(LoginAPIType apiType) =>
            new KeyValuePair<string, string>(ApiKeyHeaderName, Setting("TeamMemberAPI_ApiKey") ?? ByType(apiType, "<TEAM_MEMBER_API_KEY_PRD>", "<TEAM_MEMBER_API_KEY_QA>", "<TEAM_MEMBER_API_KEY_DEV>"));

        /// <summary>
        /// Address of the team member invitation of the multiple-infrastructures (team member) API.
        /// </summary>
        public string GetInviteTeamMembersUrl(LoginAPIType apiType) =>
            Setting("TeamMemberAPI_InviteUrl") ?? ByType(apiType, "https://team-api.example/InviteTeamMembers", "https://qa-team-api.example/InviteTeamMembers", "https://dev-team-api.example/InviteTeamMembers"); // chosen: the tree holds no value for this

        /// <summary>
        /// Address of the portal page where the company's plan can be upgraded.
        /// </summary>
        public string GetCompaniesBaseUrl(LoginAPIType apiType) =>
            Setting("Portal_CompaniesUrl") ?? ByType(apiType, "https://portal.example/companies", "https://qa-portal.example/companies", "https://dev-portal.example/companies"); // chosen: the tree holds no value for this

        /// <summary>
        /// Format of the portal page of an environment; {0} takes the environment's activation
        /// code.
        /// </summary>
        public string GetEnvironmentsBaseUrl(LoginAPIType apiType) =>
            Setting("Portal_EnvironmentsUrl") ?? ByType(apiType, "https://portal.example/environments/{0}", "https://qa-portal.example/environments/{0}", "https://dev-portal.example/environments/{0}"); // chosen: the tree holds no value for this

        /// <summary>
        /// Address of the portal page shown for a deactivated account, with the account's e-mail
        /// as the "email" query value (left out when there is no e-mail).
        /// </summary>
        public string BuildBridaNiaUrl(LoginAPIType apiType, string email)
        {
            string baseUrl = Setting("Portal_AccountUrl") ?? ByType(apiType, "https://portal.example/account", "https://qa-portal.example/account", "https://dev-portal.example/account"); // chosen: the tree holds no value for this
            return email.IsNullOrEmpty() ? baseUrl : baseUrl + "?email=" + Uri.EscapeDataString(email);
        }

        /// <summary>
        /// The activation code of the environment the presenter is connected to; false when there
        /// is none, or only the default (all zeros) code.
        /// </summary>
        public bool TryGetActivationCode(ITopLevelPresenter topLevelPresenter, out string activationCode)
        {
            activationCode = topLevelPresenter?.ServerCommunicationsProvider?.ActivationCode;
            return !activationCode.IsNullOrEmpty() && activationCode != EnvironmentInfo.DefaultActivationCode;
        }

        /// <summary>
        /// Whether the environment the presenter is signed in to runs the free edition, as its
        /// licensing information tells.
        /// </summary>
        public bool IsFreeEdition(ITopLevelPresenter topLevelPresenter) =>
            topLevelPresenter?.ServerCommunicationsProvider?.ServerLicensingInfo?.IsFreeEdition == true;

        /// <summary>
        /// Hosts of the environments whose team members were invited in this session.
        /// </summary>
        private readonly ConcurrentDictionary<string, bool> invitedOnHosts = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// True once an invitation from this session to the presenter's environment succeeded. The
        /// caller names who asks, for the log.
        /// </summary>
        public bool HasInvitedTeamMembers2(string caller, ITopLevelPresenter topLevelPresenter)
        {
            string host = topLevelPresenter?.ServerCommunicationsProvider?.LoginInfo?.HostInfo?.HostName;
            bool invited = !host.IsNullOrEmpty() && invitedOnHosts.ContainsKey(host);
            Log("HasInvitedTeamMembers", caller, invited.ToString());
            return invited;
        }

        /// <summary>
        /// Sends the invitation message (the addresses and text the user typed) to the team member
        /// API for the presenter's environment and user. Any failure, including a failed request,
        /// is returned as an unsuccessful response with the error's message; nothing is thrown.
        /// </summary>
        public InviteTeamMembersResponse InviteTeamMembers(string caller, ITopLevelPresenter topLevelPresenter, string message)
        {
            var loginInfo = topLevelPresenter?.ServerCommunicationsProvider?.LoginInfo;
            string host = loginInfo?.HostInfo?.HostName;
            try
            {
                var apiType = LoginEnvironmentChecker.LoginApiType;
                var body = new Dictionary<string, string>
                {
                    { "environment", host },
                    { "username", loginInfo?.UserName },
                    { "message", message }
                };
                var parameters = new HttpRequestParameters(new Uri(GetInviteTeamMembersUrl(apiType)), body, timeout: TimeSpan.FromSeconds(60));
                var credentials = GetAlternateLoginCredentials(apiType);
                parameters.RequestHeaders[credentials.Key] = credentials.Value;

                using var response = RestServiceProvider.Instance.Post(parameters);
                if (!response.IsSuccessStatusCode)
                {
                    Log("InviteTeamMembers", caller, response.StatusCode.ToString());
                    return new InviteTeamMembersResponse(false, response.GetStringResult());
                }

                if (!host.IsNullOrEmpty())
                    invitedOnHosts[host] = true;
                Log("InviteTeamMembers", caller, "Success");
                return new InviteTeamMembersResponse(true, null);
            }
            catch (Exception exception)
            {
                Log("InviteTeamMembers", caller, exception.GetType().Name);
                return new InviteTeamMembersResponse(false, exception.Message);
            }
        }

        /// <summary>
        /// Address of the portal API that describes the company of a user (name and logo).
        /// </summary>
        public string GetCompanyDetailsUrl(LoginAPIType apiType) =>
            Setting("Portal_CompanyDetailsUrl") ?? ByType(apiType, "https://portal.example/api/company", "https://qa-portal.example/api/company", "https://dev-portal.example/api/company"); // chosen: the tree holds no value for this

        /// <summary>
        /// Fetches the company of the login's user (its "name" and "logoUrl" fields, and the logo
        /// image) and stores it in loginInfo.CompanyInfo. It runs in the background; any failure
        /// is reported to telemetry and leaves CompanyInfo unchanged.
        /// </summary>
        public Task GetCompanyDetailsAsync(IExtendedLoginInfo loginInfo)
        {
            return Task.Run(() =>
            {
                try
                {
                    var apiType = LoginEnvironmentChecker.LoginApiType;
                    var parameters = new HttpRequestParameters(new Uri(GetCompanyDetailsUrl(apiType)), timeout: TimeSpan.FromSeconds(60));
                    var credentials = GetAlternateLoginCredentials(apiType);
                    parameters.RequestHeaders[credentials.Key] = credentials.Value;
                    parameters.RequestHeaders["Environment-Username"] = loginInfo?.UserName;

                    string json;
                    using (var response = RestServiceProvider.Instance.Get(parameters))
                    {
                        json = response.GetStringResult();
                    }

                    var company = JObject.Parse(json);
                    var companyInfo = new CompanyInfo
                    {
                        Name = (string)company["name"],
                        LogoUrl = (string)company["logoUrl"]
                    };
                    if (!companyInfo.LogoUrl.IsNullOrEmpty())
                    {
                        using var logoResponse = RestServiceProvider.Instance.Get(new HttpRequestParameters(new Uri(companyInfo.LogoUrl), timeout: TimeSpan.FromSeconds(60)));
                        companyInfo.Logo = logoResponse.Content.ReadAsByteArrayAsync().Result;
                    }

                    loginInfo.CompanyInfo = companyInfo;
                    Log("GetCompanyDetails", loginInfo.HostInfo?.HostName, "Success");
                }
                catch (Exception exception)
                {
                    Log("GetCompanyDetails", loginInfo?.HostInfo?.HostName, exception.GetType().Name);
                }
            });
        }

        /// <summary>
        /// A free edition dialog event, with the scenario the dialog was opened for.
        /// </summary>
        public static void SendFreeEditionTelemetry(string eventName, FreeEditionScenario scenario) =>
            SSTelemetry.SystemEvent.Generic(eventName, source: scenario.ToString());

        /// <summary>
        /// As SendFreeEditionTelemetry, with a message (for example the opened address) as the
        /// event's target.
        /// </summary>
        public static void SendFreeEditionTelemetryWithMessage(string eventName, FreeEditionScenario scenario, string message) =>
            SSTelemetry.SystemEvent.Generic(eventName, source: scenario.ToString(), target: message);

        private static void Log(string operation, string caller, string result) =>
            SSTelemetry.SystemEvent.Generic("TeamMemberInvite." + operation, source: caller, context: result);

        private static string Setting(string name)
        {
            string value = ConfigurationManager.AppSettings[name];
            return value.IsNullOrEmpty() ? null : value;
        }

        /// <summary>
        /// None, like PRD, takes the production value.
        /// </summary>
        private static string ByType(LoginAPIType apiType, string production, string qa, string development)
        {
            switch (apiType)
            {
                case LoginAPIType.DEV:
                    return development;
                case LoginAPIType.QA:
                    return qa;
                default:
                    return production;
            }
        }
    }

    /// <summary>
    /// Outcome of a team member invitation: whether it was sent, and the error shown otherwise.
    /// </summary>
    internal sealed class InviteTeamMembersResponse
    {
        public InviteTeamMembersResponse(bool success, string errorMessage)
        {
            Success = success;
            ErrorMessage = errorMessage;
        }

        public bool Success { get; }

        public string ErrorMessage { get; }
    }
}
