/*
 * Handles a drop onto a node by trying the base handling first. If that declines and the node kind
 * allows no outgoing links, the drop is retried on the node's parent at the node's coordinates.
 * The retry is accepted only when it yields a different node kind that also allows no outgoing
 * links. In that case the new node takes over the old node's incoming links and the old node is
 * deleted.
 */
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;

namespace ServiceStudio.DragDrop {

    public sealed class TerminalNodeDropHandler : OverDropTargetAbstractDropHandler<TerminalNodeDropHandler, AbstractNode> {

        #region Private methods

        protected override DropResult Handle(AbstractNode dropTarget, DropParameters dropParameters) {

            DropResult result = BaseHandle(dropTarget, dropParameters);
            if (result != null) {
                return result;
            }

            //Dropping on a node with no out links?
            if (dropTarget.AbstractNodeKind.AllowedOutLinks == 0) {
                DropResult replacementResult = HandleInDifferentTarget(
                    dropTarget.GetParent(),
                    new InSpecificPointDropTargetRelativeLocation(dropTarget.X, dropTarget.Y),
                    dropParameters
                );
                if (replacementResult != null) {
                    AbstractNodeKind newNodeKind = replacementResult.NewOrUpdatedObjectKinds.FirstIfSingleOrDefault() as AbstractNodeKind;
                    if (newNodeKind == null) {
                        return null;
                    }

                    //Also replacing with a node with no out links?
                    if (newNodeKind != dropTarget.AbstractNodeKind && newNodeKind.AllowedOutLinks == 0) {

                        if (!dropParameters.TestOnly) {
                            //Making the in links live past the deletion of the node
                            AbstractNode newNode = (AbstractNode) replacementResult.NewOrUpdatedObjects.Single();
                            dropTarget.InLinks.ToArray().Apply(link => link.TargetNode = newNode);
                            
                            dropTarget.Delete();
                        }

                        return replacementResult;
                    }
                }
            }
            // Reached when the target allows out links, the retry yields nothing, the kind is
            // unchanged or the new kind allows out links.
            return null;
        }

        #endregion Private methods
    }
}
