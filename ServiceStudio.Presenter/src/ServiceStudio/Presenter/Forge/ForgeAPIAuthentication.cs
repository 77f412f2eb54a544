/*
 * Supplies the user name, password and API-key header sent with Forge API requests. Each of the
 * three active values is read once, when the type is first initialized, from the application's
 * appSettings. When IsNullOrEmpty reports a setting as empty, the value falls back to the matching
 * production constant. Fixed PRD, QA and DEV values are declared alongside.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using System.Configuration;

namespace ServiceStudio.Presenter.Forge
{
    public static class ForgeAPIAuthentication
    {

        /// <summary>
        /// The value is computed once in the static initializer, so a later change to the
        /// ForgeAPI_Username setting has no effect while the process runs. The fallback is a const,
        /// so field order does not matter here.
        /// </summary>
        public static readonly string Username = !ConfigurationManager.AppSettings["ForgeAPI_Username"].IsNullOrEmpty() ? ConfigurationManager.AppSettings["ForgeAPI_Username"] : Username_PRD;
        public static readonly string Password = !ConfigurationManager.AppSettings["ForgeAPI_Password"].IsNullOrEmpty() ? ConfigurationManager.AppSettings["ForgeAPI_Password"] : Password_PRD;
        /// <summary>
        /// The header name is ForgeAPI-ApiKey whatever the source; only its value switches between
        /// the ForgeAPI_ApiKey setting and ApiKey_PRD. ForgeSampleAppsProvider.PerformGetRequest
        /// adds this pair to its request headers.
        /// </summary>
        public static readonly KeyValuePair<string, string> ApiKeyHeader = new KeyValuePair<string, string>("ForgeAPI-ApiKey", !ConfigurationManager.AppSettings["ForgeAPI_ApiKey"].IsNullOrEmpty() ? ConfigurationManager.AppSettings["ForgeAPI_ApiKey"] : ApiKey_PRD);

        //PROD
        public const string Username_PRD = "ss_prd";
        public const string Password_PRD = "<FORGE_API_PASSWORD_PRD>";
        public const string ApiKey_PRD = "<FORGE_API_KEY_PRD>";

        /// <summary>
        /// Same header name as ApiKeyHeader, but fixed to the production key with no configuration
        /// override.
        /// </summary>
        public static readonly KeyValuePair<string, string> ApiKeyHeader_PRD = new KeyValuePair<string, string>("ForgeAPI-ApiKey", ApiKey_PRD);

        // QA
        public const string Username_QA = "ss_qa";
        public const string Password_QA = "<FORGE_API_PASSWORD_QA>";
        public const string ApiKey_QA = "<FORGE_API_KEY_QA>";

        public static readonly KeyValuePair<string, string> ApiKeyHeader_QA = new KeyValuePair<string, string>("ForgeAPI-ApiKey", ApiKey_QA);

        //DEV
        public const string Username_DEV = "ss_dev";
        public const string Password_DEV = "<FORGE_API_PASSWORD_DEV>";
        public const string ApiKey_DEV = "<FORGE_API_KEY_DEV>";

        public static readonly KeyValuePair<string, string> ApiKeyHeader_DEV = new KeyValuePair<string, string>("ForgeAPI-ApiKey", ApiKey_DEV);
    }
}
