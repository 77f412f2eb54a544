/*
 * Declares the conversion from a custom structure attribute to a site property. It closes the
 * global variable kind wrapper over SiteProperty.Kind and adds no conversion logic.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureAttributeToVariables_SiteProperty : AutoRegistryKindConversion<ConversionFromCustomStructureAttributeToVariables_SiteProperty>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.CustomStructureAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractGlobalVariableKind<SiteProperty.Kind>.Instance;
        /// <summary>
        /// Order 624 directly follows the session variable conversion at 623.
        /// </summary>
        public override int Order => 624;
    }
}
