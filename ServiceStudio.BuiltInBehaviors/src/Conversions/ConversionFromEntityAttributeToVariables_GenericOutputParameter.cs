/*
 * Declares the conversion from an entity attribute to a generic output parameter. It overrides
 * only the two kinds and Order, and inherits everything else from AutoRegistryKindConversion.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromEntityAttributeToVariables_GenericOutputParameter : AutoRegistryKindConversion<ConversionFromEntityAttributeToVariables_GenericOutputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractEntityAttributeKind<ServiceStudio.Model.EntityAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractGenericOutputParameterKind<GenericOutputParameter.Kind>.Instance;
        /// <summary>
        /// Order 519 directly follows the local variable conversion at 518.
        /// </summary>
        public override int Order => 519;
    }
}
