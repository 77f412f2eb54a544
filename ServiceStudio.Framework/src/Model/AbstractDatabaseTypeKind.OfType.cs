/*
 * Generic layer that gives each concrete database type kind one shared Instance, created once per
 * closed generic type.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractDatabaseTypeKind<ConcreteKindType> : AbstractDatabaseTypeKind 
                                                 where ConcreteKindType : AbstractDatabaseTypeKind<ConcreteKindType>, new() {

        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractDatabaseTypeKind() : base() {}
    }
}
