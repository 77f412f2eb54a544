/*
 * Public surface of a generic tree presenter that turns objects and folders into TreeViewNode
 * entries and drives a view that knows nodes only by string keys, which objectKeyService converts
 * back to nodes. Changes to roots and filter text run inside PerformChange with
 * NodeChangedReason.RefreshTree, and new roots are expanded one level as they are added. Selection
 * reapplication runs through DoIgnoringEvents so the view's SelectionChanged does not reach
 * RaiseSelectionChanged meanwhile. A forced refresh is bracketed by ForcedRefreshViewStarting and
 * ForcedRefreshViewEnded, which reset the key map and toggle IsForcedRefresh. Check state is
 * derived on demand from each node's own state and its visible checkbox children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Presenter.ObjectKeyService;
using ServiceStudio.View;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.WeakReferences;
using ServiceStudio.Common;

namespace ServiceStudio.Presenter {

	public partial class TreePresenter<ObjectType> : ITreePresenter<ObjectType>, IBasePresenter, IDisposable where ObjectType : class, ICommandTarget {

		public event Action MouseLeaveNode {
			add { expandAllHandlers += value; }
			remove { expandAllHandlers -= value; }
		}
		public event Action<TreeViewNode<ObjectType>, string> NodeTextChanged {
			add { renameHandlers += value; }
			remove { renameHandlers -= value; }
		}
		public event Action<InteractionItem> NodeInteractionItemClicked {
			add { interactionItemHandlers += value; }
			remove { interactionItemHandlers -= value; }
		}
		public event Action FilterChanged {
			add { collapseAllHandlers += value; }
			remove { collapseAllHandlers -= value; }
		}
		public event Action<double> ButtonGroupFilterClicked {
			add { scrollHandlers += value; }
			remove { scrollHandlers -= value; }
		}
		public event Action ScrollPositionChanged {
			// Unlike the other events, this one subscribes straight to the view, wrapping the
			// handler with Weak().
			add { view.ScrollPositionChanged += value.Weak(); }
			remove { view.ScrollPositionChanged -= value.Weak(); }
		}

		public string Id { get { return id; } }

		public TreePresenterParameters Parameters { get { return parameters; } }
		
		public IEnumerable<TreeViewNode<ObjectType>> RootNodes {
			// Object roots are listed before folder roots.
			get { return NodesByObject.Values.Concat(NodesByFolder.Values); }
		}

		public IEnumerable<ObjectType> RootObjects {
			get { return NodesByObject.Keys; }
		}

		public IEnumerable<TreeFolder<ObjectType>> RootFolders {
			get { return NodesByFolder.Keys; }
		}

		public IEnumerable<TreeViewNode<ObjectType>> SelectedNodes {
			get {
				// The view reports its selection as node keys, and these are mapped back to nodes
				// through objectKeyService.
				string[] guids = view.SelectedObjects;
				return objectKeyService.GetObjects(guids);
			}
		}

		public IEnumerable<TreeViewNode<ObjectType>> CheckedNodes {
			get {
				return treeViewCollection;
			}
			set {
				// Null is stored as an empty sequence so readers never get null, and the view is
				// refreshed to show the new check set.
				treeViewCollection = value ?? Enumerable.Empty<TreeViewNode<ObjectType>>();
				RefreshView();
			}
		}

		public double HorizontalScrollPosition {
			get {
				return view.HorizontalScrollPosition;
			}
			set {
				view.HorizontalScrollPosition = value;
				// The view only stores the value, so it is told to reapply the scroll position
				// explicitly.
				view.RefreshScrollPosition();
			}
		}

		public double VerticalScrollPosition {
			get {
				return view.VerticalScrollPosition;
			}
			set {
				view.VerticalScrollPosition = value;
				view.RefreshScrollPosition();
			}
		}

		public double SelectedButtonGroupFilter {
			get {
				return this.selectedButtonGroupFilter;
			}
			set {
				// Only an exactly different value triggers a view refresh, so assigning the
				// current value does nothing.
				if(this.selectedButtonGroupFilter != value) {
					this.selectedButtonGroupFilter = value;
					this.view.RefreshSelectedButtonGroupFilter();
				}
			}
		}

		public void Activate() {
			view.Activate();
		}

		public void FocusSelectedNode() {
			view.FocusSelectedNode();
		}

		public bool AddRoots(IEnumerable<ObjectType> roots) {
			// Returns true only when every root was actually new.
			bool newDataAvailable = true;

			// Every root is upserted even after one is found to exist, e.g. roots A (new) and B
			// (already present) create A, update B and return false.
			PerformChange(() => roots.Apply(root => { if (!UpsertNode(root)) newDataAvailable = false; }), NodeChangedReason.RefreshTree);

			return newDataAvailable;
		}

		public void AddRoots(IEnumerable<TreeFolder<ObjectType>> roots) {
			PerformChange(() => roots.Apply(UpsertFolderNode), NodeChangedReason.RefreshTree);
		}

		public bool IsRoot(ObjectType obj) {
			return NodesByObject.ContainsKey(obj);
		}
		
		public void Clear() {
			// ToArray takes a snapshot of the root object nodes so that any change RefreshNode
			// makes to NodesByObject cannot disturb the enumeration; folder roots are not touched.
			NodesByObject.Values.ToArray().Apply(RefreshNode);
		}
		
		public IEnumerable<TreeViewNode<ObjectType>> GetAllVisibleNodes() {
			// Root nodes come first, followed by the visible descendants of each root.
			return RootNodes.Concat(RootNodes.SelectMany(GetVisibleNodes));
		}

		public IEnumerable<ObjectType> GetFilteredLeafObjects(Func<TreeViewNode<ObjectType>, bool> isLeafOverride) {
			return GetAllVisibleNodes()
				.Where (isLeafOverride ?? (node => !node.HasChildren))
				.Select(node => node.Object);
		}

		public ObjectType GetParent(TreeViewNode<ObjectType> node) {
			if (node.IsFolder) {
				return node.Folder.Parent;
			}

			return GetParentObject(node.Object);
		}

		public ObjectType GetRoot(TreeViewNode<ObjectType> node) {
			if (node.IsFolder) {
				return GetRootObject(node.Folder.Parent);
			}

			// Adhoc nodes belong to no root object.
			if (node.IsAdhocNode) {
				return null;
			}

			// An ESpace object is treated as its own root without a lookup.
			if (node.Object is Model.ESpace) {
				return node.Object;
			}

			return GetRootObject(node.Object);
		}

		public TreeViewNode<ObjectType> GetNode(ObjectType obj, bool expandParents) {
			// Objects the tree does not show never get a node.
			if (!IsShownInTree(obj, null)) {
				return null;
			}

			TreeViewNode<ObjectType> node;
			var root = GetRootObject(obj);
			if (root == null) {
				var folderName = GetRootFolderName(obj);
				if (folderName == null) {
					return null;
				}
				// Root folders are looked up by a key built from the folder name with a null
				// parent.
				if (!NodesByFolder.TryGetValue(new TreeFolder<ObjectType>(folderName, null), out node)) {
					return null;
				}
			} else if (!NodesByObject.TryGetValue(root, out node)) {
				return null;
			}

			// Walks down one level per pass until reaching a non-folder node holding obj; with
			// expandParents each node passed on the way, but not the found one, is expanded first,
			// and any missing step returns null.
			while (node.IsFolder || !node.Object.Equals(obj)) {
				if (expandParents && !node.IsExpanded) {
					node.IsExpanded = true;
				}
				node = FindChildByObject(node, obj);
				if (node == null) {
					return null;
				}
			}
			return node;
		}

		public TreeViewNode<ObjectType> GetNode(TreeFolder<ObjectType> folder, bool expandParents) {
			TreeViewNode<ObjectType> node;
			//try to get the folder among the root folders
			if (NodesByFolder.TryGetValue(folder, out node)) {
				return node;
			}

			//if not possible, try to get it through the children
			var nodeParent = GetParentNodeOfFolder(folder, expandParents);
			if (nodeParent == null)
				return null;
			// Children are fetched even when the parent is collapsed, so the folder is found
			// without expanding it.
			return SafeGetChildrenEvenWhenCollapsed(nodeParent).FirstOrDefault(child => child.IsFolder && child.Folder.Equals(folder));
		}

		public void ExpandNode(TreeViewNode<ObjectType> node, bool expandChildren) {
			// An already expanded node is left as is, so expandChildren has no effect on it.
			if (node.IsExpanded) {
				return;
			}

			SetNodeExpanded(node, expandChildren);
		}

		public void DoIgnoringEvents(Action action) {
			// An empty handler takes the place of RaiseSelectionChanged while the action runs, and
			// the finally block restores it even if the action throws.
			Action<string[]> handler = delegate { };
			view.SelectionChanged -= RaiseSelectionChanged;
			view.SelectionChanged += handler;
			try {
				action();
			} finally {
				view.SelectionChanged -= handler;
				view.SelectionChanged += RaiseSelectionChanged;
			}
		}

		public void ForcedRefreshViewStarting() {
			// The key map is reset and nodesMatchingFilter is cleared before the flag is set, so the refresh
			// starts without stale keys.
			var keys = objectKeyService;

			// The key map is reset here, so keys issued before the refresh are no longer valid.
			keys.Reset();
			RefreshedNodes.Clear();

			IsForcedRefresh = true;
		}

		public void ForcedRefreshViewEnded() {
			RefreshedNodes.Clear();
			IsForcedRefresh = false;
		}
		
		public void RefreshView() {
			// The selection is reapplied with selection events suppressed, so refreshing does not
			// report a selection change.
			DoIgnoringEvents(UpdateSelection);
		}
	

		public void ForceRefreshNode(TreeViewNode<ObjectType> node) {
			//node will be forced to be refreshed because the generation is different
			node.Generation = -1L;
			RefreshNodeDisplay(node);
		}

		/// <summary>
		/// Gets children from a node, even if the node is not expanded
		/// </summary>
		public IList<TreeViewNode<ObjectType>> SafeGetChildrenEvenWhenCollapsed(TreeViewNode<ObjectType> parentNode) {
			// An expanded node returns its live Children list; a collapsed one has its children
			// fetched and refreshed; a node with no children gets a fresh empty list.
			if (parentNode.IsExpanded) {
				return parentNode.Children;
			}
			
			if (parentNode.HasChildren) {
				var children = parentNode.GetChildrenWhenCollapsed();

				RefreshChildren(parentNode, children);
				
				return children;
			}

			return new List<TreeViewNode<ObjectType>>();
		}
		
		public void SetSelection(IEnumerable<TreeViewNode<ObjectType>> newSelection) {
			EvaluateGuarded(() => { SelectNodes(newSelection); return true; });
		}
		
		public TreeViewNode<ObjectType> CreateCustomNode(TreeViewNode<ObjectType> parentNode, object obj, Model.Icon icon) {
			parentNode.MustBeSet();

			// obj must be a TreeFolder, otherwise the cast throws InvalidCastException.
			var folder = (TreeFolder<ObjectType>)obj;
			return PrepareNode(TreeViewNode<ObjectType>.ForCustomFolder(parentNode, folder, icon));
		}
		
		/// <summary>
		/// Keys are handled whenever no node is being edited; during editing only keys carrying a
		/// modifier (Ctrl, Shift, Alt or Meta) are handled.
		/// </summary>
		public bool HandleKeyPressed(ShortcutKey key, bool checkParent) {
			return view.ObjectInEdition.IsEmpty() || key.GetModifiers() != Modifiers.None;
		}

		public void OnAfterDragDrop() {
			HighlightNodeByKey(string.Empty, default(DragDropDecoration));
		}
		
		public void StartNodeEdition(TreeViewNode<ObjectType> node) {
			var guid = GetNodeKey(node);
			// The view is refreshed only when the edited key actually changes.
			if (view.ObjectInEdition != guid) {
				view.ObjectInEdition = guid;
				view.RefreshNodeInEdition();
			}
		}

		public bool StartStarsAnimation(ObjectType obj) {
			// The first lookup checks reachability without expanding anything; the second expands
			// every ancestor so the animated node gets populated.
			var parentNode = GetNode(obj, false);
			if (parentNode == null) {
				return false;
			}

			//populate all parents, in order to get the element node to animate
			GetNode(obj, true);

			// The node's key is queued for refresh before the view starts the animation.
			RefreshIdsQueued.Enqueue(GetNodeKey(parentNode));

			view.StartStarsAnimation();
			return true;
		}

		public void HighlightNode(TreeViewNode<ObjectType> node, RelativePosition? relativePosition) {
			HighlightNodeByKey(GetNodeKey(node), ToDragDropDecoration(relativePosition));
		}

		public void SetFilter(string filter) {
			// Equals also handles null, so setting the same filter again causes no refresh.
			if (Equals(filter, filterText)) return;
			PerformChange(() => {
				filterText = filter;
				RefreshAllNodes();
			}, NodeChangedReason.RefreshTree);
		}

		#region Check box related method calls

		public bool? IsChecked(TreeViewNode<ObjectType> node) {
			// Folders start as unchecked and take their state only from their children.
			bool? isThisInTheList = false;
			if (!node.IsFolder) {
				// check if contained in checkedNodes
				isThisInTheList = GetCheckedState(node);
			}

			if (!isThisInTheList.HasValue) {
				// A null own state is allowed only for nodes that support the indeterminate state.
				node.HasIndeterminateState.MustBeTrue();
				return null;
			}

			// Leaves and merge contexts report their own state without aggregating children.
			if (!node.HasChildren || Parameters.MergeContext.IsMerge()) {
				return isThisInTheList;
			}

			var checkBoxedChildren = SafeGetChildrenEvenWhenCollapsed(node); //if node is collapsed they need to be explicitly retrieved, so don't call children proprety
			bool someIsChecked = isThisInTheList.Value;
			bool allAreChecked = true;
			// Only children with a visible checkbox count: a child that is not false marks some
			// checked, and a child that is not true clears all checked.
			foreach (var childNode in checkBoxedChildren) {

				if (childNode.IsCheckBoxVisible) {
					if (childNode.IsChecked != false)
						someIsChecked = true;
					if (childNode.IsChecked != true)
						allAreChecked = false;
				}
			}

			if (!someIsChecked) {
				return false;
			}
			if (!allAreChecked) {
				return null;
			}
			// With all children checked, a folder or a node that cannot be checked on its own is
			// fully checked; otherwise it is true only if the node itself is checked, e.g. checked
			// children under an unchecked checkable node give null.
			if (node.IsFolder || !IsIndividuallyCheckable(node.Object)) {
				return true;
			}
			if (isThisInTheList.Value) {
				return true;
			}
			return null;
		}

		#endregion

		#region Node/object operations (add, update, remove)

		private bool UpsertNode(ObjectType obj) {
			if (NodesByObject.TryGetValue(obj, out var found)) {
				// The lookup matches by key equality, so an equal but different instance replaces
				// the stored one, and the root still counts as existing.
				if (found.Object != obj) {
					found.UpdateObject(obj);
				}
				return false;
			}

			found = GetOrCreateObjectNode(obj);
			RefreshNodeDisplay(found);
			// A new root is displayed and then expanded one level, without expanding its children.
			PerformChange(() => ExpandNode(found, false), NodeChangedReason.RefreshTree);

			return true;
		}

		private void UpsertFolderNode(TreeFolder<ObjectType> folder) {
			// Folders go through get-or-create, so existing and new folders are handled alike.
			var node = GetOrCreateFolderNode(folder);
			RefreshNodeDisplay(node);
			PerformChange(() => ExpandNode(node, false), NodeChangedReason.RefreshTree);
		}
		#endregion
		
		#region Private methods

		private void HighlightNodeByKey(string key, DragDropDecoration decoration) {
			view.HighlightNode(key, decoration);
		}

		private bool IsForcedRefresh {
			get { return isForcedRefresh; }
			set { isForcedRefresh = value; }
		}

		#endregion
	}
}
