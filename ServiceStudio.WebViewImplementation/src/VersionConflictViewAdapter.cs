/*
 * Presents a version-conflict view, or a bare module, as IVersionConflictView, and forwards its
 * one event subscription to the wrapped component.
 */
using System.Reactive.Subjects;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using ReactViewControl;
using System.Web;
using Avalonia.Controls;

namespace ServiceStudio.WebViewImplementation
{
    class VersionConflictViewAdapter : ViewAdapter<IVersionConflictViewModuleReact>, IVersionConflictView
    {
        public VersionConflictViewAdapter(VersionConflictView view)
            : base(view) { }

        public VersionConflictViewAdapter(IVersionConflictViewModuleReact module, string viewName = null)
            : base(module, viewName) { }

        public IVersionConflictView View { get { return this; } }

        public event VersionConflictViewGetVersionConflictInfoEventHandler GetVersionConflictInfo
        {
            // The cast is done on each add or remove, so a component that lacks
            // IVersionConflictViewModule throws InvalidCastException here rather than at
            // construction.
            add { ((IVersionConflictViewModule)Component).GetVersionConflictInfo += value; }
            remove { ((IVersionConflictViewModule)Component).GetVersionConflictInfo -= value; }
        }

        /// <summary>
        /// Explicit implementation so that IWebView callers see the base ViewName.
        /// </summary>
        string IWebView.ViewName { get { return ViewName; } }
    }
}
