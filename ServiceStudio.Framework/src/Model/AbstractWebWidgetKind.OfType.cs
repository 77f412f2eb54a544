/*
 * Gives each concrete web widget kind type a static Instance, built once through its parameterless
 * constructor when that closed type is first initialized.
 */
namespace ServiceStudio.Model
{
    public abstract class AbstractWebWidgetKind<ConcreteKindType> : AbstractWebWidgetKind where ConcreteKindType : AbstractWebWidgetKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractWebWidgetKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
