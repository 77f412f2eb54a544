/*
 * Service API method kinds gain a per-type static Instance here, constructed through the
 * parameterless constructor the constraint demands.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractServiceAPIMethodKind<ConcreteKindType> : AbstractServiceAPIMethodKind where ConcreteKindType : AbstractServiceAPIMethodKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
