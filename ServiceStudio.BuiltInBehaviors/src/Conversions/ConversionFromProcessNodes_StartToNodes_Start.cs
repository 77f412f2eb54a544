/*
 * Maps the process-flow Start activity kind to the regular Start node kind, the lowest-ordered of
 * the process-node conversions shown.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Conversions {
    public sealed class ConversionFromProcessNodes_StartToNodes_Start : Import.AutoRegistryKindConversion<ConversionFromProcessNodes_StartToNodes_Start> {

        /// <summary>
        /// Both Start types need full Model paths because each static import exposes a type of that
        /// name.
        /// </summary>
        public override AbstractObjectKind SourceKind { get { return AbstractProcessActivityKind<Model.ProcessNodes.Start.Kind>.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AbstractNodeKind<Model.Nodes.Start.Kind>.Instance; } }

        public override int Order { get { return 492; } }
    }
}
