/*
 * Declares the kind conversion from a flow start node to a process start node, with both kinds and
 * an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using Nodes = ServiceStudio.Model.Nodes;
using ProcessNodes = ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNodes_StartToProcessNodes_Start : AutoRegistryKindConversion<ConversionFromNodes_StartToProcessNodes_Start>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractNodeKind<Nodes.Start.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return ProcessNodes.AbstractProcessActivityKind<ProcessNodes.Start.Kind>.Instance; }
        }

        public override int Order
        {
            // 491 is the lowest order in this set.
            get { return 491; }
        }

        #endregion
    }
}
