/*
 * Shows the session variables of the context's eSpace under a "Session" scope folder, keeping only
 * the entries that VisibleScopeEntries yields for that parent and context.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Scope
{
    public class SessionVariablesAggregatorScopeEntry : AggregatorScopeEntry
    {
        public SessionVariablesAggregatorScopeEntry(ScopeEntry parent, AbstractObject context)
            : base(parent, context, "Session", p => context.OwnerESpace.SessionVariables.VisibleScopeEntries(p, context))
        {
        }

        public override Icon Icon => "ServiceStudio.Framework/Images/SessionVariable.ico".ToIcon();
    }
}
