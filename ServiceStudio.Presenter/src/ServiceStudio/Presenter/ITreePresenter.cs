/*
 * Declares the generic presenter behind a tree view. It builds nodes from root objects or root
 * folders, tracks selection, checks, expansion and scroll positions, and raises an event for each
 * kind of action on a node. ObjectType has the same constraint as in
 * ITreeEditorPresenter<ObjectType>, and many members here match members there.
 */
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.View;
using ObjectKey = BridaNia.ObjectKeys.ObjectKey;

namespace ServiceStudio.Presenter
{
    public interface ITreePresenter<ObjectType> : IBasePresenter, IDisposable where ObjectType : class, ICommandTarget
    {
        event Action<TreeViewNode<ObjectType>> RefreshingNode;
        /// <summary>
        /// SelectionChanged passes a string array rather than nodes.
        /// SelectionChangedProgramatically carries no arguments.
        /// </summary>
        event Action<string[]> SelectionChanged;
        event Action SelectionChangedProgramatically;
        event Action<TreeViewNode<ObjectType>> NodeExpanded;
        event Action<TreeViewNode<ObjectType>> NodeCollapsed;
        /// <summary>
        /// This is the one event here that uses EventHandler with ObjectHandledEventArgs over the
        /// node instead of a plain Action.
        /// </summary>
        event EventHandler<ObjectHandledEventArgs<TreeViewNode<ObjectType>>> NodeDoubleClicked;
        event Action<TreeViewNode<ObjectType>> NodeChecked;
        event Action<TreeViewNode<ObjectType>> MouseEnterNode;
        event Action MouseLeaveNode;
        event Action<TreeViewNode<ObjectType>, string> NodeTextChanged;
        event Action ScrollPositionChanged;
        event Action<InteractionItem> NodeInteractionItemClicked;

        event Action FilterChanged;

        event Action<double> ButtonGroupFilterClicked;

        TreePresenterParameters Parameters { get; }

		IEnumerable<TreeViewNode<ObjectType>> RootNodes { get; }
		
		IEnumerable<ObjectType> RootObjects { get; }

		IEnumerable<TreeFolder<ObjectType>> RootFolders { get; }

		IEnumerable<TreeViewNode<ObjectType>> SelectedNodes { get; }

        /// <summary>
        /// SelectedNodes is read-only here and changed through SetSelection, but CheckedNodes can
        /// be set directly.
        /// </summary>
        IEnumerable<TreeViewNode<ObjectType>> CheckedNodes { get; set; }
		
		/// <summary>
		/// Both scroll positions are doubles with setters, so a caller can read them and write them
		/// back.
		/// </summary>
		double HorizontalScrollPosition { get; set; }

		double VerticalScrollPosition { get; set; }

        double SelectedButtonGroupFilter { get; set; }

		void Activate();

		void FocusSelectedNode();

		bool AddRoots(IEnumerable<ObjectType> roots);

		void AddRoots(IEnumerable<TreeFolder<ObjectType>> roots);

		bool IsRoot(ObjectType obj);
		
		void Clear();

		IEnumerable<TreeViewNode<ObjectType>> GetAllVisibleNodes();

		IEnumerable<ObjectType> GetFilteredLeafObjects(Func<TreeViewNode<ObjectType>, bool> isLeafOverride);

		ObjectType GetParent(TreeViewNode<ObjectType> node);

		ObjectType GetRoot(TreeViewNode<ObjectType> node);

		TreeViewNode<ObjectType> GetNode(ObjectType obj, bool expandParents);

		TreeViewNode<ObjectType> GetNode(TreeFolder<ObjectType> folder, bool expandParents);

		void ExpandNode(TreeViewNode<ObjectType> node, bool expandChildren);

		void DoIgnoringEvents(Action action);

		void ForcedRefreshViewStarting();
		
		void ForcedRefreshViewEnded();

		void RefreshView();

		void ForceRefreshNode(TreeViewNode<ObjectType> node);

		/// <summary>
		/// Returns an IList here, while the typed editor interface's method of the same name
		/// returns an IEnumerable.
		/// </summary>
		IList<TreeViewNode<ObjectType>> SafeGetChildrenEvenWhenCollapsed(TreeViewNode<ObjectType> parentNode);

		void SetSelection(IEnumerable<TreeViewNode<ObjectType>> newSelection);

		/// <summary>
		/// Accepts any object, not only ObjectType, together with a parent node and an icon.
		/// </summary>
		TreeViewNode<ObjectType> CreateCustomNode(TreeViewNode<ObjectType> parentNode, object obj, Icon icon);

		bool HandleKeyPressed(ShortcutKey key, bool checkParent);

		void OnAfterDragDrop();

		void StartNodeEdition(TreeViewNode<ObjectType> node);

		bool StartStarsAnimation(ObjectType obj);

		void HighlightNode(TreeViewNode<ObjectType> node, RelativePosition? relativePosition);
		/// <summary>
		/// Returns a nullable bool, so null is a third answer besides true and false.
		/// </summary>
		bool? IsChecked(TreeViewNode<ObjectType> node);
	}
}
