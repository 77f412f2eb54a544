namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://ServiceCenter/ServiceStudio/", ConfigurationName="BridaNia.Communication.WebServices.ServiceCenter.Client.ServiceStudioSoap")]
    public interface ServiceStudioSoap
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Upload", ReplyAction="*")]
        System.Threading.Tasks.Task<UploadResponse> UploadAsync(UploadRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/ListVersions", ReplyAction="*")]
        System.Threading.Tasks.Task<ListVersionsResponse> ListVersionsAsync(ListVersionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/UploadAndPublishExtension", ReplyAction="*")]
        System.Threading.Tasks.Task<UploadAndPublishExtensionResponse> UploadAndPublishExtensionAsync(UploadAndPublishExtensionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/PushProducerToConsumer", ReplyAction="*")]
        System.Threading.Tasks.Task<PushProducerToConsumerResponse> PushProducerToConsumerAsync(PushProducerToConsumerRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Metrics_Synchronized", ReplyAction="*")]
        System.Threading.Tasks.Task<Metrics_SynchronizedResponse> Metrics_SynchronizedAsync(Metrics_SynchronizedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Apps_GetAPI", ReplyAction="*")]
        System.Threading.Tasks.Task<Apps_GetAPIResponse> Apps_GetAPIAsync(Apps_GetAPIRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/SetupAdminUser", ReplyAction="*")]
        System.Threading.Tasks.Task<SetupAdminUserResponse> SetupAdminUserAsync(SetupAdminUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/EspaceTenants", ReplyAction="*")]
        System.Threading.Tasks.Task<EspaceTenantsResponse> EspaceTenantsAsync(EspaceTenantsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Apps_SynchronizeApps", ReplyAction="*")]
        System.Threading.Tasks.Task<Apps_SynchronizeAppsResponse> Apps_SynchronizeAppsAsync(Apps_SynchronizeAppsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetUserProviders", ReplyAction="*")]
        System.Threading.Tasks.Task<GetUserProvidersResponse> GetUserProvidersAsync(GetUserProvidersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Apps_GetAppDependencies", ReplyAction="*")]
        System.Threading.Tasks.Task<Apps_GetAppDependenciesResponse> Apps_GetAppDependenciesAsync(Apps_GetAppDependenciesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Apps_ListApplications", ReplyAction="*")]
        System.Threading.Tasks.Task<Apps_ListApplicationsResponse> Apps_ListApplicationsAsync(Apps_ListApplicationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Apps_GetLandingPageAppsForIsolated", ReplyAction="*")]
        System.Threading.Tasks.Task<Apps_GetLandingPageAppsForIsolatedResponse> Apps_GetLandingPageAppsForIsolatedAsync(Apps_GetLandingPageAppsForIsolatedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/ListReferenceableForIsolated", ReplyAction="*")]
        System.Threading.Tasks.Task<ListReferenceableForIsolatedResponse> ListReferenceableForIsolatedAsync(ListReferenceableForIsolatedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/DownloadESpaceBasedOnVersion", ReplyAction="*")]
        System.Threading.Tasks.Task<DownloadESpaceBasedOnVersionResponse> DownloadESpaceBasedOnVersionAsync(DownloadESpaceBasedOnVersionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/DownloadApplication", ReplyAction="*")]
        System.Threading.Tasks.Task<DownloadApplicationResponse> DownloadApplicationAsync(DownloadApplicationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/CheckPublishAsync", ReplyAction="*")]
        System.Threading.Tasks.Task<CheckPublishAsyncResponse> CheckPublishAsyncAsync(CheckPublishAsyncRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/ListEspacesForIsolated", ReplyAction="*")]
        System.Threading.Tasks.Task<ListEspacesForIsolatedResponse> ListEspacesForIsolatedAsync(ListEspacesForIsolatedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetEntryPoints", ReplyAction="*")]
        System.Threading.Tasks.Task<GetEntryPointsResponse> GetEntryPointsAsync(GetEntryPointsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/ListEspaces", ReplyAction="*")]
        System.Threading.Tasks.Task<ListEspacesResponse> ListEspacesAsync(ListEspacesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/ListCommits", ReplyAction="*")]
        System.Threading.Tasks.Task<ListCommitsResponse> ListCommitsAsync(ListCommitsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/UploadProductLicense", ReplyAction="*")]
        System.Threading.Tasks.Task<UploadProductLicenseResponse> UploadProductLicenseAsync(UploadProductLicenseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetMessagesSolution", ReplyAction="*")]
        System.Threading.Tasks.Task<GetMessagesSolutionResponse> GetMessagesSolutionAsync(GetMessagesSolutionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/ListSolutionComponents", ReplyAction="*")]
        System.Threading.Tasks.Task<ListSolutionComponentsResponse> ListSolutionComponentsAsync(ListSolutionComponentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/TestQuery", ReplyAction="*")]
        System.Threading.Tasks.Task<TestQueryResponse> TestQueryAsync(TestQueryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Metrics_Fetch", ReplyAction="*")]
        System.Threading.Tasks.Task<Metrics_FetchResponse> Metrics_FetchAsync(Metrics_FetchRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Apps_CreateOrUpdateApp", ReplyAction="*")]
        System.Threading.Tasks.Task<Apps_CreateOrUpdateAppResponse> Apps_CreateOrUpdateAppAsync(Apps_CreateOrUpdateAppRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/PublishPTA", ReplyAction="*")]
        System.Threading.Tasks.Task<PublishPTAResponse> PublishPTAAsync(PublishPTARequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/ListCatalogs", ReplyAction="*")]
        System.Threading.Tasks.Task<ListCatalogsResponse> ListCatalogsAsync(ListCatalogsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/ImportTable", ReplyAction="*")]
        System.Threading.Tasks.Task<ImportTableResponse> ImportTableAsync(ImportTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/ConvertToAdvancedQuery", ReplyAction="*")]
        System.Threading.Tasks.Task<ConvertToAdvancedQueryResponse> ConvertToAdvancedQueryAsync(ConvertToAdvancedQueryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetLicenseInformation", ReplyAction="*")]
        System.Threading.Tasks.Task<GetLicenseInformationResponse> GetLicenseInformationAsync(GetLicenseInformationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Handshake", ReplyAction="*")]
        System.Threading.Tasks.Task<HandshakeResponse> HandshakeAsync(HandshakeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetProductUrl", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProductUrlResponse> GetProductUrlAsync(GetProductUrlRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetPublicElements", ReplyAction="*")]
        System.Threading.Tasks.Task<GetPublicElementsResponse> GetPublicElementsAsync(GetPublicElementsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/CanOpenOml", ReplyAction="*")]
        System.Threading.Tasks.Task<CanOpenOmlResponse> CanOpenOmlAsync(CanOpenOmlRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetProperties", ReplyAction="*")]
        System.Threading.Tasks.Task<GetPropertiesResponse> GetPropertiesAsync(GetPropertiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Apps_AddModuleToApp", ReplyAction="*")]
        System.Threading.Tasks.Task<Apps_AddModuleToAppResponse> Apps_AddModuleToAppAsync(Apps_AddModuleToAppRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/DownloadExtension", ReplyAction="*")]
        System.Threading.Tasks.Task<DownloadExtensionResponse> DownloadExtensionAsync(DownloadExtensionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Apps_GetAppDetailsForIsolated", ReplyAction="*")]
        System.Threading.Tasks.Task<Apps_GetAppDetailsForIsolatedResponse> Apps_GetAppDetailsForIsolatedAsync(Apps_GetAppDetailsForIsolatedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetEspaceId", ReplyAction="*")]
        System.Threading.Tasks.Task<GetEspaceIdResponse> GetEspaceIdAsync(GetEspaceIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/DeleteModuleByKey", ReplyAction="*")]
        System.Threading.Tasks.Task<DeleteModuleByKeyResponse> DeleteModuleByKeyAsync(DeleteModuleByKeyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/ListReferenceable", ReplyAction="*")]
        System.Threading.Tasks.Task<ListReferenceableResponse> ListReferenceableAsync(ListReferenceableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetReferenceDetails", ReplyAction="*")]
        System.Threading.Tasks.Task<GetReferenceDetailsResponse> GetReferenceDetailsAsync(GetReferenceDetailsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/App_GetConsumedPublicElements", ReplyAction="*")]
        System.Threading.Tasks.Task<App_GetConsumedPublicElementsResponse> App_GetConsumedPublicElementsAsync(App_GetConsumedPublicElementsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetDeveloperOperations", ReplyAction="*")]
        System.Threading.Tasks.Task<GetDeveloperOperationsResponse> GetDeveloperOperationsAsync(GetDeveloperOperationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Download", ReplyAction="*")]
        System.Threading.Tasks.Task<DownloadResponse> DownloadAsync(DownloadRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/TestAction", ReplyAction="*")]
        System.Threading.Tasks.Task<TestActionResponse> TestActionAsync(TestActionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/DownloadByName", ReplyAction="*")]
        System.Threading.Tasks.Task<DownloadByNameResponse> DownloadByNameAsync(DownloadByNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetHighlightingDefinitions", ReplyAction="*")]
        System.Threading.Tasks.Task<GetHighlightingDefinitionsResponse> GetHighlightingDefinitionsAsync(GetHighlightingDefinitionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/DeleteProductLicense", ReplyAction="*")]
        System.Threading.Tasks.Task<DeleteProductLicenseResponse> DeleteProductLicenseAsync(DeleteProductLicenseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Start1CP", ReplyAction="*")]
        System.Threading.Tasks.Task<Start1CPResponse> Start1CPAsync(Start1CPRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/ListAreas", ReplyAction="*")]
        System.Threading.Tasks.Task<ListAreasResponse> ListAreasAsync(ListAreasRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Apps_GetLandingPageApps", ReplyAction="*")]
        System.Threading.Tasks.Task<Apps_GetLandingPageAppsResponse> Apps_GetLandingPageAppsAsync(Apps_GetLandingPageAppsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Apps_MoveModuleBetweenApps", ReplyAction="*")]
        System.Threading.Tasks.Task<Apps_MoveModuleBetweenAppsResponse> Apps_MoveModuleBetweenAppsAsync(Apps_MoveModuleBetweenAppsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetHashset_Fragments", ReplyAction="*")]
        System.Threading.Tasks.Task<GetHashset_FragmentsResponse> GetHashset_FragmentsAsync(GetHashset_FragmentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetPossibleEntryESpaces", ReplyAction="*")]
        System.Threading.Tasks.Task<GetPossibleEntryESpacesResponse> GetPossibleEntryESpacesAsync(GetPossibleEntryESpacesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/ListExtensions", ReplyAction="*")]
        System.Threading.Tasks.Task<ListExtensionsResponse> ListExtensionsAsync(ListExtensionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Apps_GetAppDetails", ReplyAction="*")]
        System.Threading.Tasks.Task<Apps_GetAppDetailsResponse> Apps_GetAppDetailsAsync(Apps_GetAppDetailsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetConsumers", ReplyAction="*")]
        System.Threading.Tasks.Task<GetConsumersResponse> GetConsumersAsync(GetConsumersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/DeleteByName", ReplyAction="*")]
        System.Threading.Tasks.Task<DeleteByNameResponse> DeleteByNameAsync(DeleteByNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetPropertiesForHandshake", ReplyAction="*")]
        System.Threading.Tasks.Task<GetPropertiesForHandshakeResponse> GetPropertiesForHandshakeAsync(GetPropertiesForHandshakeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Apps_GetTemplateInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<Apps_GetTemplateInfoResponse> Apps_GetTemplateInfoAsync(Apps_GetTemplateInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetPossibleBackOfficeESpaces", ReplyAction="*")]
        System.Threading.Tasks.Task<GetPossibleBackOfficeESpacesResponse> GetPossibleBackOfficeESpacesAsync(GetPossibleBackOfficeESpacesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/PublishSolution", ReplyAction="*")]
        System.Threading.Tasks.Task<PublishSolutionResponse> PublishSolutionAsync(PublishSolutionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetHighlightingHashesForEntities", ReplyAction="*")]
        System.Threading.Tasks.Task<GetHighlightingHashesForEntitiesResponse> GetHighlightingHashesForEntitiesAsync(GetHighlightingHashesForEntitiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetInstallationKind", ReplyAction="*")]
        System.Threading.Tasks.Task<GetInstallationKindResponse> GetInstallationKindAsync(GetInstallationKindRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/ChangeCommitMessage", ReplyAction="*")]
        System.Threading.Tasks.Task<ChangeCommitMessageResponse> ChangeCommitMessageAsync(ChangeCommitMessageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/CheckPublishedVersionForIsolated", ReplyAction="*")]
        System.Threading.Tasks.Task<CheckPublishedVersionForIsolatedResponse> CheckPublishedVersionForIsolatedAsync(CheckPublishedVersionForIsolatedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/CheckPublishedVersion", ReplyAction="*")]
        System.Threading.Tasks.Task<CheckPublishedVersionResponse> CheckPublishedVersionAsync(CheckPublishedVersionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/RegisterOperation", ReplyAction="*")]
        System.Threading.Tasks.Task<RegisterOperationResponse> RegisterOperationAsync(RegisterOperationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Apps_DeleteApp", ReplyAction="*")]
        System.Threading.Tasks.Task<Apps_DeleteAppResponse> Apps_DeleteAppAsync(Apps_DeleteAppRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/UploadNeeded", ReplyAction="*")]
        System.Threading.Tasks.Task<UploadNeededResponse> UploadNeededAsync(UploadNeededRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetAssemblyInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAssemblyInfoResponse> GetAssemblyInfoAsync(GetAssemblyInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetEspaceEntitiesDBProviderKeys", ReplyAction="*")]
        System.Threading.Tasks.Task<GetEspaceEntitiesDBProviderKeysResponse> GetEspaceEntitiesDBProviderKeysAsync(GetEspaceEntitiesDBProviderKeysRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetEntryPointsPTA", ReplyAction="*")]
        System.Threading.Tasks.Task<GetEntryPointsPTAResponse> GetEntryPointsPTAAsync(GetEntryPointsPTARequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetAssemblyInfoPTA", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAssemblyInfoPTAResponse> GetAssemblyInfoPTAAsync(GetAssemblyInfoPTARequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/GetHashset_FragmentsPTA", ReplyAction="*")]
        System.Threading.Tasks.Task<GetHashset_FragmentsPTAResponse> GetHashset_FragmentsPTAAsync(GetHashset_FragmentsPTARequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/ListVersionsInPTA", ReplyAction="*")]
        System.Threading.Tasks.Task<ListVersionsInPTAResponse> ListVersionsInPTAAsync(ListVersionsInPTARequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/ExistsInPTA", ReplyAction="*")]
        System.Threading.Tasks.Task<ExistsInPTAResponse> ExistsInPTAAsync(ExistsInPTARequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/DownloadPTA", ReplyAction="*")]
        System.Threading.Tasks.Task<DownloadPTAResponse> DownloadPTAAsync(DownloadPTARequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/PublishPTA_TEMP", ReplyAction="*")]
        System.Threading.Tasks.Task<PublishPTA_TEMPResponse> PublishPTA_TEMPAsync(PublishPTA_TEMPRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/ListEspacesInPTA", ReplyAction="*")]
        System.Threading.Tasks.Task<ListEspacesInPTAResponse> ListEspacesInPTAAsync(ListEspacesInPTARequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Apps_ListTemplates", ReplyAction="*")]
        System.Threading.Tasks.Task<Apps_ListTemplatesResponse> Apps_ListTemplatesAsync(Apps_ListTemplatesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Apps_CreateAppFromTemplate", ReplyAction="*")]
        System.Threading.Tasks.Task<Apps_CreateAppFromTemplateResponse> Apps_CreateAppFromTemplateAsync(Apps_CreateAppFromTemplateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ServiceCenter/ServiceStudio/Apps_GetTemplateESpace", ReplyAction="*")]
        System.Threading.Tasks.Task<Apps_GetTemplateESpaceResponse> Apps_GetTemplateESpaceAsync(Apps_GetTemplateESpaceRequest request);
    }
}
