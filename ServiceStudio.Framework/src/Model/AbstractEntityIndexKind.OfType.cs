/*
 * Generic layer that gives each concrete entity index kind one shared Instance, created once per
 * closed generic type.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractEntityIndexKind<ConcreteKindType> : AbstractEntityIndexKind 
                            where ConcreteKindType : AbstractEntityIndexKind<ConcreteKindType>, new() {

        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractEntityIndexKind() : base() { }
    }
}
