using System.Collections.Generic;

namespace BridaNia.ObjectKeys {

    /// <summary>
    /// Compares object keys by value (parents included), for dictionaries and sorted sets of keys.
    /// </summary>
    public sealed class ObjectKeyComparator : IEqualityComparer<ObjectKey>, IComparer<ObjectKey> {

        public static readonly ObjectKeyComparator Instance = new ObjectKeyComparator();

        private ObjectKeyComparator() {
        }

        public bool Equals(ObjectKey x, ObjectKey y) {
            return x == y;
        }

        public int GetHashCode(ObjectKey key) {
            return key == null ? 0 : key.GetHashCode();
        }

        public int Compare(ObjectKey x, ObjectKey y) {
            return ReferenceEquals(x, null) ? (ReferenceEquals(y, null) ? 0 : -1) : x.CompareTo(y);
        }
    }
}
