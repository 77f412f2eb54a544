namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System.Runtime.Serialization;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class Apps_MoveModuleBetweenAppsResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public HEMessage message;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public bool Success;
        
        public Apps_MoveModuleBetweenAppsResponseBody() {
        }
        
        public Apps_MoveModuleBetweenAppsResponseBody(HEMessage message, bool Success) {
            this.message = message;
            this.Success = Success;
        }
    }
}
