/*
 * Gives each concrete script kind type a static Instance, built once through its parameterless
 * constructor on first use of that type.
 */
namespace ServiceStudio.Model
{
    public abstract class AbstractScriptKind<ConcreteKindType> : AbstractScriptKind where ConcreteKindType : AbstractScriptKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;
        static AbstractScriptKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
