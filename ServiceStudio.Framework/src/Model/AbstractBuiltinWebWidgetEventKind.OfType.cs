/*
 * Generic layer that gives each concrete built-in web widget event kind one shared Instance,
 * created once per closed generic type.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractBuiltinWebWidgetEventKind<ConcreteKindType> : AbstractBuiltinWebWidgetEventKind
                     where ConcreteKindType : AbstractBuiltinWebWidgetEventKind<ConcreteKindType>, new() {

        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractBuiltinWebWidgetEventKind() : base() { }
    }
}
