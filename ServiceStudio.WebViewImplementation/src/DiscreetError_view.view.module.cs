/*
 * The host side of the discreet error script module. It names the script file, native object and
 * module, lists the events the script may raise, and supplies the property values sent to the
 * script. CreateNativeObject returns a Properties instance whose methods raise the matching C#
 * events on the owning module, or do nothing when no handler is attached. HasMoreInfo and Message
 * are plain auto-properties, read again each time PropertiesValues is built.
 */
namespace ServiceStudio.WebViewImplementation
{
  using System.Collections.Generic;
  using global::ReactViewControl;
  using global::ServiceStudio.View;
  using global::ServiceStudio.WebViewImplementation.Framework;

  /// <summary>
  /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
  /// </summary>
  public interface IDiscreetErrorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IDiscreetErrorViewModule
  {
  }

  public class DiscreetErrorViewModule : ViewModuleContainer, IDiscreetErrorViewModuleReact
  {
    private IDiscreetErrorView view;

    /// <summary>
    /// Passes an empty view name. Whichever of View or GetViewAdapter runs first creates the cached
    /// adapter, and viewName arguments passed later are ignored.
    /// </summary>
    public virtual IDiscreetErrorView View
    {
      get { return this.GetViewAdapter(""); }
    }
  
    internal IDiscreetErrorView GetViewAdapter(string viewName)
    {
      return view ?? (view = new DiscreetErrorViewAdapter(this, viewName));
    }

    public event DiscreetErrorViewOnClickedForMoreInfoEventHandler OnClickedForMoreInfo;

    public event DiscreetErrorViewOnCloseEventHandler OnClose;

    public event DiscreetErrorViewResizeEventHandler Resize;

    public bool HasMoreInfo { get; set; }

    public string Message { get; set; }

    protected override string MainJsSource
    {
      get { return "/ServiceStudio.WebViewImplementation/Generated/DiscreetError.view.js"; }
    }

    protected override string NativeObjectName
    {
      get { return "DiscreetError"; }
    }

    protected override string ModuleName
    {
      get { return "DiscreetError.view"; }
    }

    protected override object CreateNativeObject()
    {
      return new Properties(this);
    }

    /// <summary>
    /// These event names pair with the IProperties methods OnClickedForMoreInfo, OnClose and
    /// Resize.
    /// </summary>
    protected override string[] Events
    {
      get { return new string[]
      {
        "onClickedForMoreInfo", 
        "onClose", 
        "resize"
      }; }
    }

    /// <summary>
    /// Builds a new array on every read, holding the current HasMoreInfo and Message under the keys
    /// "hasMoreInfo" and "message".
    /// </summary>
    protected override KeyValuePair<string, object>[] PropertiesValues
    {
      get { return new KeyValuePair<string, object>[]
      {
        new KeyValuePair<string, object>("hasMoreInfo", HasMoreInfo), 
        new KeyValuePair<string, object>("message", Message)
      };
      }
    }

    internal interface IProperties
    {
      void OnClickedForMoreInfo();
      
      void OnClose();
      
      void Resize(double height, double width);
      
    } //interface IProperties

    private class Properties : IProperties
    {
      protected DiscreetErrorViewModule Owner { get; }

      public Properties(DiscreetErrorViewModule owner)
      {
        this.Owner = owner;
      }

        public void OnClickedForMoreInfo()
        {
          this.Owner.OnClickedForMoreInfo?.Invoke();
        }
        
        public void OnClose()
        {
          this.Owner.OnClose?.Invoke();
        }
        
        /// <summary>
        /// Height comes before width here, so Resize handlers receive (height, width) in that
        /// order.
        /// </summary>
        public void Resize(double height, double width)
        {
          this.Owner.Resize?.Invoke(height, width);
        }
        
      
    } //private class Properties
  } //class DiscreetErrorViewModule
} //namespace ServiceStudio.WebViewImplementation
