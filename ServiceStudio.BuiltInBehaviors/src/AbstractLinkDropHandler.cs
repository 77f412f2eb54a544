using System;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter;

namespace ServiceStudio {
namespace DragDrop {
/// <summary>
/// Drops a node onto a flow link, creating the node in the link's parent and then splicing it
/// between the link's source and target.
/// </summary>
public sealed class AbstractLinkDropHandler : InSpecificPointAbstractDropHandler<AbstractLinkDropHandler, AbstractLink> {
	protected override DropResult Handle(AbstractLink dropTarget, int x, int y, DropParameters dropParameters) {
		AbstractNode nodeBeingDragged = dropParameters.ObjectBeingDragged as AbstractNode;
		// Moving a node already in the same flow would rewire it, so it must not already be linked
		// in and must not close a cycle.
		if ((nodeBeingDragged != null) && (nodeBeingDragged.Parent == dropTarget.SourceNode.Parent)) {
			// Don't allow drops from the same parent if the dragged node has in-links
			if (!nodeBeingDragged.InLinks.IsEmpty()) {
				return null;
			}
			// Don't allow drops from the same parent if the dragged node would cause cycles
			if (!AbstractNode.CanChangeLinkTarget(dropTarget, nodeBeingDragged) || !nodeBeingDragged.CanBeLinkedTo(dropTarget.TargetNode)) {
				return null;
			}
		}
		if (dropTarget.SourceNode.IsDisabled || ((nodeBeingDragged != null) && nodeBeingDragged.IsDisabled)) {
			return null;
		}
		// A null result means the parent itself rejects the drop, and the link check is skipped
		// entirely.
		DropResult result = HandleInDifferentTarget(dropTarget.SourceNode.Parent, x, y, dropParameters);	// Try handling the drop as if there was no link; a new node is created in the same parent
		bool validLink = false;
		if (result != null) {
			// Only a single created node kind can be spliced; a drop creating several objects or a
			// non-node is refused.
			AbstractNodeKind newlyCreatedAbstractNodeKind = result.NewOrUpdatedObjectKinds.FirstIfSingleOrDefault() as AbstractNodeKind;
			if (newlyCreatedAbstractNodeKind == null) {
				return null;
			}
			validLink = dropTarget.SourceNode.CheckIfValidLinkTarget(dropTarget.AbstractLinkKind, newlyCreatedAbstractNodeKind);
			if (!validLink) {
				return null;										// Drop not accepted
			}
		}
		// When result is non-null here, validLink was already proven true above.
		if (!dropParameters.TestOnly && (result != null)) {				// validLink is not being considered
			AbstractNode newlyCreatedAbstractNode = (AbstractNode)result.NewOrUpdatedObjects.Single();
			DebugExtensions.MustBeTrue(validLink);
			FlowArrange.PlaceNodeInLink(dropTarget, newlyCreatedAbstractNode, true);
		}
		return result;
	}
}
}
}
