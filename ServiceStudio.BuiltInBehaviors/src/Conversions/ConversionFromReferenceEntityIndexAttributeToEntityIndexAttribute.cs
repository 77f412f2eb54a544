using ServiceStudio.Model;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a entity index attribute kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityIndexAttributeToEntityIndexAttribute : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityIndexAttributeToEntityIndexAttribute>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityIndexAttributeKind<ReferenceEntityIndexAttribute.Kind> .Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractEntityIndexAttributeKind<EntityIndexAttribute.Kind>.Instance; }
        }

        /// <summary>
        /// 630 comes directly after the entity index rule at 629, so an index ranks just before its
        /// attributes.
        /// </summary>
        public override int Order
        {
            get { return 630; }
        }
    }
}
