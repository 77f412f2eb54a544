/*
 * Generic layer that gives each concrete activity element action kind one shared Instance, created
 * once per closed generic type.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractActivityElementActionKind<ConcreteKindType> : AbstractActivityElementActionKind
                  where ConcreteKindType : AbstractActivityElementActionKind<ConcreteKindType>, new() {

        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractActivityElementActionKind() : base() { }

    }
}
