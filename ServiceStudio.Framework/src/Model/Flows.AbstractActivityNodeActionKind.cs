/*
 * Gives each concrete activity node action kind one static Instance per closed generic type,
 * constructed via its parameterless constructor.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractActivityNodeActionKind<ConcreteKindType> : AbstractActivityNodeActionKind  where ConcreteKindType : AbstractActivityNodeActionKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
