/*
 * Declares the module behind the loading screen: it names its script bundle, its native object and
 * the single "dummy" event. Calls on the nested Properties object raise the module's Dummy event,
 * and adapters come from GetViewAdapter, cached in one field.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation;

/// <summary>
/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
/// </summary>
public interface IBridaNiaBrowserLoadingViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IBridaNiaBrowserLoadingViewModule
{
}

public class BridaNiaBrowserLoadingViewModule : ViewModuleContainer, IBridaNiaBrowserLoadingViewModuleReact
{
    private IBridaNiaBrowserLoadingView? view;
    public virtual IBridaNiaBrowserLoadingView View => GetViewAdapter("");

    /// <summary>
    /// The first call fixes the adapter and its name; later calls return that same instance,
    /// whatever viewName they pass.
    /// </summary>
    internal IBridaNiaBrowserLoadingView GetViewAdapter(string? viewName)
        => view ??= new BridaNiaBrowserLoadingViewAdapter(this, viewName);
    public event BridaNiaBrowserLoadingViewDummyEventHandler? Dummy;

    protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/BridaNiaBrowserLoading.view.js";
    protected override string NativeObjectName => "BridaNiaBrowserLoadingView";
    protected override string ModuleName => "BridaNiaBrowserLoading.view";
    protected override object CreateNativeObject() => new Properties(this);
    protected override string[]? Events => new[] { "dummy" };
    private class Properties : IProperties
    {
        protected BridaNiaBrowserLoadingViewModule Owner { get; }
        public Properties(BridaNiaBrowserLoadingViewModule owner) => Owner = owner;
        /// <summary>
        /// A nested type may raise the outer class's event; with no subscribers, the null check
        /// turns the call into a no-op.
        /// </summary>
        public void Dummy() => Owner.Dummy?.Invoke();
    }
    internal interface IProperties
    {
        void Dummy();
    }
}
