/*
 * Declares the kind conversion from an end node to an outcome node, both of them terminal node
 * kinds, with a fixed order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using Nodes = ServiceStudio.Model.Nodes;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNodes_EndToNodes_Outcome : AutoRegistryKindConversion<ConversionFromNodes_EndToNodes_Outcome>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return Nodes.AbstractTerminalNodeKind<Nodes.End.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return Nodes.AbstractTerminalNodeKind<Nodes.Outcome.Kind>.Instance; }
        }

        public override int Order
        {
            // Orders 493 to 495 cover the three conversions from an end node: to update screen, to
            // outcome and to process end.
            get { return 494; }
        }

        #endregion
    }
}
