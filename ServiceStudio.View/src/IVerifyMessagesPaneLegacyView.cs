/*
 * Legacy verification messages pane. It holds a view-bound message list and a selected message,
 * can activate and blink, steps the selection, updates caption visibility, and raises an event
 * that returns interaction items for a message.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Presenter;

namespace ServiceStudio.View
{
    public interface IVerifyMessagesPaneLegacyView : IView
    {
        // Properties
        IViewBoundList<Message> Messages { get; }
        Message SelectedMessage { get; set; }
        
        // Methods
        void ActivateAndBlink();

        // Events
        event Func<Message, IEnumerable<InteractionItem>> GetInteractionItems;

        void SelectNextMessage();
        void SelectPreviousMessage();
        void UpdateCaptionVisibility();
        void UpdateInteractionItemsForMessage(Message message);
    }
}
