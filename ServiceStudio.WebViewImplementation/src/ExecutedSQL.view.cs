/*
 * Builds the host side of the executed-SQL script module. When the script raises
 * getExecutedSQLInfo, the Properties object calls the GetExecutedSQLInfo handler and returns its
 * ExecutedSQLInfo to the script. UpdateExecutedSQLInfo goes the other way and asks the script to
 * run updateExecutedSQLInfo. This module does not override PropertiesValues, so it sends no
 * initial properties of its own. The adapter is created on first request and cached.
 */
namespace ServiceStudio.WebViewImplementation
{
    using ReactViewControl;
    using ServiceStudio.View;

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IExecutedSQLViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IExecutedSQLViewModule
    {
    }

    public class ExecutedSQLViewModule : ViewModuleContainer, IExecutedSQLViewModuleReact
    {
        private IExecutedSQLView view;

        public virtual IExecutedSQLView View => GetViewAdapter(string.Empty);

        /// <summary>
        /// The first call fixes the adapter and its view name. Later calls return that same
        /// adapter.
        /// </summary>
        internal IExecutedSQLView GetViewAdapter(string viewName)
        {
            return this.view ??
                (this.view = new ExecutedSQLViewAdapter(this, viewName));
        }
        public event ExecutedSQLViewGetExecutedSQLInfoEventHandler GetExecutedSQLInfo;

        public void UpdateExecutedSQLInfo()
        {
            // The string must match a method the script exposes. No arguments are sent.
            ExecutionEngine.ExecuteMethod(this, "updateExecutedSQLInfo");
        }

        protected override string MainJsSource
        {
            get { return "/ServiceStudio.WebViewImplementation/Generated/ExecutedSQL.view.js"; }
        }

        protected override string NativeObjectName
        {
            get { return "ExecutedSQLView"; }
        }

        protected override string ModuleName
        {
            get { return "ExecutedSQL.view"; }
        }

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        protected override string[] Events
        {
            // The only event is a request that returns data and expects an answer from the host.
            get { return new string[] {@"getExecutedSQLInfo"}; }
        }

        internal interface IProperties
        {
            ExecutedSQLInfo GetExecutedSQLInfo();

        }

        private class Properties : IProperties
        {
            protected ExecutedSQLViewModule Owner { get; }

            public Properties(ExecutedSQLViewModule owner)
            {
                this.Owner = owner;
            }

            public ExecutedSQLInfo GetExecutedSQLInfo()
            {
                // With no handler, the script receives default(ExecutedSQLInfo). With several
                // handlers, the last one's result is used.
                return this.Owner.GetExecutedSQLInfo?.Invoke() ?? default(ExecutedSQLInfo);
            }
        }
    }
}
