/*
 * Activity output to structure attribute, with the target kind wrapped in
 * AbstractReferenceableStructureAttributeKind. The base class supplies everything beyond the kinds
 * and the order.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_ActivityOutputToStructureAttribute : AutoRegistryKindConversion<ConversionFromVariables_ActivityOutputToStructureAttribute>
    {
        public override AbstractObjectKind SourceKind
        {
            get
            {
                return AbstractActivityOutputKind<ServiceStudio.Model.Variables.ActivityOutput.Kind>.Instance;
            }
        }
        public override AbstractObjectKind TargetKind
        {
            get
            {
                return AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.StructureAttribute.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 431 is one above the entity attribute target at 430.
                return 431;
            }
        }
    }
}
