/*
 * A hosted web view for the What's New dialog. It forwards its two events, two flags and
 * RefreshContent to a WhatsNewViewModule, and View wraps it in a WhatsNewViewAdapter.
 */
using System.Reactive.Subjects;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using ReactViewControl;

namespace ServiceStudio.WebViewImplementation
{
    public class WhatsNewView : ExtendedReactView, IWhatsNewViewModule
    {
        private IWhatsNewView view = null;
        public IWhatsNewView View
        {
            get
            {
                // Built on the first read and reused on every read after that.
                return this.view ?? (this.view = new WhatsNewViewAdapter(this));
            }
        }

        public WhatsNewView() : base(new WhatsNewViewModule()) { }

        /// <summary>
        /// Typed view of the base module; the cast relies on the constructor having passed a
        /// WhatsNewViewModule.
        /// </summary>
        protected new WhatsNewViewModule MainModule
        {
            get { return (WhatsNewViewModule)base.MainModule; }
        }

        public event WhatsNewViewGetWhatsNewEventHandler GetWhatsNew
        {
            // Handlers attached here return the feature list that the page requests through the
            // module's Properties.GetWhatsNew.
            add { this.MainModule.GetWhatsNew += value; }
            remove { this.MainModule.GetWhatsNew -= value; }
        }

        public event WhatsNewViewToggleHideWhatsNewOnStartupEventHandler ToggleHideWhatsNewOnStartup
        {
            add { this.MainModule.ToggleHideWhatsNewOnStartup += value; }
            remove { this.MainModule.ToggleHideWhatsNewOnStartup -= value; }
        }

        public bool ShowHideWhatsNewOnStartupCheckbox
        {
            get { return this.MainModule.ShowHideWhatsNewOnStartupCheckbox; }
            set { this.MainModule.ShowHideWhatsNewOnStartupCheckbox = value; }
        }

        public bool HideWhatsNewOnStartup
        {
            get { return this.MainModule.HideWhatsNewOnStartup; }
            set { this.MainModule.HideWhatsNewOnStartup = value; }
        }

        public void RefreshContent()
        {
            // Delegates to the module, which calls the script method refreshContent.
            MainModule.RefreshContent();
        }
    }
}
