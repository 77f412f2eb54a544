/*
 * Each concrete server screen flow kind must supply the node kind it uses for go-to destinations.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractServerScreenFlowKind : AbstractScreenFlowKind
        {
            public abstract Nodes.AbstractGoToDestinationNodeKind GoToDestinationNodeKind { get; }
        }
    }
}
