/*
 * Exposes the authenticated Service Center operations of ServiceCenterClient by forwarding each
 * call to AuthenticatedInvoker and turning the SOAP response into the client's own model types.
 * Most methods chain ContinueOnScheduler with a selector that picks one field of the response.
 * They then convert that field with an extension such as ToEspaceIdNameAndKey, ToApplicationInfo
 * or ModuleInfo.FromHE. A few await the invoker directly and read the response fields themselves.
 * Apart from AuthenticatedInvoker, the only shared state read here is the Parameters store for the
 * connected-user check and Metrics for the API interval value.
 */
using BridaNia.Communication.ServiceCenter; 
using BridaNia.Communication.WebServices; 
using BridaNia.Communication.WebServices.ServiceCenter.Client; 
using BridaNia.ObjectKeys; 
using System; 
using System.Collections.Generic; 
using System.ServiceModel; 
using System.Threading.Tasks; 
using System.Linq; 
using ModuleInfo = BridaNia.Communication.ServiceCenter.ModuleInfo;
using ApplicationInfo = BridaNia.Communication.ServiceCenter.ApplicationInfo;
using ApplicationTemplateInfo = BridaNia.Communication.ServiceCenter.ApplicationTemplateInfo;

namespace BridaNia.Communication.WebServices.ServiceCenter { 
    internal partial class ServiceCenterClient : WebServiceBase<ServiceStudioSoapClient, ServiceStudioSoap>, BridaNia.Communication.ServiceCenter.IServiceCenter, IDisposable { 
        /// <summary>
        /// Returns the Espace Id
        /// </summary>
        public async Task<int> GetEspaceIdAsync(string ModuleKey, string Username, string Password) { 
            // The selector handed to ContinueOnScheduler picks EspaceId from the response, so the
            // awaited value is that integer rather than the whole response object.
            return await AuthenticatedInvoker.GetEspaceIdAsync(ModuleKey, Username, Password) 
                .ContinueOnScheduler(ex => ex.EspaceId); 
        } 

        public async Task<byte[]> DownloadExtensionAsync(string moduleKey, string label) { 
            // Returns the response's extension field as raw bytes; the @ prefix only lets the
            // field name be used as an identifier and does not change which member is read.
            return await AuthenticatedInvoker.DownloadExtensionAsync(moduleKey, label) 
                .ContinueOnScheduler(ex => ex.@extension); 
        } 

        public async Task<TenantInfo[]> GetEspaceTenantsAsync(string moduleKey, string Username, string Password) { 
            // The parentheses make the await finish before Select runs, so the tenants array is
            // converted element by element with ToTenantInfo into a new array of the same length
            // and order.
            return (await AuthenticatedInvoker.EspaceTenantsAsync(moduleKey, Username, Password) 
                .ContinueOnScheduler(ex => ex.tenants)).Select(t => t.ToTenantInfo()).ToArray(); 
        } 

        public async Task<DownloaderResult> DownloadESpaceBasedOnVersionAsync(string moduleKey, string vs, string ucVersion, string label) { 
            // Awaits the invoker directly, without ContinueOnScheduler, and then reads the SOAP
            // message fields through its Body property.
            var resultFromCall = await AuthenticatedInvoker.DownloadESpaceBasedOnVersionAsync(moduleKey, vs, ucVersion, label);

            var result = resultFromCall.Body;
            // Copies each body field into a DownloaderResult unchanged, so a body whose success
            // flag is false is still handed back as a normal result with the service message
            // attached.
            return new DownloaderResult { 
                ESpaceData = result.eSpace, 
                UploadDate = result.uploadDate, 
                UploadUser = result.uploadUser, 
                IsPublishedVersion = result.isPublishedVersion, 
                DownloadMessage = result.message, 
                DownloadSuccessful = result.success,
            };
        } 

        public async Task<AssemblyInfo> GetAssemblyInfoAsync(string Module_Key, string API_Key, string Username, string Password, bool allowGZip, string labelCompilationKey = "") { 
            // Picks the info field of the response and converts it with ToAssemblyInfo once the
            // await has completed.
            return (await AuthenticatedInvoker.GetAssemblyInfoAsync(Module_Key, API_Key, Username, Password, allowGZip) 
                .ContinueOnScheduler(ex => ex.info)).ToAssemblyInfo(); 
        } 

