/*
 * Holds a collection-valued property, optionally keyed by a CollectionIdentifier, and never
 * returns null. When the base holds nothing, reads fall back to an empty collection. A read-only
 * collection is not stored at all. It must contain only system-structure objects, and the holder
 * then keeps null, so later reads give an empty collection.
 */
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.WeakReferences
{
    /// <summary>
    /// Holds a collection in memory.
    /// </summary>
    internal class CollectionValueHolder<Type> : ObjectWithIdentifierValueHolder<ISSCollection<Type>>
        where Type : class, IObject
    {
        public CollectionValueHolder() { }

        public CollectionValueHolder(CollectionIdentifier id) : base(id) { }

        /// <summary>
        /// Returns an empty collection instead of null.
        /// </summary>
        public override ISSCollection<Type> GetValue()
        {
            return base.GetValue() ?? Collections.EmptyCollection<Type>();
        }

        /// <summary>
        /// Returns an empty collection instead of null.
        /// </summary>
        public override ISSCollection<Type> TryGetValue()
        {
            return base.TryGetValue() ?? Collections.EmptyCollection<Type>();
        }

        public override void SetValue(ISSCollection<Type> value)
        {
            value.MustBeSet();
            if (value.IsReadOnly)
            {
                (value.All(x =>
                {
                    var absObj = x as AbstractObject;
                    return absObj != null && (absObj is SystemStructure || absObj.FromSystemStructure);
                })).MustBeTrue();
                // The read-only collection itself is dropped, and GetValue afterwards returns
                // Collections.EmptyCollection.
                base.SetValue(null);
            }
            else
            {
                base.SetValue(value);
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // The type check stops holders of other classes from comparing equal through the base
            // comparison alone. The hash stays the base one, which agrees with this.
            return obj is CollectionValueHolder<Type> && base.Equals(obj);
        }
    }
}
