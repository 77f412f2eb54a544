/*
 * Links an activity output variable to an entity attribute. The class names only the two kinds and
 * an order number, and leaves the conversion work to AutoRegistryKindConversion.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_ActivityOutputToEntityAttribute : AutoRegistryKindConversion<ConversionFromVariables_ActivityOutputToEntityAttribute>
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
                return AbstractEntityAttributeKind<ServiceStudio.Model.EntityAttribute.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 430 lies between the script task output parameter conversion at 429 and the
                // structure attribute one at 431.
                return 430;
            }
        }
    }
}
