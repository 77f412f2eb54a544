/*
 * Declares the conversion from a custom structure attribute to a script task output parameter. No
 * Convert override is present, so the inherited behaviour applies.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureAttributeToVariables_ScriptTaskOutputParameter : AutoRegistryKindConversion<ConversionFromCustomStructureAttributeToVariables_ScriptTaskOutputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.CustomStructureAttribute.Kind>.Instance;

        /// <summary>
        /// This is the generic output parameter wrapper closed over ScriptTaskOutputParameter.Kind,
        /// which is a different closed generic type from the GenericOutputParameter target.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractGenericOutputParameterKind<ScriptTaskOutputParameter.Kind>.Instance;
        public override int Order => 628;
    }
}
