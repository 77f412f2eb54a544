/*
 * Implements the IServiceCenter operations for managing apps, modules, templates, admin setup and
 * SQL highlighting by sending each one through the inherited MakeCall helper. Each call passes an
 * operation name, a lambda that starts the matching asynchronous SOAP client request, and a
 * selector that picks the result out of the response. When an operation has several outputs, the
 * selector also writes the extra fields into captured locals. C# forbids lambdas from capturing
 * out parameters, so those locals are copied into the out parameters only after MakeCall returns.
 * The wire types in the responses are then converted into the program's own types, with messages
 * also taking HostInfo.
 */
namespace BridaNia.Communication.ServiceCenter
{
    using BridaNia.Communication.WebServices.ServiceCenter.Client;
    using BridaNia.Communication.WebServices;
    using BridaNia.Communication.ServiceCenter;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Text = BridaNia.Communication.WebServices.ServiceCenter.Client.Text;
    using HEMessage = BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1025:CodeMustNotContainMultipleWhitespaceInARow", Justification = "Reviewed.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1009:ClosingParenthesisMustBeSpacedCorrectly", Justification = "Reviewed.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed.")]
    internal partial class ServiceCenter : WebServiceBase<ServiceStudioSoapClient, ServiceStudioSoap>, IServiceCenter
    {
        // implement the service calls
        /// <inheritdoc/>
        public bool SynchronizeApps(string username, string password, string appKey, decimal newForgeBaseVersion, decimal currentForgeBaseVersion, string contentHash, out string errorMessage)
        {
            string localErrorMessage = string.Empty;
            // The statement lambda records ErrorMessage as a side effect and returns success as
            // the call's value. localErrorMessage starts as an empty string, so errorMessage keeps
            // that value if the selector never assigns it.
            var result = MakeCall<bool, Apps_SynchronizeAppsResponse>("SynchronizeApps", client => client.Apps_SynchronizeAppsAsync(username, password, appKey, newForgeBaseVersion, currentForgeBaseVersion, contentHash), r => { localErrorMessage = r.Body.ErrorMessage; return r.Body.success; });
            errorMessage = localErrorMessage;
            return result;
        }

        /// <inheritdoc/>
        public ApplicationInfo[] GetApplicationDependenciesDetails(string username, string password, string appKey)
        {
            // ToArray materialises the converted list before returning, so each ApplicationInfo is
            // built once, right here.
            return MakeCall("GetApplicationDependenciesDetails", client => client.Apps_GetAppDependenciesAsync(username, password, appKey), r => r.DependenciesDetails).Select(ai => ai.ToApplicationInfo()).ToArray();
        }

        /// <inheritdoc/>
        public ApplicationInfo[] LandingPageListApplications(string username, string password)
        {
            return MakeCall("LandingPageListApplications", client => client.Apps_GetLandingPageAppsAsync(username, password), r => r.Applications).Select(ai => ai.ToApplicationInfo()).ToArray();
        }

        /// <inheritdoc/>
        public ApplicationInfo[] LandingPageListApplicationsForIsolated(string username, string password)
        {
            return MakeCall("LandingPageListApplicationsForIsolated", client => client.Apps_GetLandingPageAppsForIsolatedAsync(username, password), r => r.Applications).Select(ai => ai.ToApplicationInfo()).ToArray();
        }

        /// <inheritdoc/>
        public ApplicationInfo[] ListApplications(string username, string password, bool withIcons)
        {
            return MakeCall("ListApplications", client => client.Apps_ListApplicationsAsync(username, password, withIcons), r => r.Applications).Select(ai => ai.ToApplicationInfo()).ToArray();
        }

