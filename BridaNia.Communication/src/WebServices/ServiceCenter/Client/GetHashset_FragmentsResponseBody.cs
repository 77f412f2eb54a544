namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System.Runtime.Serialization;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class GetHashset_FragmentsResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string versionId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string hashset;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string statusCode;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string fragments;
        
        public GetHashset_FragmentsResponseBody() {
        }
        
        public GetHashset_FragmentsResponseBody(string versionId, string hashset, string statusCode, string fragments) {
            this.versionId = versionId;
            this.hashset = hashset;
            this.statusCode = statusCode;
            this.fragments = fragments;
        }
    }
}
