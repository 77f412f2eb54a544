/*
 * Declares the module behind the "browser not found" screen: it names its script bundle, its
 * native object and the one "refreshButtonClicked" event. Calls on its nested Properties object
 * become RefreshButtonClicked notifications, and adapters come from GetViewAdapter, cached in the
 * view field.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation;

/// <summary>
/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
/// </summary>
public interface IBridaNiaBrowserNotFoundViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IBridaNiaBrowserNotFoundViewModule
{
}

public class BridaNiaBrowserNotFoundViewModule : ViewModuleContainer, IBridaNiaBrowserNotFoundViewModuleReact
{
    private IBridaNiaBrowserNotFoundView? view;
    /// <summary>
    /// Always asks for the name "", so if no earlier GetViewAdapter call was made, the cached
    /// adapter carries an empty name.
    /// </summary>
    public virtual IBridaNiaBrowserNotFoundView View => GetViewAdapter("");

    internal IBridaNiaBrowserNotFoundView GetViewAdapter(string? viewName)
        => view ??= new BridaNiaBrowserNotFoundViewAdapter(this, viewName);
    public event BridaNiaBrowserNotFoundViewRefreshButtonClickedEventHandler? RefreshButtonClicked;

    protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/BridaNiaBrowserNotFound.view.js";
    protected override string NativeObjectName => "BridaNiaBrowserNotFoundView";
    protected override string ModuleName => "BridaNiaBrowserNotFound.view";
    protected override object CreateNativeObject() => new Properties(this);
    /// <summary>
    /// The camelCase entry pairs with the Properties method RefreshButtonClicked.
    /// </summary>
    protected override string[]? Events => new[] { "refreshButtonClicked" };
    private class Properties : IProperties
    {
        protected BridaNiaBrowserNotFoundViewModule Owner { get; }
        public Properties(BridaNiaBrowserNotFoundViewModule owner) => Owner = owner;
        /// <summary>
        /// Null-conditional: a click with no subscribers is dropped.
        /// </summary>
        public void RefreshButtonClicked() => Owner.RefreshButtonClicked?.Invoke();
    }
    internal interface IProperties
    {
        void RefreshButtonClicked();
    }
}
