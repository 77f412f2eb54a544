using BridaNia.ObjectKeys;

namespace BridaNia.RuntimeCommon {

    public static class ObjectKeyUtils {

        /// <summary>
        /// The key's database form (see ObjectKey.DatabaseValue), or null for no key.
        /// </summary>
        public static string DatabaseValue(ObjectKey key) {
            return key?.DatabaseValue();
        }

        public static string DatabaseValue(GlobalObjectKey key) {
            return key?.DatabaseValue();
        }
    }
}
