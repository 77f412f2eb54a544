/*
 * Declares the conversion from a custom structure attribute to an activity output variable. It
 * supplies only the source kind, the target kind and a fixed Order, and it relies on the inherited
 * Convert.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureAttributeToVariables_ActivityOutput : AutoRegistryKindConversion<ConversionFromCustomStructureAttributeToVariables_ActivityOutput>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.CustomStructureAttribute.Kind>.Instance;

        /// <summary>
        /// The static import of Variables lets ActivityOutput.Kind be written without its Variables
        /// prefix.
        /// </summary>
        public override AbstractObjectKind TargetKind => ServiceStudio.Model.Variables.AbstractActivityOutputKind<ActivityOutput.Kind>.Instance;
        public override int Order => 627;
    }
}