        public async Task<AssemblyInfo> GetAssemblyInfoInPTAAsync(string moduleKey, string API_Key, string Username, string password, string requestedArea, bool allowGZip) { 
            // Same shape as GetAssemblyInfoAsync. Note that requestedArea is passed to the invoker
            // after allowGZip, although this method takes it before, so argument order must be
            // kept when editing.
            return (await AuthenticatedInvoker.GetAssemblyInfoPTAAsync(moduleKey, API_Key, Username, password, allowGZip, requestedArea) 
                .ContinueOnScheduler(ex => ex.info)).ToAssemblyInfo(); 
        } 

        public async Task<EspaceIdNameAndKey[]> GetPossibleEntryESpacesAsync(string moduleKey, string Username, string Password) { 
            // The consumers array is converted as a whole by ToEspaceIdNameAndKey rather than
            // element by element.
            return (await AuthenticatedInvoker.GetPossibleEntryESpacesAsync(moduleKey, Username, Password) 
                .ContinueOnScheduler(ex => ex.consumers)).ToEspaceIdNameAndKey(); 
        } 

        public async Task<EspaceIdNameAndKey[]> GetConsumersAsync(string moduleKey, string Username, string Password) { 
            // Reads the consumersList field, which is a different response member from the
            // consumers field used by GetPossibleEntryESpacesAsync.
            return (await AuthenticatedInvoker.GetConsumersAsync(moduleKey, Username, Password) 
                .ContinueOnScheduler(ex => ex.consumersList)).ToEspaceIdNameAndKey(); 
        } 

        public async Task<EntryPointInfo[]> GetEntryPointsAsync(string Module_Key, string Username, string Password) { 
            // Each entry point in the response is converted with ToEntryPointInfo, keeping the
            // service's order.
            return (await AuthenticatedInvoker.GetEntryPointsAsync(Module_Key, Username, Password) 
                .ContinueOnScheduler(ex => ex.entryPoints)).Select(e => e.ToEntryPointInfo()).ToArray(); 
        } 

        public async Task<EntryPointInfo[]> GetEntryPointsInPTAAsync(string Module_Key, string Username, string Password, string requestedArea) { 
            // Identical mapping to GetEntryPointsAsync, but requestedArea selects which personal
            // area the service queries.
            return (await AuthenticatedInvoker.GetEntryPointsPTAAsync(Module_Key, Username, Password, requestedArea) 
                .ContinueOnScheduler(ex => ex.entryPoints)).Select(e => e.ToEntryPointInfo()).ToArray(); 
        } 

        public async Task<string> GetInstallationKindAsync() { 
            // Skips ContinueOnScheduler and turns the InstallationKind member into text with its
            // ToString.
            return (await AuthenticatedInvoker.GetInstallationKindAsync()).InstallationKind.ToString(); 
        } 

        public async Task<Dictionary<string, string>> GetPropertiesForHandshakeAsync() { 
            var result = await AuthenticatedInvoker.GetPropertiesForHandshakeAsync()
                .ContinueOnScheduler(ex => ex.properties);

            // ToDictionary keys on Name, so a duplicate Name throws ArgumentException and a null
            // Name throws ArgumentNullException; the service must return unique, non-null names.
            return result.ToDictionary(x => x.Name, x => x.Value);
        }

        public async Task<Dictionary<string, string>> GetPropertiesAsync() { 
            var result = await AuthenticatedInvoker.GetPropertiesAsync() 
                .ContinueOnScheduler(ex => ex.properties);

            // Same key rule as GetPropertiesForHandshakeAsync: duplicate or null Name values make
            // ToDictionary throw instead of returning a partial dictionary.
            return result.ToDictionary(x => x.Name, x => x.Value); 
        }

        public async Task<int> GetServerTimeStampAsync() { 
            // Uses the ContinueOnScheduler overload with two delegates: afterCall does nothing
            // with the response, and getResult returns the IntegerMember of the result info.
            return await AuthenticatedInvoker.Metrics_SynchronizedAsync() 
                .ContinueOnScheduler(
                    afterCall: ex => { },
                    getResult: (info, ex) => info.IntegerMember);
        } 

