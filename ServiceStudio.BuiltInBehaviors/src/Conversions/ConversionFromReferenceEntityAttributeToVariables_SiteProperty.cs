using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a site property kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityAttributeToVariables_SiteProperty : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityAttributeToVariables_SiteProperty>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractGlobalVariableKind<SiteProperty.Kind>.Instance; }
        }

        /// <summary>
        /// 555 ranks site properties after session variables at 554 and before the process input
        /// rule at 556.
        /// </summary>
        public override int Order
        {
            get { return 555; }
        }
    }
}
