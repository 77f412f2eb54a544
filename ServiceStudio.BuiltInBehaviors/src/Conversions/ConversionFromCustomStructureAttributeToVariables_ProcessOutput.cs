/*
 * Pairs the custom structure attribute kind with the process output kind and a rank; with no
 * Convert override, the inherited conversion does the work.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Converts a custom structure attribute into a process output variable, at order 626.
    /// </summary>
    public sealed class ConversionFromCustomStructureAttributeToVariables_ProcessOutput : AutoRegistryKindConversion<ConversionFromCustomStructureAttributeToVariables_ProcessOutput>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.CustomStructureAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractProcessOutputKind<ProcessOutput.Kind>.Instance;
        /// <summary>
        /// 626 falls between process input at 625 and activity output at 627.
        /// </summary>
        public override int Order => 626;
    }
}
