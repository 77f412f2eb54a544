namespace BridaNia.Communication.WebServices.SCBridaNiaPlatform.Client;
using System.CodeDom.Compiler;
using System.ServiceModel;

[GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1")]
[ServiceContractAttribute(Namespace = "http://ServiceCenter/BridaNiaPlatform/", ConfigurationName = "BridaNia.Communication.WebServices.SCBridaNiaPlatform.Client.BridaNiaPlatformSoap")]
public interface BridaNiaPlatformSoap {

    [OperationContractAttribute(Action = "http://ServiceCenter/BridaNiaPlatform/SetLicense", ReplyAction = "*")]
    System.Threading.Tasks.Task<SetLicenseResponse> SetLicenseAsync(SetLicenseRequest request);

    [OperationContractAttribute(Action="http://ServiceCenter/BridaNiaPlatform/GetPlatformInfo", ReplyAction="*")]
    System.Threading.Tasks.Task<GetPlatformInfoResponse> GetPlatformInfoAsync(GetPlatformInfoRequest request);
}
