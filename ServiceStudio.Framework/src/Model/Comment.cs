using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class Links
    {
        /// <summary>
        /// Connector kind for comment links, usable in both process and logic flows; it adds
        /// nothing to the members inherited from AbstractLink.
        /// </summary>
        public sealed partial class Comment : AbstractLink,
            BridaNia.Model.Processes.Nodes.ICommentConnector,
            BridaNia.Model.Logic.Nodes.ICommentConnector
        {
        }
    }
}
