/*
 * Declares the kind conversion from a meta entity to an entity, giving the source kind, the target
 * kind and an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using Entity = ServiceStudio.Model.Entity;
using Structure = ServiceStudio.Model.Structure;
using MetaEntity = ServiceStudio.Model.MetaEntity;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromMetaEntityToEntity : AutoRegistryKindConversion<ConversionFromMetaEntityToEntity>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityKind<MetaEntity.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // The source and target use different wrappers: the source is an entity kind and the
            // target is a core entity kind.
            get { return AbstractCoreEntityKind<Entity.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 634; }
        }

        #endregion
    }
}
