/*
 * Maps the web screen interactive-content node kind to the web block kind, the inverse of the
 * conversion declared with order 795.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.NRNodes;

namespace ServiceStudio.Conversions {
    public sealed class ConversionFromNRNodes_WebScreenToNRNodes_WebBlock : Import.AutoRegistryKindConversion<ConversionFromNRNodes_WebScreenToNRNodes_WebBlock> {

        public override AbstractObjectKind SourceKind { get { return AbstractWebInteractiveContentNodeKind<WebScreen.Kind>.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AbstractWebInteractiveContentNodeKind<WebBlock.Kind>.Instance; } }

        /// <summary>
        /// 794 is one below its inverse.
        /// </summary>
        public override int Order { get { return 794; } }
    }
}
