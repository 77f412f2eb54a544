/*
 * Generic layer that gives each concrete exception kind one shared Instance, created once per
 * closed generic type.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractExceptionKind<ConcreteKindType> : AbstractExceptionKind
                                               where ConcreteKindType : AbstractExceptionKind<ConcreteKindType>, new() {

        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractExceptionKind() : base() { }
    }
}
