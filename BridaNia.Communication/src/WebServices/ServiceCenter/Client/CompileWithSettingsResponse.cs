using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.ServiceModel;

namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName="CompileWithSettingsResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    [DebuggerStepThrough]
    public class CompileWithSettingsResponse {
        [MessageBodyMember(Namespace="http://www.bridania.com", Order=0)]
        public HEMessage[] messages;

        public CompileWithSettingsResponse() {
        }

        public CompileWithSettingsResponse(HEMessage[] messages) {
            this.messages = messages;
        }
    }
}
