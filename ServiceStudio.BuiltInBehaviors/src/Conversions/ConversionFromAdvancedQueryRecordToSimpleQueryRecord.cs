/*
 * Declares the conversion from the advanced query record kind to the simple query record kind. It
 * overrides only the two kinds and the Order constant, and inherits its conversion behaviour from
 * AutoRegistryKindConversion.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromAdvancedQueryRecordToSimpleQueryRecord : AutoRegistryKindConversion<ConversionFromAdvancedQueryRecordToSimpleQueryRecord>
    {
        public override AbstractObjectKind SourceKind => AbstractQueryRecordKind<ServiceStudio.Model.AdvancedQueryRecord.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractQueryRecordKind<ServiceStudio.Model.SimpleQueryRecord.Kind>.Instance;
        /// <summary>
        /// Order 660 does not repeat any other Order value in these conversions.
        /// </summary>
        public override int Order => 660;
    }
}
