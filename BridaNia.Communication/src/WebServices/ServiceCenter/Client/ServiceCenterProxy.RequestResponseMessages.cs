namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckAgainstServerVersion", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class CheckAgainstServerVersionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public bool catalogIdNeeded;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=3)]
        public bool conflictCheckNeeded;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=4)]
        public string espaceKey;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=5)]
        public int lastSolvedConflictVersion;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=6)]
        public byte[] versionHistory;
        
        public CheckAgainstServerVersionRequest() {
        }
        
        public CheckAgainstServerVersionRequest(string username, string password, bool catalogIdNeeded, bool conflictCheckNeeded, string espaceKey, int lastSolvedConflictVersion, byte[] versionHistory) {
            this.username = username;
            this.password = password;
            this.catalogIdNeeded = catalogIdNeeded;
            this.conflictCheckNeeded = conflictCheckNeeded;
            this.espaceKey = espaceKey;
            this.lastSolvedConflictVersion = lastSolvedConflictVersion;
            this.versionHistory = versionHistory;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckAgainstServerVersionResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class CheckAgainstServerVersionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public int CatalogId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public int serverVersionComparedTo;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public int conflictResult;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=3)]
        public string uploadUser;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=4)]
        public System.DateTime uploadDate;
        
        public CheckAgainstServerVersionResponse() {
        }
        
        public CheckAgainstServerVersionResponse(int CatalogId, int serverVersionComparedTo, int conflictResult, string uploadUser, System.DateTime uploadDate) {
            this.CatalogId = CatalogId;
            this.serverVersionComparedTo = serverVersionComparedTo;
            this.conflictResult = conflictResult;
            this.uploadUser = uploadUser;
            this.uploadDate = uploadDate;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CompileWithSettingsAndPreviousVersion", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class CompileWithSettingsAndPreviousVersionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public int versionid;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=3)]
        public string reuseTablesOnMove;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=4)]
        public KeyValuePair[] settingsOverride;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=5)]
        public int PreviousVersionId;
        
        public CompileWithSettingsAndPreviousVersionRequest() {
        }
        
        public CompileWithSettingsAndPreviousVersionRequest(string username, string password, int versionid, string reuseTablesOnMove, KeyValuePair[] settingsOverride, int PreviousVersionId) {
            this.username = username;
            this.password = password;
            this.versionid = versionid;
            this.reuseTablesOnMove = reuseTablesOnMove;
            this.settingsOverride = settingsOverride;
            this.PreviousVersionId = PreviousVersionId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CompileWithSettingsAndPreviousVersionResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class CompileWithSettingsAndPreviousVersionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public HEMessage[] messages;
        
        public CompileWithSettingsAndPreviousVersionResponse() {
        }
        
        public CompileWithSettingsAndPreviousVersionResponse(HEMessage[] messages) {
            this.messages = messages;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckCompilation", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class CheckCompilationRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public int versionid;
        
        public CheckCompilationRequest() {
        }
        
        public CheckCompilationRequest(string username, string password, int versionid) {
            this.username = username;
            this.password = password;
            this.versionid = versionid;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckPublish", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class CheckPublishRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public int versionid;
        
        public CheckPublishRequest() {
        }
        
        public CheckPublishRequest(string username, string password, int versionid) {
            this.username = username;
            this.password = password;
            this.versionid = versionid;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CompileResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class CompileResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public HEMessage[] messages;
        
        public CompileResponse() {
        }
        
        public CompileResponse(HEMessage[] messages) {
            this.messages = messages;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Compile", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class CompileRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public int versionid;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=3)]
        public string reuseTablesOnMove;
        
        public CompileRequest() {
        }
        
        public CompileRequest(string username, string password, int versionid, string reuseTablesOnMove) {
            this.username = username;
            this.password = password;
            this.versionid = versionid;
            this.reuseTablesOnMove = reuseTablesOnMove;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Publish", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class PublishRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public int versionid;
        
        public PublishRequest() {
        }
        
        public PublishRequest(string username, string password, int versionid) {
            this.username = username;
            this.password = password;
            this.versionid = versionid;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PublishResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class PublishResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public HEMessage[] messages;
        
        public PublishResponse() {
        }
        
        public PublishResponse(HEMessage[] messages) {
            this.messages = messages;
        }
    }
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckPhoneConfig", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class CheckPhoneConfigRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string espaceGUID;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=3)]
        public string tenantname;
        
        public CheckPhoneConfigRequest() {
        }
        
        public CheckPhoneConfigRequest(string username, string password, string espaceGUID, string tenantname) {
            this.username = username;
            this.password = password;
            this.espaceGUID = espaceGUID;
            this.tenantname = tenantname;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AssociateDependencies", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class AssociateDependenciesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public int versionid;
        
        public AssociateDependenciesRequest() {
        }
        
        public AssociateDependenciesRequest(string username, string password, int versionid) {
            this.username = username;
            this.password = password;
            this.versionid = versionid;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UsesExternalAuthentication", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class UsesExternalAuthenticationRequest {
        
        public UsesExternalAuthenticationRequest() {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Apps_RemoveModuleFromApp", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class Apps_RemoveModuleFromAppRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string AppKey;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=3)]
        public string ModuleKind;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=4)]
        public string ModuleKey;
        
        public Apps_RemoveModuleFromAppRequest() {
        }
        
        public Apps_RemoveModuleFromAppRequest(string username, string password, string AppKey, string ModuleKind, string ModuleKey) {
            this.username = username;
            this.password = password;
            this.AppKey = AppKey;
            this.ModuleKind = ModuleKind;
            this.ModuleKey = ModuleKey;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Apps_RemoveModuleFromAppResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class Apps_RemoveModuleFromAppResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public HEMessage message;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public bool Success;
        
        public Apps_RemoveModuleFromAppResponse() {
        }
        
        public Apps_RemoveModuleFromAppResponse(HEMessage message, bool Success) {
            this.message = message;
            this.Success = Success;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntityUsageData", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class GetEntityUsageDataRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string espaceKey;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string entityGuid;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public Text[] entitiesGuids;
        
        public GetEntityUsageDataRequest() {
        }
        
        public GetEntityUsageDataRequest(string espaceKey, string entityGuid, Text[] entitiesGuids) {
            this.espaceKey = espaceKey;
            this.entityGuid = entityGuid;
            this.entitiesGuids = entitiesGuids;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProfilerMetrics", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class GetProfilerMetricsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string EspaceKey;
        
        public GetProfilerMetricsRequest() {
        }
        
        public GetProfilerMetricsRequest(string username, string password, string EspaceKey) {
            this.username = username;
            this.password = password;
            this.EspaceKey = EspaceKey;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProfilerMetricsResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class GetProfilerMetricsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public Binary[] EspaceProfileData;
        
        public GetProfilerMetricsResponse() {
        }
        
        public GetProfilerMetricsResponse(Binary[] EspaceProfileData) {
            this.EspaceProfileData = EspaceProfileData;
        }
    }
}
