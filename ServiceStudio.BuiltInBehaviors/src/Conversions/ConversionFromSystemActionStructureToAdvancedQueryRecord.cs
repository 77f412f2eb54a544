/*
 * Conversion with the system action structure kind as source and the advanced query record kind as
 * target. The class sets only these two kinds and an order number, and every other behaviour comes
 * from the FromSimpleRecordToQueryRecordConversion base.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Conversions;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromSystemActionStructureToAdvancedQueryRecord : FromSimpleRecordToQueryRecordConversion<ConversionFromSystemActionStructureToAdvancedQueryRecord>
    {
        public override ServiceStudio.Model.AbstractObjectKind SourceKind
        {
            get
            {
                return AbstractStructureKind<ServiceStudio.Model.SystemActionStructure.Kind>.Instance;
            }
        }
        public override ServiceStudio.Model.AbstractObjectKind TargetKind
        {
            get
            {
                return AbstractQueryRecordKind<ServiceStudio.Model.AdvancedQueryRecord.Kind>.Instance;
            }
        }
        public override int Order
        {
            get
            {
                // 674 is eight above the 666 that the matching simple query record conversion
                // returns.
                return 674;
            }
        }
    }
}
