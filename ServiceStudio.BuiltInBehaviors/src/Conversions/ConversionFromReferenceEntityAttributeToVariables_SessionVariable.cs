using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a session variable kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityAttributeToVariables_SessionVariable : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityAttributeToVariables_SessionVariable>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractGlobalVariableKind<SessionVariable.Kind>.Instance; }
        }

        /// <summary>
        /// 554 ranks session variables directly before site properties at 555. Both targets share
        /// the global variable base kind.
        /// </summary>
        public override int Order
        {
            get { return 554; }
        }
    }
}
