using System.Threading.Tasks;
using ServiceStudio.ServerCommunications.API;
using System.CodeDom.Compiler;
using System.ServiceModel;

namespace ServiceStudio.ServerCommunications.PlatformServices
{
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828")]
    [ServiceContractAttribute(Namespace="http://lifetime/ServiceStudio/", ConfigurationName="ServiceStudio.ServerCommunications.PlatformServices.ServiceStudioSoap")]
    public interface ServiceStudioSoap
	{
        [OperationContractAttribute(Action="http://lifetime/ServiceStudio/DownloadApplicationModule", ReplyAction="*")]
        Task<DownloadApplicationModuleResponse> DownloadApplicationModuleAsync(DownloadApplicationModuleRequest request);
    }
}
