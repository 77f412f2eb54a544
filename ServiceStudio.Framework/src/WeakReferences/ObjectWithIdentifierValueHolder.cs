/*
 * Holds an object only by its identifier and resolves it through ObjectLookup on every read, so
 * the holder never keeps the object itself. A null value is stored as
 * NullObjectIdentifier.Instance, which the default lookup resolves to null. Equality and hash code
 * follow the identifier, so holders with equal identifiers are equal.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.WeakReferences
{
    class ObjectWithIdentifierValueHolder<Type> : ValueHolder<Type> where Type : IObjectWithIdentifier
    {
        IObjectIdentifier id;

        public ObjectWithIdentifierValueHolder()
        {
            id = NullObjectIdentifier.Instance;
        }

        public ObjectWithIdentifierValueHolder(IObjectIdentifier id)
        {
            this.id = id;
        }

        public override Type GetValue()
        {
            return id.GetObject<Type>();
        }

        public override Type TryGetValue()
        {
            return id.TryGetObject<Type>();
        }

        public override void SetValue(Type value)
        {
            if (value == null)
            {
                id = NullObjectIdentifier.Instance;
            }
            else
            {
                id = value.Id;
            }
        }

        public override string ToString()
        {
            return id.ToString();
        }

        public override int GetHashCode()
        {
            return id.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            ObjectWithIdentifierValueHolder<Type> other;
            // Uses as, so a subclass holder with an equal identifier also compares equal.
            return (other = obj as ObjectWithIdentifierValueHolder<Type>) != null && other.id.Equals(id);
        }
    }
}
