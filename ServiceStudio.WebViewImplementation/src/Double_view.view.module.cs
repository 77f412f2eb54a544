/*
 * The host side of the double view script module. It names the script file, the native object
 * "DoubleView" and the module "Double.view", lists the events the script may raise, and supplies
 * four size strings as property values. The script calls the Properties methods, and each one
 * raises the matching event on this module; GetData also returns the handler's result. RefreshView
 * goes the other way, invoking the script's refreshView through ExecutionEngine. The two
 * properties panels are child modules fetched by name with GetOrAddChildView.
 */
namespace ServiceStudio.WebViewImplementation
{
  using System;
  using System.Collections.Generic;
  using global::ReactViewControl;
  using global::ServiceStudio.View;
  using global::ServiceStudio.WebViewImplementation.Framework;

  /// <summary>
  /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
  /// </summary>
  public interface IDoubleViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IDoubleViewModule
  {
  }

  public class DoubleViewModule : ViewModuleContainer, IDoubleViewModuleReact
  {
    private IDoubleView view;

    /// <summary>
    /// Passes an empty view name. Whichever of View or GetViewAdapter runs first creates the cached
    /// adapter, and later viewName arguments are ignored.
    /// </summary>
    public virtual IDoubleView View
    {
      get { return this.GetViewAdapter(""); }
    }
  
    internal IDoubleView GetViewAdapter(string viewName)
    {
      return view ?? (view = new DoubleViewAdapter(this, viewName));
    }

    /// <summary>
    /// Because this delegate returns a value, only the last subscribed handler's result reaches the
    /// script when several are attached.
    /// </summary>
    public event DoubleViewGetDataEventHandler GetData;

    public event DoubleViewEditorAndPropertiesHeightChangedEventHandler EditorAndPropertiesHeightChanged;

    public event DoubleViewPanelsWidthChangedEventHandler PanelsWidthChanged;

    public event DoubleViewSelectAllChangedEventHandler SelectAllChanged;

    public string LocalPanelWidth { get; set; }

    public string ForeignPanelWidth { get; set; }

    public string EditorHeight { get; set; }

    public string PropertiesHeight { get; set; }

    /// <summary>
    /// Invokes the named method on this module's script side. No result is read back.
    /// </summary>
    public void RefreshView()
    {
      this.ExecutionEngine.ExecuteMethod(this, "refreshView");
    }

    /// <summary>
    /// Both panels use the same module type and differ only in the child name they pass. Each call
    /// creates the child or reuses the one already stored under that name.
    /// </summary>
    public IPropertiesPanelViewModule LocalPropertiesPanel
    {
      get { return this.GetOrAddChildView<PropertiesPanelViewModule>("localPropertiesPanel"); }
    }

    public IPropertiesPanelViewModule ForeignPropertiesPanel
    {
      get { return this.GetOrAddChildView<PropertiesPanelViewModule>("foreignPropertiesPanel"); }
    }

    protected override string MainJsSource
    {
      get { return "/ServiceStudio.WebViewImplementation/Generated/Double.view.js"; }
    }

    protected override string NativeObjectName
    {
      get { return "DoubleView"; }
    }

    protected override string ModuleName
    {
      get { return "Double.view"; }
    }

    protected override object CreateNativeObject()
    {
      return new Properties(this);
    }

    /// <summary>
    /// These event names pair with the IProperties methods GetData,
    /// EditorAndPropertiesHeightChanged, PanelsWidthChanged and SelectAllChanged.
    /// </summary>
    protected override string[] Events
    {
      get { return new string[]
      {
        "getData", 
        "editorAndPropertiesHeightChanged", 
        "panelsWidthChanged", 
        "selectAllChanged"
      }; }
    }

    /// <summary>
    /// Builds a new array on every read, holding the current values of the four size strings.
    /// </summary>
    protected override KeyValuePair<string, object>[] PropertiesValues
    {
      get { return new KeyValuePair<string, object>[]
      {
        new KeyValuePair<string, object>("localPanelWidth", LocalPanelWidth), 
        new KeyValuePair<string, object>("foreignPanelWidth", ForeignPanelWidth), 
        new KeyValuePair<string, object>("editorHeight", EditorHeight), 
        new KeyValuePair<string, object>("propertiesHeight", PropertiesHeight)
      };
      }
    }

    internal interface IProperties
    {
      DoubleData GetData();
      
      void EditorAndPropertiesHeightChanged(string editorHeight, string propertiesHeight);
      
      void PanelsWidthChanged(string localPanelWidth, string foreignPanelWidth);
      
      void SelectAllChanged(MergePane pane);
      
    } //interface IProperties

    private class Properties : IProperties
    {
      protected DoubleViewModule Owner { get; }

      public Properties(DoubleViewModule owner)
      {
        this.Owner = owner;
      }

        /// <summary>
        /// Returns the handler's result, or default(DoubleData) when nobody subscribed. That
        /// default is null for a class type and a zeroed value for a struct.
        /// </summary>
        public DoubleData GetData()
        {
          return this.Owner.GetData?.Invoke() ?? default;
        }
        
        /// <summary>
        /// Heights arrive as strings and are passed through unchanged, so handlers receive exactly
        /// what the script reported.
        /// </summary>
        public void EditorAndPropertiesHeightChanged(string editorHeight, string propertiesHeight)
        {
          this.Owner.EditorAndPropertiesHeightChanged?.Invoke(editorHeight, propertiesHeight);
        }
        
        public void PanelsWidthChanged(string localPanelWidth, string foreignPanelWidth)
        {
          this.Owner.PanelsWidthChanged?.Invoke(localPanelWidth, foreignPanelWidth);
        }
        
        /// <summary>
        /// Passes along which merge pane had its select-all changed.
        /// </summary>
        public void SelectAllChanged(MergePane pane)
        {
          this.Owner.SelectAllChanged?.Invoke(pane);
        }
        
      
    } //private class Properties
  } //class DoubleViewModule
} //namespace ServiceStudio.WebViewImplementation
