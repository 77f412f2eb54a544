/*
 * Maps the web block interactive-content node kind to the web screen kind, reporting both kinds
 * and an order to the conversion base.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.NRNodes;

namespace ServiceStudio.Conversions {
    public sealed class ConversionFromNRNodes_WebBlockToNRNodes_WebScreen : Import.AutoRegistryKindConversion<ConversionFromNRNodes_WebBlockToNRNodes_WebScreen> {

        public override AbstractObjectKind SourceKind { get { return AbstractWebInteractiveContentNodeKind<WebBlock.Kind>.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AbstractWebInteractiveContentNodeKind<WebScreen.Kind>.Instance; } }

        /// <summary>
        /// 795 is one above the reverse conversion's 794.
        /// </summary>
        public override int Order { get { return 795; } }
    }
}
