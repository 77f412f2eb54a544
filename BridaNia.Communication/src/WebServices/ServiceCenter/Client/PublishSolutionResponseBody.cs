namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System.Runtime.Serialization;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class PublishSolutionResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public HEMessage[] Messages;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int SolutionPubId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string PackUID;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public int PackSchemaVersion;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public bool NeedsConfiguration;
        
        public PublishSolutionResponseBody() {
        }
        
        public PublishSolutionResponseBody(HEMessage[] Messages, int SolutionPubId, string PackUID, int PackSchemaVersion, bool NeedsConfiguration) {
            this.Messages = Messages;
            this.SolutionPubId = SolutionPubId;
            this.PackUID = PackUID;
            this.PackSchemaVersion = PackSchemaVersion;
            this.NeedsConfiguration = NeedsConfiguration;
        }
    }
}
