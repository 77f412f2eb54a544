/*
 * Generic layer that gives each concrete database view kind one shared Instance, created once per
 * closed generic type.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractDatabaseViewKind<ConcreteKindType> : AbstractDatabaseViewKind 
                                               where ConcreteKindType : AbstractDatabaseViewKind<ConcreteKindType>, new() {

        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractDatabaseViewKind() : base() { }
    }
}
