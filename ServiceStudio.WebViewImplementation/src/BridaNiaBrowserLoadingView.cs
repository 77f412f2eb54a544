using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation;

/// <summary>
/// Native side of the browser loading screen, which builds its own module and exposes its single
/// event.
/// </summary>
public class BridaNiaBrowserLoadingView : ExtendedReactView, IBridaNiaBrowserLoadingViewModule
{
    private IBridaNiaBrowserLoadingView? view;
    /// <summary>
    /// The adapter is made on first use and then reused, so every caller shares one instance.
    /// </summary>
    public IBridaNiaBrowserLoadingView View => view ??= new BridaNiaBrowserLoadingViewAdapter(this);

    public BridaNiaBrowserLoadingView()
        : base(new BridaNiaBrowserLoadingViewModule())
    { }

    /// <summary>
    /// Hides the base MainModule with the concrete type; the cast holds because the constructor
    /// always passes a BridaNiaBrowserLoadingViewModule.
    /// </summary>
    protected new BridaNiaBrowserLoadingViewModule MainModule => (BridaNiaBrowserLoadingViewModule)base.MainModule;
    public event BridaNiaBrowserLoadingViewDummyEventHandler Dummy { add => MainModule.Dummy += value; remove => MainModule.Dummy -= value; }
}
