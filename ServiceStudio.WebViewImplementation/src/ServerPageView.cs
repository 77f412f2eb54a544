/*
 * Hosts a server-page React view and forwards its whole public surface to the ServerPageViewModule
 * created in the constructor. Event subscriptions, both flags, the loading and refresh commands
 * and the three child views all go straight to that module. This class keeps only a lazily created
 * ServerPageViewAdapter. LoadInnerView passes the inner view name through untouched.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class ServerPageView : ExtendedReactView, IServerPageViewModule
    {
        private IServerPageView view = null!;
        /// <summary>
        /// The adapter is created on the first read and reused after that.
        /// </summary>
        public IServerPageView View => view ?? (view = new ServerPageViewAdapter(this));

        public ServerPageView() : base(new ServerPageViewModule()){}

        /// <summary>
        /// The typed cast relies on the constructor having passed a ServerPageViewModule to the
        /// base.
        /// </summary>
        protected new ServerPageViewModule MainModule => (ServerPageViewModule) base.MainModule;

        public event ServerPageViewConnectEventHandler? Connect
        {
            add { MainModule.Connect += value; }
            remove { MainModule.Connect -= value; }
        }
        
        public event ServerPageViewGetServerPageInfoEventHandler? GetServerPageInfo
        {
            add { MainModule.GetServerPageInfo += value; }
            remove { MainModule.GetServerPageInfo -= value; }
        }
        
        public event ServerPageViewViewReadyEventHandler? ViewReady
        {
            add { MainModule.ViewReady += value; }
            remove { MainModule.ViewReady -= value; }
        }
        
        /// <summary>
        /// The value is stored on the module; this property keeps no copy.
        /// </summary>
        public bool IsStatusBarEnabled
        {
            get => MainModule.IsStatusBarEnabled;
            set => MainModule.IsStatusBarEnabled = value;
        }
        
        public bool ShouldRenderConferenceAnnouncement
        {
            get => MainModule.ShouldRenderConferenceAnnouncement;
            set => MainModule.ShouldRenderConferenceAnnouncement = value;
        }
        
        /// <summary>
        /// This command and those below are forwarded to the module unchanged, with no checks here.
        /// </summary>
        public void Refresh()
        {
            MainModule.Refresh();
        }
        
        public void ResetBusyCursor()
        {
            MainModule.ResetBusyCursor();
        }
        
        public void StartLoading(string loadingMessage)
        {
            MainModule.StartLoading(loadingMessage);
        }
        
        public void StopLoading()
        {
            MainModule.StopLoading();
        }
        
        public void SetInitialState()
        {
            MainModule.SetInitialState();
        }
        
        public void LoadInnerView(string viewName)
        {
            MainModule.LoadInnerView(viewName);
        }
        
        /// <summary>
        /// The child views come from the module, so the view and the module report the same
        /// children.
        /// </summary>
        public ITopPaneViewModule TopPane => MainModule.TopPane;
        public IConferenceAnnouncementViewModule ConferenceAnnouncement => MainModule.ConferenceAnnouncement;
        public IStatusBarViewModule StatusBar => MainModule.StatusBar;
    }
}
