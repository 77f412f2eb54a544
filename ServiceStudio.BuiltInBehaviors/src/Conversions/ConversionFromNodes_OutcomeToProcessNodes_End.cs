/*
 * Declares the kind conversion from an outcome node to a process end node, going from the Nodes
 * model into ProcessNodes.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using Nodes = ServiceStudio.Model.Nodes;
using ProcessNodes = ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNodes_OutcomeToProcessNodes_End : AutoRegistryKindConversion<ConversionFromNodes_OutcomeToProcessNodes_End>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return Nodes.AbstractTerminalNodeKind<Nodes.Outcome.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // This is the same process activity target kind used by the end and update screen
            // conversions to a process end.
            get { return ProcessNodes.AbstractProcessActivityKind<ProcessNodes.End.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 504; }
        }

        #endregion
    }
}
