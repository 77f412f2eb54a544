using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    // NOTES:
    // - This interface was generated from the platform file "View/ViewHost.ts".
    // - Any changes you make to this file will NOT be preserved.

    public interface IRestActionFromSwagger : IViewHost
    {
        /// <summary>
        /// Indicates if the user is refreshing the list.
        /// </summary>
        bool IsRefreshing { get; set; }

        /// <summary>
        /// The list of URLs that have already been used.
        /// </summary>
        string[] RecentUrls { get; set; }

        /// <summary>
        /// Refreshes the URL according to the UrlChanged event.
        /// </summary>
        void RefreshUrl();

        /// <summary>
        /// Refreshes whether the add-all button is enabled depending on whether the URL is valid or not.
        /// </summary>
        void RefreshAddAllMethodsIsEnabled();
    }
}
