namespace ServiceStudio.Plugin.FlowsSmartAssistant.Utils
{
    #region Imports

    using System;
    using System.Linq;
    using Commands;
    using Model;

    #endregion

    /// <summary>
    /// Helper functions to assist building a flow
    /// </summary>
    internal static class FlowBuilder
    {
        #region Public Methods
        public static bool IsTerminalNode(this AbstractNodeKind nodeKind)
        {
            // A kind that allows no outgoing links ends the flow.
            return nodeKind.AllowedOutLinks == 0;
        }

        /// <summary>
        /// Returns a placement step and does not place anything itself. When link is null, context
        /// must be non-null, because its IsLoaded is read.
        /// </summary>
        public static Func<AbstractNode, AbstractNode> PlaceInFlow(AbstractNode context, AbstractLink link)
        {
            var place = new Func<AbstractNode, AbstractNode>(newNode =>
            {
                if (link != null)
                {
                    if (!link.IsLoaded)
                    {
                        // The link is not loaded, so the new node is only offset from the context node.
                        if (context != null)
                        {
                            // For example, a context node at (200, 300) puts the new node at
                            // (1200, 1300).
                            newNode.X = context.X + 1000;
                            newNode.Y = context.Y + 1000;
                        }

                        return newNode;
                    }

                    // If both new node and link target node are terminal nodes, the last is deleted and the new one inherits its position
                    if (IsTerminalNode(newNode.AbstractNodeKind) && link.TargetNode is { } lnkTarget && IsTerminalNode(lnkTarget.AbstractNodeKind))
                    {
                        newNode.X = lnkTarget.X;
                        newNode.Y = lnkTarget.Y;
                        // The link is redirected before the old target is deleted, so the link is
                        // never left without a target.
                        link.TargetNode = newNode;
                        lnkTarget.Delete();
                        return newNode;
                    }

                    FlowArrange.PlaceNodeInLink(link, newNode);
                    return newNode;
                }

                // With no link, the new node is linked from context only when both allow it;
                // otherwise it stays unconnected.
                if (context.IsLoaded && context.CanBeLinkedTo(newNode))
                {
                    context.LinkTo(newNode);
                }

                return newNode;
            });

            return place;
        }

        /// <summary>
        /// Runs f and then g. For example, Compose(build, PlaceInFlow(ctx, link)) builds a node and
        /// then places it.
        /// </summary>
        public static Func<AbstractNode> Compose(Func<AbstractNode> f, Func<AbstractNode, AbstractNode> g) => () => g(f());
        #endregion
    }
}
