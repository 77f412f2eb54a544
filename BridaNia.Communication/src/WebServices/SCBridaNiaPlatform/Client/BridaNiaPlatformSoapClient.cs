// The client and messages of the BridaNiaPlatform.asmx contract (BridaNiaPlatformSoap) that the first commit lacks,
// in the generated style of the ServiceStudio.asmx client beside it: SetLicense as BridaNiaPlatformClient calls it;
// GetPlatformInfo only as the contract names it (nothing calls it).
namespace BridaNia.Communication.WebServices.SCBridaNiaPlatform.Client {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1")]
    public class BridaNiaPlatformSoapClient : System.ServiceModel.ClientBase<BridaNiaPlatformSoap>, BridaNiaPlatformSoap {

        public BridaNiaPlatformSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        System.Threading.Tasks.Task<SetLicenseResponse> BridaNiaPlatformSoap.SetLicenseAsync(SetLicenseRequest request) {
            return base.Channel.SetLicenseAsync(request);
        }

        public System.Threading.Tasks.Task<SetLicenseResponse> SetLicenseAsync(string username, string password, byte[] licenseFile) {
            return ((BridaNiaPlatformSoap)(this)).SetLicenseAsync(new SetLicenseRequest(new SetLicenseRequestBody(username, password, licenseFile)));
        }

        public System.Threading.Tasks.Task<GetPlatformInfoResponse> GetPlatformInfoAsync(GetPlatformInfoRequest request) {
            return base.Channel.GetPlatformInfoAsync(request);
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://ServiceCenter/BridaNiaPlatform/")]
    public partial class SetLicenseRequestBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public byte[] licenseFile;

        public SetLicenseRequestBody() {
        }

        public SetLicenseRequestBody(string username, string password, byte[] licenseFile) {
            this.username = username;
            this.password = password;
            this.licenseFile = licenseFile;
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SetLicenseRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="SetLicense", Namespace="http://ServiceCenter/BridaNiaPlatform/", Order=0)]
        public SetLicenseRequestBody Body;

        public SetLicenseRequest() {
        }

        public SetLicenseRequest(SetLicenseRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://ServiceCenter/BridaNiaPlatform/")]
    public partial class SetLicenseResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool success;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string errorText;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SetLicenseResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="SetLicenseResponse", Namespace="http://ServiceCenter/BridaNiaPlatform/", Order=0)]
        public SetLicenseResponseBody Body;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPlatformInfo", WrapperNamespace="http://ServiceCenter/BridaNiaPlatform/", IsWrapped=true)]
    public partial class GetPlatformInfoRequest {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPlatformInfoResponse", WrapperNamespace="http://ServiceCenter/BridaNiaPlatform/", IsWrapped=true)]
    public partial class GetPlatformInfoResponse {
    }
}
