/*
 * Declares the kind conversion from an update screen node to a process end node, crossing from the
 * Nodes model into ProcessNodes, with an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using Nodes = ServiceStudio.Model.Nodes;
using ProcessNodes = ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNodes_UpdateScreenToProcessNodes_End : AutoRegistryKindConversion<ConversionFromNodes_UpdateScreenToProcessNodes_End>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return Nodes.AbstractTerminalNodeKind<Nodes.UpdateScreen.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // Shares the process end target kind instance with the end and outcome conversions,
            // which use 495 and 504.
            get { return ProcessNodes.AbstractProcessActivityKind<ProcessNodes.End.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 498; }
        }

        #endregion
    }
}
