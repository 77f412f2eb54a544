/*
 * Looks up a single attribute of a given type on a class and caches the result per class,
 * including null when the attribute is absent. Each attribute type gets its own static dictionary
 * and lock through the nested generic class. The descriptor overload uses the instance's runtime
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BridaNia.Model.Plugins
{
    public static class CustomAttributeExtensions
    {
        public static AttributeType GetAttribute<AttributeType>(this AbstractCustomObjectDescriptor type) where AttributeType : Attribute
        {
            return AttributeCachedLookup<AttributeType>.GetAttribute(type.GetType());
        }

        public static AttributeType GetAttribute<AttributeType>(this Type type) where AttributeType : Attribute
        {
            return AttributeCachedLookup<AttributeType>.GetAttribute(type);
        }

        private static class AttributeCachedLookup<AttributeType> where AttributeType : Attribute
        {
            private static Dictionary<Type, AttributeType> attributes = new Dictionary<Type, AttributeType>();

            public static AttributeType GetAttribute(Type concreteType)
            {
                lock (typeof(AttributeCachedLookup<AttributeType>))
                {
                    AttributeType attr;
                    if (!attributes.TryGetValue(concreteType, out attr))
                    {
                        // Inherited attributes count. SingleOrDefault throws
                        // InvalidOperationException when more than one matches, and nothing is
                        // cached then, so the next lookup for that class throws again.
                        attr = ((AttributeType[]) concreteType.GetCustomAttributes(typeof(AttributeType), true)).SingleOrDefault();
                        attributes.Add(concreteType, attr);
                    }

                    return attr;
                }
            }
        }
    }
}
