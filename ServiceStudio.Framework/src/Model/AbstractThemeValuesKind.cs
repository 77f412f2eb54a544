/*
 * Declares theme values kinds as plain object kinds with no overrides, plus a generic layer that
 * holds one static Instance per concrete kind type.
 */
namespace ServiceStudio.Model
{
    public abstract class AbstractThemeValuesKind : AbstractObjectKind
    {
    }

    public abstract class AbstractThemeValuesKind<ConcreteKindType> : AbstractThemeValuesKind where ConcreteKindType : AbstractThemeValuesKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractThemeValuesKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
