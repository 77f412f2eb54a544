/*
 * Declares the kind conversion from a data set node to a web screen data set in the NRNodes model,
 * with both kinds and an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using Nodes = ServiceStudio.Model.Nodes;
using NRNodes = ServiceStudio.Model.NRNodes;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNodes_DataSetToNRNodes_WebScreenDataSet : AutoRegistryKindConversion<ConversionFromNodes_DataSetToNRNodes_WebScreenDataSet>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return Nodes.AbstractDataSetKind<Nodes.DataSet.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // Both kinds go through Nodes.AbstractDataSetKind, and only the type argument moves
            // from Nodes to NRNodes.
            get { return Nodes.AbstractDataSetKind<NRNodes.WebScreenDataSet.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 678; }
        }

        #endregion
    }
}
