/*
 * Extension methods that build an ObjectKey from a LocalKeyValue, optionally under a parent, and
 * turn a string into a LocalKeyValue by delegating to LocalKeyValueUtils.
 */
using System;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
namespace BridaNia.MetaModel
{
    public static class LocalKeyValueExtensions
    {
        public static ObjectKey ToObjectKey(this LocalKeyValue value)
        {
            // The Empty check runs before NewKey, so no key is ever built from Empty.
            if (value == LocalKeyValue.Empty)
            {
                throw new InvalidOperationException();
            }
            return ObjectKey.NewKey(value);
        }

        public static ObjectKey ToObjectKey(this LocalKeyValue value, ObjectKey parentKey)
        {
            if (value == LocalKeyValue.Empty)
            {
                throw new InvalidOperationException();
            }
            var result = ObjectKey.NewKey(value);
            // The parent is attached to the newly created key after NewKey returns.
            result.Parent = parentKey;
            return result;
        }

        public static LocalKeyValue ToLocalKeyValue(this string value)
        {
            return LocalKeyValueUtils.ToLocalKeyValue(value);
        }
    }
}