        /// <inheritdoc/>
        public bool DeleteApplication(string username, string password, string appKey, bool simulate, out IEnumerable<IMessage> msgs, out IEnumerable<string> affectedAppNames, out IEnumerable<string> deletedEspaceNames)
        {
            // Both locals start as empty arrays, so the Select calls below have something to
            // enumerate even if the selector never runs.
            Text[] localAffectedAppNames = Array.Empty<Text>(), localDeletedEspaceNames = Array.Empty<Text>();
            bool success = false;
            // The selector captures three side values and returns the message array, which
            // ToMessages converts using HostInfo. The null-conditional operator leaves msgs null
            // when MakeCall yields null instead of throwing.
            msgs = MakeCall<HEMessage[], Apps_DeleteAppResponse>("DeleteApplication", client => client.Apps_DeleteAppAsync(username, password, appKey, simulate), r => { localAffectedAppNames = r.Body.affectedApps; localDeletedEspaceNames = r.Body.deletedComponents; success = r.Body.success; return r.Body.messages; })?.ToMessages(HostInfo);
            // This line reads locals that were filled inside MakeCall, so it has to run after the
            // call above has returned.
            affectedAppNames = localAffectedAppNames.Select(t => t.TextMember).ToArray();
            deletedEspaceNames = localDeletedEspaceNames.Select(t => t.TextMember).ToArray();
            return success;
        }

        /// <inheritdoc/>
        public bool MoveModuleBetweenApps(string username, string password, string fromAppKey, string toAppKey, string moduleKind, string moduleKey, out IMessage msg)
        {
            bool success = false;
            // The message is the selector's return value and the success flag travels through a
            // captured local. If MakeCall yields null, msg becomes null and the method returns
            // false.
            msg = MakeCall("MoveModuleBetweenApps", client => client.Apps_MoveModuleBetweenAppsAsync(username, password, fromAppKey, toAppKey, moduleKind, moduleKey), r => { success = r.Body.Success; return r.Body.message; })?.ToMessage(HostInfo);
            return success;
        }

        ///<inheritdoc/>
        public bool DeleteModule(string username, string password, string moduleKey, string moduleKind, out IMessage msg)
        {
            bool success = false;
            // Same pattern as MoveModuleBetweenApps, but the response exposes the flag as
            // lowercase success.
            msg = MakeCall("DeleteModule", client => client.DeleteModuleByKeyAsync(username, password, moduleKey, moduleKind), r => { success = r.Body.success; return r.Body.message; })?.ToMessage(HostInfo);
            return success;
        }

        /// <inheritdoc/>
        public IEnumerable<ApplicationTemplateInfo> ListTemplates(string username, string password)
        {
            // Unlike the list methods above, this one returns a lazy Select without ToArray.
            // MakeCall runs now, but ToApplicationTemplateInfo runs each time the caller
            // enumerates the result.
            return MakeCall("ListTemplates", client => client.Apps_ListTemplatesAsync(username, password), r => r.Apps_ListTemplatesResult).Select(ati => ati.ToApplicationTemplateInfo());
        }

        /// <inheritdoc/>
        public byte[] GetESpaceForTemplate(string username, string password, string templateKey, out string freshESpaceName)
        {
            string localFreshESpaceName = null;
            // The selector returns the template file bytes and passes the generated module name
            // out through localFreshESpaceName. That local stays null if the selector never
            // assigns it.
            byte[] templateESpace = MakeCall("GetESpaceForTemplate", client => client.Apps_GetTemplateESpaceAsync(username, password, templateKey), r => { localFreshESpaceName = r.Body.FreshESpaceName; return r.Body.TemplateESpaceFile; });
            freshESpaceName = localFreshESpaceName;
            return templateESpace;
        }

        /// <inheritdoc/>
        public void GetTemplateInfo(string username, string password, string templateKey, out BasicESpaceInfo UserProvider)
        {
            // The conversion to BasicESpaceInfo happens inside the selector, so UserProvider
            // receives whatever MakeCall returns for it.
            UserProvider = MakeCall("GetTemplateInfo", client => client.Apps_GetTemplateInfoAsync(username, password, templateKey), r => r.UserProvider.ToBasicESpaceInfo());
        }

