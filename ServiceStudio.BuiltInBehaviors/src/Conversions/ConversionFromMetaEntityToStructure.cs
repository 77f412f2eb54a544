/*
 * Declares the kind conversion from a meta entity to a structure, with both kinds and an order one
 * above the meta entity to entity conversion.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using Entity = ServiceStudio.Model.Entity;
using Structure = ServiceStudio.Model.Structure;
using MetaEntity = ServiceStudio.Model.MetaEntity;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromMetaEntityToStructure : AutoRegistryKindConversion<ConversionFromMetaEntityToStructure>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityKind<MetaEntity.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // The target is the referenceable structure kind wrapper around the Structure kind,
            // not the core entity wrapper used for the Entity target.
            get { return AbstractReferenceableStructureKind<Structure.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 635; }
        }

        #endregion
    }
}
