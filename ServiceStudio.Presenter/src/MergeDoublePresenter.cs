/*
 * Coordinates a side-by-side merge view in which a local and a foreign presenter, built by a
 * supplied factory, are kept in step: user selection, scroll position, tree expansion and data-set
 * sub-editor changes on one side are mapped to the other through the MatchTree or the presenters'
 * own mapping. Each selection change also feeds two properties panels, which show the selected
 * objects and a status line with merge action, author and date, and which scroll to the first
 * decorated property. Panel sizes are read from and written back to user Settings through view
 * events. An optional match selection service drives a select-all control, whose toggles run as
 * read-only commands. Dispose detaches the view handlers and disposes that service.
 */
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Merge;
using ServiceStudio.Framework.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Merge.DoublePresenter;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;
using DateTimeUtils = BridaNia.FrameworkExtensions.DateTimeUtils;
using TextSelection = ServiceStudio.Presenter.TextSelection;

/// <summary>
/// Generic over the side presenter type P, which only has to be an IPresenter, so capabilities such
/// as selection, trees, zoom and sub-editors are found with runtime type tests and each is wired
/// only where present.
/// </summary>
internal class MergeDoublePresenter<P> : AbstractEditorPresenter, IDoublePresenter, IPresenter where P : IPresenter
{
  private readonly IDoubleView doubleView;
  private readonly string displayName1;
  private readonly string displayName2;
  private readonly string versionInfo1;
  private readonly string versionInfo2;
  /// <summary>
  /// Match tree between local and foreign models; used for version info and as the fallback mapper
  /// between sides through GetMapper.
  /// </summary>
  private readonly MatchTree matches;
  private readonly P leftPresenter;
  private readonly P rightPresenter;
  private readonly IPropertiesPresenter leftPropertiesPresenter;
  private readonly IPropertiesPresenter rightPropertiesPresenter;
  private readonly IPresenterPairComparer comparer;
  /// <summary>
  /// Set by OnSelectionChanged from the filtered selection of each side; null when that side has no
  /// single eligible object. Exposed through SelectedLeftObject and SelectedRightObject.
  /// </summary>
  private AbstractObject leftObject = null;
  private AbstractObject rightObject = null;
  private readonly VersionInfoService versionInfoService;
  /// <summary>
  /// Optional; when null the select-all control is reported as disabled and unchecked.
  /// </summary>
  private readonly IMatchElementsSelectionService? matchSelectionService;

  public MergeDoublePresenter(
    string commandID,
    IMergeEditorPresenter owner,
    IDoubleView doubleView,
    MatchTree matches,
    Func<string, string, IPresenter, (P leftPresenter, P rightPresenter, IMatchElementsSelectionService? matchSelectionService)> presenterFactory,
    IPresenterPairComparer comparer)
    : base(commandID, owner, MergeContext.None, (IEditorView) doubleView)
  {
    this.matches = matches;
    this.doubleView = doubleView;
    this.comparer = comparer;
    // Created before the display fields because the version info for both sides is looked up
    // through it.
    versionInfoService = new VersionInfoService(Aggregator, matches);
    // Falls back to a resource string when the owner's local name is empty; that same resource
    // string, not the owner's name, is the key passed to GetVersionInfo on the next line.
    displayName1 = StringUtils.IsEmpty(owner.LocalDisplayName) ? StringResources.LookupString(261274) : owner.LocalDisplayName!;
    versionInfo1 = versionInfoService.GetVersionInfo(StringResources.LookupString(261274));
    displayName2 = StringUtils.IsEmpty(owner.ForeignDisplayName) ? StringResources.LookupString(261269) : owner.ForeignDisplayName!;
    versionInfo2 = versionInfoService.GetVersionInfo(StringResources.LookupString(261269));
    (P leftPresenter, P rightPresenter, IMatchElementsSelectionService? matchSelectionService) = presenterFactory(StringResources.LookupString(261307), StringResources.LookupString(261303), this);
    // These come from the factory call above, which receives two resource labels and this
    // presenter as parent and returns both side presenters plus an optional selection service.
    this.leftPresenter = leftPresenter;
    this.rightPresenter = rightPresenter;
    this.matchSelectionService = matchSelectionService;

    if (this.matchSelectionService != null)
    {
      // Removed again in DetachMatchSelectionServiceEvents during Dispose.
      this.matchSelectionService.SelectionChanged += OnMatchSelectionServiceChanged;
    }

    // Both properties presenters must exist before AttachEvents, which subscribes to their scroll
    // events; each is bound to its side's panel view and merge context.
    leftPropertiesPresenter = PresenterFactory.Current.CreatePropertiesPresenter(StringResources.LookupString(261313), this, MergeContext.LocalPresenter, this.doubleView.LocalPropertiesPanel.View, null);
    rightPropertiesPresenter = PresenterFactory.Current.CreatePropertiesPresenter(StringResources.LookupString(261329), this, MergeContext.ForeignPresenter, this.doubleView.ForeignPropertiesPanel.View, null);
    AttachEvents();
    // Runs last because it loads and refreshes the view, which pulls GetData and so reads the
    // selection service assigned above.
    LoadSettings();
  }

  public AbstractPresenter LeftChildPresenter => null;

  public AbstractPresenter RightChildPresenter => null;

  public IPropertiesPresenter LeftPropertiesPanel => null;

  public IPropertiesPresenter RightPropertiesPanel => null;

  public AbstractObject SelectedLeftObject => leftObject;

  public AbstractObject SelectedRightObject => rightObject;

