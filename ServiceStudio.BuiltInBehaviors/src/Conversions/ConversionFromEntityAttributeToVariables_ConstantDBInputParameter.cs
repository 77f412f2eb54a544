/*
 * Declares the conversion from an entity attribute to a constant database input parameter. The
 * class only names its kinds and Order, so the auto-registry base does the work.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromEntityAttributeToVariables_ConstantDBInputParameter : AutoRegistryKindConversion<ConversionFromEntityAttributeToVariables_ConstantDBInputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractEntityAttributeKind<ServiceStudio.Model.EntityAttribute.Kind>.Instance;

        /// <summary>
        /// The target is written fully qualified, although the static import of Variables would
        /// also resolve ConstantDBInputParameter.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractConstantDBInputParameterKind<ServiceStudio.Model.Variables.ConstantDBInputParameter.Kind>.Instance;
        public override int Order => 517;
    }
}
