/*
 * Generic layer that gives each concrete constant database type kind one shared Instance, created
 * once per closed generic type.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractConstantDBTypeKind<ConcreteKindType> : AbstractConstantDBTypeKind 
                                                      where ConcreteKindType : AbstractConstantDBTypeKind<ConcreteKindType>, new() {

        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractConstantDBTypeKind() : base() {}
    }
}
