namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ListExtensions", WrapperNamespace = "http://www.bridania.com", IsWrapped = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class ListExtensionsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        
        public ListExtensionsRequest() {
        }
        
        public ListExtensionsRequest(string username, string password) {
            this.username = username;
            this.password = password;
        }
    }
}
