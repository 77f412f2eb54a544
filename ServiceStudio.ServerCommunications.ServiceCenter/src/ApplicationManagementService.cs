/*
 * Wraps Service Center server calls for modules, versions, consumers, public elements and
 * applications, and maps the results into the studio's own info types. Most methods run a
 * ServiceCenterApi call inside ServerCommunications.SafeDoAuthenticatedOperation, passing the
 * LoginInfo user name and its web-service secret, then convert each returned item with a To…
 * extension method. GetModules and GetModuleVersions use ServerApiService inside SafeDo instead
 * when their SoapWSRestMigration flags are set. Listing applications also records the listed keys
 * in InstalledApplicationKeys. The injected serverCommonService refreshes server model features
 * before an application is created and resolves application URLs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.Communication;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ServerCommunications.API;
using ApplicationInfo = ServiceStudio.ServerCommunications.API.ApplicationInfo;

namespace ServiceStudio.ServerCommunications.ServiceCenter {
    public class ApplicationManagementService : ServiceCenterService, IApplicationManagementService {
        
        /// <summary>
        /// Shared helper: CreateOrUpdateApplication calls it before the create call, and
        /// GetApplicationUrl delegates to it entirely.
        /// </summary>
        private readonly ServerCommonService serverCommonService;

        public ApplicationManagementService(ServiceCenterCommunications serverCommunications, ServerCommonService serverCommonService) : base(serverCommunications) {
            this.serverCommonService = serverCommonService;
        }

        /// <summary>
        /// This and the next two flags are get-only with no initializer and are not set in the
        /// constructor, so each reads false.
        /// </summary>
        public bool SupportsWebReferencesWithEnums { get; }

        public bool SearchInOtherModules { get; }

        public bool SupportsNativeAppsBuilderAPI { get; }

        public string? ApplicationServerKind { get; set; }

        public string? ApplicationServerVersion { get; set; }

        public object? InstallationKind { get; set; }

        /// <summary>
        /// Stays null until ListApplications or LandingPageListApplications runs; after that it
        /// holds an array of the keys from the most recent listing.
        /// </summary>
        public IEnumerable<ObjectKey>? InstalledApplicationKeys { get; private set; }

        public int GetESpaceId(ObjectKey eSpaceKey) {
            return ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () => {
                return ServerCommunications.ServiceCenterApi.GetESpaceId(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), eSpaceKey.DatabaseValue());
            });
        }

        /// <summary>
        /// Passing null as the element key asks for consumers of the whole module; each result is
        /// converted as the returned sequence is enumerated.
        /// </summary>
        public IEnumerable<BasicESpaceInfo> GetConsumers(ObjectKey eSpaceKey) {
            return ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () => {
                return ServerCommunications.ServiceCenterApi.GetConsumers(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), eSpaceKey.DatabaseValue(), null);
            }).Select(elem => elem.ToBasicESpaceInfo());
        }

        /// <summary>
        /// If the argument is not an ITopLevelReferenceableElement, the null-conditional accesses
        /// send null for both the module key and the element key.
        /// </summary>
        public IEnumerable<BasicESpaceInfo> GetConsumers(object topLevelReferenceableElement) {
            ITopLevelReferenceableElement? topLevelElement = topLevelReferenceableElement as ITopLevelReferenceableElement;

            return ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () => {
                return ServerCommunications.ServiceCenterApi.GetConsumers(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), topLevelElement?.AsAbstractObject.OwnerESpace.Key.DatabaseValue(), topLevelElement?.AsAbstractObject.Key.DatabaseValue());
            }).Select(elem => elem.ToBasicESpaceInfo());
        }

        public IEnumerable<PublicElement> GetPublicElements(string? textFilter = null, string? kindFilter = null, SegmentationKind? producerApplicationType = null) {
            return ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () => {
                string publicElementsErrorMessage;

                // Each returned element is mapped with ToPublicElement as the sequence is
                // enumerated.
                return ServerCommunications.ServiceCenterApi.GetPublicElements(
                    LoginInfo.UserName, 
                    LoginInfo.GetSecretForWebServiceRequest(), 
                    out publicElementsErrorMessage
                );
            }).Select(elem => elem.ToPublicElement());
        }

        public IEnumerable<ModuleInfo> GetModules() {
            // In the REST branch, a missing PublishedVersionId becomes 0, every module is marked
            // active, and the upload date is converted to local time.
            if (SoapWSRestMigrationModuleFeature)
            {
                return ServerCommunications.SafeDo(() =>
                {
                    return ServerCommunications.ServerApiService.ListModules(LoginInfo, true, true);
                })
                .Select(module => new ModuleInfo()
                {
                    Key = module.Key,
                    Name = module.Name,
                    VersionId = module.PublishedVersionId.GetValueOrDefault(),
                    UploaderName = module.LastVersion.UploaderUsername,
                    ApplicationName = module.Application.Name,
                    ApplicationKey = module.Application.Key,
                    IsActive = true,
                    UploadDate = module.LastVersion.UploadedDate.ToLocalTime()
                });
            }
            // Service Center path: the eSpace list comes first and the extension list follows in
            // one sequence, and both are mapped with ToModuleInfo.
            return ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo,
                () =>
                    ServerCommunications.ServiceCenterApi.ListEspaces(LoginInfo.UserName,
                        LoginInfo.GetSecretForWebServiceRequest()).Concat(
                            ServerCommunications.ServiceCenterApi.ListExtensions(LoginInfo.UserName,
                                LoginInfo.GetSecretForWebServiceRequest()))).Select(
                                    module => module.ToModuleInfo());
        }

        /// <summary>
        /// The default DateTime (DateTime.MinValue) means no date filter is applied.
        /// </summary>
        public IEnumerable<ModuleInfo> GetModuleVersions(ObjectKey moduleKey, DateTime revisionAfterDateTime = new DateTime()) {
            IEnumerable<ModuleInfo>? moduleInfoEnumerable = null;

            if (SoapWSRestMigrationModuleVersionFeature)
            {
                // The module is fetched first because its name, application and published version
                // are copied into every version entry; if it comes back null, the method falls
                // back to the Service Center call below.
                RestModuleInfo? mod = ServerCommunications.SafeDo<RestModuleInfo>(() =>
                {
                    return ServerCommunications.ServerApiService.GetModuleByModuleKey(LoginInfo, moduleKey.DatabaseValue(), withAppInfo: true);
                });

                if (mod != null)
                {
                    // Only the version whose id equals the module's PublishedVersionId is marked
                    // active. For example, with published version 7 and versions 5, 6 and 7, only
                    // version 7 gets IsActive set to true.
                    moduleInfoEnumerable = ServerCommunications.SafeDo(() =>
                    {
                        return ServerCommunications.ServerApiService.ListVersions(LoginInfo, moduleKey.DatabaseValue());
                    })
                    .Select(module => new ModuleInfo()
                    {
                        Key = mod.Key,
                        Name = mod.Name,
                        VersionId = module.VersionId,
                        UploaderName = module.UploaderUsername,
                        ApplicationName = mod.Application.Name,
                        ApplicationKey = mod.Application.Key,
                        IsActive = mod.PublishedVersionId == module.VersionId,
                        UploadDate = module.UploadedDate.ToLocalTime()
                    });
                }
            }

            // Only a null moduleInfoEnumerable triggers the Service Center call; an empty REST
            // result is returned as it is.
            var communicationsList = moduleInfoEnumerable ?? ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo,
                () =>
                    ServerCommunications.ServiceCenterApi.ListVersions(LoginInfo.UserName,
                        LoginInfo.GetSecretForWebServiceRequest(), moduleKey.DatabaseValue()))
                .Select(module => module.ToModuleInfo());

            // The comparison is strict, so a revisionAfterDateTime of 10:00 drops a version
            // uploaded at exactly 10:00. REST-path dates have already been converted to local
            // time.
            if (revisionAfterDateTime != default (DateTime)) {
                communicationsList = communicationsList.Where(o => o.UploadDate > revisionAfterDateTime);
            }

            return communicationsList;
        }

        public bool CreateOrUpdateApplication(ApplicationInfo appInfo, out IMessage? msg) {

            // C# lambdas cannot assign an out parameter, so the message is captured in this local
            // and copied to msg after the call.
            IMessage? outMsg = null;

            bool isAppCreated = ServerCommunications.SafeDo(() => {
                // Server model features are refreshed before the create or update request, inside
                // the same SafeDo call.
                serverCommonService.FetchServerModelFeatures();
                return ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () => {
                    return ServerCommunications.ServiceCenterApi.CreateOrUpdateApplication(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(),appInfo.ToServiceCenterApplicationInfo(), out outMsg);
                });
            });
            
            msg = outMsg;

            return isAppCreated;
        }

        public ApplicationInfo GetApplicationDetails(ObjectKey appKey) {
            // This method reads ServerCommunications.LoginInfo once into a local and uses that
            // value for both the user name and the secret.
            var loginInfo = ServerCommunications.LoginInfo;
            return ServerCommunications.SafeDoAuthenticatedOperation(loginInfo, () => {
                return ServerCommunications.ServiceCenterApi.GetApplicationDetails(loginInfo.UserName, loginInfo.GetSecretForWebServiceRequest(), appKey.DatabaseValue());
            }).ToApplicationInfo();
        }

        public string? GetApplicationUrl(ObjectKey appKey, CancellationToken cancellationToken = default)
        {
            return serverCommonService.GetApplicationUrl(appKey, cancellationToken);
        }

        public IEnumerable<ApplicationDependency> GetApplicationDependenciesDetails(ObjectKey appKey) {
            return ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () => {
                return ServerCommunications.ServiceCenterApi.GetApplicationDependenciesDetails(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), appKey.DatabaseValue());
            }).Select(dependencies => dependencies.ToApplicationDependency());
        }

        /// <summary>
        /// When server properties exist and SupportsFilteredAppList is not "true"
        /// (case-insensitive), this falls back to ListApplications. When ServerProperties is null,
        /// the landing-page call is used. For example, a value of "True" takes the landing-page
        /// call, while a missing or "false" value falls back to the full list.
        /// </summary>
        public IEnumerable<ApplicationInfo> LandingPageListApplications() {
            //old LPs have a specific command
            if (ServerCommunications.ServerProperties != null && ServerCommunications.ServerProperties.GetValueOrEmpty("SupportsFilteredAppList").ToLower() != "true") {
                return ListApplications();
            }
            var result = ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () => {
                return ServerCommunications.ServiceCenterApi.LandingPageListApplications(LoginInfo.UserName, ServerCommunications.LoginInfo.GetSecretForWebServiceRequest());
            });
            // ToArray stores the keys now, so InstalledApplicationKeys does not depend on the
            // lazily mapped sequence returned below.
            InstalledApplicationKeys = result.Select(app => app.Key).ToArray();
            return result.Select(app => app.ToApplicationInfo());
        }

        public IEnumerable<ApplicationInfo> ListApplications() {
            var result = ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () => {
                // The true argument is passed to every ListApplications request this class makes.
                return ServerCommunications.ServiceCenterApi.ListApplications(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), true);
            });
            InstalledApplicationKeys = result.Select(app => app.Key).ToArray();
            return result.Select(app => app.ToApplicationInfo());
        }

        /// <summary>
        /// Like the two flags below, this is get-only and never assigned here, so it reads false.
        /// GetModules branches on this flag, and GetModuleVersions branches on
        /// SoapWSRestMigrationModuleVersionFeature.
        /// </summary>
        public bool SoapWSRestMigrationModuleFeature { get; }

        public bool SoapWSRestMigrationDownloadFeature { get; }

        public bool SoapWSRestMigrationModuleVersionFeature { get; }

        /// <summary>
        /// Declared with new, so it hides the base member instead of overriding it; callers that
        /// hold this object as a ServiceCenterService get the base implementation.
        /// </summary>
        public new bool IsForgeSupported => true;
    }
}
