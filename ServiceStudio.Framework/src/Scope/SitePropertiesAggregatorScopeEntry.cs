/*
 * Shows the site properties of the context's eSpace under a "Site" scope folder, keeping only the
 * entries that VisibleScopeEntries yields for that parent and context.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Scope
{
    public class SitePropertiesAggregatorScopeEntry : AggregatorScopeEntry
    {
        public SitePropertiesAggregatorScopeEntry(ScopeEntry parent, AbstractObject context)
            : base(parent, context, "Site", p => context.OwnerESpace.SiteProperties.VisibleScopeEntries(p, context))
        {
        }

        public override Icon Icon => "ServiceStudio.Framework/Images/SiteProperty.ico".ToIcon();
    }
}
