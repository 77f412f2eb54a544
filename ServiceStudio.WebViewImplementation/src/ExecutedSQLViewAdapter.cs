/*
 * Presents an executed-SQL module or view as IExecutedSQLView. It forwards the info-request
 * subscription and the update call to the Component from the ViewAdapter base. The adapter holds
 * no fields of its own, so handlers attached here are the ones the module invokes.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    class ExecutedSQLViewAdapter : ViewAdapter<IExecutedSQLViewModuleReact>, IExecutedSQLView
    {

        public ExecutedSQLViewAdapter(ExecutedSQLView view) : base(view)
        {
        }

        public ExecutedSQLViewAdapter(IExecutedSQLViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        public IExecutedSQLView View => this;

        public event ExecutedSQLViewGetExecutedSQLInfoEventHandler GetExecutedSQLInfo
        {
            add => Component.GetExecutedSQLInfo += value;
            remove => Component.GetExecutedSQLInfo -= value;
        }

        /// <summary>
        /// Forwarded to the module, which makes the script call.
        /// </summary>
        public void UpdateExecutedSQLInfo()
        {
            Component.UpdateExecutedSQLInfo();
        }

        /// <summary>
        /// Maps IWebView.ViewName to the base's name.
        /// </summary>
        string IWebView.ViewName => ViewName;
    }
}
