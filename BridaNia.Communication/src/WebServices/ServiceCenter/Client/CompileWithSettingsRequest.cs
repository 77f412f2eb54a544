using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.ServiceModel;

namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName="CompileWithSettings", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    [DebuggerStepThrough]
    public class CompileWithSettingsRequest {
        [MessageBodyMember(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        
        [MessageBodyMember(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        
        [MessageBodyMember(Namespace="http://www.bridania.com", Order=2)]
        public int versionid;
        
        [MessageBodyMember(Namespace="http://www.bridania.com", Order=3)]
        public string reuseTablesOnMove;
        
        [MessageBodyMember(Namespace="http://www.bridania.com", Order=4)]
        public KeyValuePair[] settingsOverride;

        public CompileWithSettingsRequest() {
        }

        public CompileWithSettingsRequest(string username, string password, int versionid, string reuseTablesOnMove, KeyValuePair[] settingsOverride) {
            this.username = username;
            this.password = password;
            this.versionid = versionid;
            this.reuseTablesOnMove = reuseTablesOnMove;
            this.settingsOverride = settingsOverride;
        }
    }
}
