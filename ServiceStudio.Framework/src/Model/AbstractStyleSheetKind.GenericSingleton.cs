/*
 * Gives each concrete style sheet kind type a static Instance, created once by its parameterless
 * constructor when that closed type is first initialized.
 */
namespace ServiceStudio.Model
{
    public abstract class AbstractStyleSheetKind<ConcreteKindType> : AbstractStyleSheetKind where ConcreteKindType : AbstractStyleSheetKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractStyleSheetKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
