using ServiceStudio.Model;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a entity attribute kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityAttributeToEntityAttribute : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityAttributeToEntityAttribute>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractEntityAttributeKind<EntityAttribute.Kind>.Instance; }
        }

        /// <summary>
        /// 543 is the lowest order of the reference entity attribute group, which runs continuously
        /// up to 559. A new target added here should take a value that is not already used in that
        /// range.
        /// </summary>
        public override int Order
        {
            get { return 543; }
        }
    }
}
