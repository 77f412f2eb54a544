/*
 * Lists every AbstractScript in the context's eSpace under a "Scripts" scope folder, filtered by
 * VisibleScopeEntries.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Scope
{
    public class ScriptsAggregatorScopeEntry : AggregatorScopeEntry
    {
        public ScriptsAggregatorScopeEntry(ScopeEntry parent, AbstractObject context)
            : base(parent, context, "Scripts", p => context.OwnerESpace.GetAllChildrenOfType<AbstractScript>().VisibleScopeEntries(p, context))
        {
        }
    }
}
