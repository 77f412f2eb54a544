using System;

namespace BridaNia.ObjectKeys {

    /// <summary>
    /// The local part of a key that is only unique below its parent (a collection index or a
    /// signature element index). Most values are collection indexes cast from their numbers; only
    /// the values that code names are listed. Zero (Empty) means "no local key".
    /// </summary>
    public enum LocalKeyValue : ulong {
        Empty = 0,
        Nil = Empty,
        Null = Empty,

        // Same numbers as the entity collections they stand for.
        EntityAttribute = 54,
        EntityIndex = 55,

        Root = 1000,
        EntityAttributeOriginal = 1001,
        EntityIndexOriginal = 1002,
        EntityConstraint = 1003,
        EntityConstraintOriginal = 1004,
        DeleteEntityAction = 1005,
        CreateOrUpdateAllEntitySignature = 1006,
    }

    public static class LocalKeyValueUtils {

        /// <summary>
        /// Reads a local key value from its name or its number; anything else throws
        /// FormatException.
        /// </summary>
        public static LocalKeyValue ToLocalKeyValue(string value) {
            if (value != null && Enum.TryParse(value.Trim(), false, out LocalKeyValue result)
                && (Enum.IsDefined(typeof(LocalKeyValue), result) || ulong.TryParse(value.Trim(), out _))) {
                return result;
            }
            throw new FormatException("'" + value + "' is not a local key value.");
        }
    }
}