        public async Task GetMetricsAsync() { 
            // Callers learn only completion or the call's exception, because no data from the
            // fetch is passed back.
            var result = await AuthenticatedInvoker.Metrics_FetchAsync(); 
        }

        public async Task<string> MetricsUserCreateAsync(string username, string password, string name) { 
            throw new NotSupportedException();
        } 

        public async Task<EspaceIdNameAndKey[]> GetUserProvidersAsync() { 
            return (await AuthenticatedInvoker.GetUserProvidersAsync() 
                .ContinueOnScheduler(ex => ex.ProviderEspaceList)).ToEspaceIdNameAndKey(); 
        } 

        public EspaceIdNameAndKey[] GetUserProviders() { 
            // Blocks the calling thread on Result until the web call finishes, and a failed call
            // surfaces as AggregateException rather than the call's own exception type.
            var result = AuthenticatedInvoker.GetUserProvidersAsync().Result;
            return result.ProviderEspaceList.ToEspaceIdNameAndKey(); 
        }

        public async Task<IEnumerable<ModuleInfo>> ListModulesAsync(bool checkUserRights) { 
            // Keeps only entries whose Tag equals TO_ROOT before mapping with ModuleInfo.FromHE.
            // Where and Select are lazy, so filtering and mapping rerun on each enumeration of the
            // result, while the web call runs once.
            return (await AuthenticatedInvoker.ListEspacesAsync(checkUserRights)
                .ContinueOnScheduler(x => x.eSpaces)).Where(y => y.Tag == TO_ROOT).Select(ModuleInfo.FromHE); 
        } 

        public async Task<IEnumerable<ModuleInfo>> ListModulesForIsolatedAsync() { 
            // Unlike ListModulesAsync, no Tag filter is applied, and each entry is mapped with
            // ToModuleInfo.
            return (await AuthenticatedInvoker.ListEspacesForIsolatedAsync()
                .ContinueOnScheduler(x => x.eSpaces)).Select(y => y.ToModuleInfo()); 
        } 

        public async Task<IEnumerable<ModuleInfo>> ListExtensionsAsync() { 
            // The mapping is lazy, so ModuleInfo.FromHE runs each time the returned sequence is
            // enumerated.
            return (await AuthenticatedInvoker.ListExtensionsAsync()
                .ContinueOnScheduler(x => x.extensions)).Select(ModuleInfo.FromHE);
        } 

        public async Task<IEnumerable<ModuleInfo>> ListCompatibleVersionsAsync(string moduleKey, string externalVS) { 
            // Passes the fixed value 5999 as the third invoker argument, alongside the module key
            // and externalVS.
            return (await AuthenticatedInvoker.ListVersionsAsync(moduleKey, externalVS, 5999)
                .ContinueOnScheduler(x => x.eSpaceVersions)).Select(ModuleInfo.FromHE);
        } 

        /// <summary>
        /// Change version commit message
        /// </summary>
        public async Task ChangeVersionCommitMessageAsync(string module_Key, string viewstate, string commitMessage) {
            // The empty continuation ignores the response, so the task only reports completion or
            // failure of the call.
            await AuthenticatedInvoker.ChangeCommitMessageAsync(module_Key, viewstate, commitMessage)
                .ContinueOnScheduler(_ => { });
        }

        public async Task<Apps.CompilationSupportFilesStatus> GetDependenciesToSkipAsync() { 
            throw new NotSupportedException(); 
        }

        public async Task<int[]> ListSolutionComponentsAsync(string moduleKey) {
            // Each id string is parsed with int.Parse, for example "42" gives 42, while a
            // non-numeric id throws FormatException and one outside the int range throws
            // OverflowException.
            return (await AuthenticatedInvoker.ListSolutionComponentsAsync(moduleKey)
               .ContinueOnScheduler(x => x.solutionComponents)).Select((id) => int.Parse(id.id)).ToArray();
        }

        public async Task<DeveloperOperationInfo[]> GetDeveloperOperationsAsync() { 
            // If the operations field is null, the ?? supplies an empty array, so the method
            // returns an empty array instead of failing in Select.
            return ((await AuthenticatedInvoker.GetDeveloperOperationsAsync() 
                .ContinueOnScheduler(ex => ex.operations)) ?? new DeveloperOperation[0]).Select(o => o.ToDeveloperOperationInfo()).ToArray(); 
        }

