/*
 * Declares the conversion from an entity attribute to an activity output variable. It supplies the
 * two kinds and a fixed Order and leaves all converting to the base class.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromEntityAttributeToVariables_ActivityOutput : AutoRegistryKindConversion<ConversionFromEntityAttributeToVariables_ActivityOutput>
    {
        public override AbstractObjectKind SourceKind => AbstractEntityAttributeKind<ServiceStudio.Model.EntityAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => ServiceStudio.Model.Variables.AbstractActivityOutputKind<ActivityOutput.Kind>.Instance;
        /// <summary>
        /// Order 525 is the highest Order among the entity attribute conversions.
        /// </summary>
        public override int Order => 525;
    }
}
