/*
 * Per-type singleton for screen flow kinds: each closed generic type initializes its own Instance
 * through new().
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractScreenFlowKind<ConcreteKindType> : Flows.AbstractScreenFlowKind where ConcreteKindType : AbstractScreenFlowKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
