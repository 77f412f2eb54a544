// Disable missing XML documentation warnings to keep the code cleaner
#pragma warning disable CS1591

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.CompoundDataTypes;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Framework;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.ServerCommunications;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
#pragma warning disable OS3013 // We use this class as a base class - but always with concrete types - so this is safe
using static ServiceStudio.Presenter.CompoundDataTypes.CompoundDataTypeHelper;
#pragma warning restore OS3013

namespace ServiceStudio.Presenter
{
	/// <summary>Base class for presenters with a tree editor view</summary>
	/// <typeparam name="ObjectType">The domain object type of objects shown in nodes</typeparam>
	public abstract class AbstractTreeEditorPresenter<ObjectType>
		: AbstractEditorWithSelectionPresenter,
		  ITreeEditorPresenter<ObjectType>,
		  ITreePresenterWithMapping,
		  ITreePresenterBehaviors<ObjectType>
		where ObjectType : class, ICommandTarget
	{
		private const string DEFAULT_ELEMENTS_NAME = "elements";
		// Suffix of the inner tree presenter's id.
		private const string GENERALTREEPRESENTER_SUFFIX = "_Tree"; // chosen: the tree holds no value for this
		// Operation name the missing-node error is reported under.
		private const string TREE_NODE_NOT_FOUND = "Tree node not found"; // chosen: the tree holds no value for this

		private readonly ITreePresenter<ObjectType> impl;

		#region Construction/destruction

		public AbstractTreeEditorPresenter(
			string id,
			IPresenter parentPresenter,
			MergeContext mergeContext,
			ITreeView view,
			TreeType treeType,
			bool allowMultipleSelection,
			bool canRootsCollapse,
			bool rootsAlwaysVisible,
			string filterPlaceholder,
			bool searchAutoFocus,
			string telemetryArea,
			string telemetryLabel,
			string? elementsName = null,
			ButtonGroupFilter[]? buttonGroupFilters = null,
			double initialButtonGroupFilterSelected = 0
		)
			: base(id, parentPresenter, mergeContext, view)
		{
			// AllowDrag, AllowDrop, AllowMultipleDrag and ReadOnlyMode are read here, inside the
			// base constructor chain, so overrides must not depend on state that derived
			// constructors set later.
			TreePresenterParameters parameters = new()
			{
				AllowDrag = this.AllowDrag,
				AllowDrop = this.AllowDrop,
				AllowMultipleDrag = this.AllowMultipleDrag,
				AllowMultipleSelection = allowMultipleSelection,
				CanRootsCollapse = canRootsCollapse,
				RootsAlwaysVisible = rootsAlwaysVisible,
				FilterPlaceholder = filterPlaceholder,
				SearchAutoFocus = searchAutoFocus,
				MergeContext = mergeContext,
				ReadOnlyMode = this.ReadOnlyMode,
				TreeType = mergeContext.IsNone() ? treeType : TreeType.None,
				TelemetryArea = telemetryArea,
				TelemetryLabel = telemetryLabel,
				ElementsName = elementsName ?? DEFAULT_ELEMENTS_NAME,
				ButtonGroupFilters = buttonGroupFilters ?? [],
				InitialButtonGroupFilterSelected = initialButtonGroupFilterSelected
			};

			// The inner tree presenter does the real work; this class supplies behaviours to it
			// through ITreePresenterBehaviors and forwards its events outward.
			impl = PresenterFactory.Current.CreateTreePresenter<ObjectType>(
				id + GENERALTREEPRESENTER_SUFFIX,
				view,
				parameters,
				this,
				ServicesFactory.Instance.CreateObjectKeyService<TreeViewNode<ObjectType>>(),
				null
			);
			impl.RefreshingNode += this.ExtraRefresh;
			impl.SelectionChanged += this.OnSelectionChanged;
			impl.SelectionChangedProgramatically += this.OnSelectionChangedProgramatically;
			impl.NodeExpanded += this.OnNodeExpanded;
			impl.NodeCollapsed += this.OnNodeCollapsed;
			impl.NodeDoubleClicked += this.OnNodeDoubleClicked;
			impl.NodeTextChanged += this.OnNodeTextChanged;
			impl.NodeInteractionItemClicked += this.OnNodeInteractionItemClicked;

			impl.FilterChanged += this.OnFilterChanged;
			impl.ButtonGroupFilterClicked += this.OnButtonGroupFilterClicked;

			// Mouse motion handlers are attached only when the derived class opts in. Dispose
			// checks the same flag, so IsAwareOfMouseMotionEvents must return the same value for
			// the whole lifetime.
			if (IsAwareOfMouseMotionEvents)
			{
				impl.MouseEnterNode += this.OnMouseEnterNode;
				impl.MouseLeaveNode += this.OnMouseLeaveNode;
			}

			impl.NodeChecked += this.OnNodeIsCheckedChanged;
		}

		/// <summary>
		/// Unsubscribes every handler attached in the constructor before disposing the inner
		/// presenter, so it no longer calls back into this instance.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			this.impl.RefreshingNode -= this.ExtraRefresh;

			this.impl.SelectionChanged -= this.OnSelectionChanged;
			this.impl.SelectionChangedProgramatically -= this.OnSelectionChangedProgramatically;
			this.impl.NodeExpanded -= this.OnNodeExpanded;
			this.impl.NodeCollapsed -= this.OnNodeCollapsed;
			this.impl.NodeDoubleClicked -= this.OnNodeDoubleClicked;
			this.impl.NodeTextChanged -= this.OnNodeTextChanged;
			this.impl.NodeInteractionItemClicked -= this.OnNodeInteractionItemClicked;

			this.impl.FilterChanged -= this.OnFilterChanged;
			this.impl.ButtonGroupFilterClicked -= this.OnButtonGroupFilterClicked;

			// Must mirror the constructor's condition, or the mouse handlers stay attached or are
			// removed without ever being added.
			if (IsAwareOfMouseMotionEvents)
			{
				impl.MouseEnterNode -= this.OnMouseEnterNode;
				impl.MouseLeaveNode -= this.OnMouseLeaveNode;
			}

			this.impl.NodeChecked -= this.OnNodeIsCheckedChanged;

			this.impl.Dispose();
		}

		#endregion Construction/destruction

		#region API: Actions/events

		/// <summary>Occurs when a node is double clicked and is not a folder</summary>
		public event Func<ObjectType?, bool>? DoubleClick;

		/// <summary>Occurs when a node is expanded or collapsed</summary>
		public event Action<TreeViewNode>? ExpandedOrCollapsed;

		/// <summary>Occurs when the underlying tree filter has changed.</summary>
		public event Action? FilterChanged;

		/// <summary>
		/// Occurs when the user clicks on a button group filter.
		/// </summary>
		public event Action<double>? ButtonGroupFilterClicked;

		/// <summary>Occurs when the mouse enters a node</summary>
		public event Action<TreeViewNode<ObjectType>>? MouseEnterNode;

		/// <summary>Occurs when the mouse leaves a node</summary>
		public event Action? MouseLeaveNode;

		/// <summary>Triggered when a node is checked or when one or more are unchecked in bulk</summary>
		public event Action? CheckedNodesChanged;

