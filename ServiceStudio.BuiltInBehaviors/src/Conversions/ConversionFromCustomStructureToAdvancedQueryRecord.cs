/*
 * Declares the conversion from a custom structure to an advanced query record. It derives from
 * FromSimpleRecordToQueryRecordConversion rather than AutoRegistryKindConversion and supplies only
 * the kinds and Order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureToAdvancedQueryRecord : FromSimpleRecordToQueryRecordConversion<ConversionFromCustomStructureToAdvancedQueryRecord>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureKind<ServiceStudio.Model.CustomStructure.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractQueryRecordKind<ServiceStudio.Model.AdvancedQueryRecord.Kind>.Instance;
        /// <summary>
        /// Order 676 is the highest Order among these conversions.
        /// </summary>
        public override int Order => 676;
    }
}
