/*
 * Flow-with-scope kinds that name themselves as ConcreteKindType obtain a static Instance, one per
 * closed generic type.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractFlowWithScopeKind<ConcreteKindType> : AbstractFlowWithScopeKind where ConcreteKindType : AbstractFlowWithScopeKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
