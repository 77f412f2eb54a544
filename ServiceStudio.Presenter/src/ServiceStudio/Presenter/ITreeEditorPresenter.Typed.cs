/*
 * Adds typed access to the untyped ITreeEditorPresenter: nodes, selections and roots are exposed
 * as TreeViewNode<ObjectType> or as ObjectType itself. ObjectType must be a reference type that is
 * also a command target. Roots can be given as objects or as folders, and nodes can be looked up
 * from either.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Verify;
using ServiceStudio.View;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Presenter
{
	public interface ITreeEditorPresenter<ObjectType> : ITreeEditorPresenter where ObjectType : class, ICommandTarget
	{
        /// <summary>
        /// DoubleClick handlers receive the object and return a bool.
        /// </summary>
        event Func<ObjectType, bool> DoubleClick;
		event Action<TreeViewNode<ObjectType>> MouseEnterNode;
		event Action MouseLeaveNode;
        
        /// <summary>
        /// Only the object overload of AddRoots returns a bool; the folder overload returns
        /// nothing.
        /// </summary>
        bool AddRoots(IEnumerable<ObjectType> roots);
        void AddRoots(IEnumerable<TreeFolder<ObjectType>> roots);
        
        IEnumerable<TreeViewNode<ObjectType>> RootNodes { get; }
        /// <summary>
        /// SelectedNodes and CheckedNodes are settable here, though the untyped interface exposes
        /// them read-only.
        /// </summary>
        IEnumerable<TreeViewNode<ObjectType>> SelectedNodes { get; set; }
        IEnumerable<TreeViewNode<ObjectType>> CheckedNodes { get; set; }
        IEnumerable<ObjectType> RootObjects { get; }
        IEnumerable<TreeFolder<ObjectType>> RootFolders { get; }
        
        void ForceRefreshNode(TreeViewNode<ObjectType> node);
        
        TreeViewNode<ObjectType> GetNode(ObjectType obj, bool expandParents);
        
        TreeViewNode<ObjectType> GetNode(TreeFolder<ObjectType> folder, bool expandParents);

        IEnumerable<TreeViewNode<ObjectType>> GetAllVisibleNodes();
        
        /// <summary>
        /// Takes a parent and a path of strings from that parent to the target, and returns a
        /// command target.
        /// </summary>
        ICommandTarget SetSelectionFromNodePath(ICommandTarget parent, string[] pathFromParentToTarget);

        IEnumerable<TreeViewNode<ObjectType>> SafeGetChildrenEvenWhenCollapsed(TreeViewNode<ObjectType> parentNode);

        void HighlightNode(TreeViewNode<ObjectType> node, RelativePosition? relativePosition);

        void ExpandNode(TreeViewNode<ObjectType> node, bool expandDescendants);
	}
}
