namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System.Runtime.Serialization;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class Apps_GetAppDetailsRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string appKey;
        
        public Apps_GetAppDetailsRequestBody() {
        }
        
        public Apps_GetAppDetailsRequestBody(string username, string password, string appKey) {
            this.username = username;
            this.password = password;
            this.appKey = appKey;
        }
    }
}
