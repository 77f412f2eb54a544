/*
 * Sets up a conversion from the system action structure kind to the simple query record kind
 * through the FromSimpleRecordToQueryRecordConversion base. The only settings it supplies are a
 * source kind, a target kind and an order value.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Conversions;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromSystemActionStructureToSimpleQueryRecord : FromSimpleRecordToQueryRecordConversion<ConversionFromSystemActionStructureToSimpleQueryRecord>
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
                return AbstractQueryRecordKind<ServiceStudio.Model.SimpleQueryRecord.Kind>.Instance;
            }
        }
        public override int Order
        {
            get
            {
                // 666 is eight below the 674 of the advanced query record variant.
                return 666;
            }
        }
    }
}
