/*
 * Generic layer that gives each concrete element action signature kind one shared Instance,
 * created once per closed generic type.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractElementActionSignatureKind<ConcreteKindType> : AbstractElementActionSignatureKind
                                      where ConcreteKindType : AbstractElementActionSignatureKind<ConcreteKindType>, new() {

        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractElementActionSignatureKind() : base() { }
    }
}
