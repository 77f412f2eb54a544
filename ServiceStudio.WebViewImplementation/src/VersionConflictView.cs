/*
 * Puts the version-conflict script module inside a React view control and exposes its single
 * script callback, getVersionConflictInfo, as a .NET event. The control creates its own
 * VersionConflictViewModule in the constructor and forwards event subscriptions to it through
 * MainModule, so the handlers live on the module. When the script calls in, the module's
 * Properties object raises that event and returns the resulting VersionConflictInfo, or the
 * default when no handler is attached.
 */
#pragma warning disable CS1591, CS0618, CS0114, CS0108
namespace ServiceStudio.WebViewImplementation {
  using ServiceStudio.View;
  
  public class VersionConflictView : ServiceStudio.WebViewImplementation.Framework.ExtendedReactView, ServiceStudio.View.IVersionConflictViewModule {
    
    ServiceStudio.View.IVersionConflictView view;
    
    /// <summary>
    /// Lazily creates one adapter over this control. The module keeps a separate cache, so View on
    /// the control and View on the module give different adapter objects.
    /// </summary>
    public ServiceStudio.View.IVersionConflictView View {
      get {
        return this.view ?? (this.view = new VersionConflictViewAdapter(this));
      }
    }
    
    public VersionConflictView() : 
        base(new VersionConflictViewModule()) {
    }
    
    /// <summary>
    /// Narrows base.MainModule to the module type that the constructor passed to the base class.
    /// </summary>
    protected VersionConflictViewModule MainModule {
      get {
        return ((VersionConflictViewModule)(base.MainModule));
      }
    }
    
    /// <summary>
    /// Add and remove go to the module's event, which is the one Properties raises.
    /// </summary>
    public event ServiceStudio.View.VersionConflictViewGetVersionConflictInfoEventHandler GetVersionConflictInfo {
      add {
        this.MainModule.GetVersionConflictInfo += value;
      }
      remove {
        this.MainModule.GetVersionConflictInfo -= value;
      }
    }
  }
  
  /// <summary>
  /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
  /// </summary>
  public interface IVersionConflictViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IVersionConflictViewModule
  {
  }

  public class VersionConflictViewModule : ReactViewControl.ViewModuleContainer, IVersionConflictViewModuleReact, ServiceStudio.View.IVersionConflictViewModule {
    
    ServiceStudio.View.IVersionConflictView view;
    
    public virtual ServiceStudio.View.IVersionConflictView View {
      get {
        return this.GetViewAdapter(string.Empty);
      }
    }
    
    /// <summary>
    /// The first call fixes the adapter and its name, and later calls return it unchanged whatever
    /// name they pass.
    /// </summary>
    internal ServiceStudio.View.IVersionConflictView GetViewAdapter(string viewName) {
      return (this.view = (this.view ?? new VersionConflictViewAdapter(this, viewName)));
    }

    public event ServiceStudio.View.VersionConflictViewGetVersionConflictInfoEventHandler GetVersionConflictInfo;

    protected override string MainJsSource {
      get {
        return "/ServiceStudio.WebViewImplementation/Generated/VersionConflict.view.js";
      }
    }
    
    protected override string NativeObjectName {
      get {
        return "VersionConflictView";
      }
    }
    
    protected override string ModuleName {
      get {
        return "VersionConflict.view";
      }
    }
    
    protected override object CreateNativeObject() {
      return new VersionConflictViewModule.Properties(this);
    }
    
    protected override string[] Events {
      get {
        return new string[] {
            "getVersionConflictInfo"};
      }
    }
    /// <summary>
    /// Returns the handler's info, or the default when no handler is attached; with several
    /// handlers, the last one's value is returned.
    /// </summary>
    private class Properties : VersionConflictViewModule.IProperties {
      
      public Properties(VersionConflictViewModule owner) {
        this.Owner = owner;
      }

      protected VersionConflictViewModule Owner {get;}

      public ServiceStudio.View.VersionConflictInfo GetVersionConflictInfo() {
        return this.Owner.GetVersionConflictInfo?.Invoke() ?? default;
      }
    }

    internal interface IProperties {

      ServiceStudio.View.VersionConflictInfo GetVersionConflictInfo();
    }
  }
  
  internal class VersionConflictViewDialogConfiguration : ServiceStudio.WebViewImplementation.Framework.DialogConfiguration {
    
    /// <summary>
    /// Fixed width of 658 for this dialog; all other settings come from DialogConfiguration.
    /// </summary>
    public override int Width {
      get {
        return 658;
      }
    }
  }
}
#pragma warning restore CS1591, CS0618, CS0114, CS0108
