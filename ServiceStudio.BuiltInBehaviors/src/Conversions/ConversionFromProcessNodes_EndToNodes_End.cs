/*
 * Maps the process-flow End activity kind to the terminal End node kind of regular flows.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Conversions {
    public sealed class ConversionFromProcessNodes_EndToNodes_End : Import.AutoRegistryKindConversion<ConversionFromProcessNodes_EndToNodes_End> {

        /// <summary>
        /// Both types need full Model paths because each statically imported container declares an
        /// End type, so a bare End is ambiguous.
        /// </summary>
        public override AbstractObjectKind SourceKind { get { return AbstractProcessActivityKind<Model.ProcessNodes.End.Kind>.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AbstractTerminalNodeKind<Model.Nodes.End.Kind>.Instance; } }

        /// <summary>
        /// 499 is the lowest of the three End-source conversions.
        /// </summary>
        public override int Order { get { return 499; } }
    }
}
