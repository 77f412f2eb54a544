namespace ServiceStudio.WebViewImplementation
{
  using ReactViewControl;
  using ServiceStudio.View;
  using ServiceStudio.WebViewImplementation.Framework;
  
#pragma warning disable CS1591
  
  /// <summary>Notifications hub dialog.</summary>
  public class NotificationsHubView : ExtendedReactView, INotificationsHubViewModule
  {
    /// <summary>Gets the view object responsible for arranging the module.</summary>
    /// <value>The view.</value>
    private INotificationsHubView view;
    /// <summary>
    /// Lazily created and cached, so every caller shares one adapter and event subscriptions stay
    /// consistent.
    /// </summary>
    public INotificationsHubView View
    {
      get
      {
        return this.view ?? (this.view = new NotificationsHubViewAdapter(this));
      }
    }
    
    public NotificationsHubView() :
      base(new NotificationsHubViewModule())
    {
    }
    
    protected new NotificationsHubViewModule MainModule
    {
      get
      {
        return (NotificationsHubViewModule)base.MainModule;
      }
    }
    
    /// <summary>
    /// Occurs when the user requests the view to be closed via the close button.
    /// </summary>
    public event NotificationsHubViewCloseEventHandler Close
    {
      add
      {
        // Close is only forwarded to the module; nothing here closes the dialog, so a subscriber
        // has to do that.
        MainModule.Close += value;
      }
      remove
      {
        MainModule.Close -= value;
      }
    }
    
    /// <summary>
    /// Occurs when the user requests the clear all button.
    /// </summary>
    public event NotificationsHubViewClearAllEventHandler ClearAll
    {
      add
      {
        MainModule.ClearAll += value;
      }
      remove
      {
        MainModule.ClearAll -= value;
      }
    }
  }
  
  /// <summary>
  /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
  /// </summary>
  public interface INotificationsHubViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.INotificationsHubViewModule
  {
  }

  /// <summary>Notifications hub dialog.</summary>
  public class NotificationsHubViewModule : ViewModuleContainer, INotificationsHubViewModuleReact
  {
    private INotificationsHubView view;
    public virtual INotificationsHubView View
    {
      get
      {
        return this.GetViewAdapter("");
      }
    }
    
    /// <summary>
    /// The first call fixes the adapter and its name; later calls ignore viewName.
    /// </summary>
    internal INotificationsHubView GetViewAdapter(string viewName)
    {
      return this.view ?? (this.view = new NotificationsHubViewAdapter(this, viewName));
    }
    
    /// <summary>
    /// Occurs when the user requests the view to be closed via the close button.
    /// </summary>
    public event NotificationsHubViewCloseEventHandler Close;
    
    /// <summary>
    /// Occurs when the user requests the clear all button.
    /// </summary>
    public event NotificationsHubViewClearAllEventHandler ClearAll;
    
    /// <inheritdoc />
    protected override string MainJsSource
    {
      get
      {
        return "/ServiceStudio.WebViewImplementation/Generated/NotificationsHub.view.js";
      }
    }
    
    /// <inheritdoc />
    protected override string NativeObjectName
    {
      get
      {
        return "NotificationsHubView";
      }
    }
    
    /// <inheritdoc />
    protected override string ModuleName
    {
      get
      {
        return "NotificationsHub.view";
      }
    }
    
    /// <inheritdoc />
    protected override object CreateNativeObject()
    {
      return new Properties(this);
    }
    
    /// <inheritdoc />
    protected override string[] Events
    {
      get
      {
        // The order and spelling must match the page script's event names; each name maps to a
        // Properties method.
        return new string[] {"close", "clearAll"};
      }
    }
    
    // Implementation of the IProperties interface that allows the native object to call back the client.
    private class Properties : NotificationsHubViewModule.IProperties
    {
      protected NotificationsHubViewModule Owner { get; }
      
      public Properties(NotificationsHubViewModule owner)
      {
        this.Owner = owner;
      }
      
      /// <summary>Notification for when the user solicits closing the view</summary>
      public void Close()
      {
        // Does nothing when no one subscribes, so clicking close without a Close handler leaves
        // the dialog open.
        this.Owner.Close?.Invoke();
      }
      
      /// <summary>Notification for when the user requests to clear all notifications</summary>
      public void ClearAll()
      {
        this.Owner.ClearAll?.Invoke();
      }
    }
    
    internal interface IProperties
    {
      void Close();
      
      void ClearAll();
    }
  }
  
  /// <summary>
  /// A <see cref="DialogConfiguration"/> for <see cref="NotificationsHubViewDialogController"/>.
  /// </summary>
  internal class NotificationsHubViewDialogConfiguration : DialogConfiguration
  {
    public override bool ShowTitleBar
    {
      get
      {
        // No title bar, so the page's own close button together with focus loss are the only shown
        // ways to dismiss it.
        return false;
      }
    }
    
    public override bool ShouldCloseOnFocusLoss
    {
      get
      {
        // The dialog closes when it loses focus, so a handler must not expect it to stay open
        // while another window is active.
        return true;
      }
    }
    
    public override int Width
    {
      get
      {
        // Fixed width, in the units DialogConfiguration uses, for the notifications panel.
        return 441;
      }
    }
  }
  
  /// <summary>View component.</summary>
  internal class NotificationsHubViewAdapter : ViewAdapter<INotificationsHubViewModuleReact>, INotificationsHubView
  {
    /// <summary>
    /// Same wrapping pattern as the other adapters: all state and events live on the component.
    /// </summary>
    public NotificationsHubViewAdapter(NotificationsHubView view) :
      base(view)
    {
    }
    
    public NotificationsHubViewAdapter(INotificationsHubViewModuleReact module, string viewName = null) :
      base(module, viewName)
    {
    }
    
    public INotificationsHubView View
    {
      get
      {
        return this;
      }
    }
    
    public event NotificationsHubViewCloseEventHandler Close
    {
      add
      {
        this.Component.Close += value;
      }
      remove
      {
        this.Component.Close -= value;
      }
    }
    
    public event NotificationsHubViewClearAllEventHandler ClearAll
    {
      add
      {
        this.Component.ClearAll += value;
      }
      remove
      {
        this.Component.ClearAll -= value;
      }
    }
    
    string IWebView.ViewName
    {
      get
      {
        return ViewName;
      }
    }
  }
  
#pragma warning restore CS1591
}
