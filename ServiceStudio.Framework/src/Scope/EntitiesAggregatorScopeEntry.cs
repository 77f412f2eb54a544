/*
 * Groups the eSpace's static entities under "Entities" for scope lookup. It keeps only entities
 * that are static, user-visible and not meta objects, then filters them by visibility from the
 * context.
 */
using System.Linq;
using ServiceStudio.Model;

namespace ServiceStudio.Scope
{
    public class EntitiesAggregatorScopeEntry : AggregatorScopeEntry
    {
        public EntitiesAggregatorScopeEntry(ScopeEntry parent, AbstractObject context)
            : base(parent, context, @"Entities", p => context.OwnerESpace.GetAllChildrenOfType<AbstractEntity>().Where(ent => ent.IsStaticEntity && ent.IsUserVisible && !ent.IsMetaObject).VisibleScopeEntries(p, context))
        { }

        public override Icon Icon => "ServiceStudio.Framework/Images/StaticEntity.ico".ToIcon();
    }
}