  /// <summary>
  /// Selects on one side only: the left presenter is used when it has at least one eligible object
  /// and supports selection, and the right one only otherwise. Objects marked missing on their own
  /// side are dropped first, e.g. a local object whose match is MissingInLeft is never passed to
  /// the left presenter.
  /// </summary>
  public void SetSelectedObjects(
    IEnumerable<AbstractObject> allLocalObjs,
    IEnumerable<AbstractObject> allForeignObjs)
  {
    allLocalObjs = allLocalObjs.FilterCommandTargets(false);
    allForeignObjs = allForeignObjs.FilterCommandTargets(false);
    IEnumerable<AbstractObject> leftObjects = allLocalObjs.Where(a => a.ForcedMatchOrMatch.MatchType != MatchType.MissingInLeft && !a.TreatAsMissing(MergeContext.LocalPresenter));
    IEnumerable<AbstractObject> rightObjects = allForeignObjs.Where(a => a.ForcedMatchOrMatch.MatchType != MatchType.MissingInRight && !a.TreatAsMissing(MergeContext.ForeignPresenter));
    if (leftObjects.Any() && leftPresenter as IPresenterWithSelection is { } leftPresenterWithSelection)
    {
      leftPresenterWithSelection.SetSelectionAsChangedByUser(leftObjects);
    }
    else if (rightObjects.Any() && rightPresenter as IPresenterWithSelection is { } rightPresenterWithSelection)
    {
      rightPresenterWithSelection.SetSelectionAsChangedByUser(rightObjects);
    }
  }

  public void SelectFirstDifferenceOrConflict()
  {
    // Sibling pairs are handed to comparer.CanSwapPresenters and return; any other pair falls
    // through to SelectNextDifference.
    if (comparer.IsSiblingOf(leftPresenter, rightPresenter))
    {
      comparer.CanSwapPresenters(leftPresenter, rightPresenter);
      return;
    }
    SelectNextDifference();
  }

  public void SelectFirstPendingConflict()
  {
    comparer.CanSwapPresenters(leftPresenter, rightPresenter);
  }

  public void SelectPreviousDifference()
  {
    // Previous and next differ only in the boolean passed to comparer.ReorderPresenter.
    comparer.ReorderPresenter(leftPresenter, rightPresenter, true);
  }

  public void SelectNextDifference()
  {
    comparer.ReorderPresenter(leftPresenter, rightPresenter, false);
  }

  /// <summary>
  /// The composite editor has no text selection of its own: reads give null and writes are ignored.
  /// </summary>
  public override TextSelection? TextSelection
  {
    get => null;
    set { }
  }

  public override bool ReadOnlyMode
  {
    get
    {
      // The base read-only state wins; otherwise the left presenter decides, and the right one is
      // consulted only when there is no left presenter.
      if (base.ReadOnlyMode)
      {
        return true;
      }

      if (leftPresenter != null)
      {
        return leftPresenter.ReadOnlyMode;
      }

      if (rightPresenter != null)
      {
        return rightPresenter.ReadOnlyMode;
      }

      return false;
    }
    set => base.ReadOnlyMode = value;
  }

  public bool CanChangeEditor(IEditorPresenter serviceStudioEditorPresenter)
  {
    return true;
  }

  public void OnEditorChanged(IEditorPresenter serviceStudioEditorPresenter)
  {
    return;
  }

  /// <summary>
  /// Re-runs the selection pipeline from both sides' current selections before the base refresh, so
  /// the properties panels match the selection the view will show.
  /// </summary>
  protected override void InnerRefreshView()
  {
    IPresenterWithEditorWithSelectionPresenter? leftPresenterWithEditorWithSelectionPresenter = leftPresenter as IPresenterWithEditorWithSelectionPresenter;
    IPresenterWithEditorWithSelectionPresenter? rightPresenterWithEditorWithSelectionPresenter = rightPresenter as IPresenterWithEditorWithSelectionPresenter;
    BackupSelection(leftPresenterWithEditorWithSelectionPresenter?.SelectionPresenter, rightPresenterWithEditorWithSelectionPresenter?.SelectionPresenter);

    base.InnerRefreshView();
  }

  internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
  {
    // Zoom keys go to both sides so their scale stays equal, and the key counts as handled even
    // when neither side is zoomable; every other key goes to the base.
    if (key == ShortcutKeysMappings.Current.ZoomInShortcutKey)
    {
      (leftPresenter as IZoomablePresenter)?.ZoomIn();
      (rightPresenter as IZoomablePresenter)?.ZoomIn();
      return true;
    }
    else if (key == ShortcutKeysMappings.Current.ZoomOutShortcutKey)
    {
      (leftPresenter as IZoomablePresenter)?.ZoomOut();
      (rightPresenter as IZoomablePresenter)?.ZoomOut();   
      return true;
    }
    else if (key == ShortcutKeysMappings.Current.ZoomResetShortcutKey)
    {
      (leftPresenter as IZoomablePresenter)?.ZoomReset();
      (rightPresenter as IZoomablePresenter)?.ZoomReset();
      return true;
    }

    return base.InnerOnKeyPressed(key, checkParent);
  }

  /// <summary>
  /// Pulled by the view through its GetData event; the select-all values are read live from the
  /// selection service on each call.
  /// </summary>
  private DoubleData GetData() =>
    new DoubleData()
    {
      localPanelInfo = new PanelInfo(){displayName = displayName1, versionInfo = versionInfo1},
      foreignPanelInfo = new PanelInfo(){displayName = displayName2, versionInfo = versionInfo2}, 
      showSelectAll =  SelectAllEnabled,
      selectAllState = SelectAllState
    };

