/*
 * Presents one flow or entity diagram in a canvas view. View events carry string keys, which are
 * turned into model objects through the key-to-object cache of FlowViewBuilder and then into flow
 * editor commands for linking, moving, relinking, renaming and drag and drop. Selection, scrolling
 * and zoom live in the view; zoom is also stored in user settings when no merge is in progress.
 * InnerRefreshView redraws only when the flow's view generation, the environment name, the grid
 * setting, the suggestions state or an entity-diagram request changed. A nested
 * AiSuggestionsManager runs the AI suggestions popup and is disposed with the presenter.
 */
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.View;
using BridaNia.Model.Logic.Nodes;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Common.FeatureManagement;
using System.Text.RegularExpressions;
using System.Threading;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Presenter
{
    public sealed partial class FlowEditorPresenter : AbstractCanvasEditorPresenter, IFlowEditorPresenter, IFrameworkFlowEditorPresenter, IPendingStateProvider, IPresenterWithExportableImage
    {
        #region Constants

        /// <summary>
        /// Zoom is a factor: 1.0 is 100%, moved in steps of 0.25 and kept between 0.5 and 2.0 by
        /// ZoomIn and ZoomOut.
        /// </summary>
        private const double DefaultZoomValue = 1.0;
        private const double ZoomStep = 0.25;
        private const double ZoomMinimumValue = 0.5;
        private const double ZoomMaximumValue = 2.0;

        /// <summary>
        /// Half sizes in view units of a comment and a node, used to shift a dropped comment so it
        /// is placed like a node at the drop point.
        /// </summary>
        private const double CommentHalfWidth = 67.5;
        private const double CommentHalfHeight = 17.5;
        private const double NodeHalfWidth = 20;
        private const double NodeHalfHeight = 20;

        // border width of flow view
        private const int HorizontalEditorOffset = 30;
        /// <summary>
        /// Shift of -60 on both axes applied to the context-menu point before conversion to model
        /// units.
        /// </summary>
        private const int XOffsetNodeToContextMenu = -60;
        private const int YOffsetNodeToContextMenu = -60;

        /// <summary>
        /// 20 seconds, after which the screenshot token in GetImage is cancelled.
        /// </summary>
        private const int ScreenshotTimeoutMilliseconds = 20000;
        
        #endregion

        #region Fields

        private readonly IFlowView flowView;
        private readonly AbstractFlow abstractFlow;
        private readonly FlowViewBuilder flowViewModel;
        /// <summary>
        /// Keys of nodes waiting for the stars animation, first in first out; filled by
        /// StartStarsAnimation and drained one key per view callback.
        /// </summary>
        private readonly Queue<string> NodeKeysQueueForStarsAnimation;
        private readonly AiSuggestionsManager suggestionMenuCoordinator;
        /// <summary>
        /// Grid setting the current view was built with; compared against Settings on each refresh.
        /// </summary>
        private bool IsShowingGrid;
        /// <summary>
        /// Flow view generation the current view reflects; a refresh with the same generation and
        /// no other change returns early.
        /// </summary>
        private long ViewGenerationsInForce;
        /// <summary>
        /// Host name seen at the last check; IsEnvironmentNameChanged updates it when it differs.
        /// </summary>
        private string EnviromentName;
        private bool UseRichTextEditor;
        /// <summary>
        /// Set when entity-diagram attribute settings change, so the next refresh rebuilds the
        /// cache even if the flow's generation did not change; cleared there.
        /// </summary>
        private bool EntityDiagramRefreshRequested;
        /// <summary>
        /// Subscriptions to the per-app attribute settings, kept so Dispose can remove them.
        /// </summary>
        private readonly INotificationHandler displayAttributesOnPerAppChanges;
        private readonly INotificationHandler hideAttributesOnPerAppChanges;

        /// <summary>
        /// The pattern comes from string resources; GetCommentWithHeaders replaces every match with
        /// a resource string repeated once per matched character.
        /// </summary>
        private static readonly Regex WhitespaceRunRegex = new Regex(StringResources.LookupString(64283), RegexOptions.Compiled);

        #endregion

        public FlowEditorPresenter(string id, IPresenter parentPresenter, MergeContext mergeContext, IFlowView view, AbstractFlow flow) : base(id, parentPresenter, mergeContext, view)
        {
            NodeKeysQueueForStarsAnimation = new Queue<string>();
            IsShowingGrid = Settings.Instance.ShowGrid;
            ViewGenerationsInForce = -1;
            UseRichTextEditor = FeaturesProvider.Values.RichTextEditorComments;
            abstractFlow = flow;
            flowView = view;
            InnerSelection = Enumerable.Empty<ICommandTarget>();
            flowViewModel = new FlowViewBuilder(this);
            // Created before the flow handlers are bound; it subscribes its own AI events on the
            // same view.
            suggestionMenuCoordinator = new AiSuggestionsManager(this, view);
            
            // Starts as the flow's current generation, so the first refresh with no other change
            // returns early.
            ViewGenerationsInForce = flow.ViewGeneration;
            EnviromentName =
                ((ITopLevelPresenter)Aggregator).ServerCommunicationsProvider.LoginInfo.HostInfo.GetCompleteHostName();

            AddCommentNodesToDataStore();
            AddFlowEventHandlers();
            
            // Inside a merge, settings are neither read here nor written by the ZoomValue setter.
            if(MergeContext.IsNone())
                SetZoomValueFromSettings();
            
            Settings.Instance.PropertyChanged += OnSettingsChanged;
            // Two per-property subscriptions on top of OnSettingsChanged; the handler they share
            // acts only for entity diagrams.
            displayAttributesOnPerAppChanges = Settings.Instance.AddOnPropertyChanged(s => s.EntityDiagramsDisplayingAttributesPerApp, RefreshEntityDiagramAttributesVisibility);
            hideAttributesOnPerAppChanges = Settings.Instance.AddOnPropertyChanged(s => s.EntityDiagramsHidingAttributesPerApp, RefreshEntityDiagramAttributesVisibility);

            // Load runs last, once every handler is bound and the zoom is applied.
            view.Load();
        }

        /// <summary>
        /// Lookup from view key strings to model nodes, links and comments, taken from the view
        /// builder's cache.
        /// </summary>
        private Dictionary<string, AbstractObject> NodesAndLinks
        {
            get { return flowViewModel.CachedObjectsByKey; }
        }

        public override IDropTarget DefaultDropTarget
        {
            get { return abstractFlow; }
        }

        public override bool SupportsInPlaceTextEditing
        {
            get { return !ReadOnlyMode; }
        }

        public override TextSelection TextSelection { get; set; }

        /// <summary>
        ///   Returns the AbstractObject that is the target of commands to be executed on keypress.
        ///   The target is the first selected object.
        /// </summary>
        public override AbstractObject ObjectCommandTarget
        {
            // Null when nothing is selected or the first selected target is not an AbstractObject.
            get { return this.InnerSelection.FirstOrDefault() as AbstractObject; }
        }

        /// <summary>
        ///   The object being edited on this editor.
        /// </summary>
        public override AbstractObject ObjectInEdition
        {
            get
            {
                // When the flow is the Flow of its own parent node, that node is reported as being
                // edited instead of the bare flow.
                INodeWithFlow parent = abstractFlow.GetParent() as INodeWithFlow;
                if (parent != null && abstractFlow == parent.Flow)
                    return abstractFlow.GetParent();
                return abstractFlow;
            }
        }

        public override double HorizontalScrollPosition
        {
            get { return flowView.HorizontalScrollPosition; }
            set
            {
                flowView.HorizontalScrollPosition = value;
                flowView.RefreshScrollPosition();
            }
        }

        public override double VerticalScrollPosition
        {
            get { return flowView.VerticalScrollPosition; }
            set
            {
                flowView.VerticalScrollPosition = value;
                flowView.RefreshScrollPosition();
            }
        }

        public override InteractionType ContextMenuInteractionType
        {
            // A selection with disabled nodes gets every context-menu command (so enable/disable
            // and the other editors' commands are offered); otherwise only the flow editor's.
            get { return IsSelectionSameTypeContextual ? InteractionType.ContextMenu : InteractionType.FlowEditorContextMenu; }
        }

        protected override bool InnerShouldStoreState
        {
            get { return true; }
        }

        protected override IEnumerable<ICommandTarget> InnerSelection
        {
            get
            {
                // Selection lives in the view as keys; keys missing from the cache are skipped,
                // and a null or empty list gives an empty sequence.
                string[] selectedObjectsKeys = flowView.SelectedObjects;
                if (selectedObjectsKeys != null && selectedObjectsKeys.Any())
                {
                    var result = new List<AbstractObject>();
                    foreach (string key in selectedObjectsKeys)
                    {
                        if (NodesAndLinks.TryGetValue(key, out var abstractObject))
                            result.Add(abstractObject);
                    }
                    return result;
                }
                return Enumerable.Empty<AbstractObject>();
            }

            set
            {
                // Every target must be an AbstractObject; the cast fails for anything else.
                flowView.SelectedObjects = value.Select(x => ((AbstractObject)x).Key.ToString()).ToArray();
                flowView.RefreshFlowSelection();
            }
        }

        public override void Activate()
        {
            base.Activate();
            // This was needed to get the keyboard shortcuts working even if the user never clicked on the editor surface.
            flowView.FocusCanvas();
        }

        /// <summary>
        ///   Gets the flow for which this presenter shows the nodes/links.
        /// </summary>
        AbstractFlow IFlowEditorPresenter.CurrentFlow
        {
            get { return this.abstractFlow; }
        }

        private bool IsSelectionSameTypeContextual
        {
            // True when any selected node is disabled, which switches the context menu to the
            // general interaction type.
            get { return Selection.OfType<AbstractNode>().Any(x => x.IsDisabled); }
        }

        public override void Dispose()
        {
            base.Dispose();
            // The suggestions manager unbinds its own view events, cancels pending work and closes
            // its popup.
            suggestionMenuCoordinator.Dispose();
            Settings.Instance.PropertyChanged -= OnSettingsChanged;
            Settings.Instance.RemoveOnPropertyChanged(displayAttributesOnPerAppChanges);
            Settings.Instance.RemoveOnPropertyChanged(hideAttributesOnPerAppChanges);
        }

        public override bool CanDisplayKind(AbstractObjectKind kind)
        {
            // CanDisplayKind is used by the OM to show/hide the proper nodes in the Object List and Toolbox, 
            // taking into account the flow we are currently working on.
            return kind is AbstractNodeKind && kind.IsAllowedIn(this.abstractFlow) || kind is AbstractLinkKind;
        }

        public override bool IsShown(AbstractObject obj)
        {
            switch (obj)
            {
                case AbstractNode node:
                    return node.Parent == this.abstractFlow;
                case AbstractLink abstractLink:
                    // A link counts as shown when its source node belongs to this flow.
                    return (abstractLink.SourceNode.Parent == this.abstractFlow);
                default:
                    return false;
            }
        }

        public BridaNia.RuntimeCommon.Pair<int, int>? GetMousePositionBeforeOpeningContextMenu()
        {
            if (flowView.OpenedContextMenuPosition.HasValue)
            {
                // Example: horizontal scroll 100 and menu x 300 give 100 + 300 - 60 = 340 view
                // units before conversion; the vertical value is computed the same way.
                int xAbsoluteView = (int) HorizontalScrollPosition + flowView.OpenedContextMenuPosition.Value.Item1 +
                                    XOffsetNodeToContextMenu;
                int xConvert = (xAbsoluteView).ViewToModelUnits();

                int yAbsoluteView = (int) VerticalScrollPosition + flowView.OpenedContextMenuPosition.Value.Item2 +
                                    YOffsetNodeToContextMenu;
                int yConvert = (yAbsoluteView).ViewToModelUnits();

                return Pair.Create(xConvert, yConvert);
            }
            else
                return null;
        }
        
        public BridaNia.RuntimeCommon.Pair<int, int> GetViewportDefaultPosition()
        {
            // The same 30-unit offset is used on both axes; with both scrolls at 0 the point is
            // (30, 30) in view units before conversion.
            int xAbsoluteView = (int) HorizontalScrollPosition + HorizontalEditorOffset;
            int xConvert = (xAbsoluteView).ViewToModelUnits();
            int yAbsoluteView = (int) VerticalScrollPosition + HorizontalEditorOffset;
            int yConvert = (yAbsoluteView).ViewToModelUnits();

            return new BridaNia.RuntimeCommon.Pair<int, int>(xConvert, yConvert);
        }

        public bool StartStarsAnimation(AbstractObject obj)
        {
            // Only nodes whose parent is ObjectInEdition are queued; the view then asks for keys
            // through GetNodeKeyForStarsAnimation.
            if (obj is AbstractNode node && node.Parent == ObjectInEdition)
            {
                NodeKeysQueueForStarsAnimation.Enqueue(node.Key.ToString());
                flowView.StartStarsAnimation();
                return true;
            }

            return false;
        }

        public override void StartInPlaceTextEditingOnSelectedObject()
        {
            // Editing starts only when exactly one AbstractObject is selected.
            if (Selection.OfType<AbstractObject>().FirstIfSingleOrDefault() is AbstractObject abstractObject)
            {
                string key = abstractObject.Key.ToString();
                flowView.ObjectInEdition = key;
                flowView.StartInPlaceTextEditing();
            }
        }

        DiagnosticsInfo IPendingStateProvider.CreatePendingState()
        {
            // Null-conditional access turns a missing flow or node list into null values instead
            // of throwing.
            return new DiagnosticsInfo
            {
                Name = StringResources.LookupString(63492),
                Properties = new Dictionary<string, string>
                {
                    { StringResources.LookupString(63528), abstractFlow?.AbstractFlowKind.TagName },
                    { StringResources.LookupString(63523), abstractFlow?.Nodes?.Count().ToString() },
                    { StringResources.LookupString(63546), suggestionMenuCoordinator.SuggestionsEnabled.ToString() }
                }
            };
        }

        protected override IEnumerable<AbstractObject> GetDisplayedObjects(Func<AbstractObject, bool> filter)
        {
            // Nodes come first, then links, each mapped back to model objects and filtered, and
            // the whole is sorted for display by DisplayOrderComparer.
            var mergedFlow = flowViewModel.CachedFlowView;
            return mergedFlow.nodes.Select(GetNodeAbstractObject).Where(filter)
                .Concat(mergedFlow.links.Select(GetLinkAbstractObject).Where(filter))
                .OrderBy(x => x, new DisplayOrderComparer());
        }

        private AbstractObject GetNodeAbstractObject(FlowNode node)
        {
            // Throws KeyNotFoundException when a view key is not in the cache.
            return NodesAndLinks[node.key];
        }

        private AbstractObject GetLinkAbstractObject(FlowLink link)
        {
            return NodesAndLinks[link.key];
        }

        /// <summary>
        /// Reading order by position: a link takes its source node's position, objects sort top to
        /// bottom by Y and then left to right by X, and at equal position a node precedes a link.
        /// Example: a node at (50, 10) sorts before one at (0, 20), and a link leaving a node at
        /// (5, 5) sorts after that node.
        /// </summary>
        private class DisplayOrderComparer : IComparer<AbstractObject>
        {
            public int Compare(AbstractObject objA, AbstractObject objB)
            {
                var nodeA = objA as AbstractNode ?? objA.As<AbstractLink>().SourceNode;
                var nodeB = objB as AbstractNode ?? objB.As<AbstractLink>().SourceNode;
                if (nodeA.Y < nodeB.Y || (nodeA.Y == nodeB.Y && nodeA.X < nodeB.X)) return -1;
                if (nodeA.X == nodeB.X && nodeA.Y == nodeB.Y)
                    return objA is AbstractNode && !(objB is AbstractNode) ? -1 :
                        !(objA is AbstractNode) && objB is AbstractNode ? 1 :
                        0;
                return 1;
            }
        }
        
        /// <summary>
        /// Handles a Key Pressed event inside Flow Editor
        /// </summary>
        /// 
        /// <param name="key">the pressed Key</param>
        /// <param name="checkParent">indicates whether the parent should be involved in the keyboard event handling.</param>
        /// <returns>true if it has handled this event; false otherwise.</returns>
        internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            // While comment text is being selected, every key goes straight to the base handling,
            // skipping all the rules below.
            if (IsInTextSelectionMode)
                return base.InnerOnKeyPressed(key, checkParent);

            bool inPlaceEditingActive = !flowView.ObjectInEdition.IsEmpty();
            bool isPasteKey = key == ShortcutKeysMappings.Current.PasteShortcutKey ||
                              key == ShortcutKeysMappings.Current.PasteAlternativeShortcutKey;

            // Paste during in-place editing is reported as handled so the canvas paste command
            // does not run.
            if (inPlaceEditingActive && isPasteKey)
                return true;

            // Select-all selects every node and link in the cache, but only outside in-place
            // editing; either way the key counts as handled.
            if (key == ShortcutKeysMappings.Current.SelectAllElementsShortcutKey)
            {
                if (!inPlaceEditingActive)
                {
                    this.Selection = NodesAndLinks.Values
                        .Where(x => x is AbstractNode || x is AbstractLink).Cast<ICommandTarget>();
                    this.OnSelectionChangedByUser(null);

                    flowView.RefreshFlow();
                }

                return true;
            }

            // These navigation keys are always consumed without any action.
            if (key == ShortcutKey.Tab || key == ShortcutKey.ShiftTab || key == ShortcutKey.CtrlLeftArrow ||
                key == ShortcutKey.CtrlRightArrow)
            {
                return true;
            }

            // Outside in-place editing, paste first clears the selection and then falls through to
            // the base handling.
            if (isPasteKey) this.Selection = Enumerable.Empty<ICommandTarget>();

            // Returning false leaves text-editing keys unhandled for the in-place editor; other
            // keys fall through to the canvas commands.
            if (inPlaceEditingActive && !IsKeyAllowedDuringInPlaceEditing(key))
                return false;

            return base.InnerOnKeyPressed(key, checkParent);
        }

        /// <summary>
        /// While a node's text is edited in place, the text-editing keys (copy, cut, undo, redo,
        /// delete, backspace, caret movement, enter and escape) belong to the text editor and are
        /// left unhandled here; any other key still reaches the canvas commands.
        /// </summary>
        private static bool IsKeyAllowedDuringInPlaceEditing(ShortcutKey key)
        {
            var mappings = ShortcutKeysMappings.Current;
            return key != mappings.CopyShortcutKey && key != mappings.CutShortcutKey &&
                   key != mappings.UndoShortcutKey && key != mappings.RedoShortcutKey &&
                   key != mappings.DeleteShortcutKey && key != ShortcutKey.Delete &&
                   key != ShortcutKey.Backspace && key != ShortcutKey.Enter && key != ShortcutKey.Escape &&
                   key != ShortcutKey.Home && key != ShortcutKey.End &&
                   key != ShortcutKey.LeftArrow && key != ShortcutKey.RightArrow &&
                   key != ShortcutKey.UpArrow && key != ShortcutKey.DownArrow;
        }

        protected override void InnerRefreshView()
        {
            base.InnerRefreshView();

            // Both change checks run on every refresh, before the early return, so
            // SuggestionsEnabled and the stored environment name are updated even when nothing is
            // redrawn.
            var suggestionsStateChanged = suggestionMenuCoordinator.RefreshSuggestionsState();
            var enviromentNameHaschanged = IsEnvironmentNameChanged();
            var grid = IsShowingGrid != Settings.Instance.ShowGrid;
            // A new view generation alone redraws without invalidating the cache; only the
            // suggestions state, environment, grid or an entity-diagram request force the builder
            // cache to be rebuilt.
            if (ViewGenerationsInForce == abstractFlow.ViewGeneration && !enviromentNameHaschanged && !suggestionsStateChanged && !grid && !EntityDiagramRefreshRequested)
                return;

            if (suggestionsStateChanged || enviromentNameHaschanged || grid || EntityDiagramRefreshRequested)
            {
                EntityDiagramRefreshRequested = false;
                // Invalidation is needed because these inputs are not reflected in the flow's view
                // generation.
                flowViewModel.InvalidateCache();
            }
            IsShowingGrid = Settings.Instance.ShowGrid;
            ViewGenerationsInForce = abstractFlow.ViewGeneration;

            UseRichTextEditor = FeaturesProvider.Values.RichTextEditorComments;
            // Node icons are saved to the view's binary store again before the view redraws.
            AddCommentNodesToDataStore();
            flowView.RefreshFlow();
        }

        private void UpdateObjectLabelAndName()
        {
            // Applies an in-place edit still pending in the view; nothing happens unless both key
            // and value are present.
            var objectEditionPendingChanges = flowView.GetFlowObjectInEditionPendingChanges();
            if (objectEditionPendingChanges.objectInEditionKey == null ||
                objectEditionPendingChanges.value == null)
                return;
            OnObjectLabelNameChanged(objectEditionPendingChanges.objectInEditionKey,
                objectEditionPendingChanges.value);
        }

        /// <summary>
        /// Updates the label or name of an object.
        /// </summary>
        /// <param name="key">The object's key.</param>
        /// <param name="value">The new label or name value.</param>
        private void OnObjectLabelNameChanged(string key, string value)
        {
            // A key missing from the cache is ignored.
            if (!NodesAndLinks.TryGetValue(key, out var obj)) return;
            
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(obj.IsReadOnly);
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(SupportsInPlaceTextEditing);
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(ReadOnlyMode);
            
            // Order matters: an object with a writable label is relabelled even if it also has a
            // writable name; a comment gets its text changed; any other object throws
            // InvalidOperationException.
            switch (obj)
            {
                case IObjectWithWritableLabel objWithWritableLabel:
                    LabelCommands.ChangeObjectLabel(this, objWithWritableLabel, value);
                    break;
                case IObjectWithWritableName objWithWritableName:
                    RenameCommands.RenameObject(this, objWithWritableName, value);
                    break;
                case Comment comment:
                    CommentCommands.ChangeCommentText(this, comment, value);
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        private bool IsEnvironmentNameChanged()
        {
            // The host name is read on each call and the new one stored, so one change is reported
            // once: the first call after a switch returns true and the next returns false.
            string currentEnvironmentName = ((ITopLevelPresenter)Aggregator).ServerCommunicationsProvider.LoginInfo.HostInfo.GetCompleteHostName();
            var enviromentNameHasChange = EnviromentName != currentEnvironmentName;
            if(enviromentNameHasChange)
                EnviromentName = currentEnvironmentName;

            return enviromentNameHasChange;
        }

        private void OnSettingsChanged(object sender, PropertyChangedEventArgs args)
        {
            // Displaying-attributes changes refresh directly; hiding-attributes and diagram zoom
            // changes reload the zoom from settings when no merge is in progress.
            switch (args.PropertyName)
            {
                case nameof(Settings.EntityDiagramsDisplayingAttributesPerApp):
                    InnerRefreshView();
                    return;
                    
                case nameof(Settings.EntityDiagramsHidingAttributesPerApp):
                case nameof(Settings.LastDiagramEntityFlowEditorZoomValue):
                    if (MergeContext.IsNone())
                        SetZoomValueFromSettings();
                    return;
            }
        }
        
        private void RefreshEntityDiagramAttributesVisibility()
        {
            // Ignored for other flow kinds; the flag makes the refresh below pass the early return
            // and rebuild the cache.
            if (abstractFlow is not EntityDiagram) return;
            EntityDiagramRefreshRequested = true;
            InnerRefreshView();
        }

        private void AddCommentNodesToDataStore()
        {
            // Nodes with an icon binary have it saved in the view's binary store; nodes without
            // one are skipped.
            abstractFlow.Nodes.Where(x => x.Icon.Binary != null).Apply(x => this.flowView.SaveInBinaryStore(x, x.Icon));
        }

        private void AddFlowEventHandlers()
        {
            this.flowView.CommentHyperlinkClicked += this.OnCommentHyperlinkClicked;
            this.flowView.EmptyFlowDocLinkClicked += this.OnEmptyFlowDocLinkClicked;
            this.flowView.GetFlow += this.GetFlow;
            this.flowView.SelectionChanged += this.OnSelectionChanged;
            this.flowView.NodesMoved += this.OnNodesMoved;
            this.flowView.SelectForwardNodes += this.OnSelectForwardNodes;
            this.flowView.FlowObjectDoubleClicked += OnFlowObjectDoubleClicked;
            this.flowView.FlowObjectLabelChanged += OnFlowObjectLabelChanged;

            //drag & drop
            this.flowView.CanDropLinkOverNode += this.OnCanDropLinkOverNode;
            this.flowView.CanCreateLink += this.OnCanCreateLink;
            this.flowView.CreateLink += this.OnCreateLink;
            this.flowView.DropLinkOverNode += this.OnDropLinkOverNode;
            this.flowView.CanDropNodeOverLink += this.OnCanDropNodeOverLink;
            this.flowView.DropNodeOverLink += this.OnDropNodeOverLink;

            // drop target: only a flow view that is also a drop target subject raises these
            if (this.flowView is IDropTargetSubject dropTargetSubject)
            {
                dropTargetSubject.PresenterDropTargetRequested += this.OnPresenterDropTargetRequested;
                dropTargetSubject.ViewDropTargetRequested += this.OnViewDropTargetRequested;
            }

            // stars animation
            this.flowView.GetNodeKeyForStarsAnimation += this.GetNodeKeyForStarsAnimation;

            // tooltip request
            this.flowView.TooltipRequested += this.OnTooltipRequested;
            
            // zoom in and out
            this.flowView.ZoomInRequested += OnZoomInRequested;
            this.flowView.ZoomOutRequested += OnZoomOutRequested;
            
            //text selection
            this.flowView.CommentTextSelectionStarted += OnCommentTextSelectionStarted;

            this.flowView.CommentTextSelectionEnded += OnCommentTextSelectionEnded;
        }

        private bool CanCreateComment()
        {
            // True when the flow has a writable name that is still its default one;
            // FilterLinksForSuggestions leaves links undecorated in that case.
            return this.abstractFlow is IObjectWithWritableName && this.abstractFlow.HasDefaultName();
        }

        private bool CanStartFlow(FlowLink flowLink)
        {
            // A missing source gives false; a missing target leaves null, which is not an
            // IEndNode, so it also gives false.
            if (NodesAndLinks.TryGetValue(flowLink.sourceKey, out var sourceAbstractNode))
            {
                NodesAndLinks.TryGetValue(flowLink.targetKey, out var targetAbstractNode);

                return sourceAbstractNode is IStartNode && targetAbstractNode is IEndNode;
            }

            return false;
        }

        private void OnEmptyFlowDocLinkClicked()
        {
            HelpCommands.ShowHelpTopic((ITopLevelPresenter)Aggregator, 30170, StringResources.LookupString(63632));
        }

        private void OnCommentHyperlinkClicked(string link)
        {
            // An integer link is taken as a help topic id and opened in help; no URL handling
            // follows.
            if (int.TryParse(link, out var helpTopicId))
            {
                SSTelemetry.SystemEvent.Open(StringResources.LookupString(63676), StringResources.LookupString(63687), new[] { helpTopicId.ToString() });
                Runtime.Instance.ShowHelpTopic((IBaseTopLevelPresenter)Aggregator, helpTopicId, StringResources.LookupString(63708));
                return;
            }

            // A link that is not a well-formed absolute URI is normalised: a known malformed
            // separator after http or https is replaced by the proper one with leading backslashes
            // trimmed, and a link with neither scheme prefix gets http prepended.
            if (!Uri.IsWellFormedUriString(link, UriKind.Absolute))
            {
                var malformedSeparator = StringResources.LookupString(63700);
                var separator = StringResources.LookupString(63721);
                if (link.StartsWith(Uri.UriSchemeHttp + malformedSeparator, StringComparison.OrdinalIgnoreCase))
                {
                    link = Uri.UriSchemeHttp + separator + link.Substring((Uri.UriSchemeHttp + malformedSeparator).Length).TrimStart('\\');
                }
                else if (link.StartsWith(Uri.UriSchemeHttps + malformedSeparator, StringComparison.OrdinalIgnoreCase))
                {
                    link = Uri.UriSchemeHttps + separator + link.Substring((Uri.UriSchemeHttps + malformedSeparator).Length).TrimStart('\\');
                }
                else if (!link.StartsWith(Uri.UriSchemeHttp + separator, StringComparison.OrdinalIgnoreCase) &&
                         !link.StartsWith(Uri.UriSchemeHttps + separator, StringComparison.OrdinalIgnoreCase))
                {
                    link = Uri.UriSchemeHttp + separator + link;
                }
            }

            // Only absolute http or https URIs are opened; anything else is ignored without
            // feedback.
            if (Uri.TryCreate(link, UriKind.Absolute, out var uri) &&
                uri.Scheme.IsOneOf(new[] { Uri.UriSchemeHttp, Uri.UriSchemeHttps }))
            {
                SSTelemetry.SystemEvent.Open(StringResources.LookupString(63725), StringResources.LookupString(63687), new[] { link });
                Runtime.Instance.Open((IBaseTopLevelPresenter)Aggregator, uri);
            }
        }

        private bool OnCanDropLinkOverNode(string linkKey, string nodeKey, FlowLinkSelectionMark selectionMark)
        {
            if (!NodesAndLinks.TryGetValue(nodeKey, out var nodeObject) ||
                !NodesAndLinks.TryGetValue(linkKey, out var linkObject))
                return false;

            var node = (AbstractNode)nodeObject;
            var link = (AbstractLink)linkObject;
            // The selection mark tells which end of the link was dragged: the source mark changes
            // the link's source, any other mark its target.
            return selectionMark == FlowLinkSelectionMark.Source
                ? CanChangeLinkSource(link, node)
                : CanChangeLinkTarget(link, node);
        }

        private void OnDropLinkOverNode(string linkKey, string nodeKey, FlowLinkSelectionMark selectionMark)
        {
            if (!NodesAndLinks.TryGetValue(nodeKey, out var nodeObject) ||
                !NodesAndLinks.TryGetValue(linkKey, out var linkObject))
                return;

            var node = (AbstractNode)nodeObject;
            var link = (AbstractLink)linkObject;
            if (selectionMark == FlowLinkSelectionMark.Source)
                ChangeLinkSource(link, node);
            else
                ChangeLinkTarget(link, node);
        }

        private bool OnCanDropNodeOverLink(string nodeKey, string linkKey, double x, double y)
        {
            if (!NodesAndLinks.TryGetValue(nodeKey, out var nodeObject) ||
                !NodesAndLinks.TryGetValue(linkKey, out var linkObject))
                return false;

            var node = (AbstractNode)nodeObject;
            var link = (AbstractLink)linkObject;
            // Dropping is possible when drag-drop feedback exists for the node over the link at
            // that point.
            return GetDragDropFeedback(new DragInfo(this, node, null), link,
                new InSpecificPointDropTargetRelativeLocation((int)x, (int)y), AllowedDropTypes.All, true, null) != null;
        }

        private void OnDropNodeOverLink(string nodeKey, string linkKey, double x, double y)
        {
            if (!NodesAndLinks.TryGetValue(nodeKey, out var nodeObject) ||
                !NodesAndLinks.TryGetValue(linkKey, out var linkObject))
                return;

            var node = (AbstractNode)nodeObject;
            var link = (AbstractLink)linkObject;
            // The same query is made with the flag set to false; when it yields null, the node is
            // only moved to the drop point.
            if (GetDragDropFeedback(new DragInfo(this, node, null), link,
                    new InSpecificPointDropTargetRelativeLocation((int)x, (int)y), AllowedDropTypes.All, false, null) == null)
            {
                FlowEditorCommands.ChangeNodesPositions(Aggregator, Triplet.Create(node, (int)x, (int)y).ToEnumerable());
            }
        }

        private bool OnCanCreateLink(string sourceKey, string targetKey)
        {
            if (!NodesAndLinks.TryGetValue(sourceKey, out var sourceObject) ||
                !NodesAndLinks.TryGetValue(targetKey, out var targetObject))
                return false;

            var sourceNode = (AbstractNode)sourceObject;
            var targetNode = (AbstractNode)targetObject;
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(ReadOnlyMode);
            return sourceNode.CanBeLinkedTo(targetNode);
        }

        private void OnCreateLink(string sourceKey, string targetKey)
        {
            if (!NodesAndLinks.TryGetValue(sourceKey, out var sourceObject) ||
                !NodesAndLinks.TryGetValue(targetKey, out var targetObject))
                return;

            var sourceNode = (AbstractNode)sourceObject;
            var targetNode = (AbstractNode)targetObject;
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(ReadOnlyMode);
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(CanEditObject(sourceNode));
            // A link from a node to itself is ignored.
            if (sourceNode == targetNode)
                return;

            // Two diagram entities are linked by dropping one entity onto the other with the
            // selection cleared first; the method returns for entity pairs even when they cannot
            // be linked.
            if (sourceNode is DiagramEntity sourceEntity && targetNode is DiagramEntity targetEntity)
            {
                if (sourceEntity.CanBeLinkedTo(targetEntity))
                {
                    Selection = Enumerable.Empty<ICommandTarget>();
                    DragDropCommands.Drop(GetPresenterContext(), sourceEntity.Entity, targetEntity.Entity, this,
                        OverDropTargetRelativeLocation.Instance, AllowedDropTypes.All, null, StringResources.LookupString(63728), false);
                }
                return;
            }

            // Other nodes are linked only when CanBeLinkedTo allows it.
            if (sourceNode.CanBeLinkedTo(targetNode))
                FlowEditorCommands.LinkNodes(Aggregator, sourceNode, targetNode);
        }

        private void OnSelectForwardNodes(string nodeKey)
        {
            // SingleOrDefault gives null for an unknown key, which ends the handler.
            var node = GetObjectsByKeys(new[] { nodeKey }).OfType<AbstractNode>().SingleOrDefault();
            if (node == null)
                return;

            // Selects the node together with the nodes returned by GetSelfAndPreviousOrNextNodes,
            // then reports the selection as user-driven.
            Selection = node.GetSelfAndPreviousOrNextNodes(null, true).Cast<ICommandTarget>();
            OnSelectionChangedByUser(null);
        }

        private void OnNodesMoved(FlowNodePosition[] positions)
        {
            if (positions == null)
                return;

            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(ReadOnlyMode);
            // Each position is matched to a flow node by key; unmatched keys drop out, and
            // coordinates are truncated to int.
            FlowEditorCommands.ChangeNodesPositions(Aggregator,
                positions.Select(position => Triplet.Create(
                        abstractFlow.Nodes.FirstOrDefault(n => n.Key.ToString() == position.nodeKey),
                        (int)position.newCoordinates.x,
                        (int)position.newCoordinates.y))
                    .Where(triplet => triplet.First != null));
        }

        private void OnSelectionChanged(string[] selectedKeys)
        {
            OnSelectionChangedByUser(null);
        }

        private void OnFlowObjectLabelChanged(string key, string value)
        {
            OnObjectLabelNameChanged(key, value);
        }

        private View.Flow GetFlow()
        {
            return flowViewModel.CachedFlowView;
        }

        private bool CanChangeLinkTarget(AbstractLink link, AbstractNode node)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(ReadOnlyMode);
            if (link.IsReadOnly)
                return false;
            return AbstractNode.CanChangeLinkTarget(link, node);
        }

        /// <summary>
        /// Unlike a target change, moving the source also needs the new source node to be editable.
        /// </summary>
        private bool CanChangeLinkSource(AbstractLink link, AbstractNode node)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(ReadOnlyMode);
            if (link.IsReadOnly || !CanEditObject(node))
                return false;
            return AbstractNode.CanChangeLinkSource(link, node);
        }

        private bool CanEditObject(AbstractObject obj)
        {
            return !obj.IsReadOnly;
        }

        private void ChangeLinkTarget(AbstractLink link, AbstractNode node)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(ReadOnlyMode);
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(link.IsReadOnly);
            // Checked again at drop time; an invalid target leaves the link unchanged.
            if (AbstractNode.CanChangeLinkTarget(link, node))
                FlowEditorCommands.ChangeLinkTarget(Aggregator, link, node);
        }

        private void ChangeLinkSource(AbstractLink link, AbstractNode node)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(ReadOnlyMode);
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(link.IsReadOnly);
            if (CanEditObject(node) && AbstractNode.CanChangeLinkSource(link, node))
                FlowEditorCommands.ChangeLinkSource(Aggregator, link, node);
        }

        private IEnumerable<ICommandTarget> GetObjectsByKeys(string[] keys)
        {
            var result = new List<ICommandTarget>();
            if (keys != null)
            {
                foreach (string key in keys)
                {
                    if (NodesAndLinks.TryGetValue(key, out var abstractObject))
                        result.Add(abstractObject);
                }
            }
            return result;
        }

        private void OnFlowObjectDoubleClicked(string key)
        {
            // The key is ignored; the double click is handled as a DoubleClick shortcut key.
            OnKeyPressed(ShortcutKey.DoubleClick);
        }

        private object OnViewDropTargetRequested(DragInfo dragInfo, AllowedDropTypes allowedDropTypes, IDragDropEventArgs eventArgs)
        {
            // Captures the element id and position in the view phase;
            // OnPresenterDropTargetRequested later receives this object back and reads them.
            return new DropEventArgs
            {
                DragInfo = dragInfo,
                ElementId = eventArgs.ElementId,
                AbsolutePosition = eventArgs.AbsolutePosition
            };
        }

        private Pair<IDropTarget, DropTargetRelativeLocation> OnPresenterDropTargetRequested(IDraggableObject draggedObject, object viewDropTarget)
        {
            DropTargetRelativeLocation location = null;
            var dropEventArgs = (DropEventArgs)viewDropTarget;

            // Dropping on a node targets the node itself; otherwise the drop is placed at a point.
            if (NodesAndLinks.TryGetValue(dropEventArgs.ElementId, out var target) && target is AbstractNode)
                location = OverDropTargetRelativeLocation.Instance;

            if (location == null)
            {
                double x = dropEventArgs.AbsolutePosition.X;
                double y = dropEventArgs.AbsolutePosition.Y;
                // A dragged comment is shifted so it sits where a node would: x by 20 - 67.5 =
                // -47.5 and y by 20 - 17.5 = 2.5. Example: a drop at (100, 100) becomes (52.5,
                // 102.5); negative results are clamped to 0 before conversion.
                if (draggedObject is Comment.Kind)
                {
                    x += NodeHalfWidth - CommentHalfWidth;
                    y += NodeHalfHeight - CommentHalfHeight;
                }
                location = new InSpecificPointDropTargetRelativeLocation(Math.Max(0d, x).ViewToModelUnits(), Math.Max(0d, y).ViewToModelUnits());
            }

            // target is whatever the element id resolved to, null when unknown.
            return new Pair<IDropTarget, DropTargetRelativeLocation>((IDropTarget)target, location);
        }

        private string GetNodeKeyForStarsAnimation()
        {
            // Keys come out in the order queued; an empty string means none is waiting.
            if (NodeKeysQueueForStarsAnimation.Any())
                return NodeKeysQueueForStarsAnimation.Dequeue();
            return string.Empty;
        }

        private void OnZoomInRequested()
        {
            // Routed as the zoom-in shortcut so the same key handling runs as for the keyboard.
            InnerOnKeyPressed(ShortcutKeysMappings.Current.ZoomInShortcutKey, true);
        }

        private void OnZoomOutRequested()
        {
            InnerOnKeyPressed(ShortcutKeysMappings.Current.ZoomOutShortcutKey, true);
        }

        private void OnCommentTextSelectionStarted()
        {
            // While set, InnerOnKeyPressed hands every key to the base handling.
            IsInTextSelectionMode = true;
        }

        private void OnCommentTextSelectionEnded()
        {
            IsInTextSelectionMode = false;
        }

        /// <summary>
        /// Resolves a tooltip displayed on the front-end based from the requested key.
        /// If the tooltip is simple, the SyntaxBlocks will be empty and the tooltip will contain text based on the TooltipBuilder.
        /// If there are SyntaxBlocks it means the tooltip contains code snippets and should be parsed
        /// on the front-end based on the different SyntaxBlocks and on the SyntaxBlocksText
        /// </summary>
        /// <param name="obKeyString"></param>
        /// <returns>
        /// A <see cref="ViewTooltipData"/> that stores a tooltip's <see cref="ViewTooltipBlock"/> array with the tooltip text and syntax blocks
        /// </returns>
        private ViewTooltipData? OnTooltipRequested(string obKeyString)
        {
            if (NodesAndLinks.TryGetValue(obKeyString, out var elSS))
            {
                return GetViewTooltipDataFromObject(elSS);
            }

            return null;
        }
        
        /// <summary>
        /// Returns both the tooltip text and the syntax blocks of the tooltip.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>A <see cref="ViewTooltipData"/></returns>
        private ViewTooltipData? GetViewTooltipDataFromObject(AbstractObject obj)
        {
            var tooltip = obj.GetToolTipForEditor(this, this.MergeContext.IsNone(), false);
            
            // A null or empty tooltip yields null, so no tooltip data is returned.
            if (!string.IsNullOrEmpty(tooltip))
            {
                // Case where the tooltip has code highlight
                if (tooltip.Contains("<span"))
                {
                    // Tooltip text holding a span element is split into syntax blocks; otherwise
                    // the whole text goes out as one inline markdown block.
                    ViewTooltipBlock[] viewTooltipBlocks = TooltipBuilder.ExtractSyntaxBlocksFromTooltip(tooltip);
                    return new ViewTooltipData()
                    {
                        blocks = viewTooltipBlocks
                    };
                }
                return new ViewTooltipData()
                {
                    blocks = new[] { new ViewTooltipBlock() { type = ViewTooltipBlockType.MarkdownInline, value = tooltip } }
                };
            }
            
            return null;
        }

        public byte[] GetImage(ImageFileType imageFileType)
        {
            var screenshotService = ServicesFactory.Instance.CreateScreenshotService();

            // The token is cancelled after 20 seconds; Result blocks this thread until the
            // screenshot task completes.
            CancellationTokenSource disposeLimit = new CancellationTokenSource();
            disposeLimit.CancelAfter(ScreenshotTimeoutMilliseconds);
            return screenshotService.GetScreenShot(flowView as IExportableToImageView, disposeLimit.Token, imageFileType).Result;
        }

        private static string? GetCommentWithHeaders(string? commentText)
        {
            // Null in, null out.
            if (commentText == null)
                return null;

            string commentWithLineBreaks = commentText;
            // A trailing break is doubled before breaks become newlines. Example: a<br> becomes
            // a<br><br> and then a followed by two newlines.
            if (commentWithLineBreaks.EndsWith("<br>"))
            {
                commentWithLineBreaks += "<br>";
            }
            string commentWithHeaders = commentWithLineBreaks.Replace("<br>", "\n");
            // Each regex match is replaced by the resource string repeated as many times as the
            // match has characters.
            return WhitespaceRunRegex.Replace(commentWithHeaders, ReplaceWithNonBreakingSpaces);
        }

        private static string ReplaceWithNonBreakingSpaces(Match match)
        {
            return string.Join("", Enumerable.Repeat(StringResources.LookupString(64449), match.Length));
        }
        
        #region Zoom
        /// <summary>
        /// Zoom value of current flow.
        /// </summary>
        public double ZoomValue
        {
            get => flowView.ZoomValue;
            set {
                // The view is updated and redrawn first; the value is saved to settings only when
                // no merge is in progress.
                this.flowView.ZoomValue = value;
                flowView.RefreshZoom();
                
                if (!MergeContext.IsNone())
                    return;
                
                this.SetSettingsZoomValue(value);
            }
        }

        /// <summary>
        /// Enables zoom support.
        /// Zoom is always supported in Flow Editor.
        /// </summary>
        public bool IsZoomEnabled { get; } = true;
        /// <summary>
        /// Determines if zoom in can be applied.
        /// </summary>
        public bool CanZoomIn => ZoomValue < ZoomMaximumValue;
        /// <summary>
        /// Determines if zoom out can be applied.
        /// </summary>
        public bool CanZoomOut => ZoomValue > ZoomMinimumValue;

        /// <summary>
        /// Increases the zoom magnitude.
        /// </summary>
        public void ZoomIn()
        {
            // Example: 0.3 rises to 0.5, 1.0 to 1.25, and 1.9 is capped at 2.0.
            if (ZoomValue < ZoomMinimumValue)
            {
                //when zooming-in from a value below the minimum, go back to the ZoomMinimumValue
                ZoomValue = ZoomMinimumValue;
            }
            else
            {
                ZoomValue = Math.Min(ZoomValue + ZoomStep, ZoomMaximumValue);
            }
        }

        /// <summary>
        /// Decreases the zoom magnitude.
        /// </summary>
        public void ZoomOut()
        {
            // A zoom already under the minimum is left as is rather than raised. Example: 0.6
            // drops to 0.5 rather than 0.35, and 1.0 drops to 0.75.
            if(ZoomValue < ZoomMinimumValue)
            {
                // editor is already zoomed out as far as possible
                return;
            }
            
            ZoomValue = Math.Max(ZoomValue - ZoomStep, ZoomMinimumValue);
        }

        /// <summary>
        /// Sets the zoom value to 100%.
        /// </summary>
        public void ZoomReset() => ZoomValue = DefaultZoomValue;
        
        private void SetZoomValueFromSettings()
        {
            // Entity diagrams and other flows keep separate stored zoom values.
            if(abstractFlow is EntityDiagram)
                flowView.ZoomValue = Settings.Instance.LastDiagramEntityFlowEditorZoomValue;
            else
                flowView.ZoomValue = Settings.Instance.LastFlowEditorZoomValue;
        }
        
        private void SetSettingsZoomValue(double zoomValue)
        {
            if(abstractFlow is EntityDiagram)
                Settings.Instance.LastDiagramEntityFlowEditorZoomValue = zoomValue;
            else
                Settings.Instance.LastFlowEditorZoomValue = zoomValue;
        }
        #endregion

        /// <summary>
        /// Carries view-side drop data from OnViewDropTargetRequested to
        /// OnPresenterDropTargetRequested.
        /// </summary>
        private class DropEventArgs
        {
            public string ElementId { get; set; }

            public DragInfo DragInfo { get; set; }

            public AbsolutePosition AbsolutePosition { get; set; }
        }
    }
}
