/*
 * Hosts the trial popup view module. Managed code supplies the remaining trial days in two ways:
 * as InitialTrialDaysRemaining, which PropertiesValues carries, and through Refresh, which calls
 * the script's refresh method with a new count. Link clicks come back through the nested
 * Properties object as the LinkClicked event with the url. One adapter per module is cached after
 * first use.
 */
using ReactViewControl;
using ServiceStudio.View;
using System.Collections.Generic;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IStandardEditionTrialPopupViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IStandardEditionTrialPopupViewModule
    {
    }

    public class StandardEditionTrialPopupViewModule : ViewModuleContainer, IStandardEditionTrialPopupViewModuleReact
    {
        private IStandardEditionTrialPopupView view;

        public virtual IStandardEditionTrialPopupView View
        {
            get { return GetViewAdapter(""); }
        }

        /// <summary>
        /// Only the first call's viewName counts; after that the cached adapter is returned.
        /// </summary>
        internal IStandardEditionTrialPopupView GetViewAdapter(string viewName)
        {
            return view ?? (view = new StandardEditionTrialPopupViewAdapter(this, viewName));
        }

        public event StandardEditionTrialPopupViewLinkClickedEventHandler LinkClicked;

        /// <summary>
        /// A plain auto-property: setting it calls nothing, and its value only leaves through
        /// PropertiesValues.
        /// </summary>
        public double InitialTrialDaysRemaining { get; set; }

        /// <summary>
        /// The count is the single argument after the method name refresh.
        /// </summary>
        public void Refresh(double trialDaysRemaining)
        {
            ExecutionEngine.ExecuteMethod(this, "refresh",
                trialDaysRemaining
            );
        }

        protected override string MainJsSource
        {
            get
            {
                return "/ServiceStudio.WebViewImplementation/Generated/StandardEditionTrialPopup.view.js";
            }
        }

        protected override string NativeObjectName { get { return "StandardEditionTrialPopupView"; } }

        protected override string ModuleName { get { return "StandardEditionTrialPopup.view"; } }

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        protected override string[] Events
        {
            get
            {
                return new string[]{"linkClicked"};
            }
        }

        /// <summary>
        /// A new one-item array on every read, holding the current value. For 3.5 days the pair is
        /// initialTrialDaysRemaining with 3.5.
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues
        {
            get
            {
                return new[] {
                    new KeyValuePair<string, object>("initialTrialDaysRemaining", InitialTrialDaysRemaining),};
            }
        }

        internal interface IProperties
        {
            void LinkClicked(string url);
        }

        class Properties : IProperties
        {

            protected StandardEditionTrialPopupViewModule Owner { get; }

            public Properties(StandardEditionTrialPopupViewModule owner)
            {
                Owner = owner;
            }

            /// <summary>
            /// The url from the script is passed on unchanged. With no subscriber nothing happens.
            /// </summary>
            public void LinkClicked(string url)
            {
                var handlers = Owner.LinkClicked;
                if (handlers != null)
                    handlers(url);
            }
        }
    }
}
