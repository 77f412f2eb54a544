using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace ServiceStudio.ServerCommunications.Versioning
{
    /// <summary>
    /// The client of the call-home Versioning service (<see cref="VersioningSoap"/>), in the form svcutil gives its
    /// clients: the operations take the request body's fields one by one and send the wrapped request.
    /// </summary>
    public class VersioningSoapClient : ClientBase<VersioningSoap>, VersioningSoap
    {
        public VersioningSoapClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        Task<CheckForNewerVersionResponse> VersioningSoap.CheckForNewerVersionAsync(CheckForNewerVersionRequest request)
            => Channel.CheckForNewerVersionAsync(request);

        Task<CheckForNewerVersionAutoUpdateResponse> VersioningSoap.CheckForNewerVersionAutoUpdateAsync(CheckForNewerVersionAutoUpdateRequest request)
            => Channel.CheckForNewerVersionAutoUpdateAsync(request);

        public Task<CheckForNewerVersionResponse> CheckForNewerVersionAsync(string BaseVersion, string FullVersion, string LastUpgradeVersion, string ComponentName, string ComponentId, string ComponentUpgradePlan, string SSID, string ISID, string SCID)
            => ((VersioningSoap)this).CheckForNewerVersionAsync(new CheckForNewerVersionRequest(
                new CheckForNewerVersionRequestBody(BaseVersion, FullVersion, LastUpgradeVersion, ComponentName, ComponentId, ComponentUpgradePlan, SSID, ISID, SCID)));

    }
}
