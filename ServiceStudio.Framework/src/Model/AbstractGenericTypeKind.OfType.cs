/*
 * Generic layer that gives each concrete generic type kind one shared Instance, created once per
 * closed generic type.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractGenericTypeKind<ConcreteKindType> : AbstractGenericTypeKind 
                                                where ConcreteKindType : AbstractGenericTypeKind<ConcreteKindType>, new() {

        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractGenericTypeKind() : base() { }
    }
}