        public async Task<DatabaseCatalogInfo[]> GetCatalogsDefinitionsAsync() { 
            // Awaits the invoker directly and reads catalogs from the response before converting
            // each entry with ToDatabaseCatalogInfo.
            var result = await AuthenticatedInvoker.GetCatalogsDefinitionsAsync();
            return result.catalogs.Select(c => c.ToDatabaseCatalogInfo()).ToArray(); 
        }

        public async Task RegisterOperationAsync(string moduleKey, string externalVersionID, string memberType, string member) { 
            // The empty continuation discards the response; only completion or an exception
            // reaches the caller.
            await AuthenticatedInvoker.RegisterOperationAsync(moduleKey, externalVersionID, memberType, member)
                .ContinueOnScheduler(_ => { });
        } 

        public async Task<string[]> PushProducerToConsumerAsync(string[] producers, string consumer, string username, string password) { 
            // The projection runs inside the selector, giving one CompileMessage string per
            // returned message in the service's order.
            return await AuthenticatedInvoker.PushProducerToConsumerAsync(producers, consumer, username, password) 
                .ContinueOnScheduler(ex => ex.messages.Select(m => m.CompileMessage).ToArray()); 
        } 

        public async Task<Dictionary<string, string>> CheckLabelStatusAsync(string moduleKey, string label) { 
            var result = await AuthenticatedInvoker.CheckLabelStatusAsync(moduleKey, label);
            // Builds the dictionary from each entry's Key and Value, so a repeated Key makes
            // ToDictionary throw ArgumentException.
            return result.status.ToDictionary(s => s.Key, s => s.Value); 
        } 

        public async Task<string> CanOpenOmlAsync(string moduleKey) {
            // Returns EncryptedResponse exactly as received; nothing in this method decodes it.
            return await AuthenticatedInvoker.CanOpenOmlAsync(moduleKey)
                .ContinueOnScheduler(ex => ex.EncryptedResponse); 
        } 

        public async Task<string[]> CheckDependenciesAsync(string moduleKey, string requestedLabel, string[] producers) { 
            throw new NotSupportedException(); 
        }

        public async Task<ApplicationAPI> GetApplicationAPIAsync(int eSpaceId, string label) {
            // The current interval end from Metrics is turned into a string with its default
            // ToString and sent as the third argument.
            return (await AuthenticatedInvoker.Apps_GetAPIAsync(eSpaceId, label, Metrics.GetCurrentIntervalEnd().ToString())
                .ContinueOnScheduler(ex => ex.ApplicationAPI)).ToApplicationAPI(); 
        } 

        public async Task<ApplicationAPI[]> GetConsumedPublicElementsAsync(int wscModuleId, string label, int[] dependents) {
            // The dependents array is passed to the service as given, and each returned
            // application is converted with ToApplicationAPI.
            return (await AuthenticatedInvoker.App_GetConsumedPublicElementsAsync(wscModuleId, label, dependents)
                .ContinueOnScheduler(ex => ex.ApplicationList)).Select(a => a.ToApplicationAPI()).ToArray(); 
        } 

        public async Task<ApplicationInfo[]> GetAppDependenciesAsync(int wscModuleId, string label) {
            // Each dependency detail is converted with ToApplicationInfo into a new array in the
            // service's order.
            return (await AuthenticatedInvoker.Apps_GetAppDependenciesAsync(wscModuleId, label)
                .ContinueOnScheduler(ex => ex.DependenciesDetails)).Select(a => a.ToApplicationInfo()).ToArray(); 
        } 

        public async Task<ApplicationInfo[]> GetLandingPageAppsAsync(bool checkUserRights) {
            // checkUserRights is forwarded unchanged, and each returned application is converted
            // with ToApplicationInfo.
            return (await AuthenticatedInvoker.Apps_GetLandingPageAppsAsync(checkUserRights) 
                .ContinueOnScheduler(ex => ex.Applications)).Select(a => a.ToApplicationInfo()).ToArray(); 
        } 

