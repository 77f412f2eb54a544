/*
 * Each concrete preparation flow kind inherits a static Instance of itself, constructed through
 * the required public parameterless constructor.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractPreparationFlowKind<ConcreteKindType> : AbstractPreparationFlowKind where ConcreteKindType : AbstractPreparationFlowKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
