/*
 * Generic layer that gives each concrete core entity kind one shared Instance, created once per
 * closed generic type.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractCoreEntityKind<ConcreteKindType> : AbstractCoreEntityKind
                                                                where ConcreteKindType : AbstractCoreEntityKind<ConcreteKindType>, new() {

        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractCoreEntityKind() : base() {}
    }
}
