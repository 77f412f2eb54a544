/*
 * Declares the conversion from a custom structure attribute to a generic output parameter. The
 * script task output parameter conversion uses the same AbstractGenericOutputParameterKind wrapper
 * with another Kind argument.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureAttributeToVariables_GenericOutputParameter : AutoRegistryKindConversion<ConversionFromCustomStructureAttributeToVariables_GenericOutputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.CustomStructureAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractGenericOutputParameterKind<GenericOutputParameter.Kind>.Instance;
        /// <summary>
        /// Order 621 lies inside the 611 to 628 range of the custom structure attribute
        /// conversions.
        /// </summary>
        public override int Order => 621;
    }
}