  /// <summary>
  /// Stores the split sizes exactly as the view reports them; LoadSettings restores them unchanged.
  /// </summary>
  private void OnSplitterChanged(string editorHeight, string propertiesHeight)
  {
    Settings.Instance.DiffReportTreeHeight = editorHeight;
    Settings.Instance.DiffReportPropertiesHeight = propertiesHeight;
  }

  private void OnPanelsWidthChanged(string leftPanelWidth, string rightPanelWidth)
  {
    Settings.Instance.DiffReportLeftTreeWidth = leftPanelWidth;
    Settings.Instance.DiffReportRightTreeWidth = rightPanelWidth;
  }

  /// <summary>
  /// Applies stored sizes, then subscribes to the view events, and only then loads and refreshes
  /// the view, since the refresh pulls its data through the GetData handler subscribed here.
  /// </summary>
  private void LoadSettings()
  {
    doubleView.LocalPanelWidth = Settings.Instance.DiffReportLeftTreeWidth;
    doubleView.ForeignPanelWidth = Settings.Instance.DiffReportRightTreeWidth;
    doubleView.EditorHeight = Settings.Instance.DiffReportTreeHeight;
    doubleView.PropertiesHeight = Settings.Instance.DiffReportPropertiesHeight;
    doubleView.PanelsWidthChanged += OnPanelsWidthChanged;
    doubleView.EditorAndPropertiesHeightChanged += OnSplitterChanged;
    doubleView.GetData += GetData;
    doubleView.SelectAllChanged += OnSelectAllChanged;
    doubleView.Load();
    doubleView.RefreshView();
  }

  public override void Dispose()
  {
    // Removes each handler LoadSettings added to the view, then releases the selection service
    // before base disposal.
    doubleView.PanelsWidthChanged -= OnPanelsWidthChanged;
    doubleView.EditorAndPropertiesHeightChanged -= OnSplitterChanged;
    doubleView.GetData -= GetData;
    doubleView.SelectAllChanged -= OnSelectAllChanged;
    
    DetachMatchSelectionServiceEvents();
    
    base.Dispose();
  }

  /// <summary>
  /// Turns the raw selections of both sides into properties-panel content. The right object takes
  /// priority as the source of the match difference, conflict flag and merge actions, and each
  /// panel receives the object on the opposite side as its default info for an empty selection.
  /// </summary>
  private void OnSelectionChanged(IEnumerable<AbstractObject> objectsSelectedLocal, IEnumerable<AbstractObject> objectsSelectedForeign)
  {
    objectsSelectedLocal = objectsSelectedLocal.FilterCommandTargets(false);
    objectsSelectedForeign = objectsSelectedForeign.FilterCommandTargets(false);
    IEnumerable<AbstractObject> leftObjects = objectsSelectedLocal.Where(a => a.ForcedMatchOrMatch.MatchType != MatchType.MissingInLeft && !a.TreatAsMissing(MergeContext.LocalPresenter));
    IEnumerable<AbstractObject> rightObjects = objectsSelectedForeign.Where(a => a.ForcedMatchOrMatch.MatchType != MatchType.MissingInRight && !a.TreatAsMissing(MergeContext.ForeignPresenter));
    // Each field gets the single eligible object of its side through FirstIfSingleOrDefault, which
    // can leave it null.
    leftObject = leftObjects.FirstIfSingleOrDefault();
    rightObject = rightObjects.FirstIfSingleOrDefault();
    AbstractObject? changeInCurrentSelection = rightObject ?? leftObject;

    MergeAction localDiffAction = MergeAction.None;
    string localName = StringResources.LookupString(261351);
    MergeAction foreignDiffAction = MergeAction.None;
    string foreignName = StringResources.LookupString(261351);
    // Computed once and passed to both panels, so both status lines agree on the conflict.
    bool hasConflict = changeInCurrentSelection != null && changeInCurrentSelection.Match.Difference.HasConflict();
    if (changeInCurrentSelection != null)
    {
      localDiffAction = GetMergeAction(changeInCurrentSelection);
      // With the Added flag set, the left panel's empty-selection name comes from the right object
      // instead of the default resource string.
      if (DifferenceType.Added.IsSetIn(changeInCurrentSelection.Match.Difference))
      {
        localName = GetName(rightObject!);
      }
    }

    // An empty filtered list is passed as is so the panel falls back to its default info;
    // otherwise the unfiltered list goes through, including objects flagged missing. E.g. local
    // selection {A, B} where only B is missing gives leftObjects {A}, so the panel gets {A, B}.
    IEnumerable<AbstractObject> leftSelectedObjs = leftObjects.IsEmpty() ? leftObjects : objectsSelectedLocal;
    SetupPropertiesPresenter(leftPropertiesPresenter, leftSelectedObjs, rightObject, localDiffAction, localName, hasConflict);
    if (changeInCurrentSelection != null)
    {
      foreignDiffAction = GetForeignMergeAction(changeInCurrentSelection);
      // Mirror of the left case: with AddedToForeign set, the right panel's name comes from the
      // left object.
      if (DifferenceType.AddedToForeign.IsSetIn(changeInCurrentSelection.Match.Difference))
      {
        foreignName = GetName(leftObject!);
      }
    }

    IEnumerable<AbstractObject> rightSelectedObjs = rightObjects.IsEmpty() ? rightObjects : objectsSelectedForeign;
    SetupPropertiesPresenter(rightPropertiesPresenter, rightSelectedObjs, leftObject, foreignDiffAction, foreignName, hasConflict);
    // Runs after both panels were filled, because it reads the properties each panel now has in
    // edition.
    ScrollToFirstDifference(objectsSelectedLocal, objectsSelectedForeign);
  }

