/*
 * Generic singleton layer for exception handling flow kinds: each closed type holds one Instance
 * made by its parameterless constructor.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractExceptionHandlingFlowKind<ConcreteKindType> : AbstractExceptionHandlingFlowKind where ConcreteKindType :  AbstractExceptionHandlingFlowKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
