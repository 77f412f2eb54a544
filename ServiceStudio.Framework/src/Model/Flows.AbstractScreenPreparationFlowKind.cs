/*
 * Screen preparation flow kinds get a static Instance of their concrete type, created with the
 * parameterless constructor.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractScreenPreparationFlowKind<ConcreteKindType> : AbstractScreenPreparationFlowKind where ConcreteKindType : AbstractScreenPreparationFlowKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
