namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetPropertiesForHandshake", WrapperNamespace = "http://www.bridania.com", IsWrapped = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class GetPropertiesForHandshakeRequest {
        
        public GetPropertiesForHandshakeRequest() {
        }
    }
}
