/*
 * Collects the tool names the MCP server exposes as string constants, one per tool, and derives
 * from them a set of every name for lookups. The constants fall into two groups: tools for listing
 * apps, editing and publishing modules, querying and reading model objects, and a separate group
 * for traditional web screens, blocks, themes, sites and email templates. The values are the exact
 * names a client sends in a tool call, so they are matched case-sensitively and a change here
 * changes what clients must send.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ServiceStudio.Mcp.Host
{
    // Single source of truth for the model-facing tool contract. Every [McpServerTool(Name = ...)]
    // and every in-code reference must cite these constants: renaming a tool becomes a one-line
    // change here, and drift becomes a compile error instead of a silent runtime mismatch.
    internal static class McpToolNames
    {
        public const string ListApps = "listApps";

        public const string OmlMerge = "omlMerge";

        public const string OmlPublish = "omlPublish";

        public const string OmlRefreshReferences = "omlRefreshReferences";

        public const string OmlReset = "omlReset";

        public const string StartOmlEditSession = "startOmlEditSession";

        public const string EndOmlEditSession = "endOmlEditSession";

        public const string SearchModel = "searchModel";

        /// <summary>
        /// The host's server instructions require clients to call this tool first and pass its
        /// token to every later call.
        /// </summary>
        public const string CreateSessionToken = "createSessionToken";

        public const string GetDataModel = "getDataModel";

        public const string GetStructures = "getStructures";

        public const string GetClientVariables = "getClientVariables";

        public const string GetSettings = "getSettings";

        public const string GetUserExceptions = "getUserExceptions";

        public const string GetRoleExceptions = "getRoleExceptions";

        public const string GetEvents = "getEvents";

        public const string GetIntegrations = "getIntegrations";

        public const string GetTimers = "getTimers";

        public const string GetEventHandlers = "getEventHandlers";

        public const string GetSessionVariables = "getSessionVariables";

        public const string GetLocales = "getLocales";

        public const string GetClientAction = "getClientAction";

        public const string GetServerAction = "getServerAction";

        public const string GetServiceAction = "getServiceAction";

        public const string GetException = "getException";

        public const string GetImage = "getImage";

        public const string GetRole = "getRole";

        public const string GetScreen = "getScreen";

        public const string GetWebBlock = "getWebBlock";

        public const string GetResource = "getResource";

        public const string GetScript = "getScript";

        public const string GetEmailTemplate = "getEmailTemplate";

        public const string GetExternalSite = "getExternalSite";

        public const string GetTheme = "getTheme";

        public const string GetSerializedObject = "getSerializedObject";

        public const string GetRoleNames = "getRoleNames";

        public const string GetScreenNames = "getScreenNames";

        public const string GetWebBlockNames = "getWebBlockNames";

        public const string GetImageNames = "getImageNames";

        public const string GetResourceNames = "getResourceNames";

        public const string GetScriptNames = "getScriptNames";

        public const string GetEmailTemplateNames = "getEmailTemplateNames";

        public const string GetExternalSiteNames = "getExternalSiteNames";

        public const string GetThemeNames = "getThemeNames";

        public const string GetSerializedObjectByKey = "getSerializedObjectByKey";

        public const string GetSerializedObjectByNameAndType = "getSerializedObjectByNameAndType";

        public const string GetActionNames = "getActionNames";

        public const string GetDataExposure = "getDataExposure";

        /// <summary>
        /// Unlike the read tools around it, this name and OmlMerge, OmlPublish,
        /// OmlRefreshReferences and OmlReset describe tools that change or publish a module.
        /// </summary>
        public const string ApplyModelApiCode = "applyModelApiCode";

        public const string GetValidationMessages = "getValidationMessages";

        public const string RunQuery = "runQuery";

        // Resource Model traditional-web tools (UI Flows object model by Scaffolding category).
        public const string GetEmailTemplateNamesTraditional = "getEmailTemplateNamesTraditional";

        public const string GetExternalSiteNamesTraditional = "getExternalSiteNamesTraditional";

        public const string GetScreenNamesTraditional = "getScreenNamesTraditional";

        public const string GetWebBlockNamesTraditional = "getWebBlockNamesTraditional";

        public const string GetThemeNamesTraditional = "getThemeNamesTraditional";

        public const string GetEmailTemplateTraditional = "getEmailTemplateTraditional";

        public const string GetExternalSiteTraditional = "getExternalSiteTraditional";

        public const string GetScreenTraditional = "getScreenTraditional";

        public const string GetThemeTraditional = "getThemeTraditional";

        public const string GetWebBlockTraditional = "getWebBlockTraditional";

        /// <summary>
        /// Built once when the class is initialized, by reflecting over public static fields.
        /// IsLiteral keeps only const strings, so All excludes itself, and each constant in this
        /// class is picked up without being listed by hand. Matching is ordinal and therefore
        /// case-sensitive, so "ListApps" does not match "listApps". Two constants with the same
        /// value would collapse into one entry.
        /// </summary>
        public static readonly IReadOnlySet<string> All = typeof(McpToolNames)
            .GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(field => field.IsLiteral && field.FieldType == typeof(string))
            .Select(field => (string)field.GetRawConstantValue()!)
            .ToHashSet(System.StringComparer.Ordinal);
    }
}
