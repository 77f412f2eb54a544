namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "Apps_GetTemplateInfoResponse", WrapperNamespace = "http://www.bridania.com", IsWrapped = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class Apps_GetTemplateInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public EspaceIdNameAndKey UserProvider;
        
        public Apps_GetTemplateInfoResponse() {
        }
        
        public Apps_GetTemplateInfoResponse(EspaceIdNameAndKey UserProvider) {
            this.UserProvider = UserProvider;
        }
    }
}
