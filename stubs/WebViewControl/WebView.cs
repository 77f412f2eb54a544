// Stand-in for the maker's WebViewControl.WebView (not used here): an Avalonia control where the embedded browser would
// be. There is no browser engine, so it shows nothing: once it is in the visual tree with an Address, it asks
// BeforeNavigate and, unless the request is cancelled, reports LoadFailed for that address. Scripts and objects handed
// to it reach no page.
using System;
using System.Collections.Generic;
using System.Drawing;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;
using ServiceStudio.Common;

namespace WebViewControl
{
    public delegate void BeforeNavigateEventHandler(Request request);
    public delegate void NavigatedEventHandler(string url, string frameName);
    public delegate void LoadFailedEventHandler(string url, int errorCode, string frameName);
    public delegate void JavascriptContextCreatedEventHandler(string frameName);
    public delegate void UnhandledAsyncExceptionEventHandler(UnhandledAsyncExceptionEventArgs e);

    public class WebView : Control, IDisposable
    {
        /// <summary>Error code reported by LoadFailed: no engine is there to load the address.</summary>
        private const int NoEngineErrorCode = -2; // chosen: the tree holds no value for this

        private readonly Dictionary<string, object> javascriptObjects = new Dictionary<string, object>();
        private string address;
        private bool navigationPending;
        private bool isAttached;
        private bool isDisposing;

        public static GlobalSettings Settings { get; } = new GlobalSettings();

        /// <summary>Raised for every web view created, before it is used.</summary>
        public static event Action<WebView> GlobalWebViewInitialized;

        public event BeforeNavigateEventHandler BeforeNavigate;
        public event NavigatedEventHandler Navigated;
        public event LoadFailedEventHandler LoadFailed;
        public event JavascriptContextCreatedEventHandler JavascriptContextCreated;
        public event UnhandledAsyncExceptionEventHandler UnhandledAsyncException;

        public WebView()
        {
            GlobalWebViewInitialized?.Invoke(this);
        }

        public ProxyAuthentication ProxyAuthentication { get; set; }

        public bool AllowDeveloperTools { get; set; }

        public string Address
        {
            get => address;
            set
            {
                address = value;
                navigationPending = !string.IsNullOrEmpty(value);
                if (navigationPending && isAttached)
                {
                    Dispatcher.UIThread.Post(Navigate);
                }
            }
        }

        /// <summary>Objects registered for the page's scripts; no page exists to call them.</summary>
        public void RegisterJavascriptObject(string name, object objectToBind)
        {
            javascriptObjects[name] = objectToBind;
        }

        /// <summary>No page runs scripts, so the script is dropped.</summary>
        public void ExecuteScript(string script)
        {
        }

        /// <summary>There are no developer tools without a browser engine.</summary>
        public void ShowDeveloperTools()
        {
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            isAttached = true;
            if (navigationPending)
            {
                Dispatcher.UIThread.Post(Navigate);
            }
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnDetachedFromVisualTree(e);
            isAttached = false;
        }

        private void Navigate()
        {
            if (!navigationPending || isDisposing)
            {
                return;
            }
            navigationPending = false;

            var url = address;
            var request = new Request(url);
            BeforeNavigate?.Invoke(request);
            if (!request.IsCancelled)
            {
                LoadFailed?.Invoke(url, NoEngineErrorCode, string.Empty);
            }
        }

        public void Dispose()
        {
            isDisposing = true;
            navigationPending = false;
            javascriptObjects.Clear();
        }

        /// <summary>Settings shared by every web view.</summary>
        public class GlobalSettings
        {
            /// <summary>Off-screen rendering of the engine.</summary>
            public bool OsrEnabled { get; set; }

            public Color BackgroundColor { get; set; } = Color.White;
        }
    }

    public class UnhandledAsyncExceptionEventArgs : EventArgs
    {
        public UnhandledAsyncExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }

        public bool Handled { get; set; }
    }
}
