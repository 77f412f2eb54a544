/*
 * Hosts the "browser not found" screen as an ExtendedReactView over a fresh
 * BridaNiaBrowserNotFoundViewModule, and forwards RefreshButtonClicked subscriptions to that
 * module.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation;

public class BridaNiaBrowserNotFoundView : ExtendedReactView, IBridaNiaBrowserNotFoundViewModule
{
    private IBridaNiaBrowserNotFoundView? view;
    /// <summary>
    /// Cached separately from the module's own View, so the two are distinct adapter objects.
    /// </summary>
    public IBridaNiaBrowserNotFoundView View => view ??= new BridaNiaBrowserNotFoundViewAdapter(this);

    public BridaNiaBrowserNotFoundView()
        : base(new BridaNiaBrowserNotFoundViewModule())
    { }

    /// <summary>
    /// The cast holds because the constructor always passes a BridaNiaBrowserNotFoundViewModule.
    /// </summary>
    protected new BridaNiaBrowserNotFoundViewModule MainModule => (BridaNiaBrowserNotFoundViewModule)base.MainModule;
    /// <summary>
    /// Handlers are stored on the module, which raises them from its Properties object.
    /// </summary>
    public event BridaNiaBrowserNotFoundViewRefreshButtonClickedEventHandler RefreshButtonClicked { add => MainModule.RefreshButtonClicked += value; remove => MainModule.RefreshButtonClicked -= value; }
}
