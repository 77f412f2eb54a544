/*
 * Wraps StatusBarViewModule as a standalone React view. Its four events are forwarded to the
 * module; three of them return the eSpace info, login info and status message the module is asked
 * for. Its five methods forward refresh and save notices to the module, which passes them on by
 * name. View exposes one adapter created on first read.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class StatusBarView : ExtendedReactView, IStatusBarViewModule
    {

        private IStatusBarView view;
        public IStatusBarView View
        {
            get
            {
                return view ?? (view = new StatusBarViewAdapter(this));
            }
        }

        public StatusBarView() : base(new StatusBarViewModule()) { }

        /// <summary>
        /// The cast matches the StatusBarViewModule passed in the constructor.
        /// </summary>
        protected new StatusBarViewModule MainModule { get { return (StatusBarViewModule) base.MainModule; } }

        /// <summary>
        /// A handler added here sits on the module's event, so the module's Properties object
        /// reaches it when eSpace info is requested.
        /// </summary>
        public event StatusBarViewGetESpaceInfoEventHandler GetESpaceInfo
        {
            add => MainModule.GetESpaceInfo += value;
            remove => MainModule.GetESpaceInfo -= value;
        }
        public event StatusBarViewGetLoginInfoEventHandler GetLoginInfo
        {
            add => MainModule.GetLoginInfo += value;
            remove => MainModule.GetLoginInfo -= value;
        }
        public event StatusBarViewGetStatusMessageEventHandler GetStatusMessage
        {
            add => MainModule.GetStatusMessage += value;
            remove => MainModule.GetStatusMessage -= value;
        }
        public event StatusBarViewLoginInfoClickedEventHandler LoginInfoClicked
        {
            add => MainModule.LoginInfoClicked += value;
            remove => MainModule.LoginInfoClicked -= value;
        }
        /// <summary>
        /// None of these methods takes data; each sends a bare method name through the module.
        /// </summary>
        public void RefreshESpaceInfo()
        {
            MainModule.RefreshESpaceInfo();
        }
        public void RefreshLoginInfo()
        {
            MainModule.RefreshLoginInfo();
        }
        public void RefreshStatusMessage()
        {
            MainModule.RefreshStatusMessage();
        }
        /// <summary>
        /// SaveStarted and SaveCompleted are independent calls, and no state pairs them here.
        /// </summary>
        public void SaveCompleted()
        {
            MainModule.SaveCompleted();
        }
        public void SaveStarted()
        {
            MainModule.SaveStarted();
        }
    }

}
