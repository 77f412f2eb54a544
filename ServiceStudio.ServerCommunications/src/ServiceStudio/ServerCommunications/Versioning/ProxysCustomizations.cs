namespace ServiceStudio.ServerCommunications.Versioning {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class CheckForNewerVersionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CheckForNewerVersion", Namespace="http://www.bridania.com", Order=0)]
        public CheckForNewerVersionRequestBody Body;
        
        public CheckForNewerVersionRequest() {
        }
        
        public CheckForNewerVersionRequest(CheckForNewerVersionRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public class CheckForNewerVersionRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string BaseVersion;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string FullVersion;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string LastUpgradeVersion;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string ComponentName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string ComponentId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string ComponentUpgradePlan;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string SSID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string ISID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        public string SCID;

        public CheckForNewerVersionRequestBody() {
        }
        
        public CheckForNewerVersionRequestBody(string BaseVersion, string FullVersion, string LastUpgradeVersion, string ComponentName, string ComponentId, string ComponentUpgradePlan, string SSID, string ISID, string SCID) {
            this.BaseVersion = BaseVersion;
            this.FullVersion = FullVersion;
            this.LastUpgradeVersion = LastUpgradeVersion;
            this.ComponentName = ComponentName;
            this.ComponentId = ComponentId;
            this.ComponentUpgradePlan = ComponentUpgradePlan;
            this.SSID = SSID;
            this.ISID = ISID;
            this.SCID = SCID;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class CheckForNewerVersionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CheckForNewerVersionResponse", Namespace="http://www.bridania.com", Order=0)]
        public CheckForNewerVersionResponseBody Body;
        
        public CheckForNewerVersionResponse() {
        }
        
        public CheckForNewerVersionResponse(CheckForNewerVersionResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public class CheckForNewerVersionResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string NewVersion;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string NewLastUpgradeVersion;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string NewVersionURL;
        
        public CheckForNewerVersionResponseBody() {
        }
        
        public CheckForNewerVersionResponseBody(string NewVersion, string NewLastUpgradeVersion, string NewVersionURL) {
            this.NewVersion = NewVersion;
            this.NewLastUpgradeVersion = NewLastUpgradeVersion;
            this.NewVersionURL = NewVersionURL;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class CheckForNewerVersionAutoUpdateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CheckForNewerVersionAutoUpdate", Namespace="http://www.bridania.com", Order=0)]
        public CheckForNewerVersionAutoUpdateRequestBody Body;
        
        public CheckForNewerVersionAutoUpdateRequest() {
        }
        
        public CheckForNewerVersionAutoUpdateRequest(CheckForNewerVersionAutoUpdateRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public class CheckForNewerVersionAutoUpdateRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string BaseVersion;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string FullVersion;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string LastUpgradeVersion;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 3)]
        public string ComponentName;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 4)]
        public string ComponentId;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 5)]
        public string ComponentUpgradePlan;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string SSID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string ISID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        public string SCID;

        public CheckForNewerVersionAutoUpdateRequestBody() {
        }
        
        public CheckForNewerVersionAutoUpdateRequestBody(string BaseVersion, string FullVersion, string LastUpgradeVersion, string ComponentName, string ComponentId, string ComponentUpgradePlan, string SSID, string ISID, string SCID) {
            this.BaseVersion = BaseVersion;
            this.FullVersion = FullVersion;
            this.LastUpgradeVersion = LastUpgradeVersion;
            this.ComponentName = ComponentName;
            this.ComponentId = ComponentId;
            this.ComponentUpgradePlan = ComponentUpgradePlan;
            this.SSID = SSID;
            this.ISID = ISID;
            this.SCID = SCID;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class CheckForNewerVersionAutoUpdateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CheckForNewerVersionAutoUpdateResponse", Namespace="http://www.bridania.com", Order=0)]
        public CheckForNewerVersionAutoUpdateResponseBody Body;
        
        public CheckForNewerVersionAutoUpdateResponse() {
        }
        
        public CheckForNewerVersionAutoUpdateResponse(CheckForNewerVersionAutoUpdateResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public class CheckForNewerVersionAutoUpdateResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string NewVersion;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string NewLastUpgradeVersion;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string NewVersionURL;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string NewVersionDirectUrl;
        
        public CheckForNewerVersionAutoUpdateResponseBody() {
        }
        
        public CheckForNewerVersionAutoUpdateResponseBody(string NewVersion, string NewLastUpgradeVersion, string NewVersionURL, string NewVersionDirectUrl) {
            this.NewVersion = NewVersion;
            this.NewLastUpgradeVersion = NewLastUpgradeVersion;
            this.NewVersionURL = NewVersionURL;
            this.NewVersionDirectUrl = NewVersionDirectUrl;
        }
    }
}
