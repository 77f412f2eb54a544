namespace ServiceStudio.WebViewImplementation; using System; using System.Diagnostics; using Avalonia;
using Avalonia.Controls; using Avalonia.Interactivity; using Avalonia.Media;
using Framework; using Framework.Tooltip; using ReactViewControl;
using View;
/// <summary>
/// The Tooltip View.
/// </summary>
public class TooltipView: ExtendedReactView, ITooltipViewModule, Framework.Tooltip.ITooltip {
/// <summary>
/// Created on first access of View and then reused, so every caller shares one adapter.
/// </summary>
private ITooltipView view;
/// <summary>
/// The view adapter.
/// </summary>
public ITooltipView View => view != null ? view : (view = new TooltipViewAdapter(this));
/// <summary>
/// Initializes new instance of <see cref="TooltipView"/> class.
/// </summary>
public TooltipView(): base(new TooltipViewModule()) { }
#region JS events
/// <summary>
/// The cast holds because the constructor always passes a TooltipViewModule to the base class.
/// </summary>
protected TooltipViewModule MainModule => (TooltipViewModule)base.MainModule;
/// <inheritdoc />
public event TooltipViewGetTooltipEventHandler GetTooltip{ add=>MainModule.GetTooltip+=value; remove=>MainModule.GetTooltip-=value; }
#endregion
#region JS methods
/// <inheritdoc />
public void RefreshTooltip() => MainModule.RefreshTooltip();
#endregion
/// <summary>
/// Explicit implementation, so code holding a Framework ITooltip reaches the same JS refresh as
/// RefreshTooltip.
/// </summary>
void Framework.Tooltip.ITooltip.RefreshTooltipContent() => RefreshTooltip();
}
/// <summary>
/// Simple dialog configuration.
/// </summary>
internal class TooltipViewDialogConfiguration: Framework.DialogConfiguration {}
/// <summary>
/// Encapsulates the <see cref="ITooltipViewModuleReact"/> implementation
/// to <see cref="ITooltipView"/> interface representation.
/// </summary>
internal class TooltipViewAdapter: ViewAdapter<ITooltipViewModuleReact>, ITooltipView {
/// <summary>
/// Initializes new instance of <see cref="TooltipViewAdapter"/> class.
/// </summary>
public TooltipViewAdapter(TooltipView view): base(view) { }
/// <summary>
/// Initializes new instance of <see cref="TooltipViewAdapter"/> class.
/// </summary>
/// <param name="module">The actual React view.</param>
/// <param name="viewName">Unique name for view identification</param>
public TooltipViewAdapter(ITooltipViewModuleReact module, string viewName = null): base(module, viewName) { }
/// <inheritdoc />
public ITooltipView View => this;
#region JS events
/// <summary>
/// Subscriptions go straight to the component, so the adapter keeps no handler list of its own.
/// </summary>
public event TooltipViewGetTooltipEventHandler GetTooltip{ add=>Component.GetTooltip+=value; remove=>Component.GetTooltip-=value; }
#endregion
#region JS methods
public void RefreshTooltip() => Component.RefreshTooltip();
#endregion
string IWebView.ViewName => ViewName;
}
/// <summary>
/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
/// </summary>
public interface ITooltipViewModuleReact: IViewModule, ITooltipViewModule {}
/// <summary>
/// Bridge between .NET and the tooltip script module: the script pulls the content through GetTooltip.
/// </summary>
public class TooltipViewModule: ViewModuleContainer, ITooltipViewModuleReact {
private ITooltipView view;
public virtual ITooltipView View => GetViewAdapter("");
internal ITooltipView GetViewAdapter(string viewName) => view != null ? view : (view = new TooltipViewAdapter(this, viewName));
#region JS events
public event TooltipViewGetTooltipEventHandler GetTooltip;
#endregion
#region JS methods
public void RefreshTooltip() => ExecutionEngine.ExecuteMethod(this, "refreshTooltip");
#endregion
protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/Tooltip.view.js";
protected override string NativeObjectName => "TooltipView";
protected override string ModuleName => "Tooltip.view";
protected override object CreateNativeObject() => new Properties(this);
protected override string[] Events => new[] { "getTooltip" };
internal interface IProperties {
ViewTooltipData GetTooltip();
}
private class Properties: IProperties {
protected TooltipViewModule Owner { get; }
public Properties(TooltipViewModule owner) {
Owner = owner;
}
public ViewTooltipData GetTooltip() => Owner.GetTooltip?.Invoke() ?? default;
}
}
