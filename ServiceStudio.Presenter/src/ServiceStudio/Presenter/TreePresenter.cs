using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Presenter.ObjectKeyService;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Presenter used to manage a tree view
    /// </summary>
    /// <typeparam name="ObjectType">Type of the objects which the tree view will adapt</typeparam>
    public partial class TreePresenter<ObjectType> : ITreePresenter<ObjectType>, IBasePresenter, IDisposable where ObjectType : class, ICommandTarget
    {
        #region Fields

        /// <summary>
        /// The view is owned for the presenter's lifetime; its events are subscribed in the
        /// constructor and released in Dispose.
        /// </summary>
        private readonly ITreeView view;
        private readonly ITreePresenterBehaviors<ObjectType> behaviors;
        private string? filterText;
        private TreeViewNode<ObjectType>? lastSelectedNode;
        /// <summary>
        /// Nesting counters for refresh and update scopes; a nonzero value means an outer scope is
        /// still open, so each increment must be paired with a decrement.
        /// </summary>
        private int refreshCount;
        private int updateCount;
        private TreeViewNode<ObjectType>? hoverNode;
        /// <summary>
        /// Created lazily, so it stays null until hovering starts.
        /// </summary>
        private System.Timers.Timer? hoverTimer;
        /// <summary>
        /// A node must stay under the pointer this long before it counts as hovered; 600 ms keeps
        /// quick passes over the tree from raising hover events.
        /// </summary>
        private const int HoverDelayMilliseconds = 600;
        private double lastScrollPosition;
        /// <summary>
        /// Gives each node a key, so node identity can be followed through refreshes.
        /// </summary>
        private readonly IObjectKeyService<TreeViewNode<ObjectType>> objectKeyService;
        private readonly ILogger logger;
        /// <summary>
        /// Multicast delegates that act as private event lists (in order: MouseLeaveNode, NodeTextChanged,
        /// NodeInteractionItemClicked, FilterChanged, ButtonGroupFilterClicked); null means no subscriber.
        /// </summary>
        private Action? expandAllHandlers;
        private Action<TreeViewNode<ObjectType>, string>? renameHandlers;
        private Action<InteractionItem>? interactionItemHandlers;
        private Action? collapseAllHandlers;
        private Action<double>? scrollHandlers;
        private readonly string id;
        private readonly TreePresenterParameters parameters;
        private bool isBusy;
        /// <summary>
        /// Composite format with one placeholder, filled with the kind of item the tree shows; for
        /// example "tests" gives "No tests found.".
        /// </summary>
        private const string NoItemsFoundMessage = "No {0} found.";

        /// <summary>
        /// All tree nodes, indexed by object
        /// </summary>
        private readonly Dictionary<ObjectType, TreeViewNode<ObjectType>> NodesByObject = new Dictionary<ObjectType, TreeViewNode<ObjectType>>();

        /// <summary>
        /// All folder nodes, indexed by folder
        /// </summary>
        private readonly Dictionary<TreeFolder<ObjectType>, TreeViewNode<ObjectType>> NodesByFolder = new Dictionary<TreeFolder<ObjectType>, TreeViewNode<ObjectType>>();

        /// <summary>
        /// Stores the ids of the RequestRefreshId which are queued to be handled.
        /// Currently, we are storing only the latest RequestRefreshId sent
        /// </summary>
        /// ADR: This is to assure we correctly handle the intermediate updates in case these are batched together
        private readonly Queue<string> RefreshIdsQueued = new Queue<string>();

        /// <summary>
        /// Selection and check state are kept here by node reference, so a node replaced during
        /// refresh must be removed and re-added or these sets hold stale entries.
        /// </summary>
        private readonly HashSet<TreeViewNode<ObjectType>> selectedNodes = new HashSet<TreeViewNode<ObjectType>>();
        private readonly HashSet<TreeViewNode<ObjectType>> checkedNodes = new HashSet<TreeViewNode<ObjectType>>();

        /// <summary>
        /// Represents a collection of all the nodes from the tree.
        /// This a direct reference to the collection view, meaning it's changes reflect the UI tree.
        /// However, it's not a TreeNodeViewCollection because directly from there it's not possible
        /// to access the nodes that are not in the same level.
        /// </summary>
        private IEnumerable<TreeViewNode<ObjectType>> treeViewCollection =  Enumerable.Empty<TreeViewNode<ObjectType>>();

        /// <summary>
        /// True until the first load completes, so first-time work can be told apart from later
        /// refreshes.
        /// </summary>
        private bool isFirstLoad = true;

        /// <summary>
        /// Nodes already found to match the filter text.
        /// </summary>
        private readonly HashSet<TreeViewNode<ObjectType>> nodesMatchingFilter = new HashSet<TreeViewNode<ObjectType>>();

        /// <summary>
        /// Backing value of SelectedButtonGroupFilter.
        /// </summary>
        private double selectedButtonGroupFilter;

        /// <summary>
        /// Backing value of IsForcedRefresh: true between ForcedRefreshViewStarting and ForcedRefreshViewEnded.
        /// </summary>
        private bool isForcedRefresh;

        /// <summary>
        /// Set by every change to the node set; the outermost change raises NodesChanged once and
        /// clears it.
        /// </summary>
        private bool NodeSetChanged;

        /// <summary>
        /// Nodes refreshed during the current forced refresh; cleared when it starts and when it ends.
        /// </summary>
        private readonly HashSet<TreeViewNode<ObjectType>> RefreshedNodes = new HashSet<TreeViewNode<ObjectType>>();

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Can be used to build trees with multiple roots
        /// </summary>
        /// <param name="id">Tree Presenter id</param>
        /// <param name="view">Tree view to be used</param>
        /// <param name="parameters">Various tree parameters</param>
        /// <param name="behaviors">Various tree available behaviours</param>
        /// <param name="objectKeyService">Service that assigns a key to each tree node</param>
        /// <param name="logger">The logger, if one should be injected</param>
        public TreePresenter(
            string id,
            ITreeView view,
            TreePresenterParameters parameters,
            ITreePresenterBehaviors<ObjectType> behaviors,
            IObjectKeyService<TreeViewNode<ObjectType>> objectKeyService,
            ILogger? logger = null)
        {
            // Every field is assigned before ApplyTreeParameters and SubscribeViewEvents run,
            // because those steps and any view callback they set off may read the behaviours, key
            // service or logger.
            this.id = id;
            this.view = view;
            this.parameters = parameters;
            this.behaviors = behaviors;
            this.objectKeyService = objectKeyService;
            // Falls back to a logger tagged for the user interface category when none is injected,
            // so logging calls never need a null check.
            this.logger = logger ?? new Logger(LogTag.UseInterfaceCategory, Runtime.Instance);

            // The parameters are applied and the events subscribed before view.Load, so events
            // raised while loading reach an already configured presenter.
            ApplyTreeParameters();
            SubscribeViewEvents();
            this.view.Load();
        }
        #endregion Constructors

        #region Behaviors

        /// <summary>
        /// The wrappers below forward to the pluggable behaviours one to one, so tree logic depends
        /// on one place for each question it asks about an object, folder or node.
        /// </summary>
        private ObjectType? GetParentObject(ObjectType obj) {
            return behaviors.GetParent(obj);
        }

        /// <summary>
        /// includeHidden is passed through unchanged; callers choose whether hidden ancestors
        /// count.
        /// </summary>
        private TreeViewNode<ObjectType>? GetParentNodeOfFolder(TreeFolder<ObjectType> folder, bool includeHidden) {
            return behaviors.GetParentNode(folder, includeHidden);
        }

        private bool IsRootNodeValid(TreeViewNode<ObjectType> node) {
            return behaviors.RootNodeIsValid(node);
        }

        /// <summary>
        /// The result comes from the behaviours, and a call may enumerate it more than once.
        /// </summary>
        private IEnumerable<ObjectType> GetChildObjects(TreeViewNode<ObjectType> node, bool includeHidden) {
            return behaviors.GetChildren(node, includeHidden);
        }

        private IEnumerable<TreeFolder<ObjectType>> GetChildFolders(TreeViewNode<ObjectType> node, bool includeHidden) {
            return behaviors.GetFolderChildren(node, includeHidden);
        }

        /// <summary>
        /// The filter string goes to the behaviour as is; the behaviour decides what an empty
        /// filter matches.
        /// </summary>
        private bool IsShownInTree(ObjectType obj, string filter) {
            return behaviors.IsShownInTree(obj, filter);
        }

        private string GetDisplayName(ObjectType obj) {
            return behaviors.GetDisplayName(obj);
        }

        private TreeFolder<ObjectType>? GetFolderOfObject(ObjectType obj) {
            return behaviors.GetFolder(obj);
        }

        private bool IsIndividuallyCheckable(ObjectType obj) {
            return behaviors.IsIndividuallyCheckable(obj);
        }

        private bool IsReadOnlyObject(ObjectType obj) {
            return behaviors.IsReadOnly(obj);
        }

        private bool IsBoldNode(TreeViewNode<ObjectType> node) {
            return behaviors.IsBold(node);
        }

        private bool ShouldAutoExpandNode(TreeViewNode<ObjectType> node) {
            return behaviors.ShouldAutoExpand(node);
        }

        private bool IsCheckBoxVisibleNode(TreeViewNode<ObjectType> node) {
            return behaviors.IsCheckBoxVisible(node);
        }

        private bool IsCheckBoxEnabledNode(TreeViewNode<ObjectType> node) {
            return behaviors.IsCheckBoxEnabled(node);
        }

        private bool ObjectSupportsInPlaceEditing(ObjectType obj) {
            return behaviors.ObjectSupportsInPlaceTextEditing(obj);
        }

        private bool HasIndeterminateCheckbox(ObjectType obj) {
            return behaviors.HasCheckboxWithIndeterminateState(obj);
        }

        private bool AdhocDataSupportsInPlaceEditing(IAdhocTreeViewNodeData data) {
            return behaviors.AdhocDataSupportsInPlaceTextEditing(data);
        }

        private string GetRootFolderName(ObjectType obj) {
            return behaviors.GetRootFolderName(obj);
        }

        private string? GetToolTip(TreeViewNode<ObjectType> node) {
            return behaviors.GetToolTip(node);
        }

        private bool IsDropBeforeOrAfterPossible(DragInfo dragInfo, AllowedDropTypes allowedDropTypes, TreeViewNode<ObjectType> node) {
            return behaviors.IsDropBeforeOrAfterPossible(dragInfo, allowedDropTypes, node);
        }

        private bool IsDropInsidePossible(DragInfo dragInfo, AllowedDropTypes allowedDropTypes, TreeViewNode<ObjectType> node) {
            return behaviors.IsDropInsidePossible(dragInfo, allowedDropTypes, node);
        }

        /// <summary>
        /// Null stands for the indeterminate state of a three-state checkbox.
        /// </summary>
        private bool? GetCheckedState(TreeViewNode<ObjectType> node) {
            return behaviors.IsObjectNodeChecked(node);
        }

        private ObjectType? GetRootObject(ObjectType obj) {
            return behaviors.GetRoot(obj);
        }

        private bool HasChildNodes(TreeViewNode<ObjectType> node) {
            return behaviors.HasChildren(node);
        }

        private IEnumerable<IAdhocTreeViewNodeData> GetAdhocChildNodes(TreeViewNode<ObjectType> node) {
            return behaviors.GetAdhocChildren(node);
        }

        private InteractionType NodeActionsInteractionType {
            get {
                return behaviors.NodeActionsInteractionType;
            }
        }

        private IEnumerable<InteractionItem> GetInteractionItems(TreeViewNode<ObjectType> node) {
            return behaviors.GetInteractionItems(node);
        }

        private bool ShowIconDecorations {
            get {
                return behaviors.ShowIconDecorations;
            }
        }

        private bool IsFakeFolderNode(TreeViewNode<ObjectType> node) {
            return behaviors.IsFakeFolder(node);
        }

        private bool IsVisibleByAdditionalCondition(TreeViewNode<ObjectType> node) {
            return behaviors.IsVisibleAdditionalCondition(node);
        }

        /// <summary>
        /// Generation numbers from the behaviours can be compared between calls to tell whether an
        /// object, or its child collections, changed.
        /// </summary>
        private long GetGeneration(ObjectType obj) {
            return behaviors.GetGeneration(obj);
        }

        private long GetChildCollectionsGeneration(ObjectType obj) {
            return behaviors.GetChildCollectionsGeneration(obj);
        }

        private bool ShouldShowFoldersLast(TreeViewNode<ObjectType> node) {
            return behaviors.ShowFoldersLast(node);
        }

        /// <summary>
        /// A null from ExtraSort means no extra ordering, so the items come back in their given
        /// order.
        /// </summary>
        private IEnumerable<object> SortExtra(TreeViewNode<ObjectType> node, IEnumerable<object> items) {
            return behaviors.ExtraSort(node, items) ?? items;
        }

        private string GetNodeTypeDescription(TreeViewNode<ObjectType> node) {
            return behaviors.GetNodeTypeDescription(node);
        }

        private Icon GetObjectIcon(ObjectType obj) {
            return behaviors.GetIcon(obj);
        }

        private Icon GetExpandedObjectIcon(ObjectType obj) {
            return behaviors.GetExpandedIcon(obj);
        }

        private Icon GetFolderIcon(TreeFolder<ObjectType> folder) {
            return behaviors.GetIcon(folder);
        }

        private Icon GetExpandedFolderIcon(TreeFolder<ObjectType> folder) {
            return behaviors.GetExpandedIcon(folder);
        }

        private DropFeedback ComputeDragDropFeedback(DragInfo dragInfo, IDropTarget dropTarget, DropTargetRelativeLocation relativeLocation, AllowedDropTypes allowedDropTypes, bool isCopy, IDropLocationExtraInfo extraInfo) {
            return behaviors.GetDragDropFeedback(dragInfo, dropTarget, relativeLocation, allowedDropTypes, isCopy, extraInfo);
        }

        private bool HandleBuiltinShortcut(ShortcutKey shortcutKey) {
            return behaviors.HandleBuiltinTextEditionShortcut(shortcutKey);
        }

        private IDraggableObject GetDraggableObject(IEnumerable<IDraggableObject> draggableObjects) {
            return behaviors.GetDraggableObject(draggableObjects);
        }

        private bool PassesVisibilityFilter(TreeViewNode<ObjectType> node) {
            return behaviors.VisibilityFilterAdditionalCondition(node);
        }

        /// <summary>
        /// The behaviour may move the drop to another node and change the decoration, so callers
        /// use the returned node and not the one they passed in.
        /// </summary>
        private (TreeViewNode<ObjectType>, DragDropDecoration) GetNewDropTargetAndDecoration(DragDropDecoration decoration, TreeViewNode<ObjectType> node) {
            return behaviors.GetNewDropTargetNodeAndDecoration(decoration, node);
        }

        /// <summary>
        /// Null is passed through as the indeterminate state.
        /// </summary>
        private void SetObjectChecked(ObjectType obj, bool? isChecked) {
            behaviors.SetIsChecked(obj, isChecked);
        }

        /// <summary>
        /// Sets one check state on every object under a folder in a single behaviour call.
        /// </summary>
        private void SetFolderChecked(IEnumerable<ObjectType> objects, bool? isChecked) {
            behaviors.SetFolderIsChecked(objects, isChecked);
        }

        private void CreateCustomFolderNodes(TreeViewNode<ObjectType> node, object data) {
            behaviors.CreateCustomFolders(node, data);
        }

        private void DecorateNode(TreeViewNode<ObjectType> node) {
            behaviors.Decorate(node);
        }

        #endregion Behaviors

        #region Interface Implementation

        #region ITreePresenter<ObjectType>

        /// <summary>
        /// Method called when a node is being refreshed
        /// </summary>
        public event Action<TreeViewNode<ObjectType>>? RefreshingNode;

        /// <summary>
        /// Event triggered each time a node is clicked
        /// (after multiple and single clicks)
        /// </summary>
        public event Action<string[]>? SelectionChanged;

        /// <summary>
        /// Event represents a selection that has ocurred due to a programmatic setting of the selection
        /// or due to a spontaneous change of a selection state.
        /// </summary>
        /// <remarks>
        /// This event is meant to be used exclusively in pipelines bound to the selecting of nodes in the tree.
        /// It is discouraged to use this when developing features, as you will have to consider any case where
        /// the selection can be programmatically changed.
        /// 
        /// If there may be a situation where some action will be performed on the user's clicks over a node, a suffix "with Escalation"
        /// should be added to such pipeline. Otherwise, we can assume this is meant to be for the pipelines concerned with the selection
        /// of the tree, i.e. which node is currently selected.
        /// </remarks>
        public event Action? SelectionChangedProgramatically;

        /// <summary>
        /// Method called when a node is expanded
        /// </summary>
        public event Action<TreeViewNode<ObjectType>>? NodeExpanded;

        /// <summary>
        /// Method called when a node is collapsed
        /// </summary>
        public event Action<TreeViewNode<ObjectType>>? NodeCollapsed;

        /// <summary>
        /// Method called when a node is double clicked
        /// </summary>
        public event EventHandler<ObjectHandledEventArgs<TreeViewNode<ObjectType>>>? NodeDoubleClicked;

        /// <summary>
        /// Method called when a node is checked
        /// </summary>
        public event Action<TreeViewNode<ObjectType>>? NodeChecked;

        /// <summary>
        /// Method called when the mouse enters a node
        /// </summary>
        public event Action<TreeViewNode<ObjectType>>? MouseEnterNode;

        #endregion ITreePresenter<ObjectType>

        #region IDisposable

        /// <summary>
        /// Disposes this component
        /// </summary>
        public void Dispose()
        {
            // Unsubscribing here is the counterpart of SubscribeViewEvents in the constructor;
            // without it the view keeps this presenter reachable and keeps calling into it after
            // disposal.
            UnsubscribeViewEvents();
        }

        #endregion
        #endregion Interface Implementation
    }
}
