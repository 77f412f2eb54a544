/*
 * Hosts the feature-toggles debug menu as a React view control. It passes event subscriptions and
 * the pending-updates query straight through to the module created in the constructor.
 */
namespace ServiceStudio.WebViewImplementation
{
    public class FeatureTogglesDebugMenuView : ServiceStudio.WebViewImplementation.Framework.ExtendedReactView, ServiceStudio.View.IFeatureTogglesDebugMenuViewModule
    {
        private ServiceStudio.View.IFeatureTogglesDebugMenuView view;

        public ServiceStudio.View.IFeatureTogglesDebugMenuView View => this.view ?? (this.view = new FeatureTogglesDebugMenuViewAdapter(this));

        public FeatureTogglesDebugMenuView() : base(new FeatureTogglesDebugMenuViewModule())
        {
        }

        protected FeatureTogglesDebugMenuViewModule MainModule => (FeatureTogglesDebugMenuViewModule)base.MainModule;

        /// <summary>
        /// Subscribing here adds the handler to the module's own event, so the module's callback
        /// sees it. Removing works the same way.
        /// </summary>
        public event ServiceStudio.View.FeatureTogglesDebugMenuViewGetInitialFeatureKeyValuePairsEventHandler GetInitialFeatureKeyValuePairs
        {
            add {
                this.MainModule.GetInitialFeatureKeyValuePairs += value;
            }
            remove {
                this.MainModule.GetInitialFeatureKeyValuePairs -= value;
            }
        }

        /// <summary>
        /// The result comes from the script side, through the module.
        /// </summary>
        public ServiceStudio.View.FeatureKeyValuePair[] GetPendingUpdates()
        {
            return this.MainModule.GetPendingUpdates();
        }
    }
}
