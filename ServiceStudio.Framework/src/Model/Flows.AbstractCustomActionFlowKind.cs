/*
 * Custom action flow kinds that pass themselves as ConcreteKindType receive one static readonly
 * Instance, created at type initialization.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractCustomActionFlowKind<ConcreteKindType> : AbstractCustomActionFlowKind  where ConcreteKindType : AbstractCustomActionFlowKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
