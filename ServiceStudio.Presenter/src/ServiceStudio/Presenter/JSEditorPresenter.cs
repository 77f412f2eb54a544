/*
 * Edits a JavascriptNode through three child presenters: a scope tree rooted at the node, a
 * language input bound to the node's source property, and a properties panel. Tree selections feed
 * the properties panel, and double-clicks on parameters or allowed actions insert generated
 * snippets into the script. Command results are mirrored into the tree and panel selections. Panel
 * sizes are kept in user settings both ways: resizing the view writes the settings, and settings
 * changed elsewhere make the view re-read them. The settings subscription made in the constructor
 * is removed in Dispose.
 */
namespace ServiceStudio.Presenter
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;

  using BridaNia.RuntimeCommon;
  using BridaNia.ServiceStudio.ShortcutKeys;

  using ServiceStudio.Commands;
  using ServiceStudio.Common;
  using ServiceStudio.Model;
  using ServiceStudio.Model.Interfaces;
  using static ServiceStudio.Model.NRFlows;
  using static ServiceStudio.Model.NRNodes;
  using ServiceStudio.Model.PropertyDescriptors;
  using static ServiceStudio.Model.Variables;
  using ServiceStudio.Presenter.Commands;
  using ServiceStudio.Presenter.LanguageValidators;
  using ServiceStudio.UserSettings;
  using ServiceStudio.View;
  using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

  public sealed class JSEditorPresenter : AbstractEditorPresenter, IJSEditorPresenter, IPresenterWithTreeEditorPresenter<AbstractObject>
  {
    /// <summary>
    /// Settings whose changes require the view to re-read its layout; Settings_PropertyChanged
    /// matches the changed property name against this list.
    /// </summary>
    static readonly IList<string> DIMENSIONS_AFFECTING_USERSETTING = new List<string>
    {
      nameof(Settings.JSEditorBottomAreaHeight),
      nameof(Settings.JSEditorTopAreaHeight),
      nameof(Settings.JSEditorLeftAreaWidth),
      nameof(Settings.JSEditorRightAreaWidth)
    };

    readonly AbstractObject abstractObject;

    new public IJSEditorView View { get; }

    readonly JavascriptNode jsNode;
    readonly IJSScopeTreePresenter jsScopeTreePresenter;
    readonly IPropertiesPresenter propertiesPresenter;
    readonly ILanguageInputPresenter jsPresenter;

    public override int HelpId => 30108;

    public override AbstractObject ObjectInEdition => abstractObject;

    public override PropertyDescriptor PropertyInEdition => propertyDescriptor;

    readonly PropertyDescriptor propertyDescriptor;

    public JSEditorPresenter(string id, IPresenter parentPresenter, IJSEditorView view, JavascriptNode jsNode)
      : base(id, parentPresenter, MergeContext.None, view)
    {
      this.View = view;
      this.jsNode = jsNode;

      abstractObject = jsNode.AndCheckNotNull();
      propertyDescriptor = JavascriptNode.JavascriptSourcePropertyDescriptor;

      // Child ids extend this presenter's id with a suffix, so id "X" gives "X.JSScopeTree",
      // "X.JSInput" and "X.Properties".
      this.jsScopeTreePresenter = PresenterFactory.Current.CreateJSScopeTreePresenter(id + ".JSScopeTree", this, MergeContext.None, view.JsScopeTree.View, jsNode);
      jsScopeTreePresenter.SelectionChangedByUser += BubleUpSelection;
      jsScopeTreePresenter.DoubleClick += OnDoubleClickShowDataTextInJS;

      // Auto-complete is built for the edited node, and validation uses the default validator for
      // the source property.
      jsPresenter = PresenterFactory.Current.CreateLanguageInputPresenter(id + ".JSInput", view.JsInput.View, this, abstractObject,
        propertyDescriptor,
        setNewText: null,
        autoComplete: new CustomJavascriptAutoCompleteService(abstractObject, PresenterUtils.GetViewIconConverter(view)),
        languageValidator: LanguageValidatorHelper.GetDefaultValidator(propertyDescriptor));

      this.propertiesPresenter = PresenterFactory.Current.CreatePropertiesPresenter(id + ".Properties", this, MergeContext.None, view.PropertiesPanel.View);

      // These handlers are attached before View.Load at the end of the constructor, so events the
      // view raises while loading already reach them.
      view.GetDimensions += OnGetDimensions;
      view.HeightsChanged += OnHeightsChanged;
      view.WidthsChanged += OnWigthsChanged;

      Settings.Instance.PropertyChanged += Settings_PropertyChanged;

      this.View.Load();
    }

    public override TextSelection TextSelection
    {
      get
      {
        return jsPresenter.TextSelection;
      }

      set
      {
        jsPresenter.TextSelection = value;
      }
    }

    /// <summary>
    /// Both the selection presenter and the tree presenter resolve to the scope tree; the
    /// non-generic TreePresenter forwards to the generic one.
    /// </summary>
    AbstractEditorWithSelectionPresenter IPresenterWithEditorWithSelectionPresenter.SelectionPresenter =>
      (AbstractEditorWithSelectionPresenter)jsScopeTreePresenter;

    ITreeEditorPresenter IPresenterWithTreeEditorPresenter.TreePresenter =>
      ((IPresenterWithTreeEditorPresenter<AbstractObject>)this).TreePresenter;

    ITreeEditorPresenter<AbstractObject> IPresenterWithTreeEditorPresenter<AbstractObject>.TreePresenter =>
      jsScopeTreePresenter;

    public override void Activate()
    {
      base.Activate();
      jsPresenter.Activate();
    }

    /// <summary>
    /// Returns false when the result is left for others: some affected object has a kind the tree
    /// cannot show or lies outside the node, or the result asks for objects to be opened. Otherwise
    /// it returns true only if an object other than the node was affected. For example, a result
    /// holding just the node clears the panel and returns false.
    /// </summary>
    protected override bool HandleCommandComplete(CommandResult result)
    {
      // For each folder tuple, First is the owning object, as it is also used when the folder is
      // built below.
      var affectedObjects = result.Objects.Concat(result.ESpaceTreeFolders.Select(t => t.First));
      if (!affectedObjects.All(obj => jsScopeTreePresenter.CanDisplayKind(obj.AbstractObjectKind) && (obj == jsNode || obj.IsChildOf(jsNode))))
      {
        return false;
      }

      IEnumerable<ICommandTarget> selection = result.Objects;
      if (!result.ESpaceTreeFolders.IsEmpty())
      {
        selection = selection.Concat(
          result.ESpaceTreeFolders.Select(t => new AbstractObjectFolder(t.Third, t.Second.ToEnumerable(), t.First)));
      }

      jsScopeTreePresenter.Selection = selection;

      // The node itself is never shown in the properties panel, matching BubleUpSelection.
      if (result.Objects.FirstIfSingleOrDefault() != jsNode)
      {
        propertiesPresenter.SelectedObjects = result.Objects;
      }
      else
      {
        propertiesPresenter.SelectedObjects = Enumerable.Empty<AbstractObject>();
      }

      // Single() expects exactly one object in a new-object result. Focus and rename are skipped
      // while a playback is running.
      if (result.ObjectIsNew && !Runtime.Instance.Playbacker.IsRunning)
      {
        jsScopeTreePresenter.Activate();

        if (result.Objects.Single() is IObjectWithWritableName objectToRename)
        {
          if (RenameCommands.ShouldStartRenameOnNewObject(objectToRename))
          {
            RenameCommands.StartRenameOnNewObject(objectToRename, jsScopeTreePresenter);
          }
        }
      }

      if (result.ObjectsOrPropertyShouldBeOpened)
      {
        return false;
      }
      return result.Objects.Any(_ => _ != jsNode);
    }

    /// <summary>
    /// The primary action shortcut is handled as Control+Space; every other key passes through
    /// unchanged.
    /// </summary>
    internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
    {
      if (key == ShortcutKeysMappings.Current.PrimaryActionShortcutKey)
      {
        return base.InnerOnKeyPressed(ShortcutKey.ControlSpace, checkParent);
      }
      return base.InnerOnKeyPressed(key, checkParent);
    }

    /// <summary>
    /// Returns true when a snippet was inserted. It returns false for any other object, including
    /// actions the node does not allow.
    /// </summary>
    bool OnDoubleClickShowDataTextInJS(AbstractObject objectDataArtefact)
    {
      switch (objectDataArtefact)
      {
        case JSInputParameter inputParameter:
          {
            string inputDump = JavascriptNode.InputDump(inputParameter);
            OnDoubleClickShowResultInJs(inputDump);

            return true;
          }
        case JSOutputParameter outputParameter:
          {
            // An output dump gets a leading newline when the script already has non-blank text, so
            // it starts on its own line. Input and action dumps get no prefix.
            string prefix = "";
            if (!string.IsNullOrWhiteSpace(jsPresenter.Text))
              prefix = "\n";

            string outputDump = JavascriptNode.OutputDump(outputParameter);
            OnDoubleClickShowResultInJs(prefix + outputDump);
            return true;
          }
        case IExecuteActionClientSideTarget executeActionClientSideTarget when jsNode.ActionIsAllowedInsideJavascriptNode(executeActionClientSideTarget):
          {
            string actionDump = JavascriptNode.ActionDump(executeActionClientSideTarget);
            OnDoubleClickShowResultInJs(actionDump);
            return true;
          }
      }

      return false;
    }

    private void OnDoubleClickShowResultInJs(string textToAdd)
    {
      // The snippet replaces the current selection, and the input is reactivated so editing
      // continues there.
      jsPresenter.ReplaceSelectedTextAndSetNewCursorPosition(textToAdd, null);
      jsPresenter.Activate();
    }

    /// <summary>
    /// Only AbstractObject entries of the tree selection reach the panel, and the node itself is
    /// left out.
    /// </summary>
    private void BubleUpSelection()
    {
      propertiesPresenter.SelectedObjects = ((IPresenterWithSelection)jsScopeTreePresenter).Selection
          .OfType<AbstractObject>()
          .Where(selectedObject => selectedObject != jsNode);
    }

    /// <summary>
    /// Answers the view's layout query from the four persisted settings.
    /// </summary>
    private JSEditorDimensions OnGetDimensions()
    {
      return new JSEditorDimensions
      {
        heights = new JSEditorHeights
        {
          topArea = Settings.Instance.JSEditorTopAreaHeight,
          bottomArea = Settings.Instance.JSEditorBottomAreaHeight
        },
        widths = new JSEditorWidths
        {
          leftArea = Settings.Instance.JSEditorLeftAreaWidth,
          rightArea = Settings.Instance.JSEditorRightAreaWidth
        }
      };
    }

    private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (DIMENSIONS_AFFECTING_USERSETTING.Contains(e.PropertyName))
      {
        View.RefreshDimensions();
      }
    }

    /// <summary>
    /// Writes through RunWithoutCallingHandler so that settings changed by the view itself do not
    /// trigger RefreshDimensions back into the same view.
    /// </summary>
    private void OnHeightsChanged(JSEditorHeights jSEditorHeights)
    {
      RunWithoutCallingHandler(() =>
      {
        Settings.Instance.JSEditorTopAreaHeight = jSEditorHeights.topArea;
        Settings.Instance.JSEditorBottomAreaHeight = jSEditorHeights.bottomArea;
      });
    }

    private void OnWigthsChanged(JSEditorWidths jSEditorWidths)
    {
      RunWithoutCallingHandler(() =>
      {
         Settings.Instance.JSEditorLeftAreaWidth = jSEditorWidths.leftArea;
         Settings.Instance.JSEditorRightAreaWidth = jSEditorWidths.rightArea;
      });
    }

    /// <summary>
    /// Detaches only this presenter's settings handler while the action runs. The finally block
    /// reattaches it even if the action throws.
    /// </summary>
    void RunWithoutCallingHandler(Action action)
    {
      try
      {
        Settings.Instance.PropertyChanged -= Settings_PropertyChanged;
        action();
      }
      finally
      {
        Settings.Instance.PropertyChanged += Settings_PropertyChanged;
      }
    }

    /// <summary>
    /// The handler must be removed because the shared Settings.Instance would otherwise keep this
    /// presenter reachable and keep refreshing a disposed view.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();

      Settings.Instance.PropertyChanged -= Settings_PropertyChanged;
    }
  }
}
