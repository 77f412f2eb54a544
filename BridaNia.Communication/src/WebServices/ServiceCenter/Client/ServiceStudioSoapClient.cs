using System;
using System.Threading.Tasks;

namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    public class ServiceStudioSoapClient : System.ServiceModel.ClientBase<ServiceStudioSoap>, ServiceStudioSoap {
        
        public ServiceStudioSoapClient(EndpointConfiguration endpointConfiguration) : 
                base(ServiceStudioSoapClient.GetBindingForEndpoint(endpointConfiguration), ServiceStudioSoapClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public ServiceStudioSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(ServiceStudioSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public ServiceStudioSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(ServiceStudioSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public ServiceStudioSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadResponse> ServiceStudioSoap.UploadAsync(UploadRequest request) {
            return base.Channel.UploadAsync(request);
        }
        
        public System.Threading.Tasks.Task<UploadResponse> UploadAsync(string username, string password, byte[] eSpace, int catalogId, string commitMessage, string applicationKey, bool replaceIfDifferentKey) {
            UploadRequest inValue = new UploadRequest();
            inValue.Body = new UploadRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.eSpace = eSpace;
            inValue.Body.catalogId = catalogId;
            inValue.Body.commitMessage = commitMessage;
            inValue.Body.applicationKey = applicationKey;
            inValue.Body.replaceIfDifferentKey = replaceIfDifferentKey;
            return ((ServiceStudioSoap)(this)).UploadAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ListVersionsResponse> ServiceStudioSoap.ListVersionsAsync(ListVersionsRequest request) {
            return base.Channel.ListVersionsAsync(request);
        }
        
        public System.Threading.Tasks.Task<ListVersionsResponse> ListVersionsAsync(string username, string password, string eSpaceGUID) {
            ListVersionsRequest inValue = new ListVersionsRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.eSpaceGUID = eSpaceGUID;
            return ((ServiceStudioSoap)(this)).ListVersionsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadAndPublishExtensionResponse> ServiceStudioSoap.UploadAndPublishExtensionAsync(UploadAndPublishExtensionRequest request) {
            return base.Channel.UploadAndPublishExtensionAsync(request);
        }
        
        public System.Threading.Tasks.Task<UploadAndPublishExtensionResponse> UploadAndPublishExtensionAsync(string username, string password, byte[] @extension, string commitMessage, string applicationKey) {
            UploadAndPublishExtensionRequest inValue = new UploadAndPublishExtensionRequest();
            inValue.Body = new UploadAndPublishExtensionRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.@extension = @extension;
            inValue.Body.commitMessage = commitMessage;
            inValue.Body.applicationKey = applicationKey;
            return ((ServiceStudioSoap)(this)).UploadAndPublishExtensionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PushProducerToConsumerResponse> ServiceStudioSoap.PushProducerToConsumerAsync(PushProducerToConsumerRequest request) {
            return base.Channel.PushProducerToConsumerAsync(request);
        }
        
        public System.Threading.Tasks.Task<PushProducerToConsumerResponse> PushProducerToConsumerAsync(string username, string password, string producerName, string consumerName) {
            PushProducerToConsumerRequest inValue = new PushProducerToConsumerRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.producerName = producerName;
            inValue.consumerName = consumerName;
            return ((ServiceStudioSoap)(this)).PushProducerToConsumerAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Metrics_SynchronizedResponse> ServiceStudioSoap.Metrics_SynchronizedAsync(Metrics_SynchronizedRequest request) {
            return base.Channel.Metrics_SynchronizedAsync(request);
        }
        
        public System.Threading.Tasks.Task<Metrics_SynchronizedResponse> Metrics_SynchronizedAsync(Integer[] ListMonthIDs, Integer[] ListWeekIDs) {
            Metrics_SynchronizedRequest inValue = new Metrics_SynchronizedRequest();
            inValue.ListMonthIDs = ListMonthIDs;
            inValue.ListWeekIDs = ListWeekIDs;
            return ((ServiceStudioSoap)(this)).Metrics_SynchronizedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Apps_GetAPIResponse> ServiceStudioSoap.Apps_GetAPIAsync(Apps_GetAPIRequest request) {
            return base.Channel.Apps_GetAPIAsync(request);
        }
        
        public System.Threading.Tasks.Task<Apps_GetAPIResponse> Apps_GetAPIAsync(string username, string password, string appKey) {
            Apps_GetAPIRequest inValue = new Apps_GetAPIRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.appKey = appKey;
            return ((ServiceStudioSoap)(this)).Apps_GetAPIAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetupAdminUserResponse> ServiceStudioSoap.SetupAdminUserAsync(SetupAdminUserRequest request) {
            return base.Channel.SetupAdminUserAsync(request);
        }
        
        public System.Threading.Tasks.Task<SetupAdminUserResponse> SetupAdminUserAsync(string username, string password, string newUser, string newPassword, string email) {
            SetupAdminUserRequest inValue = new SetupAdminUserRequest();
            inValue.Body = new SetupAdminUserRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.newUser = newUser;
            inValue.Body.newPassword = newPassword;
            inValue.Body.email = email;
            return ((ServiceStudioSoap)(this)).SetupAdminUserAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<EspaceTenantsResponse> ServiceStudioSoap.EspaceTenantsAsync(EspaceTenantsRequest request) {
            return base.Channel.EspaceTenantsAsync(request);
        }
        
        public System.Threading.Tasks.Task<EspaceTenantsResponse> EspaceTenantsAsync(string username, string password, string eSpaceGUID) {
            EspaceTenantsRequest inValue = new EspaceTenantsRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.eSpaceGUID = eSpaceGUID;
            return ((ServiceStudioSoap)(this)).EspaceTenantsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Apps_SynchronizeAppsResponse> ServiceStudioSoap.Apps_SynchronizeAppsAsync(Apps_SynchronizeAppsRequest request) {
            return base.Channel.Apps_SynchronizeAppsAsync(request);
        }
        
        public System.Threading.Tasks.Task<Apps_SynchronizeAppsResponse> Apps_SynchronizeAppsAsync(string username, string password, string AppKey, decimal NewForgeBaseVersion, decimal CurrentForgeBaseVersion, string ContentHash) {
            Apps_SynchronizeAppsRequest inValue = new Apps_SynchronizeAppsRequest();
            inValue.Body = new Apps_SynchronizeAppsRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.AppKey = AppKey;
            inValue.Body.NewForgeBaseVersion = NewForgeBaseVersion;
            inValue.Body.CurrentForgeBaseVersion = CurrentForgeBaseVersion;
            inValue.Body.ContentHash = ContentHash;
            return ((ServiceStudioSoap)(this)).Apps_SynchronizeAppsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetUserProvidersResponse> ServiceStudioSoap.GetUserProvidersAsync(GetUserProvidersRequest request) {
            return base.Channel.GetUserProvidersAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetUserProvidersResponse> GetUserProvidersAsync(string username, string password, string SelfEspaceKey) {
            GetUserProvidersRequest inValue = new GetUserProvidersRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.SelfEspaceKey = SelfEspaceKey;
            return ((ServiceStudioSoap)(this)).GetUserProvidersAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Apps_GetAppDependenciesResponse> ServiceStudioSoap.Apps_GetAppDependenciesAsync(Apps_GetAppDependenciesRequest request) {
            return base.Channel.Apps_GetAppDependenciesAsync(request);
        }
        
        public System.Threading.Tasks.Task<Apps_GetAppDependenciesResponse> Apps_GetAppDependenciesAsync(string username, string password, string appkey) {
            Apps_GetAppDependenciesRequest inValue = new Apps_GetAppDependenciesRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.appkey = appkey;
            return ((ServiceStudioSoap)(this)).Apps_GetAppDependenciesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Apps_ListApplicationsResponse> ServiceStudioSoap.Apps_ListApplicationsAsync(Apps_ListApplicationsRequest request) {
            return base.Channel.Apps_ListApplicationsAsync(request);
        }
        
        public System.Threading.Tasks.Task<Apps_ListApplicationsResponse> Apps_ListApplicationsAsync(string username, string password, bool IncludeIcons) {
            Apps_ListApplicationsRequest inValue = new Apps_ListApplicationsRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.IncludeIcons = IncludeIcons;
            return ((ServiceStudioSoap)(this)).Apps_ListApplicationsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Apps_GetLandingPageAppsForIsolatedResponse> ServiceStudioSoap.Apps_GetLandingPageAppsForIsolatedAsync(Apps_GetLandingPageAppsForIsolatedRequest request) {
            return base.Channel.Apps_GetLandingPageAppsForIsolatedAsync(request);
        }
        
        public System.Threading.Tasks.Task<Apps_GetLandingPageAppsForIsolatedResponse> Apps_GetLandingPageAppsForIsolatedAsync(string username, string password) {
            Apps_GetLandingPageAppsForIsolatedRequest inValue = new Apps_GetLandingPageAppsForIsolatedRequest();
            inValue.username = username;
            inValue.password = password;
            return ((ServiceStudioSoap)(this)).Apps_GetLandingPageAppsForIsolatedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ListReferenceableForIsolatedResponse> ServiceStudioSoap.ListReferenceableForIsolatedAsync(ListReferenceableForIsolatedRequest request) {
            return base.Channel.ListReferenceableForIsolatedAsync(request);
        }
        
        public System.Threading.Tasks.Task<ListReferenceableForIsolatedResponse> ListReferenceableForIsolatedAsync(string username, string password, string espaceKey, string applicationKey) {
            ListReferenceableForIsolatedRequest inValue = new ListReferenceableForIsolatedRequest();
            inValue.Body = new ListReferenceableForIsolatedRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.espaceKey = espaceKey;
            inValue.Body.applicationKey = applicationKey;
            return ((ServiceStudioSoap)(this)).ListReferenceableForIsolatedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DownloadESpaceBasedOnVersionResponse> ServiceStudioSoap.DownloadESpaceBasedOnVersionAsync(DownloadESpaceBasedOnVersionRequest request) {
            return base.Channel.DownloadESpaceBasedOnVersionAsync(request);
        }
        
        public System.Threading.Tasks.Task<DownloadESpaceBasedOnVersionResponse> DownloadESpaceBasedOnVersionAsync(string username, string password, string eSpaceGUID, string GeneralHash) {
            DownloadESpaceBasedOnVersionRequest inValue = new DownloadESpaceBasedOnVersionRequest();
            inValue.Body = new DownloadESpaceBasedOnVersionRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.eSpaceGUID = eSpaceGUID;
            inValue.Body.GeneralHash = GeneralHash;
            return ((ServiceStudioSoap)(this)).DownloadESpaceBasedOnVersionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DownloadApplicationResponse> ServiceStudioSoap.DownloadApplicationAsync(DownloadApplicationRequest request) {
            return base.Channel.DownloadApplicationAsync(request);
        }
        
        public System.Threading.Tasks.Task<DownloadApplicationResponse> DownloadApplicationAsync(string username, string password, string AppKey) {
            DownloadApplicationRequest inValue = new DownloadApplicationRequest();
            inValue.Body = new DownloadApplicationRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.AppKey = AppKey;
            return ((ServiceStudioSoap)(this)).DownloadApplicationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CheckPublishAsyncResponse> ServiceStudioSoap.CheckPublishAsyncAsync(CheckPublishAsyncRequest request) {
            return base.Channel.CheckPublishAsyncAsync(request);
        }
        
        public System.Threading.Tasks.Task<CheckPublishAsyncResponse> CheckPublishAsyncAsync(string username, string password, int versionid) {
            CheckPublishAsyncRequest inValue = new CheckPublishAsyncRequest();
            inValue.Body = new CheckPublishAsyncRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.versionid = versionid;
            return ((ServiceStudioSoap)(this)).CheckPublishAsyncAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ListEspacesForIsolatedResponse> ServiceStudioSoap.ListEspacesForIsolatedAsync(ListEspacesForIsolatedRequest request) {
            return base.Channel.ListEspacesForIsolatedAsync(request);
        }
        
        public System.Threading.Tasks.Task<ListEspacesForIsolatedResponse> ListEspacesForIsolatedAsync(string username, string password) {
            ListEspacesForIsolatedRequest inValue = new ListEspacesForIsolatedRequest();
            inValue.username = username;
            inValue.password = password;
            return ((ServiceStudioSoap)(this)).ListEspacesForIsolatedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetEntryPointsResponse> ServiceStudioSoap.GetEntryPointsAsync(GetEntryPointsRequest request) {
            return base.Channel.GetEntryPointsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetEntryPointsResponse> GetEntryPointsAsync(string username, string password, string espaceGUID, bool inPTA) {
            GetEntryPointsRequest inValue = new GetEntryPointsRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.espaceGUID = espaceGUID;
            inValue.inPTA = inPTA;
            return ((ServiceStudioSoap)(this)).GetEntryPointsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ListEspacesResponse> ServiceStudioSoap.ListEspacesAsync(ListEspacesRequest request) {
            return base.Channel.ListEspacesAsync(request);
        }
        
        public System.Threading.Tasks.Task<ListEspacesResponse> ListEspacesAsync(string username, string password) {
            ListEspacesRequest inValue = new ListEspacesRequest();
            inValue.username = username;
            inValue.password = password;
            return ((ServiceStudioSoap)(this)).ListEspacesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ListCommitsResponse> ServiceStudioSoap.ListCommitsAsync(ListCommitsRequest request) {
            return base.Channel.ListCommitsAsync(request);
        }
        
        public System.Threading.Tasks.Task<ListCommitsResponse> ListCommitsAsync(string username, string password, int eSpacesStartVersion, int extensionsStartVersion, System.DateTime startDate) {
            ListCommitsRequest inValue = new ListCommitsRequest();
            inValue.Body = new ListCommitsRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.eSpacesStartVersion = eSpacesStartVersion;
            inValue.Body.extensionsStartVersion = extensionsStartVersion;
            inValue.Body.startDate = startDate;
            return ((ServiceStudioSoap)(this)).ListCommitsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadProductLicenseResponse> ServiceStudioSoap.UploadProductLicenseAsync(UploadProductLicenseRequest request) {
            return base.Channel.UploadProductLicenseAsync(request);
        }
        
        public System.Threading.Tasks.Task<UploadProductLicenseResponse> UploadProductLicenseAsync(string username, string password, byte[] fileContent) {
            UploadProductLicenseRequest inValue = new UploadProductLicenseRequest();
            inValue.Body = new UploadProductLicenseRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.fileContent = fileContent;
            return ((ServiceStudioSoap)(this)).UploadProductLicenseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetMessagesSolutionResponse> ServiceStudioSoap.GetMessagesSolutionAsync(GetMessagesSolutionRequest request) {
            return base.Channel.GetMessagesSolutionAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetMessagesSolutionResponse> GetMessagesSolutionAsync(string username, string password, int SolutionPubId, int LastSeenId) {
            GetMessagesSolutionRequest inValue = new GetMessagesSolutionRequest();
            inValue.Body = new GetMessagesSolutionRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.SolutionPubId = SolutionPubId;
            inValue.Body.LastSeenId = LastSeenId;
            return ((ServiceStudioSoap)(this)).GetMessagesSolutionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ListSolutionComponentsResponse> ServiceStudioSoap.ListSolutionComponentsAsync(ListSolutionComponentsRequest request) {
            return base.Channel.ListSolutionComponentsAsync(request);
        }
        
        public System.Threading.Tasks.Task<ListSolutionComponentsResponse> ListSolutionComponentsAsync(string username, string password, string solutionName) {
            ListSolutionComponentsRequest inValue = new ListSolutionComponentsRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.solutionName = solutionName;
            return ((ServiceStudioSoap)(this)).ListSolutionComponentsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<TestQueryResponse> ServiceStudioSoap.TestQueryAsync(TestQueryRequest request) {
            return base.Channel.TestQueryAsync(request);
        }
        
        public System.Threading.Tasks.Task<TestQueryResponse> TestQueryAsync(string username, string password, string espaceKey, int TenantID, byte[] OML, string QueryCompoundKey, int MaxRecords) {
            TestQueryRequest inValue = new TestQueryRequest();
            inValue.Body = new TestQueryRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.espaceKey = espaceKey;
            inValue.Body.TenantID = TenantID;
            inValue.Body.OML = OML;
            inValue.Body.QueryCompoundKey = QueryCompoundKey;
            inValue.Body.MaxRecords = MaxRecords;
            return ((ServiceStudioSoap)(this)).TestQueryAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Metrics_FetchResponse> ServiceStudioSoap.Metrics_FetchAsync(Metrics_FetchRequest request) {
            return base.Channel.Metrics_FetchAsync(request);
        }
        
        public System.Threading.Tasks.Task<Metrics_FetchResponse> Metrics_FetchAsync() {
            Metrics_FetchRequest inValue = new Metrics_FetchRequest();
            inValue.Body = new Metrics_FetchRequestBody();
            return ((ServiceStudioSoap)(this)).Metrics_FetchAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Apps_CreateOrUpdateAppResponse> ServiceStudioSoap.Apps_CreateOrUpdateAppAsync(Apps_CreateOrUpdateAppRequest request) {
            return base.Channel.Apps_CreateOrUpdateAppAsync(request);
        }
        
        public System.Threading.Tasks.Task<Apps_CreateOrUpdateAppResponse> Apps_CreateOrUpdateAppAsync(string username, string password, ApplicationInfo ApplicationInfo) {
            Apps_CreateOrUpdateAppRequest inValue = new Apps_CreateOrUpdateAppRequest();
            inValue.Body = new Apps_CreateOrUpdateAppRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.ApplicationInfo = ApplicationInfo;
            return ((ServiceStudioSoap)(this)).Apps_CreateOrUpdateAppAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PublishPTAResponse> ServiceStudioSoap.PublishPTAAsync(PublishPTARequest request) {
            return base.Channel.PublishPTAAsync(request);
        }
        
        public System.Threading.Tasks.Task<PublishPTAResponse> PublishPTAAsync(string username, string password, string espacename, byte[] partialoml, string uid, bool SkipDeploy) {
            PublishPTARequest inValue = new PublishPTARequest();
            inValue.Body = new PublishPTARequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.espacename = espacename;
            inValue.Body.partialoml = partialoml;
            inValue.Body.uid = uid;
            inValue.Body.SkipDeploy = SkipDeploy;
            return ((ServiceStudioSoap)(this)).PublishPTAAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ListCatalogsResponse> ServiceStudioSoap.ListCatalogsAsync(ListCatalogsRequest request) {
            return base.Channel.ListCatalogsAsync(request);
        }
        
        public System.Threading.Tasks.Task<ListCatalogsResponse> ListCatalogsAsync(string username, string password) {
            ListCatalogsRequest inValue = new ListCatalogsRequest();
            inValue.Body = new ListCatalogsRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            return ((ServiceStudioSoap)(this)).ListCatalogsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportTableResponse> ServiceStudioSoap.ImportTableAsync(ImportTableRequest request) {
            return base.Channel.ImportTableAsync(request);
        }
        
        public System.Threading.Tasks.Task<ImportTableResponse> ImportTableAsync(string username, string password, string entityGUID, string espaceGUID) {
            ImportTableRequest inValue = new ImportTableRequest();
            inValue.Body = new ImportTableRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.entityGUID = entityGUID;
            inValue.Body.espaceGUID = espaceGUID;
            return ((ServiceStudioSoap)(this)).ImportTableAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ConvertToAdvancedQueryResponse> ServiceStudioSoap.ConvertToAdvancedQueryAsync(ConvertToAdvancedQueryRequest request) {
            return base.Channel.ConvertToAdvancedQueryAsync(request);
        }
        
        public System.Threading.Tasks.Task<ConvertToAdvancedQueryResponse> ConvertToAdvancedQueryAsync(string username, string password, string espaceKey, byte[] OML, string QueryCompoundKey) {
            ConvertToAdvancedQueryRequest inValue = new ConvertToAdvancedQueryRequest();
            inValue.Body = new ConvertToAdvancedQueryRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.espaceKey = espaceKey;
            inValue.Body.OML = OML;
            inValue.Body.QueryCompoundKey = QueryCompoundKey;
            return ((ServiceStudioSoap)(this)).ConvertToAdvancedQueryAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetLicenseInformationResponse> ServiceStudioSoap.GetLicenseInformationAsync(GetLicenseInformationRequest request) {
            return base.Channel.GetLicenseInformationAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetLicenseInformationResponse> GetLicenseInformationAsync(string username, string password) {
            GetLicenseInformationRequest inValue = new GetLicenseInformationRequest();
            inValue.Body = new GetLicenseInformationRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            return ((ServiceStudioSoap)(this)).GetLicenseInformationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<HandshakeResponse> ServiceStudioSoap.HandshakeAsync(HandshakeRequest request) {
            return base.Channel.HandshakeAsync(request);
        }
        
        public System.Threading.Tasks.Task<HandshakeResponse> HandshakeAsync(string username, string password, string version, string lastUpVersion) {
            HandshakeRequest inValue = new HandshakeRequest();
            inValue.Body = new HandshakeRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.version = version;
            inValue.Body.lastUpVersion = lastUpVersion;
            return ((ServiceStudioSoap)(this)).HandshakeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetProductUrlResponse> ServiceStudioSoap.GetProductUrlAsync(GetProductUrlRequest request) {
            return base.Channel.GetProductUrlAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetProductUrlResponse> GetProductUrlAsync(string ProductId) {
            GetProductUrlRequest inValue = new GetProductUrlRequest();
            inValue.ProductId = ProductId;
            return ((ServiceStudioSoap)(this)).GetProductUrlAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetPublicElementsResponse> ServiceStudioSoap.GetPublicElementsAsync(GetPublicElementsRequest request) {
            return base.Channel.GetPublicElementsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetPublicElementsResponse> GetPublicElementsAsync(string username, string password) {
            GetPublicElementsRequest inValue = new GetPublicElementsRequest();
            inValue.Body = new GetPublicElementsRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            return ((ServiceStudioSoap)(this)).GetPublicElementsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CanOpenOmlResponse> ServiceStudioSoap.CanOpenOmlAsync(CanOpenOmlRequest request) {
            return base.Channel.CanOpenOmlAsync(request);
        }
        
        public System.Threading.Tasks.Task<CanOpenOmlResponse> CanOpenOmlAsync(string username, string password, string EncryptedRequest) {
            CanOpenOmlRequest inValue = new CanOpenOmlRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.EncryptedRequest = EncryptedRequest;
            return ((ServiceStudioSoap)(this)).CanOpenOmlAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetPropertiesResponse> ServiceStudioSoap.GetPropertiesAsync(GetPropertiesRequest request) {
            return base.Channel.GetPropertiesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetPropertiesResponse> GetPropertiesAsync(string username, string password) {
            GetPropertiesRequest inValue = new GetPropertiesRequest();
            inValue.username = username;
            inValue.password = password;
            return ((ServiceStudioSoap)(this)).GetPropertiesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Apps_AddModuleToAppResponse> ServiceStudioSoap.Apps_AddModuleToAppAsync(Apps_AddModuleToAppRequest request) {
            return base.Channel.Apps_AddModuleToAppAsync(request);
        }
        
        public System.Threading.Tasks.Task<Apps_AddModuleToAppResponse> Apps_AddModuleToAppAsync(string username, string password, string AppKey, string ModuleKind, string ModuleKey) {
            Apps_AddModuleToAppRequest inValue = new Apps_AddModuleToAppRequest();
            inValue.Body = new Apps_AddModuleToAppRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.AppKey = AppKey;
            inValue.Body.ModuleKind = ModuleKind;
            inValue.Body.ModuleKey = ModuleKey;
            return ((ServiceStudioSoap)(this)).Apps_AddModuleToAppAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DownloadExtensionResponse> ServiceStudioSoap.DownloadExtensionAsync(DownloadExtensionRequest request) {
            return base.Channel.DownloadExtensionAsync(request);
        }
        
        public System.Threading.Tasks.Task<DownloadExtensionResponse> DownloadExtensionAsync(string username, string password, string extensionKey, int versionId) {
            DownloadExtensionRequest inValue = new DownloadExtensionRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.extensionKey = extensionKey;
            inValue.versionId = versionId;
            return ((ServiceStudioSoap)(this)).DownloadExtensionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Apps_GetAppDetailsForIsolatedResponse> ServiceStudioSoap.Apps_GetAppDetailsForIsolatedAsync(Apps_GetAppDetailsForIsolatedRequest request) {
            return base.Channel.Apps_GetAppDetailsForIsolatedAsync(request);
        }
        
        public System.Threading.Tasks.Task<Apps_GetAppDetailsForIsolatedResponse> Apps_GetAppDetailsForIsolatedAsync(string username, string password, string appKey) {
            Apps_GetAppDetailsForIsolatedRequest inValue = new Apps_GetAppDetailsForIsolatedRequest();
            inValue.Body = new Apps_GetAppDetailsForIsolatedRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.appKey = appKey;
            return ((ServiceStudioSoap)(this)).Apps_GetAppDetailsForIsolatedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetEspaceIdResponse> ServiceStudioSoap.GetEspaceIdAsync(GetEspaceIdRequest request) {
            return base.Channel.GetEspaceIdAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetEspaceIdResponse> GetEspaceIdAsync(string Username, string Password, string EspaceKey) {
            GetEspaceIdRequest inValue = new GetEspaceIdRequest();
            inValue.Username = Username;
            inValue.Password = Password;
            inValue.EspaceKey = EspaceKey;
            return ((ServiceStudioSoap)(this)).GetEspaceIdAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteModuleByKeyResponse> ServiceStudioSoap.DeleteModuleByKeyAsync(DeleteModuleByKeyRequest request) {
            return base.Channel.DeleteModuleByKeyAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteModuleByKeyResponse> DeleteModuleByKeyAsync(string username, string password, string ModuleKey, string ModuleKind) {
            DeleteModuleByKeyRequest inValue = new DeleteModuleByKeyRequest();
            inValue.Body = new DeleteModuleByKeyRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.ModuleKey = ModuleKey;
            inValue.Body.ModuleKind = ModuleKind;
            return ((ServiceStudioSoap)(this)).DeleteModuleByKeyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ListReferenceableResponse> ServiceStudioSoap.ListReferenceableAsync(ListReferenceableRequest request) {
            return base.Channel.ListReferenceableAsync(request);
        }
        
        public System.Threading.Tasks.Task<ListReferenceableResponse> ListReferenceableAsync(string username, string password) {
            ListReferenceableRequest inValue = new ListReferenceableRequest();
            inValue.Body = new ListReferenceableRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            return ((ServiceStudioSoap)(this)).ListReferenceableAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetReferenceDetailsResponse> ServiceStudioSoap.GetReferenceDetailsAsync(GetReferenceDetailsRequest request) {
            return base.Channel.GetReferenceDetailsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetReferenceDetailsResponse> GetReferenceDetailsAsync(string Key, string Kind, string username, string password) {
            GetReferenceDetailsRequest inValue = new GetReferenceDetailsRequest();
            inValue.Body = new GetReferenceDetailsRequestBody();
            inValue.Body.Key = Key;
            inValue.Body.Kind = Kind;
            inValue.Body.username = username;
            inValue.Body.password = password;
            return ((ServiceStudioSoap)(this)).GetReferenceDetailsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<App_GetConsumedPublicElementsResponse> ServiceStudioSoap.App_GetConsumedPublicElementsAsync(App_GetConsumedPublicElementsRequest request) {
            return base.Channel.App_GetConsumedPublicElementsAsync(request);
        }
        
        public System.Threading.Tasks.Task<App_GetConsumedPublicElementsResponse> App_GetConsumedPublicElementsAsync(string username, string password, string appKey) {
            App_GetConsumedPublicElementsRequest inValue = new App_GetConsumedPublicElementsRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.appKey = appKey;
            return ((ServiceStudioSoap)(this)).App_GetConsumedPublicElementsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDeveloperOperationsResponse> ServiceStudioSoap.GetDeveloperOperationsAsync(GetDeveloperOperationsRequest request) {
            return base.Channel.GetDeveloperOperationsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDeveloperOperationsResponse> GetDeveloperOperationsAsync(string username, string password, System.DateTime startDate) {
            GetDeveloperOperationsRequest inValue = new GetDeveloperOperationsRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.startDate = startDate;
            return ((ServiceStudioSoap)(this)).GetDeveloperOperationsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DownloadResponse> ServiceStudioSoap.DownloadAsync(DownloadRequest request) {
            return base.Channel.DownloadAsync(request);
        }
        
        public System.Threading.Tasks.Task<DownloadResponse> DownloadAsync(string username, string password, int versionId, string eSpaceGUID) {
            DownloadRequest inValue = new DownloadRequest();
            inValue.Body = new DownloadRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.versionId = versionId;
            inValue.Body.eSpaceGUID = eSpaceGUID;
            return ((ServiceStudioSoap)(this)).DownloadAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<TestActionResponse> ServiceStudioSoap.TestActionAsync(TestActionRequest request) {
            return base.Channel.TestActionAsync(request);
        }
        
        public System.Threading.Tasks.Task<TestActionResponse> TestActionAsync(string username, string password, string ESpaceName, string Action, Text[] Parameters) {
            TestActionRequest inValue = new TestActionRequest();
            inValue.Body = new TestActionRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.ESpaceName = ESpaceName;
            inValue.Body.Action = Action;
            inValue.Body.Parameters = Parameters;
            return ((ServiceStudioSoap)(this)).TestActionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DownloadByNameResponse> ServiceStudioSoap.DownloadByNameAsync(DownloadByNameRequest request) {
            return base.Channel.DownloadByNameAsync(request);
        }
        
        public System.Threading.Tasks.Task<DownloadByNameResponse> DownloadByNameAsync(string username, string password, int versionId, string eSpaceName) {
            DownloadByNameRequest inValue = new DownloadByNameRequest();
            inValue.Body = new DownloadByNameRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.versionId = versionId;
            inValue.Body.eSpaceName = eSpaceName;
            return ((ServiceStudioSoap)(this)).DownloadByNameAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetHighlightingDefinitionsResponse> ServiceStudioSoap.GetHighlightingDefinitionsAsync(GetHighlightingDefinitionsRequest request) {
            return base.Channel.GetHighlightingDefinitionsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetHighlightingDefinitionsResponse> GetHighlightingDefinitionsAsync(string username, string password, Text[] Hashes) {
            GetHighlightingDefinitionsRequest inValue = new GetHighlightingDefinitionsRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.Hashes = Hashes;
            return ((ServiceStudioSoap)(this)).GetHighlightingDefinitionsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteProductLicenseResponse> ServiceStudioSoap.DeleteProductLicenseAsync(DeleteProductLicenseRequest request) {
            return base.Channel.DeleteProductLicenseAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteProductLicenseResponse> DeleteProductLicenseAsync(string username, string password, string product_Id) {
            DeleteProductLicenseRequest inValue = new DeleteProductLicenseRequest();
            inValue.Body = new DeleteProductLicenseRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.product_Id = product_Id;
            return ((ServiceStudioSoap)(this)).DeleteProductLicenseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Start1CPResponse> ServiceStudioSoap.Start1CPAsync(Start1CPRequest request) {
            return base.Channel.Start1CPAsync(request);
        }
        
        public System.Threading.Tasks.Task<Start1CPResponse> Start1CPAsync(string username, string password, ModuleVersion module, PublishOptions options) {
            Start1CPRequest inValue = new Start1CPRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.module = module;
            inValue.options = options;
            return ((ServiceStudioSoap)(this)).Start1CPAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ListAreasResponse> ServiceStudioSoap.ListAreasAsync(ListAreasRequest request) {
            return base.Channel.ListAreasAsync(request);
        }
        
        public System.Threading.Tasks.Task<ListAreasResponse> ListAreasAsync(string username, string password) {
            ListAreasRequest inValue = new ListAreasRequest();
            inValue.username = username;
            inValue.password = password;
            return ((ServiceStudioSoap)(this)).ListAreasAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Apps_GetLandingPageAppsResponse> ServiceStudioSoap.Apps_GetLandingPageAppsAsync(Apps_GetLandingPageAppsRequest request) {
            return base.Channel.Apps_GetLandingPageAppsAsync(request);
        }
        
        public System.Threading.Tasks.Task<Apps_GetLandingPageAppsResponse> Apps_GetLandingPageAppsAsync(string username, string password) {
            Apps_GetLandingPageAppsRequest inValue = new Apps_GetLandingPageAppsRequest();
            inValue.username = username;
            inValue.password = password;
            return ((ServiceStudioSoap)(this)).Apps_GetLandingPageAppsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Apps_MoveModuleBetweenAppsResponse> ServiceStudioSoap.Apps_MoveModuleBetweenAppsAsync(Apps_MoveModuleBetweenAppsRequest request) {
            return base.Channel.Apps_MoveModuleBetweenAppsAsync(request);
        }
        
        public System.Threading.Tasks.Task<Apps_MoveModuleBetweenAppsResponse> Apps_MoveModuleBetweenAppsAsync(string username, string password, string FromAppKey, string ToAppKey, string ModuleKind, string ModuleKey) {
            Apps_MoveModuleBetweenAppsRequest inValue = new Apps_MoveModuleBetweenAppsRequest();
            inValue.Body = new Apps_MoveModuleBetweenAppsRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.FromAppKey = FromAppKey;
            inValue.Body.ToAppKey = ToAppKey;
            inValue.Body.ModuleKind = ModuleKind;
            inValue.Body.ModuleKey = ModuleKey;
            return ((ServiceStudioSoap)(this)).Apps_MoveModuleBetweenAppsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetHashset_FragmentsResponse> ServiceStudioSoap.GetHashset_FragmentsAsync(GetHashset_FragmentsRequest request) {
            return base.Channel.GetHashset_FragmentsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetHashset_FragmentsResponse> GetHashset_FragmentsAsync(string username, string password, string espaceGUID, int lastVersionId) {
            GetHashset_FragmentsRequest inValue = new GetHashset_FragmentsRequest();
            inValue.Body = new GetHashset_FragmentsRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.espaceGUID = espaceGUID;
            inValue.Body.lastVersionId = lastVersionId;
            return ((ServiceStudioSoap)(this)).GetHashset_FragmentsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetPossibleEntryESpacesResponse> ServiceStudioSoap.GetPossibleEntryESpacesAsync(GetPossibleEntryESpacesRequest request) {
            return base.Channel.GetPossibleEntryESpacesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetPossibleEntryESpacesResponse> GetPossibleEntryESpacesAsync(string username, string password, string espaceGUID) {
            GetPossibleEntryESpacesRequest inValue = new GetPossibleEntryESpacesRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.espaceGUID = espaceGUID;
            return ((ServiceStudioSoap)(this)).GetPossibleEntryESpacesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ListExtensionsResponse> ServiceStudioSoap.ListExtensionsAsync(ListExtensionsRequest request) {
            return base.Channel.ListExtensionsAsync(request);
        }
        
        public System.Threading.Tasks.Task<ListExtensionsResponse> ListExtensionsAsync(string username, string password) {
            ListExtensionsRequest inValue = new ListExtensionsRequest();
            inValue.username = username;
            inValue.password = password;
            return ((ServiceStudioSoap)(this)).ListExtensionsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Apps_GetAppDetailsResponse> ServiceStudioSoap.Apps_GetAppDetailsAsync(Apps_GetAppDetailsRequest request) {
            return base.Channel.Apps_GetAppDetailsAsync(request);
        }
        
        public System.Threading.Tasks.Task<Apps_GetAppDetailsResponse> Apps_GetAppDetailsAsync(string username, string password, string appKey) {
            Apps_GetAppDetailsRequest inValue = new Apps_GetAppDetailsRequest();
            inValue.Body = new Apps_GetAppDetailsRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.appKey = appKey;
            return ((ServiceStudioSoap)(this)).Apps_GetAppDetailsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetConsumersResponse> ServiceStudioSoap.GetConsumersAsync(GetConsumersRequest request) {
            return base.Channel.GetConsumersAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetConsumersResponse> GetConsumersAsync(string username, string password, string producerESpaceKey, string referenceableElementKey) {
            GetConsumersRequest inValue = new GetConsumersRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.producerESpaceKey = producerESpaceKey;
            inValue.referenceableElementKey = referenceableElementKey;
            return ((ServiceStudioSoap)(this)).GetConsumersAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteByNameResponse> ServiceStudioSoap.DeleteByNameAsync(DeleteByNameRequest request) {
            return base.Channel.DeleteByNameAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteByNameResponse> DeleteByNameAsync(string username, string password, string eSpaceName) {
            DeleteByNameRequest inValue = new DeleteByNameRequest();
            inValue.Body = new DeleteByNameRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.eSpaceName = eSpaceName;
            return ((ServiceStudioSoap)(this)).DeleteByNameAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetPropertiesForHandshakeResponse> ServiceStudioSoap.GetPropertiesForHandshakeAsync(GetPropertiesForHandshakeRequest request) {
            return base.Channel.GetPropertiesForHandshakeAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetPropertiesForHandshakeResponse> GetPropertiesForHandshakeAsync() {
            GetPropertiesForHandshakeRequest inValue = new GetPropertiesForHandshakeRequest();
            return ((ServiceStudioSoap)(this)).GetPropertiesForHandshakeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Apps_GetTemplateInfoResponse> ServiceStudioSoap.Apps_GetTemplateInfoAsync(Apps_GetTemplateInfoRequest request) {
            return base.Channel.Apps_GetTemplateInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<Apps_GetTemplateInfoResponse> Apps_GetTemplateInfoAsync(string username, string password, string TemplateKey) {
            Apps_GetTemplateInfoRequest inValue = new Apps_GetTemplateInfoRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.TemplateKey = TemplateKey;
            return ((ServiceStudioSoap)(this)).Apps_GetTemplateInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetPossibleBackOfficeESpacesResponse> ServiceStudioSoap.GetPossibleBackOfficeESpacesAsync(GetPossibleBackOfficeESpacesRequest request) {
            return base.Channel.GetPossibleBackOfficeESpacesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetPossibleBackOfficeESpacesResponse> GetPossibleBackOfficeESpacesAsync(string username, string password, string SelfEspaceKey) {
            GetPossibleBackOfficeESpacesRequest inValue = new GetPossibleBackOfficeESpacesRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.SelfEspaceKey = SelfEspaceKey;
            return ((ServiceStudioSoap)(this)).GetPossibleBackOfficeESpacesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PublishSolutionResponse> ServiceStudioSoap.PublishSolutionAsync(PublishSolutionRequest request) {
            return base.Channel.PublishSolutionAsync(request);
        }
        
        public System.Threading.Tasks.Task<PublishSolutionResponse> PublishSolutionAsync(string username, string password, byte[] File, string Filename, bool JustUpload, bool CleanPublish, bool FromOSPTool, DBCatalogMapping[] CatalogMappings, string ReuseTablesOnMove) {
            PublishSolutionRequest inValue = new PublishSolutionRequest();
            inValue.Body = new PublishSolutionRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.File = File;
            inValue.Body.Filename = Filename;
            inValue.Body.JustUpload = JustUpload;
            inValue.Body.CleanPublish = CleanPublish;
            inValue.Body.FromOSPTool = FromOSPTool;
            inValue.Body.CatalogMappings = CatalogMappings;
            inValue.Body.ReuseTablesOnMove = ReuseTablesOnMove;
            return ((ServiceStudioSoap)(this)).PublishSolutionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetHighlightingHashesForEntitiesResponse> ServiceStudioSoap.GetHighlightingHashesForEntitiesAsync(GetHighlightingHashesForEntitiesRequest request) {
            return base.Channel.GetHighlightingHashesForEntitiesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetHighlightingHashesForEntitiesResponse> GetHighlightingHashesForEntitiesAsync(string username, string password, Text[] ModuleKeysForEntities) {
            GetHighlightingHashesForEntitiesRequest inValue = new GetHighlightingHashesForEntitiesRequest();
            inValue.Body = new GetHighlightingHashesForEntitiesRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.ModuleKeysForEntities = ModuleKeysForEntities;
            return ((ServiceStudioSoap)(this)).GetHighlightingHashesForEntitiesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetInstallationKindResponse> ServiceStudioSoap.GetInstallationKindAsync(GetInstallationKindRequest request) {
            return base.Channel.GetInstallationKindAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetInstallationKindResponse> GetInstallationKindAsync() {
            GetInstallationKindRequest inValue = new GetInstallationKindRequest();
            inValue.Body = new GetInstallationKindRequestBody();
            return ((ServiceStudioSoap)(this)).GetInstallationKindAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ChangeCommitMessageResponse> ServiceStudioSoap.ChangeCommitMessageAsync(ChangeCommitMessageRequest request) {
            return base.Channel.ChangeCommitMessageAsync(request);
        }
        
        public System.Threading.Tasks.Task<ChangeCommitMessageResponse> ChangeCommitMessageAsync(string username, string password, int eSpaceVersionId, string newCommitMessage) {
            ChangeCommitMessageRequest inValue = new ChangeCommitMessageRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.eSpaceVersionId = eSpaceVersionId;
            inValue.newCommitMessage = newCommitMessage;
            return ((ServiceStudioSoap)(this)).ChangeCommitMessageAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CheckPublishedVersionForIsolatedResponse> ServiceStudioSoap.CheckPublishedVersionForIsolatedAsync(CheckPublishedVersionForIsolatedRequest request) {
            return base.Channel.CheckPublishedVersionForIsolatedAsync(request);
        }
        
        public System.Threading.Tasks.Task<CheckPublishedVersionForIsolatedResponse> CheckPublishedVersionForIsolatedAsync(string username, string password, bool catalogIdNeeded, bool conflictCheckNeeded, string espaceKey, string pendingApplicationKey, int lastSolvedConflictVersion, byte[] versionHistory) {
            CheckPublishedVersionForIsolatedRequest inValue = new CheckPublishedVersionForIsolatedRequest();
            inValue.Body = new CheckPublishedVersionForIsolatedRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.catalogIdNeeded = catalogIdNeeded;
            inValue.Body.conflictCheckNeeded = conflictCheckNeeded;
            inValue.Body.espaceKey = espaceKey;
            inValue.Body.pendingApplicationKey = pendingApplicationKey;
            inValue.Body.lastSolvedConflictVersion = lastSolvedConflictVersion;
            inValue.Body.versionHistory = versionHistory;
            return ((ServiceStudioSoap)(this)).CheckPublishedVersionForIsolatedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CheckPublishedVersionResponse> ServiceStudioSoap.CheckPublishedVersionAsync(CheckPublishedVersionRequest request) {
            return base.Channel.CheckPublishedVersionAsync(request);
        }
        
        public System.Threading.Tasks.Task<CheckPublishedVersionResponse> CheckPublishedVersionAsync(string username, string password, bool catalogIdNeeded, bool conflictCheckNeeded, string espaceKey, int lastSolvedConflictVersion, byte[] versionHistory) {
            CheckPublishedVersionRequest inValue = new CheckPublishedVersionRequest();
            inValue.Body = new CheckPublishedVersionRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.catalogIdNeeded = catalogIdNeeded;
            inValue.Body.conflictCheckNeeded = conflictCheckNeeded;
            inValue.Body.espaceKey = espaceKey;
            inValue.Body.lastSolvedConflictVersion = lastSolvedConflictVersion;
            inValue.Body.versionHistory = versionHistory;
            return ((ServiceStudioSoap)(this)).CheckPublishedVersionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RegisterOperationResponse> ServiceStudioSoap.RegisterOperationAsync(RegisterOperationRequest request) {
            return base.Channel.RegisterOperationAsync(request);
        }
        
        public System.Threading.Tasks.Task<RegisterOperationResponse> RegisterOperationAsync(string username, string espacename, int OperationType) {
            RegisterOperationRequest inValue = new RegisterOperationRequest();
            inValue.username = username;
            inValue.espacename = espacename;
            inValue.OperationType = OperationType;
            return ((ServiceStudioSoap)(this)).RegisterOperationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Apps_DeleteAppResponse> ServiceStudioSoap.Apps_DeleteAppAsync(Apps_DeleteAppRequest request) {
            return base.Channel.Apps_DeleteAppAsync(request);
        }
        
        public System.Threading.Tasks.Task<Apps_DeleteAppResponse> Apps_DeleteAppAsync(string username, string password, string appKey, bool simulate) {
            Apps_DeleteAppRequest inValue = new Apps_DeleteAppRequest();
            inValue.Body = new Apps_DeleteAppRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.appKey = appKey;
            inValue.Body.simulate = simulate;
            return ((ServiceStudioSoap)(this)).Apps_DeleteAppAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadNeededResponse> ServiceStudioSoap.UploadNeededAsync(UploadNeededRequest request) {
            return base.Channel.UploadNeededAsync(request);
        }
        
        public System.Threading.Tasks.Task<UploadNeededResponse> UploadNeededAsync(string username, string password, string eSpaceGUID, string eSpaceHash) {
            UploadNeededRequest inValue = new UploadNeededRequest();
            inValue.Body = new UploadNeededRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.eSpaceGUID = eSpaceGUID;
            inValue.Body.eSpaceHash = eSpaceHash;
            return ((ServiceStudioSoap)(this)).UploadNeededAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAssemblyInfoResponse> ServiceStudioSoap.GetAssemblyInfoAsync(GetAssemblyInfoRequest request) {
            return base.Channel.GetAssemblyInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetAssemblyInfoResponse> GetAssemblyInfoAsync(string username, string password, string espaceGUID, string consumerName, bool inPTA) {
            GetAssemblyInfoRequest inValue = new GetAssemblyInfoRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.espaceGUID = espaceGUID;
            inValue.consumerName = consumerName;
            inValue.inPTA = inPTA;
            return ((ServiceStudioSoap)(this)).GetAssemblyInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetEspaceEntitiesDBProviderKeysResponse> ServiceStudioSoap.GetEspaceEntitiesDBProviderKeysAsync(GetEspaceEntitiesDBProviderKeysRequest request) {
            return base.Channel.GetEspaceEntitiesDBProviderKeysAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetEspaceEntitiesDBProviderKeysResponse> GetEspaceEntitiesDBProviderKeysAsync(string username, string password, string EspaceKey) {
            GetEspaceEntitiesDBProviderKeysRequest inValue = new GetEspaceEntitiesDBProviderKeysRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.EspaceKey = EspaceKey;
            return ((ServiceStudioSoap)(this)).GetEspaceEntitiesDBProviderKeysAsync(inValue);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.ServiceStudioSoap)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.ServiceStudioSoap12)) {
                System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
                System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
                textBindingElement.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
                result.Elements.Add(textBindingElement);
                System.ServiceModel.Channels.HttpTransportBindingElement httpBindingElement = new System.ServiceModel.Channels.HttpTransportBindingElement();
                httpBindingElement.AllowCookies = true;
                httpBindingElement.MaxBufferSize = int.MaxValue;
                httpBindingElement.MaxReceivedMessageSize = 2147483647;
                result.Elements.Add(httpBindingElement);
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.ServiceStudioSoap)) {
                return new System.ServiceModel.EndpointAddress("http://localhost:6874/ServiceStudio.asmx");
            }
            if ((endpointConfiguration == EndpointConfiguration.ServiceStudioSoap12)) {
                return new System.ServiceModel.EndpointAddress("http://localhost:6874/ServiceStudio.asmx");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetEntryPointsPTAResponse> ServiceStudioSoap.GetEntryPointsPTAAsync(GetEntryPointsPTARequest request) {
            return base.Channel.GetEntryPointsPTAAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetEntryPointsPTAResponse> GetEntryPointsPTAAsync(string username, string password, string espaceGUID, bool inPTA, string targetPTA) {
            GetEntryPointsPTARequest inValue = new GetEntryPointsPTARequest();
            inValue.username = username;
            inValue.password = password;
            inValue.espaceGUID = espaceGUID;
            inValue.inPTA = inPTA;
            inValue.targetPTA = targetPTA;
            return ((ServiceStudioSoap)(this)).GetEntryPointsPTAAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAssemblyInfoPTAResponse> ServiceStudioSoap.GetAssemblyInfoPTAAsync(GetAssemblyInfoPTARequest request) {
            return base.Channel.GetAssemblyInfoPTAAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetAssemblyInfoPTAResponse> GetAssemblyInfoPTAAsync(string username, string password, string espaceGUID, string consumerName, bool inPTA, string targetPTA) {
            GetAssemblyInfoPTARequest inValue = new GetAssemblyInfoPTARequest();
            inValue.username = username;
            inValue.password = password;
            inValue.espaceGUID = espaceGUID;
            inValue.consumerName = consumerName;
            inValue.inPTA = inPTA;
            inValue.targetPTA = targetPTA;
            return ((ServiceStudioSoap)(this)).GetAssemblyInfoPTAAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetHashset_FragmentsPTAResponse> ServiceStudioSoap.GetHashset_FragmentsPTAAsync(GetHashset_FragmentsPTARequest request) {
            return base.Channel.GetHashset_FragmentsPTAAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetHashset_FragmentsPTAResponse> GetHashset_FragmentsPTAAsync(string username, string password, string espaceGUID, int lastVersionId, string targetPTA) {
            GetHashset_FragmentsPTARequest inValue = new GetHashset_FragmentsPTARequest();
            inValue.Body = new GetHashset_FragmentsPTARequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.espaceGUID = espaceGUID;
            inValue.Body.lastVersionId = lastVersionId;
            inValue.Body.targetPTA = targetPTA;
            return ((ServiceStudioSoap)(this)).GetHashset_FragmentsPTAAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ListVersionsInPTAResponse> ServiceStudioSoap.ListVersionsInPTAAsync(ListVersionsInPTARequest request) {
            return base.Channel.ListVersionsInPTAAsync(request);
        }
        
        public System.Threading.Tasks.Task<ListVersionsInPTAResponse> ListVersionsInPTAAsync(string username, string password, string eSpaceGUID, string targetPTA) {
            ListVersionsInPTARequest inValue = new ListVersionsInPTARequest();
            inValue.username = username;
            inValue.password = password;
            inValue.eSpaceGUID = eSpaceGUID;
            inValue.targetPTA = targetPTA;
            return ((ServiceStudioSoap)(this)).ListVersionsInPTAAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ExistsInPTAResponse> ServiceStudioSoap.ExistsInPTAAsync(ExistsInPTARequest request) {
            return base.Channel.ExistsInPTAAsync(request);
        }
        
        public System.Threading.Tasks.Task<ExistsInPTAResponse> ExistsInPTAAsync(string username, string password, string eSpaceGUID, string targetPTA) {
            ExistsInPTARequest inValue = new ExistsInPTARequest();
            inValue.username = username;
            inValue.password = password;
            inValue.eSpaceGUID = eSpaceGUID;
            inValue.targetPTA = targetPTA;
            return ((ServiceStudioSoap)(this)).ExistsInPTAAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DownloadPTAResponse> ServiceStudioSoap.DownloadPTAAsync(DownloadPTARequest request) {
            return base.Channel.DownloadPTAAsync(request);
        }
        
        public System.Threading.Tasks.Task<DownloadPTAResponse> DownloadPTAAsync(string username, string password, int versionId, string eSpaceGUID, string targetPTA) {
            DownloadPTARequest inValue = new DownloadPTARequest();
            inValue.Body = new DownloadPTARequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.versionId = versionId;
            inValue.Body.eSpaceGUID = eSpaceGUID;
            inValue.Body.targetPTA = targetPTA;
            return ((ServiceStudioSoap)(this)).DownloadPTAAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PublishPTA_TEMPResponse> ServiceStudioSoap.PublishPTA_TEMPAsync(PublishPTA_TEMPRequest request) {
            return base.Channel.PublishPTA_TEMPAsync(request);
        }
        
        public System.Threading.Tasks.Task<PublishPTA_TEMPResponse> PublishPTA_TEMPAsync(string username, string password, string espacename, byte[] partialoml, string uid, bool SkipDeploy, string targetPTA) {
            PublishPTA_TEMPRequest inValue = new PublishPTA_TEMPRequest();
            inValue.Body = new PublishPTA_TEMPRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.espacename = espacename;
            inValue.Body.partialoml = partialoml;
            inValue.Body.uid = uid;
            inValue.Body.SkipDeploy = SkipDeploy;
            inValue.Body.targetPTA = targetPTA;
            return ((ServiceStudioSoap)(this)).PublishPTA_TEMPAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ListEspacesInPTAResponse> ServiceStudioSoap.ListEspacesInPTAAsync(ListEspacesInPTARequest request) {
            return base.Channel.ListEspacesInPTAAsync(request);
        }
        
        public System.Threading.Tasks.Task<ListEspacesInPTAResponse> ListEspacesInPTAAsync(string username, string password, string targetPTA) {
            ListEspacesInPTARequest inValue = new ListEspacesInPTARequest();
            inValue.username = username;
            inValue.password = password;
            inValue.targetPTA = targetPTA;
            return ((ServiceStudioSoap)(this)).ListEspacesInPTAAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Apps_ListTemplatesResponse> ServiceStudioSoap.Apps_ListTemplatesAsync(Apps_ListTemplatesRequest request) {
            return base.Channel.Apps_ListTemplatesAsync(request);
        }
        
        public System.Threading.Tasks.Task<Apps_ListTemplatesResponse> Apps_ListTemplatesAsync(string username, string password) {
            Apps_ListTemplatesRequest inValue = new Apps_ListTemplatesRequest();
            inValue.username = username;
            inValue.password = password;
            return ((ServiceStudioSoap)(this)).Apps_ListTemplatesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Apps_CreateAppFromTemplateResponse> ServiceStudioSoap.Apps_CreateAppFromTemplateAsync(Apps_CreateAppFromTemplateRequest request) {
            return base.Channel.Apps_CreateAppFromTemplateAsync(request);
        }
        
        public System.Threading.Tasks.Task<Apps_CreateAppFromTemplateResponse> Apps_CreateAppFromTemplateAsync(string username, string password, string TemplateKey, byte[] FreshESpaceFile) {
            Apps_CreateAppFromTemplateRequest inValue = new Apps_CreateAppFromTemplateRequest();
            inValue.Body = new Apps_CreateAppFromTemplateRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.TemplateKey = TemplateKey;
            inValue.Body.FreshESpaceFile = FreshESpaceFile;
            return ((ServiceStudioSoap)(this)).Apps_CreateAppFromTemplateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Apps_GetTemplateESpaceResponse> ServiceStudioSoap.Apps_GetTemplateESpaceAsync(Apps_GetTemplateESpaceRequest request) {
            return base.Channel.Apps_GetTemplateESpaceAsync(request);
        }
        
        public System.Threading.Tasks.Task<Apps_GetTemplateESpaceResponse> Apps_GetTemplateESpaceAsync(string username, string password, string TemplateKey) {
            Apps_GetTemplateESpaceRequest inValue = new Apps_GetTemplateESpaceRequest();
            inValue.Body = new Apps_GetTemplateESpaceRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.TemplateKey = TemplateKey;
            return ((ServiceStudioSoap)(this)).Apps_GetTemplateESpaceAsync(inValue);
        }
        
        public enum EndpointConfiguration {
            
            ServiceStudioSoap,
            
            ServiceStudioSoap12,
        }
    }
}