  private void AttachEvents()
  {
    // Both side presenters are converted with AsPresenter and wired recursively; the properties
    // scroll sync below is added only when both sides exist.
    AbstractPresenter leftEditor = leftPresenter.AsPresenter();
    AbstractPresenter rightEditor = rightPresenter.AsPresenter();

    AttachPresentersEvents(leftEditor, rightEditor);
    if (leftPresenter != null && rightPresenter != null)
    {
      leftPropertiesPresenter.ScrollPositionChanged += LeftPropertiesScrolled;
      rightPropertiesPresenter.ScrollPositionChanged += RightPropertiesScrolled;
    }
  }

  /// <summary>
  /// Mirrors a node's expanded state onto its counterpart on the other side; isLocal picks the
  /// direction and the mapper. A counterpart without children is left alone, and any exception is
  /// routed through SafeExecute instead of escaping into the tree event.
  /// </summary>
  private void BindTreePresentersExpandAndScroll(
    ITreeEditorPresenter localTreePresenter, ITreeEditorPresenter foreignTreePresenter, TreeViewNode node,
    bool isLocal) =>
    Runtime.SafeExecute(ExceptionType.BearerTopLevelCrash, () =>
    {
      ITreeEditorPresenter source = isLocal ? localTreePresenter : foreignTreePresenter;
      ITreeEditorPresenter destination = isLocal ? foreignTreePresenter : localTreePresenter;
      var mappedNode = (source as ITreePresenterWithMapping)!.Map(node, destination as ITreePresenterWithMapping, GetMapper(isLocal));
      if (mappedNode != null && mappedNode.HasChildren)
      {
        mappedNode.IsExpanded = node.IsExpanded;
      }
    }, GetPresenterContext());

  /// <summary>
  /// Gathers each side's current selection, empty for a missing presenter, and runs
  /// OnSelectionChanged guarded by SafeExecute.
  /// </summary>
  private void BackupSelection(
    AbstractEditorWithSelectionPresenter? leftTreePresenter,
    AbstractEditorWithSelectionPresenter? rightTreePresenter)
  {
    IEnumerable<AbstractObject> localObjects = GetSelectedObjects(leftTreePresenter);
    IEnumerable<AbstractObject> foreignObjects = GetSelectedObjects(rightTreePresenter);
    Runtime.SafeExecute(ExceptionType.BearerTopLevelCrash,
      () => OnSelectionChanged(localObjects, foreignObjects),
      GetPresenterContext());
  }

  /// <summary>
  /// Returns a lazy sequence; selection items that AsAbstractObject turns into null are dropped.
  /// </summary>
  private IEnumerable<AbstractObject> GetSelectedObjects(AbstractEditorWithSelectionPresenter? editorWithSelectionPresenter)
  {
    if (editorWithSelectionPresenter == null)
    {
      return Enumerable.Empty<AbstractObject>();
    }
    return editorWithSelectionPresenter.Selection.Select(t => editorWithSelectionPresenter.AsAbstractObject(t)).Where(o => o != null);
  }

  /// <summary>
  /// Copies each axis only when both presenters have that scrollbar, so a side without horizontal
  /// scroll still keeps vertical scroll in sync.
  /// </summary>
  private void MapScrollPosition(IEditorPresenter editorPresenter, IEditorPresenter mappedEditorPresenter)
  {
    if (mappedEditorPresenter.HasHorizontalScroll && editorPresenter.HasHorizontalScroll)
    {
      mappedEditorPresenter.HorizontalScrollPosition = editorPresenter.HorizontalScrollPosition;
    }
    if (mappedEditorPresenter.HasVerticalScroll && editorPresenter.HasVerticalScroll)
    {
      mappedEditorPresenter.VerticalScrollPosition = editorPresenter.VerticalScrollPosition;
    }
  }

  /// <summary>
  /// Uses the top-level side presenters, not the pair that raised the event; both must implement
  /// IPresenterWithTreeEditorPresenter or the cast throws.
  /// </summary>
  private void LeftTreeScroll()
  {
    MapScrollPosition(((IPresenterWithTreeEditorPresenter)leftPresenter).TreePresenter, ((IPresenterWithTreeEditorPresenter)rightPresenter).TreePresenter);
  }

  private void RightTreeScroll()
  {
    MapScrollPosition(((IPresenterWithTreeEditorPresenter)rightPresenter).TreePresenter, ((IPresenterWithTreeEditorPresenter)leftPresenter).TreePresenter);
  }

  /// <summary>
  /// The two properties panels scroll together in both directions; these handlers are subscribed in
  /// AttachEvents.
  /// </summary>
  private void LeftPropertiesScrolled()
  {
    MapScrollPosition(leftPropertiesPresenter, rightPropertiesPresenter);
  }

  private void RightPropertiesScrolled()
  {
    MapScrollPosition(rightPropertiesPresenter, leftPropertiesPresenter);
  }

  /// <summary>
  /// Both sides are kept on the same sub-editor. The cast assumes both top-level presenters are
  /// IDataSetEditorPresenter.
  /// </summary>
  private void OnLeftSubEditorChanged(string subEditorName)
  {
    ((IDataSetEditorPresenter)rightPresenter).ShowSubEditor(subEditorName);
  }

  private void OnRightSubEditorChanged(string subEditorName)
  {
    ((IDataSetEditorPresenter)leftPresenter).ShowSubEditor(subEditorName);
  }

