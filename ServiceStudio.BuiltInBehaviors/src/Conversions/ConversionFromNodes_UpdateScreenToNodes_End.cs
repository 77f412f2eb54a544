/*
 * Declares the kind conversion from an update screen node to an end node, both of them terminal
 * node kinds, with an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using Nodes = ServiceStudio.Model.Nodes;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNodes_UpdateScreenToNodes_End : AutoRegistryKindConversion<ConversionFromNodes_UpdateScreenToNodes_End>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return Nodes.AbstractTerminalNodeKind<Nodes.UpdateScreen.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return Nodes.AbstractTerminalNodeKind<Nodes.End.Kind>.Instance; }
        }

        public override int Order
        {
            // Conversions from an update screen node use 496 to 498: to end, to outcome and to
            // process end.
            get { return 496; }
        }

        #endregion
    }
}
