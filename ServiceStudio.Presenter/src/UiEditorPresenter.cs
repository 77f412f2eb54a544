/*
 * Shows one screen or block's widgets in a web-view canvas and turns the view's events (selection,
 * caret, typing, drag and drop, resize, delete, double-click) into model commands, while keeping
 * the canvas, the widget tree, the breadcrumb toolbar, the command toolbar and the styles
 * companion in step. A content cache renders the owner into a key-to-widget-model map, and most
 * handlers resolve the view's string keys through that map. InnerRefreshView compares the cache's
 * recorded generations with the live model and asks the view to regenerate only when something
 * moved. Each nested handler class subscribes to its own slice of view events in its constructor
 * and reads the presenter's private fields directly. Text edits set IsApplyingText around their
 * model writes, so the refresh that follows skips a regeneration unless the user is typing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio;
using ServiceStudio.BuiltInBehaviors.Styles;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.StylesEditor;
using ServiceStudio.Scope;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using TextSelection = ServiceStudio.Presenter.TextSelection;

/// <summary>
/// Besides the canvas editor base behaviour, the explicit interface members near the end serve drop
/// validation against widget view infos, pending-state diagnostics and the styles editor's command
/// target.
/// </summary>
internal class UiEditorPresenter : AbstractCanvasEditorPresenter, IUIEditorPresenter, IPresenterWithDragDropAutomationProvider, IEditorPresenter, IPresenter, IBasePresenter, IEditorWithSelectionPresenter, IPresenterWithSelection, IPresenterWithSelectionOrdering, IPresenterWithKeyboardInteractions, IPresenterWithContextMenuInteraction, IPresenterWithEditorWithSelectionPresenter, IPendingStateProvider, IPresenterWithAlignment, IDropTargetValidator, IStylesProvider
{
    public const string EditorName = "uiEditorTree";

    private readonly IWidgetOwner owner;
    private readonly IUIEditorView view;
    private readonly DragDropHandler dragDropHandler;
    private readonly GridLayoutHandler gridLayoutHandler;
    private readonly TextEditHandler textEditHandler;
    private readonly ToolbarInteractions toolbarInteractions;
    private readonly IHtmlContextProvider htmlContextProvider;
    private readonly IWidgetErrorStateProvider errorStateProvider;
    protected readonly PerfLogger perfLogger;
    protected readonly UiEditorToolbar widgetToolbar;
    protected readonly WidgetTreePresenter widgetTreePresenter;
    protected readonly StylesCompanion stylesCompanion;
    protected readonly IContentCache contentCache;
    /// <summary>
    /// Current device preview size; assign it through the MultiDeviceSize property so the choice is
    /// persisted and the device frame and toolbar are refreshed.
    /// </summary>
    private MultiDeviceSize multiDeviceSize;
    /// <summary>
    /// Host that image requests must match and that the view uses as its base URL; it is re-read on
    /// every refresh, and a change (for example after logging in) forces a regeneration.
    /// </summary>
    private Uri baseHostUri;
    /// <summary>
    /// Stored as a start plus a length, converted from the view's column range in
    /// OnTextSelectionChanged.
    /// </summary>
    private TextSelection textSelection;
    /// <summary>
    /// Null means no caret; SetCaretPosition keeps only carets on widgets whose parent is a
    /// top-level widget parent.
    /// </summary>
    private CaretPosition caretPosition;
    /// <summary>
    /// Last snapshot sent to telemetry; starts as the default struct, and a new event is sent only
    /// when a rebuilt content differs from it.
    /// </summary>
    private ContentSnapshot lastSnapshot;
    /// <summary>
    /// Holds only widgets of this owner; the InnerSelection setter filters out everything else.
    /// </summary>
    private IList<AbstractWidget> selectedWidgets = new List<AbstractWidget>();

    public UiEditorPresenter(string name, IPresenter parentPresenter, MergeContext mergeContext, IUIEditorView view, IWidgetOwner widgetOwner)
        : base(name, parentPresenter, mergeContext, view)
    {
        owner = widgetOwner;
        this.view = view;
        // The widget toolbar is created before the drag-drop handler because that handler's
        // constructor subscribes to the toolbar's drag events.
        widgetToolbar = new UiEditorToolbar(this, view.WidgetToolbar.View);
        // Protected virtual factories let a derived presenter supply its own handlers; each
        // handler wires itself to view events in its constructor, so they must all exist before
        // view.Load.
        dragDropHandler = CreateDropHandler();
        gridLayoutHandler = CreateGridLayoutHandler();
        textEditHandler = CreateTextEditHandler();
        textSelection = new TextSelection(0, 0);
        // The error provider must exist before the tree presenter, which receives it.
        errorStateProvider = new WidgetErrorStateProvider(Aggregator);
        widgetTreePresenter = new WidgetTreePresenter(this, errorStateProvider);
        // Must be created before MultiDeviceSize is assigned below, because that setter calls
        // toolbarInteractions.RefreshToolbar.
        toolbarInteractions = new ToolbarInteractions(this);
        perfLogger = new PerfLogger(this);
        // The content cache's constructor calls GetPreviewGeneration, which reads owner, so owner
        // has to be assigned first.
        contentCache = CreateContentCache();
        stylesCompanion = new StylesCompanion(this);
        htmlContextProvider = new UIEditorHtmlContext(view);

        // The editor is read-only when the base presenter already is or when the owner object
        // itself is read-only; either one is enough.
        ReadOnlyMode = ReadOnlyMode | widgetOwner.AsAbstractObject.IsReadOnly;

        view.UseOccludedElementsDetection = FeaturesProvider.Values.UIEditor_UseOccludedElementsDetection;
        view.IsReadOnly = ReadOnlyMode;
        // Marked as a screen template only outside merge views.
        view.IsScreenTemplate = widgetOwner.OwnerESpace.IsTemplateBundle && MergeContext.IsNone();
        view.IsToolbarVisible = !ReadOnlyMode;

        // All view callbacks are wired before view.Load at the end, so no event raised during
        // loading goes unhandled.
        view.GetBaseUrl += GetBaseUrl;
        view.GetContentDefinition += GetContentDefinition;
        view.ViewLoaded += OnViewLoaded;
        view.ImageStreamRequested += GetImage;
        view.GetDeviceFrameInfo += GetDeviceFrameInfo;
        view.WidgetDisplayToggleChanged += OnWidgetDisplayToggleChanged;
        view.GenerateFinished += OnGenerateFinished;
        view.WidgetDoubleClicked += OnWidgetDoubleClicked;
        view.WidgetActionClicked += OnWidgetActionClicked;
        view.TooltipRequested += GetTooltip;
        view.TextSelectionChanged += OnTextSelectionChanged;
        view.CaretPositionChanged += OnCaretPositionChanged;

        // Canvas deletions are handled only when editable; in read-only mode the view has no
        // handler for them.
        if (!ReadOnlyMode)
        {
            view.WidgetsDeleted += OnWidgetsDeleted;
        }

        // Captured once here; InnerRefreshView later compares it with a fresh value to detect a
        // host change.
        baseHostUri = GetBaseHostUri();

        if (MergeContext.IsNone())
        {
            // A saved size is reused only when it is set and still offered for this owner; for
            // example, a saved Tablet that the available list no longer contains is ignored.
            MultiDeviceSize savedSize = MultiDeviceCommands.GetWidgetOwnerDeviceSize(widgetOwner);
            if (savedSize != default(MultiDeviceSize) && MultiDeviceCommands.GetAvailableDeviceSizes(widgetOwner).Contains(savedSize))
            {
                MultiDeviceSize = savedSize;
            }

            if (MultiDeviceSize == default(MultiDeviceSize))
            {
                // Falls back to a resolved size when nothing usable was saved, passing the
                // still-default current size.
                MultiDeviceSize = MultiDeviceCommands.ResolveMultiDeviceSize(widgetOwner, MultiDeviceSize, null);
            }
        }
        else
        {
            // Merge views always use the default size; since the setter returns early on equal
            // values, nothing is saved here.
            MultiDeviceSize = default(MultiDeviceSize);
        }

        // Loading is the last step, after every field and subscription is in place.
        view.Load();
    }

    /// <summary>
    /// A null or empty widget id clears the caret; passing changedByView as true stops the
    /// presenter from echoing the caret back to the view that reported it.
    /// </summary>
    private void OnCaretPositionChanged(string widgetId, RelativePosition relativePosition)
    {
        CaretPosition caret = CollectionsExtensions.IsNullOrEmpty(widgetId) ? null : new CaretPosition(widgetId, relativePosition);
        SetCaretPosition(caret, true);
    }

    private void OnTextSelectionChanged(ServiceStudio.View.TextSelection selection)
    {
        // The view reports a column range and the presenter keeps start and length: ColumnStart 3
        // and ColumnEnd 8 become TextSelection(3, 5). It writes the field directly, bypassing the
        // setter, so the view is not asked to reselect the text it just reported.
        textSelection = new TextSelection(selection.ColumnStart, selection.ColumnEnd - selection.ColumnStart);
    }

    public override bool IsLoaded
    {
        get { return view.IsViewLoaded; }
    }

    public MultiDeviceSize MultiDeviceSize
    {
        get { return multiDeviceSize; }
        set
        {
            // The equality guard keeps repeated assignments from saving the size and refreshing
            // the frame and toolbar again.
            if (multiDeviceSize == value)
            {
                return;
            }

            multiDeviceSize = value;
            // Persisted per owner, so the constructor can restore it the next time this owner is
            // opened.
            MultiDeviceCommands.SaveMultiDeviceSize(owner, multiDeviceSize);
            view.RefreshDeviceFrame();
            toolbarInteractions.RefreshToolbar();
        }
    }

    public override void Dispose()
    {
        // Child helpers are torn down after the base presenter; only the drag-drop handler's
        // global drag events and toolbar events are detached here.
        base.Dispose();
        widgetTreePresenter.Dispose();
        stylesCompanion.Dispose();
        dragDropHandler.Unsubscribe();
    }

    public override ISelectionOrdering SelectionOrdering
    {
        get
        {
            // A new depth-first ordering is built on every read, starting from the owner's
            // top-level children and walking up through GetParent and down through
            // GetChildWidgets; the owner must implement ITopLevelWidgetParent or the cast throws.
            return new ServiceStudio.Presenter.SelectionOrdering.DepthFirstSelectionOrdering<AbstractWidget>(
                ModelExtensions.GetChildWidgets((ITopLevelWidgetParent)owner),
                widget => widget.GetParent() as AbstractWidget,
                widget => ModelExtensions.GetChildWidgets(widget));
        }
    }

    protected virtual IContentCache CreateContentCache()
    {
        // Default cache that renders the owner on demand; override to supply a different content
        // source.
        return new ContentCache(this);
    }

    protected virtual DragDropHandler CreateDropHandler()
    {
        return new DragDropHandler(this);
    }

    protected virtual GridLayoutHandler CreateGridLayoutHandler()
    {
        return new GridLayoutHandler(this);
    }

    protected virtual TextEditHandler CreateTextEditHandler()
    {
        return new TextEditHandler(this);
    }

    /// <summary>
    /// Get returns the filtered list; set filters the requested targets and pushes the result to
    /// the view, the widget tree and the breadcrumb toolbar.
    /// </summary>
    protected override IEnumerable<ICommandTarget> InnerSelection
    {
        get { return selectedWidgets; }
        set
        {
            // Captured before any change so the view's resulting selection can be compared with it
            // below.
            string[] previousSelection = view.SelectedObjects;

            // Non-widget targets and widgets of another owner are dropped; selecting two widgets
            // where one belongs to another screen leaves a selection of one.
            selectedWidgets = value.OfType<AbstractWidget>().Where(IsOwnWidget).ToList();

            // The view, tree and toolbar all identify widgets by their object key string.
            string[] newSelection = selectedWidgets.Select(widget => WidgetExtensions2.GetObjectKeyString(widget)).ToArray();

            view.SelectedObjects = newSelection;
            widgetTreePresenter.SelectInTree(newSelection);
            widgetToolbar.UpdateWidgetSelector(selectedWidgets);

            // Compares what the view reports after the assignment with the earlier value; when
            // they differ the view repaints its selection and returns, so only an unchanged single
            // selection is scrolled into view below.
            if (!new ReadOnlySpan<string>(view.SelectedObjects).SequenceEqual(previousSelection))
            {
                view.RefreshSelection();
                return;
            }

            if (view.SelectedObjects.Length == 1)
            {
                view.EnsureSelectionIsVisible();
            }
        }
    }

    public override ICommandTarget CommandTarget
    {
        // Caret placement is honoured here; the styles provider uses the same lookup with the
        // caret ignored.
        get { return GetCurrentCommandTarget(false); }
    }

    private WidgetViewInfo CreateWidgetViewInfo(WidgetModel widgetModel)
    {
        // The widget context is resolved lazily through a closure that reads the cache at call
        // time, so a view info created before a regeneration resolves against the content current
        // when it is used.
        return new WidgetViewInfo(widgetModel,
            () => WidgetExtensions2.ResolveWidgetContext(widgetModel, contentCache.GetContent(), htmlContextProvider),
            htmlContextProvider);
    }

    protected override void OnSelectionChangedByUser(string[] widgetKeys = null)
    {
        // Keys not present in the current content are dropped; when there is no content or no keys
        // the selection is left as it is, but the base handler still runs.
        ContentTreeInfo content = contentCache.GetContent();

        if (content != null && widgetKeys != null)
        {
            Dictionary<string, WidgetModel> widgets = content.WidgetsByKey;
            InnerSelection = widgetKeys.Select(key => FindWidget(widgets, key)).Where(widget => widget != null);
        }

        base.OnSelectionChangedByUser(widgetKeys);
    }

    protected Uri GetBaseHostUri()
    {
        // Read live each time so that InnerRefreshView notices a login or host change.
        ServerCommunicationsProvider serverCommunications = Aggregator.ServerCommunicationsProvider;

        if (!serverCommunications.IsLoggedIn)
        {
            // When not logged in, a fixed URI from a resource string stands in as the host.
            return new Uri(StringResources.LookupString(185597));
        }

        return serverCommunications.BaseHostUri;
    }

    private long GetPreviewGeneration()
    {
        // Takes the largest of four generation counters, so a change at any level raises the
        // value; with ViewGeneration 5, SelfPreviewGeneration 7, ChildrenPreviewGeneration 3 and
        // ChildCollectionsPreviewGeneration 2 the result is 7.
        return Math.Max(owner.AsAbstractObject.ViewGeneration,
            Math.Max(owner.SelfPreviewGeneration,
                Math.Max(owner.ChildrenPreviewGeneration, owner.ChildCollectionsPreviewGeneration)));
    }

    protected override void InnerRefreshView()
    {
        // Regeneration is decided in three steps: a host change, then a generation or style sheet
        // change, then suppression while text is being applied outside typing.
        bool regenerate = false;
        Uri currentBaseUri = GetBaseHostUri();

        if (baseHostUri != currentBaseUri)
        {
            baseHostUri = currentBaseUri;
            regenerate = true;
        }

        // The cache records the preview generation it was built at, so any model change since the
        // last render shows up as a mismatch here.
        regenerate |= contentCache.PreviewGeneration != GetPreviewGeneration() || HasStyleSheetChanged();
        // Suppresses regeneration after a programmatic text write unless typing is in progress:
        // IsApplyingText true with IsTyping false gives false, whereas IsTyping true keeps a
        // pending regeneration.
        regenerate &= !textEditHandler.IsApplyingText || textEditHandler.IsTyping;

        if (regenerate)
        {
            // The measure is stopped by PerfLogger's GenerateFinished handler; both calls do
            // nothing unless performance logging is enabled.
            perfLogger.StartMeasure(false);
            // Only marks the cache stale; the content is rebuilt when the view asks for the
            // content definition during Generate.
            contentCache.Invalidate();
            view.Generate();
        }

        // The grid is checked on every refresh, independently of regeneration, because theme
        // changes do not necessarily move the owner's generations.
        gridLayoutHandler.RefreshGridIfChanged();
        // Reset on every refresh so that a text write suppresses only the one refresh that follows
        // it.
        textEditHandler.IsApplyingText = false;

        // The tree is rebuilt only while its tab is active, and RebuildTree itself returns early
        // unless the tree is missing or the owner changed.
        if (Aggregator != null && AggregatorPresenterExtensions.IsESpaceTreeTabActive(Aggregator))
        {
            widgetTreePresenter.RebuildTree();
        }

        base.InnerRefreshView();
    }

    public void SelectWidget(AbstractWidget widget, RelativePosition relativePosition)
    {
        // A null widget leaves selection and caret untouched.
        if (widget == null)
        {
            return;
        }

        // Only an In position on a user-visible widget selects the widget; Before, After or an
        // invisible widget select its parent instead.
        if (relativePosition == RelativePosition.In && widget.IsUserVisible)
        {
            InnerSelection = CollectionsExtensions.ToEnumerable(widget);
        }
        else
        {
            InnerSelection = CollectionsExtensions.ToEnumerable(widget.GetParent() as IWidget);
        }

        // Debug check that, except for After, the widget sits directly under a top-level widget
        // parent.
        if (relativePosition != RelativePosition.After)
        {
            DebugExtensions.MustBe<ITopLevelWidgetParent>(widget.GetParent());
        }

        // The caret is placed on the widget itself even when its parent was selected;
        // SetCaretPosition then discards it if the widget's parent is not a top-level parent.
        CurrentCaret = new CaretPosition(WidgetExtensions2.GetObjectKeyString(widget), relativePosition);
    }

    public override bool CanDisplayKind(AbstractObjectKind kind)
    {
        // Only web widget kinds and reference web widget kinds are shown in this editor.
        return kind is AbstractWebWidgetKind || kind is AbstractReferenceWebWidgetKind;
    }

    private ContentTreeModel GetContentDefinition()
    {
        // Called by the view during generation; it builds the content if the cache was invalidated
        // and returns the rendered tree.
        contentCache.EnsureContent();
        return contentCache.GetContent().ContentTree;
    }

    private Stream GetImage(Uri uri)
    {
        // Images are served only when the request's scheme, host and port match the current base
        // host, compared without regard to case; other requests get null.
        bool uriIsTheSameAsTheRequestSender = StringUtils.EqualsIgnoreCase(uri.GetLeftPart(UriPartial.Authority),
            baseHostUri.GetLeftPart(UriPartial.Authority));

        if (uriIsTheSameAsTheRequestSender)
        {
            // The image bytes are looked up in the owner's module by the URL's absolute path; a
            // missing binary yields null.
            byte[] imgBinaryData = ModelExtensions.GetObjectBinaryByUrl(owner.OwnerESpace, uri.AbsolutePath);

            if (imgBinaryData != null)
                return new MemoryStream(imgBinaryData);
        }

        return null;
    }

    public override AbstractObject ObjectInEdition
    {
        get { return owner.AsAbstractObject; }
    }

    public override IDropTarget DefaultDropTarget
    {
        // Drops with no resolved target fall back to the owner.
        get { return owner; }
    }

    public override InteractionType ContextMenuInteractionType
    {
        get { return InteractionType.ContextMenu; }
    }

    public override InteractionType ShortcutKeysInteractionType
    {
        // Shortcut keys are matched against both toolbar and context menu interactions.
        get { return InteractionType.Toolbar | InteractionType.ContextMenu; }
    }

    public override TextSelection TextSelection
    {
        get { return textSelection; }
        set
        {
            // Equal values are ignored, so setting the same selection does not reselect text in
            // the view.
            if (textSelection == value)
            {
                return;
            }

            textSelection = value;

            // Null is stored but nothing is sent to the view.
            if (value == null)
            {
                return;
            }

            string[] selectedObjects = view.SelectedObjects;
            // The selection is forwarded only when exactly one object is selected, passing start
            // and end: start 2 with length 3 selects from 2 to 5.
            if (selectedObjects != null && CollectionsExtensions.IsSingle(selectedObjects))
            {
                view.SelectTextWidget(view.SelectedObjects.Single(), value.SelectionStart, value.SelectionStart + value.SelectionLength);
            }
        }
    }

    public CaretPosition CurrentCaret
    {
        get { return caretPosition; }
        // Setting from code passes changedByView as false, so the view is told to move its caret.
        set { SetCaretPosition(value, false); }
    }

    private void SetCaretPosition(CaretPosition caret, bool changedByView)
    {
        // Setting an equal caret does nothing, including null to null.
        if (caretPosition == caret)
        {
            return;
        }

        if (caret != null)
        {
            // The widget is looked up in the current content; an unknown id yields a null parent.
            IWidgetCommandTarget widgetTarget = GetWidgetCommandTarget(caret.WidgetId);
            AbstractObject parent = widgetTarget != null ? ((AbstractObject)widgetTarget.Widget).GetParent() : null;

            // A caret whose widget is unknown or whose parent is not a top-level widget parent
            // clears the stored caret and returns before the view is told anything.
            if (!(parent is ITopLevelWidgetParent))
            {
                caretPosition = null;
                return;
            }
        }

        caretPosition = caret;

        // Carets that came from the view are not sent back to it.
        if (!changedByView)
        {
            // A null caret is shown as no widget with the In position.
            view.ShowCaretAt(caretPosition?.WidgetId, caretPosition?.RelativePosition ?? RelativePosition.In);
        }
    }

    public override bool IsShown(AbstractObject obj)
    {
        // Matches by Id against the displayed objects, so a widget counts as shown only if it is
        // in the rendered content and user-visible.
        return GetDisplayedObjects(displayed => displayed.Id == obj.Id).FirstOrDefault() != null;
    }

    protected override IEnumerable<AbstractObject> GetDisplayedObjects(Func<AbstractObject, bool> filter)
    {
        // Builds the content if needed so the check runs against the current render.
        contentCache.EnsureContent();

        return contentCache.GetContent().WidgetsByKey.Values
            .Select(widgetModel => WidgetExtensions2.GetWidget(widgetModel).AsAbstractObject)
            .Where(displayed => filter(displayed) && displayed.IsUserVisible);
    }

    protected override bool InnerShouldStoreState
    {
        // State is always stored, which lets RestoreState bring back selection and caret.
        get { return true; }
    }

    protected override AbstractPresenter.State GetCurrentState(AbstractPresenter activeEditor)
    {
        // Captures selection and caret into a serializable State.
        return new State(this, activeEditor);
    }

    protected override AbstractPresenter RestoreState(IPresenterState state)
    {
        // Generates first if the view has not loaded, so the selection restored by the base class
        // can be resolved against content.
        if (!IsLoaded)
        {
            view.Generate();
        }

        AbstractPresenter restoredPresenter = base.RestoreState(state);
        State editorState = (State)state;
        // The caret is restored after the selection; SetCaretPosition drops it if its widget is no
        // longer under a top-level parent.
        CurrentCaret = editorState.CaretPosition;
        return restoredPresenter;
    }

    protected override AbstractPresenter RecreateChildPresenter(string childPresenterId)
    {
        // Child presenters are identified by resource-string ids; this one returns the tree
        // editor, activating the tree tab when the editor does not exist yet.
        if (childPresenterId == StringResources.LookupString(186137))
        {
            // May return null when the tree editor has not been created yet; activating the tab is
            // expected to create it later.
            return widgetTreePresenter.FocusTreeOrCreate();
        }

        if (childPresenterId == StringResources.LookupString(186149))
        {
            // Returns the styles editor presenter, which is null until the companion has been
            // shown once.
            return PresenterExtensions.AsPresenter(stylesCompanion.GetStylesPresenter());
        }

        return base.RecreateChildPresenter(childPresenterId);
    }

    protected override void CloseChildPresenter(string childPresenterId)
    {
        // Closing the matching child deactivates the tree tab; other ids are ignored here.
        if (childPresenterId == StringResources.LookupString(186176))
        {
            AggregatorPresenterExtensions.SetESpaceTreeTabActive(Aggregator, false, false);
        }
    }

    public static void DisposeTreeFor(ITreeNavigator treeNavigator)
    {
        // Static entry point that hides the widget tree view for a navigator, with no editor
        // instance needed.
        WidgetTreePresenter.HideTreeView(treeNavigator);
    }

    DiagnosticsInfo IPendingStateProvider.CreatePendingState()
    {
        // Diagnostic snapshot with the read-only flag, the selected widgets' tag names joined by a
        // resource separator, and whether the tree tab is active (null without an aggregator).
        return new DiagnosticsInfo
        {
            Name = StringResources.LookupString(186220),
            Properties = new Dictionary<string, string>
            {
                { StringResources.LookupString(186226), ReadOnlyMode.ToString() },
                { StringResources.LookupString(186253), string.Join(StringResources.LookupString(186269), InnerSelection.Cast<IWidget>().Select(GetTagName)) },
                { StringResources.LookupString(186259), Aggregator == null ? null : AggregatorPresenterExtensions.IsESpaceTreeTabActive(Aggregator).ToString() }
            }
        };
    }

    private static string GetTagName(IWidget widget)
    {
        // A null widget yields a null tag name, which string.Join writes as empty.
        AbstractWidget abstractWidget = widget?.AsAbstractWidget;
        return abstractWidget?.AbstractWidgetKind.TagName;
    }

    protected override IEnumerable<InteractionItem> GetApplicationInteractions(ICommandTarget commandTarget, InteractionType interactionType, ShortcutKey key)
    {
        // Delegates to the toolbar helper with isToolbar false, so widget-propagated commands are
        // added for toolbar and context menu types.
        return toolbarInteractions.GetApplicableInteractions(commandTarget, interactionType, key, false);
    }

    protected override void OnCommandTargetChanged()
    {
        base.OnCommandTargetChanged();
        // The toolbar content depends on the command target, so it is recomputed on every target
        // change.
        toolbarInteractions.RefreshToolbar();
    }

    private DeviceFrameInfo GetDeviceFrameInfo()
    {
        // New-runtime owners use the current frame catalogue and legacy owners the older one; both
        // treat IWebBlock owners as blocks and everything else as screens.
        if (ModelExtensions.IsNewRuntimeObject(owner))
        {
            return DeviceFrameFactory.CreateFrameInfo(MultiDeviceSize, owner is IWebBlock ? OwnerType.Block : OwnerType.Screen);
        }

        return LegacyDeviceFrameFactory.CreateLegacyFrameInfo(MultiDeviceSize, owner is IWebBlock ? OwnerType.Block : OwnerType.Screen);
    }

    private void OnWidgetDisplayToggleChanged(string widgetId, double designMode)
    {
        // Ignored when there is no content or no widget id.
        ContentTreeInfo content = contentCache.GetContent();

        if (content == null || widgetId == null)
        {
            return;
        }

        // The toggled widget must support a design mode; the debug check flags anything else.
        IWidgetWithDesignMode widgetWithDesignMode = FindWidget(content.WidgetsByKey, widgetId) as IWidgetWithDesignMode;
        DebugExtensions.MustBeSet(widgetWithDesignMode);
        // The view sends the mode as a double, which goes through int into DesignMode: 2.0 becomes
        // 2, and a fractional 1.9 truncates to 1.
        DesignModeCommands.SetDesignMode(widgetWithDesignMode, this, (DesignMode)(int)designMode);
    }

    private void OnGenerateFinished()
    {
        // Toolbar and styles are refreshed after each generation because both depend on the
        // rendered content.
        toolbarInteractions.RefreshToolbar();
        stylesCompanion.RefreshStyles2();

        ContentTreeInfo content = contentCache.GetContent();
        Dictionary<string, WidgetModel> widgets = content?.WidgetsByKey;

        // Selection is rewritten only when a selected key vanished in the new content; with keys A
        // and B selected and B gone after regeneration, the selection becomes A alone.
        if (widgets != null && view.SelectedObjects.Any(widgetId => !widgets.ContainsKey(widgetId)))
        {
            InnerSelection = view.SelectedObjects.Select(widgetId => FindWidget(widgets, widgetId)).Where(widget => widget != null);
        }
    }

    private void OnViewLoaded()
    {
        // The first generation happens once the view reports it is loaded; the toolbar refresh
        // follows because RefreshToolbar does nothing before IsLoaded.
        view.Generate();
        toolbarInteractions.RefreshToolbar();
    }

    private void OnWidgetDoubleClicked()
    {
        // Only a caret target (Before or After) is considered for redirection; other targets fall
        // through to the normal double-click.
        WidgetCaretPosition widgetCaretPosition = CommandTarget as WidgetCaretPosition;

        // When the caret sits inside a custom placeholder, the double-click is routed to the
        // placeholder's own parent rather than to the caret target.
        if (widgetCaretPosition != null && widgetCaretPosition.WidgetCommandTarget.Parent.WrappedCommandTarget is IWebCustomPlaceholderWidget)
        {
            IWidgetCommandTarget placeholderParent = widgetCaretPosition.WidgetCommandTarget.Parent.Parent;
            base.InnerOnKeyPressed(ShortcutKey.DoubleClick, true, placeholderParent.WrappedCommandTarget);
            return;
        }

        base.InnerOnKeyPressed(ShortcutKey.DoubleClick, true);
    }

    private void OnWidgetActionClicked(string widgetId)
    {
        ContentTreeInfo content = contentCache.GetContent();
        // An unknown id, or missing content, leaves nothing to navigate.
        AbstractWidget widget = FindWidget(content?.WidgetsByKey, widgetId) as AbstractWidget;

        if (widget == null)
        {
            return;
        }

        bool openInPopup = false;
        // Only widgets with a data source lead somewhere; the user setting decides whether the
        // target opens in a popup, reported through openInPopup.
        ScopeEntry dataSource = ServiceStudio.Model.WidgetExtensions.GetWidgetDataSource(widget);
        AbstractObject target = dataSource != null
            ? ModelExtensions.GetDataSourceTarget(dataSource, Settings.Instance.ShowAggregatesInPopupWindow, out openInPopup)
            : null;

        if (target != null)
        {
            NavigationCommands.NavigateTo(Aggregator, target, openInPopup);
        }
    }

    private string[] OnWidgetsDeleted(string[] widgetIds)
    {
        // Returns the keys actually deleted so the view can update; no content or no ids gives an
        // empty array.
        Dictionary<string, WidgetModel> widgetModels = contentCache.GetContent()?.WidgetsByKey;

        if (widgetModels == null || CollectionsExtensions.IsNullOrEmpty<string>(widgetIds))
        {
            return Array.Empty<string>();
        }

        // Ids not found in the content are dropped, so fewer keys can come back than were passed
        // in.
        List<IWidget> widgets = widgetIds.Select(widgetId => FindWidget(widgetModels, widgetId)).Where(widget => widget != null).ToList();
        ICommandTarget commandTarget = ServiceStudio.CommandExtensions.ToCommandTarget(widgets, (AbstractObject)null);
        Func<CommandResult> execute = null;
        string description = "";

        var deleteObject = AutoRegistryType<EditCommand<EditCommands.Delete>.FromObjectAlwaysShow>.Instance;
        var deleteMultiple = AutoRegistryType<EditCommand<EditCommands.Delete>.FromMultipleSelectionAlwaysShow>.Instance;

        // One widget uses the single-object delete, several use the multi-selection delete; when
        // the matching command cannot execute, nothing runs.
        if (widgets.Count == 1 && deleteObject.CanExecute(commandTarget, this))
        {
            execute = () => deleteObject.Execute(commandTarget, this);
            description = deleteObject.GetDescription(commandTarget, this);
        }
        else if (widgets.Count > 1 && deleteMultiple.CanExecute(commandTarget, this))
        {
            description = deleteMultiple.GetDescription(commandTarget, this);
            execute = () => deleteMultiple.Execute(commandTarget, this);
        }

        CommandResult result = null;
        if (execute != null)
        {
            // The delete runs as one command with its description, and the view's selection state
            // is synced inside the same command after the model changed.
            result = Command.Execute(GetPresenterContext(), description, () =>
            {
                CommandResult deleteResult = execute();
                view.SyncSelectionState();
                return deleteResult;
            });
        }

        // A null command result, or no command at all, reports no deletion.
        if (result == null)
        {
            return Array.Empty<string>();
        }

        // Keys are computed from the widget objects, which stay readable after deletion.
        return widgets.Select(widget => WidgetExtensions2.GetObjectKeyString(widget)).ToArray();
    }

    private bool HasStyleSheetChanged()
    {
        // With no applicable style sheet there is nothing to compare, so this never forces a
        // regeneration.
        if (owner.ApplicableStyleSheet == null)
        {
            return false;
        }

        // The cache records the style sheet generation at build time; any later style sheet edit
        // makes them differ.
        return owner.ApplicableStyleSheet.Generation != contentCache.StyleSheetGeneration;
    }

    private void SetWidgetHovered(string widgetId)
    {
        // Shared by the tree and the breadcrumb toolbar to highlight a widget in the canvas; null
        // clears the highlight.
        view.SetWidgetHovered(widgetId);
    }

    private ViewTooltipData? GetTooltip(string widgetId)
    {
        ContentTreeInfo content = contentCache.GetContent();

        // Null content or an empty id yields no tooltip.
        if (content == null || StringUtils.IsEmpty(widgetId))
        {
            return null;
        }

        IWidget widget = FindWidget(content.WidgetsByKey, widgetId);
        string tooltip = widget == null ? null : PresenterExtensions.GetToolTip(widget, this, MergeContext);

        // Widgets without tooltip text give null rather than an empty block.
        if (StringUtils.IsEmpty(tooltip))
        {
            return null;
        }

        return new ViewTooltipData
        {
            blocks = new[] { new ViewTooltipBlock { type = ViewTooltipBlockType.Text, value = tooltip } }
        };
    }

    private ICommandTarget GetCurrentCommandTarget(bool ignoreCaret = false)
    {
        // Targets are tried in order: no content, text editing, caret, then the selection.
        Dictionary<string, WidgetModel> widgets = contentCache.GetContent()?.WidgetsByKey;

        if (widgets == null)
        {
            // Without rendered content only an empty target on the edited object is offered.
            return new NoSelectionCommandTarget(ObjectInEdition);
        }

        // While the view is editing text in the single selected editable-text widget, commands go
        // to a text target that works on the text selection.
        if (CollectionsExtensions.IsSingle(Selection) && textEditHandler.IsTextEditing)
        {
            if (CollectionsExtensions.FirstIfSingleOrDefault(Selection, new Predicate<ICommandTarget>(target => target is IWidgetWithEditableText)) != null)
            {
                return new TextEditCommandTarget(this);
            }
        }

        // A Before or After caret on a loaded widget becomes a caret target, with the flag set for
        // After; ignoreCaret skips this step.
        if (!ignoreCaret && CurrentCaret != null && CurrentCaret.RelativePosition != RelativePosition.In)
        {
            IWidgetCommandTarget widgetTarget = GetWidgetCommandTarget(CurrentCaret.WidgetId);

            if (widgetTarget != null && ((AbstractObject)widgetTarget.Widget).IsLoaded)
            {
                return new WidgetCaretPosition(widgetTarget, CurrentCaret.RelativePosition == RelativePosition.After);
            }
        }

        List<WidgetViewInfo> targets = new List<WidgetViewInfo>();
        foreach (IWidget widget in InnerSelection)
        {
            // If any selected widget is missing from the current content, the whole selection is
            // treated as empty rather than partial.
            if (!widgets.TryGetValue(WidgetExtensions2.GetObjectKeyString(widget), out WidgetModel widgetModel))
            {
                return new NoSelectionCommandTarget(ObjectInEdition);
            }

            targets.Add(CreateWidgetViewInfo(widgetModel));
        }

        // The wrapped view infos become one command target, single or multiple, over the edited
        // object.
        return ServiceStudio.CommandExtensions.ToCommandTarget(targets, ObjectInEdition);
    }

    /// <summary>
    /// Gets all widgets compatible for alignment to this one, or an empty enumerable if not
    /// </summary>
    /// <param name="widgetId">Id of the widget to get the alignment targets of</param>
    public IEnumerable<AbstractWidget> GetWidgetAlignmentTargets(string widgetId)
    {
        // The view computes compatible targets; the ids are mapped lazily to widgets and any id
        // missing from content is dropped.
        string[] widgetIds = view.GetWidgetAlignmentTargets(widgetId);

        if (widgetIds != null)
        {
            return widgetIds.Select(GetAbstractWidgetFromWidgetId).Where(widget => widget != null);
        }

        return Enumerable.Empty<AbstractWidget>();
    }

    public IWidgetCommandTarget GetWidgetCommandTarget(string widgetId)
    {
        // Returns null for an id not in the current content or when nothing is rendered yet.
        ContentTreeInfo content = contentCache.GetContent();

        if (content?.WidgetsByKey != null && content.WidgetsByKey.TryGetValue(widgetId, out WidgetModel widgetModel))
        {
            return CreateWidgetViewInfo(widgetModel);
        }

        return null;
    }

    bool IDropTargetValidator.IsDropBeforeOrAfterPossible(DragInfo dragInfo, AllowedDropTypes allowedDropTypes, WidgetViewInfo target)
    {
        // The view's drop validation delegates to the drag-drop handler's rules using the wrapped
        // model widget.
        return dragDropHandler.CanDropBeforeOrAfter(dragInfo, allowedDropTypes, target.Widget.AsAbstractWidget);
    }

    bool IDropTargetValidator.IsDropInsidePossible(DragInfo dragInfo, AllowedDropTypes allowedDropTypes, WidgetViewInfo target)
    {
        return dragDropHandler.CanDropInside(dragInfo, allowedDropTypes, target.Widget.AsAbstractWidget);
    }

    void IDropTargetValidator.ShowWidgetTree()
    {
        // Makes the tree tab active when the view asks to show the widget tree during a drag.
        AggregatorPresenterExtensions.SetESpaceTreeTabActive(Aggregator, true, false);
    }

    bool IStylesProvider.IsAvailable
    {
        // Styles are available only while the properties panel shows its companion editor and the
        // view has loaded.
        get { return Aggregator.PropertiesPresenter.IsCompanionEditorVisible && IsLoaded; }
    }

    ICommandTarget IStylesProvider.GetCommandTarget()
    {
        // Ignores the caret so styling applies to the selected widgets, not to a Before or After
        // placement.
        return GetCurrentCommandTarget(true);
    }

    private void LogContentSnapshot(ContentTreeInfo content)
    {
        ContentSnapshot snapshot = new ContentSnapshot(content);

        // Equal counts mean nothing is sent, so repeated rebuilds with identical content produce a
        // single event.
        if (lastSnapshot.Equals(snapshot))
        {
            return;
        }

        lastSnapshot = snapshot;

        // Sends widget count, widget depth and block depth as a generic system event.
        string eventName = StringResources.LookupString(186279);

        TelemetryParameters parameters = new TelemetryParameters
        {
            { StringResources.LookupString(186312), lastSnapshot.WidgetCount },
            { StringResources.LookupString(186328), lastSnapshot.ViewVersion },
            { StringResources.LookupString(186341), lastSnapshot.ContentVersion }
        };

        SSTelemetry.SystemEvent.Generic(eventName, null, null, null, parameters, false);
    }

    private string GetBaseUrl()
    {
        return baseHostUri.ToString();
    }

    private bool IsOwnWidget(AbstractWidget widget)
    {
        // Reference comparison on the owner; widgets of embedded or other owners fail it.
        return widget.Owner == owner;
    }

    private AbstractWidget GetAbstractWidgetFromWidgetId(string id)
    {
        // Null when there is no content or the key is unknown.
        IWidget widget = FindWidget(contentCache.GetContent()?.WidgetsByKey, id);
        return widget?.AsAbstractWidget;
    }

    private static WidgetModel FindWidgetModel(IDictionary<string, WidgetModel> widgets, string key)
    {
        // Null when the key is absent; both nested handlers and the presenter use this static
        // lookup.
        return CollectionsExtensions.GetValueOrDefault(widgets, key);
    }

    private static IWidget FindWidget(IDictionary<string, WidgetModel> widgets, string key)
    {
        WidgetModel widgetModel = FindWidgetModel(widgets, key);
        // Converts a rendered widget model back to its model widget.
        return widgetModel == null ? null : WidgetExtensions2.GetWidget(widgetModel);
    }

    /// <summary>
    /// Maps a device size to the older frame sizes and device images; any size outside the five
    /// listed gives an empty frame with no device.
    /// </summary>
    private class LegacyDeviceFrameFactory
    {
        public static DeviceFrameInfo CreateLegacyFrameInfo(MultiDeviceSize deviceSize, OwnerType ownerType)
        {
            (DeviceFrameSize size, DeviceFrame device) frame;

            switch (deviceSize)
            {
                case MultiDeviceSize.Smartphone:
                    frame = (DeviceFrameSizes.Phone, DeviceFrame.Smartphone);
                    break;
                case MultiDeviceSize.SmartphoneLandscape:
                    frame = (DeviceFrameSizes.PhoneHorizontal, DeviceFrame.SmartphoneLandscape);
                    break;
                case MultiDeviceSize.Tablet:
                    frame = (DeviceFrameSizes.Tablet, DeviceFrame.Tablet);
                    break;
                case MultiDeviceSize.TabletLandscape:
                    frame = (DeviceFrameSizes.TabletHorizontal, DeviceFrame.TabletLandscape);
                    break;
                case MultiDeviceSize.Desktop:
                    frame = (DeviceFrameSizes.PC, DeviceFrame.Laptop);
                    break;
                default:
                    frame = (DeviceFrameSizes.Empty, DeviceFrame.None);
                    break;
            }

            // The viewport classes come from the default device size for this owner type, split on
            // the characters of a resource string with empty pieces dropped.
            return new DeviceFrameInfo
            {
                size = frame.size,
                device = frame.device,
                classes = MultiDevice.GetViewportClasses(default(MultiDeviceSize), ownerType)
                    .Split(StringResources.LookupString(185859).ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
            };
        }
    }

    /// <summary>
    /// Current frame catalogue; any size outside the five listed falls back to the Desktop frame
    /// with no device image.
    /// </summary>
    private class DeviceFrameFactory
    {
        public static DeviceFrameInfo CreateFrameInfo(MultiDeviceSize deviceSize, OwnerType ownerType)
        {
            (DeviceFrameSize size, DeviceFrame device) frame;

            switch (deviceSize)
            {
                case MultiDeviceSize.Smartphone:
                    frame = (DeviceFrames.MobilePortrait, DeviceFrame.Smartphone);
                    break;
                case MultiDeviceSize.SmartphoneLandscape:
                    frame = (DeviceFrames.MobileLandscape, DeviceFrame.SmartphoneLandscape);
                    break;
                case MultiDeviceSize.Tablet:
                    frame = (DeviceFrames.TabletPortrait, DeviceFrame.Tablet);
                    break;
                case MultiDeviceSize.TabletLandscape:
                    frame = (DeviceFrames.TabletLandscape, DeviceFrame.TabletLandscape);
                    break;
                case MultiDeviceSize.Desktop:
                    frame = (DeviceFrames.LaptopFrame, DeviceFrame.Laptop);
                    break;
                default:
                    frame = (DeviceFrames.Desktop, DeviceFrame.None);
                    break;
            }

            // Unlike the legacy factory, viewport classes here follow the chosen device size,
            // split on the characters of a resource string.
            return new DeviceFrameInfo
            {
                size = frame.size,
                device = frame.device,
                classes = MultiDevice.GetViewportClasses(deviceSize, ownerType)
                    .Split(StringResources.LookupString(185857).ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
            };
        }
    }

    /// <summary>
    /// Result of resolving a hit in the canvas: the widget key, the model widget, the relative
    /// position and, for in-text drops, a character offset.
    /// </summary>
    internal class DropPlacement
    {
        /// <summary>
        /// Sentinel for a hit on empty canvas; CreateDropTargetPair recognises it by reference and
        /// turns it into a drop over the default target.
        /// </summary>
        public static readonly DropPlacement Empty = new DropPlacement(null, null, RelativePosition.Over);

        internal DropPlacement(string widgetId, AbstractWidget widget, RelativePosition relativePosition)
        {
            WidgetId = widgetId;
            Widget = widget;
            RelativePosition = relativePosition;
        }

        internal DropPlacement(string widgetId, AbstractWidget widget, RelativePosition relativePosition, TextPosition textPosition)
            : this(widgetId, widget, relativePosition)
        {
            // Stores the offset only when the text position has a value, leaving null otherwise.
            TextPosition = textPosition.HasValue ? (int)textPosition.Position : (int?)null;
        }

        public string WidgetId { get; private set; }

        public AbstractWidget Widget { get; private set; }

        public RelativePosition RelativePosition { get; private set; }

        public int? TextPosition { get; private set; }
    }

    [Experiment("f8e6de85-76a5-5d11-9291-dad0a67489ee")]
    protected class DragDropHandler
    {
        private readonly UiEditorPresenter presenter;
        /// <summary>
        /// Tree-navigator path active when the drag started; restored on drag end, and null means
        /// no drag is being tracked.
        /// </summary>
        private string lastSelectedPath;
        /// <summary>
        /// Set at drag start unless the path already equals a particular resource path; the first
        /// real highlight then switches the navigator to that path.
        /// </summary>
        private bool showTreeOnHighlight;
        /// <summary>
        /// Makes the first highlight after a drag start a no-op, so the switch happens on the
        /// second highlight.
        /// </summary>
        private bool skipNextHighlight;

        public DragDropHandler(UiEditorPresenter presenter)
        {
            this.presenter = presenter;

            // Global drag events are shared by every editor, which is why Unsubscribe must detach
            // them on dispose.
            DragDropManager.DragStarted += OnDragStarted;
            DragDropManager.DragEnded += OnDragEnded;

            presenter.view.DragSourceRequested += GetDraggableObject;
            presenter.view.ViewDropTargetRequested += ViewDropTarget;
            presenter.view.PresenterDropTargetRequested += ResolveDropTargetFromObject;
            presenter.view.HighlightRequested += HighlightDropTarget;
            presenter.view.DragLeaveRequested += OnDragLeaveRequested;
            presenter.view.CanDrop += CanDrop;
            presenter.view.DropRequested += OnDropRequested;
            presenter.widgetToolbar.DragSourceRequested += GetDraggableObject;
            presenter.widgetToolbar.DragStartRequested += OnDragStartRequested;
        }

        protected ITreeNavigator AggregatorServices
        {
            // The aggregator's execution context state, whose selected path decides which tree is
            // visible.
            get { return presenter.Aggregator.ExecutionContextState; }
        }

        /// <summary>
        /// Returns true if its possible to add a generic widget before or after a widget
        /// </summary>
        public bool CanDropBeforeOrAfter(DragInfo dragInfo, AllowedDropTypes allowedDropTypes, AbstractWidget target)
        {
            // Dropping next to the dragged object itself is refused unless only Inside drops are
            // allowed; the target must also be orderable and must not use special ordering.
            return (allowedDropTypes == AllowedDropTypes.Inside || dragInfo.SourceObject != target)
                && OrderingExtensions.IsOrderable(target)
                && !ServiceStudio.Model.WidgetExtensions.HasSpecialOrdering(target);
        }

        /// <summary>
        /// Returns true if its possible to add a generic widget inside a widget
        /// </summary>
        public bool CanDropInside(DragInfo dragInfo, AllowedDropTypes allowedDropTypes, AbstractWidget target)
        {
            // Existing objects are always accepted here; only a dragged kind (a new widget) is
            // checked against the target's own rule.
            return !(dragInfo.SourceObject is AbstractObjectKind) || target.CanDropInside();
        }

        public void Unsubscribe()
        {
            DragDropManager.DragStarted -= OnDragStarted;
            DragDropManager.DragEnded -= OnDragEnded;

            presenter.widgetToolbar.DragSourceRequested -= GetDraggableObject;
            presenter.widgetToolbar.DragStartRequested -= OnDragStartRequested;
        }

        /// <summary>
        /// Three outcomes: null when nothing can be dropped or no content exists,
        /// DropPlacement.Empty when the element is not a known widget, and a placement otherwise.
        /// </summary>
        protected object ResolveDropTarget(DragInfo dragInfo, AllowedDropTypes allowedDropTypes, string elementId,
            RelativePosition relativePosition, TextPosition textPosition)
        {
            Dictionary<string, WidgetModel> widgets = presenter.contentCache.GetContent()?.WidgetsByKey;

            if (widgets == null)
            {
                return null;
            }

            AbstractWidget target = GetAbstractWidgetFromWidgetId(elementId);

            // An unknown element, such as the canvas background, is a drop on empty space rather
            // than a refusal.
            if (target == null)
            {
                return DropPlacement.Empty;
            }

            switch (relativePosition)
            {
                case RelativePosition.In:
                    // An In drop is accepted when the target takes the object or a text position
                    // was given, so text can be dropped inside a widget that would refuse a child.
                    if (CanDropInside(dragInfo, allowedDropTypes, target) || textPosition.HasValue)
                    {
                        return new DropPlacement(elementId, target, RelativePosition.In, textPosition);
                    }

                    return null;
                case RelativePosition.Before:
                case RelativePosition.After:
                    // Before and After share one rule; the placement keeps which of the two was
                    // requested.
                    if (CanDropBeforeOrAfter(dragInfo, allowedDropTypes, target))
                    {
                        return new DropPlacement(elementId, target, relativePosition);
                    }

                    return null;
                default:
                    return null;
            }
        }

        protected Pair<IDropTarget, DropTargetRelativeLocation> CreateDropTargetPair(object viewHitElement)
        {
            DropPlacement hit = viewHitElement as DropPlacement;

            //if not hit return null
            if (hit == null)
            {
                return null;
            }

            // Empty space becomes a drop over the default target, signalled by a null target.
            if (object.ReferenceEquals(viewHitElement, DropPlacement.Empty))
            {
                return new Pair<IDropTarget, DropTargetRelativeLocation>(null, OverDropTargetRelativeLocation.Instance);
            }

            switch (hit.RelativePosition)
            {
                case RelativePosition.In:

                    // An In hit with a text offset becomes a drop at that offset inside the
                    // widget's text.
                    if (hit.TextPosition.HasValue)
                    {
                        return new Pair<IDropTarget, DropTargetRelativeLocation>(hit.Widget,
                            new InTextPositionDropTargetRelativeLocation(hit.TextPosition.Value));
                    }

                    return new Pair<IDropTarget, DropTargetRelativeLocation>(hit.Widget,
                        OverDropTargetRelativeLocation.Instance);

                case RelativePosition.Before:
                case RelativePosition.After:
                    // Before and After target the widget's parent, positioned relative to the
                    // widget, with the flag true for After.
                    return new Pair<IDropTarget, DropTargetRelativeLocation>(hit.Widget.GetParent(),
                        new BeforeOrAfterChildDropTargetRelativeLocation(hit.Widget,
                            hit.RelativePosition == RelativePosition.After));

                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns one flag per element id, in the same order, telling the view where the current
        /// drag may land.
        /// </summary>
        protected bool[] GetDropFeedbackFlags(DragInfo sourceObject, string[] ids,
            RelativePosition relativePosition)
        {
            List<bool> results = new List<bool>();
            foreach (string elementId in ids)
            {
                bool canDrop = false;
                // Checks both drop types, with a text position whose Position is -1.
                object item = ResolveDropTarget(sourceObject, AllowedDropTypes.Both, elementId,
                    relativePosition, new TextPosition { Position = -1 });
                if (item != null)
                {
                    Pair<IDropTarget, DropTargetRelativeLocation> pair = CreateDropTargetPair(item);

                    if (pair != null)
                    {
                        // A non-null feedback from the presenter means the drop is possible.
                        canDrop = presenter.GetDragDropFeedback(sourceObject, pair.First, pair.Second, AllowedDropTypes.Both, true, null) != null;
                    }
                }

                results.Add(canDrop);
            }

            return results.ToArray();
        }

        protected IDraggableObject GetDraggableObject(string elementId)
        {
            // Without content nothing can be dragged.
            Dictionary<string, WidgetModel> widgets = presenter.contentCache.GetContent()?.WidgetsByKey;

            if (widgets == null)
                return null;

            AbstractWidget widget = GetAbstractWidgetFromWidgetId(elementId);

            /*  If widget is in the selection, the drag drop happens for all the selected widgets
             *  Make sure the widget is in the selection, the drag should happen only with that widget  */
            string[] widgetsSelectionIds = presenter.view.SelectedObjects;
            // A multi-selection that includes the pressed element drags the whole selection; a
            // single or empty selection, or pressing outside the selection, drags just that
            // widget.
            if (!CollectionsExtensions.IsEmptyOrSingle(widgetsSelectionIds) && widgetsSelectionIds.Contains(elementId))
            {
                MultipleSelectionDrag multiDrag = ServiceStudio.CommandExtensions.ToDraggableObject(
                    widgetsSelectionIds.Select(GetAbstractWidgetFromWidgetId), presenter) as MultipleSelectionDrag;

                // The multi-drag is used only if it really contains the pressed widget; otherwise
                // that widget alone is dragged.
                if (multiDrag != null && multiDrag.Objects.Contains(widget))
                {
                    return multiDrag;
                }
            }

            return widget;
        }

        private DragInfo OnDragStartRequested(IDraggableObject dragSource)
        {
            // The toolbar starts drags through the presenter, which builds the drag info.
            return presenter.GetDragInfo(dragSource);
        }

        /// <summary>
        ///     Gets the results for drop target drag requests.
        /// </summary>
        /// <param name="draggableObject">The dragged draggable object</param>
        /// <param name="hitDropTarget">The mouse hit result over the target</param>
        protected Pair<IDropTarget, DropTargetRelativeLocation> ResolveDropTargetFromObject(
            IDraggableObject draggableObject,
            object hitDropTarget)
        {
            // The view reports the hit object from ViewDropTarget; converting it to a target pair
            // needs no other input.
            return CreateDropTargetPair(hitDropTarget);
        }

        /// <summary>
        ///     Gets the results for view drop target drag requests
        ///     This is called when the drag source is being dragged over the WebView.
        /// </summary>
        protected object ViewDropTarget(DragInfo dragInfo, AllowedDropTypes allowedDropTypes,
            IDragDropEventArgs args)
        {
            // Uses the element, position and text position the view computed under the pointer.
            return ResolveDropTarget(dragInfo, allowedDropTypes, args.ElementId, args.RelativePosition,
                args.TextPosition);
        }

        protected void HighlightDropTarget(object hitElement)
        {
            // Worked through: after a drag start both flags are true, so the first highlight only
            // clears skipNextHighlight; the second switches the navigator to the tree path and
            // clears showTreeOnHighlight, and later calls only clear skipNextHighlight.
            if (showTreeOnHighlight && !skipNextHighlight)
            {
                showTreeOnHighlight = false;
                AggregatorServices.SelectedPath = StringResources.LookupString(185863);
            }
            else
            {
                skipNextHighlight = false;
            }

            DropPlacement placement = hitElement as DropPlacement;
            // Tree highlighting needs a placement and an existing tree editor.
            if (placement == null || presenter.widgetTreePresenter.TreeEditor == null)
            {
                return;
            }

            // Empty-space placements have no widget to highlight in the tree.
            if (placement.WidgetId == null)
            {
                return;
            }

            // The tree node is found through a freshly built item for the widget's model.
            WidgetViewInfo item = presenter.widgetTreePresenter.CreateTreeItem(GetWidgetModel(placement.WidgetId));
            TreeViewNode<WidgetViewInfo> node = presenter.widgetTreePresenter.TreeEditor.GetNode(item, true);
            presenter.widgetTreePresenter.TreeEditor.HighlightNode(node, placement.RelativePosition);
        }

        protected void OnDragStarted()
        {
            // Remembers the path so OnDragEnded can return the navigator to it.
            lastSelectedPath = AggregatorServices.SelectedPath;
            showTreeOnHighlight = lastSelectedPath != StringResources.LookupString(185874);
            skipNextHighlight = showTreeOnHighlight;
        }

        private void OnDragLeaveRequested()
        {
            if (presenter.widgetTreePresenter.TreeEditor == null)
            {
                return;
            }

            presenter.widgetTreePresenter.TreeEditor.HighlightNode(null, null);
        }

        private bool[] CanDrop(string[] ids, RelativePosition relativePosition)
        {
            DragInfo dragInfo = DragDropManager.ObjectBeingDragged;

            // With no drag in progress or an invalid one, every element gets false, in an array as
            // long as ids.
            return dragInfo == null || !dragInfo.IsValid
            ? new bool[ids.Length]
            : GetDropFeedbackFlags(dragInfo, ids, relativePosition);
        }

        private void OnDragEnded()
        {
            // A null path means no drag started through OnDragStarted, so there is nothing to
            // restore.
            if (lastSelectedPath == null)
            {
                return;
            }

            if (presenter.widgetTreePresenter.TreeEditor != null)
            {
                presenter.widgetTreePresenter.TreeEditor.HighlightNode(null, null);
            }

            // Switches back only if the highlight changed the path during the drag.
            if (AggregatorServices.SelectedPath != lastSelectedPath)
            {
                AggregatorServices.SelectedPath = lastSelectedPath;
            }

            lastSelectedPath = null;
            showTreeOnHighlight = false;
        }

        private WidgetModel GetWidgetModel(string id)
        {
            ContentTreeInfo content = presenter.contentCache.GetContent();

            if (content?.WidgetsByKey == null)
            {
                return null;
            }

            return FindWidgetModel(content.WidgetsByKey, id);
        }

        /// <summary>
        /// Null when the key is unknown or the model does not map back to a widget.
        /// </summary>
        private AbstractWidget GetAbstractWidgetFromWidgetId(string id)
        {
            WidgetModel widgetModel = GetWidgetModel(id);
            if (widgetModel == null)
            {
                return null;
            }

            IWidget viewWidget = WidgetExtensions2.GetWidget(widgetModel);
            if (viewWidget == null)
            {
                return null;
            }

            return viewWidget.AsAbstractWidget;
        }

        private void OnDropRequested(object dropTarget, object droppedObject)
        {
            DragInfo dragInfo = DragDropManager.ObjectBeingDragged;

            // A drag from the tools panel turns the help box off when the feature flag and the
            // setting are both on; the drop itself is handled elsewhere.
            if (FeaturesProvider.Values.PGE_HelpBox
                && Settings.Instance.IsHelpBoxEnabled
                && dragInfo?.SourcePresenter is IToolsPresenter)
            {
                Settings.Instance.IsHelpBoxEnabled = false;
            }
        }
    }

    /// <summary>
    /// Feeds the theme's grid to the view and turns canvas resizes into width property changes.
    /// </summary>
    protected class GridLayoutHandler
    {
        private readonly UiEditorPresenter presenter;
        /// <summary>
        /// Key and generation of the grid theme seen last; RefreshGridIfChanged compares against
        /// them.
        /// </summary>
        private string themeKey;
        private long themeGeneration;

        public GridLayoutHandler(UiEditorPresenter presenter)
        {
            this.presenter = presenter;
            presenter.view.WidgetResized += OnWidgetResized;
            presenter.view.GetGridLayout += GetGridLayout;

            ITheme theme = GetTheme();
            themeKey = theme?.Key;
            // Recorded at construction so the first refresh only redraws the grid if the theme
            // changed afterwards.
            themeGeneration = GetThemeGeneration(theme);
        }

        public void RefreshGridIfChanged()
        {
            ITheme theme = GetTheme();
            long generation = GetThemeGeneration(theme);
            string key = theme?.Key;

            // The grid is redrawn when the theme is swapped (different key) or edited (different
            // generation).
            if (!string.Equals(key, themeKey) || themeGeneration != generation)
            {
                themeKey = key;
                themeGeneration = generation;
                presenter.view.RefreshGridLayout();
            }
        }

        private ITheme GetTheme()
        {
            // The first theme that defines a grid for this owner, or null.
            return ServiceStudio.Model.WidgetExtensions.GetFirstThemeWithGrid(presenter.owner);
        }

        private long GetThemeGeneration(ITheme theme)
        {
            if (theme == null)
            {
                // -1 stands for no theme, so gaining or losing a theme also counts as a change.
                return -1L;
            }

            return theme.AsAbstractObject.ViewGeneration;
        }

        private GridLayout GetGridLayout()
        {
            return CreateGridLayout(GetTheme());
        }

        /// <summary>
        /// Converts a column count from a resize gesture into a width value; widgets not in a grid,
        /// or a zero column count, change nothing.
        /// </summary>
        protected void OnWidgetResized(string widgetId, double columns, double pixelWidth)
        {
            string newWidth = "";
            PropertyDescriptor widthProperty = null;

            ContentTreeInfo content = presenter.contentCache.GetContent();
            IWidget widget = content != null ? FindWidget(content.WidgetsByKey, widgetId) : null;

            // The resized widget is expected to be in the content.
            DebugExtensions.MustBeSet(widget);

            if (columns > 0d && widget is IGridChildWidget gridChild)
            {
                // Both the owner's column count and the parent's width in columns decide whether
                // the new width means full width.
                int ownerColumns = gridChild.GridLayout.GetOwnerGridColumns();
                int parentWidthInColumns = gridChild.GridLayout.GetParentWidthIfInCols();

                // Full width is chosen when the widget reaches a fixed parent's column width, or
                // the owner's columns; with 12 owner columns, resizing to 12 sets the full-width
                // value.
                if ((parentWidthInColumns > 0 && columns >= parentWidthInColumns && gridChild.GridLayout.IsFixed) || columns >= ownerColumns)
                {
                    newWidth = StringResources.LookupString(185901);
                }
                else if (gridChild is AbstractTopLevelWidget topLevelWidget && HasChildWiderThan(topLevelWidget, (int)columns) && gridChild.GridLayout.IsFixed)
                {
                    newWidth = null;
                }
                else
                {
                    // The fractional column count is truncated, so 3.7 columns becomes 3 before
                    // the helper computes the width.
                    newWidth = gridChild.GridLayout.FixWidgetWidthAfterManuallyResize((int)columns, pixelWidth);
                }

                widthProperty = ServiceStudio.Model.WidgetExtensions.GetWidthPropertyDescriptor(gridChild);
            }

            if (widthProperty == null)
            {
                return;
            }

            // Each resize is applied as a property change with a fresh operation Guid, then a
            // telemetry change event is sent.
            PropertiesCommands.ChangeProperty(widget.AsAbstractObject, widthProperty, newWidth, Guid.NewGuid(), presenter);

            string eventName = StringResources.LookupString(185919);

            TelemetryParameters parameters = new TelemetryParameters
            {
                { StringResources.LookupString(185929), ModelExtensions.KindDisplayName(widget) },
                { StringResources.LookupString(185926), widget.Id.ToString() },
                { StringResources.LookupString(185949), StringResources.LookupString(185963) }
            };

            SSTelemetry.SystemEvent.Change(eventName, null, null, null, parameters);
        }

        private bool HasChildWiderThan(AbstractTopLevelWidget widget, int maxWidth)
        {
            // Looks only at direct grid children whose width is set in a particular unit and
            // compares its numeric value with maxWidth.
            return ModelExtensions.GetDirectChildrenOfType<AbstractWidget>(widget)
                .OfType<IGridChildWidget>()
                .Any(child => DimensionExtensions.IsSetIn(Dimension.Width, child.SupportedGridDimensions)
                    && AbstractGridLayoutHelper.IsMeasureInSpecifiedUnit(child.Width, StringResources.LookupString(185996))
                    && AbstractGridLayoutHelper.GetMeasureValue(child.Width, StringResources.LookupString(185996)) > maxWidth);
        }

        private static GridLayout CreateGridLayout(ITheme theme)
        {
            // A fixed grid uses pixel gutter and column width, a fluid grid uses the gutter
            // percentage and no column width, and no theme or no grid gives zeros.
            GridType gridType = theme != null ? theme.UseGrid : GridType.None;
            GridLayoutType layoutType = GridLayoutType.None;
            int columns = 0;
            int gutterWidth = 0;
            int columnWidth = 0;
            string containerClassName = StringResources.LookupString(185965);

            if (gridType == GridType.Fixed)
            {
                layoutType = GridLayoutType.Fixed;
                columns = theme.GridColumns;
                gutterWidth = theme.GutterWidth;
                columnWidth = theme.ColumnWidth;
            }
            else if (gridType == GridType.Fluid)
            {
                layoutType = GridLayoutType.Fluid;
                columns = theme.GridColumns;
                // In fluid mode the gutterWidth field carries a percentage, not pixels.
                gutterWidth = theme.GutterPercentage;
            }

            return new GridLayout
            {
                type = layoutType,
                numberOfColumns = columns,
                gutterWidth = gutterWidth,
                columnWidth = columnWidth,
                gridContainerClassName = containerClassName
            };
        }
    }

    /// <summary>
    /// Times view loads and regenerations and writes them to a trace file, active only when an
    /// environment variable matches a resource value.
    /// </summary>
    protected class PerfLogger
    {
        private const string LogFileName = "uieditor-perf.log";
        private static readonly TraceSwitch traceSwitch;
        private static readonly bool isEnabled;
        private readonly UiEditorPresenter presenter;
        private readonly Stopwatch stopwatch = new Stopwatch();
        private string measureLabel;

        static PerfLogger()
        {
            traceSwitch = new OSTraceSwitch(StringResources.LookupString(185984), string.Empty);
            // The check runs once per process in the static constructor, so changing the variable
            // later has no effect.
            isEnabled = Environment.GetEnvironmentVariable(StringResources.LookupString(186004)) == StringResources.LookupString(186047);

            if (isEnabled)
            {
                // When enabled, the trace switch is set to verbose and given a file listener.
                OSTraceSwitch.SetTraceLevelToVerbose(new[] { traceSwitch.DisplayName });
                OSTraceSwitch.AddSystemDiagnosticsListenerFile(StringResources.LookupString(186045));
            }
        }

        public PerfLogger(UiEditorPresenter presenter)
        {
            this.presenter = presenter;

            if (isEnabled)
            {
                // Subscribes only when enabled, so disabled logging adds no handlers.
                presenter.view.GenerateFinished += OnGenerateFinished;
                presenter.view.ViewLoaded += OnViewLoaded;
            }
        }

        public void StartMeasure(bool isViewLoad)
        {
            if (!isEnabled)
            {
                return;
            }

            // The label records whether the measure started from a view load or a regeneration.
            measureLabel = isViewLoad ? StringResources.LookupString(186075) : StringResources.LookupString(186051);
            stopwatch.Start();
        }

        public void StopMeasure()
        {
            if (!isEnabled)
            {
                return;
            }

            // Stops, writes and resets, so each generation reports its own elapsed time.
            stopwatch.Stop();
            WriteMeasure();
            stopwatch.Reset();
        }

        private void OnGenerateFinished()
        {
            StopMeasure();
        }

        private void OnViewLoaded()
        {
            StartMeasure(true);
        }

        private void WriteMeasure()
        {
            string moduleName = presenter.owner.GetESpace().Name;
            string ownerName = ModelExtensions.SafeDisplayName(presenter.owner);
            // One line with a fixed tag, module, owner, label and milliseconds, joined by a
            // resource separator.
            string[] values = { StringResources.LookupString(186078), moduleName, ownerName, measureLabel, stopwatch.ElapsedMilliseconds.ToString() };

            TraceExtensions.WriteLine(traceSwitch, CollectionsExtensions.StrCat(values, StringResources.LookupString(186084)));
        }
    }

    /// <summary>
    /// Editor state kept by the base presenter, extended with the caret so a restored editor puts
    /// the caret back.
    /// </summary>
    [Serializable]
    public class State : AbstractEditorWithSelectionPresenter.State
    {
        [JsonProperty]
        public readonly CaretPosition CaretPosition;

        /// <summary>
        /// Used by JSON deserialization, which then fills CaretPosition.
        /// </summary>
        [JsonConstructor]
        internal State()
        {
        }

        public State(UiEditorPresenter presenter, AbstractPresenter activeEditor)
            : base(presenter, activeEditor, presenter.Selection.Cast<AbstractObject>())
        {
            CaretPosition = presenter.CurrentCaret;
        }
    }

    /// <summary>
    /// Owns the Styles companion in the properties panel: creates its view, builds the styles
    /// editor on first display and shows or hides the layout grid as layout properties gain focus.
    /// </summary>
    protected class StylesCompanion : IDisposable
    {
        private const string CompanionEditorTitle = "Styles";
        private readonly UiEditorPresenter presenter;
        private readonly IPropertiesPresenter propertiesPresenter;
        private IStylesEditorView stylesView;
        private IWidgetStylesEditorPresenter stylesEditorPresenter;
        /// <summary>
        /// Read by the view through GetGridInfo; replaced, not mutated, each time grid visibility
        /// changes.
        /// </summary>
        public GridInfo GridInfo;

        public StylesCompanion(UiEditorPresenter presenter)
        {
            this.presenter = presenter;
            this.presenter.view.GetGridInfo += GetGridInfo;

            propertiesPresenter = presenter.Aggregator.PropertiesPresenter;

            // Merge views get no companion view and no properties-panel subscriptions.
            if (presenter.MergeContext.IsNone())
            {
                CreateCompanionView();
            }
        }

        public void ShowStylesEditor()
        {
            // The styles editor presenter is created lazily the first time the companion is shown,
            // using the alignment helper for the module's runtime.
            if (stylesEditorPresenter == null)
            {
                IWidgetAlignmentHelper alignmentHelper = WidgetAlignmentProvider.GetWidgetAlignmentHelper(presenter.OwnerESpace.IsNewRuntime);

                stylesEditorPresenter = PresenterFactory.Current.CreateWidgetStylesEditorPresenter(StringResources.LookupString(186106),
                    presenter, presenter, stylesView, alignmentHelper);

                stylesEditorPresenter.LayoutPropertyFocusChanged += LayoutPropertyFocusChanged;
            }

            // Each show reloads the view and refreshes the presenter, so the companion reflects
            // the current selection.
            stylesView.ReloadView();
            stylesEditorPresenter.RefreshView();
        }

        public IWidgetStylesEditorPresenter GetStylesPresenter()
        {
            return stylesEditorPresenter;
        }

        public void RefreshStyles2()
        {
            // Does nothing until the editor has been created.
            stylesEditorPresenter?.RefreshStyles();
        }

        private void CreateCompanionView()
        {
            stylesView = propertiesPresenter.CreateCompanionView<IStylesEditorView>(CompanionEditorTitle);

            propertiesPresenter.AddCompanionView(stylesView);

            propertiesPresenter.CompanionEditorShown += ShowStylesEditor;

            propertiesPresenter.ObjectInEditionChanged += ObjectInEditionChanged;
        }

        public void Dispose()
        {
            propertiesPresenter.CompanionEditorShown -= ShowStylesEditor;

            propertiesPresenter.ObjectInEditionChanged -= ObjectInEditionChanged;
        }

        private void ObjectInEditionChanged()
        {
            // The companion is offered only when exactly one web widget is selected in the
            // properties panel.
            propertiesPresenter.IsCompanionEditorAvailable =
                CollectionsExtensions.FirstIfSingleOrDefault(propertiesPresenter.SelectedObjects) is IAbstractWebWidget;
        }

        private void LayoutPropertyFocusChanged(string propertyName, bool gotFocus)
        {
            if (gotFocus)
            {
                // Strips the prefix before matching, so a name such as widgetstyles_width is
                // checked as width.
                ShowGridLayout(propertyName.Replace("widgetstyles_", ""));
            }
            else
            {
                // Losing focus hides the grid only if it is showing.
                if (!GridInfo.isGridVisible)
                    return;

                presenter.view.HideGrid();
                SetGridInfo(false);
            }
        }

        private GridInfo GetGridInfo()
        {
            return GridInfo;
        }

        private void ShowGridLayout(string propertyName)
        {
            if (propertyName == null)
            {
                return;
            }

            // Only the margin-left and width property names, lowercased, count as layout
            // properties; others leave the grid alone.
            bool isLayoutProperty = CollectionsExtensions.IsOneOf(propertyName, new[]
            {
                AbstractContainer.MarginLeftPropertyDescriptor.Name.ToLower(),
                AbstractContainer.WidthPropertyDescriptor.Name.ToLower()
            });

            if (!isLayoutProperty)
            {
                return;
            }

            IWidget selectedWidget = CollectionsExtensions.FirstIfSingleOrDefault(presenter.Selection) as IWidget;
            string widgetId = selectedWidget != null ? WidgetExtensions2.GetObjectKeyString(selectedWidget) : null;

            // Shows the grid for the single selected widget only if it is not visible already; the
            // id is null when the selection is not one widget.
            if (!GridInfo.isGridVisible)
            {
                presenter.view.ShowGrid(widgetId);
                SetGridInfo(true);
            }
        }

        private void SetGridInfo(bool isGridVisible = false)
        {
            // Writes the new visibility and asks the view to re-read it through GetGridInfo.
            GridInfo = new GridInfo { isGridVisible = isGridVisible };
            presenter.view.RefreshGridInfo();
        }
    }

    /// <summary>
    /// Small value record compared with Equals in LogContentSnapshot; its properties carry the
    /// widget count, maximum widget depth and maximum block depth under the names shown.
    /// </summary>
    private struct ContentSnapshot
    {
        private readonly int widgetCount;
        private readonly int viewVersion;
        private readonly int contentVersion;

        public ContentSnapshot(ContentTreeInfo content)
        {
            widgetCount = content.WidgetsByKey.Count;
            viewVersion = content.MaxWidgetDepth;
            contentVersion = content.MaxBlockDepth;
        }

        public readonly int WidgetCount
        {
            get { return widgetCount; }
        }

        public readonly int ViewVersion
        {
            get { return viewVersion; }
        }

        public readonly int ContentVersion
        {
            get { return contentVersion; }
        }
    }

    /// <summary>
    /// Applies typed text to the model: edits inside existing text widgets, and new text widgets
    /// when typing starts outside one.
    /// </summary>
    protected class TextEditHandler
    {
        private readonly UiEditorPresenter presenter;
        /// <summary>
        /// Groups consecutive text edits into one operation; cleared when typing stops.
        /// </summary>
        private Guid operationGuid;
        /// <summary>
        /// Previous change type, passed by reference with operationGuid so text splitting can
        /// decide whether to start a new operation.
        /// </summary>
        private TextChangeType lastChangeType;

        public TextEditHandler(UiEditorPresenter presenter)
        {
            this.presenter = presenter;
            presenter.view.WidgetTextChanged += OnWidgetTextChanged;
            presenter.view.TextTypingStarted += OnTextTypingStarted;
            presenter.view.TextEditionStarted += OnTextEditionStarted;
            presenter.view.TextEditionEnded += OnTextEditionEnded;
            presenter.view.TextTypingStopped += OnTextTypingStopped;
        }

        /// <summary>
        /// Set around model writes so the refresh that follows skips a regeneration;
        /// InnerRefreshView resets it.
        /// </summary>
        public bool IsApplyingText { get; set; }

        /// <summary>
        /// True only during OnTextTypingStarted; a finally block clears it even when the drop
        /// throws.
        /// </summary>
        public bool IsTyping { get; private set; }

        /// <summary>
        /// Tracks whether the view is in text edit mode; GetCurrentCommandTarget uses it to offer
        /// the text edit target.
        /// </summary>
        public bool IsTextEditing { get; private set; }

        private IDraggableKind TextWidgetKind
        {
            get { return ((IContentNode)presenter.owner).CommonContentNodeKind.TextWidgetKind; }
        }

        private void HandleTextSplitting(TextChangeType changeType)
        {
            // May replace operationGuid, based on the new and the last change type.
            PropertiesCommands.HandleTextSplitting(changeType, ref lastChangeType, ref operationGuid);
        }

        protected WidgetChangedEventResult OnWidgetTextChanged(string widgetId, string text, UIEditorTextChangeType changeType)
        {
            // Text changes are not expected in read-only mode.
            DebugExtensions.MustBeFalse(presenter.ReadOnlyMode);

            WidgetChangedEventResult result = new WidgetChangedEventResult { widgetId = widgetId };

            Dictionary<string, WidgetModel> widgets = presenter.contentCache.GetContent()?.WidgetsByKey;

            // An unknown id or missing content returns the result with no operation type, telling
            // the view nothing was updated.
            if (CollectionsExtensions.IsNullOrEmpty<KeyValuePair<string, WidgetModel>>(widgets) || !widgets.TryGetValue(widgetId, out WidgetModel widgetModel))
            {
                return result;
            }

            IWidget widget = widgetModel != null ? WidgetExtensions2.GetWidget(widgetModel) : null;

            // Empty text is not applied, and neither is a change on a widget that does not map
            // back to the model.
            if (StringUtils.IsEmpty(text) || widget == null)
            {
                return result;
            }

            TextChangeType textChangeType = ToTextChangeType(changeType);
            HandleTextSplitting(textChangeType);
            ApplyText(widget, text, textChangeType);

            // Update is set only after the text was applied.
            result.operationType = WidgetChangeOperation.Update;
            return result;
        }

        private bool CanDropText(IDropTarget target, DropTargetRelativeLocation relativeLocation)
        {
            // A null target or a collapsed expandable widget cannot receive text.
            if (target == null)
            {
                return false;
            }

            if (target is IExpandableWidget expandableWidget && !expandableWidget.IsExpanded)
            {
                return false;
            }

            // Simulates dropping the text widget kind, and accepts only when the drop would land
            // on this exact target with no override.
            DropResult dropResult = DropHandler.HandleDrop(presenter.GetPresenterContext(), TextWidgetKind, target, presenter,
                relativeLocation, AllowedDropTypes.Inside, true, null);

            return dropResult != null && dropResult.Feedback.DropTargetOverride == null;
        }

        protected WidgetChangedEventResult OnTextTypingStarted(string text, string widgetId, RelativePosition relativePosition)
        {
            // Typing start is not expected to re-enter.
            DebugExtensions.MustBeFalse(IsTyping);

            AbstractObject dropTarget = null;
            DropTargetRelativeLocation relativeLocation = null;
            ITextWidget insertedWidget = null;

            IsTyping = true;

            Dictionary<string, WidgetModel> widgets = presenter.contentCache.GetContent()?.WidgetsByKey;

            // No content or no widget id means typing on empty canvas, so the text is dropped over
            // the owner.
            if (CollectionsExtensions.IsNullOrEmpty<KeyValuePair<string, WidgetModel>>(widgets) || StringUtils.IsEmpty(widgetId))
            {
                dropTarget = presenter.owner.AsAbstractObject;
                relativeLocation = OverDropTargetRelativeLocation.Instance;
            }
            else if (widgets.TryGetValue(widgetId, out WidgetModel widgetModel))
            {
                IWidget widget = widgetModel != null ? WidgetExtensions2.GetWidget(widgetModel) : null;

                if (widget != null)
                {
                    dropTarget = widget.AsAbstractWidget;

                    switch (relativePosition)
                    {
                        case RelativePosition.In:
                            relativeLocation = OverDropTargetRelativeLocation.Instance;
                            break;
                        case RelativePosition.Before:
                        case RelativePosition.After:
                            // Before and After move the target to the parent, positioned relative
                            // to the widget.
                            relativeLocation = new BeforeOrAfterChildDropTargetRelativeLocation(dropTarget, relativePosition == RelativePosition.After);
                            dropTarget = dropTarget.GetParent();
                            break;
                    }
                }
                else
                {
                    relativeLocation = OverDropTargetRelativeLocation.Instance;
                }
            }

            DebugExtensions.MustBeSet(dropTarget);
            AbstractObject originalTarget = dropTarget;

            // If text cannot go inside the target but the target has exactly one child widget,
            // that child is tried instead.
            if (!CanDropText(dropTarget, relativeLocation) && relativeLocation == OverDropTargetRelativeLocation.Instance)
            {
                IEnumerable<AbstractWidget> childWidgets = ModelExtensions.GetChildWidgets((AbstractWidget)dropTarget);
                if (CollectionsExtensions.IsSingle(childWidgets))
                {
                    dropTarget = CollectionsExtensions.FirstIfSingleOrDefault(childWidgets);
                }
            }

            // If still refused, the text goes after the original target in its parent; for example
            // typing into a container that takes no text adds a text widget right after it.
            if (!CanDropText(dropTarget, relativeLocation) && relativeLocation == OverDropTargetRelativeLocation.Instance)
            {
                relativeLocation = new BeforeOrAfterChildDropTargetRelativeLocation(originalTarget, true);
                dropTarget = originalTarget.GetParent();
            }

            try
            {
                // Nothing is created when the final placement is refused; the result then has a
                // null widget id.
                if (CanDropText(dropTarget, relativeLocation))
                {
                    // A new operation id starts the typing group that later text changes join.
                    operationGuid = Guid.NewGuid();
                    string description = StringResources.LookupString(184604) + text;

                    Command.Execute(presenter.GetPresenterContext(), description, () =>
                    {
                        // IsApplyingText brackets only the drop, so the refresh triggered by it
                        // does not regenerate while the text is filled.
                        IsApplyingText = true;
                        DropResult dropResult = DragDropCommands.Drop(presenter.GetPresenterContext(), TextWidgetKind, dropTarget, presenter,
                            relativeLocation, AllowedDropTypes.Inside, null, StringResources.LookupString(184652), true);
                        IsApplyingText = false;
                        // The drop is expected to produce exactly one new text widget, which
                        // receives the typed text.
                        insertedWidget = (ITextWidget)CollectionsExtensions.FirstIfSingleOrDefault(dropResult.NewOrUpdatedObjects);
                        insertedWidget.Text = text;
                    }, operationGuid);
                }
            }
            finally
            {
                IsTyping = false;
            }

            // Create with the new widget's key, or a null key when nothing was inserted.
            return new WidgetChangedEventResult
            {
                widgetId = insertedWidget == null ? null : WidgetExtensions2.GetObjectKeyString(insertedWidget),
                operationType = WidgetChangeOperation.Create
            };
        }

        protected void OnTextEditionEnded()
        {
            IsTextEditing = false;
        }

        protected void OnTextTypingStopped()
        {
            // Ends the typing group and refreshes, giving the deferred regeneration a chance to
            // run.
            operationGuid = Guid.Empty;
            presenter.RefreshView();
        }

        private void OnTextEditionStarted()
        {
            IsTextEditing = true;
        }

        private void ApplyText(IWidget widget, string text, TextChangeType changeType)
        {
            Func<CommandResult> applyText = () =>
            {
                // Plain text widgets and comment widgets with editable text are written; other
                // widget kinds are left unchanged.
                if (widget is ITextWidget textWidget)
                {
                    textWidget.Text = text;
                }
                else if (widget is ICommentWidget && widget is IWidgetWithEditableText commentWidget)
                {
                    commentWidget.Text = text;
                }

                return null;
            };

            IsApplyingText = true;

            try
            {
                // Runs under the shared operation id so consecutive keystrokes join one operation.
                Command.Execute(presenter.GetPresenterContext(), PropertiesCommands.GetTextEditCommandDescription(changeType),
                    applyText, operationGuid, false, false);
            }
            finally
            {
                IsApplyingText = false;
            }
        }

        private TextChangeType ToTextChangeType(UIEditorTextChangeType changeType)
        {
            // Maps the view's change types one to one; an unknown value throws
            // InvalidOperationException.
            switch (changeType)
            {
                case UIEditorTextChangeType.Insert:
                    return TextChangeType.Insert;
                case UIEditorTextChangeType.Delete:
                    return TextChangeType.Delete;
                case UIEditorTextChangeType.InsertFromPaste:
                    return TextChangeType.InsertFromPaste;
                case UIEditorTextChangeType.Cut:
                    return TextChangeType.DeleteByCut;
                case UIEditorTextChangeType.Undo:
                    return TextChangeType.Undo;
                case UIEditorTextChangeType.Redo:
                    return TextChangeType.Redo;
                case UIEditorTextChangeType.InsertNewLine:
                    return TextChangeType.InsertNewLine;
                case UIEditorTextChangeType.Replace:
                    return TextChangeType.Replace;
                default:
                    throw new InvalidOperationException(StringResources.LookupString(184608) + changeType.ToString());
            }
        }
    }

    /// <summary>
    /// Fills the editor's command toolbar and merges commands propagated from an enclosing widget
    /// into toolbar and context menu lists.
    /// </summary>
    private class ToolbarInteractions
    {
        private readonly UiEditorPresenter presenter;
        private readonly IToolbarPresenter toolbarPresenter;

        public ToolbarInteractions(UiEditorPresenter presenter)
        {
            this.presenter = presenter;
            toolbarPresenter = PresenterFactory.Current.CreateToolbarPresenter(presenter.view.Toolbar.View,
                ToolbarSize.Small, ToolbarType.Default, ToolbarSubMenuPosition.Bottom);
        }

        public void RefreshToolbar()
        {
            // Skipped in merge views and before the view has loaded.
            if (!presenter.MergeContext.IsNone() || !presenter.IsLoaded)
            {
                return;
            }

            IEnumerable<InteractionItem> items = GetToolbarInteractions();
            toolbarPresenter.SetItems(ToolbarPresenterExtensions.ToToolbarPresenterItems(items, (ITopPaneView)null, ""));
        }

        public IEnumerable<InteractionItem> GetApplicableInteractions(ICommandTarget commandTarget, InteractionType interactionType, ShortcutKey key, bool isToolbar)
        {
            IEnumerable<InteractionItem> interactions = ServiceStudio.CommandExtensions.ApplicableInteractions(presenter, commandTarget, interactionType, key, isToolbar);

            // Propagated commands are added only for toolbar and context menu requests; other
            // types return the plain list.
            if (!CollectionsExtensions.IsOneOf(interactionType, new[] { InteractionType.Toolbar, InteractionType.ContextMenu }))
            {
                return interactions;
            }

            // Propagated items are placed in a new group after all existing ones: with a highest
            // group order of 4 they get 5 and keep their order within the group.
            float maxGroupOrder = CollectionsExtensions.IsEmpty(interactions) ? 0f : interactions.Max(item => item.Order.GroupOrder);
            IEnumerable<InteractionItem> propagatedInteractions = GetPropagatedInteractions(interactions, maxGroupOrder, key);

            return interactions.Concat(propagatedInteractions);
        }

        private IEnumerable<InteractionItem> GetToolbarInteractions()
        {
            IEnumerable<InteractionItem> items = GetApplicableInteractions(presenter.CommandTarget, InteractionType.Toolbar, ShortcutKey.None, true);
            // Toolbar items also include commands applicable to the aggregator itself.
            items = items.Concat(ServiceStudio.CommandExtensions.ApplicableInteractions(presenter, (ICommandTarget)presenter.Aggregator, InteractionType.Toolbar, true));

            float maxGroupOrder = CollectionsExtensions.IsEmpty(items) ? 0f : items.Max(item => item.Order.GroupOrder);

            // Custom-command items are moved to a group after the highest one, then everything is
            // sorted.
            CollectionsExtensions.Apply(items.Where(item => item.HasCustomCommand),
                item => item.Order = new InteractionItemOrder(maxGroupOrder + 1f, item.Order.InGroupOrder));

            return PresenterExtensions.InOrder(items);
        }

        private IEnumerable<InteractionItem> GetPropagatedInteractions(IEnumerable<InteractionItem> existingItems, float maxGroupOrder, ShortcutKey key)
        {
            IEnumerable<ICommandTarget> selection = presenter.Selection;
            // Propagation needs exactly one selected widget.
            AbstractWidget selectedWidget = (selection != null ? CollectionsExtensions.FirstIfSingleOrDefault(selection) : null) as AbstractWidget;

            if (selectedWidget == null)
            {
                return Enumerable.Empty<InteractionItem>();
            }

            // Finds the nearest enclosing widget (or the widget itself) that propagates commands.
            IWidget commandsOwner = ModelExtensions.FindParentWidgetOrSelfThatBehavesAsDescriptor<ServiceStudio.PluginAPI.Model.UI.IWidgetWithPropagatedCommands>(selectedWidget, false);

            if (commandsOwner == null)
            {
                return Enumerable.Empty<InteractionItem>();
            }

            // A custom placeholder hands propagation to its parent.
            if (commandsOwner is IWebCustomPlaceholderWidget)
            {
                commandsOwner = (IWidget)((IModelObject)commandsOwner).GetParent();
            }

            // Only custom commands not already listed are propagated, which avoids duplicates.
            IEnumerable<InteractionItem> items = ServiceStudio.CommandExtensions
                .ApplicableInteractions(presenter, commandsOwner, InteractionType.Toolbar, key, false)
                .Where(item => item.HasCustomCommand && !existingItems.Contains(item));

            CollectionsExtensions.Apply(items, item => item.Order = new InteractionItemOrder(maxGroupOrder + 1f, item.Order.InGroupOrder));

            return items;
        }
    }

    /// <summary>
    /// Keeps the widget tree editor in the navigator in step with the canvas: rebuilt when the
    /// owner changes and selected from canvas keys.
    /// </summary>
    protected class WidgetTreePresenter : IDisposable
    {
        private const string EditorName = "Widget Tree";

        private readonly UiEditorPresenter presenter;
        private readonly IWidgetErrorStateProvider errorStateProvider;
        private ITreeView treeView;

        public WidgetTreePresenter(UiEditorPresenter presenter, IWidgetErrorStateProvider errorStateProvider)
        {
            this.presenter = presenter;
            this.errorStateProvider = errorStateProvider;

            // In merge views the tree view is not created and status changes are not followed.
            if (presenter.MergeContext.IsNone())
            {
                SubscribeToEvents();
            }
        }

        public IWidgetTreeEditorPresenter TreeEditor { get; private set; }

        public void RebuildTree()
        {
            // The existing editor is kept unless the owner's display name no longer matches the
            // tree's single root folder name.
            if (TreeEditor != null && !HasOwnerChanged())
            {
                return;
            }

            TreeEditor?.Dispose();

            WidgetOwnerFolder ownerFolder = new WidgetOwnerFolder(presenter.owner, GetTreeItems);

            TreeEditor = PresenterFactory.Current.CreateSelectionTreePresenter(StringResources.LookupString(184647),
                presenter, presenter, presenter.MergeContext, ownerFolder, treeView, errorStateProvider);

            // Tells the navigator about the new editor before its events are wired and the
            // selection is copied.
            presenter.Aggregator.ExecutionContextState.OnTreeEditorChanged(TreeEditor);

            TreeEditor.SelectionChangedByUser += OnTreeSelectionChangedByUser;
            TreeEditor.MouseEnterNode += OnMouseEnterNode;
            TreeEditor.MouseLeaveNode += OnMouseLeaveNode;

            // The tree starts with the canvas selection, passed as keys.
            IEnumerable<string> selectedKeys = presenter.Selection.OfType<AbstractWidget>().ToArray()
                .Select(widget => WidgetExtensions2.GetObjectKeyString(widget));

            SelectInTree(selectedKeys);
        }

        private bool HasOwnerChanged()
        {
            string ownerName = presenter.owner == null ? null : ModelExtensions.SafeDisplayName(presenter.owner);
            string rootFolderName = TreeEditor == null ? null : CollectionsExtensions.FirstIfSingleOrDefault(TreeEditor.RootFolders)?.Name;

            return ownerName != rootFolderName;
        }

        private IEnumerable<WidgetViewInfo> GetTreeItems()
        {
            // Builds tree items from the content definition, which renders the content first if
            // needed.
            return presenter.GetContentDefinition().widgets.Select(widgetModel => new WidgetViewInfo(widgetModel, null, null));
        }

        private void SubscribeToEvents()
        {
            ITreeNavigator treeNavigator = presenter.Aggregator.ExecutionContextState;

            treeView = CreateTreeView(treeNavigator, false);

            treeNavigator.StatusMessageChanged += OnStatusMessageChanged;
        }

        private void OnTreeSelectionChangedByUser()
        {
            // Tree selection is sent back to the presenter as a user selection; InnerSelection
            // then filters it to this owner's widgets.
            IEnumerable<IWidget> selectedWidgets = TreeEditor.SelectedNodes
                .Cast<TreeViewNode<WidgetViewInfo>>()
                .Select(node => node.Object?.Widget);

            presenter.SetSelectionAsChangedByUser(selectedWidgets);
        }

        private void OnMouseEnterNode(TreeViewNode<WidgetViewInfo> node)
        {
            WidgetViewInfo item = node?.Object;
            presenter.SetWidgetHovered(item == null ? null : WidgetExtensions2.GetObjectKeyString(item.Widget));
        }

        private void OnMouseLeaveNode()
        {
            presenter.SetWidgetHovered(null);
        }

        private void OnStatusMessageChanged(string status)
        {
            // The tree is rebuilt only for one particular status message.
            if (status != StringResources.LookupString(184675))
            {
                return;
            }

            RebuildTree();
        }

        public WidgetViewInfo CreateTreeItem(WidgetModel widgetModel)
        {
            // Tree items resolve their context lazily against the current content, without an HTML
            // context provider.
            return new WidgetViewInfo(widgetModel,
                () => WidgetExtensions2.ResolveWidgetContext(widgetModel, presenter.contentCache.GetContent(), null),
                null);
        }

        public void SelectInTree(IEnumerable<string> widgetKeys)
        {
            // Does nothing while the tree editor is missing or the navigator shows another path.
            bool isTreeActive = presenter.Aggregator.ExecutionContextState.SelectedPath == StringResources.LookupString(184702);

            if (TreeEditor == null || !isTreeActive)
            {
                return;
            }

            // Errors while pushing the selection to the tree are handled silently instead of
            // propagating.
            Safe.Action(() =>
            {
                IEnumerable<WidgetViewInfo> items = Enumerable.Empty<WidgetViewInfo>();
                ContentTreeInfo content = presenter.contentCache.GetContent();

                // Empty keys or no content clear the tree selection by passing no items.
                if (!CollectionsExtensions.IsNullOrEmpty(widgetKeys) && content != null)
                {
                    DebugExtensions.MustBeSet(content.WidgetsByKey);

                    items = widgetKeys
                        .Select(key => FindWidgetModel(content.WidgetsByKey, key))
                        .Where(widgetModel => widgetModel != null)
                        .Select(CreateTreeItem)
                        .ToArray();
                }

                TreeEditor.SetWidgets(items);
            }).ExecuteWithSilentErrorHandling(StringResources.LookupString(184713), ExceptionType.SilentError);
        }

        public AbstractPresenter FocusTreeOrCreate()
        {
            // Activates the tree tab when no editor exists; the return value can still be null.
            if (TreeEditor == null)
            {
                AggregatorPresenterExtensions.SetESpaceTreeTabActive(presenter.Aggregator, true, false);
            }

            return TreeEditor as AbstractPresenter;
        }

        public void Dispose()
        {
            // Detaches the status handler, then hides the tree view if the navigator accepts
            // registration of this editor's tree view.
            ITreeNavigator treeNavigator = presenter.Aggregator.ExecutionContextState;

            treeNavigator.StatusMessageChanged -= OnStatusMessageChanged;

            if (treeView != null && treeNavigator.TryRegisterTreeView(StringResources.LookupString(184721), treeView))
            {
                HideTreeView(treeNavigator);
            }
        }

        private static ITreeView CreateTreeView(ITreeNavigator treeNavigator, bool isDisabled = false)
        {
            // The tree's id and display name come from resource strings; isDisabled marks the tree
            // as disabled.
            TreeInfo treeInfo = new TreeInfo
            {
                Id = StringResources.LookupString(184762),
                DisplayName = StringResources.LookupString(184757),
                IsDisabled = isDisabled
            };

            return treeNavigator.CreateTreeView(StringResources.LookupString(184748), treeInfo);
        }

        public static void HideTreeView(ITreeNavigator treeNavigator)
        {
            // Hiding creates the tree view in disabled form; the debug check expects no view to
            // come back.
            DebugExtensions.MustNotBeSet(CreateTreeView(treeNavigator, true));
        }
    }

    /// <summary>
    /// Lazily renders the owner and records the generations it was built from, so InnerRefreshView
    /// can tell when a rebuild is due.
    /// </summary>
    public class ContentCache : IContentCache
    {
        protected readonly UiEditorPresenter presenter;
        private ContentTreeInfo content;
        private bool isContentValid;

        public ContentCache(UiEditorPresenter presenter)
        {
            this.presenter = presenter;
            // Starts at the current generation so a refresh right after construction does not see
            // a change.
            PreviewGeneration2 = presenter.GetPreviewGeneration();
        }

        /// <summary>
        /// -1 until the first build, and again whenever the owner has no applicable style sheet.
        /// </summary>
        public long StyleSheetGeneration2 { get; private set; } = -1L;

        public long PreviewGeneration2 { get; private set; }

        long IContentCache.StyleSheetGeneration
        {
            get { return StyleSheetGeneration2; }
        }

        long IContentCache.PreviewGeneration
        {
            get { return PreviewGeneration2; }
        }

        public void EnsureContent()
        {
            // Builds at most once per Invalidate; later calls return immediately.
            if (isContentValid)
            {
                return;
            }

            content = BuildContent();
            isContentValid = true;
        }

        public ContentTreeInfo GetContent()
        {
            // Returns the last built content even after Invalidate, so callers see stale content
            // until EnsureContent runs, and null before the first build.
            return content;
        }

        public void Invalidate()
        {
            isContentValid = false;
        }

        private ContentTreeInfo BuildContent()
        {
            // Generations are recorded before rendering, so changes made during the render show up
            // on the next refresh.
            PreviewGeneration2 = presenter.GetPreviewGeneration();
            StyleSheetGeneration2 = presenter.owner.ApplicableStyleSheet?.Generation ?? -1L;

            ContentTreeInfo newContent = CreateContent();
            // Telemetry is logged for each build and sent only when the snapshot differs.
            presenter.LogContentSnapshot(newContent);
            return newContent;
        }

        protected virtual ContentTreeInfo CreateContent()
        {
            // Override point for derived caches; the default renders with fresh adapters for
            // binaries, expressions, errors and decorations.
            return ContentRenderer.Render(presenter.owner, new BinaryStoreAdapter(presenter.view), new ExpressionWidgetResolver(),
                new WidgetErrorStateProvider(presenter.Aggregator), new WidgetDecorationProvider(presenter), false);
        }
    }

    /// <summary>
    /// Shows the selected widget's path as a row of entries; each entry can select, hover, open or
    /// show a context menu for its widget, and drags started on it are passed on.
    /// </summary>
    internal class UiEditorToolbar
    {
        private readonly IToolbarPresenter toolbarPresenter;
        private UiEditorPresenter presenter;
        private IToolbarView toolbarView;
        /// <summary>
        /// Entries of the current path; reused while the target is one of them and all are loaded.
        /// </summary>
        protected LinkedList<WidgetSelectorEntry> selectorEntries;

        public event DragSourceRequestedEventHandler DragSourceRequested;

        public event DragStartRequestedEventHandler DragStartRequested;

        public UiEditorToolbar(UiEditorPresenter presenter, IToolbarView toolbarView)
        {
            this.toolbarView = toolbarView;
            this.presenter = presenter;
            toolbarPresenter = PresenterFactory.Current.CreateToolbarPresenter(toolbarView, ToolbarSize.Small, ToolbarType.Default, ToolbarSubMenuPosition.Top);
            selectorEntries = new LinkedList<WidgetSelectorEntry>();
            toolbarPresenter.DragSourceRequested += OnDragSourceRequested;
            toolbarPresenter.DragStartRequested += OnDragStartRequested;
        }

        public void UpdateWidgetSelector(IEnumerable<AbstractWidget> widgets)
        {
            // The path is shown only for a single selected widget; other selections clear the
            // toolbar.
            AbstractWidget targetWidget = CollectionsExtensions.FirstIfSingleOrDefault(widgets);

            if (targetWidget == null)
            {
                toolbarPresenter.SetItems(new IToolbarPresenterItem[0]);
                return;
            }

            WidgetSelectorEntry selectedEntry = selectorEntries.Where(entry => entry.Widget == targetWidget).SingleOrDefault();

            // Selecting another widget on the current path keeps the entries and moves the
            // highlight; a target outside the path, or any unloaded widget, rebuilds them.
            if (selectedEntry == null || selectorEntries.Any(entry => !((AbstractObject)entry.Widget).IsLoaded))
            {
                selectorEntries.Clear();
                CollectionsExtensions.AddRange(selectorEntries,
                    ServiceStudio.Model.WidgetExtensions.GetWidgetsInPath(targetWidget, true).Select(CreateSelectorEntry));
                // After a rebuild the last entry is the selected one; an empty path leaves the
                // toolbar unchanged.
                selectedEntry = CollectionsExtensions.IsEmpty(selectorEntries) ? null : selectorEntries.Last();
            }

            if (selectedEntry == null)
            {
                return;
            }

            // Exactly one entry ends up marked selected.
            CollectionsExtensions.Apply(selectorEntries, entry => entry.IsSelected = false);
            selectedEntry.IsSelected = true;

            toolbarPresenter.SetItems(ToolbarPresenterExtensions.ToToolbarPresenterItems(selectorEntries, (IWebView)toolbarView, ""));
        }

        private WidgetSelectorEntry CreateSelectorEntry(AbstractWidget widget)
        {
            // Each entry's tooltip, select, hover, clear, open and menu actions are closures over
            // its widget.
            return new WidgetSelectorEntry(widget,
                () => PresenterExtensions.GetToolTipForEditor(widget, presenter, presenter.MergeContext.IsNone(), false),
                () => SelectEntryWidget(widget),
                () => HoverEntryWidget(widget),
                ClearHover,
                () => OpenEntryWidget(widget),
                args => ShowEntryContextMenu(widget, args));
        }

        private void SelectEntryWidget(AbstractWidget widget)
        {
            presenter.SetSelectionAsChangedByUser(new[] { widget });
            // Activating after selecting moves focus to this editor.
            presenter.Activate();
        }

        private void HoverEntryWidget(AbstractWidget widget)
        {
            presenter.SetWidgetHovered(WidgetExtensions2.GetObjectKeyString(widget));
        }

        private void ClearHover()
        {
            presenter.SetWidgetHovered(null);
        }

        private void OpenEntryWidget(AbstractWidget widget)
        {
            presenter.SetSelectionAsChangedByUser(new[] { widget });
            // Opening acts as a double-click on the newly selected widget.
            presenter.OnWidgetDoubleClicked();
        }

        private void ShowEntryContextMenu(AbstractWidget widget, ContextMenuArgs args)
        {
            presenter.SetSelectionAsChangedByUser(new[] { widget });
            // The context menu is built for the just-selected widget and shown at the coordinates
            // the toolbar reported.
            toolbarView.ShowContextMenu(presenter.GetContextMenuItems(), args.X, args.Y, args.Token);
        }

        private IDraggableObject OnDragSourceRequested(string elementId)
        {
            // Forwards to the drag-drop handler; without a subscriber the result is null.
            return DragSourceRequested?.Invoke(elementId);
        }

        private DragInfo OnDragStartRequested(IDraggableObject draggableObject)
        {
            return DragStartRequested?.Invoke(draggableObject);
        }
    }

    /// <summary>
    /// Command target for text being edited in place: exposes the text selection of the single
    /// editable widget and routes copy, cut and paste to the presenter.
    /// </summary>
    private sealed class TextEditCommandTarget : IWidgetWithEditableTextInEditModeCommandTarget, IManualTextSelectionCommandTarget, ITextSelectionCommandTarget, IObjectCommandTarget, ICommandTarget, IPasteTarget, IImportTarget, IRecordable
    {
        /// <summary>
        /// A recording refers to the text being edited only to name it; it cannot be deleted.
        /// </summary>
        void IRecordable.Delete()
        {
            throw new NotSupportedException("The text in edition cannot be deleted.");
        }

        private readonly UiEditorPresenter editorPresenter;

        public TextEditCommandTarget(UiEditorPresenter editorPresenter)
        {
            this.editorPresenter = editorPresenter;
        }

        public int SelectionStart
        {
            // 0 when there is no text selection.
            get { return editorPresenter.TextSelection?.SelectionStart ?? 0; }
        }

        public string SelectedText
        {
            // Clamps the stored selection to the widget's text: with text of length 5, start 3 and
            // length 4 give start 3 and length 2; a start of 7 is clamped to 5, leaving length 0
            // and an empty result.
            get
            {
                string result = "";

                TextSelection textSelection = editorPresenter.TextSelection;

                if (textSelection != null)
                {
                    int selectionLength = textSelection.SelectionLength;

                    if (selectionLength != 0)
                    {
                        string textInsideWidget = WidgetWithEditableText?.Text ?? "";

                        if (StringUtils.IsEmpty(textInsideWidget))
                        {
                            return string.Empty;
                        }

                        int selectionStart = Math.Min(textSelection.SelectionStart, textInsideWidget.Length);
                        int actualSelectionLength = Math.Min(selectionLength, textInsideWidget.Length - selectionStart);

                        if (actualSelectionLength == 0)
                        {
                            return string.Empty;
                        }

                        IEnumerable<ICommandTarget> selection = editorPresenter.Selection;
                        int selectionSize = selection == null ? 0 : selection.Count();

                        // The substring runs inside a safe wrapper; a failure returns an empty
                        // string and is sent to telemetry with the text, offsets and selection
                        // size.
                        result = ExecutionExtensions.OnError(
                            Safe.Function(() => textInsideWidget.Substring(selectionStart, actualSelectionLength)),
                            _ => string.Empty)
                        .LogToTelemetry(
                            "Copy text to clipboard failed",
                            new Dictionary<string, string>
                            {
                                { "text", textInsideWidget},
                                { "selectionStart", selectionStart.ToString() },
                                { "actualSelectionLength", actualSelectionLength.ToString() },
                                { "selectionSize", selectionSize.ToString() }})
                        .ExecuteWithSilentErrorHandling(
                                "Copy text to clipboard failed",
                                ExceptionType.SilentCrash);
                    }
                }

                return result;
            }

            // Assignments are ignored; the selected text always comes from the widget.
            set
            {
            }
        }

        public bool ReadOnlyMode
        {
            get { return editorPresenter.ReadOnlyMode; }
        }

        public IWidgetWithEditableText WidgetWithEditableText
        {
            // The first selected target with editable text, or null.
            get { return editorPresenter.Selection.FirstOrDefault(target => target is IWidgetWithEditableText) as IWidgetWithEditableText; }
        }

        public AbstractObject Object
        {
            // The object is the editable widget's parent, or null when no such widget is selected.
            get { return WidgetWithEditableText?.AsAbstractObject.GetParent(); }
        }

        public IEnumerable<CollectionMetadata> Collections
        {
            get { return Enumerable.Empty<CollectionMetadata>(); }
        }

        public IWidgetCommandTarget WidgetCommandTarget
        {
            get
            {
                // Only the first selected widget counts; null when it is not in the current
                // content.
                ICommandTarget firstSelected = editorPresenter.Selection.FirstOrDefault();
                ContentTreeInfo content = editorPresenter.contentCache.GetContent();
                IWidget widget = firstSelected as IWidget;

                if (widget == null || content?.WidgetsByKey == null)
                {
                    return null;
                }

                if (content.WidgetsByKey.TryGetValue(WidgetExtensions2.GetObjectKeyString(widget), out WidgetModel widgetModel))
                {
                    return editorPresenter.CreateWidgetViewInfo(widgetModel);
                }

                return null;
            }
        }

        ESpace ICommandTarget.OwnerESpace
        {
            get { return editorPresenter.OwnerESpace; }
        }

        public void CopyText()
        {
            // Each text operation sets IsApplyingText first, so the refresh it causes does not
            // regenerate the view unless typing.
            editorPresenter.textEditHandler.IsApplyingText = true;
            editorPresenter.CopyText();
        }

        public void PasteText()
        {
            editorPresenter.textEditHandler.IsApplyingText = true;
            editorPresenter.PasteText();
        }

        public void CutText()
        {
            editorPresenter.textEditHandler.IsApplyingText = true;
            editorPresenter.CutText();
        }
    }

    /// <summary>
    /// Contract the presenter relies on: generations recorded at the last build, a lazy build, the
    /// last built content, and a way to mark it stale.
    /// </summary>
    public interface IContentCache
    {
        long StyleSheetGeneration { get; }

        long PreviewGeneration { get; }

        void EnsureContent();

        ContentTreeInfo GetContent();

        void Invalidate();
    }
}