  /// <summary>
  /// Mirrors one side's selection onto the other. isLocal picks presenter1 as source when true and
  /// sets the MatchTree direction. Each item is mapped by the presenters' own mapping when both
  /// support it, otherwise through the match tree; exceptions are handled by SafeExecute.
  /// </summary>
  private void BindSelection(AbstractEditorWithSelectionPresenter presenter1, AbstractEditorWithSelectionPresenter presenter2, bool isLocal)
  {
    Runtime.SafeExecute(ExceptionType.BearerTopLevelCrash,
      () =>
      {
        Func<AbstractObject, AbstractObject?> mapper = GetMapper(isLocal);
        AbstractEditorWithSelectionPresenter sourcePresenter = isLocal ? presenter1 : presenter2;
        AbstractEditorWithSelectionPresenter targetPresenter = isLocal ? presenter2 : presenter1;
        IPresenterWithMapping? sourceWithMapping = sourcePresenter as IPresenterWithMapping;
        IPresenterWithMapping? targetWithMapping = targetPresenter as IPresenterWithMapping;

        var mappedObjects = new List<ICommandTarget>();
        var sourceObjects = new List<ICommandTarget>();
        foreach (ICommandTarget target in sourcePresenter.Selection)
        {
          ICommandTarget? mappedTarget = null;
          if (sourceWithMapping != null && targetWithMapping != null)
          {
            mappedTarget = sourceWithMapping.Map(target, targetWithMapping, mapper);
          }
          else
          {
            // Without presenter mapping, every selected item must be an AbstractObject for the
            // mapper cast that follows.
            DebugExtensions.MustBe<AbstractObject>(target);
            mappedTarget = mapper((AbstractObject)target);
          }

          // A placeholder for a moved object is swapped for the object it is matched with, so the
          // source selection is rebuilt with real objects.
          if (target is AbstractObject sourceObject
              && sourcePresenter is IAbstractObjectTreeEditorPresenter sourceTreeEditor
              && sourceTreeEditor.IsPlaceholderForMovedObject(sourceObject))
          {
            sourceObjects.Add(sourceObject.MatchedWith);
          }
          else
          {
            sourceObjects.Add(target);
          }

          // The same placeholder swap applies to what mapping produced on the target side.
          if (mappedTarget is AbstractObject mappedObject
              && targetPresenter is IAbstractObjectTreeEditorPresenter targetTreeEditor
              && targetTreeEditor.IsPlaceholderForMovedObject(mappedObject))
          {
            mappedTarget = mappedObject.MatchedWith;
          }

          // When presenter mapping yields nothing, the match tree is tried as a fallback for any
          // AbstractObject.
          if (mappedTarget == null && target is AbstractObject)
          {
            mappedTarget = mapper((AbstractObject)target);
          }

          if (mappedTarget != null)
          {
            mappedObjects.Add(mappedTarget);
          }
        }

        // The source is reassigned too, because placeholders may have been replaced in its list.
        sourcePresenter.Selection = sourceObjects;
        targetPresenter.Selection = mappedObjects;
        // With nothing to select on the other side, the target copies the source's scroll position
        // instead so both views stay aligned.
        if (mappedObjects.IsEmpty())
        {
          Action? scrollHandler = null;
          // The handler removes itself on its first call, so a deferred copy happens once; it is
          // declared before assignment so the lambda can refer to itself.
          scrollHandler = () =>
          {
            sourcePresenter.ScrollPositionChanged -= scrollHandler;
            targetPresenter.HorizontalScrollPosition = sourcePresenter.HorizontalScrollPosition;
            targetPresenter.VerticalScrollPosition = sourcePresenter.VerticalScrollPosition;
          };
          // An unloaded source has no final scroll position yet, so the copy waits for its first
          // ScrollPositionChanged.
          if (!sourcePresenter.IsLoaded)
          {
            sourcePresenter.ScrollPositionChanged += scrollHandler;
            return;
          }
          scrollHandler();
        }
      }, GetPresenterContext());
  }