		#endregion API: Actions/events

		#region API: Properties

		/// <summary>Gets a value indicating whether the selection can cover multiple nodes</summary>
		public bool AllowMultipleSelection
		{
			get
			{
				return this.impl.Parameters.AllowMultipleSelection;
			}
		}

		/// <summary>
		/// Flag that indicates if multiple drag operations are allowed from nodes from this tree. Default implementation returns False.
		/// </summary>
		protected virtual bool AllowMultipleDrag
		{
			get { return false; }
		}

		/// <summary>
		/// Flag that indicates if this tree should be notified when the mouse hovers a node. Default implementation returns False.
		/// </summary>
		protected virtual bool IsAwareOfMouseMotionEvents
		{
			get { return false; }
		}

		/// <summary>
		/// Gets or sets the current text selection of the editor.
		/// </summary>
		public override TextSelection? TextSelection
		{
			get { return null; }
			set { /* do nothing */ }
		}

		#endregion

		#region API: Methods

		/// <summary>
		/// Activates the editor and blinks to indicate it was activated
		/// </summary>
		public void ActivateAndBlink()
		{
			// Only activates; no separate blink is performed here.
			Activate();
		}

		public override void Activate()
		{
			base.Activate();

			// Gives keyboard focus to the selected node once the editor becomes active.
			this.impl.FocusSelectedNode();
		}

		/// <summary>
		/// Expands a tree node
		/// </summary>
		/// <param name="node">Node to expand</param>
		/// <param name="expandDescendants">True if descendants should be expanded</param>
		public new void ExpandNode(TreeViewNode<ObjectType> node, bool expandDescendants)
		{
			this.impl.ExpandNode(node, expandDescendants);
		}

		/// <summary>
		/// Empty implementation. Doesn't make sense to activate tree views
		/// </summary>
		protected override void ActivateView()
		{
		}

		/// <summary>
		/// Returns all the nodes that are currently visible
		/// </summary>
		public IEnumerable<TreeViewNode<ObjectType>> GetAllVisibleNodes()
		{
			return impl.GetAllVisibleNodes();
		}

		/// <summary>
		/// Gets or sets the nodes selected in the view. Supports any number of nodes (empty == none selected).
		/// Note that this is a forward of the inherited version, it is duplicated here just for the typecast.
		/// </summary>
		IEnumerable<TreeViewNode> ITreeEditorPresenter.SelectedNodes
		{
			// Explicit interface member that forwards to the typed SelectedNodes, widening the
			// node type.
			get { return ((ITreeEditorPresenter<ObjectType>)this).SelectedNodes; }
		}

		/// <summary>
		/// Gets or sets the nodes selected in the view. Supports any number of nodes (empty == none selected)
		/// </summary>
		public IEnumerable<TreeViewNode<ObjectType>> SelectedNodes
		{
			get { return this.impl.SelectedNodes; }
			// Replaces the whole selection; an empty sequence clears it.
			set { this.impl.SetSelection(value); }
		}

		/// <summary>
		/// Gets or sets the checked nodes in the view. Unchecks any other checked nodes.
		/// Note that this is a forward of the inherited version, it is duplicated here just for the typecast.
		/// </summary>
		IEnumerable<TreeViewNode> ITreeEditorPresenter.CheckedNodes
		{
			get { return ((ITreeEditorPresenter<ObjectType>)this).CheckedNodes; }
		}

		/// <summary>
		/// Gets or sets the checked nodes in the view. Unchecks any other checked nodes.
		/// </summary>
		public IEnumerable<TreeViewNode<ObjectType>> CheckedNodes
		{
			get { return this.impl.CheckedNodes; }
			// Setting replaces the checked set: nodes not in value end up unchecked.
			set { this.impl.CheckedNodes = value; }
		}

		/// <summary>
		/// Gets or sets the id of the currently selected filter
		/// </summary>
		public double SelectedButtonGroupFilter
		{
			get { return this.impl.SelectedButtonGroupFilter; }
			set { this.impl.SelectedButtonGroupFilter = value; }
		}

		public virtual bool AddRoots(IEnumerable<ObjectType> roots)
		{
			return this.impl.AddRoots(roots);
		}

		public virtual void AddRoots(IEnumerable<TreeFolder<ObjectType>> roots)
		{
			this.impl.AddRoots(roots);
		}

		/// <summary>
		/// Return true if the object is in the roots of the tree
		/// </summary>
		protected bool IsRoot(ObjectType obj)
		{
			return this.impl.IsRoot(obj);
		}

		protected void Clear()
		{
			this.impl.Clear();
		}

		/// <summary>
		/// Returns all the visible leaf objects
		/// </summary>
		public IEnumerable<ObjectType> GetFilteredLeafObjects(
			Func<TreeViewNode<ObjectType>, bool> isLeafOverride
		)
		{
			return this.impl.GetFilteredLeafObjects(isLeafOverride);
		}

		/// <summary>
		/// Sealed so every dump goes through DumpNodes and stays in the same format.
		/// </summary>
		public sealed override void Dump(IndentedWriter writer)
		{
			// The dump includes every non-folder root and ignores no node, in full (not compact)
			// form.
			this.DumpNodes(writer, obj => false, false);
		}

