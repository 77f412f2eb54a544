/*
 * A UI control for the entity editor. It forwards seven events, EntityType, two refresh methods
 * and three child module accessors to the EntityEditorViewModule it creates in its constructor.
 * The control holds no state besides a cached adapter, which View builds on first read around this
 * control and then reuses. Every subscription, property write and refresh call goes straight to
 * the module.
 */
namespace ServiceStudio.WebViewImplementation
{
  using global::BridaNia.ObjectKeys;
  using global::ReactViewControl;
  using global::ServiceStudio.View;
  using global::ServiceStudio.WebViewImplementation.Framework;

  public class EntityEditorView : ExtendedReactView, IEntityEditorViewModule
  {
    private IEntityEditorView view;

    public IEntityEditorView View
    {
      get { return view ?? (view = new EntityEditorViewAdapter(this)); }
    }
  
    public EntityEditorView() : base(new EntityEditorViewModule())
    {
    }
    
    /// <summary>
    /// This cast holds because the constructor always passes a new EntityEditorViewModule to the
    /// base.
    /// </summary>
    protected EntityEditorViewModule MainModule
    {
      get { return (EntityEditorViewModule)base.MainModule; }
    }

    /// <summary>
    /// Subscriptions are stored on the module's event, so this control keeps no handler list of its
    /// own.
    /// </summary>
    public event EntityEditorViewPropertyValueChangedEventHandler PropertyValueChanged
    {
      add { MainModule.PropertyValueChanged += value; }
      remove { MainModule.PropertyValueChanged -= value; }
    }

    public event EntityEditorViewGetEntityEditorInfoEventHandler GetEntityEditorInfo
    {
      add { MainModule.GetEntityEditorInfo += value; }
      remove { MainModule.GetEntityEditorInfo -= value; }
    }

    public event EntityEditorViewPredefinedValuesRequestedEventHandler PredefinedValuesRequested
    {
      add { MainModule.PredefinedValuesRequested += value; }
      remove { MainModule.PredefinedValuesRequested -= value; }
    }

    public event EntityEditorViewNewIndexClickedEventHandler NewIndexClicked
    {
      add { MainModule.NewIndexClicked += value; }
      remove { MainModule.NewIndexClicked -= value; }
    }

    public event EntityEditorViewDeleteIndexClickedEventHandler DeleteIndexClicked
    {
      add { MainModule.DeleteIndexClicked += value; }
      remove { MainModule.DeleteIndexClicked -= value; }
    }

    public event EntityEditorViewImportFromDatabaseClickedEventHandler ImportFromDatabaseClicked
    {
      add { MainModule.ImportFromDatabaseClicked += value; }
      remove { MainModule.ImportFromDatabaseClicked -= value; }
    }

    public event EntityEditorViewNoIndexesLinkClickedEventHandler NoIndexesLinkClicked
    {
      add { MainModule.NoIndexesLinkClicked += value; }
      remove { MainModule.NoIndexesLinkClicked -= value; }
    }

    /// <summary>
    /// Reads and writes go straight to the module's EntityType, so the control and the module never
    /// disagree about it.
    /// </summary>
    public EntityType EntityType
    {
      get { return MainModule.EntityType; }
      set { MainModule.EntityType = value; }
    }

    /// <summary>
    /// Both refresh methods only delegate to the module, which decides what each one refreshes.
    /// </summary>
    public void RefreshPropertiesValues()
    {
      MainModule.RefreshPropertiesValues();
    }

    public void RefreshView()
    {
      MainModule.RefreshView();
    }

    /// <summary>
    /// The three child modules (the indexes list, the predefined-records grid and the index
    /// properties panel) are returned as the module supplies them, typed by their view module
    /// interfaces.
    /// </summary>
    public IListViewModule IndexesList
    {
      get { return MainModule.IndexesList; }
    }

    public IDataGridViewModule PredefinedRecords
    {
      get { return MainModule.PredefinedRecords; }
    }

    public IPropertiesPanelViewModule IndexPropertiesPanel
    {
      get { return MainModule.IndexPropertiesPanel; }
    }
  } //class EntityEditorView : ExtendedReactView, IEntityEditorViewModule
} //namespace ServiceStudio.WebViewImplementation
