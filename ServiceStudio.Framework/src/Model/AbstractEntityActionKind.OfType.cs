/*
 * Generic layer that gives each concrete entity action kind one shared Instance, created once per
 * closed generic type.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractEntityActionKind<ConcreteKindType> : AbstractEntityActionKind 
                               where ConcreteKindType : AbstractEntityActionKind<ConcreteKindType>, new() {

        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractEntityActionKind() : base() { }
    }
}
