/*
 * Hosts the find-and-replace view as a React view control. It relays two events to the module
 * created in the constructor: one reports edited search settings and one supplies the starting
 * settings.
 */
namespace ServiceStudio.WebViewImplementation
{
    public class FindAndReplaceView : ServiceStudio.WebViewImplementation.Framework.ExtendedReactView, ServiceStudio.View.IFindAndReplaceViewModule
    {
        private ServiceStudio.View.IFindAndReplaceView view;

        public ServiceStudio.View.IFindAndReplaceView View => this.view ?? (this.view = new FindAndReplaceViewAdapter(this));

        public FindAndReplaceView() : base(new FindAndReplaceViewModule())
        {
        }

        protected FindAndReplaceViewModule MainModule => (FindAndReplaceViewModule)base.MainModule;

        /// <summary>
        /// Handlers go onto the module's event, so they run when the module's callback reports a
        /// change.
        /// </summary>
        public event ServiceStudio.View.FindAndReplaceViewInfoChangedEventHandler InfoChanged
        {
            add {
                this.MainModule.InfoChanged += value;
            }
            remove {
                this.MainModule.InfoChanged -= value;
            }
        }

        /// <summary>
        /// Same relay for the initial-info request.
        /// </summary>
        public event ServiceStudio.View.FindAndReplaceViewGetInitialInfoEventHandler GetInitialInfo
        {
            add {
                this.MainModule.GetInitialInfo += value;
            }
            remove {
                this.MainModule.GetInitialInfo -= value;
            }
        }
    }
}
