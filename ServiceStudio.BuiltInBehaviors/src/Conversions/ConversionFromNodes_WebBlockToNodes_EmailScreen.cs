/*
 * Declares the kind conversion from a web block node to an email screen node, naming both kinds
 * and an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

using Nodes = ServiceStudio.Model.Nodes;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNodes_WebBlockToNodes_EmailScreen : AutoRegistryKindConversion<ConversionFromNodes_WebBlockToNodes_EmailScreen>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return Nodes.AbstractWebInteractiveContentNodeKind<Nodes.WebBlock.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // This class does not override GetCollectionIndexMappings, unlike the web screen to
            // email screen conversion, which does.
            get { return Nodes.AbstractWebContentNodeKind<Nodes.EmailScreen.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 801; }
        }

        #endregion
    }
}
