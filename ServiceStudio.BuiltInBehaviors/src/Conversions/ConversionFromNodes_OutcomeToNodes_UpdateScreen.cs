/*
 * Declares the kind conversion from an outcome node to an update screen node, both of them
 * terminal node kinds, with an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using Nodes = ServiceStudio.Model.Nodes;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNodes_OutcomeToNodes_UpdateScreen : AutoRegistryKindConversion<ConversionFromNodes_OutcomeToNodes_UpdateScreen>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return Nodes.AbstractTerminalNodeKind<Nodes.Outcome.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return Nodes.AbstractTerminalNodeKind<Nodes.UpdateScreen.Kind>.Instance; }
        }

        public override int Order
        {
            // The reverse conversion, from update screen to outcome, uses 497.
            get { return 503; }
        }

        #endregion
    }
}
