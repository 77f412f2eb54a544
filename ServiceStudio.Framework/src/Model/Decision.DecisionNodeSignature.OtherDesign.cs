// Left out of the build (see ServiceStudio.Framework.csproj): two explicit members of ProcessNodes.Decision
// (Decision.DecisionNodeSignature.cs) written for another design of the public model API, where IDecisionNode
// (BridaNia.Model.Processes.Nodes) declared Connectors and CreateConnector over a decision connector type; the
// built IDecisionNode declares neither, and the IDecisionConnector they name is ServiceStudio.Framework's own interface, which that
// library cannot use. Moved here unchanged.
namespace ServiceStudio.Model
{
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.Model.Processes.Nodes;
    using ServiceStudio.Model.Interfaces;
    using Signature_BridaNiaModel_IDecisionNode = BridaNia.Model.Processes.Nodes.IDecisionNode;

    public static partial class ProcessNodes
    {
        public sealed partial class Decision
        {
            IEnumerable<IDecisionConnector> Signature_BridaNiaModel_IDecisionNode.Connectors => Links.OfType<IDecisionConnector>();
            /// <summary>
            /// Connectors are named links from this node to the target, which must be an
            /// AbstractNode.
            /// </summary>
            IDecisionConnector Signature_BridaNiaModel_IDecisionNode.CreateConnector(string name, IProcessNode target) => new Links.Named(this as AbstractNode, name, (AbstractNode)target);
        }
    }
}
