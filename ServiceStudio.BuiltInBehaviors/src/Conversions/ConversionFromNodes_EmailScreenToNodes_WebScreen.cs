/*
 * Declares the kind conversion from an email screen node to a web screen node. Besides the two
 * kinds and the order, it adds one collection index mapping, as only one other conversion here
 * does.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

using Nodes = ServiceStudio.Model.Nodes;
using System.Collections.Generic;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNodes_EmailScreenToNodes_WebScreen : AutoRegistryKindConversion<ConversionFromNodes_EmailScreenToNodes_WebScreen>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return Nodes.AbstractWebContentNodeKind<Nodes.EmailScreen.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return Nodes.AbstractWebInteractiveContentNodeKind<Nodes.WebScreen.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 798; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns one pair, which maps the generated CollectionIndex member ending in
        /// JustBeforeFile to BundleServicesAssets. The web screen to email screen conversion
        /// returns the same two indexes swapped, so changing either index here means changing that
        /// conversion to match.
        /// </summary>
        public override IEnumerable<Pair<BridaNia.Model.Implementation.CollectionIndex, BridaNia.Model.Implementation.CollectionIndex>> GetCollectionIndexMappings()
        {
            return Pair.Create(BridaNia.Model.Implementation.CollectionIndex.XGen__0004_0068_0076_0079_0067_0061_0065_0077_0067_006D_0066_0028_006F_0076_000C_006D_0006_0000_0000_006F_0076_000D_0067_0029_0029_007A_009B_0000_0000__JustBeforeFile, BridaNia.Model.Implementation.CollectionIndex.BundleServicesAssets).ToEnumerable();
        }

        #endregion
    }
}
