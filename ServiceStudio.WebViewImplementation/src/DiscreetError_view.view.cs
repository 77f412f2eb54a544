/*
 * A UI control for the discreet error view. Its events, HasMoreInfo and Message all delegate to
 * the DiscreetErrorViewModule it creates in its constructor. View builds one
 * DiscreetErrorViewAdapter around this control on first read and caches it, so later reads return
 * the same adapter.
 */
namespace ServiceStudio.WebViewImplementation
{
  using global::BridaNia.ObjectKeys;
  using global::ReactViewControl;
  using global::ServiceStudio.View;
  using global::ServiceStudio.WebViewImplementation.Framework;

  public class DiscreetErrorView : ExtendedReactView, IDiscreetErrorViewModule
  {
    private IDiscreetErrorView view;

    public IDiscreetErrorView View
    {
      get { return view ?? (view = new DiscreetErrorViewAdapter(this)); }
    }
  
    public DiscreetErrorView() : base(new DiscreetErrorViewModule())
    {
    }
    
    /// <summary>
    /// This cast holds because the constructor always passes a new DiscreetErrorViewModule to the
    /// base.
    /// </summary>
    protected DiscreetErrorViewModule MainModule
    {
      get { return (DiscreetErrorViewModule)base.MainModule; }
    }

    /// <summary>
    /// Subscriptions land on the module's events, which fire when the script side calls the
    /// matching Properties method.
    /// </summary>
    public event DiscreetErrorViewOnClickedForMoreInfoEventHandler OnClickedForMoreInfo
    {
      add { MainModule.OnClickedForMoreInfo += value; }
      remove { MainModule.OnClickedForMoreInfo -= value; }
    }

    public event DiscreetErrorViewOnCloseEventHandler OnClose
    {
      add { MainModule.OnClose += value; }
      remove { MainModule.OnClose -= value; }
    }

    public event DiscreetErrorViewResizeEventHandler Resize
    {
      add { MainModule.Resize += value; }
      remove { MainModule.Resize -= value; }
    }

    public bool HasMoreInfo
    {
      get { return MainModule.HasMoreInfo; }
      set { MainModule.HasMoreInfo = value; }
    }

    public string Message
    {
      get { return MainModule.Message; }
      set { MainModule.Message = value; }
    }
  } //class DiscreetErrorView : ExtendedReactView, IDiscreetErrorViewModule
} //namespace ServiceStudio.WebViewImplementation
