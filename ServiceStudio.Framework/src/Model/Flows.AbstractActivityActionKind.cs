/*
 * Self-referencing generic layer that gives each concrete activity action kind its own static
 * Instance, built with the required parameterless constructor.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractActivityActionKind<ConcreteKindType> : AbstractActivityActionKind  where ConcreteKindType : AbstractActivityActionKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
