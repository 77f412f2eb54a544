/*
 * Maps the process End activity kind to the terminal Outcome node kind, one of three terminal
 * targets reached from that source.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Conversions {
    public sealed class ConversionFromProcessNodes_EndToNodes_Outcome : Import.AutoRegistryKindConversion<ConversionFromProcessNodes_EndToNodes_Outcome> {

        public override AbstractObjectKind SourceKind { get { return AbstractProcessActivityKind<Model.ProcessNodes.End.Kind>.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AbstractTerminalNodeKind<Outcome.Kind>.Instance; } }

        /// <summary>
        /// 501 comes after the End (499) and UpdateScreen (500) conversions from the same source.
        /// </summary>
        public override int Order { get { return 501; } }
    }
}
