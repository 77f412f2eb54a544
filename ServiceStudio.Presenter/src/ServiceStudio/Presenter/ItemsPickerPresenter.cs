/*
 * Presents a read-only tree of IPickerElement items so the user can pick one or, optionally,
 * several of them. The constructor builds a tree presenter through PresenterFactory and passes
 * itself as the behaviors object. The tree then calls back into the explicit interface members for
 * parents, children, names, icons and tooltips, and each member forwards to a private method
 * below. Selection changes in the tree are raised again as SelectionChanged, and double-clicking a
 * non-folder node raises SelectionConfirmed. Roots are added before the initial selection is
 * applied. Drag and drop, checkboxes, in-place editing and custom folders are all switched off by
 * constant returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using static ServiceStudio.UserSettings.Settings;
using ServiceStudio.Model;
using ServiceStudio.View;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// The class serves as both the presenter that callers use and the behaviors callback for its
    /// own tree, so the tree and this object refer to each other.
    /// </summary>
    public class ItemsPickerPresenter : IItemsPickerPresenter, IBasePresenter, IDisposable, ITreePresenterBehaviors<IPickerElement>
    {

        /// <summary>
        /// Created once in the constructor and disposed in Dispose; every node lookup, selection
        /// and root check goes through it.
        /// </summary>
        private readonly ITreePresenter<IPickerElement> Tree;

        /// <summary>
        /// Backing delegate for SelectionChanged, raised from OnSelectionChanged; it carries no
        /// arguments, so handlers must read SelectedItems.
        /// </summary>
        private Action selectionChanged;
        public event Action SelectionChanged
        {
            add { selectionChanged += value; }
            remove { selectionChanged -= value; }
        }

        /// <summary>
        /// Backing delegate for SelectionConfirmed, raised only when a non-folder node is
        /// double-clicked.
        /// </summary>
        private Action selectionConfirmed;
        public event Action SelectionConfirmed
        {
            add { selectionConfirmed += value; }
            remove { selectionConfirmed -= value; }
        }

        /// <summary>
        /// Builds and fills the tree in a fixed order: parameters, tree creation, event wiring,
        /// roots, then initial selection. A null rootElements throws at the Where call, while a
        /// null or empty initialSelection is skipped.
        /// </summary>
        public ItemsPickerPresenter(
            string id, 
            ITreeView view,
            IEnumerable<IPickerElement> rootElements,
            IEnumerable<IPickerElement> initialSelection,
            string filterPlaceholder, 
            TreeType treeType = TreeType.Legacy,
            bool allowMultipleSelection = false,
            bool rootsAlwaysVisible = false, 
            bool canRootsCollapse = false,
            string telemetryArea = null,
            string telemetryLabel = null,
            string? elementsName = null)
        {

            // Id is set before the tree is created; the same id value is also handed to the
            // factory.
            Id = id;

            // All drag options are off and ReadOnlyMode is on, which matches the behaviors below
            // that refuse drops and in-place editing. ElementsName falls back to the resource
            // string when the caller passes null.
            var treeParams = new TreePresenterParameters
            {
                AllowDrag = false,
                AllowDrop = false,
                AllowMultipleDrag = false,
                AllowMultipleSelection = allowMultipleSelection,
                CanRootsCollapse = canRootsCollapse,
                RootsAlwaysVisible = rootsAlwaysVisible,
                FilterPlaceholder = filterPlaceholder,
                MergeContext = MergeContext.UseTool, // doesn't matter since users can't edit items
                ReadOnlyMode = true,
                TreeType = treeType,
                TelemetryArea = telemetryArea,
                TelemetryLabel = telemetryLabel,
                ElementsName = elementsName ?? Resources.Strings.ItemsPickerPresenter_Items
            };

            // Passing this as the behaviors argument is what routes the tree's callbacks into the
            // explicit interface members of this class.
            Tree = PresenterFactory.Current.CreateTreePresenter<IPickerElement>(
                id,
                view,
                treeParams,
                this,
                ServicesFactory.Instance.CreateObjectKeyService<TreeViewNode<IPickerElement>>(),
                null);

            // The tree's selection argument is discarded; subscribers get a bare notification and
            // must query SelectedItems for the current items.
            Tree.SelectionChanged += _ => OnSelectionChanged();
            Tree.NodeDoubleClicked += OnNodeDoubleClicked;

            // Null entries are removed before the roots are added; the bool result of
            // AddRootElements is ignored here.
            AddRootElements(rootElements.Where(e => e != null));
            // The ?. together with == true treats both a null and an empty initial selection as
            // nothing to select, so SetSelection is never called with an empty set.
            if (initialSelection?.Any() == true)
            {
                // Each initial element is turned into its node with expandParents false, so
                // applying the selection does not itself ask for ancestors to be expanded.
                Tree.SetSelection(initialSelection.Select(e => Tree.GetNode(e, false)));
            }
        }

        /// <summary>
        /// Releases only the tree; the event delegates held by this object are left as they are.
        /// </summary>
        public void Dispose()
        {
            Tree.Dispose();
        }

        #region IBasePresenter implementation

        /// <summary>
        /// Backing field for Id, assigned once by the constructor.
        /// </summary>
        private string id;
        public string Id
        {
            set { this.id = value; }
            get { return this.id; }
        }

        #endregion

        #region Tree Behaviors

        /// <summary>
        /// Every interface member here is an explicit implementation that forwards to a private
        /// method, so the tree can reach these behaviors but callers of the class cannot.
        /// </summary>
        IPickerElement ITreePresenterBehaviors<IPickerElement>.GetRoot(IPickerElement element) => GetRoot(element);
        IPickerElement ITreePresenterBehaviors<IPickerElement>.GetParent(IPickerElement element) => GetParent(element);
        IEnumerable<IPickerElement> ITreePresenterBehaviors<IPickerElement>.GetChildren(TreeViewNode<IPickerElement> parentNode, bool sort) => GetChildren(parentNode, sort);
        string ITreePresenterBehaviors<IPickerElement>.GetDisplayName(IPickerElement element) => GetDisplayName(element);
        bool ITreePresenterBehaviors<IPickerElement>.IsReadOnly(IPickerElement obj) => IsReadOnly(obj);
        string ITreePresenterBehaviors<IPickerElement>.GetNodeTypeDescription(TreeViewNode<IPickerElement> node) => GetNodeTypeDescription(node);
        string ITreePresenterBehaviors<IPickerElement>.GetToolTip(TreeViewNode<IPickerElement> node) => GetToolTip(node);
        bool ITreePresenterBehaviors<IPickerElement>.HasChildren(TreeViewNode<IPickerElement> parentNode) => HasChildren(parentNode);

        IEnumerable<object> ITreePresenterBehaviors<IPickerElement>.ExtraSort(TreeViewNode<IPickerElement> parentNode, IEnumerable<object> allChildrenInOrder) => ExtraSort(parentNode, allChildrenInOrder);
        long ITreePresenterBehaviors<IPickerElement>.GetGeneration(IPickerElement obj) => GetGeneration(obj);
        long ITreePresenterBehaviors<IPickerElement>.GetChildCollectionsGeneration(IPickerElement element) => GetChildCollectionsGeneration(element);
        ServiceStudio.Model.Icon ITreePresenterBehaviors<IPickerElement>.GetIcon(IPickerElement element) => GetIcon(element);
        ServiceStudio.Model.Icon ITreePresenterBehaviors<IPickerElement>.GetExpandedIcon(IPickerElement element) => GetExpandedIcon(element);
        ServiceStudio.Model.Icon ITreePresenterBehaviors<IPickerElement>.GetIcon(TreeFolder<IPickerElement> folder) => GetIcon(folder);
        ServiceStudio.Model.Icon ITreePresenterBehaviors<IPickerElement>.GetExpandedIcon(TreeFolder<IPickerElement> folder) => GetExpandedIcon(folder);
        TreeViewNode<IPickerElement> ITreePresenterBehaviors<IPickerElement>.GetParentNode(TreeFolder<IPickerElement> folder, bool expandParents) => GetParentNode(folder, expandParents);
        /// <summary>
        /// Every object is reported as shown in the tree, whatever folder name is asked about.
        /// </summary>
        bool ITreePresenterBehaviors<IPickerElement>.IsShownInTree(IPickerElement obj, string folderName) => true;
        /// <summary>
        /// No extra visibility filtering is applied to any node.
        /// </summary>
        bool ITreePresenterBehaviors<IPickerElement>.VisibilityFilterAdditionalCondition(TreeViewNode<IPickerElement> node) => true;
        (TreeViewNode<IPickerElement> newTarget, DragDropDecoration newDecoration) ITreePresenterBehaviors<IPickerElement>.GetNewDropTargetNodeAndDecoration(DragDropDecoration dragDropDecoration, TreeViewNode<IPickerElement> node) => (null, default);

        TreeFolder<IPickerElement> ITreePresenterBehaviors<IPickerElement>.GetFolder(IPickerElement obj) => GetFolder(obj);
        IEnumerable<TreeFolder<IPickerElement>> ITreePresenterBehaviors<IPickerElement>.GetFolderChildren(TreeViewNode<IPickerElement> parentNode, bool sort) => GetFolderChildren(parentNode, sort);
        void ITreePresenterBehaviors<IPickerElement>.Decorate(TreeViewNode<IPickerElement> node) => Decorate(node);
        void ITreePresenterBehaviors<IPickerElement>.CreateCustomFolders(TreeViewNode<IPickerElement> node, object obj) => CreateCustomFolders(node, obj);
        void ITreePresenterBehaviors<IPickerElement>.SetIsChecked(IPickerElement obj, bool? value) => SetIsChecked(obj, value);
        void ITreePresenterBehaviors<IPickerElement>.SetFolderIsChecked(IEnumerable<IPickerElement> children, bool? value) => SetFolderIsChecked(children, value);
        string ITreePresenterBehaviors<IPickerElement>.GetRootFolderName(IPickerElement element) => GetRootFolderName(element);
        bool ITreePresenterBehaviors<IPickerElement>.ObjectSupportsInPlaceTextEditing(IPickerElement obj) => ObjectSupportsInPlaceTextEditing(obj);
        bool ITreePresenterBehaviors<IPickerElement>.HasCheckboxWithIndeterminateState(IPickerElement obj) => HasCheckboxWithIndeterminateState(obj);
        bool ITreePresenterBehaviors<IPickerElement>.AdhocDataSupportsInPlaceTextEditing(IAdhocTreeViewNodeData obj) => AdhocDataSupportsInPlaceTextEditing(obj);
        IEnumerable<IAdhocTreeViewNodeData> ITreePresenterBehaviors<IPickerElement>.GetAdhocChildren(TreeViewNode<IPickerElement> parentNode) => GetAdhocChildren(parentNode);
        bool ITreePresenterBehaviors<IPickerElement>.IsDropBeforeOrAfterPossible(DragDrop.DragInfo objectBeingDragged, DragDrop.AllowedDropTypes allowedDropTypes, TreeViewNode<IPickerElement> node) => IsDropBeforeOrAfterPossible(objectBeingDragged, allowedDropTypes, node);
        bool ITreePresenterBehaviors<IPickerElement>.IsDropInsidePossible(DragDrop.DragInfo objectBeingDragged, DragDrop.AllowedDropTypes allowedDropTypes, TreeViewNode<IPickerElement> node) => IsDropInsidePossible(objectBeingDragged, allowedDropTypes, node);
        DragDrop.IDraggableObject ITreePresenterBehaviors<IPickerElement>.GetDraggableObject(IEnumerable<DragDrop.IDraggableObject> selection) => GetDraggableObject(selection);
        DragDrop.DropFeedback ITreePresenterBehaviors<IPickerElement>.GetDragDropFeedback(DragDrop.DragInfo dragInfo, DragDrop.IDropTarget dropTarget, DragDrop.DropTargetRelativeLocation dropTargetRelativeLocation, DragDrop.AllowedDropTypes allowedDropTypes, bool testOnly, DragDrop.IDropLocationExtraInfo extraInfo) => GetDragDropFeedback(dragInfo, dropTarget, dropTargetRelativeLocation, allowedDropTypes, testOnly, extraInfo);
        bool ITreePresenterBehaviors<IPickerElement>.ShouldAutoExpand(TreeViewNode<IPickerElement> node) => ShouldAutoExpand(node);

        bool ITreePresenterBehaviors<IPickerElement>.IsVisibleAdditionalCondition(TreeViewNode<IPickerElement> node) => IsVisibleAdditionalCondition(node);
        bool ITreePresenterBehaviors<IPickerElement>.ShowFoldersLast(TreeViewNode<IPickerElement> parentNode) => ShowFoldersLast(parentNode);
        bool ITreePresenterBehaviors<IPickerElement>.HandleBuiltinTextEditionShortcut(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey key) => HandleBuiltinTextEditionShortcut(key);

        /// <summary>
        /// A fixed interaction type is reported for node actions, whatever the node.
        /// </summary>
        InteractionType ITreePresenterBehaviors<IPickerElement>.NodeActionsInteractionType { get { return InteractionType.ESpaceTreeButton; } }
        bool ITreePresenterBehaviors<IPickerElement>.RootNodeIsValid(TreeViewNode<IPickerElement> node) => RootNodeIsValid(node);
        /// <summary>
        /// Icon decorations are turned off for every node.
        /// </summary>
        bool ITreePresenterBehaviors<IPickerElement>.ShowIconDecorations { get { return false; } }

        bool ITreePresenterBehaviors<IPickerElement>.IsIndividuallyCheckable(IPickerElement obj) => IsIndividuallyCheckable(obj);
        bool ITreePresenterBehaviors<IPickerElement>.IsCheckBoxVisible(TreeViewNode<IPickerElement> node) => IsCheckBoxVisible(node);
        bool ITreePresenterBehaviors<IPickerElement>.IsCheckBoxEnabled(TreeViewNode<IPickerElement> node) => IsCheckBoxEnabled(node);
        bool ITreePresenterBehaviors<IPickerElement>.IsBold(TreeViewNode<IPickerElement> node) => IsBold(node);
        bool? ITreePresenterBehaviors<IPickerElement>.IsObjectNodeChecked(TreeViewNode<IPickerElement> node) => IsObjectNodeChecked(node);
        bool ITreePresenterBehaviors<IPickerElement>.IsFakeFolder(TreeViewNode<IPickerElement> node) => IsFakeFolder(node);

        /// <summary>
        /// Returns whatever interaction items the node already carries, without adding or removing
        /// any.
        /// </summary>
        IEnumerable<InteractionItem> ITreePresenterBehaviors<IPickerElement>.GetInteractionItems(TreeViewNode<IPickerElement> node) => node.InteractionItems;

        #endregion
        #region Properties

        /// <summary>
        /// A deferred LINQ projection: each enumeration reads the tree's selection at that moment,
        /// so a stored reference reflects later selection changes.
        /// </summary>
        public IEnumerable<IPickerElement> SelectedItems => Tree.SelectedNodes.Select(n => n.Object);

        #endregion

        #region Methods

        /// <summary>
        /// Returns the tree's result from AddRoots; the constructor does not check it.
        /// </summary>
        private bool AddRootElements(IEnumerable<IPickerElement> elements)
        {
            return Tree.AddRoots(elements);
        }


        /// <summary>
        /// Public passthrough to the tree; GetParentNode below uses it to find the node of a
        /// folder's parent.
        /// </summary>
        public TreeViewNode<IPickerElement> GetNode(IPickerElement obj, bool expandParents)
        {
            return Tree.GetNode(obj, expandParents);
        }

        #endregion

        #region Behaviors Implementation

        /// <summary>Returns the element's parent.</summary>
        private IPickerElement GetParent(IPickerElement element)
        {
            // A null parent ends the upward walk in GetRoot.
            return element.Parent;
        }

        /// <summary>
        /// Enumerates the children of the element held by <paramref name="parentNode"/>.
        /// </summary>
        private IEnumerable<IPickerElement> GetChildren(TreeViewNode<IPickerElement> parentNode, bool sort)
        {
            // The sort flag is ignored, so children keep the order the element supplies; ExtraSort
            // also leaves that order unchanged.
            return parentNode.Object.Children;
        }

        /// <summary>
        /// Enumerates the children of <paramref name="parentNode"/> in the tree view, regardless of
        /// whether <paramref name="parentNode"/> is expanded or not.
        /// </summary>
        private IList<TreeViewNode<IPickerElement>> SafeGetChildrenEvenWhenCollapsed(TreeViewNode<IPickerElement> parentNode)
        {
            // Delegates to the tree so children can be listed without first expanding the parent.
            return Tree.SafeGetChildrenEvenWhenCollapsed(parentNode);
        }

        /// <summary>Returns the display name of <paramref name="element"/>.</summary>
        private string GetDisplayName(IPickerElement element)
        {
            return element.DisplayName;
        }

        /// <summary>
        /// A null element counts as editable instead of throwing; otherwise the element's own flag
        /// decides.
        /// </summary>
        private bool IsReadOnly(IPickerElement element)
        {
            if (element == null) return false;
            return element.IsReadOnly;
        }

        /// <summary>
        /// The node's display name doubles as its type description, so no separate type label is
        /// shown.
        /// </summary>
        private string GetNodeTypeDescription(TreeViewNode<IPickerElement> node)
        {
            return node.DisplayName;
        }

        /// <summary>
        /// The null-conditional call makes a selection change harmless when nobody has subscribed.
        /// </summary>
        private void OnSelectionChanged()
        {
            selectionChanged?.Invoke();
        }

        /// <summary>
        /// Double-clicking a folder returns early and leaves e.Handled unset, so the tree can still
        /// process that click.
        /// </summary>
        private void OnNodeDoubleClicked(object sender, ObjectHandledEventArgs<TreeViewNode<IPickerElement>> e)
        {
            var node = e.Object;
            if (node.IsFolder) return;

            // The event is marked handled before subscribers run, so it stays handled even if a
            // subscriber throws.
            e.Handled = true;
            selectionConfirmed?.Invoke();
        }

        /// <summary>Returns <c>-1</c>.</summary>
        private long GetGeneration(IPickerElement element)
        {
            // The same constant generation is reported for every element.
            return -1;
        }

        /// <summary>Returns <c>-1</c>.</summary>
        private long GetChildCollectionsGeneration(IPickerElement element)
        {
            // Reuses GetGeneration, so child collections report -1 as well.
            return GetGeneration(element);
        }

        /// <summary>
        /// The order the tree computed is returned unchanged; no extra sorting step is added.
        /// </summary>
        private IEnumerable<object> ExtraSort(TreeViewNode<IPickerElement> parentNode, IEnumerable<object> allChildrenInOrder)
        {
            return allChildrenInOrder;
        }

        /// <summary>Returns an <see cref="Icon"/> object from the folder-icon resources.</summary>
        private Icon GetIcon(IPickerElement element)
        {
            // Non-folder elements supply their own icon; folder elements all get the shared
            // closed-folder image, whatever icon they carry.
            if (!element.IsFolder)
                return element.Icon;
            return Resources.Images.FolderPng.ToIcon();
        }

        /// <summary>Returns an <see cref="Icon"/> object from the folder-open-icon resources.</summary>
        private Icon GetExpandedIcon(IPickerElement element)
        {
            // Same split as GetIcon, with the open-folder image for expanded folder elements.
            if (!element.IsFolder)
                return element.Icon;
            return Resources.Images.OpenFolderPng.ToIcon();
        }

        /// <summary>
        /// Every TreeFolder gets the lock-folder image; the folder argument is not examined.
        /// </summary>
        private Icon GetIcon(TreeFolder<IPickerElement> folder)
        {
            return Resources.Images.LockFolder.ToIcon();
        }

        /// <summary>
        /// Expanded TreeFolders all get the open lock-folder image.
        /// </summary>
        private Icon GetExpandedIcon(TreeFolder<IPickerElement> folder)
        {
            return Resources.Images.OpenLockFolder.ToIcon();
        }

        /// <summary>A simple wrapper around <see cref="GetChildren"/></summary>
        private bool HasChildren(TreeViewNode<IPickerElement> parentNode)
        {
            // Any stops at the first child, so only one child is read from the enumeration
            // returned by GetChildren.
            return GetChildren(parentNode, false).Any();
        }

        private bool IsVisibleAdditionalCondition(TreeViewNode<IPickerElement> node)
        {
            // Adds no visibility condition of its own; every node passes.
            return true;
        }

        /// <summary>Returns the nearest ancestor of <paramref name="element"/> who is a root.</summary>
        private IPickerElement GetRoot(IPickerElement element)
        {
            // Walks up through GetParent until the tree reports a root. For C whose parent is B
            // whose parent is root A, the loop visits C, then B, then A and returns A. If no
            // ancestor is a root, the walk reaches a null parent and returns null. A null element
            // also returns null.
            var root = element;
            while (root != null && !IsRoot(root))
                root = GetParent(root);
            return root;
        }

        /// <summary>Returns <see langword="true"/> if <paramref name="element"/> is a root.</summary>
        private bool IsRoot(IPickerElement element)
        {
            // Root status is decided by the tree's own root list, not by the element itself.
            return Tree.IsRoot(element);
        }

        private bool RootNodeIsValid(TreeViewNode<IPickerElement> node)
        {
            // Every root node is accepted as valid.
            return true;
        }

        /// <summary>Returns a string with the element's tooltip.</summary>
        private string GetToolTip(TreeViewNode<IPickerElement> node)
        {
            // Reads the tooltip straight from the node's object, so a node with a null Object
            // would throw here.
            return node.Object.ToolTip;
        }

        private bool ObjectSupportsInPlaceTextEditing(IPickerElement obj)
        {
            // In-place text editing is refused for every element, matching ReadOnlyMode in the
            // constructor.
            return false;
        }

        private bool HasCheckboxWithIndeterminateState(IPickerElement obj)
        {
            // No element gets a three-state checkbox.
            return false;
        }

        private bool AdhocDataSupportsInPlaceTextEditing(IAdhocTreeViewNodeData obj)
        {
            // Ad hoc node data is never editable in place either.
            return false;
        }

        private IEnumerable<IAdhocTreeViewNodeData> GetAdhocChildren(TreeViewNode<IPickerElement> parentNode)
        {
            // No ad hoc children are added under any node.
            return Enumerable.Empty<IAdhocTreeViewNodeData>();
        }

        private bool IsDropBeforeOrAfterPossible(DragDrop.DragInfo objectBeingDragged, DragDrop.AllowedDropTypes allowedDropTypes, TreeViewNode<IPickerElement> node)
        {
            // Drops before or after a node are always refused, matching AllowDrop false.
            return false;
        }

        private bool IsDropInsidePossible(DragDrop.DragInfo objectBeingDragged, DragDrop.AllowedDropTypes allowedDropTypes, TreeViewNode<IPickerElement> node)
        {
            // Drops onto a node are always refused.
            return false;
        }

        private DragDrop.IDraggableObject GetDraggableObject(IEnumerable<DragDrop.IDraggableObject> selection)
        {
            // No draggable object is produced for any selection.
            return null;
        }

        private DragDrop.DropFeedback GetDragDropFeedback(DragDrop.DragInfo dragInfo, DragDrop.IDropTarget dropTarget, DragDrop.DropTargetRelativeLocation dropTargetRelativeLocation, DragDrop.AllowedDropTypes allowedDropTypes, bool testOnly, DragDrop.IDropLocationExtraInfo extraInfo)
        {
            // Returns no feedback for any drag, since nothing can be dropped in this tree.
            return null;
        }

        private bool IsIndividuallyCheckable(IPickerElement obj)
        {
            // No element can be checked on its own; checkbox behavior is off throughout.
            return false;
        }

        private bool IsCheckBoxVisible(TreeViewNode<IPickerElement> node)
        {
            // Checkboxes are hidden on every node.
            return false;
        }

        private bool IsCheckBoxEnabled(TreeViewNode<IPickerElement> node)
        {
            // Checkboxes would be disabled even if they were shown.
            return false;
        }

        private bool IsBold(TreeViewNode<IPickerElement> node)
        {
            // No node is drawn in bold.
            return false;
        }

        private bool? IsObjectNodeChecked(TreeViewNode<IPickerElement> node)
        {
            // Returns false instead of null, so every node reports a definite unchecked state.
            return false;
        }

        /// <summary>
        /// No node is treated as a fake folder.
        /// </summary>
        private bool IsFakeFolder(TreeViewNode<IPickerElement> node)
        {
            return false;
        }

        /// <summary>
        /// Ignored, since checkboxes are never shown.
        /// </summary>
        private void SetIsChecked(IPickerElement obj, bool? value)
        {
        }

        /// <summary>
        /// Ignored for the same reason as SetIsChecked.
        /// </summary>
        private void SetFolderIsChecked(IEnumerable<IPickerElement> children, bool? value)
        {
        }

        /// <summary>
        /// Nodes receive no extra decoration.
        /// </summary>
        private void Decorate(TreeViewNode<IPickerElement> node)
        {
        }

        /// <summary>
        /// No element is placed in a TreeFolder, so elements hang directly under their parent
        /// nodes.
        /// </summary>
        private TreeFolder<IPickerElement> GetFolder(IPickerElement obj)
        {
            return null;
        }

        /// <summary>
        /// Returns the node of the parent of <paramref name="folder"/>. For the <c>"Platform"</c> and
        /// <c>"Libraries"</c> folders, the <c>"Flows"</c> child of that node is returned instead.
        /// </summary>
        /// <param name="folder">The folder whose parent node is wanted.</param>
        /// <param name="expandParents">If the returned node should be expanded.</param>
        private TreeViewNode<IPickerElement> GetParentNode(TreeFolder<IPickerElement> folder, bool expandParents)
        {
            // Looks up the node of the folder's parent element; a null result means the parent has
            // no node and is passed back to the caller as null.
            var root = GetNode(folder.Parent, expandParents);
            if (root == null)
                return null;
            // For the "Platform" and "Libraries" folders, the node returned is the parent's
            // "Flows" child folder instead of the parent itself.
            if (folder.Name.IsOneOf(new[] { "Platform", "Libraries" }))
            {
                // The "Flows" child is taken from the visible children when the node is expanded
                // and from GetChildrenWhenCollapsed otherwise. Single throws if there are zero or
                // several such children.
                root = root.IsExpanded ? root.Children.Single(n => n.Folder?.Name == "Flows") : root.GetChildrenWhenCollapsed().Single(n => n.Folder?.Name == "Flows");
            }
            // Debug-only check that the node being returned has children.
            DebugExtensions.MustBeTrue(root.HasChildren);
            // Expansion is requested only when the caller asked for it and the node is still
            // collapsed, so an open node is left as it is.
            if (expandParents && !root.IsExpanded)
            {
                root.IsExpanded = true;
            }
            return root;
        }

        private IEnumerable<TreeFolder<IPickerElement>> GetFolderChildren(TreeViewNode<IPickerElement> parentNode, bool sort)
        {
            // No folder children are produced, which is consistent with GetFolder returning null.
            return Enumerable.Empty<TreeFolder<IPickerElement>>();
        }

        /// <summary>
        /// No custom folders are created for any node.
        /// </summary>
        private void CreateCustomFolders(TreeViewNode<IPickerElement> node, object child)
        {
        }

        private bool ShowFoldersLast(TreeViewNode<IPickerElement> parentNode)
        {
            // Folders keep their normal position among siblings rather than being moved to the
            // end.
            return false;
        }

        private bool ShouldAutoExpand(TreeViewNode<IPickerElement> node)
        {
            // Every node is reported as one to expand automatically.
            return true;
        }

        private bool HandleBuiltinTextEditionShortcut(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey key)
        {
            // No text-editing shortcut is handled here, so every key is left to other handlers.
            return false;
        }

        private string GetRootFolderName(IPickerElement element)
        {
            // No root folder name is given for any element.
            return null;
        }

        #endregion
    }
}
