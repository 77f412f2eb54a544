/*
 * Defines the script-backed module behind the feature-toggles debug menu. The script side pulls
 * the starting key-value pairs through the Properties callback, which raises the
 * GetInitialFeatureKeyValuePairs event. The host pulls edits back by evaluating getPendingUpdates
 * on the script. A single adapter over the module is created lazily.
 */
namespace ServiceStudio.WebViewImplementation
{
    public interface IFeatureTogglesDebugMenuViewModuleReact : ReactViewControl.IViewModule
    {
    }

    public class FeatureTogglesDebugMenuViewModule : ReactViewControl.ViewModuleContainer, global::ServiceStudio.WebViewImplementation.IFeatureTogglesDebugMenuViewModuleReact, ServiceStudio.View.IFeatureTogglesDebugMenuViewModule
    {
        private ServiceStudio.View.IFeatureTogglesDebugMenuView view;

        public virtual ServiceStudio.View.IFeatureTogglesDebugMenuView View => this.GetViewAdapter("");

        /// <summary>
        /// Caches the first adapter, so the viewName given on later calls is ignored.
        /// </summary>
        internal ServiceStudio.View.IFeatureTogglesDebugMenuView GetViewAdapter(string viewName)
        {
            return this.view ?? (this.view = new FeatureTogglesDebugMenuViewAdapter((global::ServiceStudio.WebViewImplementation.IFeatureTogglesDebugMenuViewModuleReact)this, viewName));
        }

        public event ServiceStudio.View.FeatureTogglesDebugMenuViewGetInitialFeatureKeyValuePairsEventHandler GetInitialFeatureKeyValuePairs;

        public ServiceStudio.View.FeatureKeyValuePair[] GetPendingUpdates()
        {
            // Evaluates the script method getPendingUpdates for this module and returns its result
            // typed as a FeatureKeyValuePair array.
            return this.ExecutionEngine.EvaluateMethod<ServiceStudio.View.FeatureKeyValuePair[]>(this, "getPendingUpdates");
        }

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/FeatureTogglesDebugMenu.view.js";

        protected override string NativeObjectName => "FeatureTogglesDebugMenu";

        protected override string ModuleName => "FeatureTogglesDebugMenu.view";

        protected override object CreateNativeObject()
        {
            return new FeatureTogglesDebugMenuViewModule.Properties(this);
        }

        /// <summary>
        /// Camel-case name of the callback that Properties exposes.
        /// </summary>
        protected override string[] Events => new string[] {
            "getInitialFeatureKeyValuePairs"
        };

        public FeatureTogglesDebugMenuViewModule()
        {
        }

        private class Properties : FeatureTogglesDebugMenuViewModule.IProperties
        {
            protected FeatureTogglesDebugMenuViewModule Owner { get; }

            public Properties(FeatureTogglesDebugMenuViewModule owner)
            {
                this.Owner = owner;
            }

            /// <summary>
            /// Returns null when nothing is subscribed. With several handlers, the value of the
            /// last one invoked is returned.
            /// </summary>
            public ServiceStudio.View.FeatureKeyValuePair[] GetInitialFeatureKeyValuePairs() => this.Owner.GetInitialFeatureKeyValuePairs?.Invoke();
        }

        internal interface IProperties
        {
            ServiceStudio.View.FeatureKeyValuePair[] GetInitialFeatureKeyValuePairs();
        }
    }
}
