/*
 * Wraps a comparison view module, held by the base class as Component, behind the IDoubleView
 * contract. Events, widths, heights, RefreshView and the two properties panels all pass straight
 * through to that module, and the adapter declares no fields of its own. Handlers attached here
 * end up on the module's events, which its Properties bridge raises when the component calls back.
 * Inner editor views are new modules parented to the same component.
 */
namespace ServiceStudio.WebViewImplementation
{
  using global::BridaNia.ObjectKeys;
  using global::ReactViewControl;
  using global::ServiceStudio.View;
  using global::ServiceStudio.WebViewImplementation.Framework;

  /// <summary>
  /// Forwards comparison view members to the module component and creates modules for its two
  /// editor slots.
  /// </summary>
  internal class DoubleViewAdapter : ViewAdapter<IDoubleViewModuleReact>, IDoubleView
  {
    public DoubleViewAdapter(DoubleView view) : base(view) { }

    /// <summary>
    /// viewName defaults to null; the module's GetViewAdapter passes the name from its first call,
    /// which is an empty string when reached through its View property.
    /// </summary>
    public DoubleViewAdapter(IDoubleViewModuleReact module, string viewName = null) : base(module, viewName) { }

    public IDoubleView View
    {
      get { return this; }
    }

    /// <summary>
    /// Handlers live on the module's event, so when none is attached the component's getData call
    /// receives the default DoubleData.
    /// </summary>
    public event DoubleViewGetDataEventHandler GetData
    {
      add { this.Component.GetData += value; }
      remove { this.Component.GetData -= value; }
    }

    public event DoubleViewEditorAndPropertiesHeightChangedEventHandler EditorAndPropertiesHeightChanged
    {
      add { this.Component.EditorAndPropertiesHeightChanged += value; }
      remove { this.Component.EditorAndPropertiesHeightChanged -= value; }
    }

    public event DoubleViewPanelsWidthChangedEventHandler PanelsWidthChanged
    {
      add { this.Component.PanelsWidthChanged += value; }
      remove { this.Component.PanelsWidthChanged -= value; }
    }

    public event DoubleViewSelectAllChangedEventHandler SelectAllChanged
    {
      add { this.Component.SelectAllChanged += value; }
      remove { this.Component.SelectAllChanged -= value; }
    }

    /// <summary>
    /// Setters only store the string on the module, whose PropertiesValues carries it under
    /// "localPanelWidth"; nothing here pushes it to the component.
    /// </summary>
    public string LocalPanelWidth
    {
      get { return this.Component.LocalPanelWidth; }
      set { this.Component.LocalPanelWidth = value; }
    }

    public string ForeignPanelWidth
    {
      get { return this.Component.ForeignPanelWidth; }
      set { this.Component.ForeignPanelWidth = value; }
    }

    public string EditorHeight
    {
      get { return this.Component.EditorHeight; }
      set { this.Component.EditorHeight = value; }
    }

    public string PropertiesHeight
    {
      get { return this.Component.PropertiesHeight; }
      set { this.Component.PropertiesHeight = value; }
    }

    public void RefreshView()
    {
      this.Component.RefreshView();
    }

    /// <summary>
    /// Each read goes to the module, which keeps one child per panel name, so both reads return the
    /// same panel.
    /// </summary>
    public IPropertiesPanelViewModule LocalPropertiesPanel
    {
      get { return this.Component.LocalPropertiesPanel; }
    }

    public IPropertiesPanelViewModule ForeignPropertiesPanel
    {
      get { return this.Component.ForeignPropertiesPanel; }
    }

    /// <summary>
    /// Creates a module under the "localEditor" slot; CreateInnerForeignView uses "foreignEditor".
    /// These names must match the component's slots.
    /// </summary>
    public T CreateInnerLocalView<T>() where T : IWebView
    {
      return this.CreateInnerView<T>("localEditor");
    }

    public T CreateInnerForeignView<T>() where T : IWebView
    {
      return this.CreateInnerView<T>("foreignEditor");
    }

    /// <summary>
    /// Unlike the dialog's inner view, this only creates the module. Nothing here selects or loads
    /// it.
    /// </summary>
    private T CreateInnerView<T>(string viewName) where T : IWebView
    {
      return ViewRegistry.NewModule<T>(this.Component, viewName);
    }

    /// <summary>
    /// Explicit implementation so IWebView callers read the base class's ViewName.
    /// </summary>
    string IWebView.ViewName
    {
      get { return this.ViewName; }
    }
  } //class DoubleViewAdapter
} //namespace ServiceStudio.WebViewImplementation
