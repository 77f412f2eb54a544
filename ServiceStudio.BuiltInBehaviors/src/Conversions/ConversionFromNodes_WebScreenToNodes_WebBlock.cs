/*
 * Declares the kind conversion from a web screen node to a web block node, both of them
 * interactive content node kinds, with an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

using Nodes = ServiceStudio.Model.Nodes;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNodes_WebScreenToNodes_WebBlock : AutoRegistryKindConversion<ConversionFromNodes_WebScreenToNodes_WebBlock>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return Nodes.AbstractWebInteractiveContentNodeKind<Nodes.WebScreen.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return Nodes.AbstractWebInteractiveContentNodeKind<Nodes.WebBlock.Kind>.Instance; }
        }

        public override int Order
        {
            // 796 is the lowest of the six orders used by the web screen, web block and email
            // screen conversions.
            get { return 796; }
        }

        #endregion
    }
}
