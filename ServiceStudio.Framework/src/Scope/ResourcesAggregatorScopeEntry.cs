/*
 * Shows every AbstractResource in the context's eSpace under a "Resources" scope folder, keeping
 * only those that VisibleScopeEntries yields for that parent and context.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Scope
{
    public class ResourcesAggregatorScopeEntry : AggregatorScopeEntry
    {
        public ResourcesAggregatorScopeEntry(ScopeEntry parent, AbstractObject context)
            : base(parent, context, "Resources", p => context.OwnerESpace.GetAllChildrenOfType<AbstractResource>().VisibleScopeEntries(p, context))
        {
        }

        public override Icon Icon => "ServiceStudio.Framework/Images/Resource.ico".ToIcon();

    }
}
