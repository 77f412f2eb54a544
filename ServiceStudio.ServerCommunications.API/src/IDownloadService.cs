/*
 * Contract for fetching module or application content from the server; the download calls return
 * DownloadData.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;
using System.Threading;

namespace ServiceStudio.ServerCommunications.API
{
    public interface IDownloadService
    {
        DownloadData DownloadESpace(int versionToDownload, ObjectKey eSpaceKey, CancellationToken cancellationToken);

        /// <summary>
        /// Passing a null literal as the second argument is ambiguous between this overload and the
        /// ObjectKey one, so it does not compile.
        /// </summary>
        DownloadData DownloadESpace(int versionToDownload, string eSpaceName, CancellationToken cancellationToken);

        DownloadData DownloadESpace(ObjectKey eSpaceKey, Hash generalHash, CancellationToken cancellationToken);

        DownloadData DownloadApplication(ObjectKey applicationKey);

        object CreatePlatformServicesCommunicationsProvider(BridaNia.Communication.Identity.HostInfo hostInfo);
    }
}
