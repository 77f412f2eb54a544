/*
 * Adds a grayed-out flag and access to its contextual dispatcher to a top-level view.
 */
using Avalonia.Controls;
using ContextualDispatcher;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation.Framework
{
    internal interface IExtendedTopLevelView : ITopLevelView
    {
        bool IsGrayedOut { get; set; }
        IContextualDispatcher ContextualDispatcher { get; }
    }
}
