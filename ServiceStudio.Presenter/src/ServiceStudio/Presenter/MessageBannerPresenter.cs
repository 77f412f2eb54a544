/*
 * Drives a message banner view. It packs the banner text into one MessageBannerInfo and serves it
 * when the view asks. It relays link and button clicks to the caller's callbacks and turns a
 * close-icon click into the MessageBannerClosed event.
 */
using ServiceStudio.View;
using System;

namespace ServiceStudio.Presenter
{
    public sealed class MessageBannerPresenter : IMessageBannerPresenter
    {
        private readonly Action linkClicked;
        private readonly Action buttonClicked;
        private readonly MessageBannerInfo messageBannerInfo;
        private readonly IMessageBannerView view;

        public IMessageBannerView View => view;

        public event Action MessageBannerClosed;

        public MessageBannerPresenter(IMessageBannerView view, string message, MessageBannerType messageBannerType, string linkText, Action linkClicked, string messageSuffix, string buttontext, Action buttonClicked)
        {
            this.view = view;
            messageBannerInfo = new MessageBannerInfo { message = message, messageBannerType = messageBannerType, linkText = linkText, messageSuffix = messageSuffix, buttonText = buttontext };
            this.linkClicked = linkClicked;
            this.buttonClicked = buttonClicked;
            view.GetInitialBannerMessageInfo += View_GetInitialBannerMessageInfo;
            view.LinkClicked += View_LinkClicked;
            view.ButtonClicked += View_ButtonClicked;
            view.CloseIconClicked += View_CloseIconClicked;
            // Called only after all four handlers are attached, so any event the view raises while
            // loading already reaches this presenter.
            view.Load();
        }

        private void View_LinkClicked()
        {
            // A null callback makes the click a no-op; the same holds for the button.
            linkClicked?.Invoke();
        }

        private void View_ButtonClicked()
        {
            buttonClicked?.Invoke();
        }

        private void View_CloseIconClicked()
        {
            // Only raises the event; nothing here hides the view or detaches its handlers.
            MessageBannerClosed?.Invoke();
        }

        private MessageBannerInfo View_GetInitialBannerMessageInfo()
        {
            return messageBannerInfo;
        }
    }
}
