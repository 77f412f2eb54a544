/*
 * Content node action flow kinds get a per-type static Instance here; the new() constraint lets
 * this generic base construct it.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractContentNodeActionFlowKind<ConcreteKindType> : AbstractContentNodeActionFlowKind where ConcreteKindType : AbstractContentNodeActionFlowKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
