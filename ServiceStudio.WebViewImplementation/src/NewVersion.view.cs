namespace ServiceStudio.WebViewImplementation
{
  using System.Collections.Generic;
  using ReactViewControl;
  using ServiceStudio.View;
  using ServiceStudio.WebViewImplementation.Framework;
  
#pragma warning disable CS1591
  
  /// <summary>New Version web view</summary>
  public class NewVersionView : ExtendedReactView, INewVersionViewModule
  {
    /// <summary>Gets the view object responsible for arranging the module.</summary>
    /// <value>The view.</value>
    private INewVersionView view;
    /// <summary>
    /// Created lazily on first access and cached, so repeated reads return the same adapter and a
    /// handler added through one read can be removed through another.
    /// </summary>
    public INewVersionView View
    {
      get
      {
        return this.view ?? (this.view = new NewVersionViewAdapter(this));
      }
    }
    
    /// <summary>
    /// The view always owns a fresh NewVersionViewModule; the MainModule cast below relies on this
    /// constructor being the only one.
    /// </summary>
    public NewVersionView() :
      base(new NewVersionViewModule())
    {
    }
    
    /// <summary>
    /// Hides the base MainModule with the concrete type so the event and property accessors below
    /// can reach the module's members without casting each time.
    /// </summary>
    protected new NewVersionViewModule MainModule
    {
      get
      {
        return (NewVersionViewModule)base.MainModule;
      }
    }
    
    /// <summary>
    /// Occurs when the user has requested downloading update
    /// </summary>
    public event NewVersionViewDownloadClickEventHandler DownloadClick
    {
      add
      {
        // Handlers are stored on the module, not on the view, so the module's Properties callback
        // is what actually raises them.
        MainModule.DownloadClick += value;
      }
      remove
      {
        MainModule.DownloadClick -= value;
      }
    }
    
    /// <summary>
    /// Occurs when the user has requested remind me about app update later.
    /// </summary>
    public event NewVersionViewRemindMeLaterClickEventHandler RemindMeLaterClick
    {
      add
      {
        MainModule.RemindMeLaterClick += value;
      }
      remove
      {
        MainModule.RemindMeLaterClick -= value;
      }
    }
    
    /// <summary>
    /// Occurs when the user has requested to skip this version.
    /// </summary>
    public event NewVersionViewSkipThisVersionClickEventHandler SkipThisVersionClick
    {
      add
      {
        MainModule.SkipThisVersionClick += value;
      }
      remove
      {
        MainModule.SkipThisVersionClick -= value;
      }
    }
    
    /// <summary>
    /// Occurs when the view asks for the initial new version information.
    /// </summary>
    public event NewVersionViewGetInitialNewVersionInfoEventHandler GetInitialNewVersionInfo
    {
      add
      {
        MainModule.GetInitialNewVersionInfo += value;
      }
      remove
      {
        MainModule.GetInitialNewVersionInfo -= value;
      }
    }
    
    /// <summary>Type: System.String</summary>
    public string IconUrl
    {
      get
      {
        return MainModule.IconUrl;
      }
      set
      {
        // Only stores the value on the module; the page receives it through PropertiesValues under
        // the key "iconUrl".
        MainModule.IconUrl = value;
      }
    }
  }
  
  /// <summary>
  /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
  /// </summary>
  public interface INewVersionViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.INewVersionViewModule
  {
  }

  /// <summary>New Version web view</summary>
  public class NewVersionViewModule : ViewModuleContainer, INewVersionViewModuleReact
  {
    private INewVersionView view;
    /// <summary>
    /// Always passes an empty name, and because the adapter is cached, a later GetViewAdapter call
    /// with a different name still returns this first adapter.
    /// </summary>
    public virtual INewVersionView View
    {
      get
      {
        return this.GetViewAdapter("");
      }
    }
    
    /// <summary>
    /// Builds the adapter once on first call; the viewName given on that first call is kept for the
    /// module's lifetime.
    /// </summary>
    internal INewVersionView GetViewAdapter(string viewName)
    {
      return this.view ?? (this.view = new NewVersionViewAdapter(this, viewName));
    }
    
    /// <summary>
    /// Occurs when the user has requested downloading update.
    /// </summary>
    public event NewVersionViewDownloadClickEventHandler DownloadClick;
    
    /// <summary>
    /// Occurs when the user has requested remind me about app update later.
    /// </summary>
    public event NewVersionViewRemindMeLaterClickEventHandler RemindMeLaterClick;
    
    /// <summary>
    /// Occurs when the user has requested to skip this version.
    /// </summary>
    public event NewVersionViewSkipThisVersionClickEventHandler SkipThisVersionClick;
    
    /// <summary>
    /// Occurs when the view asks for the initial new version information.
    /// </summary>
    public event NewVersionViewGetInitialNewVersionInfoEventHandler GetInitialNewVersionInfo;
    
    /// <summary>Type: System.String</summary>
    public string IconUrl { get; set; }
    
    /// <inheritdoc />
    protected override string MainJsSource
    {
      get
      {
        // Script path, native object name and module name must match the generated page script; if
        // one changes without the other, the page fails to bind.
        return "/ServiceStudio.WebViewImplementation/Generated/NewVersion.view.js";
      }
    }
    
    /// <inheritdoc />
    protected override string NativeObjectName
    {
      get
      {
        return "NewVersionView";
      }
    }
    
    /// <inheritdoc />
    protected override string ModuleName
    {
      get
      {
        return "NewVersion.view";
      }
    }
    
    /// <inheritdoc />
    protected override object CreateNativeObject()
    {
      // A new callback object is created for each call, and each holds the owner so that page
      // calls reach this module's events.
      return new Properties(this);
    }
    
    /// <inheritdoc />
    protected override string[] Events
    {
      get
      {
        // The names are in camelCase to match the page script and line up one to one with the
        // IProperties methods; a missing entry leaves that callback unwired.
        return new string[] {"downloadClick", "remindMeLaterClick", "skipThisVersionClick", "getInitialNewVersionInfo"};
      }
    }
    
    /// <inheritdoc />
    protected override KeyValuePair<string, object>[] PropertiesValues
    {
      get
      {
        // The page receives the current IconUrl when it reads its properties, and a null value is
        // passed through unchanged.
        return new KeyValuePair<string, object>[] {new KeyValuePair<string, object>("iconUrl", (object)IconUrl)};
      }
    }
    
    // Implementation of the IProperties interface that allows the native object to call back the client.
    private class Properties : NewVersionViewModule.IProperties
    {
      protected NewVersionViewModule Owner { get; }
      
      public Properties(NewVersionViewModule owner)
      {
        this.Owner = owner;
      }
      
      /// <summary>Notification for when the user has requested downloading update</summary>
      public void DownloadClick()
      {
        this.Owner.DownloadClick?.Invoke();
      }
      
      /// <summary>Notification for when the user has requested remind me about app update later</summary>
      public void RemindMeLaterClick()
      {
        this.Owner.RemindMeLaterClick?.Invoke();
      }
      
      /// <summary>Notification for when the user has requested to skip this version</summary>
      public void SkipThisVersionClick()
      {
        this.Owner.SkipThisVersionClick?.Invoke();
      }
      
      /// <summary>Notification for when the view asks for initial new version information</summary>
      public NewVersionInfo GetInitialNewVersionInfo()
      {
        // When no handler is attached, the page gets default(NewVersionInfo) instead of an
        // exception; with several handlers, only the last handler's result is returned.
        return this.Owner.GetInitialNewVersionInfo?.Invoke() ?? default(NewVersionInfo);
      }
    }
    
    /// <summary>
    /// The callback contract the page script calls into; its method names must stay in step with
    /// the Events list.
    /// </summary>
    internal interface IProperties
    {
      void DownloadClick();
      
      void RemindMeLaterClick();
      
      void SkipThisVersionClick();
      
      NewVersionInfo GetInitialNewVersionInfo();
    }
  }
  
  /// <summary>
  /// A <see cref="DialogConfiguration"/> for <see cref="NewVersionViewDialogController"/>.
  /// </summary>
  internal class NewVersionViewDialogConfiguration : DialogConfiguration
  {
    public override int Width
    {
      get
      {
        // Fixed dialog width in the units DialogConfiguration uses; it is sized for the
        // new-version content.
        return 554;
      }
    }
  }
  
  /// <summary>View component.</summary>
  internal class NewVersionViewAdapter : ViewAdapter<INewVersionViewModuleReact>, INewVersionView
  {
    /// <summary>
    /// The paired constructors mirror the NativeApps adapter: one takes a top-level view, the other
    /// a module with an optional view name.
    /// </summary>
    public NewVersionViewAdapter(NewVersionView view) :
      base(view)
    {
    }
    
    public NewVersionViewAdapter(INewVersionViewModuleReact module, string viewName = null) :
      base(module, viewName)
    {
    }
    
    public INewVersionView View
    {
      get
      {
        return this;
      }
    }
    
    public event NewVersionViewDownloadClickEventHandler DownloadClick
    {
      add
      {
        this.Component.DownloadClick += value;
      }
      remove
      {
        this.Component.DownloadClick -= value;
      }
    }
    
    public event NewVersionViewRemindMeLaterClickEventHandler RemindMeLaterClick
    {
      add
      {
        this.Component.RemindMeLaterClick += value;
      }
      remove
      {
        this.Component.RemindMeLaterClick -= value;
      }
    }
    
    public event NewVersionViewSkipThisVersionClickEventHandler SkipThisVersionClick
    {
      add
      {
        this.Component.SkipThisVersionClick += value;
      }
      remove
      {
        this.Component.SkipThisVersionClick -= value;
      }
    }
    
    public event NewVersionViewGetInitialNewVersionInfoEventHandler GetInitialNewVersionInfo
    {
      add
      {
        this.Component.GetInitialNewVersionInfo += value;
      }
      remove
      {
        this.Component.GetInitialNewVersionInfo -= value;
      }
    }
    
    // "Type: System.String"
    public string IconUrl
    {
      get
      {
        return this.Component.IconUrl;
      }
      set
      {
        this.Component.IconUrl = value;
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
