/*
 * A UI control for the double view. It forwards its four events, four size strings and RefreshView
 * to the DoubleViewModule it creates in its constructor. The two properties panels come from that
 * module, which creates or reuses the child modules named "localPropertiesPanel" and
 * "foreignPropertiesPanel". View builds one DoubleViewAdapter around this control on first read
 * and caches it.
 */
namespace ServiceStudio.WebViewImplementation
{
  using global::BridaNia.ObjectKeys;
  using global::ReactViewControl;
  using global::ServiceStudio.View;
  using global::ServiceStudio.WebViewImplementation.Framework;

  public class DoubleView : ExtendedReactView, IDoubleViewModule
  {
    private IDoubleView view;

    public IDoubleView View
    {
      get { return view ?? (view = new DoubleViewAdapter(this)); }
    }
  
    public DoubleView() : base(new DoubleViewModule())
    {
    }
    
    /// <summary>
    /// This cast holds because the constructor always passes a new DoubleViewModule to the base.
    /// </summary>
    protected DoubleViewModule MainModule
    {
      get { return (DoubleViewModule)base.MainModule; }
    }

    /// <summary>
    /// The GetData handler's return value is the data handed back to the script. If no handler is
    /// attached, the module returns default.
    /// </summary>
    public event DoubleViewGetDataEventHandler GetData
    {
      add { MainModule.GetData += value; }
      remove { MainModule.GetData -= value; }
    }

    public event DoubleViewEditorAndPropertiesHeightChangedEventHandler EditorAndPropertiesHeightChanged
    {
      add { MainModule.EditorAndPropertiesHeightChanged += value; }
      remove { MainModule.EditorAndPropertiesHeightChanged -= value; }
    }

    public event DoubleViewPanelsWidthChangedEventHandler PanelsWidthChanged
    {
      add { MainModule.PanelsWidthChanged += value; }
      remove { MainModule.PanelsWidthChanged -= value; }
    }

    public event DoubleViewSelectAllChangedEventHandler SelectAllChanged
    {
      add { MainModule.SelectAllChanged += value; }
      remove { MainModule.SelectAllChanged -= value; }
    }

    /// <summary>
    /// Widths and heights are kept as strings and sent unchanged to the script through the module's
    /// PropertiesValues. This control does no parsing of its own.
    /// </summary>
    public string LocalPanelWidth
    {
      get { return MainModule.LocalPanelWidth; }
      set { MainModule.LocalPanelWidth = value; }
    }

    public string ForeignPanelWidth
    {
      get { return MainModule.ForeignPanelWidth; }
      set { MainModule.ForeignPanelWidth = value; }
    }

    public string EditorHeight
    {
      get { return MainModule.EditorHeight; }
      set { MainModule.EditorHeight = value; }
    }

    public string PropertiesHeight
    {
      get { return MainModule.PropertiesHeight; }
      set { MainModule.PropertiesHeight = value; }
    }

    /// <summary>
    /// Asks the module to run the script's refreshView method.
    /// </summary>
    public void RefreshView()
    {
      MainModule.RefreshView();
    }

    public IPropertiesPanelViewModule LocalPropertiesPanel
    {
      get { return MainModule.LocalPropertiesPanel; }
    }

    public IPropertiesPanelViewModule ForeignPropertiesPanel
    {
      get { return MainModule.ForeignPropertiesPanel; }
    }
  } //class DoubleView : ExtendedReactView, IDoubleViewModule
} //namespace ServiceStudio.WebViewImplementation
