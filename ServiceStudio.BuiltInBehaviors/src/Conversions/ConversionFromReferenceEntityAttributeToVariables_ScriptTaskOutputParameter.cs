using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a script task output parameter kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityAttributeToVariables_ScriptTaskOutputParameter : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityAttributeToVariables_ScriptTaskOutputParameter>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            // The target kind uses the generic output parameter base, the same base as the generic
            // output parameter rule.
            get { return AbstractGenericOutputParameterKind<ScriptTaskOutputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 559 is the highest order in the reference entity attribute group, so this rule always
        /// ranks last for that source.
        /// </summary>
        public override int Order
        {
            get { return 559; }
        }
    }
}
