/*
 * Declares the kind conversion from a web block node to a web screen node, with both kinds going
 * through the interactive content node wrapper, and an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

using Nodes = ServiceStudio.Model.Nodes;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNodes_WebBlockToNodes_WebScreen : AutoRegistryKindConversion<ConversionFromNodes_WebBlockToNodes_WebScreen>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return Nodes.AbstractWebInteractiveContentNodeKind<Nodes.WebBlock.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return Nodes.AbstractWebInteractiveContentNodeKind<Nodes.WebScreen.Kind>.Instance; }
        }

        public override int Order
        {
            // The six conversions among web screen, web block and email screen use the orders 796
            // to 801.
            get { return 800; }
        }

        #endregion
    }
}
