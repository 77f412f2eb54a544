namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System.Runtime.Serialization;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class PublishSolutionRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public byte[] File;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string Filename;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public bool JustUpload;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public bool CleanPublish;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public bool FromOSPTool;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public DBCatalogMapping[] CatalogMappings;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        public string ReuseTablesOnMove;
        
        public PublishSolutionRequestBody() {
        }
        
        public PublishSolutionRequestBody(string username, string password, byte[] File, string Filename, bool JustUpload, bool CleanPublish, bool FromOSPTool, DBCatalogMapping[] CatalogMappings, string ReuseTablesOnMove) {
            this.username = username;
            this.password = password;
            this.File = File;
            this.Filename = Filename;
            this.JustUpload = JustUpload;
            this.CleanPublish = CleanPublish;
            this.FromOSPTool = FromOSPTool;
            this.CatalogMappings = CatalogMappings;
            this.ReuseTablesOnMove = ReuseTablesOnMove;
        }
    }
}
