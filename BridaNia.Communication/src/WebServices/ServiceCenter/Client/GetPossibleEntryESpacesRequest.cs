namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetPossibleEntryESpaces", WrapperNamespace = "http://www.bridania.com", IsWrapped = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class GetPossibleEntryESpacesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string espaceGUID;
        
        public GetPossibleEntryESpacesRequest() {
        }
        
        public GetPossibleEntryESpacesRequest(string username, string password, string espaceGUID) {
            this.username = username;
            this.password = password;
            this.espaceGUID = espaceGUID;
        }
    }
}
