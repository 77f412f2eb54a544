using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Threading.Tasks;

namespace ServiceStudio.ServerCommunications.Versioning
{
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828")]
    [ServiceContractAttribute(Namespace="http://SSStartPage/Versioning/", ConfigurationName="ServiceStudio.ServerCommunications.Versioning.VersioningSoap")]
    public interface VersioningSoap
	{
        [OperationContractAttribute(Action="http://SSStartPage/Versioning/CheckForNewerVersionAutoUpdate", ReplyAction="*")]
        Task<CheckForNewerVersionAutoUpdateResponse> CheckForNewerVersionAutoUpdateAsync(CheckForNewerVersionAutoUpdateRequest request);

        [OperationContractAttribute(Action="http://SSStartPage/Versioning/CheckForNewerVersion", ReplyAction="*")]
        Task<CheckForNewerVersionResponse> CheckForNewerVersionAsync(CheckForNewerVersionRequest request);
    }
}
