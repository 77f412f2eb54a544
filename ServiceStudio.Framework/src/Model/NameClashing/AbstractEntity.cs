/*
 * Holds two clash handlers. An attribute's name must be unique among same-type siblings in its
 * entity, and in a multitenant entity an ordinary attribute may also not be named Tenant_Id. An
 * entity's name clashes with other named records in the eSpace that have the same IsMetaObject
 * value. It also clashes with names derived from the entity's actions, using a prefix and suffix
 * for each action kind.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using System.Linq;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.NameClashing
{
    public sealed class AbstractEntityAttributeHandler : UniqueObjectNameOfSameTypeInParentAbstractHandler<AbstractEntityAttributeHandler, AbstractEntityAttribute>
    {
        public override IEnumerable<string> GetNamesToNameClash(AbstractEntityAttribute clashAgainst, AbstractObject parent)
        {
            // The parent is expected to be the owning entity; a parent of another type makes this
            // cast throw.
            AbstractEntity entity = (AbstractEntity)parent;
            entity.MustBeSet();
            // The tenant-id attribute itself is not checked against the reserved name, so only
            // other attributes are kept from using Tenant_Id.
            if (entity.EffectiveIsMultitenant && !clashAgainst.IsTenantIdAttribute)
            {
                return base.GetNamesToNameClash(clashAgainst, entity).Concat(new[] { "Tenant_Id" });
            }
            else
            {
                return base.GetNamesToNameClash(clashAgainst, entity);
            }
        }
    }

    public sealed class AbstractEntityHandler : ObjectWithAbstractElementActionSignaturesAbstractHandler<AbstractEntityHandler, AbstractEntity>
    {
        /// <summary>
        /// Maps each entity action kind to the prefix and suffix pair that
        /// GetAdditionalNamesToClash uses for that action. For example, the get-for-update kind
        /// maps to Get and ForUpdate, and plain Get maps to Get with an empty suffix.
        /// </summary>
        private static readonly Dictionary<AbstractEntityActionKind, Pair<string, string>> AllEntityActionPrefixesAndSuffixes;

        static AbstractEntityHandler()
        {
            AllEntityActionPrefixesAndSuffixes = new Dictionary<AbstractEntityActionKind, Pair<string, string>>
            {
                { EntityActions.AbstractCreateEntityKind<EntityActions.CreateEntity.Kind>.Instance,         Pair.Create("Create", string.Empty) },
                { EntityActions.AbstractCreateEntityKind<EntityActions.CreateOrUpdateEntity.Kind>.Instance, Pair.Create("CreateOrUpdate", string.Empty) },
                { AbstractEntityActionKind<EntityActions.UpdateEntity.Kind>.Instance,                       Pair.Create("Update", string.Empty) },
                { AbstractEntityActionKind<EntityActions.GetEntity.Kind>.Instance,                          Pair.Create("Get", string.Empty) },
                { AbstractEntityActionKind<EntityActions.GetEntityForUpdate.Kind>.Instance,                 Pair.Create("Get", "ForUpdate") },
                { AbstractEntityActionKind<EntityActions.DeleteEntity.Kind>.Instance,                       Pair.Create("Delete", string.Empty) },
                { AbstractEntityActionKind<EntityActions.DeleteAllEntity.Kind>.Instance,                    Pair.Create("DeleteAll", string.Empty) },
                { EntityActions.AbstractCreateEntityKind<EntityActions.CreateOrUpdateAllEntity.Kind>.Instance, Pair.Create("CreateOrUpdateSome", string.Empty) },
            };
        }

        public override IEnumerable<string> GetNamesToNameClash(AbstractEntity clashAgainst, AbstractObject parent)
        {
            // The dictionary indexer throws KeyNotFoundException for an action kind missing from
            // the table. Because the Select is lazy, it throws when the result is enumerated, so
            // every action kind an entity can expose needs an entry.
            IEnumerable<Pair<string, string>> entityActionsPrefixesAndSuffixes = clashAgainst.EntityActions.Select(
                act => AllEntityActionPrefixesAndSuffixes[act.AbstractEntityActionKind] // Prefix and suffix for the entity action type.
                );

            // The entity itself and records whose IsMetaObject differs are left out. The
            // action-derived names are appended after the record names.
            return
                clashAgainst.OwnerESpace.GetAllChildrenOfType<AbstractNamedRecord>()
                    .Where(simpleRecord => simpleRecord != clashAgainst && simpleRecord.IsMetaObject == clashAgainst.IsMetaObject)
                    .Select(simpleRecord => simpleRecord.Name)
                .Concat(
                    GetAdditionalNamesToClash<AbstractEntityAction>(clashAgainst.OwnerESpace, entityActionsPrefixesAndSuffixes));
        }
    }
}
