/*
 * Gives each concrete theme kind type a static Instance, built once through its parameterless
 * constructor on first use of that type.
 */
namespace ServiceStudio.Model
{
    public abstract class AbstractThemeKind<ConcreteKindType> : AbstractThemeKind where ConcreteKindType : AbstractThemeKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractThemeKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