  /// <summary>
  /// Walks both presenter trees in parallel, pairing children by Id, and wires each pair for the
  /// capabilities both share. When one side is null, only per-side handlers are attached down that
  /// side's tree.
  /// </summary>
  private void AttachPresentersEvents(AbstractPresenter? leftPresenter, AbstractPresenter? rightPresenter)
  {
    IPresenterWithEditorWithSelectionPresenter? leftEditor = leftPresenter as IPresenterWithEditorWithSelectionPresenter;
    IPresenterWithEditorWithSelectionPresenter? rightEditor = rightPresenter as IPresenterWithEditorWithSelectionPresenter;
    // Added before the per-side handlers below, so on a user selection change the other side is
    // updated first and the properties panels after it, as multicast events run in subscription
    // order.
    if (leftEditor != null && rightEditor != null)
    {
      leftEditor.SelectionPresenter.SelectionChangedByUser += OnLeftSelectionChangedByUser;
      rightEditor.SelectionPresenter.SelectionChangedByUser += OnRightSelectionChangedByUser;
    }

    // Per-side handlers refresh the properties panels and are attached even when the other side
    // has no selection presenter.
    if (leftEditor != null)
    {
      leftEditor.SelectionPresenter.SelectionChangedByUser += LeftEditorOnSelectionChangedByUser;
    }

    if (rightEditor != null)
    {
      rightEditor.SelectionPresenter.SelectionChangedByUser += RightEditorOnSelectionChangedByUser;
    }

    IPresenterWithTreeEditorPresenter? leftTreeEditor = leftPresenter as IPresenterWithTreeEditorPresenter;
    IPresenterWithTreeEditorPresenter? rightTreeEditor = rightPresenter as IPresenterWithTreeEditorPresenter;
    // Tree scroll and expansion are mirrored in both directions, only when both sides have trees.
    if (leftTreeEditor != null && rightTreeEditor != null)
    {
      leftTreeEditor.TreePresenter.ScrollPositionChanged += LeftTreeScroll;
      rightTreeEditor.TreePresenter.ScrollPositionChanged += RightTreeScroll;
      leftTreeEditor.TreePresenter.ExpandedOrCollapsed += node =>
        BindTreePresentersExpandAndScroll(leftTreeEditor.TreePresenter, rightTreeEditor.TreePresenter, node, true);
      rightTreeEditor.TreePresenter.ExpandedOrCollapsed += node =>
        BindTreePresentersExpandAndScroll(leftTreeEditor.TreePresenter, rightTreeEditor.TreePresenter, node, false);
    }

    if (leftPresenter is IDataSetEditorPresenter leftDataSetEditor && rightPresenter is IDataSetEditorPresenter rightDataSetEditor)
    {
      // Showing a sub-editor on one side shows the same sub-editor on the other.
      leftDataSetEditor.SelectedSubEditorChanged += subEditorName => rightDataSetEditor.ShowSubEditor(subEditorName);
      rightDataSetEditor.SelectedSubEditorChanged += subEditorName => leftDataSetEditor.ShowSubEditor(subEditorName);
    }

    if (leftPresenter != null && rightPresenter != null)
    {
      // A left child with no right counterpart is passed with null and gets only per-side wiring;
      // right children without a left counterpart are not visited in this branch.
      foreach (AbstractPresenter childPresenter in leftPresenter.ChildPresenters)
      {
        AttachPresentersEvents(childPresenter, rightPresenter.GetChildPresenter(childPresenter.Id));
      }
    }
    else if (leftPresenter != null)
    {
      foreach (AbstractPresenter childPresenter in leftPresenter.ChildPresenters)
      {
        AttachPresentersEvents(childPresenter, null);
      }
    }
    else if (rightPresenter != null)
    {
      foreach (AbstractPresenter childPresenter in rightPresenter.ChildPresenters)
      {
        AttachPresentersEvents(null, childPresenter);
      }
    }

    // These local functions capture leftEditor and rightEditor of this recursion level; each
    // null-forgiving use matches the check under which the function was subscribed.
    void OnLeftSelectionChangedByUser()
    {
      BindSelection(leftEditor!.SelectionPresenter, rightEditor!.SelectionPresenter, true);
    }

    void OnRightSelectionChangedByUser()
    {
      BindSelection(leftEditor!.SelectionPresenter, rightEditor!.SelectionPresenter, false);
    }
    
    void LeftEditorOnSelectionChangedByUser()
    {
      BackupSelection(leftEditor!.SelectionPresenter, rightEditor?.SelectionPresenter);
    }

    void RightEditorOnSelectionChangedByUser()
    {
      BackupSelection(leftEditor?.SelectionPresenter, rightEditor!.SelectionPresenter);
    }

  }

  /// <summary>
  /// True maps local to foreign, false the reverse; both go to the MatchTree, whose result is
  /// nullable for objects without a counterpart.
  /// </summary>
  private Func<AbstractObject, AbstractObject?> GetMapper(bool isLocal)
  {
    if (isLocal)
    {
      return LocalToForeign;
    }
    
    return ForeignToLocal;
  }
  
  private AbstractObject? LocalToForeign(AbstractObject node) => matches.LocalToForeign(node);

  private AbstractObject? ForeignToLocal(AbstractObject node) => matches.ForeignToLocal(node);

  /// <summary>
  /// Finds the first decorated, non-annotation property on each side, preferring a conflict, and
  /// scrolls both panels to the smaller index so rows stay aligned. E.g. left at 3 and right at 5
  /// gives 3, and each panel shows property 3 if it lists more than 3 properties. With no decorated
  /// property on either side, both panels go back to the top.
  /// </summary>
  private void ScrollToFirstDifference(IEnumerable<AbstractObject> localObjects, IEnumerable<AbstractObject> foreignObjects)
  {
    AbstractObject? left = localObjects.FirstOrDefault();
    AbstractObject? right = foreignObjects.FirstOrDefault();
    // Returns early when both lists are empty.
    if ((left ?? right) == null)
    {
      return;
    }

    // int.MaxValue means no decorated property, so Math.Min picks whichever side has one.
    int leftFirstDecoration = int.MaxValue;
    int rightFirstDecoration = int.MaxValue;
    IProperty[]? leftPropertiesProperties = null;
    IProperty[]? rightPropertiesProperties = null;
    if (leftPropertiesPresenter != null && leftPropertiesPresenter.ObjectInEdition != null)
    {
      leftPropertiesProperties = leftPropertiesPresenter.GetPropertiesFor(left!).ToArray();

      IProperty? leftProperty = leftPropertiesProperties.Where(p => p.Decoration != Decoration.None && !p.IsAnnotation).FirstOrDefault(p => p.Decoration == Decoration.Conflict);
      leftProperty ??= leftPropertiesProperties.Where(p => p.Decoration != Decoration.None && !p.IsAnnotation).FirstOrDefault();
      leftFirstDecoration = leftProperty != null ? Array.IndexOf(leftPropertiesProperties, leftProperty) : int.MaxValue;
    }
    if (rightPropertiesPresenter != null && rightPropertiesPresenter.ObjectInEdition != null)
    {
      rightPropertiesProperties = rightPropertiesPresenter!.GetPropertiesFor(right!).ToArray();

      IProperty? rightProperty = rightPropertiesProperties.FirstOrDefault(p => p.Decoration == Decoration.Conflict && !p.IsAnnotation);
      rightProperty ??= rightPropertiesProperties.FirstOrDefault(p => p.Decoration != Decoration.None && !p.IsAnnotation);

      rightFirstDecoration = rightProperty != null ? Array.IndexOf(rightPropertiesProperties, rightProperty) : int.MaxValue;
    }

    if (leftFirstDecoration != int.MaxValue || rightFirstDecoration != int.MaxValue)
    {
      var firstDifference = Math.Min(leftFirstDecoration, rightFirstDecoration);

      int leftPropertiesLength = leftPropertiesProperties != null ? leftPropertiesProperties.Length : 0;
      // The shared index is checked per side because the two panels can list different numbers of
      // properties.
      if (leftPropertiesPresenter != null && firstDifference < leftPropertiesLength)
      {
        leftPropertiesPresenter.EnsurePropertyIsVisible(leftPropertiesProperties![firstDifference]);
      }

      int rightPropertiesLength = rightPropertiesProperties != null ? rightPropertiesProperties.Length : 0;
      if (rightPropertiesPresenter != null && firstDifference < rightPropertiesLength)
      {
        rightPropertiesPresenter!.EnsurePropertyIsVisible(rightPropertiesProperties![firstDifference]);
      }
    }
    else
    {
      if (leftPropertiesPresenter != null)
      {
        leftPropertiesPresenter.HorizontalScrollPosition = 0;
        leftPropertiesPresenter.VerticalScrollPosition = 0;
      }

      if (rightPropertiesPresenter != null)
      {
        rightPropertiesPresenter!.HorizontalScrollPosition = 0;
        rightPropertiesPresenter!.VerticalScrollPosition = 0;
      }
    }
  }

