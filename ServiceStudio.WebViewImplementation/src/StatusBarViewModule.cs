/*
 * Hosts the status bar view module. Outgoing calls (three refreshes and two save notices) go to
 * the script module by name through ExecutionEngine.ExecuteMethod, with no arguments. Incoming
 * calls reach the nested Properties object, which answers the three Get requests from the managed
 * events and raises LoginInfoClicked. There are no initial properties, and one adapter per module
 * is cached after first use.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IStatusBarViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IStatusBarViewModule
    {
    }

    public class StatusBarViewModule : ViewModuleContainer, IStatusBarViewModuleReact
    {
        private IStatusBarView view;

        public virtual IStatusBarView View
        {
            get { return GetViewAdapter(""); }
        }

        /// <summary>
        /// Only the first call's viewName counts; later calls return the cached adapter whatever
        /// name is passed.
        /// </summary>
        internal IStatusBarView GetViewAdapter(string viewName)
        {
            return view ?? (view = new StatusBarViewAdapter(this, viewName));
        }

        /// <summary>
        /// With no subscriber, GetESpaceInfo and GetLoginInfo yield their type's default (null for
        /// a reference type), and GetStatusMessage yields null.
        /// </summary>
        public event StatusBarViewGetESpaceInfoEventHandler GetESpaceInfo;
        public event StatusBarViewGetLoginInfoEventHandler GetLoginInfo;
        public event StatusBarViewGetStatusMessageEventHandler GetStatusMessage;
        public event StatusBarViewLoginInfoClickedEventHandler LoginInfoClicked;

        /// <summary>
        /// Script method names are camelCase copies of the C# names, passed as plain strings.
        /// </summary>
        public void RefreshESpaceInfo()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshESpaceInfo");
        }

        public void RefreshLoginInfo()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshLoginInfo");
        }

        public void RefreshStatusMessage()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshStatusMessage");
        }

        public void SaveCompleted()
        {
            ExecutionEngine.ExecuteMethod(this, "saveCompleted");
        }

        public void SaveStarted()
        {
            ExecutionEngine.ExecuteMethod(this, "saveStarted");
        }

        protected override string MainJsSource
        {
            get
            {
                return "/ServiceStudio.WebViewImplementation/Generated/StatusBar.view.js";
            }
        }

        protected override string NativeObjectName { get { return "StatusBarView"; } }

        protected override string ModuleName { get { return "StatusBar.view"; } }

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// One name per IProperties method, in the same order as the interface.
        /// </summary>
        protected override string[] Events
        {
            get
            {
                return new string[]{"getESpaceInfo","getLoginInfo","getStatusMessage","loginInfoClicked"};
            }
        }

        internal interface IProperties
        {
            StatusBarESpaceInfo GetESpaceInfo();
            StatusBarLoginInfo GetLoginInfo();
            string GetStatusMessage();
            void LoginInfoClicked();
        }

        class Properties : IProperties
        {

            /// <summary>
            /// Properties keeps only its owner and reads each event from it at call time, so
            /// handlers added after creation are still raised.
            /// </summary>
            protected StatusBarViewModule Owner { get; }

            public Properties(StatusBarViewModule owner)
            {
                Owner = owner;
            }

            public StatusBarESpaceInfo GetESpaceInfo()
            {
                var handlers = Owner.GetESpaceInfo;
                // Left at the default when no handler is attached. With several handlers, only the
                // last result is returned.
                var result = default(StatusBarESpaceInfo);
                if (handlers != null)
                {
                    result = handlers();
                }

                return result;
            }

            public StatusBarLoginInfo GetLoginInfo()
            {
                var handlers = Owner.GetLoginInfo;
                var result = default(StatusBarLoginInfo);
                if (handlers != null)
                {
                    result = handlers();
                }

                return result;
            }

            public string GetStatusMessage()
            {
                var handlers = Owner.GetStatusMessage;
                // With no handler attached, the caller gets null, not an empty string.
                var result = default(string);
                if (handlers != null)
                {
                    result = handlers();
                }

                return result;
            }

            public void LoginInfoClicked()
            {
                // Copying to a local keeps the null test and the call on the same delegate, even
                // if a handler is removed in between.
                var handlers = Owner.LoginInfoClicked;
                if (handlers != null)
                    handlers();
            }
        }
    }
}
