/*
 * Hosts a server page as a top-level tab view: it loads its XAML, wraps the inner ServerPageView,
 * and forwards most events and calls to that view's View object. It owns a contextual dispatcher
 * that is created in the constructor, handed to the inner view, and disposed after it.
 * Command-line requests and ExecuteInContext calls run through that dispatcher. Captions and tool
 * tips go through the TabHeaderInfo passed in. A hidden WebView applies proxy credentials; it is
 * rebuilt when proxy settings change and removed after it navigates or fails to load, and the
 * Settings handler that drives this is registered at construction and removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using ContextualDispatcher;
using BridaNia.GuidedTour.Framework;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.ContextualDispatcher;
using ServiceStudio.WebViewImplementation.Framework;
using WebViewControl;

namespace ServiceStudio.WebViewImplementation
{
    internal class ServerPageTopLevelView : AbstractExtendedTopLevelView, IServerPageTopLevelView
    {
        #region XAML controls
        /// <summary>
        /// Found by name after the XAML loads; it stays null when the parameterless constructor is
        /// used, which only the Try and Focus methods tolerate through null-conditional access.
        /// </summary>
        private readonly ServerPageView serverPageView;
        /// <summary>
        /// Looked up the first time the hidden web view is built, then reused for every later
        /// rebuild.
        /// </summary>
        private Decorator dummyBrowserViewWrapper;
        #endregion

        #region Avalonia Workaround
        private const string DummyAddress = "some.dummy.invalid.address";
        /// <summary>
        /// Non-null only while a hidden load is under way; each rebuild disposes the previous
        /// instance first.
        /// </summary>
        private WebView? dummyWebView;
        #endregion

        #region Private Data

        private readonly IContextualDispatcher contextualDispatcher;

        private TabHeaderInfo tabHeader;

        #endregion

        #region Events

        /// <summary>
        /// Except for ToolTipRequested and CommandLineRequested, subscriptions are passed straight
        /// to the inner view, so the handlers are held there and not on this object.
        /// </summary>
        public override event Action Activated
        {
            add { this.serverPageView.View.Activated += value; }
            remove { this.serverPageView.View.Activated -= value; }
        }

        public override event Func<ShortcutKey, bool> KeyPressed
        {
            add { this.serverPageView.View.KeyPressed += value; }
            remove { this.serverPageView.View.KeyPressed -= value; }
        }

        public override event Func<ShortcutKey, bool> ShouldBeHandledByNativeMenu
        {
            add { this.serverPageView.View.ShouldBeHandledByNativeMenu += value; }
            remove { this.serverPageView.View.ShouldBeHandledByNativeMenu -= value; }
        }

        public override event Func<IEnumerable<InteractionItem>> ContextMenuOpening
        {
            add { this.serverPageView.View.ContextMenuOpening += value; }
            remove { this.serverPageView.View.ContextMenuOpening -= value; }
        }

        public override event Action ContextMenuOpened
        {
            add { this.serverPageView.View.ContextMenuOpened += value; }
            remove { this.serverPageView.View.ContextMenuOpened -= value; }
        }

        public override event Action ContextMenuClosed
        {
            add { this.serverPageView.View.ContextMenuClosed += value; }
            remove { this.serverPageView.View.ContextMenuClosed -= value; }
        }

        public override event Action TextSelectionStarted
        {
            add { this.serverPageView.View.TextSelectionStarted += value; }
            remove { this.serverPageView.View.TextSelectionStarted -= value; }
        }

        public override event Action TextSelectionEnded
        {
            add { this.serverPageView.View.TextSelectionEnded += value; }
            remove { this.serverPageView.View.TextSelectionEnded -= value; }
        }

        public override event DragStartRequestedEventHandler DragStartRequested
        {
            // The cast reaches the drag events through the inner view's IView interface.
            add { ((IView)this.serverPageView.View!).DragStartRequested += value; }
            remove { ((IView)this.serverPageView.View!).DragStartRequested -= value; }
        }

        public override event DragDropRequestedEventHandler DragDropRequested
        {
            add { ((IView)this.serverPageView.View!).DragDropRequested += value; }
            remove { ((IView)this.serverPageView.View!).DragDropRequested -= value; }
        }

        public override event Func<PresenterContext> PresenterContextRequested
        {
            add { this.serverPageView.View!.PresenterContextRequested += value; }
            remove { this.serverPageView.View!.PresenterContextRequested -= value; }
        }

        public override event Action ViewStateChanged
        {
            add { this.serverPageView.View.ViewStateChanged += value; }
            remove { this.serverPageView.View.ViewStateChanged -= value; }
        }

        public override event Func<string> ToolTipRequested
        {
            // Stored here because the tab header, not the inner view, asks for tool tips; the
            // constructor wires the header to this field.
            add { this.toolTipRequested += value; }
            remove { this.toolTipRequested -= value; }
        }
        private Func<string> toolTipRequested;

        public override event Action<string[]> CommandLineRequested
        {
            // Stored here and raised only by RaiseCommandLineRequested, through the contextual
            // dispatcher.
            add { this.commandLineRequested += value; }
            remove { this.commandLineRequested -= value; }
        }
        private Action<string[]> commandLineRequested;

        #endregion

        #region UI Properties

        public override Icon Icon
        {
            set { this.serverPageView.View.Icon = value; }
        }

        public override string Caption
        {
            get { return this.tabHeader.Caption; }
            // The assignment goes through AsyncExecuteInUIThread on the UI thread's dispatcher,
            // while the getter reads tabHeader directly, so a read right after a write may still
            // see the old caption until that work has run.
            set
            {
                Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
                {
                    this.tabHeader.Caption = value;
                });
            }
        }

        public override bool IsDisposed { get => this.serverPageView.View.IsDisposed; }

        public override bool IsGrayedOut
        {
            get => this.serverPageView.IsGrayedOut;
            set => this.serverPageView.IsGrayedOut = value;
        }

        public override IContextualDispatcher ContextualDispatcher
        {
            get => this.contextualDispatcher;
        }

        IServerPageView IServerPageTopLevelView.ServerPageView
        {
            get => this.serverPageView.View;
        }

        public ServerPageTopLevelView()
        {
        }

        public ServerPageTopLevelView(TabHeaderInfo tabHeaderInfo)
        {
            // The XAML must load before FindControl can locate serverPageView.
            AvaloniaXamlLoader.Load(this);

            serverPageView = this.FindControl<ServerPageView>("serverPageView");

            // The dispatcher is created before the inner view receives it, together with its
            // current frame id.
            contextualDispatcher = global::ContextualDispatcher.Factory.CreateDispatcher("serverpage", DispatcherProps.Instance);
            serverPageView.SetContextualDispatcher(contextualDispatcher, contextualDispatcher.CurrentFrameId);

            this.tabHeader = tabHeaderInfo;

            // The lambda reads toolTipRequested at call time, so handlers subscribed later are
            // still used; with no handler the header receives null.
            tabHeaderInfo.SetToolTipRequestedHandler(() => this.toolTipRequested?.Invoke());

            // Runs last, once the XAML controls exist, because it may look up the
            // dummyBrowserWrapper decorator.
            SetupProxyWorkaround();
        }

        #endregion

        public override void Activate()
        {
            this.serverPageView.View.Activate();
        }

        public override PresenterContext GetPresenterContext()
        {
            return this.serverPageView.View.GetPresenterContext();
        }

        public override PointerTarget TryGetUIElementPointerTarget(string element, PointerTargetType targetType)
        {
            // Returns null when serverPageView or its View is null.
            return serverPageView?.View?.TryGetUIElementPointerTarget(element, targetType);
        }
    
        public override string TryGetUIElementValue(string element)
        {
            return serverPageView?.View?.TryGetUIElementValue(element);
        }

        public override void FocusUIElement(string element)
        {
            serverPageView?.View?.FocusUIElement(element);
        }

        /// <summary>
        /// The inner view is disposed before the dispatcher. The settings handler is removed
        /// here.
        /// </summary>
        public override void Dispose()
        {
            Settings.Instance.PropertyChanged -= OnSettingsPropertyChanged;
            this.serverPageView.View.Dispose();
            this.contextualDispatcher.Dispose();
        }

        IEnumerable<IDialogWindowView> IServerPageTopLevelView.GetModalDialogsOpened()
        {
            return DialogWindow.GetModalDialogsOpened(this).Cast<IDialogWindowView>();
        }

        IEnumerable<IDialogWindowView> IServerPageTopLevelView.GetNonModalDialogsOpened()
        {
            return DialogWindow.GetNonModalDialogsOpened(this).Cast<IDialogWindowView>();
        }

        public override void RaiseCommandLineRequested(string[] args)
        {
            // this repost is required since this events are being processed while the server page is working getting things ready to run
            // for this reason the posts need to be put in order
            contextualDispatcher.Post(() => commandLineRequested?.Invoke(args), contextualDispatcher.CurrentFrameId, false, false);
        }

        public override void ExecuteInContext(Action action, bool executeSynchronously, bool executeWhenTopLevelIsIdle)
        {
            contextualDispatcher.ExecuteInContext(action, executeSynchronously, executeWhenTopLevelIsIdle);
        }

        public override Task ExecuteInContext(Action action, bool executeWhenTopLevelIsIdle)
        {
            return contextualDispatcher.ExecuteInContext(action, executeWhenTopLevelIsIdle);
        }

        #region Avalonia Workaround
        
        //Avalonia does not yet support ProxyAuthentication, so we have to
        //work around it by having a hidden webview that will do the authentication.
        private void SetupProxyWorkaround()
        {
            // The handler is attached even when proxy authentication is off, so turning it on
            // later still builds the hidden web view.
            Settings.Instance.PropertyChanged += OnSettingsPropertyChanged;
                
            if (Settings.Instance.UseProxyAuthentication)
            {
                SetupDummyBrowserForProxyAuthenticationWorkaround();
            }
        }
        private void SetupDummyBrowserForProxyAuthenticationWorkaround()
        {
            if (dummyBrowserViewWrapper is null)
            {
                dummyBrowserViewWrapper = this.FindControl<Decorator>("dummyBrowserWrapper");
            }

            // Replaces any web view that is still loading, so only one hidden instance exists at a
            // time.
            if (dummyWebView is not null)
            {
                ClearDummyWebView();
            }
        
            dummyWebView = new();
            // Credentials are applied before Address is set, so they are already in place when the
            // load is requested.
            SetWebViewProxyAuthentication(dummyWebView);
            dummyWebView.Address = DummyAddress;
            // Either outcome tears the web view down, so each instance lives for a single load
            // attempt.
            dummyWebView.Navigated += OnNavigated;
            dummyWebView.LoadFailed += OnLoadFailed;
            dummyBrowserViewWrapper.Child = dummyWebView;
        }

        private void SetWebViewProxyAuthentication(WebView webview)
        {
            bool useProxyAuthentication = Settings.Instance.UseProxyAuthentication;
            string proxyUserName = Settings.Instance.ProxyUserName;
            var proxyPassword = Settings.Instance.ProxyPassword;

            ProxyAuthentication proxyAuthentication = null;
            // Credentials are built only when authentication is on and a user name exists; for
            // example, UseProxyAuthentication true with an empty user name yields null, which
            // clears any earlier credentials on the web view.
            if (useProxyAuthentication && !proxyUserName.IsNullOrEmpty())
            {
                proxyAuthentication = new ProxyAuthentication
                {
                    UserName = proxyUserName,
                    Password = proxyPassword.ToString(),
                };
            }
            webview.ProxyAuthentication = proxyAuthentication;
        }

        private void OnNavigated(string url, string framename) => ClearDummyWebView();

        private void OnLoadFailed(string url, int errorcode, string framename) => ClearDummyWebView();

        private void ClearDummyWebView()
        {
            // The web view is detached from the decorator before it is disposed.
            dummyBrowserViewWrapper.Child = null;
            dummyWebView?.Dispose();
            dummyWebView = null;
        }

        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the three proxy settings trigger a rebuild, including turning
            // authentication off, which loads once more with null credentials.
            if (e.PropertyName.IsOneOf(nameof(Settings.ProxyUserName), nameof(Settings.ProxyPassword), nameof(Settings.UseProxyAuthentication)))
            {
                // The rebuild touches controls, so it is queued on the UI thread.
                Dispatcher.UIThread.AsyncExecuteInUIThread(SetupDummyBrowserForProxyAuthenticationWorkaround);
            }
        }
        #endregion
    }
}
