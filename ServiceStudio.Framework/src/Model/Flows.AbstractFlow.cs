/*
 * Adds a constructor to the NodeVerifier nested in AbstractFlowWithScope. It passes every argument
 * unchanged to NodeInFlowVerifier and then sets InnerFlowsAreVisited to a new, empty collection of
 * ConditionalSplit objects.
 */
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        
        public abstract partial class AbstractFlowWithScope : AbstractFlow
        {
            protected partial class NodeVerifier : AbstractFlow.NodeInFlowVerifier {

                public NodeVerifier(ObjectKey flowKey, ObjectList<AbstractNode> flowNodes, ObjectList<NodeInFlowVerifier> possibleRootNodes, bool possibleRootNodesAreLocals) : base(flowKey, flowNodes, possibleRootNodes, possibleRootNodesAreLocals) {
                    
                    // The base constructor has finished before this line runs, so each new
                    // verifier starts with its own empty collection.
                    this.InnerFlowsAreVisited = new ObjectCollection<ConditionalSplit>();
                }
            }
        }
    }
}
