/*
 * Looks up updates for a set of ForgeAppUpdateInfo entries in synchronous and asynchronous forms,
 * plus a cache invalidation call.
 */
using System.Threading.Tasks;
namespace ServiceStudio.Presenter
{
    public interface IForgeApplicationsUpdateProvider
    {
        /// <summary>
        /// The synchronous form reports a communication failure through an out flag.
        /// GetUpdatesAsync returns that flag as the second tuple item instead, because async
        /// methods cannot declare out parameters.
        /// </summary>
        IEnumerable<ForgeApplicationsUpdateProvider.ForgeAppUpdateInfo> GetUpdates(ITopLevelPresenter topLevelPresenter, IEnumerable<ForgeApplicationsUpdateProvider.ForgeAppUpdateInfo> appsUpdateInfo, out bool communicationError);
        Task<(IEnumerable<ForgeApplicationsUpdateProvider.ForgeAppUpdateInfo> Updates, bool CommunicationError)> GetUpdatesAsync(ITopLevelPresenter topLevelPresenter, IEnumerable<ForgeApplicationsUpdateProvider.ForgeAppUpdateInfo> appsUpdateInfo);

        void InvalidateCache();
    }
}