  /// <summary>
  /// Fills one properties panel. The empty-selection info describes otherObject, the selection on
  /// the opposite side, or a resource description when there is none. The status depends on the
  /// count: one object gets author and date, none gets only the action, several hide the status.
  /// </summary>
  private static void SetupPropertiesPresenter(IPropertiesPresenter presenter, IEnumerable<AbstractObject> allObjects, AbstractObject? otherObject, MergeAction action, string name, bool hasConflict)
  {
    var icon1 = Icon.Empty;
    if (otherObject != null)
    {
      icon1 = otherObject.Icon;
    }
    presenter.DefaultInfoForEmptySelection = new PropertiesObjectsInfo()
    {
      Name = name,
      Description = GetDescription(otherObject),
      Icon = icon1,
      OwnerObject = otherObject
    };

    // Decoration is Conflict only for a real action with a conflict; otherwise Created. E.g.
    // action None with a conflict still gives Created, but the status is hidden then.
    if (allObjects.IsSingle())
    {
      var (author, date, isLastMerged) = GetAuthorAndDate(allObjects.FirstIfSingleOrDefault()!);
      presenter.Status = new PropertiesStatus()
      {
        Description = GetActionDescription(action, hasConflict, isLastMerged),
        Author = author,
        Date = date,
        IsVisible = action != MergeAction.None,
        Decoration = action != MergeAction.None && hasConflict ? Decoration.Conflict : Decoration.Created
      };
    }
    else if (allObjects.IsEmpty())
    {
      presenter.Status = new PropertiesStatus()
      {
        Description = GetActionDescription(action, hasConflict, false),
        IsVisible = action != MergeAction.None,
        Decoration = action != MergeAction.None && hasConflict ? Decoration.Conflict : Decoration.Created
      };
    }
    else
    {
      presenter.Status = new PropertiesStatus
      {
        IsVisible = false
      };
    }

    presenter.SelectedObjects = allObjects;
    presenter.RefreshView();
  }

  /// <summary>
  /// None and any other action give an empty string. Update picks a different resource when the
  /// object was last merged rather than modified, and a conflict wraps the chosen text in a format
  /// resource.
  /// </summary>
  private static string GetActionDescription(MergeAction action, bool hasConflict, bool isLastMerged)
  {
    string diffAction;
    switch (action)
    {
      case MergeAction.Create:
        diffAction = StringResources.LookupString(261348);
        break;
      case MergeAction.Delete:
        diffAction = StringResources.LookupString(261372);
        break;
      case MergeAction.Update:
        diffAction = isLastMerged ? StringResources.LookupString(261891) : StringResources.LookupString(261364);
        break;
      default:
        return string.Empty;
    }
    if (!hasConflict)
    {
      return diffAction;
    }
    return string.Format(StringResources.LookupString(261914), diffAction);
  }

  /// <summary>
  /// Prefers merge data when a merge date is set and later than the last modification, e.g. merged
  /// at 10:00 after a change at 09:00 gives the merger, the merge time and isLastMerged true.
  /// Missing names fall back to a resource string, unset dates give null, and objects without
  /// change tracking give empty strings.
  /// </summary>
  private static (string author, string? date, bool isLastMerged) GetAuthorAndDate(AbstractObject obj)
  {
    if (obj is IObjectWithChangeTracking changeTrackedObj)
    {
      if (changeTrackedObj.LastMergedDate != default && changeTrackedObj.LastMergedDate > changeTrackedObj.LastModifiedDate)
      {
        return (string.Format(StringResources.LookupString(261931), changeTrackedObj.LastMergedBy ?? StringResources.LookupString(261932)),
          changeTrackedObj.LastMergedDate != default ? DateTimeUtils.GetDateTimeString(changeTrackedObj.LastMergedDate.ToLocalTime()) : null,
        true);
      }
      return (string.Format(StringResources.LookupString(261931), changeTrackedObj.LastModifiedBy ?? StringResources.LookupString(261932)),
        changeTrackedObj.LastModifiedDate != default ? DateTimeUtils.GetDateTimeString(changeTrackedObj.LastModifiedDate.ToLocalTime(), true) : null,
        false);
    }
    return (string.Empty, string.Empty, false);
  }

