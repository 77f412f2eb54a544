/*
 * Maps the process End activity kind to the terminal UpdateScreen node kind, numbered between the
 * End and Outcome targets from that source.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Conversions {
    public sealed class ConversionFromProcessNodes_EndToNodes_UpdateScreen : Import.AutoRegistryKindConversion<ConversionFromProcessNodes_EndToNodes_UpdateScreen> {

        /// <summary>
        /// The Model path disambiguates End, which both statically imported containers declare.
        /// </summary>
        public override AbstractObjectKind SourceKind { get { return AbstractProcessActivityKind<Model.ProcessNodes.End.Kind>.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AbstractTerminalNodeKind<UpdateScreen.Kind>.Instance; } }

        public override int Order { get { return 500; } }
    }
}
