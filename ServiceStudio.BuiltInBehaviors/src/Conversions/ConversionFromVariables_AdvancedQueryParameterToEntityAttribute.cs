/*
 * Entity attribute target for an advanced query parameter. It is configured only by a source kind,
 * a target kind and an order value over AutoRegistryKindConversion.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_AdvancedQueryParameterToEntityAttribute : AutoRegistryKindConversion<ConversionFromVariables_AdvancedQueryParameterToEntityAttribute>
    {
        public override AbstractObjectKind SourceKind
        {
            get
            {
                return AbstractQueryParameterKind<ServiceStudio.Model.Variables.AdvancedQueryParameter.Kind>.Instance;
            }
        }
        public override AbstractObjectKind TargetKind
        {
            get
            {
                return AbstractEntityAttributeKind<ServiceStudio.Model.EntityAttribute.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 487 lies between the activity output conversion at 485 and the structure
                // attribute one at 488.
                return 487;
            }
        }
    }
}
