/*
 * Maps the reference entity kind to the advanced query record kind through the base for
 * simple-record-to-query-record conversions instead of the plain kind-conversion base.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromReferenceEntityToAdvancedQueryRecord : FromSimpleRecordToQueryRecordConversion<ConversionFromReferenceEntityToAdvancedQueryRecord>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityKind<ReferenceEntity.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractQueryRecordKind<AdvancedQueryRecord.Kind>.Instance; }
        }


        /// <summary>
        /// 671 sits well above the 543 to 559 range used by the reference entity attribute
        /// conversions.
        /// </summary>
        public override int Order
        {
            get { return 671; }
        }
    }
}
