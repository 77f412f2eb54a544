/*
 * Screen action flow kinds pass their own type as ConcreteKindType and receive a static readonly
 * Instance of it.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractScreenActionFlowKind<ConcreteKindType> : AbstractScreenActionFlowKind where ConcreteKindType : AbstractScreenActionFlowKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
