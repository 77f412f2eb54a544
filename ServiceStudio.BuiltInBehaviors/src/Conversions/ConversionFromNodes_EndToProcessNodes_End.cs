/*
 * Declares the kind conversion from a flow end node to a process end node, moving from the Nodes
 * model into ProcessNodes.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using Nodes = ServiceStudio.Model.Nodes;
using ProcessNodes = ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNodes_EndToProcessNodes_End : AutoRegistryKindConversion<ConversionFromNodes_EndToProcessNodes_End>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return Nodes.AbstractTerminalNodeKind<Nodes.End.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // The target is wrapped as a process activity kind, while the source stays a terminal
            // node kind.
            get { return ProcessNodes.AbstractProcessActivityKind<ProcessNodes.End.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 495; }
        }

        #endregion
    }
}
