namespace BridaNia.Communication.WebServices.ServiceCenter.Client {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PublishOptions", Namespace="http://www.bridania.com")]
    public partial class PublishOptions {
        
        private string applicationKeyField;
        
        private int catalogIdField;
        
        private bool replaceExistingField;
        
        private string commitMessageField;
        
        private bool checkServerVersionField;
        
        private int lastCheckedServerVersionField;
        
        private bool abortOnNewBrokenReferencesField;
        
        private BridaNia.Communication.WebServices.ServiceCenter.Client.Text[] lastCheckedBrokenReferencesField;
        
        private BridaNia.Communication.WebServices.ServiceCenter.Client.KeyValuePair[] compilerSettingsOverrideField;
        
        private string publishIdField;
        
        private bool reuseTablesField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string ApplicationKey {
            get {
                return this.applicationKeyField;
            }
            set {
                this.applicationKeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int CatalogId {
            get {
                return this.catalogIdField;
            }
            set {
                this.catalogIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool ReplaceExisting {
            get {
                return this.replaceExistingField;
            }
            set {
                this.replaceExistingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string CommitMessage {
            get {
                return this.commitMessageField;
            }
            set {
                this.commitMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=4)]
        public bool CheckServerVersion {
            get {
                return this.checkServerVersionField;
            }
            set {
                this.checkServerVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=5)]
        public int LastCheckedServerVersion {
            get {
                return this.lastCheckedServerVersionField;
            }
            set {
                this.lastCheckedServerVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=6)]
        public bool AbortOnNewBrokenReferences {
            get {
                return this.abortOnNewBrokenReferencesField;
            }
            set {
                this.abortOnNewBrokenReferencesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public BridaNia.Communication.WebServices.ServiceCenter.Client.Text[] LastCheckedBrokenReferences {
            get {
                return this.lastCheckedBrokenReferencesField;
            }
            set {
                this.lastCheckedBrokenReferencesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        public BridaNia.Communication.WebServices.ServiceCenter.Client.KeyValuePair[] CompilerSettingsOverride {
            get {
                return this.compilerSettingsOverrideField;
            }
            set {
                this.compilerSettingsOverrideField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=9)]
        public string PublishId {
            get {
                return this.publishIdField;
            }
            set {
                this.publishIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=10)]
        public bool ReuseTables {
            get {
                return this.reuseTablesField;
            }
            set {
                this.reuseTablesField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PublishResult", Namespace="http://www.bridania.com")]
    public partial class PublishResult {
        
        private bool hasErrorsField;
        
        private BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage[] messagesField;
        
        private int eSpaceIdField;
        
        private int versionIdField;
        
        private string publishIdField;
        
        private bool needsCatalogField;
        
        private bool needsReplaceField;
        
        private BridaNia.Communication.WebServices.ServiceCenter.Client.VersionComparison versionComparisonField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool HasErrors {
            get {
                return this.hasErrorsField;
            }
            set {
                this.hasErrorsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage[] Messages {
            get {
                return this.messagesField;
            }
            set {
                this.messagesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=2)]
        public int ESpaceId {
            get {
                return this.eSpaceIdField;
            }
            set {
                this.eSpaceIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public int VersionId {
            get {
                return this.versionIdField;
            }
            set {
                this.versionIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string PublishId {
            get {
                return this.publishIdField;
            }
            set {
                this.publishIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=5)]
        public bool NeedsCatalog {
            get {
                return this.needsCatalogField;
            }
            set {
                this.needsCatalogField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=6)]
        public bool NeedsReplace {
            get {
                return this.needsReplaceField;
            }
            set {
                this.needsReplaceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public BridaNia.Communication.WebServices.ServiceCenter.Client.VersionComparison VersionComparison {
            get {
                return this.versionComparisonField;
            }
            set {
                this.versionComparisonField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VersionComparison", Namespace="http://www.bridania.com")]
    public partial class VersionComparison {
        
        private int resultField;
        
        private int lastServerVersionField;
        
        private string uploadUserField;
        
        private System.DateTime uploadDateField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public int LastServerVersion {
            get {
                return this.lastServerVersionField;
            }
            set {
                this.lastServerVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string UploadUser {
            get {
                return this.uploadUserField;
            }
            set {
                this.uploadUserField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public System.DateTime UploadDate {
            get {
                return this.uploadDateField;
            }
            set {
                this.uploadDateField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PTA_Area", Namespace="http://www.bridania.com")]
    public partial class PTA_Area {
        
        private string usernameField;

        private string nameField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class UploadRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public byte[] eSpace;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public int catalogId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string commitMessage;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string applicationKey;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public bool replaceIfDifferentKey;
        
        public UploadRequestBody() {
        }
        
        public UploadRequestBody(string username, string password, byte[] eSpace, int catalogId, string commitMessage, string applicationKey, bool replaceIfDifferentKey) {
            this.username = username;
            this.password = password;
            this.eSpace = eSpace;
            this.catalogId = catalogId;
            this.commitMessage = commitMessage;
            this.applicationKey = applicationKey;
            this.replaceIfDifferentKey = replaceIfDifferentKey;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class UploadResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int eSpaceId;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int versionId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage[] messages;

        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool existsWithDifferentKey;

        public UploadResponseBody() {
        }
        
        public UploadResponseBody(int eSpaceId, int versionId, BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage[] messages, bool existsWithDifferentKey) {
            this.eSpaceId = eSpaceId;
            this.versionId = versionId;
            this.messages = messages;
            this.existsWithDifferentKey = existsWithDifferentKey;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListVersions", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class ListVersionsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string eSpaceGUID;
        
        public ListVersionsRequest() {
        }
        
        public ListVersionsRequest(string username, string password, string eSpaceGUID) {
            this.username = username;
            this.password = password;
            this.eSpaceGUID = eSpaceGUID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListVersionsResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class ListVersionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public BridaNia.Communication.WebServices.ServiceCenter.Client.ModuleInfo[] eSpaceVersions;
        
        public ListVersionsResponse() {
        }
        
        public ListVersionsResponse(BridaNia.Communication.WebServices.ServiceCenter.Client.ModuleInfo[] eSpaceVersions) {
            this.eSpaceVersions = eSpaceVersions;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class UploadAndPublishExtensionRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public byte[] extension;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string commitMessage;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string applicationKey;
        
        public UploadAndPublishExtensionRequestBody() {
        }
        
        public UploadAndPublishExtensionRequestBody(string username, string password, byte[] extension, string commitMessage, string applicationKey) {
            this.username = username;
            this.password = password;
            this.extension = extension;
            this.commitMessage = commitMessage;
            this.applicationKey = applicationKey;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class UploadAndPublishExtensionResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage[] messages;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int extensionId;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int extensionVersionId;
        
        public UploadAndPublishExtensionResponseBody() {
        }
        
        public UploadAndPublishExtensionResponseBody(BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage[] messages, int extensionId, int extensionVersionId) {
            this.messages = messages;
            this.extensionId = extensionId;
            this.extensionVersionId = extensionVersionId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PushProducerToConsumer", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class PushProducerToConsumerRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string producerName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=3)]
        public string consumerName;
        
        public PushProducerToConsumerRequest() {
        }
        
        public PushProducerToConsumerRequest(string username, string password, string producerName, string consumerName) {
            this.username = username;
            this.password = password;
            this.producerName = producerName;
            this.consumerName = consumerName;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PushProducerToConsumerResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class PushProducerToConsumerResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage[] messages;
        
        public PushProducerToConsumerResponse() {
        }
        
        public PushProducerToConsumerResponse(BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage[] messages) {
            this.messages = messages;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Metrics_Synchronized", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class Metrics_SynchronizedRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public BridaNia.Communication.WebServices.ServiceCenter.Client.Integer[] ListMonthIDs;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public BridaNia.Communication.WebServices.ServiceCenter.Client.Integer[] ListWeekIDs;
        
        public Metrics_SynchronizedRequest() {
        }
        
        public Metrics_SynchronizedRequest(BridaNia.Communication.WebServices.ServiceCenter.Client.Integer[] ListMonthIDs, BridaNia.Communication.WebServices.ServiceCenter.Client.Integer[] ListWeekIDs) {
            this.ListMonthIDs = ListMonthIDs;
            this.ListWeekIDs = ListWeekIDs;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Metrics_SynchronizedResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class Metrics_SynchronizedResponse {
        public Metrics_SynchronizedResponse() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Apps_GetAPI", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class Apps_GetAPIRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string appKey;
        
        public Apps_GetAPIRequest() {
        }
        
        public Apps_GetAPIRequest(string username, string password, string appKey) {
            this.username = username;
            this.password = password;
            this.appKey = appKey;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Apps_GetAPIResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class Apps_GetAPIResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public BridaNia.Communication.WebServices.ServiceCenter.Client.SolutionPack_ApplicationDependency ApplicationAPI;
        
        public Apps_GetAPIResponse() {
        }
        
        public Apps_GetAPIResponse(BridaNia.Communication.WebServices.ServiceCenter.Client.SolutionPack_ApplicationDependency ApplicationAPI) {
            this.ApplicationAPI = ApplicationAPI;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class SetupAdminUserRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string newUser;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string newPassword;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string email;
        
        public SetupAdminUserRequestBody() {
        }
        
        public SetupAdminUserRequestBody(string username, string password, string newUser, string newPassword, string email) {
            this.username = username;
            this.password = password;
            this.newUser = newUser;
            this.newPassword = newPassword;
            this.email = email;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public partial class SetupAdminUserResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool success;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string errorText;
        
        public SetupAdminUserResponseBody() {
        }
        
        public SetupAdminUserResponseBody(bool success, string errorText) {
            this.success = success;
            this.errorText = errorText;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="EspaceTenants", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class EspaceTenantsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string eSpaceGUID;
        
        public EspaceTenantsRequest() {
        }
        
        public EspaceTenantsRequest(string username, string password, string eSpaceGUID) {
            this.username = username;
            this.password = password;
            this.eSpaceGUID = eSpaceGUID;
        }
    }
}
