/*
 * Generic layer that gives each concrete entity kind one shared Instance, created once per closed
 * generic type.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractEntityKind<ConcreteKindType> : AbstractEntityKind 
                                   where ConcreteKindType : AbstractEntityKind<ConcreteKindType>, new() {

        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractEntityKind() : base() { }
    }
}
