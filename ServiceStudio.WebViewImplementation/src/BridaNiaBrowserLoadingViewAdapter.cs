/*
 * Exposes the loading screen through IBridaNiaBrowserLoadingView and keeps no state of its own.
 * Event subscriptions pass straight to the Component of the ViewAdapter base, and the module's
 * GetViewAdapter builds its adapter with the module-and-name constructor.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation;

/// <summary>
/// Adds no members; all behaviour comes from DialogConfiguration.
/// </summary>
internal class BridaNiaBrowserLoadingViewDialogConfiguration : DialogConfiguration
{ }

/// <summary>
/// Adapts the loading screen module to IBridaNiaBrowserLoadingView by forwarding to Component.
/// </summary>
internal class BridaNiaBrowserLoadingViewAdapter : ViewAdapter<IBridaNiaBrowserLoadingViewModuleReact>, IBridaNiaBrowserLoadingView
{
    public BridaNiaBrowserLoadingViewAdapter(BridaNiaBrowserLoadingView view)
        : base(view)
    { }
    public BridaNiaBrowserLoadingViewAdapter(IBridaNiaBrowserLoadingViewModuleReact module, string? viewName = null)
        : base(module, viewName)
    { }

    public IBridaNiaBrowserLoadingView View => this;

    // IBridaNiaBrowserLoadingViewModule: forward events
    public event BridaNiaBrowserLoadingViewDummyEventHandler Dummy { add => Component.Dummy += value; remove => Component.Dummy -= value; }

    /// <summary>
    /// Reachable only through an IWebView reference; returns the same ViewName the base holds.
    /// </summary>
    string IWebView.ViewName => ViewName;
}
