/*
 * SMS preparation flow kinds obtain one static Instance per closed generic type, built by the
 * parameterless constructor that new() requires.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractSMSPreparationFlowKind<ConcreteKindType> : AbstractSMSPreparationFlowKind where ConcreteKindType : AbstractSMSPreparationFlowKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
