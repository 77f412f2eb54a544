/*
 * Generic layer that gives each concrete data table kind one shared Instance, created once per
 * closed generic type.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractDataTableKind<ConcreteKindType> : AbstractDataTableKind
               where ConcreteKindType : AbstractDataTableKind<ConcreteKindType>, new() {

        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractDataTableKind() : base() { }
    }
}
