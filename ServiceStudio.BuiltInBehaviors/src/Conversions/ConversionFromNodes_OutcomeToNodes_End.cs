/*
 * Declares the kind conversion from an outcome node to an end node, both of them terminal node
 * kinds, with an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using Nodes = ServiceStudio.Model.Nodes;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNodes_OutcomeToNodes_End : AutoRegistryKindConversion<ConversionFromNodes_OutcomeToNodes_End>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return Nodes.AbstractTerminalNodeKind<Nodes.Outcome.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return Nodes.AbstractTerminalNodeKind<Nodes.End.Kind>.Instance; }
        }

        public override int Order
        {
            // Conversions from an outcome node use 502 to 504: to end, to update screen and to
            // process end.
            get { return 502; }
        }

        #endregion
    }
}
