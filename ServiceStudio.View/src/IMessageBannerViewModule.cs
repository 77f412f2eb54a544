/*
 * Presents the message banner view with events for its initial message info and for link, button
 * and close icon clicks.
 */
namespace ServiceStudio.View;

public interface IMessageBannerViewModule
{
    IMessageBannerView View { get; }

    event MessageBannerViewGetInitialBannerMessageInfoEventHandler GetInitialBannerMessageInfo;
    event MessageBannerViewLinkClickedEventHandler LinkClicked;
    event MessageBannerViewButtonClickedEventHandler ButtonClicked;
    event MessageBannerViewCloseIconClickedEventHandler CloseIconClicked;
}