        /// <inheritdoc/>
        public bool CreateApplicationFromTemplate(string username, string password, string templateKey, byte[] freshESpaceFile, out string applicationKey, out string applicationName, out IMessage msg)
        {
            string localApplicationName = null;
            bool success = false;
            HEMessage outMsg = null;
            // The selector's return value is the new application key, while the name and success
            // flag come back through captured locals.
            string localApplicationKey = MakeCall("CreateApplicationFromTemplate", client => client.Apps_CreateAppFromTemplateAsync(username, password, templateKey, freshESpaceFile), r => { localApplicationName = r.Body.ApplicationName; success = r.Body.success; return r.Body.ApplicationKey; });
            applicationKey = localApplicationKey;
            applicationName = localApplicationName;
            msg = outMsg?.ToMessage(HostInfo);
            return success;
        }

        /// <inheritdoc/>
        public byte[] DownloadApplication(string username, string password, string appKey, out IMessage message, out bool success)
        {
            bool localSuccess = false;
            HEMessage localMsg = null;
            // The success flag and the message are both captured. The method's own return value is
            // the downloaded application bytes.
            byte[] appContent = MakeCall("DownloadApplication", client => client.DownloadApplicationAsync(username, password, appKey), r => { localSuccess = r.Body.success; localMsg = r.Body.message; return r.Body.application; });
            // The message is converted only when one was captured, so message stays null
            // otherwise.
            message = localMsg?.ToMessage(HostInfo);
            success = localSuccess;
            return appContent;
        }

        /// <inheritdoc/>
        public bool SetupAdminUser(string username, string password, string newUsername, string newPassword, string email, out string errorText)
        {
            string localErrorText = string.Empty;
            // Same shape as SynchronizeApps: the error text goes through a local and success is
            // the returned value.
            var result = MakeCall<bool, SetupAdminUserResponse>("SetupAdminUser", client => client.SetupAdminUserAsync(username, password, newUsername, newPassword, email), r => { localErrorText = r.Body.errorText; return r.Body.success; });
            errorText = localErrorText;
            return result;
        }

        /// <inheritdoc/>
        public IDictionary<string, string> GetEspaceEntitiesDBProviderKeys(string username, string password, string eSpaceKey)
        {
            EntityDBProviderKey[] result = MakeCall("GetEspaceEntitiesDBProviderKeys", client => client.GetEspaceEntitiesDBProviderKeysAsync(username, password, eSpaceKey), r => r.EntityDBProviderKeyList);

            // A null result produces an empty dictionary rather than null, so callers can always
            // enumerate what comes back.
            var entityDBProviderKeys = new Dictionary<string, string>();
            if (result != null)
            {
                foreach (var pair in result)
                {
                    // Dictionary.Add throws ArgumentException if the same EntityKey appears twice,
                    // and ArgumentNullException if the key is null.
                    entityDBProviderKeys.Add(pair.EntityKey, pair.DBProviderKey);
                }
            }

            return entityDBProviderKeys;
        }

        /// <inheritdoc/>
        public IDictionary<string, SQLHighlightingDefinition> GetHighlightingDefinitions(string username, string password, IEnumerable<string> hashes)
        {
            // The hashes are converted with GetVersionElementArray before they are sent in the
            // request.
            var result = MakeCall("GetHighlightingDefinitions", client => client.GetHighlightingDefinitionsAsync(username, password, GetVersionElementArray(hashes)), r => r.Definitions);
            var highlightDefinitions = new Dictionary<string, SQLHighlightingDefinition>();

            if (result != null)
            {
                foreach (var definition in result)
                {
                    // When several definitions share a hash, the first one wins. For example, for
                    // definitions with hashes "a", "b", "a", the dictionary holds two entries and
                    // the second "a" is skipped.
                    if (!highlightDefinitions.ContainsKey(definition.Hash))
                    {
                        // Each of the four word lists is converted separately with GetStringArray
                        // into the SQLHighlightingDefinition properties.
                        var highDef = new SQLHighlightingDefinition { Keywords = GetStringArray(definition.Keywords), Functions = GetStringArray(definition.Functions), Operators = GetStringArray(definition.Operators), DataTypes = GetStringArray(definition.DataTypes) };
                        highlightDefinitions.Add(definition.Hash, highDef);
                    }
                }
            }

            // As with the provider-key lookup, a null response produces an empty dictionary.
            return highlightDefinitions;
        }
    }
}
