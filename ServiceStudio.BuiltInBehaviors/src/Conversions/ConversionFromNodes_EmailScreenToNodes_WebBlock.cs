/*
 * Declares the kind conversion from an email screen node to a web block node, naming both kinds
 * and an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

using Nodes = ServiceStudio.Model.Nodes;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNodes_EmailScreenToNodes_WebBlock : AutoRegistryKindConversion<ConversionFromNodes_EmailScreenToNodes_WebBlock>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return Nodes.AbstractWebContentNodeKind<Nodes.EmailScreen.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // The target uses the interactive content node wrapper, while the email screen source
            // uses the plain web content node wrapper.
            get { return Nodes.AbstractWebInteractiveContentNodeKind<Nodes.WebBlock.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 799; }
        }

        #endregion
    }
}