  /// <summary>
  /// Order matters: Added is tested first, so a match with both Added and Deleted set gives Delete.
  /// A match with no local differences still counts as Update once merged; that step requires the
  /// match to be a MergeElement or the cast throws.
  /// </summary>
  private static MergeAction GetMergeAction(AbstractObject change)
  {
    DifferenceType diffType = change.Match.Difference;
    if (DifferenceType.Added.IsSetIn(diffType))
    {
      return MergeAction.Delete;
    }
    if (DifferenceType.Deleted.IsSetIn(diffType))
    {
      return MergeAction.Create;
    }
    if (DifferenceTypeHelper.HasLocalDifferences(diffType))
    {
      return MergeAction.Update;
    }
    if (((MergeElement)change.Match).IsMerged)
    {
      return MergeAction.Update;
    }
    return MergeAction.None;
  }

  /// <summary>
  /// Foreign counterpart of GetMergeAction, using the foreign flags in the same order and with the
  /// same merged fallback.
  /// </summary>
  private static MergeAction GetForeignMergeAction(AbstractObject foreignChange)
  {
    DifferenceType diffType = foreignChange.Match.Difference;
    if (DifferenceType.AddedToForeign.IsSetIn(diffType))
    {
      return MergeAction.Delete;
    }
    if (DifferenceType.RemovedFromForeign.IsSetIn(diffType))
    {
      return MergeAction.Create;
    }
    if (DifferenceTypeHelper.HasForeignDifferences(diffType))
    {
      return MergeAction.Update;
    }
    if (((MergeElement)foreignChange.Match).IsMerged)
    {
      return MergeAction.Update;
    }
    return MergeAction.None;
  }

  /// <summary>
  /// Objects with a null Name are labelled by their kind's display name.
  /// </summary>
  private static string GetName(AbstractObject obj)
  {
    if (obj.Name != null)
    {
      return obj.DisplayName;
    }
    return obj.AbstractObjectKind.DisplayName;
  }

  /// <summary>
  /// Null means no object on the opposite side and yields a resource text; web widgets get no
  /// description.
  /// </summary>
  private static string GetDescription(AbstractObject? obj)
  {
    if (obj == null)
    {
      return StringResources.LookupString(261924);
    }
    if (obj is AbstractWebWidget)
    {
      return string.Empty;
    }
    return obj.AbstractObjectKind.DisplayName;
  }

  /// <summary>
  /// False when there is no selection service.
  /// </summary>
  private bool SelectAllEnabled => matchSelectionService?.IsSelectAllEnabled ?? false;
  /// <summary>
  /// When disabled the state is forced to unchecked, whatever the service reports.
  /// </summary>
  private SelectAllState SelectAllState => GetDiffReportCheckStateFromMergeUnitCheck(SelectAllEnabled ? matchSelectionService!.SelectAllState : MergeUnitCheck.Unchecked);
  /// <summary>
  /// Any MergeUnitCheck other than Checked and Partial becomes Unchecked.
  /// </summary>
  private static SelectAllState GetDiffReportCheckStateFromMergeUnitCheck(MergeUnitCheck mergeUnitCheck)
    => mergeUnitCheck switch
    {
      MergeUnitCheck.Checked => SelectAllState.Checked,
      MergeUnitCheck.Partial => SelectAllState.Partial,
      _ => SelectAllState.Unchecked
    };

  private void OnSelectAllChanged(MergePane pane)
  {
    if(!SelectAllEnabled)
    {
      return;
    }
    // The command id is built from the pane's enum name, so each pane gets its own id; the toggle
    // runs inside ExecuteCommandInMergePane.
    string localId = $"Toggle{pane.ToString()}Columns";
    ExecuteCommandInMergePane(localId, () => matchSelectionService!.ToggleSelectAllOn(pane));
  }
  
  /// <summary>
  /// Runs nextAction as a read-only command under the given id, inside the runtime's slow-operation
  /// handling on the top-level presenter; Aggregator must be an IBaseTopLevelPresenter for the
  /// cast. Exceptions are handled by SafeExecute.
  /// </summary>
  private void ExecuteCommandInMergePane(string commandId, Action nextAction)
  {
    Runtime.SafeExecute(ExceptionType.RecoveryChangeOwnCrash, () =>
    {
      Command.ExecuteReadOnly(GetPresenterContext(), commandId, () => Runtime.Instance.DoSlowOperation((IBaseTopLevelPresenter)Aggregator, nextAction), false, false);
    }, GetPresenterContext());
  }

  /// <summary>
  /// Refreshes the view so GetData picks up the new select-all state; ignored while select-all is
  /// disabled.
  /// </summary>
  private void OnMatchSelectionServiceChanged()
  {
    if (!SelectAllEnabled)     
    {
      return;
    }
    doubleView.RefreshView();
  }

  /// <summary>
  /// Does nothing without a service; otherwise unsubscribes and disposes it, so the service is
  /// unusable after this presenter's Dispose.
  /// </summary>
  private void DetachMatchSelectionServiceEvents()
  {
    if (matchSelectionService == null)
    {
      return;
    }
    matchSelectionService.SelectionChanged -= OnMatchSelectionServiceChanged;
    matchSelectionService.Dispose();
  }
}
