namespace BridaNia.RuntimeCommon {

    public static class ObjectUtils {

        /// <summary>
        /// The object's hash code, or 0 for null.
        /// </summary>
        public static int SafeGetHashCode(this object obj) {
            return obj == null ? 0 : obj.GetHashCode();
        }

        /// <summary>
        /// Combines the hash codes of the parts (null parts count as 0). The order of the parts
        /// matters.
        /// </summary>
        public static int GetHashCodeBasedOnParts(params object[] parts) {
            unchecked {
                int hash = 17;
                foreach (var part in parts) {
                    hash = hash * 31 + SafeGetHashCode(part);
                }
                return hash;
            }
        }

        public static T DefaultIfNull<T>(T value, T defaultValue) where T : class {
            return value ?? defaultValue;
        }
    }
}