		[BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
		internal void DumpNodes(IndentedWriter writer, Predicate<TreeViewNode<ObjectType>> ignoreNode, bool compactDescription)
		{
			// Writes the base presenter state first, then the node hierarchy.
			base.Dump(writer);

			foreach (TreeViewNode<ObjectType> child in this.impl.RootNodes)
			{
				// Folder roots are skipped, together with everything beneath them.
				if (child.IsFolder == false)
				{
					this.Dump(child, writer, ignoreNode, compactDescription);
				}
			}
		}

		/// <summary>
		/// Returns the root objects in the tree
		/// </summary>
		public IEnumerable<ObjectType> RootObjects
		{
			get { return this.impl.RootObjects; }
		}

		/// <summary>
		/// Returns the root folders in the tree
		/// </summary>
		public IEnumerable<TreeFolder<ObjectType>> RootFolders
		{
			get { return this.impl.RootFolders; }
		}

		/// <summary>
		/// Gets the root nodes in the tree. Note that this is a forward of the inherited version, it is duplicated here just for the typecast.
		/// </summary>
		IEnumerable<TreeViewNode> ITreeEditorPresenter.RootNodes
		{
			get { return ((ITreeEditorPresenter<ObjectType>)this).RootNodes; }
		}
		
		public IEnumerable<TreeViewNode<ObjectType>> RootNodes => impl.RootNodes;

		#region Abstract/Overrides

		protected abstract bool AllowDrag { get; }

		protected abstract bool AllowDrop { get; }

		protected abstract ObjectType? GetParent(ObjectType obj);

		protected abstract bool RootNodeIsValid(TreeViewNode<ObjectType> rootNode);

		protected abstract IEnumerable<ObjectType> GetChildren(TreeViewNode<ObjectType> parentNode, bool sort);

		protected abstract IEnumerable<TreeFolder<ObjectType>> GetFolderChildren(TreeViewNode<ObjectType> parentNode, bool sort);

		protected abstract bool IsShownInTree(ObjectType obj, string folderName);

		protected abstract string GetDisplayName(ObjectType obj);

		protected abstract TreeFolder<ObjectType> GetFolder(ObjectType obj);

		protected abstract string GetNodeTypeDescription(TreeViewNode<ObjectType> node);

		protected virtual bool IsIndividuallyCheckable(ObjectType obj)
		{
			return false;
		}

		protected virtual bool IsReadOnly(ObjectType obj)
		{
			return false;
		}

		protected virtual bool IsBold(TreeViewNode<ObjectType> node)
		{
			return false;
		}

		protected virtual bool ShouldAutoExpand(TreeViewNode<ObjectType> node)
		{
			return false;
		}

		protected virtual bool IsCheckBoxVisible(TreeViewNode<ObjectType> node)
		{
			return false;
		}

		protected virtual bool IsCheckBoxEnabled(TreeViewNode<ObjectType> node)
		{
			return true;
		}

		protected virtual bool ObjectSupportsInPlaceTextEditing(ObjectType obj)
		{
			return false;
		}

		protected virtual bool HasCheckboxWithIndeterminateState(ObjectType obj)
		{
			return false;
		}

		protected virtual bool AdhocDataSupportsInPlaceTextEditing(IAdhocTreeViewNodeData obj)
		{
			return false;
		}

		protected virtual string? GetRootFolderName(ObjectType obj)
		{
			return null;
		}

		protected virtual string? GetToolTip(TreeViewNode<ObjectType> node)
		{
			return null;
		}

		protected virtual bool IsDropBeforeOrAfterPossible(
			DragInfo objectBeingDragged,
			AllowedDropTypes allowedDropTypes,
			TreeViewNode<ObjectType> node
		)
		{
			return false;
		}

		protected virtual bool IsDropInsidePossible(
			DragInfo objectBeingDragged,
			AllowedDropTypes allowedDropTypes,
			TreeViewNode<ObjectType> node
		)
		{
			return true;
		}

		/// <summary>
		/// Only valid for object nodes; folder nodes fail the assertion.
		/// </summary>
		protected virtual bool? IsObjectNodeChecked(TreeViewNode<ObjectType> node)
		{
			node.IsFolder.MustBeFalse();

			return false;
		}

		/// <summary>
		/// By default, returns the topmost ancestor of obj
		/// that is in the supplied roots collection, or obj itself if no ancestors are present in the roots collection.
		/// </summary>
		protected virtual ObjectType? GetRoot(ObjectType? obj)
		{
			// Climbs through GetParent until an object that is a root is found. Returns null when
			// obj is null or when the chain ends with no root on it.
			ObjectType? result = obj;
			while (result is not null && !this.IsRoot(result))
			{
				result = this.GetParent(result);
			}

			return result;
		}

		protected virtual void ExtraRefresh(TreeViewNode<ObjectType> node) { }

		/// <summary>
		/// True if the node has any object, folder or adhoc children. Each source is tested only
		/// with Any, unsorted, so no full list is built.
		/// </summary>
		protected virtual bool HasChildren(TreeViewNode<ObjectType> parentNode)
		{
			return this.GetChildren(parentNode, false).Any()
				|| this.GetFolderChildren(parentNode, false).Any()
				|| this.GetAdhocChildren(parentNode).Any();
		}

		/// <summary>
		/// Retrieves the children of a tree node. It's not assured that this method is only called once per each node.
		/// </summary>
		/// <param name="parentNode">The parent node</param>
		protected virtual IEnumerable<IAdhocTreeViewNodeData> GetAdhocChildren(TreeViewNode<ObjectType> parentNode)
		{
			// Adhoc children are only expanded outside a merge context; during a merge adhoc nodes
			// always appear as leaves.
			if (parentNode.IsAdhocNode && this.MergeContext.IsNone())
			{
				return parentNode.AdhocData!.GetChildren();
			}
			return Enumerable.Empty<IAdhocTreeViewNodeData>();
		}

		protected virtual InteractionType NodeActionsInteractionType => InteractionType.None;

		private IEnumerable<InteractionItem> NodeActionsInteractions(TreeViewNode<ObjectType> node)
		{
			// Returns no interactions when the derived class sets no interaction type, so no
			// lookup is done.
			if(this.NodeActionsInteractionType == InteractionType.None)
			{
				return Enumerable.Empty<InteractionItem>();
			}

			return this
					.ApplicableInteractions(node.AsCommandTarget, this.NodeActionsInteractionType, false)
					.Select(x => {
						// Strips accelerator markers from the text, since node actions are shown
						// outside a menu.
						x.Text = x.Text.WithoutAccelerators();
						return x;
					});
		}


		protected virtual bool ShowIconDecorations => true;

		protected virtual bool IsFakeFolder(TreeViewNode<ObjectType> node)
		{
			return false;
		}

		protected virtual bool IsVisibleAdditionalCondition(TreeViewNode<ObjectType> node)
		{
			return true;
		}

		/// <summary>
		/// Selection changes reported by the view count as user driven.
		/// </summary>
		protected virtual void OnSelectionChanged(string[] keys)
		{
			this.OnSelectionChangedByUser(keys);
		}

		void OnSelectionChangedProgramatically()
		{
			this.OnAfterSelectionChangedProgramatically();
		}

		protected virtual void OnNodeExpanded(TreeViewNode<ObjectType> node)
		{
			this.ExpandedOrCollapsed?.Invoke(node);
		}

		protected virtual void OnNodeCollapsed(TreeViewNode<ObjectType> node)
		{
			this.ExpandedOrCollapsed?.Invoke(node);
		}

		[BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
		protected virtual void OnNodeDoubleClicked(
			object sender,
			ObjectHandledEventArgs<TreeViewNode<ObjectType>> e
		)
		{
			// Otherwise can raise InvaliOperationException if we are still processing a previous double click
			Runtime.SafeExecute(ExceptionType.UserInterface, () =>
			{
				TreeViewNode<ObjectType> node = e.Object;
				// A non-folder double click is offered first to DoubleClick subscribers; if one
				// returns true the click is handled. Otherwise it is treated as the Enter key.
				if (!node.IsFolder && DoubleClick?.Invoke(node.Object) == true)
				{
					e.Handled = true;
					return;
				}
				e.Handled = this.InnerOnKeyPressed(ShortcutKey.Enter, true);
			}, this.GetPresenterContext());
		}

		protected virtual void OnMouseEnterNode(TreeViewNode<ObjectType> node)
		{
			this.MouseEnterNode?.Invoke(node);
		}

		protected virtual void OnMouseLeaveNode()
		{
			this.MouseLeaveNode?.Invoke();
		}

		/// <summary>
		/// Refreshes command availability before notifying listeners, so they see up-to-date
		/// command state.
		/// </summary>
		protected virtual void OnNodeIsCheckedChanged(TreeViewNode<ObjectType> node)
		{
			this.OnCommandTargetChanged();
			this.CheckedNodesChanged?.Invoke();
		}

		#endregion Abstract/Overrides

		protected ObjectType? GetParent(TreeViewNode<ObjectType> node)
		{
			return this.impl.GetParent(node);
		}

		/// <summary>
		/// Returns the root of a node. Root is an ancester that is in the root list.
		/// </summary>
		/// <param name="node">Node whose root to find.</param>
		protected ObjectType? GetRoot(TreeViewNode<ObjectType> node)
		{
			return this.impl.GetRoot(node);
		}

		/// <summary>
		/// -1 is the default generation when the derived class does not track changes.
		/// </summary>
		protected virtual long GetGeneration(ObjectType obj)
		{
			return -1;
		}

		/// <summary>
		/// Defaults to the object's own generation; derived classes can track child collections
		/// separately.
		/// </summary>
		protected virtual long GetChildCollectionsGeneration(ObjectType obj)
		{
			return this.GetGeneration(obj);
		}

		protected virtual bool ShowFoldersLast(TreeViewNode<ObjectType> parentNode)
		{
			return false;
		}

		protected virtual IEnumerable<object> ExtraSort(
			TreeViewNode<ObjectType> parentNode,
			IEnumerable<object> allChildrenInOrder
		)
		{
			return allChildrenInOrder;
		}

		protected virtual void SetIsChecked(ObjectType obj, bool? value)
		{
			/* do nothing */
		}

		protected virtual void SetFolderIsChecked(IEnumerable<ObjectType> children, bool? value)
		{
			// Default folder check state: the same value is set on every child individually.
			children.Apply(ov => this.SetIsChecked(ov, value));
		}

		protected virtual void CreateCustomFolders(TreeViewNode<ObjectType> node, object child)
		{
			/* Do nothing */
		}

		protected virtual void Decorate(TreeViewNode<ObjectType> node)
		{
			/* Do nothing */
		}

		#endregion API: Methods

		#region Logic/Extension points

		/// <summary>
		/// Gets or sets the value of the scroll right if needed. Note that this is a forward of the inherited version,
		/// it is duplicated here just to define the event modifiers.
		/// </summary>
		public override event Action? ScrollPositionChanged
			{
				add { this.impl.ScrollPositionChanged += value; }
				remove { this.impl.ScrollPositionChanged -= value; }
			}

		/// <summary>
		/// Gets or sets the value of the scroll right if needed. Note that this is a forward of the inherited version,
		/// it is duplicated here just to define the event modifiers.
		/// </summary>
		public override double HorizontalScrollPosition
		{
			get { return this.impl.HorizontalScrollPosition; }
			set { this.impl.HorizontalScrollPosition = value; }
		}

		/// <summary>
		/// Gets or sets the value of the scroll right if needed.
		/// Note that this is a forward of the inherited version, it is duplicated here just to define the event modifiers.
		/// </summary>
		public override double VerticalScrollPosition
		{
			get { return this.impl.VerticalScrollPosition; }
			set { this.impl.VerticalScrollPosition = value; }
		}

		protected override void InnerRefreshView()
		{
			this.impl.RefreshView();
		}

		/// <summary>
		/// The getter copies into an array so the caller is not affected by later selection
		/// changes.
		/// </summary>
		protected sealed override IEnumerable<ICommandTarget> InnerSelection
		{
			get { return this.SelectedNodes.Select(x => x.AsCommandTarget).ToArray(); }
			set
			{
				IEnumerable<ICommandTarget> innerSelection = value;

				// With the feature flag set, a failure to find a node is handled silently and the
				// view is refreshed, not thrown to the caller.
				if (FeaturesProvider.Values.TryToFixTreeNodeNotFoundCrash)
				{
					Safe.Action(() => this.InternalSetSelectionFromNodePath(innerSelection))
						.OnError(_ => this.InnerRefreshView())
						.ExecuteWithSilentErrorHandling(TREE_NODE_NOT_FOUND, ExceptionType.UserInterface, null, null);
					return;
				}

				this.InternalSetSelectionFromNodePath(innerSelection);
			}
		}

		/// <summary>Whether or not this presenter is controlled by another one (one example is code presenters and code tree presenters)
		/// When this value is true, it's assumed that ForceRefreshView() will also handle the view refresh and, as such, all extra actions should
		/// be perform by AbstractTreePresenter except for the actual visual refresh of the view</summary>
		protected override bool IsViewControlledByThisPresenter
		{
			get { return false; }
		}

		protected TreeViewNode<ObjectType> CreateCustomNode(
			TreeViewNode<ObjectType> parentNode,
			object obj,
			Icon icon)
		{
			return this.impl.CreateCustomNode(parentNode, obj, icon);
		}

		protected void StartNodeEdition(TreeViewNode<ObjectType> node)
		{
			this.impl.StartNodeEdition(node);
		}

		protected bool StartStarsAnimation(ObjectType obj)
		{
			return this.impl.StartStarsAnimation(obj);
		}

		#region Get icon

		protected abstract Icon GetIcon(ObjectType obj);

		protected virtual Icon GetExpandedIcon(ObjectType obj)
		{
			return this.GetIcon(obj);
		}

		protected virtual Icon GetIcon(TreeFolder<ObjectType> folder)
		{
			return "Folder".ToIcon(); // chosen: the tree holds no value for this
		}

		protected virtual Icon GetExpandedIcon(TreeFolder<ObjectType> folder)
		{
			return Constants.FolderExpandedIcon.ToIcon();
		}

		#endregion

		/// <summary>
		/// Gets the node for a given object. Returns null if the object does not exist in the tree.
		/// </summary>
		public TreeViewNode<ObjectType>? GetNode(ObjectType obj, bool expandParents)
		{
			return this.impl.GetNode(obj, expandParents);
		}

		/// <summary>
		/// ForcedRefreshViewEnded runs even when the base refresh throws, so the inner presenter
		/// never stays in the refresh state.
		/// </summary>
		public override bool ForceRefreshView()
		{
			try
			{
				impl.ForcedRefreshViewStarting();

				return base.ForceRefreshView();
			}
			finally
			{
				impl.ForcedRefreshViewEnded();
			}
		}

		internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
		{
			// Edit shortcuts are refused in read-only trees or when edit menu interactions are not
			// allowed.
			if (!this.ShouldProcessEditKeys(key))
			{
				return false;
			}

			// The inner tree handles the key first; the base handler is only consulted when it
			// returns true.
			return impl.HandleKeyPressed(key, checkParent)
				&& base.InnerOnKeyPressed(key, checkParent);
		}

		/// <summary>
		/// Forces the update of information and displaying in a specific node
		/// To be used when the nodes were created and a filter is applied a posteriori
		/// </summary>
		/// <param name="node">Node to update</param>
		public void ForceRefreshNode(TreeViewNode<ObjectType> node)
		{
			impl.ForceRefreshNode(node);
		}

		public override void OnAfterDragDrop()
		{
			this.impl.OnAfterDragDrop();
		}

		public TreeViewNode? Map(
			TreeViewNode sourceNode,
			ITreePresenterWithMapping targetPresenter,
			Func<AbstractObject, AbstractObject?> objectMapper)
		{
			// Both presenters and nodes must share ObjectType; the assertions fail otherwise.
			targetPresenter.MustBe<AbstractTreeEditorPresenter<ObjectType>>();
			sourceNode.MustBe<TreeViewNode<ObjectType>>();

			// Choose the root that maps (using objectMapper)
			Stack<TreeViewNode<ObjectType>> sourcePath = new ();
			for(var cur = (TreeViewNode<ObjectType>?)sourceNode; cur is not null; cur = cur.Parent)
			{
				sourcePath.Push(cur);
			}
			var targetRoot = (AbstractTreeEditorPresenter<ObjectType>)targetPresenter;

			var sourceRoot = sourcePath.Pop();
			// Matches the source root against the target's roots; null if none can be the same
			// node.
			TreeViewNode<ObjectType>? mappedNode = targetRoot.RootNodes
				.FirstOrDefault(n => this.NodesCanBeSame(sourceRoot, n, objectMapper));

			while (mappedNode is not null
				   && sourcePath.TryPop(out TreeViewNode<ObjectType>? sourceAncestor))
			{
				// Descends one level per source ancestor; the result is null as soon as a level
				// has no matching child or the target node has no children.
				mappedNode =
					mappedNode.HasChildren
					? this
					  .SafeGetChildrenEvenWhenCollapsed(mappedNode)
					  .FirstOrDefault(n => this.NodesCanBeSame(sourceAncestor!, n, objectMapper))
					: null;
			}

			return mappedNode;
		}

		/// <returns>Returns false in case the nodes are from different types.</returns>
		private bool NodesCanBeSame(
			TreeViewNode<ObjectType>? sourceNode,
			TreeViewNode<ObjectType>? targetNode,
			Func<AbstractObject, AbstractObject?> objectMapper)
		{
			// Two missing parents match, which ends the recursion for folders at root level.
			if (sourceNode is null && targetNode is null)
			{
				return true;
			}
			(sourceNode is null || targetNode is null).MustBeFalse();
			if (sourceNode!.IsFolder != targetNode!.IsFolder)
			{
				return false;
			}

			TreeFolder<ObjectType>? sourceFolder = sourceNode.Folder;
			TreeFolder<ObjectType>? targetFolder = targetNode.Folder;

			AbstractObject? sourceObject = this.GetAbstractObjectFromNode(sourceNode);
			AbstractObject? targetObject = this.GetAbstractObjectFromNode(targetNode);

			// Nodes are the same when they share the object or the mapper sends the source object
			// to the target object.
			var isSameNode = ReferenceEquals(sourceObject, targetObject) || objectMapper(sourceObject!) == targetObject;

			if (sourceNode.IsFolder)
			{
				// Folders match by their owning objects when both have one, otherwise by folder
				// name; then their parents must match as well, recursively.
				var sameFolderName = sourceFolder!.Name == targetFolder!.Name;
				var shouldUseKnows = sourceObject is not null && targetObject is not null;
				var canBeSameNode = shouldUseKnows ? isSameNode : sameFolderName;
				return canBeSameNode ? NodesCanBeSame(sourceNode.Parent, targetNode.Parent, objectMapper) : false;
			}

			return isSameNode;
		}

		public ICommandTarget? Map(ICommandTarget sourceObj, IPresenterWithMapping targetPresenter, Func<AbstractObject, AbstractObject?> objectMapper)
		{
			targetPresenter.MustBe<ITreePresenterWithMapping>();

			// sourceObj must be a tree object or a tree folder, and its node must exist in this
			// tree; the node is found with its parents expanded.
			ObjectType? sourceNode = sourceObj as ObjectType;
			TreeFolder<ObjectType>? sourceFolder = sourceObj as TreeFolder<ObjectType>;
			(sourceNode is not null || sourceFolder is not null).MustBeTrue();

			TreeViewNode<ObjectType>? sourceTreeViewNode = sourceNode is not null 
				? this.GetNode(sourceNode, true).AndCheckNotNull()
				: this.GetNode(sourceFolder!, true).AndCheckNotNull();

			TreeViewNode<ObjectType>? result = (TreeViewNode<ObjectType>?)this.Map(sourceTreeViewNode!, (ITreePresenterWithMapping)targetPresenter, objectMapper);
			return result?.AsCommandTarget;
		}

		public IEnumerable<TreeViewNode<ObjectType>> SafeGetChildrenEvenWhenCollapsed(TreeViewNode<ObjectType> parentNode)
		{
			return this.impl.SafeGetChildrenEvenWhenCollapsed(parentNode);
		}

		/// <summary>
		/// Determines whether the tree should add seed data for integration tree nodes.
		/// </summary>
		protected virtual bool IsIntegrationTreePresenter()
		{
			return false;
		}
		
		/// <summary>
		/// Gets the parent node of a folder, taking into account the ordering, auto expansion of foldeers, etc 
		/// </summary>
		TreeViewNode<ObjectType> ITreePresenterBehaviors<ObjectType>.GetParentNode(TreeFolder<ObjectType> folder, bool expandParents)
		{
			// Returns null when the folder's parent object has no node in the tree.
			TreeViewNode<ObjectType>? node = this.GetNode(folder.Parent, expandParents);
			if (node is null)
			{
				return null!;
			}

			// Plugin integration descriptors are only taken into account in a merge context or for
			// integration tree presenters.
			IEnumerable<ITopLevelIntegrationDescriptor> pluginDescriptord = PluginProvider.Implementations
				.OfType<ITopLevelIntegrationDescriptor>()
				.Where(x => !this.MergeContext.IsNone() || this.IsIntegrationTreePresenter());

			// Web references and plugin folders under an ESpace are not direct children; they are
			// placed under one of the integration folders, so that folder becomes the parent.
			if (folder.Parent is ESpace)
			{
				if (folder.Name == ESpace.WebReferencesCollectionMetadata.ESpaceTreeFolder
					|| pluginDescriptord.Any(x => x.GetParentFolder() == folder.Name))
				{
					node = node.Children.First(x => x.Folder.Name.IsOneOf(
						ESpace.CustomClientsCollectionMetadata.ESpaceTreeFolder,
						ESpace.CustomServicesCollectionMetadata.ESpaceTreeFolder,
						ESpace.WebReferencesCollectionMetadata.ESpaceTreeFolder,
						ESpace.WebServicesCollectionMetadata.ESpaceTreeFolder));
				}
			}

			// Client and server variables are shown under a shared Variables folder, which becomes
			// the parent. Children are read even when the node is collapsed.
			if (folder.Name.IsOneOf("ClientVariables", "ServerVariables"))
			{
				node = (node.IsExpanded ? node.Children : node.GetChildrenWhenCollapsed())
					.Single(x => x.Folder?.Name == "Variables");
			}

			// The chosen parent must have children, since the folder's node is expected inside it.
			node.HasChildren.MustBeTrue($"The node for {folder.DisplayName} should have children and at least have a child for {node.DisplayName}");

			if (expandParents && !node.IsExpanded)
			{
				node.IsExpanded = true;
			}

			return node;
		}

		#endregion Logic/Extension points

		#region API: Methods

		/// <summary>
		/// Gets the node for a given folder. Returns null if the folder does not exist in the tree.
		/// </summary>
		public TreeViewNode<ObjectType>? GetNode(TreeFolder<ObjectType> folder, bool expandParents)
		{
			return this.impl.GetNode(folder, expandParents);
		}

		/// <summary>
		/// Set this.SelectedNodes to node identified in parent given pathFromParentToTarget that is a collection of node folders.
		/// </summary>
		/// <param name="parent">A command target that belongs to the source of the tree nodes</param>
		/// <param name="pathFromParentToTarget">An enumerable containing the folders that are part of the path from the parent command target</param>
		public ICommandTarget? SetSelectionFromNodePath(ICommandTarget? parent, string[]? pathFromParentToTarget)
		{
			// Returns the selected target only when exactly one node was selected, otherwise null.
			return this.InternalSetSelectionFromNodePath(parent.ToEnumerable(), pathFromParentToTarget).FirstIfSingleOrDefault()?.AsCommandTarget;
		}

		/// <summary>
		/// Soft select a node even if it's not put into focus.
		/// It will only hard select when activated or de-activated.
		/// </summary>
		/// <param name="node">The node to soft-select</param>
		public void HighlightNode(TreeViewNode<ObjectType>? node, RelativePosition? relativePosition)
		{
			impl.HighlightNode(node, relativePosition);
		}

		#endregion API: Methods

		#region private

		#region Logic/Extension points

		// The default implementation works if the object type that is used in the tree also implements the object 
		// model interface
		protected virtual AbstractObject? GetAbstractObjectFromNode(TreeViewNode<ObjectType> treeViewNode)
		{
			// Casts the node object straight to AbstractObject; derived classes whose object type
			// is not an AbstractObject must override this.
			return (AbstractObject?)(object?)treeViewNode.Object;
		}

		#endregion Logic/Extension points

		#region Serialization

		/// <summary>
		/// This should be used to show *DECENTLY* detailed info about a node. Descendant classes should override it and call the inherited version.
		/// </summary>
		/// <param name="node">The node to describe</param>
		/// <param name="writer">The writer</param>
		/// <param name="compactMode">True if the description should be really short, only showing the object type and the display name</param>
		protected virtual void WriteNodeDescription(
			TreeViewNode<ObjectType> node,
			IndentedWriter writer,
			bool compactMode
		)
		{
			// Compact mode writes only the display name.
			if(compactMode)
			{
				writer.WriteLine(node.DisplayName);
				return;
			}

			// Full mode writes the display name and the dumped properties; an object with no
			// properties leaves nothing after the colon.
			writer.WriteLine(
				"["
				+ node.DisplayName
				+ ":"
				+ (node.Object is null
					? string.Empty
					: this.GetPropertiesToDump(node.Object))
			);
		}

		protected virtual string? GetPropertiesToDump(ObjectType obj)
		{
			return null;
		}

		#endregion Serialization

		#region Behaviors

		protected virtual bool? IsChecked(TreeViewNode<ObjectType> node)
		{
			return this.impl.IsChecked(node);
		}


		/// <summary>
		/// Method used by the GeneralTreePresenter to check for additional conditions for visibility
		/// It only applies when there is a filter applied
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		protected virtual bool VisibilityFilterAdditionalCondition(
			TreeViewNode<ObjectType> node
		)
		{
			return true;
		}

		/// <summary>
		/// Handle the processing of a given click interaction item use case. Descendant classes should override it and call the inherited version.
		/// </summary>
		/// <param name="interactionItem">The interaction item that was clicked</param>		
		protected virtual void OnNodeInteractionItemClicked(
			InteractionItem interactionItem
		)
		{
			/* to be implemented by subclasses */
		}

		/// <summary>
		/// Method used by the DragDrop decoration services to obtain an unique drop target node and decoration when the presenter and/or its view has some
		/// specific decoration not handled in the general flow.
		/// </summary>
		/// <param name="dragDropDecoration">The original drag drop decoration</param>
		/// <param name="node">The current treeview node under the mouse</param>
		/// <returns>A tuple with 2 defined objects containing information of the new drop target and decoration</returns>
		protected virtual (TreeViewNode<ObjectType>? newTarget, DragDropDecoration newDecoration) GetNewDropTargetNodeAndDecoration(
			DragDropDecoration dragDropDecoration,
			TreeViewNode<ObjectType> node
		)
		{
			return new(null, default);
		}

		#endregion Behaviors

		/// <summary>
		/// Recursive method to locate and set the selection from a specific nodePath.
		/// </summary>
		/// <param name="commandTargetPath">The command targets whose nodes are to be selected</param>
		/// <param name="pathFromParentToTarget">An enumerable containing the folders that are part of the path from the commandTarget</param>
		private ICollection<TreeViewNode<ObjectType>> InternalSetSelectionFromNodePath(
			IEnumerable<ICommandTarget> commandTargetPath,
			string[]? pathFromParentToTarget = null)
		{
			var result = new HashSet<TreeViewNode<ObjectType>>();

			// The folder path is only walked when it is non-empty; otherwise each target's own
			// node is selected.
			bool mustExpandPath = !pathFromParentToTarget.IsNullOrEmpty();
			try
			{
				foreach (ICommandTarget commandTarget in commandTargetPath)
				{
					if (commandTarget is ObjectType node)
					{
						// Targets with no node in the tree are skipped, so the selection may hold
						// fewer nodes than requested.
						TreeViewNode<ObjectType>? treeViewNode = this.GetNode(node, expandParents: true);
						if (treeViewNode is null)
						{
							continue;
						}
						if (mustExpandPath)
						{
							treeViewNode = ExpandPathAndGetNode(treeViewNode, pathFromParentToTarget!);
						}
						result.Add(treeViewNode);
					}
					else if (commandTarget is TreeFolder<ObjectType> folder)
					{
						TreeViewNode<ObjectType>? treeViewNode = this.GetNode(folder, expandParents: true);
						if (treeViewNode is null) { continue; }
						result.Add(treeViewNode);
					}
				}
			}
			catch (PresenterStateException nodeNotFoundException)
			{
				if (System.Diagnostics.Debugger.IsAttached)
				{
					System.Diagnostics.Debugger.Break();
				}

				String dump = String.Empty;
				using (var stringWriter = new StringWriter())
				{
					using (var stringWriterIndented = new IndentedWriter(stringWriter))
					{
						this.Dump(stringWriterIndented);
					}
					dump = stringWriter.ToString();
				}
				throw new InvalidOperationException(
					nodeNotFoundException.Message + Environment.NewLine + dump,
					nodeNotFoundException // Preserve original exception, just in case if it gives us more insights about the exception
					);
			}

			// The selection is applied even when it is empty, which clears the current selection.
			this.impl.SetSelection(result);
			return result;
		}

		/// <summary>
		/// Expands each level and moves to the adhoc child whose object name matches the next path
		/// entry. If no child matches, the result becomes null and the next iteration fails on it.
		/// </summary>
		private TreeViewNode<ObjectType> ExpandPathAndGetNode(TreeViewNode<ObjectType> node, string[] relativePathToFirstParentWithEditableDataAvailable)
		{
			foreach (var node_name in relativePathToFirstParentWithEditableDataAvailable)
			{
				node.IsExpanded = true;

				node = node.Children.SingleOrDefault(c => ((IObjectInAdhocTreeNode)c.AdhocData!).Object.Name.ToString() == node_name)!;
			}
			return node;
		}

		private void Dump(
			TreeViewNode<ObjectType> parent,
			IndentedWriter writer,
			Predicate<TreeViewNode<ObjectType>> ignoreNode,
			bool compactMode
		)
		{
			// An ignored node is skipped with its whole subtree.
			if (ignoreNode(parent))
			{
				return;
			}

			if (!compactMode)
			{
				writer.WriteLine("(");
			}

			this.WriteNodeDescription(parent, writer, compactMode);

			if (parent.HasChildren)
			{
				// Expanding makes the children materialized so they can be listed; dumping changes
				// the visible tree state.
				parent.IsExpanded = true; // To make sure we meet our conditions

				if (compactMode)
				{
					// In compact mode children are written with a comma separator as indentation.
					writer.IncrIndent(", ");
				}
				else
				{
					writer.IncrIndent();
				}

				parent.Children.Apply(n => this.Dump(n, writer, ignoreNode, compactMode));

				writer.DecrIndent();
			}
		}

		/// <summary>
		/// Check whether this is a keboard shortcut that should be processed by the tree (in case this is an editable tree)
		/// </summary>
		private bool ShouldProcessEditKeys(ShortcutKey key)
		{
			var mappings = ShortcutKeysMappings.Current;
			// Only edit shortcuts are blocked; other keys still pass in read-only trees.
			if ((
					this.ReadOnlyMode
					|| !this.AllowsEditMenuInteractions
				)
				&& key.IsEditCommandShortcut(mappings)
			)
			{
				return false;
			}

			return true;
		}

		#endregion private


		private void OnNodeTextChanged(TreeViewNode<ObjectType> node, string newName)
		{
			// Renaming in place is only expected when the presenter supports in-place text
			// editing.
			this.SupportsInPlaceTextEditing.MustBeTrue();

			// Object Has a Label: Objects have either Label or Name property, but not both at the same time
			if (node.Object is IObjectWithWritableLabel objWithName)
			{
				LabelCommands.ChangeObjectLabel(this, objWithName, newName);
			}
			// Object Has a Name
			else if (node.Object is IObjectWithWritableName objWithWritableName)
			{
				RenameCommands.RenameObject(this, objWithWritableName, newName);
			}
			// Object is a Tuple Property inside an Entity
			else if (node.AdhocData is IObjectInAdhocTreeNode obj)
			{
				// Renaming a nested attribute rewrites the type of the owning editable node, not
				// the attribute itself.
				if (obj.Object is IObjectWithWritableName objectWithWritableName && objectWithWritableName is IObjectWithTypeProperty)
				{
					var editableNode = node.GetEditableNode();
					// Without an editable ancestor there is nothing that can hold the change, so
					// the rename is ignored.
					if (editableNode is null)
					{
						return;
					}

					var objectWithTypeProperty = editableNode.GetObjectWithTypeProperty();

					var pathToParentWithEditableDataAvailable = editableNode.GetPathToChild(node);

					// Walks the path to confirm the renamed node is still reachable from the
					// editable node before changing anything.
					var dummy = this.ExpandPathAndGetNode(editableNode, pathToParentWithEditableDataAvailable);
					if (dummy is null) { return; }

					Command.Execute(
						this.GetPresenterContext(),
						BridaNia.Internal.Resources.Commands.COMPOUND_DATA_TYPE,
						() =>
						{
							ICompoundDataTypeService compoundDataTypeService = ServicesFactory.Instance.CreateCompoundDataTypeService(obj.OwnerESpace);

							// Gives the owner a new type in which the attribute at this path has
							// the new name.
							objectWithTypeProperty.Type = compoundDataTypeService.UpdateAttribute(
								objectWithTypeProperty.Type, pathToParentWithEditableDataAvailable, newName);

							var newlyRenamedObject = CompoundDataTypeHelper.GetTargetAttributeAfterRename(editableNode, objectWithTypeProperty.Type, pathToParentWithEditableDataAvailable);
							// Change the last member of the path (the node that was renamed) to the adhoc name of the new mapped node
							// This is because after the rename, the cached AdhocData will have the outdated ADHOC name
							pathToParentWithEditableDataAvailable[pathToParentWithEditableDataAvailable.Count() - 1] =
							   newlyRenamedObject.DisplayName;
							// Selects the renamed attribute after the command, through the updated
							// path.
							return CommandResult.Select(newlyRenamedObject, objectWithTypeProperty.Object, pathToParentWithEditableDataAvailable);
						});
				}
			}
		}

		private void OnFilterChanged()
		{
			this.FilterChanged?.Invoke();
		}

		private void OnButtonGroupFilterClicked(double id)
		{
			this.ButtonGroupFilterClicked?.Invoke(id);
		}

		#region ITreePresenterBehaviors

		IEnumerable<object> ITreePresenterBehaviors<ObjectType>.ExtraSort(TreeViewNode<ObjectType> parentNode, IEnumerable<object> allChildrenInOrder)
		{
			return this.ExtraSort(parentNode, allChildrenInOrder);
		}

		IEnumerable<IAdhocTreeViewNodeData> ITreePresenterBehaviors<ObjectType>.GetAdhocChildren(TreeViewNode<ObjectType> parentNode)
		{
			return this.GetAdhocChildren(parentNode);
		}

		long ITreePresenterBehaviors<ObjectType>.GetChildCollectionsGeneration(ObjectType obj)
		{
			return this.GetChildCollectionsGeneration(obj);
		}

		IEnumerable<ObjectType> ITreePresenterBehaviors<ObjectType>.GetChildren(TreeViewNode<ObjectType> parentNode, bool sort)
		{
			return this.GetChildren(parentNode, sort);
		}

		string ITreePresenterBehaviors<ObjectType>.GetDisplayName(ObjectType obj)
		{
			return this.GetDisplayName(obj);
		}

		TreeFolder<ObjectType> ITreePresenterBehaviors<ObjectType>.GetFolder(ObjectType obj)
		{
			return this.GetFolder(obj);
		}

		IEnumerable<TreeFolder<ObjectType>> ITreePresenterBehaviors<ObjectType>.GetFolderChildren(TreeViewNode<ObjectType> parentNode, bool sort)
		{
			return this.GetFolderChildren(parentNode, sort);
		}

		long ITreePresenterBehaviors<ObjectType>.GetGeneration(ObjectType obj)
		{
			return this.GetGeneration(obj);
		}

		InteractionType ITreePresenterBehaviors<ObjectType>.NodeActionsInteractionType => this.NodeActionsInteractionType;

		IEnumerable<InteractionItem> ITreePresenterBehaviors<ObjectType>.GetInteractionItems(TreeViewNode<ObjectType> node)
		{
			return this.NodeActionsInteractions(node);
		}

		bool ITreePresenterBehaviors<ObjectType>.ShowIconDecorations => this.ShowIconDecorations;

		string ITreePresenterBehaviors<ObjectType>.GetNodeTypeDescription(TreeViewNode<ObjectType> node)
		{
			return this.GetNodeTypeDescription(node);
		}

		ObjectType? ITreePresenterBehaviors<ObjectType>.GetParent(ObjectType obj)
		{
			return this.GetParent(obj);
		}

		ObjectType? ITreePresenterBehaviors<ObjectType>.GetRoot(ObjectType obj)
		{
			return this.GetRoot(obj);
		}

		string? ITreePresenterBehaviors<ObjectType>.GetRootFolderName(ObjectType obj)
		{
			return this.GetRootFolderName(obj);
		}

		string? ITreePresenterBehaviors<ObjectType>.GetToolTip(TreeViewNode<ObjectType> node)
		{
			return this.GetToolTip(node);
		}

		bool ITreePresenterBehaviors<ObjectType>.HasChildren(TreeViewNode<ObjectType> parentNode)
		{
			return this.HasChildren(parentNode);
		}

		bool ITreePresenterBehaviors<ObjectType>.IsBold(TreeViewNode<ObjectType> node)
		{
			return this.IsBold(node);
		}

		bool ITreePresenterBehaviors<ObjectType>.IsCheckBoxEnabled(TreeViewNode<ObjectType> node)
		{
			return this.IsCheckBoxEnabled(node);
		}

		bool ITreePresenterBehaviors<ObjectType>.IsCheckBoxVisible(TreeViewNode<ObjectType> node)
		{
			return this.IsCheckBoxVisible(node);
		}

		bool ITreePresenterBehaviors<ObjectType>.IsDropBeforeOrAfterPossible(
			DragInfo objectBeingDragged,
			AllowedDropTypes allowedDropTypes,
			TreeViewNode<ObjectType> node
		)
		{
			return this.IsDropBeforeOrAfterPossible(objectBeingDragged, allowedDropTypes, node);
		}

		bool ITreePresenterBehaviors<ObjectType>.IsDropInsidePossible(
			DragInfo objectBeingDragged,
			AllowedDropTypes allowedDropTypes,
			TreeViewNode<ObjectType> node
		)
		{
			return this.IsDropInsidePossible(objectBeingDragged, allowedDropTypes, node);
		}

		bool ITreePresenterBehaviors<ObjectType>.IsFakeFolder(TreeViewNode<ObjectType> node)
		{
			return this.IsFakeFolder(node);
		}

		bool ITreePresenterBehaviors<ObjectType>.IsIndividuallyCheckable(ObjectType obj)
		{
			return this.IsIndividuallyCheckable(obj);
		}

		bool? ITreePresenterBehaviors<ObjectType>.IsObjectNodeChecked(TreeViewNode<ObjectType> node)
		{
			return this.IsObjectNodeChecked(node);
		}

		bool ITreePresenterBehaviors<ObjectType>.IsReadOnly(ObjectType obj)
		{
			return this.IsReadOnly(obj);
		}

		bool ITreePresenterBehaviors<ObjectType>.IsShownInTree(ObjectType obj, string folderName)
		{
			return this.IsShownInTree(obj, folderName);
		}

		bool ITreePresenterBehaviors<ObjectType>.IsVisibleAdditionalCondition(TreeViewNode<ObjectType> node)
		{
			return this.IsVisibleAdditionalCondition(node);
		}

		bool ITreePresenterBehaviors<ObjectType>.RootNodeIsValid(TreeViewNode<ObjectType> node)
		{
			return this.RootNodeIsValid(node);
		}

		bool ITreePresenterBehaviors<ObjectType>.ObjectSupportsInPlaceTextEditing(ObjectType obj)
		{
			return this.ObjectSupportsInPlaceTextEditing(obj);
		}

		bool ITreePresenterBehaviors<ObjectType>.HasCheckboxWithIndeterminateState(ObjectType obj)
		{
			return this.HasCheckboxWithIndeterminateState(obj);
		}

		bool ITreePresenterBehaviors<ObjectType>.AdhocDataSupportsInPlaceTextEditing(IAdhocTreeViewNodeData obj)
		{
			return this.AdhocDataSupportsInPlaceTextEditing(obj);
		}

		bool ITreePresenterBehaviors<ObjectType>.ShouldAutoExpand(TreeViewNode<ObjectType> node)
		{
			return this.ShouldAutoExpand(node);
		}

		bool ITreePresenterBehaviors<ObjectType>.ShowFoldersLast(TreeViewNode<ObjectType> parentNode)
		{
			return this.ShowFoldersLast(parentNode);
		}

		Icon ITreePresenterBehaviors<ObjectType>.GetIcon(ObjectType obj)
		{
			return this.GetIcon(obj);
		}

		Icon ITreePresenterBehaviors<ObjectType>.GetExpandedIcon(ObjectType obj)
		{
			return this.GetExpandedIcon(obj);
		}

		Icon ITreePresenterBehaviors<ObjectType>.GetIcon(TreeFolder<ObjectType> folder)
		{
			return this.GetIcon(folder);
		}

		Icon ITreePresenterBehaviors<ObjectType>.GetExpandedIcon(TreeFolder<ObjectType> folder)
		{
			return this.GetExpandedIcon(folder);
		}

		DropFeedback ITreePresenterBehaviors<ObjectType>.GetDragDropFeedback(
			DragInfo dragInfo,
			IDropTarget dropTarget,
			DropTargetRelativeLocation dropTargetRelativeLocation,
			AllowedDropTypes allowedDropTypes,
			bool testOnly,
			IDropLocationExtraInfo? extraInfo
		)
		{
			return this.GetDragDropFeedback(dragInfo, dropTarget, dropTargetRelativeLocation, allowedDropTypes, testOnly, extraInfo);
		}

		bool ITreePresenterBehaviors<ObjectType>.HandleBuiltinTextEditionShortcut(ShortcutKey key)
		{
			return AbstractEditorPresenter.HandleBuiltinTextEditionShortcut(key);
		}

		IDraggableObject? ITreePresenterBehaviors<ObjectType>.GetDraggableObject(IEnumerable<IDraggableObject> selection)
		{
			return selection.ToDraggableObject(this);
		}

		void ITreePresenterBehaviors<ObjectType>.SetIsChecked(ObjectType obj, bool? value)
		{
			this.SetIsChecked(obj, value);
		}

		void ITreePresenterBehaviors<ObjectType>.SetFolderIsChecked(IEnumerable<ObjectType> children, bool? value)
		{
			this.SetFolderIsChecked(children, value);
		}

		void ITreePresenterBehaviors<ObjectType>.CreateCustomFolders(TreeViewNode<ObjectType> node, object child)
		{
			this.CreateCustomFolders(node, child);
		}

		void ITreePresenterBehaviors<ObjectType>.Decorate(TreeViewNode<ObjectType> node)
		{
			this.Decorate(node);
		}

		bool ITreePresenterBehaviors<ObjectType>.VisibilityFilterAdditionalCondition(TreeViewNode<ObjectType> node)
		{
			return this.VisibilityFilterAdditionalCondition(node);
		}

		(TreeViewNode<ObjectType>? newTarget, DragDropDecoration newDecoration) ITreePresenterBehaviors<ObjectType>.GetNewDropTargetNodeAndDecoration(
			DragDropDecoration dragDropDecoration,
			TreeViewNode<ObjectType> node
		)
		{
			return this.GetNewDropTargetNodeAndDecoration(dragDropDecoration, node);
		}

		#endregion ITreePresenterBehaviors
	}
}
