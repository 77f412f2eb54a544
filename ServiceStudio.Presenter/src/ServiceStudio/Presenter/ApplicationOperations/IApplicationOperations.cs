using static ServiceStudio.Model.Nodes;
using ServiceStudio.ServerCommunications.API;
using BridaNia.ObjectKeys;
using System;

namespace ServiceStudio.Presenter.ApplicationOperations
{
    /// <summary>
    /// Operations on applications that raise events for saving state and for updates to application
    /// info.
    /// </summary>
    public interface IApplicationOperations
    {
        // trigged when saving state changes
        event Action<bool> SavingStateChanged;

        /// <summary>
        /// Triggered when an application info is updated
        /// </summary>
        event Action<ApplicationInfo> ApplicationUpdated;

        /// <summary>
        /// Downloads the application
        /// </summary>
        void DownloadApplication(ApplicationInfo appInfo);
        /// <summary>
        /// Opens the application in the browser
        /// </summary>
        void OpenInBrowser(ApplicationInfo applicationInfo);
        /// <summary>
        /// Opens the edit window of the app
        /// </summary>
        void EditApplication(ApplicationInfo applicationInfo, bool isPwaEnabled = false);
        /// <summary>
        /// Deletes the app
        /// </summary>
        bool DeleteApplication(ApplicationInfo applicationInfo);
        /// <summary>
        /// Saves an application
        /// </summary>
        /// <param name="newPluginAppInfo">The application with merged properties edited by the user</param>
        /// <param name="currentAppInfo">The application that has all its properties as originally were when dialog was opened</param>
        /// <returns>Returns the moudle name</returns>
        string SaveApplication(ServiceStudio.PluginAPI.Editors.ApplicationInfo newPluginAppInfo, ApplicationInfo currentAppInfo, bool isPwaEnabled);


        /// <summary>
        /// Opens a module and returns its aggregator presenter, or null. targetPTA is optional and
        /// defaults to null; isHomeModule defaults to false. The key and the name of both the
        /// module and its owner application are required.
        /// </summary>
        public delegate IAggregatorPresenter? OpenESpaceAction(
                                                        ObjectKey moduleKey,
                                                        string moduleName,
                                                        ObjectKey ownerApplicationKey,
                                                        string ownerApplicationName,
                                                        bool isIsolated,
                                                        string? targetPTA = null,
                                                        bool isHomeModule = false);
    }
}
