/*
 * System server action kinds that name themselves as ConcreteKindType hold one static readonly
 * Instance built by new().
 */
namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractSystemServerActionKind<ConcreteKindType> : Flows.AbstractSystemServerActionKind where ConcreteKindType : AbstractSystemServerActionKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
