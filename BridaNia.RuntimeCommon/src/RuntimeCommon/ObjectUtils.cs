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

        /// <summary>
        /// The value as a member of the enum TEnum: itself when it already is one, else the member
        /// of the same name; the default of TEnum when there is no such member.
        /// </summary>
        public static TEnum TryConvertEnum<TEnum>(this System.Enum value) {
            if (value is TEnum sameType) {
                return sameType;
            }
            if (value != null && System.Array.IndexOf(System.Enum.GetNames(typeof(TEnum)), value.ToString()) >= 0) {
                return (TEnum)System.Enum.Parse(typeof(TEnum), value.ToString());
            }
            return default(TEnum);
        }
    }
}
