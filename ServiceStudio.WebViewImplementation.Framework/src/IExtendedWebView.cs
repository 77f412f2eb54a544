/*
 * Internal contract that adds selection, drag-source and drop-target roles to IWebView, plus a
 * React view and a window-deactivation event.
 */
using ServiceStudio.View;
using System;

namespace ServiceStudio.WebViewImplementation.Framework
{
    interface IExtendedWebView : IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
        AbstractExtendedReactView ReactView { get; }

        event System.Action WindowDeactivated;
        
    }
}
