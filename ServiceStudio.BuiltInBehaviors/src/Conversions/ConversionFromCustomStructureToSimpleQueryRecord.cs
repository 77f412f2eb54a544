/*
 * Declares the conversion from a custom structure to a simple query record. Like the advanced
 * query record conversion, it inherits its behaviour from FromSimpleRecordToQueryRecordConversion.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureToSimpleQueryRecord : FromSimpleRecordToQueryRecordConversion<ConversionFromCustomStructureToSimpleQueryRecord>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureKind<ServiceStudio.Model.CustomStructure.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractQueryRecordKind<ServiceStudio.Model.SimpleQueryRecord.Kind>.Instance;
        /// <summary>
        /// Order 668 sits below the advanced query record conversion at 676.
        /// </summary>
        public override int Order => 668;
    }
}