        public async Task<ApplicationInfo[]> GetLandingPageAppsForIsolatedAsync() { 
            // Same mapping as GetLandingPageAppsAsync but takes no rights flag.
            return (await AuthenticatedInvoker.Apps_GetLandingPageAppsForIsolatedAsync()
                .ContinueOnScheduler(ex => ex.Applications)).Select(a => a.ToApplicationInfo()).ToArray(); 
        }
        public async Task<ApplicationInfo[]> GetApplications() {
            // Despite lacking the Async suffix, this returns a task and must be awaited like the
            // other members.
            return (await AuthenticatedInvoker.Apps_ListApplicationsAsync()
                .ContinueOnScheduler(ex => ex.Applications)).Select(a => a.ToApplicationInfo()).ToArray();
        }

        /// <summary>
        /// Given a module key, returns all the application templates that depend on it
        /// </summary>
        /// <param name="moduleKey">The key of the application</param>
        /// <returns>All the Application Templates info</returns>
        public async Task<ApplicationTemplateInfo[]> GetTemplatesAsync(string moduleKey) { 
            // isConnected is false only when the stored UserName equals string.Empty; any other
            // value, including null, compares unequal and gives true.
            var isConnected = (Parameters.LoadStringParameter("UserName") != string.Empty); 
            // The second invoker argument is always true here, while isConnected reflects the
            // stored UserName.
            return (await AuthenticatedInvoker.Apps_ListTemplatesAsync(moduleKey, true, isConnected) 
               .ContinueOnScheduler(ex => ex.Templates)).Select(t => t.ToApplicationTemplateInfo()).ToArray(); 
        }

        public async Task<BasicESpaceInfo> GetTemplateInfoAsync(int templateWSEspaceId, string label) {
            // Repeats the same UserName check as GetTemplatesAsync, so both methods report the
            // connected state identically.
            var isConnected = (Parameters.LoadStringParameter("UserName") != string.Empty);
            // The conversion with ToBasicESpaceInfo runs inside the selector, so the awaited value
            // is already the client type.
            return await AuthenticatedInvoker.Apps_GetTemplateInfoAsync(templateWSEspaceId, label, isConnected)
                .ContinueOnScheduler(ex => ex.UserProvider.ToBasicESpaceInfo()); 
        } 

        public async Task<EntityKeyAndDBCompilationKey[]> GetEspaceEntitiesDBProviderKeysAsync(string moduleKey) {
            // Each row's Entity is parsed with ObjectKey.Parse, and the four compilation key
            // strings are passed in the order MDD_CK, LDD_CK, PC_CK, LDDC_CK, which must match the
            // constructor's parameter order.
            return (await AuthenticatedInvoker.GetEspaceEntitiesDBProviderKeysAsync(moduleKey)
                .ContinueOnScheduler(ex => ex.EntityDBProviderKeyList)).Select(s => new EntityKeyAndDBCompilationKey(BridaNia.ObjectKeys.ObjectKey.Parse(s.Entity), s.MDD_CK, s.LDD_CK, s.PC_CK, s.LDDC_CK)).ToArray(); 
        }

        public async Task<ModuleKeyAndEntityKeyPair[]> GetHighlightingDefinitionsAsync(string moduleKey, bool recursive, string requestedArea) {
            // Both ModuleKey and EntityKey of every definition are parsed with ObjectKey.Parse
            // inside the selector, producing one pair per definition.
            return await AuthenticatedInvoker.GetHighlightingDefinitionsAsync(moduleKey, recursive, requestedArea)
                .ContinueOnScheduler(ex => ex.HighlightingDefinitions.Select(x => new ModuleKeyAndEntityKeyPair(BridaNia.ObjectKeys.ObjectKey.Parse(x.ModuleKey), BridaNia.ObjectKeys.ObjectKey.Parse(x.EntityKey))).ToArray());
        }

        /// <summary> 
        /// Stores the Highlighting hashes in the DB 
        /// </summary> 
        public async Task SetHighlightingDefinitionsAsync(string moduleKey, bool recursive, string requestedArea) {
            // The continuation ignores the response, so the task only signals completion or
            // failure of the invoker call.
            await AuthenticatedInvoker.GetHighlightingDefinitionsAsync(moduleKey, recursive, requestedArea)
                .ContinueOnScheduler(_ => { });
        }

