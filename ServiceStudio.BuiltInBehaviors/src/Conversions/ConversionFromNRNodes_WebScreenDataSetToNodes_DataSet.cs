/*
 * Maps the web screen data set kind to the general data set kind; both belong to the same abstract
 * data-set kind family.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Conversions {
    public sealed class ConversionFromNRNodes_WebScreenDataSetToNodes_DataSet : Import.AutoRegistryKindConversion<ConversionFromNRNodes_WebScreenDataSetToNodes_DataSet> {

        /// <summary>
        /// The source type is written with its Model path because only Nodes is statically imported
        /// here.
        /// </summary>
        public override AbstractObjectKind SourceKind { get { return AbstractDataSetKind<Model.NRNodes.WebScreenDataSet.Kind>.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AbstractDataSetKind<DataSet.Kind>.Instance; } }

        public override int Order {
            get { return 677; }
        }
    }
}
