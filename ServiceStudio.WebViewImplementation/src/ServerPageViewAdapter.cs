/*
 * Gives the server page adapter its constructors and builds inner views. It registers a new module
 * under a generated id, then loads that same id.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    internal partial class ServerPageViewAdapter
    {
        public ServerPageViewAdapter(ServerPageView view) : base(view)
        {
        }

        public ServerPageViewAdapter(IServerPageViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }
        /// <summary>
        /// Numbers inner views for this adapter instance only. One counter is shared by all inner
        /// view types.
        /// </summary>
        private long counter;

        T IServerPageView.CreateInnerView<T>()
        {
            // Post-increment uses the current value first. For a type named Foo followed by one
            // named Bar, the ids are server-page-Foo-0 and server-page-Bar-1.
            var viewId = "server-page-" + typeof(T).Name + "-" + (counter++);
            var subView = ViewRegistry.NewModule<T>(Component, viewId);
            Component.LoadInnerView(viewId);
            return subView;
        }
        string IWebView.ViewName => ViewName;
    }

}
