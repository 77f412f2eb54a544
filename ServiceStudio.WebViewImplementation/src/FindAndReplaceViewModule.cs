/*
 * Defines the script-backed module behind find-and-replace. The script calls the Properties
 * object: InfoChanged forwards the current search text, replacement, and the case, whole-word and
 * local-scope flags to subscribers. GetInitialInfo asks subscribers for the starting values. The
 * module also builds one lazily cached adapter over itself.
 */
namespace ServiceStudio.WebViewImplementation
{
    public interface IFindAndReplaceViewModuleReact : ReactViewControl.IViewModule
    {
    }

    public class FindAndReplaceViewModule : ReactViewControl.ViewModuleContainer, global::ServiceStudio.WebViewImplementation.IFindAndReplaceViewModuleReact, ServiceStudio.View.IFindAndReplaceViewModule
    {
        private ServiceStudio.View.IFindAndReplaceView view;

        public virtual ServiceStudio.View.IFindAndReplaceView View => this.GetViewAdapter("");

        /// <summary>
        /// Returns the cached adapter once it is built, ignoring the viewName of later calls.
        /// </summary>
        internal ServiceStudio.View.IFindAndReplaceView GetViewAdapter(string viewName)
        {
            return this.view ?? (this.view = new FindAndReplaceViewAdapter((global::ServiceStudio.WebViewImplementation.IFindAndReplaceViewModuleReact)this, viewName));
        }

        public event ServiceStudio.View.FindAndReplaceViewInfoChangedEventHandler InfoChanged;
        public event ServiceStudio.View.FindAndReplaceViewGetInitialInfoEventHandler GetInitialInfo;

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/FindAndReplace.view.js";

        protected override string NativeObjectName => "FindAndReplaceView";

        protected override string ModuleName => "FindAndReplace.view";

        protected override object CreateNativeObject()
        {
            return new FindAndReplaceViewModule.Properties(this);
        }

        /// <summary>
        /// Camel-case names of the two callbacks Properties exposes, in the same order as its
        /// methods.
        /// </summary>
        protected override string[] Events => new string[] {
            "infoChanged",
            "getInitialInfo"
        };

        public FindAndReplaceViewModule()
        {
        }

        private class Properties : FindAndReplaceViewModule.IProperties
        {
            protected FindAndReplaceViewModule Owner { get; }

            public Properties(FindAndReplaceViewModule owner)
            {
                this.Owner = owner;
            }

            public void InfoChanged(string findText, string replaceText, bool matchCase, bool matchWholeWord, bool localScopeSelected)
            {
                // With nothing subscribed, the change is dropped. Each subscriber gets the five
                // values in the order received.
                if (this.Owner.InfoChanged != null) this.Owner.InfoChanged(findText, replaceText, matchCase, matchWholeWord, localScopeSelected);
            }

            public ServiceStudio.View.FindAndReplaceViewInfo GetInitialInfo()
            {
                var __result = default(ServiceStudio.View.FindAndReplaceViewInfo);
                // With no subscriber, the default FindAndReplaceViewInfo is returned. With
                // several, the last handler's result is returned.
                if (this.Owner.GetInitialInfo != null) __result = this.Owner.GetInitialInfo();
                return __result;
            }
        }

        internal interface IProperties
        {
            /// <summary>
            /// Members the script side calls back into.
            /// </summary>
            void InfoChanged(string findText, string replaceText, bool matchCase, bool matchWholeWord, bool localScopeSelected);
            ServiceStudio.View.FindAndReplaceViewInfo GetInitialInfo();
        }
    }
}
