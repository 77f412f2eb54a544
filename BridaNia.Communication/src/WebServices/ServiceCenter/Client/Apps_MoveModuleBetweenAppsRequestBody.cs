namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System.Runtime.Serialization;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class Apps_MoveModuleBetweenAppsRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string FromAppKey;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string ToAppKey;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string ModuleKind;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string ModuleKey;
        
        public Apps_MoveModuleBetweenAppsRequestBody() {
        }
        
        public Apps_MoveModuleBetweenAppsRequestBody(string username, string password, string FromAppKey, string ToAppKey, string ModuleKind, string ModuleKey) {
            this.username = username;
            this.password = password;
            this.FromAppKey = FromAppKey;
            this.ToAppKey = ToAppKey;
            this.ModuleKind = ModuleKind;
            this.ModuleKey = ModuleKey;
        }
    }
}
