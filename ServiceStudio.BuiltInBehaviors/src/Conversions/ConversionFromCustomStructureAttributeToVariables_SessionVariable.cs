/*
 * Declares the conversion from a custom structure attribute to a session variable. The site
 * property conversion uses the same AbstractGlobalVariableKind wrapper with a different Kind
 * argument.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureAttributeToVariables_SessionVariable : AutoRegistryKindConversion<ConversionFromCustomStructureAttributeToVariables_SessionVariable>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.CustomStructureAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractGlobalVariableKind<SessionVariable.Kind>.Instance;
        /// <summary>
        /// Order 623 comes directly before the site property conversion at 624.
        /// </summary>
        public override int Order => 623;
    }
}
