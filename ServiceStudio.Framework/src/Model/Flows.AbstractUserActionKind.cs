/*
 * User action kinds get a per-type static Instance of themselves, constructed by the parameterless
 * constructor that new() guarantees.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractUserActionKind<ConcreteKindType> : Flows.AbstractUserActionKind where ConcreteKindType : AbstractUserActionKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
