using ServiceStudio.Model;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a entity index kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityIndexToEntityIndex : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityIndexToEntityIndex>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityIndexKind<ReferenceEntityIndex.Kind> .Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractEntityIndexKind<EntityIndex.Kind>.Instance; }
        }

        /// <summary>
        /// 629 keeps the entity index rule just ahead of the entity index attribute rule at 630.
        /// </summary>
        public override int Order
        {
            get { return 629; }
        }
    }
}
