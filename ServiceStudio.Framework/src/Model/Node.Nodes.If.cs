/*
 * Models an if node whose two branches are the True and False links in its Links collection, each
 * found by type through a property. When a link is drawn, the True kind is offered until one
 * exists, then the False kind. Rerouting of incoming links picks one branch target, and
 * SwapConnectors rebuilds the links so the two branches change places.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class If : AbstractNode
            , BridaNia.Model.Logic.Nodes.IIfNode
            , BridaNia.Model.Logic.Nodes.IActionNode
        {
            /// <summary>
            /// Only the presence of a True link is checked, so False is offered once True exists,
            /// even if a False link is already there.
            /// </summary>
            public override BridaNia.RuntimeCommon.Pair<AbstractLinkKind, string> GetNextLinkKindAndDisplayName()
            {
                if (TrueLink == null)
                    return BridaNia.RuntimeCommon.Pair.Create((AbstractLinkKind)AbstractLinkKind<Model.Links.True.Kind>.Instance, AbstractLinkKind<Model.Links.True.Kind>.Instance.LinkLabel);

                return BridaNia.RuntimeCommon.Pair.Create((AbstractLinkKind)AbstractLinkKind<Model.Links.False.Kind>.Instance, AbstractLinkKind<Model.Links.False.Kind>.Instance.LinkLabel);
            }

            public global::ServiceStudio.Model.Links.True TrueLink
            {
                get
                {
                    // SingleOrDefault gives null when there is no True link and throws when there
                    // is more than one, so the node must hold at most one of each kind.
                    return this.Links.OfType<Model.Links.True>().SingleOrDefault();
                }
            }

            public global::ServiceStudio.Model.Links.False FalseLink
            {
                get
                {
                    return this.Links.OfType<Model.Links.False>().SingleOrDefault();
                }
            }

            protected override global::ServiceStudio.Model.AbstractNode GetTargetNodeForInLinksRerouting()
            {
                Model.Links.True trueLink = TrueLink;
                Model.Links.False falseLink = FalseLink;

                // Only when both branches are set is a target chosen here; with one branch or none
                // the base behaviour applies.
                if ((trueLink != null) && (falseLink != null))
                {
                    // If the False target is among the nodes returned for the True target, the
                    // False target is chosen.
                    if (trueLink.TargetNode.GetSelfAndPreviousOrNextNodes(null, true).Contains(falseLink.TargetNode))
                        return falseLink.TargetNode;

                    if (falseLink.TargetNode.GetSelfAndPreviousOrNextNodes(null, true).Contains(trueLink.TargetNode))
                        return trueLink.TargetNode;

                    // If neither target reaches the other, a terminal False target gives way to
                    // the True target.
                    if (falseLink.TargetNode is Nodes.AbstractTerminalNode)
                        return trueLink.TargetNode;
                    else
                        return falseLink.TargetNode;
                }
                else
                    return base.GetTargetNodeForInLinksRerouting();
            }

            /// <summary>
            /// Swaps the True and False connectors of an if node.
            /// </summary>
            public void SwapConnectors()
            {
                // Both targets are read before the links are deleted and then reattached to the
                // opposite link kinds.
                if (Links.Count == 2)
                {
                    AbstractNode trueTargetNode = TrueLink.TargetNode;
                    AbstractNode falseTargetNode = FalseLink.TargetNode;

                    TrueLink.Delete();
                    FalseLink.Delete();

                    new Model.Links.True(this, falseTargetNode);
                    new Model.Links.False(this, trueTargetNode);
                }
                else
                {
                    // With fewer or more than two links, exactly one must exist, and it becomes
                    // the other kind with the same target.
                    Links.MustBeSingle();
                    if (TrueLink == null)
                    {
                        AbstractNode falseTargetNode = FalseLink.TargetNode;

                        FalseLink.Delete();
                        new Model.Links.True(this, falseTargetNode);
                    }
                    else
                    {
                        // Reaching this branch means a True link exists, and this checks that no
                        // False link does.
                        FalseLink.MustNotBeSet();
                        AbstractNode trueTargetNode = TrueLink.TargetNode;

                        TrueLink.Delete();
                        new Model.Links.False(this, trueTargetNode);
                    }
                }
            }

            private IEnumerable<AbstractMetadata> GetMetadata()
            {
                return this.Metadata;
            }

            private AbstractObject MatchTreeItem(AbstractObject foreignObject)
            {
                // Maps an object from the foreign match tree to its local counterpart.
                return MatchTree.ForeignToLocal(foreignObject);
            }
        }
    }
}
