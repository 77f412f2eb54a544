/*
 * Groups static meta entities under "MetaEntities" for scope lookup. Unlike the entities group, it
 * applies no user-visible filter, and it shares the static-entity icon.
 */
using System.Linq;
using ServiceStudio.Model;

namespace ServiceStudio.Scope
{
    public class MetaEntitiesAggregatorScopeEntry : AggregatorScopeEntry
    {
        public MetaEntitiesAggregatorScopeEntry(ScopeEntry parent, AbstractObject context)
            : base(parent, context, @"MetaEntities", p => context.OwnerESpace.GetAllChildrenOfType<MetaEntity>().Where(ent => ent.IsStaticEntity).VisibleScopeEntries(p, context))
        { }

        public override Icon Icon => "ServiceStudio.Framework/Images/StaticEntity.ico".ToIcon();
    }
}
