/*
 * Adapts a lock-module dialog to ILockModuleView by forwarding its two events and two flags to the
 * Component of the ViewAdapter base. It also fixes the size of the dialog used for it.
 */
namespace ServiceStudio.WebViewImplementation
{
  using ServiceStudio.WebViewImplementation.Framework;
  using ServiceStudio.View;
  
  internal class LockModuleViewDialogConfiguration : DialogConfiguration
  {
    /// <summary>
    /// A fixed 500 by 280 dialog, which replaces the DialogConfiguration defaults for width and
    /// height.
    /// </summary>
    public override int Width => 500;
    public override int Height => 280;
  }
  
  internal class LockModuleViewAdapter : ViewAdapter<ILockModuleViewModuleReact>, ILockModuleView
  {
    public LockModuleViewAdapter(LockModuleView view) : base(view) { }
    public LockModuleViewAdapter(ILockModuleViewModuleReact module, string viewName = null) : base(module, viewName) { }
    
    public ILockModuleView View => this;
    /// <summary>
    /// Handlers live on the component. With a LockModuleViewModule, they receive the allowClone and
    /// countSUs flags that the script sends.
    /// </summary>
    public event LockModuleViewLockButtonClickedEventHandler LockButtonClicked { add { Component.LockButtonClicked += value; } remove { Component.LockButtonClicked -= value; } }
    public event LockModuleViewCancelButtonClickedEventHandler CancelButtonClicked { add { Component.CancelButtonClicked += value; } remove { Component.CancelButtonClicked -= value; } }
    public bool AllowCloneDefaultValue { get { return Component.AllowCloneDefaultValue; } set { Component.AllowCloneDefaultValue = value; } }
    public bool CountSUsDefaultValue { get { return Component.CountSUsDefaultValue; } set { Component.CountSUsDefaultValue = value; } }
    
    string IWebView.ViewName => ViewName;
  }
}
