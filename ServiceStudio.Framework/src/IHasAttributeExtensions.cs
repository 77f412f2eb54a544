using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio
{
    public static class IHasAttributeExtensions
    {
        public static AttributeType GetAttribute<AttributeType>(this IHasAttribute<AttributeType> type)
            where AttributeType : Attribute
        {
            // Looks up the runtime type of the instance, not the declared interface type.
            return AttributeCachedLookup<AttributeType>.GetAttribute(type.GetType());
        }

        /// <summary>
        ///     Helper class that caches the results of SingleOrDefault calls based on the type
        ///     to avoid unnecessary checks. Since the class is generic on the attribute type,
        ///     each attribute type gets its own dictionary and its own lock.
        /// </summary>
        private static class AttributeCachedLookup<AttributeType>
            where AttributeType : Attribute
        {
            private static readonly Dictionary<Type, AttributeType> attributes = new Dictionary<Type, AttributeType>();

            public static AttributeType GetAttribute(Type concreteType)
            {
                // The whole check-then-add runs under the lock because Dictionary is not safe for
                // concurrent writes.
                lock (typeof(AttributeCachedLookup<AttributeType>))
                {
                    AttributeType result = null;
                    if (!attributes.TryGetValue(concreteType, out result))
                    {
                        // Inherited attributes count too, so a type may take its attribute from a
                        // base class. SingleOrDefault throws if more than one matches, and that
                        // type is then not cached.
                        result = (AttributeType)concreteType.GetCustomAttributes(typeof(AttributeType), true).SingleOrDefault();
                        // Null is cached as well, so a type without the attribute is not scanned
                        // again.
                        attributes.Add(concreteType, result);
                    }
                    return result;
                }
            }
        }
    }
}
