namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetPossibleEntryESpacesResponse", WrapperNamespace = "http://www.bridania.com", IsWrapped = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class GetPossibleEntryESpacesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public EspaceIdNameAndKey[] consumers;
        
        public GetPossibleEntryESpacesResponse() {
        }
        
        public GetPossibleEntryESpacesResponse(EspaceIdNameAndKey[] consumers) {
            this.consumers = consumers;
        }
    }
}
