/*
 * Declares a URL-serializable type kind that adds nothing to the serializable type kind base, plus
 * a generic layer that holds one static Instance per concrete kind type.
 */
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Model
{
    public abstract class AbstractURLSerializableTypeKind : AbstractSerializableTypeKind
    {
    }

    public abstract class AbstractURLSerializableTypeKind<ConcreteKindType> : AbstractURLSerializableTypeKind where ConcreteKindType : AbstractURLSerializableTypeKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractURLSerializableTypeKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
