using System;

namespace BridaNia.ObjectKeys {

    /// <summary>
    /// Identifies an object across modules: the key of the owner module plus the object's key in
    /// it. The string form is the owner key, '*', then the full form of the object key.
    /// </summary>
    [Serializable]
    public class GlobalObjectKey : IEquatable<GlobalObjectKey> {

        public const char Separator = '*';

        public ObjectKey OwnerKey { get; }

        public ObjectKey Key { get; }

        public GlobalObjectKey(ObjectKey ownerKey, ObjectKey key) {
            OwnerKey = ownerKey ?? throw new ArgumentNullException(nameof(ownerKey));
            Key = key ?? throw new ArgumentNullException(nameof(key));
        }

        /// <summary>
        /// Reads the form written by ToString; throws FormatException for anything else.
        /// </summary>
        public static GlobalObjectKey Parse(string str) {
            if (str == null) {
                throw new ArgumentNullException(nameof(str));
            }
            int sep = str.IndexOf(Separator);
            if (sep <= 0 || !ObjectKey.TryParse(str.Substring(0, sep), out ObjectKey owner) || !ObjectKey.TryParse(str.Substring(sep + 1), out ObjectKey key)) {
                throw new FormatException("'" + str + "' is not a valid global object key.");
            }
            return new GlobalObjectKey(owner, key);
        }

        public string DatabaseValue() {
            return ToString();
        }

        public override string ToString() {
            return OwnerKey.ToString("S") + Separator + Key.ToString("F");
        }

        public bool Equals(GlobalObjectKey other) {
            return !ReferenceEquals(other, null) && OwnerKey.Equals(other.OwnerKey) && Key.Equals(other.Key);
        }

        public override bool Equals(object obj) {
            return Equals(obj as GlobalObjectKey);
        }

        public override int GetHashCode() {
            return unchecked(OwnerKey.GetHashCode() * 31 + Key.GetHashCode());
        }

        public static bool operator ==(GlobalObjectKey a, GlobalObjectKey b) {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(GlobalObjectKey a, GlobalObjectKey b) {
            return !(a == b);
        }
    }
}
