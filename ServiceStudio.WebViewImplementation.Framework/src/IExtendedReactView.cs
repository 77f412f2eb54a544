using System;
using Avalonia.Controls;
using ReactViewControl;

namespace ServiceStudio.WebViewImplementation.Framework
{
    /// <summary>
    /// A React-based web view that runs its work through a contextual dispatcher frame.
    /// </summary>
    internal interface IExtendedReactView : IControl
    {
        /// <summary>
        /// Raised when the React application finishes loading, after which IsLayoutReady is true.
        /// </summary>
        event Action LayoutReady;

        SizeToContent AdjustSizeToContent { get; set; }

        /// <summary>
        /// Should put the control in grayed out state by placing an overlay on top that will block the user interaction
        /// </summary>
        bool IsGrayedOut { get; set; }

        /// <summary>
        /// Whether the React application is ready. That is, WebkitDidFinishLoad() has been called on AppViewModel
        /// </summary>
        bool IsLayoutReady { get; }

        IViewModule MainModule { get; }

        /// <summary>
        /// Loads the React application
        /// </summary>
        void Load();

        /// <summary>
        /// Sets the dispatcher and frame together; both properties below come from one such call,
        /// either this or SetInheritedContextualDispatcher.
        /// </summary>
        void SetContextualDispatcher(IContextualDispatcher dispatcher, Guid frameId);
        void SetInheritedContextualDispatcher(IContextualDispatcher dispatcher, Guid contextualDispatcherFrameId);

        /// <summary>
        /// Instanced contextual dispatcher. ContextualDispatcher and ContextualDispatcherFrameId are tied and are received once in the same method call (SetContextualDispatcher or SetInheritedContextualDispatcher)
        /// </summary>
        IContextualDispatcher ContextualDispatcher { get; }

        /// <summary>
        /// The frame in the dispatcher the control views belongs to. ContextualDispatcher and ContextualDispatcherFrameId are tied and are received once in the same method call (SetContextualDispatcher or SetInheritedContextualDispatcher)
        /// </summary>
        Guid ContextualDispatcherFrameId { get; }
    }
}
