/*
 * Marks variable kinds as top-level scope entries, and gives each concrete variable kind type a
 * static Instance built by its parameterless constructor on first use.
 */
namespace ServiceStudio.Model
{
    public abstract class AbstractVariableKind : AbstractObjectKind
    {
        public override bool IsTopLevelScopeEntry => true;
    }

    public abstract class AbstractVariableKind<ConcreteKindType> : AbstractVariableKind where ConcreteKindType : AbstractVariableKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractVariableKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
