/*
 * Hosts the server page view module. Commands from managed code go to the script module by name
 * through ExecutionEngine.ExecuteMethod. Calls coming back reach the nested Properties object
 * built by CreateNativeObject, which raises the matching managed event. Events and
 * PropertiesValues give the event names and the current flag values. The three child panes are
 * requested by fixed names through GetOrAddChildView, and one adapter per module is created lazily
 * and cached in view.
 */
using ReactViewControl;
using ServiceStudio.View;
using System.Collections.Generic;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IServerPageViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IServerPageViewModule
    {
    }

    public class ServerPageViewModule : ViewModuleContainer, IServerPageViewModuleReact
    {
        private IServerPageView view;

        public virtual IServerPageView View
        {
            get { return GetViewAdapter(""); }
        }

        /// <summary>
        /// Only the first call's viewName is used, because the adapter is then cached. View passes
        /// an empty name, so if View is read first, a later GetViewAdapter call with any name
        /// returns the adapter built with the empty name.
        /// </summary>
        internal IServerPageView GetViewAdapter(string viewName)
        {
            return view ?? (view = new ServerPageViewAdapter(this, viewName));
        }

        /// <summary>
        /// Raised only from Properties. With no subscriber, Connect and ViewReady calls do nothing
        /// and GetServerPageInfo returns the default value.
        /// </summary>
        public event ServerPageViewConnectEventHandler Connect;
        public event ServerPageViewGetServerPageInfoEventHandler GetServerPageInfo;
        public event ServerPageViewViewReadyEventHandler ViewReady;

        /// <summary>
        /// Plain auto-properties: setting one sends nothing by itself. Their values are read into
        /// PropertiesValues.
        /// </summary>
        public bool IsStatusBarEnabled { get; set; }

        public bool ShouldRenderConferenceAnnouncement { get; set; }

        /// <summary>
        /// The script method name is passed as a plain string, so a rename on the script side has
        /// to be mirrored here.
        /// </summary>
        public void Refresh()
        {
            ExecutionEngine.ExecuteMethod(this, "refresh");
        }

        public void ResetBusyCursor()
        {
            ExecutionEngine.ExecuteMethod(this, "resetBusyCursor");
        }

        /// <summary>
        /// The loading message goes along as the single argument after the method name.
        /// </summary>
        public void StartLoading(string loadingMessage)
        {
            ExecutionEngine.ExecuteMethod(this, "startLoading",
                loadingMessage
            );
        }

        public void StopLoading()
        {
            ExecutionEngine.ExecuteMethod(this, "stopLoading");
        }

        public void SetInitialState()
        {
            ExecutionEngine.ExecuteMethod(this, "setInitialState");
        }

        public void LoadInnerView(string viewName)
        {
            ExecutionEngine.ExecuteMethod(this, "loadInnerView",
                viewName
            );
        }

        /// <summary>
        /// Each pane is requested by a fixed child name (topPane, conferenceAnnouncement,
        /// statusBar) on every read. The getter keeps no reference of its own.
        /// </summary>
        public ITopPaneViewModule TopPane { get { return GetOrAddChildView<TopPaneViewModule>("topPane"); } }

        public IConferenceAnnouncementViewModule ConferenceAnnouncement { get { return GetOrAddChildView<ConferenceAnnouncementViewModule>("conferenceAnnouncement"); } }

        public IStatusBarViewModule StatusBar { get { return GetOrAddChildView<StatusBarViewModule>("statusBar"); } }

        /// <summary>
        /// The script path, ModuleName and NativeObjectName are fixed strings tied to the generated
        /// ServerPage view script.
        /// </summary>
        protected override string MainJsSource
        {
            get
            {
                return "/ServiceStudio.WebViewImplementation/Generated/ServerPage.view.js";
            }
        }

        protected override string NativeObjectName { get { return "ServerPageView"; } }

        protected override string ModuleName { get { return "ServerPage.view"; } }

        /// <summary>
        /// Builds a Properties bound to this module. It reads each event from the owner at call
        /// time, so subscriptions made later still take effect.
        /// </summary>
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// Event names in camelCase, one per IProperties method, in the same order as the
        /// interface.
        /// </summary>
        protected override string[] Events
        {
            get
            {
                return new string[]{"connect","getServerPageInfo","viewReady"};
            }
        }

        /// <summary>
        /// Built anew on every read from the current flag values, so a change to either property
        /// shows up the next time this is read.
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues
        {
            get
            {
                return new[] {
                    new KeyValuePair<string, object>("isStatusBarEnabled", IsStatusBarEnabled),
                    new KeyValuePair<string, object>("shouldRenderConferenceAnnouncement", ShouldRenderConferenceAnnouncement),
                };
            }
        }

        internal interface IProperties
        {
            void Connect();
            ServerPageInfo GetServerPageInfo();
            void ViewReady();
        }

        /// <summary>
        /// Each method copies the owner's event delegate into a local before testing it for null.
        /// An unsubscribe between the test and the call therefore cannot cause a null reference.
        /// </summary>
        class Properties : IProperties
        {

            protected ServerPageViewModule Owner { get; }

            public Properties(ServerPageViewModule owner)
            {
                Owner = owner;
            }

            public void Connect()
            {
                var handlers = Owner.Connect;
                if (handlers != null)
                    handlers();
            }

            public ServerPageInfo GetServerPageInfo()
            {
                var handlers = Owner.GetServerPageInfo;
                // With no subscriber the result is default(ServerPageInfo), which is null if that
                // is a reference type. With several subscribers, the multicast delegate returns
                // only the last handler's value.
                var result = default(ServerPageInfo);
                if (handlers != null)
                {
                    result = handlers();
                }

                return result;
            }

            public void ViewReady()
            {
                var handlers = Owner.ViewReady;
                if (handlers != null)
                    handlers();
            }
        }
    }
}
