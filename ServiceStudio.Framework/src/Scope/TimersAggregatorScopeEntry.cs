/*
 * Shows the timers of the context's eSpace under a "Timers" scope folder, keeping only the entries
 * that VisibleScopeEntries yields for that parent and context.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Scope
{
    public class TimersAggregatorScopeEntry : AggregatorScopeEntry
    {
        public TimersAggregatorScopeEntry(ScopeEntry parent, AbstractObject context)
            : base(parent, context, "Timers", p => context.OwnerESpace.Timers.VisibleScopeEntries(p, context))
        {
        }

        public override Icon Icon => "ServiceStudio.Framework/Images/Timer.ico".ToIcon();
    }
}
