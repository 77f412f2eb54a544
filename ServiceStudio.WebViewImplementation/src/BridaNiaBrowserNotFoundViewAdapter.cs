/*
 * Exposes the "browser not found" screen through IBridaNiaBrowserNotFoundView and keeps no state
 * of its own: RefreshButtonClicked add and remove go to the Component of the ViewAdapter base.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation;

internal class BridaNiaBrowserNotFoundViewDialogConfiguration : DialogConfiguration
{ }

/// <summary>
/// Adapts the "browser not found" module to IBridaNiaBrowserNotFoundView by forwarding the event to
/// Component.
/// </summary>
internal class BridaNiaBrowserNotFoundViewAdapter : ViewAdapter<IBridaNiaBrowserNotFoundViewModuleReact>, IBridaNiaBrowserNotFoundView
{
    /// <summary>
    /// Wraps a hosted view; the module-and-name overload below is the one GetViewAdapter uses.
    /// </summary>
    public BridaNiaBrowserNotFoundViewAdapter(BridaNiaBrowserNotFoundView view)
        : base(view)
    { }
    public BridaNiaBrowserNotFoundViewAdapter(IBridaNiaBrowserNotFoundViewModuleReact module, string? viewName = null)
        : base(module, viewName)
    { }

    /// <summary>
    /// The adapter already implements the interface, so it serves as its own view.
    /// </summary>
    public IBridaNiaBrowserNotFoundView View => this;

    // IBridaNiaBrowserNotFoundViewModule: forward events
    public event BridaNiaBrowserNotFoundViewRefreshButtonClickedEventHandler RefreshButtonClicked { add => Component.RefreshButtonClicked += value; remove => Component.RefreshButtonClicked -= value; }

    string IWebView.ViewName => ViewName;
}
