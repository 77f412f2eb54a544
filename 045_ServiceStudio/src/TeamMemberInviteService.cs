using System.Collections.Generic;
using System.Configuration;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter.LoginCheckEnvironment;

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
}
