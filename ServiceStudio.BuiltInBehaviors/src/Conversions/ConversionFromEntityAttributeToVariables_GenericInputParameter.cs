/*
 * Declares the conversion from an entity attribute to a generic input parameter. Both kinds are
 * the static Instance of their generic wrappers, and no Convert override is present.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromEntityAttributeToVariables_GenericInputParameter : AutoRegistryKindConversion<ConversionFromEntityAttributeToVariables_GenericInputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractEntityAttributeKind<ServiceStudio.Model.EntityAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractGenericInputParameterKind<GenericInputParameter.Kind>.Instance;
        /// <summary>
        /// Order 514 directly follows the advanced query parameter conversion at 513.
        /// </summary>
        public override int Order => 514;
    }
}
