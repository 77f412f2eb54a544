/*
 * Generic layer that gives each concrete entity attribute kind one shared Instance, created once
 * per closed generic type, via new().
 */
namespace ServiceStudio.Model {
    public abstract class AbstractEntityAttributeKind<ConcreteKindType> : AbstractEntityAttributeKind 
                                                       where ConcreteKindType : AbstractEntityAttributeKind<ConcreteKindType>, new() {

        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractEntityAttributeKind() : base() { }
    }
}
