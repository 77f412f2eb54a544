/*
 * Declares the kind conversion from a web screen node to an email screen node. It also overrides
 * the collection index mappings, and it is one of only two conversions here that do so.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

using Nodes = ServiceStudio.Model.Nodes;
using System.Collections.Generic;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNodes_WebScreenToNodes_EmailScreen : AutoRegistryKindConversion<ConversionFromNodes_WebScreenToNodes_EmailScreen>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return Nodes.AbstractWebInteractiveContentNodeKind<Nodes.WebScreen.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return Nodes.AbstractWebContentNodeKind<Nodes.EmailScreen.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 797; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a single pair that maps BundleServicesAssets to the generated CollectionIndex
        /// member ending in JustBeforeFile. The email screen to web screen conversion maps these
        /// same two indexes in the opposite direction, so the two overrides must stay in step.
        /// </summary>
        public override IEnumerable<Pair<BridaNia.Model.Implementation.CollectionIndex, BridaNia.Model.Implementation.CollectionIndex>> GetCollectionIndexMappings()
        {
            return Pair.Create(BridaNia.Model.Implementation.CollectionIndex.BundleServicesAssets, BridaNia.Model.Implementation.CollectionIndex.XGen__0004_0068_0076_0079_0067_0061_0065_0077_0067_006D_0066_0028_006F_0076_000C_006D_0006_0000_0000_006F_0076_000D_0067_0029_0029_007A_009B_0000_0000__JustBeforeFile).ToEnumerable();
        }

        #endregion
    }
}
