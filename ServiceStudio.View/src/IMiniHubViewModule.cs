/*
 * Shows the mini hub view with close, link-click and content-fetch events.
 */
namespace ServiceStudio.View;

public interface IMiniHubViewModule
{
    IMiniHubView View { get; }

    event MiniHubViewCloseButtonClickedEventHandler CloseButtonClicked;
    event MiniHubViewLinkClickedEventHandler LinkClicked;
    event MiniHubViewGetContentEventHandler GetContent;
}
