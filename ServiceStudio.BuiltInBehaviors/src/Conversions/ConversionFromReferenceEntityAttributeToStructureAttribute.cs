using ServiceStudio.Model;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a structure attribute kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityAttributeToStructureAttribute : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityAttributeToStructureAttribute>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractReferenceableStructureAttributeKind<StructureAttribute.Kind>.Instance; }
        }

        /// <summary>
        /// 544 comes right after the entity attribute rule at 543. The target uses the
        /// referenceable structure attribute kind, not the entity attribute kind.
        /// </summary>
        public override int Order
        {
            get { return 544; }
        }
    }
}
