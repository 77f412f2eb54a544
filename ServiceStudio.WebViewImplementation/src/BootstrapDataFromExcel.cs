/*
 * Connects the Excel bootstrap script view to .NET through a single callback, in which the script
 * asks for its initial data and .NET answers by raising GetInitialBootstrapDataInfo.
 * BootstrapDataFromExcelView wraps a module it creates and passes event subscriptions on to it.
 * The module turns the script's call into that event through its Properties object.
 * BootstrapDataFromExcelViewAdapter offers the same event over IBootstrapDataFromExcelView, and
 * the view and the module each cache their own adapter.
 */
using ReactViewControl;
using ServiceStudio.PluginAPI;
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.View;
namespace ServiceStudio.WebViewImplementation
{
  public class BootstrapDataFromExcelView : ExtendedReactView, IBootstrapDataFromExcelViewModule
  {

    IBootstrapDataFromExcelView view;
    public IBootstrapDataFromExcelView View { get { return view != null ? view : view = new BootstrapDataFromExcelViewAdapter(this); } }

    public BootstrapDataFromExcelView() : base(new BootstrapDataFromExcelViewModule()) {}

    protected BootstrapDataFromExcelViewModule MainModule { get { return (BootstrapDataFromExcelViewModule)base.MainModule; } }


    /// <summary>
    /// Handlers are stored on the main module, so subscribing here or on the module reaches the
    /// same event.
    /// </summary>
    public event BootstrapDataFromExcelViewGetInitialBootstrapDataInfoEventHandler GetInitialBootstrapDataInfo { add { MainModule.GetInitialBootstrapDataInfo += value; } remove { MainModule.GetInitialBootstrapDataInfo -= value; } }

  }

  /// <summary>
  /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
  /// </summary>
  public interface IBootstrapDataFromExcelViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IBootstrapDataFromExcelViewModule
  {
  }

  public class BootstrapDataFromExcelViewModule : ReactViewControl.ViewModuleContainer, ServiceStudio.View.IBootstrapDataFromExcelViewModule, IBootstrapDataFromExcelViewModuleReact
  {

    IBootstrapDataFromExcelView view;
    public virtual IBootstrapDataFromExcelView View { get { return GetViewAdapter(""); } }
    /// <summary>
    /// Builds the adapter lazily, and the viewName from the first call is the one kept.
    /// </summary>
    internal IBootstrapDataFromExcelView GetViewAdapter(string viewName) {
      if (view == null)
        view = new BootstrapDataFromExcelViewAdapter((IBootstrapDataFromExcelViewModuleReact)this, viewName);
      return view;
    }

    public event BootstrapDataFromExcelViewGetInitialBootstrapDataInfoEventHandler GetInitialBootstrapDataInfo;

    protected override string MainJsSource { get { return "/ServiceStudio.WebViewImplementation/Generated/BootstrapDataFromExcel.view.js"; } }
    protected override string NativeObjectName { get { return "BootstrapDataFromExcelView"; } }
    protected override string ModuleName { get { return "BootstrapDataFromExcel.view"; } }
    protected override object CreateNativeObject() { return new Properties(this); }
    /// <summary>
    /// getInitialBootstrapDataInfo pairs with the Properties method and the IProperties member of
    /// the same name. The compiler does not check that these match.
    /// </summary>
    protected override string[] Events { get { return new [] {"getInitialBootstrapDataInfo"}; } }

    private class Properties: IProperties
    {
      protected BootstrapDataFromExcelViewModule Owner { get; }
      public Properties(BootstrapDataFromExcelViewModule owner) { Owner = owner; }

      /// <summary>
      /// With handlers attached, returns the result of the last one. With none attached, returns
      /// default(BootstrapDataFromExcelInfo), which is null if that type is a class.
      /// </summary>
      public BootstrapDataFromExcelInfo GetInitialBootstrapDataInfo() { return Owner.GetInitialBootstrapDataInfo != null ? Owner.GetInitialBootstrapDataInfo() : default(BootstrapDataFromExcelInfo); }
    }

    internal interface IProperties
    {
      BootstrapDataFromExcelInfo GetInitialBootstrapDataInfo();
    }
  }

  class BootstrapDataFromExcelViewAdapter : ViewAdapter<IBootstrapDataFromExcelViewModuleReact>, IBootstrapDataFromExcelView
  {

    public BootstrapDataFromExcelViewAdapter(BootstrapDataFromExcelView view): base(view) {}
    public BootstrapDataFromExcelViewAdapter(IBootstrapDataFromExcelViewModuleReact module, string viewName = null): base(module, viewName) {}

    public IBootstrapDataFromExcelView View { get { return this; } }
    /// <summary>
    /// Adds and removes handlers on Component's event, keeping no handler list here.
    /// </summary>
    public event BootstrapDataFromExcelViewGetInitialBootstrapDataInfoEventHandler GetInitialBootstrapDataInfo { add { Component.GetInitialBootstrapDataInfo += value; } remove { Component.GetInitialBootstrapDataInfo -= value; } }
    /// <summary>
    /// Explicit IWebView member that returns the ViewName from the ViewAdapter base.
    /// </summary>
    string IWebView.ViewName { get { return this.ViewName; } }

  }
}
