namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
        #pragma warning disable
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class GetHighlightingHashesForEntitiesRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public Text[] ModuleKeysForEntities;
        
        public GetHighlightingHashesForEntitiesRequestBody() {
        }
        
        public GetHighlightingHashesForEntitiesRequestBody(string username, string password, Text[] ModuleKeysForEntities) {
            this.username = username;
            this.password = password;
            this.ModuleKeysForEntities = ModuleKeysForEntities;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class GetHighlightingHashesForEntitiesResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public DALEntityHighlightingHash[] HighlightingHashesForEntities;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string HighlightingHashForCurrentDatabase;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string HighlightingHashForANSIDB;
        
        public GetHighlightingHashesForEntitiesResponseBody() {
        }
        
        public GetHighlightingHashesForEntitiesResponseBody(DALEntityHighlightingHash[] HighlightingHashesForEntities, string HighlightingHashForCurrentDatabase, string HighlightingHashForANSIDB) {
            this.HighlightingHashesForEntities = HighlightingHashesForEntities;
            this.HighlightingHashForCurrentDatabase = HighlightingHashForCurrentDatabase;
            this.HighlightingHashForANSIDB = HighlightingHashForANSIDB;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class GetInstallationKindResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string InstallationKind;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string DatabaseKind;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string ApplicationServerType;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool HasProfilerMetrics;
        
        public GetInstallationKindResponseBody() {
        }
        
        public GetInstallationKindResponseBody(string InstallationKind, string DatabaseKind, string ApplicationServerType, bool HasProfilerMetrics) {
            this.InstallationKind = InstallationKind;
            this.DatabaseKind = DatabaseKind;
            this.ApplicationServerType = ApplicationServerType;
            this.HasProfilerMetrics = HasProfilerMetrics;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ChangeCommitMessage", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class ChangeCommitMessageRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public int eSpaceVersionId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=3)]
        public string newCommitMessage;
        
        public ChangeCommitMessageRequest() {
        }
        
        public ChangeCommitMessageRequest(string username, string password, int eSpaceVersionId, string newCommitMessage) {
            this.username = username;
            this.password = password;
            this.eSpaceVersionId = eSpaceVersionId;
            this.newCommitMessage = newCommitMessage;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ChangeCommitMessageResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class ChangeCommitMessageResponse {
        
        public ChangeCommitMessageResponse() {
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class CheckPublishedVersionForIsolatedRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public bool catalogIdNeeded;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool conflictCheckNeeded;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string espaceKey;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string pendingApplicationKey;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public int lastSolvedConflictVersion;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public byte[] versionHistory;
        
        public CheckPublishedVersionForIsolatedRequestBody() {
        }
        
        public CheckPublishedVersionForIsolatedRequestBody(string username, string password, bool catalogIdNeeded, bool conflictCheckNeeded, string espaceKey, string pendingApplicationKey, int lastSolvedConflictVersion, byte[] versionHistory) {
            this.username = username;
            this.password = password;
            this.catalogIdNeeded = catalogIdNeeded;
            this.conflictCheckNeeded = conflictCheckNeeded;
            this.espaceKey = espaceKey;
            this.pendingApplicationKey = pendingApplicationKey;
            this.lastSolvedConflictVersion = lastSolvedConflictVersion;
            this.versionHistory = versionHistory;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class CheckPublishedVersionForIsolatedResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int CatalogId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public VersionComparison versionComparison;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string fragments;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string PublishId;
        
        public CheckPublishedVersionForIsolatedResponseBody() {
        }
        
        public CheckPublishedVersionForIsolatedResponseBody(int CatalogId, VersionComparison versionComparison, string fragments, string PublishId) {
            this.CatalogId = CatalogId;
            this.versionComparison = versionComparison;
            this.fragments = fragments;
            this.PublishId = PublishId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class CheckPublishedVersionRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public bool catalogIdNeeded;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool conflictCheckNeeded;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string espaceKey;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public int lastSolvedConflictVersion;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public byte[] versionHistory;
        
        public CheckPublishedVersionRequestBody() {
        }
        
        public CheckPublishedVersionRequestBody(string username, string password, bool catalogIdNeeded, bool conflictCheckNeeded, string espaceKey, int lastSolvedConflictVersion, byte[] versionHistory) {
            this.username = username;
            this.password = password;
            this.catalogIdNeeded = catalogIdNeeded;
            this.conflictCheckNeeded = conflictCheckNeeded;
            this.espaceKey = espaceKey;
            this.lastSolvedConflictVersion = lastSolvedConflictVersion;
            this.versionHistory = versionHistory;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class CheckPublishedVersionResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int CatalogId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public VersionComparison versionComparison;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string fragments;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string PublishId;
        
        public CheckPublishedVersionResponseBody() {
        }
        
        public CheckPublishedVersionResponseBody(int CatalogId, VersionComparison versionComparison, string fragments, string PublishId) {
            this.CatalogId = CatalogId;
            this.versionComparison = versionComparison;
            this.fragments = fragments;
            this.PublishId = PublishId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RegisterOperation", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class RegisterOperationRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string espacename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public int OperationType;
        
        public RegisterOperationRequest() {
        }
        
        public RegisterOperationRequest(string username, string espacename, int OperationType) {
            this.username = username;
            this.espacename = espacename;
            this.OperationType = OperationType;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RegisterOperationResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class RegisterOperationResponse {
        
        public RegisterOperationResponse() {
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class Apps_DeleteAppRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string appKey;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool simulate;

        public Apps_DeleteAppRequestBody() {
        }

        public Apps_DeleteAppRequestBody(string username, string password, string appKey, bool simulate) {
            this.username = username;
            this.password = password;
            this.appKey = appKey;
            this.simulate = simulate;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class Apps_DeleteAppResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public HEMessage[] messages;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public bool success;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public Text[] affectedApps;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public Text[] deletedComponents;
        
        public Apps_DeleteAppResponseBody() {
        }
        
        public Apps_DeleteAppResponseBody(HEMessage[] messages, bool success, Text[] affectedApps, Text[] deletedComponents) {
            this.messages = messages;
            this.success = success;
            this.affectedApps = affectedApps;
            this.deletedComponents = deletedComponents;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class UploadNeededRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string eSpaceGUID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string eSpaceHash;
        
        public UploadNeededRequestBody() {
        }
        
        public UploadNeededRequestBody(string username, string password, string eSpaceGUID, string eSpaceHash) {
            this.username = username;
            this.password = password;
            this.eSpaceGUID = eSpaceGUID;
            this.eSpaceHash = eSpaceHash;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class UploadNeededResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool Needs;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int eSpaceId;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int equalVersionId;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool basedOnPrevious;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public int runningVersionId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public HEMessage[] messages;
        
        public UploadNeededResponseBody() {
        }
        
        public UploadNeededResponseBody(bool Needs, int eSpaceId, int equalVersionId, bool basedOnPrevious, int runningVersionId, HEMessage[] messages) {
            this.Needs = Needs;
            this.eSpaceId = eSpaceId;
            this.equalVersionId = equalVersionId;
            this.basedOnPrevious = basedOnPrevious;
            this.runningVersionId = runningVersionId;
            this.messages = messages;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAssemblyInfo", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetAssemblyInfoRequest {
        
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
        
        public GetAssemblyInfoRequest() {
        }
        
        public GetAssemblyInfoRequest(string username, string password, string espaceGUID, string consumerName, bool inPTA) {
            this.username = username;
            this.password = password;
            this.espaceGUID = espaceGUID;
            this.consumerName = consumerName;
            this.inPTA = inPTA;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAssemblyInfoResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetAssemblyInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public Assembly info;
        
        public GetAssemblyInfoResponse() {
        }
        
        public GetAssemblyInfoResponse(Assembly info) {
            this.info = info;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEspaceEntitiesDBProviderKeys", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetEspaceEntitiesDBProviderKeysRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string EspaceKey;
        
        public GetEspaceEntitiesDBProviderKeysRequest() {
        }
        
        public GetEspaceEntitiesDBProviderKeysRequest(string username, string password, string EspaceKey) {
            this.username = username;
            this.password = password;
            this.EspaceKey = EspaceKey;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEspaceEntitiesDBProviderKeysResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetEspaceEntitiesDBProviderKeysResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public EntityDBProviderKey[] EntityDBProviderKeyList;
        
        public GetEspaceEntitiesDBProviderKeysResponse() {
        }
        
        public GetEspaceEntitiesDBProviderKeysResponse(EntityDBProviderKey[] EntityDBProviderKeyList) {
            this.EntityDBProviderKeyList = EntityDBProviderKeyList;
        }
    }
}
#pragma warning restore
