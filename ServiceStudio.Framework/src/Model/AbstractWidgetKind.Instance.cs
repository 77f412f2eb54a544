/*
 * Gives each concrete widget kind type a static Instance, built once through its parameterless
 * constructor on first use.
 */
namespace ServiceStudio.Model
{
    public abstract class AbstractWidgetKind<ConcreteKindType> : AbstractWidgetKind where ConcreteKindType : AbstractWidgetKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractWidgetKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
