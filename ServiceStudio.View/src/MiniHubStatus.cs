/*
 * Mini hub callbacks: the view pulls status and content and reports closing and link clicks with
 * title, URL and parent title.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate MiniHubStatusAndContent MiniHubViewGetContentEventHandler();

    public delegate void MiniHubViewCloseButtonClickedEventHandler();

    public delegate void MiniHubViewLinkClickedEventHandler(string title, string url, string parentTitle);
}
