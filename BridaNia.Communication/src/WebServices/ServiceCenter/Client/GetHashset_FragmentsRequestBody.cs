namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System.Runtime.Serialization;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class GetHashset_FragmentsRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string espaceGUID;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public int lastVersionId;
        
        public GetHashset_FragmentsRequestBody() {
        }
        
        public GetHashset_FragmentsRequestBody(string username, string password, string espaceGUID, int lastVersionId) {
            this.username = username;
            this.password = password;
            this.espaceGUID = espaceGUID;
            this.lastVersionId = lastVersionId;
        }
    }
}
