/*
 * Declares the presenter of the verification messages pane. It exposes the messages and a view,
 * highlights the first error, the first warning or the last message, selects a message, handles
 * key presses and builds interaction items for a message.
 */
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Common;
using ServiceStudio.View;
using ServiceStudio.Verify;

namespace ServiceStudio.Presenter
{
    public interface IVerifyMessagesPanePresenter : IPresenter
    {
        IView View { get; }
        void TryToHighlightFirstError();
        void TryToHighlightFirstWarning();
        IEnumerable<Message<VerifyMessage>> Messages { get; }
        void HighlightLastMessage();
        bool OnKeyPressed(ShortcutKey key);
        /// <summary>
        /// Hidden warnings are queried and toggled by a Guid instance id.
        /// </summary>
        bool ShowHiddenWarnings(System.Guid eSpaceInstanceId);
        void ToggleShowHiddenWarnings(System.Guid eSpaceInstanceId);
        void UpdatePaneStatus();

        void SelectMessage(Message<VerifyMessage> message);

        VerifyMessage MessageBeingHiddenOrDisplayed { get; set; }

        IEnumerable<InteractionItem> GetInteractionItems(Message message);
    }
}
