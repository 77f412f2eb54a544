/*
 * Declares the kind conversion from an update screen node to an outcome node, both of them
 * terminal node kinds, with an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using Nodes = ServiceStudio.Model.Nodes;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNodes_UpdateScreenToNodes_Outcome : AutoRegistryKindConversion<ConversionFromNodes_UpdateScreenToNodes_Outcome>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return Nodes.AbstractTerminalNodeKind<Nodes.UpdateScreen.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return Nodes.AbstractTerminalNodeKind<Nodes.Outcome.Kind>.Instance; }
        }

        public override int Order
        {
            // The reverse conversion, from outcome to update screen, uses 503.
            get { return 497; }
        }

        #endregion
    }
}
