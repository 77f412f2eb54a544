namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System.Runtime.Serialization;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class Apps_GetAppDetailsResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ApplicationInfo ApplicationInfo;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public ModuleInfo[] Modules;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public ModuleInfo[] Dependencies;
        
        public Apps_GetAppDetailsResponseBody() {
        }
        
        public Apps_GetAppDetailsResponseBody(ApplicationInfo ApplicationInfo, ModuleInfo[] Modules, ModuleInfo[] Dependencies) {
            this.ApplicationInfo = ApplicationInfo;
            this.Modules = Modules;
            this.Dependencies = Dependencies;
        }
    }
}
