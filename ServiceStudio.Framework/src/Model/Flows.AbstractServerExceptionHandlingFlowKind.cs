/*
 * Server exception handling flow kinds that name themselves as ConcreteKindType each hold one
 * static Instance, built through new().
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractServerExceptionHandlingFlowKind<ConcreteKindType> : AbstractServerExceptionHandlingFlowKind where ConcreteKindType : AbstractServerExceptionHandlingFlowKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
