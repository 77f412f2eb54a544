/*
 * A view control built over a new ExecutedSQLViewModule. It forwards the info-request event and
 * the update call to that module. It also offers an adapter as IExecutedSQLView, created on first
 * use and then reused, which wraps this whole view.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    using ReactViewControl;
    using ServiceStudio.WebViewImplementation.Framework;
    public class ExecutedSQLView : ExtendedReactView, IExecutedSQLViewModule
    {

        private IExecutedSQLView view;

        public IExecutedSQLView View =>
                    this.view  ?? (view = new ExecutedSQLViewAdapter(this));

        public ExecutedSQLView() : base(new ExecutedSQLViewModule())
        {
        }

        /// <summary>
        /// Casts the base module. The cast holds because the constructor always supplies an
        /// ExecutedSQLViewModule.
        /// </summary>
        protected new ExecutedSQLViewModule MainModule => (ExecutedSQLViewModule)base.MainModule;

        public event ExecutedSQLViewGetExecutedSQLInfoEventHandler GetExecutedSQLInfo
        {
            add => MainModule.GetExecutedSQLInfo += value;
            remove => MainModule.GetExecutedSQLInfo -= value;
        }

        public void UpdateExecutedSQLInfo()
        {
            // Goes through the module so that the script receives the "updateExecutedSQLInfo"
            // call.
            this.MainModule.UpdateExecutedSQLInfo();
        }
    }
}
