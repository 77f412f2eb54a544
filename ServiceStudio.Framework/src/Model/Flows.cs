/*
 * Action flow kinds naming themselves as ConcreteKindType receive one static Instance per closed
 * type, built via new().
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractActionFlowKind<ConcreteKindType> : AbstractActionFlowKind  where ConcreteKindType : AbstractActionFlowKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
