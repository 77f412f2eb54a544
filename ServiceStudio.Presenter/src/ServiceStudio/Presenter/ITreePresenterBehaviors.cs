/*
 * Declares the per-type callbacks for the objects shown in a tree. They cover parents, roots and
 * children, folders, display text, icons, tooltips, check boxes, read-only and editing rules, drag
 * and drop, sorting, visibility and generation counters. Most take either an ObjectType or a
 * TreeViewNode<ObjectType>, with the same constraint as ITreePresenter<ObjectType>.
 */
#region Using Directives

using System.Collections.Generic;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Verify;
using ServiceStudio.View;
using ObjectKey = BridaNia.ObjectKeys.ObjectKey;

#endregion

namespace ServiceStudio.Presenter
{
	public interface ITreePresenterBehaviors<ObjectType> where ObjectType : class, ICommandTarget
	{
		ObjectType GetParent(ObjectType obj);

		TreeViewNode<ObjectType> GetParentNode(TreeFolder<ObjectType> folder, bool expandParents);

		bool RootNodeIsValid(TreeViewNode<ObjectType> rootNode);
		
		/// <summary>
		/// GetChildren and GetFolderChildren both take a sort flag, so the caller decides whether
		/// children are asked for sorted.
		/// </summary>
		IEnumerable<ObjectType> GetChildren(TreeViewNode<ObjectType> parentNode, bool sort);

		IEnumerable<TreeFolder<ObjectType>> GetFolderChildren(TreeViewNode<ObjectType> parentNode, bool sort);

		bool IsShownInTree(ObjectType obj, string folderName);

		string GetDisplayName(ObjectType obj);

		TreeFolder<ObjectType> GetFolder(ObjectType obj);

		bool IsIndividuallyCheckable(ObjectType obj);

		bool IsReadOnly(ObjectType obj);

		bool IsBold(TreeViewNode<ObjectType> node);

		bool ShouldAutoExpand(TreeViewNode<ObjectType> node);

		bool IsCheckBoxVisible(TreeViewNode<ObjectType> node);
		
		bool IsCheckBoxEnabled(TreeViewNode<ObjectType> node);

		bool ObjectSupportsInPlaceTextEditing(ObjectType obj);

		bool HasCheckboxWithIndeterminateState(ObjectType obj);

		bool AdhocDataSupportsInPlaceTextEditing(IAdhocTreeViewNodeData obj);

		string GetRootFolderName(ObjectType obj);

		string GetToolTip(TreeViewNode<ObjectType> node);

		bool IsDropBeforeOrAfterPossible(DragInfo objectBeingDragged, AllowedDropTypes allowedDropTypes,
			TreeViewNode<ObjectType> node);

		bool IsDropInsidePossible(DragInfo objectBeingDragged, AllowedDropTypes allowedDropTypes,
			TreeViewNode<ObjectType> node);

		/// <summary>
		/// Check state is three-valued. This returns a bool?, and SetIsChecked and
		/// SetFolderIsChecked take a bool?, so null passes both ways as a third value.
		/// </summary>
		bool? IsObjectNodeChecked(TreeViewNode<ObjectType> node);

		ObjectType GetRoot(ObjectType obj);

		bool HasChildren(TreeViewNode<ObjectType> parentNode);

		/// <summary>
		/// Adhoc children are IAdhocTreeViewNodeData rather than ObjectType. Their in-place editing
		/// check is the separate AdhocDataSupportsInPlaceTextEditing.
		/// </summary>
		IEnumerable<IAdhocTreeViewNodeData> GetAdhocChildren(TreeViewNode<ObjectType> parentNode);

		InteractionType NodeActionsInteractionType { get; }

		IEnumerable<InteractionItem> GetInteractionItems(TreeViewNode<ObjectType> node);

		bool ShowIconDecorations { get; }

		bool IsFakeFolder(TreeViewNode<ObjectType> node);

		bool IsVisibleAdditionalCondition(TreeViewNode<ObjectType> node);

		/// <summary>
		/// Two long counters per object: this one for the object, and GetChildCollectionsGeneration
		/// for its child collections.
		/// </summary>
		long GetGeneration(ObjectType obj);

        long GetChildCollectionsGeneration(ObjectType obj);

        bool ShowFoldersLast(TreeViewNode<ObjectType> parentNode);

		/// <summary>
		/// Receives all children already in order as plain objects and returns a sequence of
		/// objects.
		/// </summary>
		IEnumerable<object> ExtraSort(TreeViewNode<ObjectType> parentNode, IEnumerable<object> allChildrenInOrder);

		string GetNodeTypeDescription(TreeViewNode<ObjectType> node);

		Icon GetIcon(ObjectType obj);

		Icon GetExpandedIcon(ObjectType obj);

		Icon GetIcon(TreeFolder<ObjectType> folder);

		Icon GetExpandedIcon(TreeFolder<ObjectType> folder);

		/// <summary>
		/// Takes a testOnly flag alongside the drag info, drop target, relative location, allowed
		/// drop types and extra info, and returns a DropFeedback.
		/// </summary>
		DropFeedback GetDragDropFeedback(DragInfo dragInfo, IDropTarget dropTarget, DropTargetRelativeLocation dropTargetRelativeLocation, AllowedDropTypes allowedDropTypes, bool testOnly, IDropLocationExtraInfo extraInfo);

		bool HandleBuiltinTextEditionShortcut(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey key);

		IDraggableObject GetDraggableObject(IEnumerable<IDraggableObject> selection);

		bool VisibilityFilterAdditionalCondition(TreeViewNode<ObjectType> node);

		(TreeViewNode<ObjectType> newTarget, DragDropDecoration newDecoration) GetNewDropTargetNodeAndDecoration(DragDropDecoration dragDropDecoration,
			TreeViewNode<ObjectType> node);

		void SetIsChecked(ObjectType obj, bool? value);

		/// <summary>
		/// Applies one value to a sequence of child objects, not to a folder object.
		/// </summary>
		void SetFolderIsChecked(IEnumerable<ObjectType> children, bool? value);

		void CreateCustomFolders(TreeViewNode<ObjectType> node, object child);

		void Decorate(TreeViewNode<ObjectType> node);
	}
}
