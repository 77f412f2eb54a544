/*
 * Adapts a discreet error module to the IDiscreetErrorView contract. Every event subscription and
 * property access goes straight to Component, and the adapter declares no fields of its own. It
 * can wrap either a DiscreetErrorView control or a bare module with an optional view name, and
 * both are handed to the ViewAdapter base.
 */
namespace ServiceStudio.WebViewImplementation
{
  using global::ReactViewControl;
  using global::ServiceStudio.View;
  using global::ServiceStudio.WebViewImplementation.Framework;

  internal class DiscreetErrorViewAdapter : ViewAdapter<IDiscreetErrorViewModuleReact>, IDiscreetErrorView
  {
    public DiscreetErrorViewAdapter(DiscreetErrorView view) : base(view) { }

    public DiscreetErrorViewAdapter(IDiscreetErrorViewModuleReact module, string viewName = null) : base(module, viewName) { }

    /// <summary>
    /// Returns the adapter itself, so anyone asking for the view gets this same object.
    /// </summary>
    public IDiscreetErrorView View
    {
      get { return this; }
    }

    /// <summary>
    /// Handlers are added to and removed from the component's event, and the adapter keeps no copy.
    /// So unsubscribing through the adapter or through the component has the same effect.
    /// </summary>
    public event DiscreetErrorViewOnClickedForMoreInfoEventHandler OnClickedForMoreInfo
    {
      add { this.Component.OnClickedForMoreInfo += value; }
      remove { this.Component.OnClickedForMoreInfo -= value; }
    }

    public event DiscreetErrorViewOnCloseEventHandler OnClose
    {
      add { this.Component.OnClose += value; }
      remove { this.Component.OnClose -= value; }
    }

    public event DiscreetErrorViewResizeEventHandler Resize
    {
      add { this.Component.Resize += value; }
      remove { this.Component.Resize -= value; }
    }

    public bool HasMoreInfo
    {
      get { return this.Component.HasMoreInfo; }
      set { this.Component.HasMoreInfo = value; }
    }

    public string Message
    {
      get { return this.Component.Message; }
      set { this.Component.Message = value; }
    }

    string IWebView.ViewName
    {
      get { return this.ViewName; }
    }
  } //class DiscreetErrorViewAdapter
} //namespace ServiceStudio.WebViewImplementation
