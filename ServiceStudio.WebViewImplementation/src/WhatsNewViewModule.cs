/*
 * The .NET side of the WhatsNew.view script module. It sends the two checkbox flags as properties
 * and gives the script side a Properties object, registered as WhatsNew. Script calls to
 * getWhatsNew and toggleHideWhatsNewOnStartup raise this module's events, and RefreshContent lets
 * .NET ask the page to reload.
 */
using System.Collections.Generic;
using ServiceStudio.View;
using ReactViewControl;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IWhatsNewViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IWhatsNewViewModule
    {
    }

    public class WhatsNewViewModule : ViewModuleContainer, IWhatsNewViewModuleReact, IWhatsNewViewModule
    {
        private IWhatsNewView view;

        public virtual IWhatsNewView View
        {
            get { return this.GetViewAdapter(""); }
        }

        /// <summary>
        /// The first caller's viewName names the cached adapter; later names are ignored.
        /// </summary>
        internal IWhatsNewView GetViewAdapter(string viewName)
        {
            return this.view ?? (this.view = new WhatsNewViewAdapter(this, viewName));
        }

        public event WhatsNewViewGetWhatsNewEventHandler GetWhatsNew;
        public event WhatsNewViewToggleHideWhatsNewOnStartupEventHandler ToggleHideWhatsNewOnStartup;
        
        public bool ShowHideWhatsNewOnStartupCheckbox { get; set; }
        public bool HideWhatsNewOnStartup { get; set; }

        public void RefreshContent()
        {
            // Calls the script method through the base ExecutionEngine. Nothing here returns or
            // waits for a result.
            ExecutionEngine.ExecuteMethod(this, "refreshContent");
        }

        protected override string MainJsSource
        {
            get { return "/ServiceStudio.WebViewImplementation/Generated/WhatsNew.view.js"; }
        }

        protected override string NativeObjectName
        {
            get { return "WhatsNew"; }
        }

        protected override string ModuleName
        {
            get { return "WhatsNew.view"; }
        }

        protected override object CreateNativeObject()
        {
            return new WhatsNewViewModule.Properties(this);
        }

        protected override string[] Events
        {
            // Lower-camel forms of the two Properties method names.
            get { return new string[] { "getWhatsNew", "toggleHideWhatsNewOnStartup" }; }
        }

        protected override KeyValuePair<string, object>[] PropertiesValues
        {
            get
            {
                // Only the two flags are sent. The feature list is not a property: the script asks
                // for it through GetWhatsNew.
                return new KeyValuePair<string, object>[]
                {
                    new KeyValuePair<string, object>("showHideWhatsNewOnStartupCheckbox", this.ShowHideWhatsNewOnStartupCheckbox),
                    new KeyValuePair<string, object>("hideWhatsNewOnStartup", this.HideWhatsNewOnStartup)
                };
            }
        }

        internal interface IProperties
        {
            FeatureProperties[] GetWhatsNew();

            void ToggleHideWhatsNewOnStartup();
        }

        private class Properties : IProperties
        {
            protected WhatsNewViewModule Owner { get; }

            public Properties(WhatsNewViewModule owner)
            {
                this.Owner = owner;
            }

            public FeatureProperties[] GetWhatsNew()
            {
                // With no handler attached, ?.Invoke yields null, so the page receives null. With
                // several handlers, only the last handler's return value is kept.
                var result = this.Owner.GetWhatsNew?.Invoke();

                return result;
            }

            public void ToggleHideWhatsNewOnStartup()
            {
                // Ignored when no handler is attached.
                this.Owner.ToggleHideWhatsNewOnStartup?.Invoke();
            }
        }
    }
}
