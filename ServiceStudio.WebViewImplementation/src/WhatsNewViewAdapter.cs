/*
 * Exposes a What's New component as IWhatsNewView. On each access it casts the base Component to
 * IWhatsNewViewModule and forwards the call. It holds no state, so events, both flags and
 * RefreshContent all reach the module. It is built from a WhatsNewView control or from
 * WhatsNewViewModule.GetViewAdapter with a view name.
 */
using System.Reactive.Subjects;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class WhatsNewViewAdapter : ViewAdapter<IWhatsNewViewModuleReact>, IWhatsNewView
    {
        public WhatsNewViewAdapter(WhatsNewView view)
            : base(view) { }

        public WhatsNewViewAdapter(IWhatsNewViewModuleReact module, string viewName = null)
            : base(module, viewName) { }

        /// <summary>
        /// Returns the adapter itself.
        /// </summary>
        public IWhatsNewView View { get { return this; } }

        public event WhatsNewViewGetWhatsNewEventHandler GetWhatsNew
        {
            // The cast is made on each call, so a component that lacks IWhatsNewViewModule throws
            // InvalidCastException on first use.
            add { ((IWhatsNewViewModule)this.Component).GetWhatsNew += value; }
            remove { ((IWhatsNewViewModule)this.Component).GetWhatsNew -= value; }
        }

        public event WhatsNewViewToggleHideWhatsNewOnStartupEventHandler ToggleHideWhatsNewOnStartup
        {
            add { ((IWhatsNewViewModule)this.Component).ToggleHideWhatsNewOnStartup += value; }
            remove { ((IWhatsNewViewModule)this.Component).ToggleHideWhatsNewOnStartup -= value; }
        }

        public bool ShowHideWhatsNewOnStartupCheckbox
        {
            get { return ((IWhatsNewViewModule)this.Component).ShowHideWhatsNewOnStartupCheckbox; }
            set { ((IWhatsNewViewModule)this.Component).ShowHideWhatsNewOnStartupCheckbox = value; }
        }

        public bool HideWhatsNewOnStartup
        {
            get { return ((IWhatsNewViewModule)this.Component).HideWhatsNewOnStartup; }
            set { ((IWhatsNewViewModule)this.Component).HideWhatsNewOnStartup = value; }
        }

        /// <summary>
        /// Forwards to the module, which runs the script method.
        /// </summary>
        public void RefreshContent()
        {
            ((IWhatsNewViewModule)Component).RefreshContent();
        }

        /// <summary>
        /// Explicit implementation so that IWebView callers see the base ViewName.
        /// </summary>
        string IWebView.ViewName { get { return ViewName; } }
    }
}
