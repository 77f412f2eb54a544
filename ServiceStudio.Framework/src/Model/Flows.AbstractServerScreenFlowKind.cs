/*
 * Each concrete server screen flow kind receives a static readonly Instance of itself from this
 * self-referencing generic base.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractServerScreenFlowKind<ConcreteKindType> : AbstractServerScreenFlowKind where ConcreteKindType : AbstractServerScreenFlowKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
