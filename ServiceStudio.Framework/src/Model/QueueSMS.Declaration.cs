using Root = ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Interfaces;
namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        /// <summary>
        /// Generated class that represents the QueueSMS node
        /// </summary>
        public sealed partial class QueueSMS : AbstractQueueSMSContentNode
        {
        }		
    }    
}
