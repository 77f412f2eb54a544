/*
 * Declares the conversion from a custom structure attribute to a process input. It overrides only
 * the two kind properties and Order, so the base class does all of the converting.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureAttributeToVariables_ProcessInput : AutoRegistryKindConversion<ConversionFromCustomStructureAttributeToVariables_ProcessInput>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.CustomStructureAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractProcessInputKind<ProcessInput.Kind>.Instance;
        /// <summary>
        /// Order 625 is unique among the conversions shown.
        /// </summary>
        public override int Order => 625;
    }
}
