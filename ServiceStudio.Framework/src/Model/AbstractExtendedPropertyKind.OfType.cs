/*
 * Generic layer that gives each concrete extended property kind one shared Instance, created once
 * per closed generic type.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractExtendedPropertyKind<ConcreteKindType> : AbstractExtendedPropertyKind 
                                           where ConcreteKindType : AbstractExtendedPropertyKind<ConcreteKindType>, new() {

        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractExtendedPropertyKind() : base() {}
    }
}
