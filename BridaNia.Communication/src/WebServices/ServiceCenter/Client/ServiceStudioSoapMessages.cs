// The request and response messages of the ServiceStudio.asmx contract (ServiceStudioSoap) that the
// first commit lacks, written in the generated style of their siblings (Reference.DataContracts.cs, client.cs):
// request fields from ServiceStudioSoapClient's convenience methods, response fields from what the
// wrappers read. Wrapped operations get an outer message holding the Body.
namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Upload", Namespace="http://www.bridania.com", Order=0)]
        public UploadRequestBody Body;

        public UploadRequest() {
        }

        public UploadRequest(UploadRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadResponse", Namespace="http://www.bridania.com", Order=0)]
        public UploadResponseBody Body;

        public UploadResponse() {
        }

        public UploadResponse(UploadResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadAndPublishExtensionRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadAndPublishExtension", Namespace="http://www.bridania.com", Order=0)]
        public UploadAndPublishExtensionRequestBody Body;

        public UploadAndPublishExtensionRequest() {
        }

        public UploadAndPublishExtensionRequest(UploadAndPublishExtensionRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadAndPublishExtensionResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadAndPublishExtensionResponse", Namespace="http://www.bridania.com", Order=0)]
        public UploadAndPublishExtensionResponseBody Body;

        public UploadAndPublishExtensionResponse() {
        }

        public UploadAndPublishExtensionResponse(UploadAndPublishExtensionResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SetupAdminUserRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="SetupAdminUser", Namespace="http://www.bridania.com", Order=0)]
        public SetupAdminUserRequestBody Body;

        public SetupAdminUserRequest() {
        }

        public SetupAdminUserRequest(SetupAdminUserRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SetupAdminUserResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="SetupAdminUserResponse", Namespace="http://www.bridania.com", Order=0)]
        public SetupAdminUserResponseBody Body;

        public SetupAdminUserResponse() {
        }

        public SetupAdminUserResponse(SetupAdminUserResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Apps_SynchronizeAppsRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Apps_SynchronizeApps", Namespace="http://www.bridania.com", Order=0)]
        public Apps_SynchronizeAppsRequestBody Body;

        public Apps_SynchronizeAppsRequest() {
        }

        public Apps_SynchronizeAppsRequest(Apps_SynchronizeAppsRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Apps_SynchronizeAppsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Apps_SynchronizeAppsResponse", Namespace="http://www.bridania.com", Order=0)]
        public Apps_SynchronizeAppsResponseBody Body;

        public Apps_SynchronizeAppsResponse() {
        }

        public Apps_SynchronizeAppsResponse(Apps_SynchronizeAppsResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ListReferenceableForIsolatedRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="ListReferenceableForIsolated", Namespace="http://www.bridania.com", Order=0)]
        public ListReferenceableForIsolatedRequestBody Body;

        public ListReferenceableForIsolatedRequest() {
        }

        public ListReferenceableForIsolatedRequest(ListReferenceableForIsolatedRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ListReferenceableForIsolatedResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="ListReferenceableForIsolatedResponse", Namespace="http://www.bridania.com", Order=0)]
        public ListReferenceableForIsolatedResponseBody Body;

        public ListReferenceableForIsolatedResponse() {
        }

        public ListReferenceableForIsolatedResponse(ListReferenceableForIsolatedResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DownloadESpaceBasedOnVersionRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="DownloadESpaceBasedOnVersion", Namespace="http://www.bridania.com", Order=0)]
        public DownloadESpaceBasedOnVersionRequestBody Body;

        public DownloadESpaceBasedOnVersionRequest() {
        }

        public DownloadESpaceBasedOnVersionRequest(DownloadESpaceBasedOnVersionRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DownloadESpaceBasedOnVersionResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="DownloadESpaceBasedOnVersionResponse", Namespace="http://www.bridania.com", Order=0)]
        public DownloadESpaceBasedOnVersionResponseBody Body;

        public DownloadESpaceBasedOnVersionResponse() {
        }

        public DownloadESpaceBasedOnVersionResponse(DownloadESpaceBasedOnVersionResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DownloadApplicationRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="DownloadApplication", Namespace="http://www.bridania.com", Order=0)]
        public DownloadApplicationRequestBody Body;

        public DownloadApplicationRequest() {
        }

        public DownloadApplicationRequest(DownloadApplicationRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DownloadApplicationResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="DownloadApplicationResponse", Namespace="http://www.bridania.com", Order=0)]
        public DownloadApplicationResponseBody Body;

        public DownloadApplicationResponse() {
        }

        public DownloadApplicationResponse(DownloadApplicationResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CheckPublishAsyncRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="CheckPublishAsync", Namespace="http://www.bridania.com", Order=0)]
        public CheckPublishAsyncRequestBody Body;

        public CheckPublishAsyncRequest() {
        }

        public CheckPublishAsyncRequest(CheckPublishAsyncRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CheckPublishAsyncResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="CheckPublishAsyncResponse", Namespace="http://www.bridania.com", Order=0)]
        public CheckPublishAsyncResponseBody Body;

        public CheckPublishAsyncResponse() {
        }

        public CheckPublishAsyncResponse(CheckPublishAsyncResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListEspacesResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class ListEspacesResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public ModuleInfo[] Result;

        public ListEspacesResponse() {
        }

        public ListEspacesResponse(ModuleInfo[] Result) {
            this.Result = Result;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class ListCommitsRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int eSpacesStartVersion;

        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public int extensionsStartVersion;

        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public System.DateTime startDate;

        public ListCommitsRequestBody() {
        }

        public ListCommitsRequestBody(string username, string password, int eSpacesStartVersion, int extensionsStartVersion, System.DateTime startDate) {
            this.username = username;
            this.password = password;
            this.eSpacesStartVersion = eSpacesStartVersion;
            this.extensionsStartVersion = extensionsStartVersion;
            this.startDate = startDate;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ListCommitsRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="ListCommits", Namespace="http://www.bridania.com", Order=0)]
        public ListCommitsRequestBody Body;

        public ListCommitsRequest() {
        }

        public ListCommitsRequest(ListCommitsRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class ListCommitsResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public WORCCommitExtraInfoModuleInfoRecord[] eSpaceCommits;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public WORCCommitExtraInfoModuleInfoRecord[] extensionCommits;

        public ListCommitsResponseBody() {
        }

        public ListCommitsResponseBody(WORCCommitExtraInfoModuleInfoRecord[] eSpaceCommits, WORCCommitExtraInfoModuleInfoRecord[] extensionCommits) {
            this.eSpaceCommits = eSpaceCommits;
            this.extensionCommits = extensionCommits;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ListCommitsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="ListCommitsResponse", Namespace="http://www.bridania.com", Order=0)]
        public ListCommitsResponseBody Body;

        public ListCommitsResponse() {
        }

        public ListCommitsResponse(ListCommitsResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class UploadProductLicenseRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public byte[] fileContent;

        public UploadProductLicenseRequestBody() {
        }

        public UploadProductLicenseRequestBody(string username, string password, byte[] fileContent) {
            this.username = username;
            this.password = password;
            this.fileContent = fileContent;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadProductLicenseRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadProductLicense", Namespace="http://www.bridania.com", Order=0)]
        public UploadProductLicenseRequestBody Body;

        public UploadProductLicenseRequest() {
        }

        public UploadProductLicenseRequest(UploadProductLicenseRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class UploadProductLicenseResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool UploadProductLicenseResult;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public HEMessage[] messages;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string responseText;

        public UploadProductLicenseResponseBody() {
        }

        public UploadProductLicenseResponseBody(bool UploadProductLicenseResult, HEMessage[] messages, string responseText) {
            this.UploadProductLicenseResult = UploadProductLicenseResult;
            this.messages = messages;
            this.responseText = responseText;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadProductLicenseResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadProductLicenseResponse", Namespace="http://www.bridania.com", Order=0)]
        public UploadProductLicenseResponseBody Body;

        public UploadProductLicenseResponse() {
        }

        public UploadProductLicenseResponse(UploadProductLicenseResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class GetMessagesSolutionRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int SolutionPubId;

        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public int LastSeenId;

        public GetMessagesSolutionRequestBody() {
        }

        public GetMessagesSolutionRequestBody(string username, string password, int SolutionPubId, int LastSeenId) {
            this.username = username;
            this.password = password;
            this.SolutionPubId = SolutionPubId;
            this.LastSeenId = LastSeenId;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetMessagesSolutionRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetMessagesSolution", Namespace="http://www.bridania.com", Order=0)]
        public GetMessagesSolutionRequestBody Body;

        public GetMessagesSolutionRequest() {
        }

        public GetMessagesSolutionRequest(GetMessagesSolutionRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class GetMessagesSolutionResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public HEMessage[] Messages;

        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int LastMessageId;

        public GetMessagesSolutionResponseBody() {
        }

        public GetMessagesSolutionResponseBody(HEMessage[] Messages, int LastMessageId) {
            this.Messages = Messages;
            this.LastMessageId = LastMessageId;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetMessagesSolutionResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetMessagesSolutionResponse", Namespace="http://www.bridania.com", Order=0)]
        public GetMessagesSolutionResponseBody Body;

        public GetMessagesSolutionResponse() {
        }

        public GetMessagesSolutionResponse(GetMessagesSolutionResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListSolutionComponents", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class ListSolutionComponentsRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string solutionName;

        public ListSolutionComponentsRequest() {
        }

        public ListSolutionComponentsRequest(string username, string password, string solutionName) {
            this.username = username;
            this.password = password;
            this.solutionName = solutionName;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListSolutionComponentsResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class ListSolutionComponentsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public SolutionComponent[] solutionComponents;

        public ListSolutionComponentsResponse() {
        }

        public ListSolutionComponentsResponse(SolutionComponent[] solutionComponents) {
            this.solutionComponents = solutionComponents;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class TestQueryRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string espaceKey;

        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public int TenantID;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public byte[] OML;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string QueryCompoundKey;

        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public int MaxRecords;

        public TestQueryRequestBody() {
        }

        public TestQueryRequestBody(string username, string password, string espaceKey, int TenantID, byte[] OML, string QueryCompoundKey, int MaxRecords) {
            this.username = username;
            this.password = password;
            this.espaceKey = espaceKey;
            this.TenantID = TenantID;
            this.OML = OML;
            this.QueryCompoundKey = QueryCompoundKey;
            this.MaxRecords = MaxRecords;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class TestQueryRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="TestQuery", Namespace="http://www.bridania.com", Order=0)]
        public TestQueryRequestBody Body;

        public TestQueryRequest() {
        }

        public TestQueryRequest(TestQueryRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class TestQueryResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int TestQueryResult;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string ErrorText;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string ExecutedSQL;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string AdvancedSQL;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string QueryResult;

        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public int ResultCode;

        public TestQueryResponseBody() {
        }

        public TestQueryResponseBody(int TestQueryResult, string ErrorText, string ExecutedSQL, string AdvancedSQL, string QueryResult, int ResultCode) {
            this.TestQueryResult = TestQueryResult;
            this.ErrorText = ErrorText;
            this.ExecutedSQL = ExecutedSQL;
            this.AdvancedSQL = AdvancedSQL;
            this.QueryResult = QueryResult;
            this.ResultCode = ResultCode;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class TestQueryResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="TestQueryResponse", Namespace="http://www.bridania.com", Order=0)]
        public TestQueryResponseBody Body;

        public TestQueryResponse() {
        }

        public TestQueryResponse(TestQueryResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class Metrics_FetchRequestBody {

        public Metrics_FetchRequestBody() {
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Metrics_FetchRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Metrics_Fetch", Namespace="http://www.bridania.com", Order=0)]
        public Metrics_FetchRequestBody Body;

        public Metrics_FetchRequest() {
        }

        public Metrics_FetchRequest(Metrics_FetchRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class Metrics_FetchResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string Metrics;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public Integer[] ListMonthIDs;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public Integer[] ListWeekIDs;

        public Metrics_FetchResponseBody() {
        }

        public Metrics_FetchResponseBody(string Metrics, Integer[] ListMonthIDs, Integer[] ListWeekIDs) {
            this.Metrics = Metrics;
            this.ListMonthIDs = ListMonthIDs;
            this.ListWeekIDs = ListWeekIDs;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Metrics_FetchResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Metrics_FetchResponse", Namespace="http://www.bridania.com", Order=0)]
        public Metrics_FetchResponseBody Body;

        public Metrics_FetchResponse() {
        }

        public Metrics_FetchResponse(Metrics_FetchResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class Apps_CreateOrUpdateAppRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public ApplicationInfo ApplicationInfo;

        public Apps_CreateOrUpdateAppRequestBody() {
        }

        public Apps_CreateOrUpdateAppRequestBody(string username, string password, ApplicationInfo ApplicationInfo) {
            this.username = username;
            this.password = password;
            this.ApplicationInfo = ApplicationInfo;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Apps_CreateOrUpdateAppRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Apps_CreateOrUpdateApp", Namespace="http://www.bridania.com", Order=0)]
        public Apps_CreateOrUpdateAppRequestBody Body;

        public Apps_CreateOrUpdateAppRequest() {
        }

        public Apps_CreateOrUpdateAppRequest(Apps_CreateOrUpdateAppRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class Apps_CreateOrUpdateAppResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool success;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public HEMessage message;

        public Apps_CreateOrUpdateAppResponseBody() {
        }

        public Apps_CreateOrUpdateAppResponseBody(bool success, HEMessage message) {
            this.success = success;
            this.message = message;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Apps_CreateOrUpdateAppResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Apps_CreateOrUpdateAppResponse", Namespace="http://www.bridania.com", Order=0)]
        public Apps_CreateOrUpdateAppResponseBody Body;

        public Apps_CreateOrUpdateAppResponse() {
        }

        public Apps_CreateOrUpdateAppResponse(Apps_CreateOrUpdateAppResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class PublishPTARequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string espacename;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public byte[] partialoml;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string uid;

        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public bool SkipDeploy;

        public PublishPTARequestBody() {
        }

        public PublishPTARequestBody(string username, string password, string espacename, byte[] partialoml, string uid, bool SkipDeploy) {
            this.username = username;
            this.password = password;
            this.espacename = espacename;
            this.partialoml = partialoml;
            this.uid = uid;
            this.SkipDeploy = SkipDeploy;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class PublishPTARequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="PublishPTA", Namespace="http://www.bridania.com", Order=0)]
        public PublishPTARequestBody Body;

        public PublishPTARequest() {
        }

        public PublishPTARequest(PublishPTARequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class PublishPTAResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int errorCode;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string errorMessage;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public HEMessage[] messages;

        public PublishPTAResponseBody() {
        }

        public PublishPTAResponseBody(int errorCode, string errorMessage, HEMessage[] messages) {
            this.errorCode = errorCode;
            this.errorMessage = errorMessage;
            this.messages = messages;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class PublishPTAResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="PublishPTAResponse", Namespace="http://www.bridania.com", Order=0)]
        public PublishPTAResponseBody Body;

        public PublishPTAResponse() {
        }

        public PublishPTAResponse(PublishPTAResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class ListCatalogsRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        public ListCatalogsRequestBody() {
        }

        public ListCatalogsRequestBody(string username, string password) {
            this.username = username;
            this.password = password;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ListCatalogsRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="ListCatalogs", Namespace="http://www.bridania.com", Order=0)]
        public ListCatalogsRequestBody Body;

        public ListCatalogsRequest() {
        }

        public ListCatalogsRequest(ListCatalogsRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class ListCatalogsResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public DBCatalogInfo[] Catalogs;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Status;

        public ListCatalogsResponseBody() {
        }

        public ListCatalogsResponseBody(DBCatalogInfo[] Catalogs, string Status) {
            this.Catalogs = Catalogs;
            this.Status = Status;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ListCatalogsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="ListCatalogsResponse", Namespace="http://www.bridania.com", Order=0)]
        public ListCatalogsResponseBody Body;

        public ListCatalogsResponse() {
        }

        public ListCatalogsResponse(ListCatalogsResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class ImportTableRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string entityGUID;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string espaceGUID;

        public ImportTableRequestBody() {
        }

        public ImportTableRequestBody(string username, string password, string entityGUID, string espaceGUID) {
            this.username = username;
            this.password = password;
            this.entityGUID = entityGUID;
            this.espaceGUID = espaceGUID;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ImportTableRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="ImportTable", Namespace="http://www.bridania.com", Order=0)]
        public ImportTableRequestBody Body;

        public ImportTableRequest() {
        }

        public ImportTableRequest(ImportTableRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class ImportTableResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public AbstractRecord[] DTRecords;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public Entity_Record[] Entities;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string errorMessage;

        public ImportTableResponseBody() {
        }

        public ImportTableResponseBody(AbstractRecord[] DTRecords, Entity_Record[] Entities, string errorMessage) {
            this.DTRecords = DTRecords;
            this.Entities = Entities;
            this.errorMessage = errorMessage;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ImportTableResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="ImportTableResponse", Namespace="http://www.bridania.com", Order=0)]
        public ImportTableResponseBody Body;

        public ImportTableResponse() {
        }

        public ImportTableResponse(ImportTableResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class ConvertToAdvancedQueryRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string espaceKey;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public byte[] OML;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string QueryCompoundKey;

        public ConvertToAdvancedQueryRequestBody() {
        }

        public ConvertToAdvancedQueryRequestBody(string username, string password, string espaceKey, byte[] OML, string QueryCompoundKey) {
            this.username = username;
            this.password = password;
            this.espaceKey = espaceKey;
            this.OML = OML;
            this.QueryCompoundKey = QueryCompoundKey;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ConvertToAdvancedQueryRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="ConvertToAdvancedQuery", Namespace="http://www.bridania.com", Order=0)]
        public ConvertToAdvancedQueryRequestBody Body;

        public ConvertToAdvancedQueryRequest() {
        }

        public ConvertToAdvancedQueryRequest(ConvertToAdvancedQueryRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class ConvertToAdvancedQueryResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int ConvertToAdvancedQueryResult;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string ErrorText;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string GeneratedSQL;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public KeyValuePair[] ParametersMapping;

        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public int ResultCode;

        public ConvertToAdvancedQueryResponseBody() {
        }

        public ConvertToAdvancedQueryResponseBody(int ConvertToAdvancedQueryResult, string ErrorText, string GeneratedSQL, KeyValuePair[] ParametersMapping, int ResultCode) {
            this.ConvertToAdvancedQueryResult = ConvertToAdvancedQueryResult;
            this.ErrorText = ErrorText;
            this.GeneratedSQL = GeneratedSQL;
            this.ParametersMapping = ParametersMapping;
            this.ResultCode = ResultCode;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ConvertToAdvancedQueryResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="ConvertToAdvancedQueryResponse", Namespace="http://www.bridania.com", Order=0)]
        public ConvertToAdvancedQueryResponseBody Body;

        public ConvertToAdvancedQueryResponse() {
        }

        public ConvertToAdvancedQueryResponse(ConvertToAdvancedQueryResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class GetLicenseInformationRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        public GetLicenseInformationRequestBody() {
        }

        public GetLicenseInformationRequestBody(string username, string password) {
            this.username = username;
            this.password = password;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLicenseInformationRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLicenseInformation", Namespace="http://www.bridania.com", Order=0)]
        public GetLicenseInformationRequestBody Body;

        public GetLicenseInformationRequest() {
        }

        public GetLicenseInformationRequest(GetLicenseInformationRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class GetLicenseInformationResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ActivationLicenseInformation licenseInfo;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public SS_LicensingFeatureInfo softwareUnits;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public SS_LicensingFeatureInfo namedUsers;

        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public System.DateTime serverDate;

        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public bool trialCommunityInstalled;

        public GetLicenseInformationResponseBody() {
        }

        public GetLicenseInformationResponseBody(ActivationLicenseInformation licenseInfo, SS_LicensingFeatureInfo softwareUnits, SS_LicensingFeatureInfo namedUsers, System.DateTime serverDate, bool trialCommunityInstalled) {
            this.licenseInfo = licenseInfo;
            this.softwareUnits = softwareUnits;
            this.namedUsers = namedUsers;
            this.serverDate = serverDate;
            this.trialCommunityInstalled = trialCommunityInstalled;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLicenseInformationResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLicenseInformationResponse", Namespace="http://www.bridania.com", Order=0)]
        public GetLicenseInformationResponseBody Body;

        public GetLicenseInformationResponse() {
        }

        public GetLicenseInformationResponse(GetLicenseInformationResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class HandshakeRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string version;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string lastUpVersion;

        public HandshakeRequestBody() {
        }

        public HandshakeRequestBody(string username, string password, string version, string lastUpVersion) {
            this.username = username;
            this.password = password;
            this.version = version;
            this.lastUpVersion = lastUpVersion;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class HandshakeRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Handshake", Namespace="http://www.bridania.com", Order=0)]
        public HandshakeRequestBody Body;

        public HandshakeRequest() {
        }

        public HandshakeRequest(HandshakeRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class HandshakeResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool HandshakeResult;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string error;

        public HandshakeResponseBody() {
        }

        public HandshakeResponseBody(bool HandshakeResult, string error) {
            this.HandshakeResult = HandshakeResult;
            this.error = error;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class HandshakeResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="HandshakeResponse", Namespace="http://www.bridania.com", Order=0)]
        public HandshakeResponseBody Body;

        public HandshakeResponse() {
        }

        public HandshakeResponse(HandshakeResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProductUrl", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetProductUrlRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string ProductId;

        public GetProductUrlRequest() {
        }

        public GetProductUrlRequest(string ProductId) {
            this.ProductId = ProductId;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProductUrlResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetProductUrlResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string GetProductUrlResult;

        public GetProductUrlResponse() {
        }

        public GetProductUrlResponse(string GetProductUrlResult) {
            this.GetProductUrlResult = GetProductUrlResult;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class GetPublicElementsRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        public GetPublicElementsRequestBody() {
        }

        public GetPublicElementsRequestBody(string username, string password) {
            this.username = username;
            this.password = password;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPublicElementsRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetPublicElements", Namespace="http://www.bridania.com", Order=0)]
        public GetPublicElementsRequestBody Body;

        public GetPublicElementsRequest() {
        }

        public GetPublicElementsRequest(GetPublicElementsRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class GetPublicElementsResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public PublicElement[] PublicElements;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Status;

        public GetPublicElementsResponseBody() {
        }

        public GetPublicElementsResponseBody(PublicElement[] PublicElements, string Status) {
            this.PublicElements = PublicElements;
            this.Status = Status;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPublicElementsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetPublicElementsResponse", Namespace="http://www.bridania.com", Order=0)]
        public GetPublicElementsResponseBody Body;

        public GetPublicElementsResponse() {
        }

        public GetPublicElementsResponse(GetPublicElementsResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CanOpenOml", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class CanOpenOmlRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string EncryptedRequest;

        public CanOpenOmlRequest() {
        }

        public CanOpenOmlRequest(string username, string password, string EncryptedRequest) {
            this.username = username;
            this.password = password;
            this.EncryptedRequest = EncryptedRequest;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CanOpenOmlResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class CanOpenOmlResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string encryptedResponse;

        public CanOpenOmlResponse() {
        }

        public CanOpenOmlResponse(string encryptedResponse) {
            this.encryptedResponse = encryptedResponse;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProperties", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetPropertiesRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;

        public GetPropertiesRequest() {
        }

        public GetPropertiesRequest(string username, string password) {
            this.username = username;
            this.password = password;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPropertiesResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetPropertiesResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public Properties[] GetPropertiesResult;

        public GetPropertiesResponse() {
        }

        public GetPropertiesResponse(Properties[] GetPropertiesResult) {
            this.GetPropertiesResult = GetPropertiesResult;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class Apps_AddModuleToAppRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string AppKey;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string ModuleKind;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string ModuleKey;

        public Apps_AddModuleToAppRequestBody() {
        }

        public Apps_AddModuleToAppRequestBody(string username, string password, string AppKey, string ModuleKind, string ModuleKey) {
            this.username = username;
            this.password = password;
            this.AppKey = AppKey;
            this.ModuleKind = ModuleKind;
            this.ModuleKey = ModuleKey;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Apps_AddModuleToAppRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Apps_AddModuleToApp", Namespace="http://www.bridania.com", Order=0)]
        public Apps_AddModuleToAppRequestBody Body;

        public Apps_AddModuleToAppRequest() {
        }

        public Apps_AddModuleToAppRequest(Apps_AddModuleToAppRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class Apps_AddModuleToAppResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool success;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public HEMessage message;

        public Apps_AddModuleToAppResponseBody() {
        }

        public Apps_AddModuleToAppResponseBody(bool success, HEMessage message) {
            this.success = success;
            this.message = message;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Apps_AddModuleToAppResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Apps_AddModuleToAppResponse", Namespace="http://www.bridania.com", Order=0)]
        public Apps_AddModuleToAppResponseBody Body;

        public Apps_AddModuleToAppResponse() {
        }

        public Apps_AddModuleToAppResponse(Apps_AddModuleToAppResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadExtension", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class DownloadExtensionRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string extensionKey;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=3)]
        public int versionId;

        public DownloadExtensionRequest() {
        }

        public DownloadExtensionRequest(string username, string password, string extensionKey, int versionId) {
            this.username = username;
            this.password = password;
            this.extensionKey = extensionKey;
            this.versionId = versionId;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadExtensionResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class DownloadExtensionResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public byte[] DownloadExtensionResult;

        public DownloadExtensionResponse() {
        }

        public DownloadExtensionResponse(byte[] DownloadExtensionResult) {
            this.DownloadExtensionResult = DownloadExtensionResult;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class Apps_GetAppDetailsForIsolatedRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string appKey;

        public Apps_GetAppDetailsForIsolatedRequestBody() {
        }

        public Apps_GetAppDetailsForIsolatedRequestBody(string username, string password, string appKey) {
            this.username = username;
            this.password = password;
            this.appKey = appKey;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Apps_GetAppDetailsForIsolatedRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Apps_GetAppDetailsForIsolated", Namespace="http://www.bridania.com", Order=0)]
        public Apps_GetAppDetailsForIsolatedRequestBody Body;

        public Apps_GetAppDetailsForIsolatedRequest() {
        }

        public Apps_GetAppDetailsForIsolatedRequest(Apps_GetAppDetailsForIsolatedRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class Apps_GetAppDetailsForIsolatedResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ApplicationInfoForIsolated ApplicationInfo;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public ModuleInfoForIsolated[] Modules;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string[] Dependencies;

        public Apps_GetAppDetailsForIsolatedResponseBody() {
        }

        public Apps_GetAppDetailsForIsolatedResponseBody(ApplicationInfoForIsolated ApplicationInfo, ModuleInfoForIsolated[] Modules, string[] Dependencies) {
            this.ApplicationInfo = ApplicationInfo;
            this.Modules = Modules;
            this.Dependencies = Dependencies;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Apps_GetAppDetailsForIsolatedResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Apps_GetAppDetailsForIsolatedResponse", Namespace="http://www.bridania.com", Order=0)]
        public Apps_GetAppDetailsForIsolatedResponseBody Body;

        public Apps_GetAppDetailsForIsolatedResponse() {
        }

        public Apps_GetAppDetailsForIsolatedResponse(Apps_GetAppDetailsForIsolatedResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEspaceId", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetEspaceIdRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string Username;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string Password;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string EspaceKey;

        public GetEspaceIdRequest() {
        }

        public GetEspaceIdRequest(string Username, string Password, string EspaceKey) {
            this.Username = Username;
            this.Password = Password;
            this.EspaceKey = EspaceKey;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEspaceIdResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetEspaceIdResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public int GetEspaceIdResult;

        public GetEspaceIdResponse() {
        }

        public GetEspaceIdResponse(int GetEspaceIdResult) {
            this.GetEspaceIdResult = GetEspaceIdResult;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class DeleteModuleByKeyRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string ModuleKey;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string ModuleKind;

        public DeleteModuleByKeyRequestBody() {
        }

        public DeleteModuleByKeyRequestBody(string username, string password, string ModuleKey, string ModuleKind) {
            this.username = username;
            this.password = password;
            this.ModuleKey = ModuleKey;
            this.ModuleKind = ModuleKind;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DeleteModuleByKeyRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeleteModuleByKey", Namespace="http://www.bridania.com", Order=0)]
        public DeleteModuleByKeyRequestBody Body;

        public DeleteModuleByKeyRequest() {
        }

        public DeleteModuleByKeyRequest(DeleteModuleByKeyRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class DeleteModuleByKeyResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool success;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public HEMessage message;

        public DeleteModuleByKeyResponseBody() {
        }

        public DeleteModuleByKeyResponseBody(bool success, HEMessage message) {
            this.success = success;
            this.message = message;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DeleteModuleByKeyResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeleteModuleByKeyResponse", Namespace="http://www.bridania.com", Order=0)]
        public DeleteModuleByKeyResponseBody Body;

        public DeleteModuleByKeyResponse() {
        }

        public DeleteModuleByKeyResponse(DeleteModuleByKeyResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class ListReferenceableRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        public ListReferenceableRequestBody() {
        }

        public ListReferenceableRequestBody(string username, string password) {
            this.username = username;
            this.password = password;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ListReferenceableRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="ListReferenceable", Namespace="http://www.bridania.com", Order=0)]
        public ListReferenceableRequestBody Body;

        public ListReferenceableRequest() {
        }

        public ListReferenceableRequest(ListReferenceableRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class ListReferenceableResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ReferenceType[] RefList;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Status;

        public ListReferenceableResponseBody() {
        }

        public ListReferenceableResponseBody(ReferenceType[] RefList, string Status) {
            this.RefList = RefList;
            this.Status = Status;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ListReferenceableResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="ListReferenceableResponse", Namespace="http://www.bridania.com", Order=0)]
        public ListReferenceableResponseBody Body;

        public ListReferenceableResponse() {
        }

        public ListReferenceableResponse(ListReferenceableResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class GetReferenceDetailsRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string Key;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Kind;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string password;

        public GetReferenceDetailsRequestBody() {
        }

        public GetReferenceDetailsRequestBody(string Key, string Kind, string username, string password) {
            this.Key = Key;
            this.Kind = Kind;
            this.username = username;
            this.password = password;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetReferenceDetailsRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetReferenceDetails", Namespace="http://www.bridania.com", Order=0)]
        public GetReferenceDetailsRequestBody Body;

        public GetReferenceDetailsRequest() {
        }

        public GetReferenceDetailsRequest(GetReferenceDetailsRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class GetReferenceDetailsResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ReferenceType Details;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Status;

        public GetReferenceDetailsResponseBody() {
        }

        public GetReferenceDetailsResponseBody(ReferenceType Details, string Status) {
            this.Details = Details;
            this.Status = Status;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetReferenceDetailsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetReferenceDetailsResponse", Namespace="http://www.bridania.com", Order=0)]
        public GetReferenceDetailsResponseBody Body;

        public GetReferenceDetailsResponse() {
        }

        public GetReferenceDetailsResponse(GetReferenceDetailsResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="App_GetConsumedPublicElements", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class App_GetConsumedPublicElementsRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string appKey;

        public App_GetConsumedPublicElementsRequest() {
        }

        public App_GetConsumedPublicElementsRequest(string username, string password, string appKey) {
            this.username = username;
            this.password = password;
            this.appKey = appKey;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="App_GetConsumedPublicElementsResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class App_GetConsumedPublicElementsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public SolutionPack_ApplicationDependency[] api;

        public App_GetConsumedPublicElementsResponse() {
        }

        public App_GetConsumedPublicElementsResponse(SolutionPack_ApplicationDependency[] api) {
            this.api = api;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDeveloperOperations", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetDeveloperOperationsRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public System.DateTime startDate;

        public GetDeveloperOperationsRequest() {
        }

        public GetDeveloperOperationsRequest(string username, string password, System.DateTime startDate) {
            this.username = username;
            this.password = password;
            this.startDate = startDate;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDeveloperOperationsResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetDeveloperOperationsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public DeveloperOperation[] Operations;

        public GetDeveloperOperationsResponse() {
        }

        public GetDeveloperOperationsResponse(DeveloperOperation[] Operations) {
            this.Operations = Operations;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class DownloadRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int versionId;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string eSpaceGUID;

        public DownloadRequestBody() {
        }

        public DownloadRequestBody(string username, string password, int versionId, string eSpaceGUID) {
            this.username = username;
            this.password = password;
            this.versionId = versionId;
            this.eSpaceGUID = eSpaceGUID;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DownloadRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Download", Namespace="http://www.bridania.com", Order=0)]
        public DownloadRequestBody Body;

        public DownloadRequest() {
        }

        public DownloadRequest(DownloadRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class DownloadResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool DownloadResult;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public byte[] archive;

        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public System.DateTime uploadDate;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string uploadUser;

        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public bool isPublishedVersion;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public HEMessage message;

        public DownloadResponseBody() {
        }

        public DownloadResponseBody(bool DownloadResult, byte[] archive, System.DateTime uploadDate, string uploadUser, bool isPublishedVersion, HEMessage message) {
            this.DownloadResult = DownloadResult;
            this.archive = archive;
            this.uploadDate = uploadDate;
            this.uploadUser = uploadUser;
            this.isPublishedVersion = isPublishedVersion;
            this.message = message;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DownloadResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="DownloadResponse", Namespace="http://www.bridania.com", Order=0)]
        public DownloadResponseBody Body;

        public DownloadResponse() {
        }

        public DownloadResponse(DownloadResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class TestActionRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string ESpaceName;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string Action;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public Text[] Parameters;

        public TestActionRequestBody() {
        }

        public TestActionRequestBody(string username, string password, string ESpaceName, string Action, Text[] Parameters) {
            this.username = username;
            this.password = password;
            this.ESpaceName = ESpaceName;
            this.Action = Action;
            this.Parameters = Parameters;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class TestActionRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="TestAction", Namespace="http://www.bridania.com", Order=0)]
        public TestActionRequestBody Body;

        public TestActionRequest() {
        }

        public TestActionRequest(TestActionRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class TestActionResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int TestActionResult;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string ErrorText;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Result;

        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public int ResultCode;

        public TestActionResponseBody() {
        }

        public TestActionResponseBody(int TestActionResult, string ErrorText, string Result, int ResultCode) {
            this.TestActionResult = TestActionResult;
            this.ErrorText = ErrorText;
            this.Result = Result;
            this.ResultCode = ResultCode;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class TestActionResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="TestActionResponse", Namespace="http://www.bridania.com", Order=0)]
        public TestActionResponseBody Body;

        public TestActionResponse() {
        }

        public TestActionResponse(TestActionResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class DownloadByNameRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int versionId;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string eSpaceName;

        public DownloadByNameRequestBody() {
        }

        public DownloadByNameRequestBody(string username, string password, int versionId, string eSpaceName) {
            this.username = username;
            this.password = password;
            this.versionId = versionId;
            this.eSpaceName = eSpaceName;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DownloadByNameRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="DownloadByName", Namespace="http://www.bridania.com", Order=0)]
        public DownloadByNameRequestBody Body;

        public DownloadByNameRequest() {
        }

        public DownloadByNameRequest(DownloadByNameRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class DownloadByNameResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool success;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public byte[] eSpace;

        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public System.DateTime uploadDate;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string uploadUser;

        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public bool isPublishedVersion;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public HEMessage message;

        public DownloadByNameResponseBody() {
        }

        public DownloadByNameResponseBody(bool success, byte[] eSpace, System.DateTime uploadDate, string uploadUser, bool isPublishedVersion, HEMessage message) {
            this.success = success;
            this.eSpace = eSpace;
            this.uploadDate = uploadDate;
            this.uploadUser = uploadUser;
            this.isPublishedVersion = isPublishedVersion;
            this.message = message;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DownloadByNameResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="DownloadByNameResponse", Namespace="http://www.bridania.com", Order=0)]
        public DownloadByNameResponseBody Body;

        public DownloadByNameResponse() {
        }

        public DownloadByNameResponse(DownloadByNameResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetHighlightingDefinitions", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetHighlightingDefinitionsRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public Text[] Hashes;

        public GetHighlightingDefinitionsRequest() {
        }

        public GetHighlightingDefinitionsRequest(string username, string password, Text[] Hashes) {
            this.username = username;
            this.password = password;
            this.Hashes = Hashes;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetHighlightingDefinitionsResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetHighlightingDefinitionsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public HighlightingDefinition[] Definitions;

        public GetHighlightingDefinitionsResponse() {
        }

        public GetHighlightingDefinitionsResponse(HighlightingDefinition[] Definitions) {
            this.Definitions = Definitions;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class DeleteProductLicenseRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string product_Id;

        public DeleteProductLicenseRequestBody() {
        }

        public DeleteProductLicenseRequestBody(string username, string password, string product_Id) {
            this.username = username;
            this.password = password;
            this.product_Id = product_Id;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DeleteProductLicenseRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeleteProductLicense", Namespace="http://www.bridania.com", Order=0)]
        public DeleteProductLicenseRequestBody Body;

        public DeleteProductLicenseRequest() {
        }

        public DeleteProductLicenseRequest(DeleteProductLicenseRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class DeleteProductLicenseResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool DeleteProductLicenseResult;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string responseText;

        public DeleteProductLicenseResponseBody() {
        }

        public DeleteProductLicenseResponseBody(bool DeleteProductLicenseResult, string responseText) {
            this.DeleteProductLicenseResult = DeleteProductLicenseResult;
            this.responseText = responseText;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DeleteProductLicenseResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeleteProductLicenseResponse", Namespace="http://www.bridania.com", Order=0)]
        public DeleteProductLicenseResponseBody Body;

        public DeleteProductLicenseResponse() {
        }

        public DeleteProductLicenseResponse(DeleteProductLicenseResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Start1CP", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class Start1CPRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public ModuleVersion module;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=3)]
        public PublishOptions options;

        public Start1CPRequest() {
        }

        public Start1CPRequest(string username, string password, ModuleVersion module, PublishOptions options) {
            this.username = username;
            this.password = password;
            this.module = module;
            this.options = options;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Start1CPResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class Start1CPResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public PublishResult Start1CPResult;

        public Start1CPResponse() {
        }

        public Start1CPResponse(PublishResult Start1CPResult) {
            this.Start1CPResult = Start1CPResult;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListAreas", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class ListAreasRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;

        public ListAreasRequest() {
        }

        public ListAreasRequest(string username, string password) {
            this.username = username;
            this.password = password;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListAreasResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class ListAreasResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public PTA_Area[] ListAreasResult;

        public ListAreasResponse() {
        }

        public ListAreasResponse(PTA_Area[] ListAreasResult) {
            this.ListAreasResult = ListAreasResult;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Apps_MoveModuleBetweenAppsRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Apps_MoveModuleBetweenApps", Namespace="http://www.bridania.com", Order=0)]
        public Apps_MoveModuleBetweenAppsRequestBody Body;

        public Apps_MoveModuleBetweenAppsRequest() {
        }

        public Apps_MoveModuleBetweenAppsRequest(Apps_MoveModuleBetweenAppsRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Apps_MoveModuleBetweenAppsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Apps_MoveModuleBetweenAppsResponse", Namespace="http://www.bridania.com", Order=0)]
        public Apps_MoveModuleBetweenAppsResponseBody Body;

        public Apps_MoveModuleBetweenAppsResponse() {
        }

        public Apps_MoveModuleBetweenAppsResponse(Apps_MoveModuleBetweenAppsResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetHashset_FragmentsRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetHashset_Fragments", Namespace="http://www.bridania.com", Order=0)]
        public GetHashset_FragmentsRequestBody Body;

        public GetHashset_FragmentsRequest() {
        }

        public GetHashset_FragmentsRequest(GetHashset_FragmentsRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetHashset_FragmentsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetHashset_FragmentsResponse", Namespace="http://www.bridania.com", Order=0)]
        public GetHashset_FragmentsResponseBody Body;

        public GetHashset_FragmentsResponse() {
        }

        public GetHashset_FragmentsResponse(GetHashset_FragmentsResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Apps_GetAppDetailsRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Apps_GetAppDetails", Namespace="http://www.bridania.com", Order=0)]
        public Apps_GetAppDetailsRequestBody Body;

        public Apps_GetAppDetailsRequest() {
        }

        public Apps_GetAppDetailsRequest(Apps_GetAppDetailsRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Apps_GetAppDetailsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Apps_GetAppDetailsResponse", Namespace="http://www.bridania.com", Order=0)]
        public Apps_GetAppDetailsResponseBody Body;

        public Apps_GetAppDetailsResponse() {
        }

        public Apps_GetAppDetailsResponse(Apps_GetAppDetailsResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DeleteByNameRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeleteByName", Namespace="http://www.bridania.com", Order=0)]
        public DeleteByNameRequestBody Body;

        public DeleteByNameRequest() {
        }

        public DeleteByNameRequest(DeleteByNameRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DeleteByNameResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeleteByNameResponse", Namespace="http://www.bridania.com", Order=0)]
        public DeleteByNameResponseBody Body;

        public DeleteByNameResponse() {
        }

        public DeleteByNameResponse(DeleteByNameResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class PublishSolutionRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="PublishSolution", Namespace="http://www.bridania.com", Order=0)]
        public PublishSolutionRequestBody Body;

        public PublishSolutionRequest() {
        }

        public PublishSolutionRequest(PublishSolutionRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class PublishSolutionResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="PublishSolutionResponse", Namespace="http://www.bridania.com", Order=0)]
        public PublishSolutionResponseBody Body;

        public PublishSolutionResponse() {
        }

        public PublishSolutionResponse(PublishSolutionResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetHighlightingHashesForEntitiesRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetHighlightingHashesForEntities", Namespace="http://www.bridania.com", Order=0)]
        public GetHighlightingHashesForEntitiesRequestBody Body;

        public GetHighlightingHashesForEntitiesRequest() {
        }

        public GetHighlightingHashesForEntitiesRequest(GetHighlightingHashesForEntitiesRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetHighlightingHashesForEntitiesResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetHighlightingHashesForEntitiesResponse", Namespace="http://www.bridania.com", Order=0)]
        public GetHighlightingHashesForEntitiesResponseBody Body;

        public GetHighlightingHashesForEntitiesResponse() {
        }

        public GetHighlightingHashesForEntitiesResponse(GetHighlightingHashesForEntitiesResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class GetInstallationKindRequestBody {

        public GetInstallationKindRequestBody() {
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetInstallationKindRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetInstallationKind", Namespace="http://www.bridania.com", Order=0)]
        public GetInstallationKindRequestBody Body;

        public GetInstallationKindRequest() {
        }

        public GetInstallationKindRequest(GetInstallationKindRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetInstallationKindResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetInstallationKindResponse", Namespace="http://www.bridania.com", Order=0)]
        public GetInstallationKindResponseBody Body;

        public GetInstallationKindResponse() {
        }

        public GetInstallationKindResponse(GetInstallationKindResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CheckPublishedVersionForIsolatedRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="CheckPublishedVersionForIsolated", Namespace="http://www.bridania.com", Order=0)]
        public CheckPublishedVersionForIsolatedRequestBody Body;

        public CheckPublishedVersionForIsolatedRequest() {
        }

        public CheckPublishedVersionForIsolatedRequest(CheckPublishedVersionForIsolatedRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CheckPublishedVersionForIsolatedResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="CheckPublishedVersionForIsolatedResponse", Namespace="http://www.bridania.com", Order=0)]
        public CheckPublishedVersionForIsolatedResponseBody Body;

        public CheckPublishedVersionForIsolatedResponse() {
        }

        public CheckPublishedVersionForIsolatedResponse(CheckPublishedVersionForIsolatedResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CheckPublishedVersionRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="CheckPublishedVersion", Namespace="http://www.bridania.com", Order=0)]
        public CheckPublishedVersionRequestBody Body;

        public CheckPublishedVersionRequest() {
        }

        public CheckPublishedVersionRequest(CheckPublishedVersionRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CheckPublishedVersionResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="CheckPublishedVersionResponse", Namespace="http://www.bridania.com", Order=0)]
        public CheckPublishedVersionResponseBody Body;

        public CheckPublishedVersionResponse() {
        }

        public CheckPublishedVersionResponse(CheckPublishedVersionResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Apps_DeleteAppRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Apps_DeleteApp", Namespace="http://www.bridania.com", Order=0)]
        public Apps_DeleteAppRequestBody Body;

        public Apps_DeleteAppRequest() {
        }

        public Apps_DeleteAppRequest(Apps_DeleteAppRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Apps_DeleteAppResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Apps_DeleteAppResponse", Namespace="http://www.bridania.com", Order=0)]
        public Apps_DeleteAppResponseBody Body;

        public Apps_DeleteAppResponse() {
        }

        public Apps_DeleteAppResponse(Apps_DeleteAppResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadNeededRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadNeeded", Namespace="http://www.bridania.com", Order=0)]
        public UploadNeededRequestBody Body;

        public UploadNeededRequest() {
        }

        public UploadNeededRequest(UploadNeededRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadNeededResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadNeededResponse", Namespace="http://www.bridania.com", Order=0)]
        public UploadNeededResponseBody Body;

        public UploadNeededResponse() {
        }

        public UploadNeededResponse(UploadNeededResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntryPointsPTA", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetEntryPointsPTARequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string espaceGUID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=3)]
        public bool inPTA;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=4)]
        public string targetPTA;

        public GetEntryPointsPTARequest() {
        }

        public GetEntryPointsPTARequest(string username, string password, string espaceGUID, bool inPTA, string targetPTA) {
            this.username = username;
            this.password = password;
            this.espaceGUID = espaceGUID;
            this.inPTA = inPTA;
            this.targetPTA = targetPTA;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntryPointsPTAResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetEntryPointsPTAResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public Area_Entry_Point[] GetEntryPointsPTAResult;

        public GetEntryPointsPTAResponse() {
        }

        public GetEntryPointsPTAResponse(Area_Entry_Point[] GetEntryPointsPTAResult) {
            this.GetEntryPointsPTAResult = GetEntryPointsPTAResult;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAssemblyInfoPTA", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetAssemblyInfoPTARequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string espaceGUID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=3)]
        public string consumerName;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=4)]
        public bool inPTA;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=5)]
        public string targetPTA;

        public GetAssemblyInfoPTARequest() {
        }

        public GetAssemblyInfoPTARequest(string username, string password, string espaceGUID, string consumerName, bool inPTA, string targetPTA) {
            this.username = username;
            this.password = password;
            this.espaceGUID = espaceGUID;
            this.consumerName = consumerName;
            this.inPTA = inPTA;
            this.targetPTA = targetPTA;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAssemblyInfoPTAResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetAssemblyInfoPTAResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public Assembly GetAssemblyInfoPTAResult;

        public GetAssemblyInfoPTAResponse() {
        }

        public GetAssemblyInfoPTAResponse(Assembly GetAssemblyInfoPTAResult) {
            this.GetAssemblyInfoPTAResult = GetAssemblyInfoPTAResult;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class GetHashset_FragmentsPTARequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string espaceGUID;

        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public int lastVersionId;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string targetPTA;

        public GetHashset_FragmentsPTARequestBody() {
        }

        public GetHashset_FragmentsPTARequestBody(string username, string password, string espaceGUID, int lastVersionId, string targetPTA) {
            this.username = username;
            this.password = password;
            this.espaceGUID = espaceGUID;
            this.lastVersionId = lastVersionId;
            this.targetPTA = targetPTA;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetHashset_FragmentsPTARequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetHashset_FragmentsPTA", Namespace="http://www.bridania.com", Order=0)]
        public GetHashset_FragmentsPTARequestBody Body;

        public GetHashset_FragmentsPTARequest() {
        }

        public GetHashset_FragmentsPTARequest(GetHashset_FragmentsPTARequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class GetHashset_FragmentsPTAResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string statusCode;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string versionId;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string hashset;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string fragments;

        public GetHashset_FragmentsPTAResponseBody() {
        }

        public GetHashset_FragmentsPTAResponseBody(string statusCode, string versionId, string hashset, string fragments) {
            this.statusCode = statusCode;
            this.versionId = versionId;
            this.hashset = hashset;
            this.fragments = fragments;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetHashset_FragmentsPTAResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetHashset_FragmentsPTAResponse", Namespace="http://www.bridania.com", Order=0)]
        public GetHashset_FragmentsPTAResponseBody Body;

        public GetHashset_FragmentsPTAResponse() {
        }

        public GetHashset_FragmentsPTAResponse(GetHashset_FragmentsPTAResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListVersionsInPTA", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class ListVersionsInPTARequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string eSpaceGUID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=3)]
        public string targetPTA;

        public ListVersionsInPTARequest() {
        }

        public ListVersionsInPTARequest(string username, string password, string eSpaceGUID, string targetPTA) {
            this.username = username;
            this.password = password;
            this.eSpaceGUID = eSpaceGUID;
            this.targetPTA = targetPTA;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListVersionsInPTAResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class ListVersionsInPTAResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public ModuleInfo[] eSpaceVersions;

        public ListVersionsInPTAResponse() {
        }

        public ListVersionsInPTAResponse(ModuleInfo[] eSpaceVersions) {
            this.eSpaceVersions = eSpaceVersions;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExistsInPTA", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class ExistsInPTARequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string eSpaceGUID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=3)]
        public string targetPTA;

        public ExistsInPTARequest() {
        }

        public ExistsInPTARequest(string username, string password, string eSpaceGUID, string targetPTA) {
            this.username = username;
            this.password = password;
            this.eSpaceGUID = eSpaceGUID;
            this.targetPTA = targetPTA;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExistsInPTAResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class ExistsInPTAResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public bool ExistsInPTAResult;

        public ExistsInPTAResponse() {
        }

        public ExistsInPTAResponse(bool ExistsInPTAResult) {
            this.ExistsInPTAResult = ExistsInPTAResult;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class DownloadPTARequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int versionId;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string eSpaceGUID;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string targetPTA;

        public DownloadPTARequestBody() {
        }

        public DownloadPTARequestBody(string username, string password, int versionId, string eSpaceGUID, string targetPTA) {
            this.username = username;
            this.password = password;
            this.versionId = versionId;
            this.eSpaceGUID = eSpaceGUID;
            this.targetPTA = targetPTA;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DownloadPTARequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="DownloadPTA", Namespace="http://www.bridania.com", Order=0)]
        public DownloadPTARequestBody Body;

        public DownloadPTARequest() {
        }

        public DownloadPTARequest(DownloadPTARequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class DownloadPTAResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] DownloadPTAResult;

        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public bool success;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public HEMessage[] messages;

        public DownloadPTAResponseBody() {
        }

        public DownloadPTAResponseBody(byte[] DownloadPTAResult, bool success, HEMessage[] messages) {
            this.DownloadPTAResult = DownloadPTAResult;
            this.success = success;
            this.messages = messages;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DownloadPTAResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="DownloadPTAResponse", Namespace="http://www.bridania.com", Order=0)]
        public DownloadPTAResponseBody Body;

        public DownloadPTAResponse() {
        }

        public DownloadPTAResponse(DownloadPTAResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class PublishPTA_TEMPRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string espacename;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public byte[] partialoml;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string uid;

        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public bool SkipDeploy;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string targetPTA;

        public PublishPTA_TEMPRequestBody() {
        }

        public PublishPTA_TEMPRequestBody(string username, string password, string espacename, byte[] partialoml, string uid, bool SkipDeploy, string targetPTA) {
            this.username = username;
            this.password = password;
            this.espacename = espacename;
            this.partialoml = partialoml;
            this.uid = uid;
            this.SkipDeploy = SkipDeploy;
            this.targetPTA = targetPTA;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class PublishPTA_TEMPRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="PublishPTA_TEMP", Namespace="http://www.bridania.com", Order=0)]
        public PublishPTA_TEMPRequestBody Body;

        public PublishPTA_TEMPRequest() {
        }

        public PublishPTA_TEMPRequest(PublishPTA_TEMPRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class PublishPTA_TEMPResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int errorCode;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string errorMessage;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public HEMessage[] messages;

        public PublishPTA_TEMPResponseBody() {
        }

        public PublishPTA_TEMPResponseBody(int errorCode, string errorMessage, HEMessage[] messages) {
            this.errorCode = errorCode;
            this.errorMessage = errorMessage;
            this.messages = messages;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class PublishPTA_TEMPResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="PublishPTA_TEMPResponse", Namespace="http://www.bridania.com", Order=0)]
        public PublishPTA_TEMPResponseBody Body;

        public PublishPTA_TEMPResponse() {
        }

        public PublishPTA_TEMPResponse(PublishPTA_TEMPResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListEspacesInPTA", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class ListEspacesInPTARequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string targetPTA;

        public ListEspacesInPTARequest() {
        }

        public ListEspacesInPTARequest(string username, string password, string targetPTA) {
            this.username = username;
            this.password = password;
            this.targetPTA = targetPTA;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListEspacesInPTAResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class ListEspacesInPTAResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public ModuleInfo[] ListEspacesInPTAResult;

        public ListEspacesInPTAResponse() {
        }

        public ListEspacesInPTAResponse(ModuleInfo[] ListEspacesInPTAResult) {
            this.ListEspacesInPTAResult = ListEspacesInPTAResult;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Apps_ListTemplates", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class Apps_ListTemplatesRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;

        public Apps_ListTemplatesRequest() {
        }

        public Apps_ListTemplatesRequest(string username, string password) {
            this.username = username;
            this.password = password;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Apps_ListTemplatesResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class Apps_ListTemplatesResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public ApplicationTemplateInfo[] Apps_ListTemplatesResult;

        public Apps_ListTemplatesResponse() {
        }

        public Apps_ListTemplatesResponse(ApplicationTemplateInfo[] Apps_ListTemplatesResult) {
            this.Apps_ListTemplatesResult = Apps_ListTemplatesResult;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class Apps_CreateAppFromTemplateRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string TemplateKey;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public byte[] FreshESpaceFile;

        public Apps_CreateAppFromTemplateRequestBody() {
        }

        public Apps_CreateAppFromTemplateRequestBody(string username, string password, string TemplateKey, byte[] FreshESpaceFile) {
            this.username = username;
            this.password = password;
            this.TemplateKey = TemplateKey;
            this.FreshESpaceFile = FreshESpaceFile;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Apps_CreateAppFromTemplateRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Apps_CreateAppFromTemplate", Namespace="http://www.bridania.com", Order=0)]
        public Apps_CreateAppFromTemplateRequestBody Body;

        public Apps_CreateAppFromTemplateRequest() {
        }

        public Apps_CreateAppFromTemplateRequest(Apps_CreateAppFromTemplateRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class Apps_CreateAppFromTemplateResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool success;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string ApplicationKey;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string ApplicationName;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public HEMessage message;

        public Apps_CreateAppFromTemplateResponseBody() {
        }

        public Apps_CreateAppFromTemplateResponseBody(bool success, string ApplicationKey, string ApplicationName, HEMessage message) {
            this.success = success;
            this.ApplicationKey = ApplicationKey;
            this.ApplicationName = ApplicationName;
            this.message = message;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Apps_CreateAppFromTemplateResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Apps_CreateAppFromTemplateResponse", Namespace="http://www.bridania.com", Order=0)]
        public Apps_CreateAppFromTemplateResponseBody Body;

        public Apps_CreateAppFromTemplateResponse() {
        }

        public Apps_CreateAppFromTemplateResponse(Apps_CreateAppFromTemplateResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class Apps_GetTemplateESpaceRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string TemplateKey;

        public Apps_GetTemplateESpaceRequestBody() {
        }

        public Apps_GetTemplateESpaceRequestBody(string username, string password, string TemplateKey) {
            this.username = username;
            this.password = password;
            this.TemplateKey = TemplateKey;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Apps_GetTemplateESpaceRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Apps_GetTemplateESpace", Namespace="http://www.bridania.com", Order=0)]
        public Apps_GetTemplateESpaceRequestBody Body;

        public Apps_GetTemplateESpaceRequest() {
        }

        public Apps_GetTemplateESpaceRequest(Apps_GetTemplateESpaceRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class Apps_GetTemplateESpaceResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] TemplateESpaceFile;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string FreshESpaceName;

        public Apps_GetTemplateESpaceResponseBody() {
        }

        public Apps_GetTemplateESpaceResponseBody(byte[] TemplateESpaceFile, string FreshESpaceName) {
            this.TemplateESpaceFile = TemplateESpaceFile;
            this.FreshESpaceName = FreshESpaceName;
        }
}

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Apps_GetTemplateESpaceResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="Apps_GetTemplateESpaceResponse", Namespace="http://www.bridania.com", Order=0)]
        public Apps_GetTemplateESpaceResponseBody Body;

        public Apps_GetTemplateESpaceResponse() {
        }

        public Apps_GetTemplateESpaceResponse(Apps_GetTemplateESpaceResponseBody Body) {
            this.Body = Body;
        }
    }
}
