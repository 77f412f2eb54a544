/*
 * Generic layer that gives each concrete custom event kind one shared Instance, created once per
 * closed generic type, through the new() constraint.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Model {
    public abstract class AbstractCustomEventKind<ConcreteKindType> : AbstractCustomEventKind
                                                where ConcreteKindType : AbstractCustomEventKind<ConcreteKindType>, new() {

        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractCustomEventKind() : base() { }
    }
}
