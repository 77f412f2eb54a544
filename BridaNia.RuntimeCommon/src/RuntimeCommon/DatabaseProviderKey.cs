using System;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// Identifies the database engine of an environment or of an external database (e.g.
    /// "SQLServer", "Oracle", or an extension provider's key), as the server reports it.
    /// </summary>
    [Serializable]
    public sealed class DatabaseProviderKey : IEquatable<DatabaseProviderKey> {

        private readonly string key;

        private DatabaseProviderKey(string key) {
            this.key = key;
        }

        /// <summary>
        /// The key written by Serialize; null or empty text gives null (no provider).
        /// </summary>
        public static DatabaseProviderKey Deserialize(string serializedKey) {
            return string.IsNullOrWhiteSpace(serializedKey) ? null : new DatabaseProviderKey(serializedKey.Trim());
        }

        public string Serialize() {
            return key;
        }

        public override string ToString() {
            return key;
        }

        public bool Equals(DatabaseProviderKey other) {
            return !ReferenceEquals(other, null) && string.Equals(key, other.key, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj) {
            return Equals(obj as DatabaseProviderKey);
        }

        public override int GetHashCode() {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(key);
        }

        public static bool operator ==(DatabaseProviderKey a, DatabaseProviderKey b) {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(DatabaseProviderKey a, DatabaseProviderKey b) {
            return !(a == b);
        }
    }
}
