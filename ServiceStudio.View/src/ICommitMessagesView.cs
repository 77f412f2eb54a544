using System;
using System.Collections.Generic;
using ServiceStudio.Presenter;

namespace ServiceStudio.View
{
    /// <summary>
    /// Interface for the Commit Messages View
    /// </summary>
    public interface ICommitMessagesView : IView, IDisposable
    {
        /// <summary>
        /// List of commit messages
        /// </summary>
        IList<Message> Messages { get; }

        /// <summary>
        /// Currently selected message
        /// </summary>
        Message SelectedMessage { get; set; }

        /// <summary>
        /// Event handler raised when the view needs to obtain the interaction items
        /// </summary>
        event Func<Message, IEnumerable<InteractionItem>> GetInteractionItems;
    }
}
