/*
 * Advanced query parameter to structure attribute. The target is wrapped in
 * AbstractReferenceableStructureAttributeKind, as in the activity output variant.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_AdvancedQueryParameterToStructureAttribute : AutoRegistryKindConversion<ConversionFromVariables_AdvancedQueryParameterToStructureAttribute>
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
                return AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.StructureAttribute.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 488 comes right after the entity attribute conversion at 487.
                return 488;
            }
        }
    }
}
