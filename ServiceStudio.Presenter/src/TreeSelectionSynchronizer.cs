/*
 * Keeps the selection of two tree editors in a merge view in step and moves that selection between
 * merge conflicts. Every search reads the sender's tree presenter and falls back to the other
 * presenter's tree when the sender is null, so at least one of the two must supply a tree
 * presenter. The search methods return a node, and ApplySelection selects it. ApplySelection
 * selects the node in the sender's tree, or else selects the node's matched foreign object in the
 * destination tree. IsConflict is the shared test for which nodes count as differences.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Commands;
using ServiceStudio.View;
using ServiceStudio.Merge;
using ServiceStudio.Presenter;
using BridaNia.RuntimeCommon;

internal sealed class TreeSelectionSynchronizer : MergeOperationBase<IPresenterWithTreeEditorPresenter<AbstractObject>, TreeViewNode<AbstractObject>>
{
    public static readonly TreeSelectionSynchronizer Instance = new TreeSelectionSynchronizer();

    protected override void ApplySelection(IPresenterWithTreeEditorPresenter<AbstractObject> sender, IPresenterWithTreeEditorPresenter<AbstractObject> toPresenter, TreeViewNode<AbstractObject> treeViewNode)
    {
        ITreeEditorPresenter<AbstractObject> senderTreeEditorPresenter = sender?.TreePresenter;
        ITreeEditorPresenter<AbstractObject> destinationTreeEditorPresenter = toPresenter?.TreePresenter;

        // A missing node or a node without an object clears the selection in both trees, so a
        // search that found nothing leaves no stale selection behind.
        if (treeViewNode?.Object == null)
        {
            senderTreeEditorPresenter?.SetSelectionAsChangedByUser(new List<ICommandTarget>());
            destinationTreeEditorPresenter?.SetSelectionAsChangedByUser(new List<ICommandTarget>());
            return;
        }
        // When the sender has a tree, only the sender's selection changes here and the destination
        // tree is left untouched.
        if (senderTreeEditorPresenter != null)
        {
            senderTreeEditorPresenter.SetSelectionAsChangedByUser(treeViewNode.Object.ToEnumerable<ICommandTarget>());
            return;
        }
        // The counterpart object is selected when it exists, otherwise the node's own object.
        destinationTreeEditorPresenter?.SetSelectionAsChangedByUser((treeViewNode.Object.ForcedMatchOrMatch.ForeignObject ?? treeViewNode.Object).ToEnumerable<ICommandTarget>());
    }

    protected override TreeViewNode<AbstractObject> ResolveNextDifference(IPresenterWithTreeEditorPresenter<AbstractObject> sender,
        IPresenterWithTreeEditorPresenter<AbstractObject> toPresenter)
    {
        var treePresenterSender = sender?.TreePresenter ?? toPresenter?.TreePresenter;
        var firstRootNode = treePresenterSender.RootNodes.FirstOrDefault();
        if (firstRootNode == null)
        {
            return null;
        }

        // The root is checked first and then its visible successors in order, and the first node
        // whose merge action is LocalSolveConflicts is returned. When none matches, the result is
        // null.
        return firstRootNode.Object != null && firstRootNode.Object.Match.MergeAction == MergeAction.LocalSolveConflicts ?
            firstRootNode : (TreeViewNode<AbstractObject>)firstRootNode.GetAllVisibleSucessors().FirstOrDefault(node =>
            {
                var treeNode = (TreeViewNode<AbstractObject>)node;
                return treeNode.Object != null && treeNode.Object.Match.MergeAction == MergeAction.LocalSolveConflicts;
            });
    }

    protected override TreeViewNode<AbstractObject> FindFirstUnfilteredDifference(IPresenterWithTreeEditorPresenter<AbstractObject> sender,
        IPresenterWithTreeEditorPresenter<AbstractObject> toPresenter)
    {
        // No filtering is applied, so this gives the same result as ResolveNextDifference.
        return ResolveNextDifference(sender, toPresenter);
    }

    protected override TreeViewNode<AbstractObject> FindFirstDifference(IPresenterWithTreeEditorPresenter<AbstractObject> sender,
        IPresenterWithTreeEditorPresenter<AbstractObject> toPresenter)
    {
        var treePresenterSender = sender?.TreePresenter ?? toPresenter?.TreePresenter;
        var firstRootNode = treePresenterSender.RootNodes.FirstOrDefault();
        if (firstRootNode == null)
        {
            return null;
        }

        // Unlike ResolveNextDifference, this scans all successors, hidden ones included, uses the
        // broader IsConflict test, and never returns the root itself.
        return (TreeViewNode<AbstractObject>)firstRootNode.GetAllSucessors().FirstOrDefault(IsConflict);
    }

    private bool IsConflict(TreeViewNode node)
    {
        // Nodes that carry no AbstractObject count as conflicts only when they have a decoration.
        if (!(node is TreeViewNode<AbstractObject> treeNode) || treeNode.Object == null)
        {
            return node.Decoration != Decoration.None;
        }
        var difference = treeNode.Object.Match.Difference;
        // A Strong difference counts as a conflict even with no local or foreign differences.
        return difference.HasLocalDifferences() || difference.HasForeignDifferences() || ServiceStudio.Merge.DifferenceType.Strong.IsSetIn(difference);
    }

    protected override TreeViewNode<AbstractObject> ResolveSelectedMatch(IPresenterWithTreeEditorPresenter<AbstractObject> presenter1, IPresenterWithTreeEditorPresenter<AbstractObject> presenter2)
    {
        var treeEditorPresenter1 = presenter1?.TreePresenter;
        var treeEditorPresenter2 = presenter2?.TreePresenter;

        // Returns the first selected node of whichever tree is available, or null when nothing is
        // selected.
        return (treeEditorPresenter1 ?? treeEditorPresenter2).SelectedNodes.FirstOrDefault();
    }

    protected override TreeViewNode<AbstractObject> ResolveNextDifferenceWithDirection(IPresenterWithTreeEditorPresenter<AbstractObject> presenterSender, IPresenterWithTreeEditorPresenter<AbstractObject> toPresenter, bool searchInSender, bool toLeft)
    {
        var treePresenterSender = presenterSender?.TreePresenter ?? toPresenter?.TreePresenter;
        TreeViewNode<AbstractObject> nodeToReturn = null;
        var selectedNode = treePresenterSender.SelectedNodes.FirstOrDefault();
        // With nothing selected, the search starts from the first root, which is returned at once
        // if it is itself a conflict.
        if (selectedNode == null)
        {
            selectedNode = treePresenterSender.RootNodes.FirstOrDefault();
            if (selectedNode == null)
            {
                return null;
            }
            if (IsConflict(selectedNode))
            {
                nodeToReturn = selectedNode;
            }
        }

        if (nodeToReturn == null)
        {
            // searchInSender chooses the predecessors, otherwise the successors, and the first
            // conflict in that order is returned.
            nodeToReturn = (TreeViewNode<AbstractObject>)(searchInSender
                ? selectedNode.GetAllPredecessors().FirstOrDefault(IsConflict)
                : selectedNode.GetAllSucessors().FirstOrDefault(IsConflict));

            // When that direction has no conflict, the opposite list is scanned reversed and the
            // selected node is tried last. For example, with successors A, B, C and no conflicting
            // predecessor, the order tried is C, B, A, then the selected node.
            if (nodeToReturn == null)
            {
                if (searchInSender)
                {
                    nodeToReturn = (TreeViewNode<AbstractObject>)selectedNode.GetAllSucessors().Reverse().Append(selectedNode)
                        .FirstOrDefault(IsConflict);
                }
                else
                {
                    nodeToReturn = (TreeViewNode<AbstractObject>)selectedNode.GetAllPredecessors().Reverse().Append(selectedNode)
                        .FirstOrDefault(IsConflict);
                }
            }
        }

        // Null here means no node in either direction, nor the selected node, passed IsConflict.
        return nodeToReturn;
    }
}
