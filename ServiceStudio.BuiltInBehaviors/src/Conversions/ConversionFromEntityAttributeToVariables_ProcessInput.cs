/*
 * Pairs the entity attribute kind with the process input kind and a rank, leaving all converting
 * to the inherited base.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Converts an entity attribute into a process input variable, at order 523.
    /// </summary>
    public sealed class ConversionFromEntityAttributeToVariables_ProcessInput : AutoRegistryKindConversion<ConversionFromEntityAttributeToVariables_ProcessInput>
    {
        public override AbstractObjectKind SourceKind => AbstractEntityAttributeKind<ServiceStudio.Model.EntityAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractProcessInputKind<ProcessInput.Kind>.Instance;
        /// <summary>
        /// 523 places this after the entity-attribute local variable conversion at 518.
        /// </summary>
        public override int Order => 523;
    }
}
