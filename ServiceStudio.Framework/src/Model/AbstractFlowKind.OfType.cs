/*
 * Generic layer that gives each concrete flow kind one shared Instance, created once per closed
 * generic type.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractFlowKind<ConcreteKindType> : AbstractFlowKind 
                                  where ConcreteKindType : AbstractFlowKind<ConcreteKindType>, new() {

        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractFlowKind() : base() { }
    }
}
