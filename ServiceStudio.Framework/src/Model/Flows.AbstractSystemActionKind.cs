/*
 * System action kinds receive a static Instance of their concrete type, created when the closed
 * generic type initializes.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractSystemActionKind<ConcreteKindType> : Flows.AbstractSystemActionKind where ConcreteKindType : AbstractSystemActionKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
