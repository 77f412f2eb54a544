/*
 * Declares the conversion from a custom structure attribute to a constant database input
 * parameter. Both kinds are the static Instance of their generic kind wrappers, and all conversion
 * logic is inherited.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureAttributeToVariables_ConstantDBInputParameter : AutoRegistryKindConversion<ConversionFromCustomStructureAttributeToVariables_ConstantDBInputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.CustomStructureAttribute.Kind>.Instance;

        /// <summary>
        /// The target is written fully qualified, although the static import of Variables would
        /// also resolve ConstantDBInputParameter.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractConstantDBInputParameterKind<ServiceStudio.Model.Variables.ConstantDBInputParameter.Kind>.Instance;
        public override int Order => 619;
    }
}
