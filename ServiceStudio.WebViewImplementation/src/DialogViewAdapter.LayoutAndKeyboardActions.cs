/*
 * Keeps a dialog's layout and position settings, creates its inner view, and maps keyboard
 * shortcuts to actions supplied by the caller. ConfigureLayout and ConfigurePosition only store
 * nullable values in properties with private setters. CreateInnerView registers a named child
 * module, points the component at it, and does this again each time the dialog view loads. The
 * three Setup*KeyboardAction methods each store one action, and all three share one KeyPressed
 * subscription guarded by keyPressHandlerAdded. So they can be called in any order, and repeated
 * calls still attach the handler only once.
 */
namespace ServiceStudio.WebViewImplementation
{
  using global::System;
  using global::BridaNia.ServiceStudio.ShortcutKeys;
  using global::ReactViewControl;
  using global::ServiceStudio.View;
  using global::ServiceStudio.WebViewImplementation.Framework;

  internal partial class DialogViewAdapter : ViewAdapter<IDialogViewModuleReact>, IViewWithCustomDimensions, IViewWithExtendedControls, IViewWithCustomPosition, IScreenshotableView, IExportableToImageView, IDialogView
  {
    /// <summary>
    /// Set by the first Setup*KeyboardAction call that subscribes OnHandleKeyPressed. Without it,
    /// each setup call would add another subscription, and one key press would run the matching
    /// action once per subscription.
    /// </summary>
    private bool keyPressHandlerAdded;
    private Action escapeAction;
    private Action defaultAction;
    private Action helpAction;
    /// <summary>
    /// Keys that trigger defaultAction. It stays null until SetupDefaultKeyboardAction runs, and
    /// OnHandleKeyPressed checks for that null before using it.
    /// </summary>
    private ShortcutKey[] defaultActionShortcuts;

    public bool ShowPopIn { get; set; }

    public bool IsSticky { get; set; }

    public int? Width { get; private set; }

    public int? Height { get; private set; }

    public int? MinWidth { get; private set; }

    public int? MinHeight { get; private set; }

    public int? Top { get; private set; }

    public int? Left { get; private set; }

    public bool? IsMaximized { get; private set; }

    public string InnerViewId { get; private set; }

    /// <summary>
    /// Each call overwrites all five values, so leaving out minWidth or minHeight clears any
    /// earlier minimums to null. isMaximized defaults to false rather than null, so omitting it
    /// records "not maximized" explicitly.
    /// </summary>
    public void ConfigureLayout(int? width, int? height, int? minWidth = null, int? minHeight = null, bool? isMaximized = false)
    {
      this.Width = width;
      this.Height = height;
      this.MinWidth = minWidth;
      this.MinHeight = minHeight;
      this.IsMaximized = isMaximized;
    }

    public void ConfigurePosition(int? left, int? top)
    {
      this.Left = left;
      this.Top = top;
    }

    public T CreateInnerView<T>() where T : IWebView
    {
      const string innerViewName = "dialog-inner-view";
      T innerView = ViewRegistry.NewModule<T>(this.Component, innerViewName);
      this.Component.SetInnerView(innerViewName);
      // Holds the component name of the most recently created inner view. A second call replaces
      // it, and the second call also adds another ViewLoaded handler.
      this.InnerViewId = innerView.ComponentName;

      // Runs on every ViewLoaded. It sets the inner view name again before calling Load, so after
      // the dialog loads again the component still points at "dialog-inner-view" before the child
      // module loads.
      void InnerViewOnDisplay()
      {
        this.Component.SetInnerView(innerViewName);
        innerView.Load();
      }
      this.ViewLoaded += InnerViewOnDisplay;

      return innerView;
    }

    public void SetupEscapeKeyboardAction(Action escapeAction)
    {
      this.escapeAction = escapeAction;
      this.SetupKeyPressHandler();
    }

    public void SetupDefaultKeyboardAction(Action defaultAction, bool acceptsEnterKeyWithoutPrimaryModifier = false)
    {
      this.defaultAction = defaultAction;
      // Example: if acceptsEnterKeyWithoutPrimaryModifier is true, either plain Return or the
      // current primary action shortcut fires defaultAction. If it is false, only the primary
      // shortcut does. The mapping is read at this moment, not on each key press.
      this.defaultActionShortcuts = acceptsEnterKeyWithoutPrimaryModifier ? 
                                      new [] { ShortcutKey.Return, ShortcutKeysMappings.Current.PrimaryActionShortcutKey } : 
                                      new [] { ShortcutKeysMappings.Current.PrimaryActionShortcutKey };
      this.SetupKeyPressHandler();
    }

    public void SetupHelpKeyboardAction(Action helpAction)
    {
      this.helpAction = helpAction;
      this.SetupKeyPressHandler();
    }

    private void SetupKeyPressHandler()
    {
      if(this.keyPressHandlerAdded)
      {
        return;
      }
      this.keyPressHandlerAdded = true;
      this.KeyPressed += this.OnHandleKeyPressed;
    }

    /// <summary>
    /// Checks the key in a fixed order: default shortcuts first, then Escape, then Help. It returns
    /// true only when an action ran, so the key counts as handled. If Escape is also a default
    /// shortcut, defaultAction wins.
    /// </summary>
    private bool OnHandleKeyPressed(ShortcutKey key)
    {
      if(this.defaultAction != null && this.defaultActionShortcuts != null && this.defaultActionShortcuts.Contains(key))
      {
        this.defaultAction();
        return true;
      }

      if(key == ShortcutKey.Escape && this.escapeAction != null)
      {
        this.escapeAction();
        return true;
      }

      if(key == ShortcutKey.Help && this.helpAction != null)
      {
        this.helpAction();
        return true;
      }

      return false;
    }

    /// <summary>
    /// Explicit interface implementation that exposes the base ViewName through IWebView.
    /// </summary>
    string IWebView.ViewName
    {
      get { return this.ViewName; }
    }
  }
} //namespace ServiceStudio.WebViewImplementation
