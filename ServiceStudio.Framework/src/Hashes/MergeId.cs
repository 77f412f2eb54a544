/*
 * Builds string identities for model objects from an object key, number, Guid, string or list of
 * other ids, optionally extended with appended parts. Unless the id is unique, the lazily cached
 * Value also appends the parent's full merge id. Equality, hashing, ToString and SerializeForHash
 * use the full Value, while CompareTo and Serialize use only the local part. Parse yields an id
 * with no object whose Value is exactly the given string.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using ServiceStudio.Common;
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Hashes {
    public partial class MergeId : IComparable {
        const string DELIMITER = ":";
        /// <summary>
        /// When true, Value is the local part alone, without the parent chain.
        /// </summary>
        private bool isUnique = false;
        private string valueCache;
        private bool isOwnKey = false;
        private readonly AbstractObject obj;

        public AbstractObject Obj {
            get {
                return obj;
            }
        }

        internal bool IsUnique {
            get {
                return isUnique;
            }
        }
        
        /// <summary>
        /// Example: a non-unique id with local part "k" whose parent's Value is "p:q" yields
        /// "k:p:q". Object keys are formatted with "F". Parentless objects and
        /// AnonymousStructureAttribute are not qualified. With no object, as after Parse, the
        /// stored string is returned unchanged. The result is computed once and cached.
        /// </summary>
        public string Value {

            get {
                if (valueCache == null && obj != null) {
                    var objectKey = localValue as ObjectKey;
                    valueCache = (objectKey != null) ? objectKey.ToString("F") : localValue.ToString();
                    if (!isUnique && obj.GetParent() != null && !(obj is AnonymousStructureAttribute)) {
                        valueCache = valueCache + DELIMITER + obj.GetParent().GetMergeId().Value;
                    }
                }
                return valueCache;
            }

            private set {
                valueCache = value;
            }
        }

        /// <summary>
        /// Matches only when the local part is still the object's own key and equals the given key.
        /// </summary>
        public bool IsMatchByKey(ObjectKey key) {
            return IsOwnKey && key.Equals(localValue);
        }

        public bool IsOwnKey {
            get { return isOwnKey; }
        }

        /// <summary>
        /// Joins with ":" and clears isOwnKey, since the local part is no longer a bare key; for
        /// example, "List" with ids "a" and "b" becomes "List:a:b".
        /// </summary>
        private void AppendValue(object data) {
            DebugExtensions.MustBeSet(localValue);
            isOwnKey = false;
            localValue = localValue.ToString() + DELIMITER + data.ToString();
        }

        /// <summary>
        /// Appends only the other id's local part, not its parent chain.
        /// </summary>
        private void AppendValue(MergeId data) {
            AppendValue(data.localValue);
        }

        /// <summary>
        /// Null or empty input returns null.
        /// </summary>
        public static MergeId Parse(string value) {
            if (StringUtils.IsEmpty(value)) {
                return null;
            }

            return new MergeId()
            {
                Value = value,
            };
        }

        public MergeId() { }

        private object localValue = String.Empty;

        public MergeId(AbstractObject obj, ObjectKey key, bool isOwnKey) {

            DebugExtensions.MustBeSet(key, "key");

            this.obj = obj;
            this.localValue = key;
            this.isOwnKey = isOwnKey;
            // Unique when the key is not local, or when it is local and the parent's merge id is
            // itself unique, so uniqueness passes down through local keys.
            this.isUnique = !key.IsLocal || key.IsLocal && obj.GetParent() != null && obj.GetParent().GetMergeId().IsUnique;
        }

        public MergeId(AbstractObject obj, int data) {
            this.obj = obj;
            this.localValue = data.ToString();
            this.isUnique = false;
            this.isOwnKey = false;
        }

        public MergeId(AbstractObject obj, Guid data) {
            this.obj = obj;
            this.localValue = data.ToString();
            this.isUnique = false;
            this.isOwnKey = false;
        }

        public MergeId(AbstractObject obj, string data) {
            this.obj = obj;
            this.localValue = data ?? String.Empty;
            this.isUnique = false;
            this.isOwnKey = false;
        }

        /// <summary>
        /// The local part starts with "List" followed by each id's local part in enumeration order.
        /// </summary>
        public MergeId(AbstractObject obj, IEnumerable<MergeId> ids) {
            this.obj = obj;
            localValue = "List";
            isUnique = false;
            isOwnKey = false;

            foreach (var id in ids) {
                AppendValue(id);
            }
        }

        public MergeId Append(bool data) {
            AppendValue(data);
            return this;
        }

        public MergeId Append(int data) {
            AppendValue(data);
            return this;
        }

        public MergeId Append(string data) {
            AppendValue(data);
            return this;
        }

        public MergeId Append(LocalKeyValue data) {
            AppendValue(data);
            return this;
        }

        public MergeId Append(MergeId otherId) {
            AppendValue(otherId);
            return this;
        }

        /// <summary>
        /// Throws InvalidCastException for a non-MergeId argument. It compares only local parts as
        /// strings, so ids under different parents can compare as 0 while not being equal.
        /// </summary>
        public int CompareTo(object obj) {
            var mergeId = (MergeId)obj;
            return localValue.ToString().CompareTo(mergeId.localValue.ToString());
        }

        public override string ToString() {
            return Value.ToString();
        }

        public override int GetHashCode() {
            return Value.GetHashCode();
        }

        public override bool Equals(object obj) {
            var other = obj as MergeId;
            return other != null && Value.Equals(other.Value);
        }

        /// <summary>
        /// Two nulls are equal; otherwise both must be non-null with equal Value.
        /// </summary>
        public static bool operator == (MergeId id1, MergeId id2) {
            if (id1 is null) return id2 is null;
            if (id2 is null) return false;
            return id1.Value.Equals(id2.Value);
        }

        public static bool operator != (MergeId id1, MergeId id2) {
            return !(id1 == id2);
        }

        /// <summary>
        /// Writes only the local part; SerializeForHash writes the full qualified Value.
        /// </summary>
        public void Serialize(IBinarySerializer serializer) {
            var objectKey = localValue as ObjectKey;
            serializer.Write(objectKey != null ? objectKey.ToString("F") : localValue);
        }

        public void SerializeForHash(IBinarySerializer serializer) {
            serializer.Write(Value);
        }
    }
}
