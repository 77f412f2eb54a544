namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System.Runtime.Serialization;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class DeleteByNameResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public HEMessage message;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public bool success;
        
        public DeleteByNameResponseBody() {
        }
        
        public DeleteByNameResponseBody(HEMessage message, bool success) {
            this.message = message;
            this.success = success;
        }
    }
}