        public async Task<bool> BeginPushToProductionAsync(string moduleKey, string externalVersionWithLabel, string requestedArea) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Publish to Personal Area. Returns information about whether the publish was successful or not; and if not, warnings and error.
        /// </summary>
        /// <param name="moduleKey">Espace_Key</param>
        /// <param name="requestedLabel">Version fullname. Expecting Timestamp label format (YYYYMMDD_HHmmss)</param>
        /// <param name="areaRequested">Username for personal area (already validated)</param>
        /// <returns>And object with a bool indicating if publish was successful, and a string containing the HE messages in case of failure.</returns>
        public async Task<PublishToPTAResult> Start1PAAsync(string moduleKey, string requestedLabel, string areaRequested) {
            // Awaits the invoker directly and reads the result and message fields of the response
            // itself.
            var result = await AuthenticatedInvoker.Start1CPAsync(moduleKey, requestedLabel, areaRequested);

            // Publishing counts as successful only when result equals PublishResult.Success; any
            // other value yields false with the service message passed through.
            return new PublishToPTAResult(result.result == PublishResult.Success, result.message);
        }

        /// <summary>
        /// Get Personal Area ModuleVersionInfo
		/// </summary>
        /// <param name="moduleKey">Espace_Key</param>
        /// <param name="area">Personal Area</param>
        /// <returns>ModuleVersionInfo</returns>
        public async Task<IEnumerable<ModuleInfo>> GetModuleVersionsInPTAAsync(string moduleKey, string externalVersionWithLabel, string requestedVS, string area) {
            // The versions are mapped lazily with ModuleInfo.FromHE, so conversion happens on
            // enumeration rather than here.
            return (await AuthenticatedInvoker.ListVersionsInPTAAsync(moduleKey, externalVersionWithLabel, requestedVS, area)
                .ContinueOnScheduler(x => x.eSpaceVersions)).Select(ModuleInfo.FromHE);
        }

        /// <summary>
        /// List Personal Area modules
        /// </summary>
        /// <param name="requestedArea">Personal Area</param>
        /// <returns>IEnumerable<ModuleInfo></returns>
        public async Task<IEnumerable<ModuleInfo>> ListModulesInPTAAsync(bool checkUserRights, string requestedArea) {
            // requestedArea picks the personal area, and checkUserRights is forwarded unchanged to
            // the service.
            return (await AuthenticatedInvoker.ListEspacesInPTAAsync(checkUserRights, requestedArea)
                .ContinueOnScheduler(ex => ex.eSpaces)).Select(ModuleInfo.FromHE);
        }

        /// <summary> 
        /// Check if module exists in Service Studio. 
        /// </summary> 
        public async Task<bool> ExistsModuleInPTAAsync(string moduleKey, string requestedArea) {
            // Returns the response's Exists flag as the method result.
            return await AuthenticatedInvoker.ExistsInPTAAsync(moduleKey, requestedArea).ContinueOnScheduler(ex => ex.Exists);
        }

        public async Task<string> GetPersonalAreaRootPathAsync() {
            // Returns the PTA_RootPath string from the response unchanged.
            return await AuthenticatedInvoker.GetPersonalAreaRootPathAsync().ContinueOnScheduler(ex => ex.PTA_RootPath);
        }

        public async Task<IEnumerable<PersonalAreaInfo>> ListPersonalAreasAsync() {
            // Select is lazy, so every enumeration of the returned sequence builds new
            // PersonalAreaInfo objects, and reference comparisons between two enumerations will
            // not match.
            return (await AuthenticatedInvoker.ListAreasAsync()
                .ContinueOnScheduler(ex => ex.areas)).Select(area => {
                    // AreaName is taken from the area's Username field and OwnerName from its Name
                    // field.
                    return new PersonalAreaInfo {
                        AreaName = area.Username,
                        OwnerName = area.Name
                    };
                });
        }
#region " Subset "

        public async Task<Tuple<byte[], byte[]>> GetApplicationSubsetAsync(string appKey, string dependencies, bool withData) {
            throw new NotSupportedException(); 
        } 
#endregion 
    } 
}
