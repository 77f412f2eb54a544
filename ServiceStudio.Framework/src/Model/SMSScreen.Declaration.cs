using System.Linq;
using ServiceStudio.Commands;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using C5;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using ServiceStudio.Properties;
using NamespacedHash = global::C5.HashDictionary<string, global::C5.HashDictionary<string, bool>>;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Class <SMSScreen> defines the behavior for an SMSScreen.
    /// This class implements interfaces ISMSDestinationWithUrl and IServerScreenFlowNode.
    /// It inherits the behavior from Nodes.AbstractNonQueueSMSContentNode.
    /// </summary>
    public static partial class Nodes
    {
        /// <summary>
        /// The body is empty, so all behavior comes from AbstractNonQueueSMSContentNode; the two
        /// interfaces only mark this node as an SMS destination with a URL and as a server screen
        /// flow node.
        /// </summary>
        public sealed partial class SMSScreen : AbstractNonQueueSMSContentNode, ISMSDestinationWithUrl, IServerScreenFlowNode
        {
        }
    }
}
