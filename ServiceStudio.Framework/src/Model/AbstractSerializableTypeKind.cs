/*
 * Declares a serializable type kind that adds nothing to the type kind base, plus a generic layer
 * that holds one shared instance per concrete kind type.
 */
namespace ServiceStudio.Model
{
    public abstract class AbstractSerializableTypeKind : AbstractTypeKind
    {
    }

    public abstract class AbstractSerializableTypeKind<ConcreteKindType> : AbstractSerializableTypeKind where ConcreteKindType : AbstractSerializableTypeKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractSerializableTypeKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
