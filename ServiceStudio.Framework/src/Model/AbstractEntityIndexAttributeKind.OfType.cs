/*
 * Generic layer that gives each concrete entity index attribute kind one shared Instance, created
 * once per closed generic type.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Model {
    public abstract class AbstractEntityIndexAttributeKind<ConcreteKindType> : AbstractEntityIndexAttributeKind 
                    where ConcreteKindType : AbstractEntityIndexAttributeKind<ConcreteKindType>, new() {

        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractEntityIndexAttributeKind() : base() { }
    }
}
