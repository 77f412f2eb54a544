using System;
using System.ComponentModel;
using System.Globalization;
using BridaNia.RuntimeCommon;

namespace BridaNia.ObjectKeys {

    /// <summary>
    /// Identifies a model object. A global key is a Guid and is unique on its own. A local key is a
    /// <see cref="LocalKeyValue"/> that is only unique below its parent key, which is attached
    /// through <see cref="Parent"/>.
    /// <para>String forms: "S" (serialized, the default) is the 22-character base64 Guid for a global
    /// key and "#" followed by the number for a local key; "F" (full) adds the parent chain of a local
    /// key in front, separated by '*'. <see cref="Parse"/> reads both, plus the hexadecimal Guid
    /// forms.</para>
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ObjectKeyTypeConverter))]
    public class ObjectKey : IEquatable<ObjectKey>, IComparable<ObjectKey>, IComparable {

        public const char LocalKeyPrefix = '#';
        public const char ParentSeparator = '*';

        /// <summary>
        /// Text that marks synthetic fragment names of the model file (collection name, this marker,
        /// then the local key).
        /// </summary>
        public const string SyntheticFragmentBase = "#";

        /// <summary>
        /// Placeholder key for objects whose real key is not known yet.
        /// </summary>
        public static readonly ObjectKey Dummy = new ObjectKey(Guid.Empty);

        private readonly Guid guid;
        private readonly LocalKeyValue localPart;
        private readonly bool isLocal;

        protected ObjectKey(Guid guid) {
            this.guid = guid;
        }

        protected ObjectKey(LocalKeyValue localPart) {
            this.localPart = localPart;
            this.isLocal = true;
        }

        protected ObjectKey(ObjectKey other) {
            this.guid = other.guid;
            this.localPart = other.localPart;
            this.isLocal = other.isLocal;
            this.Parent = other.Parent;
        }

        #region Creation and parsing

        public static ObjectKey NewKey() {
            return new ObjectKey(Guid.NewGuid());
        }

        public static ObjectKey NewKey(Guid guid) {
            return new ObjectKey(guid);
        }

        public static ObjectKey NewKey(LocalKeyValue localPart) {
            return new ObjectKey(localPart);
        }

        /// <summary>
        /// Reads any of the forms that ToString writes ("S" or "F"), or a hexadecimal Guid. Throws
        /// ArgumentNullException for null and FormatException for anything else that is not a key.
        /// </summary>
        public static ObjectKey Parse(string str) {
            if (str == null) {
                throw new ArgumentNullException(nameof(str));
            }
            if (!TryParse(str, out ObjectKey key)) {
                throw new FormatException("'" + str + "' is not a valid object key.");
            }
            return key;
        }

        public static bool TryParse(string str, out ObjectKey key) {
            key = null;
            if (string.IsNullOrWhiteSpace(str)) {
                return false;
            }
            str = str.Trim();
            int sep = str.LastIndexOf(ParentSeparator);
            if (sep >= 0) {
                if (!TryParse(str.Substring(0, sep), out ObjectKey parent) || !TryParse(str.Substring(sep + 1), out key) || !key.IsLocal) {
                    key = null;
                    return false;
                }
                key.Parent = parent;
                return true;
            }
            if (str[0] == LocalKeyPrefix) {
                if (ulong.TryParse(str.Substring(1), NumberStyles.None, CultureInfo.InvariantCulture, out ulong local) && local != 0) {
                    key = new ObjectKey((LocalKeyValue)local);
                    return true;
                }
                return false;
            }
            if (str.Length >= 32) {
                if (Guid.TryParse(str, out Guid parsed)) {
                    key = new ObjectKey(parsed);
                    return true;
                }
                return false;
            }
            if (str.Length == 22 || (str.Length == 24 && str.EndsWith("=="))) {
                try {
                    key = new ObjectKey(Base64.GuidFromBase64(str));
                    return true;
                } catch (FormatException) {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// A copy of the key without its parent.
        /// </summary>
        public ObjectKey Duplicate() {
            return isLocal ? new ObjectKey(localPart) : new ObjectKey(guid);
        }

        /// <summary>
        /// The key with every occurrence of <paramref name="oldKey"/> in it or in its parent chain
        /// replaced by <paramref name="newKey"/>; this key itself when nothing was replaced.
        /// </summary>
        public ObjectKey ReplaceKeyReference(ObjectKey oldKey, ObjectKey newKey, out bool hasBeenReplaced) {
            if (Equals(oldKey)) {
                hasBeenReplaced = true;
                return newKey;
            }
            hasBeenReplaced = false;
            if (!isLocal || Parent == null) {
                return this;
            }
            ObjectKey parent = Parent.ReplaceKeyReference(oldKey, newKey, out hasBeenReplaced);
            if (!hasBeenReplaced) {
                return this;
            }
            ObjectKey result = Duplicate();
            result.Parent = parent;
            return result;
        }

        #endregion

        #region Parts

        public bool IsLocal {
            get { return isLocal; }
        }

        /// <summary>
        /// A local key only identifies an object together with its parent.
        /// </summary>
        public bool NeedsParent {
            get { return isLocal; }
        }

        /// <summary>
        /// The key below which a local key is unique; null for global keys and for local keys that
        /// were not attached yet.
        /// </summary>
        public ObjectKey Parent { get; set; }

        /// <summary>
        /// The local part of a local key; Empty for a global key.
        /// </summary>
        public LocalKeyValue LocalPart {
            get { return localPart; }
        }

        /// <summary>
        /// The Guid of a global key. A local key has none.
        /// </summary>
        public Guid AsGuid {
            get {
                if (isLocal) {
                    throw new InvalidOperationException("The local key " + this + " has no Guid.");
                }
                return guid;
            }
        }

        #endregion

        #region Text forms

        /// <summary>
        /// The form stored in the platform's database: the hexadecimal Guid for a global key, the
        /// full form for a local key.
        /// </summary>
        public string DatabaseValue() {
            return isLocal ? ToString("F") : guid.ToString("D");
        }

        /// <summary>
        /// The serialized form; with <paramref name="includeParent"/> a local key carries its parent
        /// chain ("F"), otherwise only itself ("S").
        /// </summary>
        public string SerializeToString(bool includeParent) {
            return ToString(includeParent ? "F" : "S");
        }

        public override string ToString() {
            return ToString("S");
        }

        /// <summary>
        /// "S" (or null/empty): the serialized form. "F": the full form, with the parent chain of a
        /// local key. "DB": the database form. "D", "N", "B", "P": the Guid of a global key in that
        /// format.
        /// </summary>
        public string ToString(string format) {
            switch (format) {
                case null:
                case "":
                case "S":
                    return isLocal ? LocalKeyPrefix + ((ulong)localPart).ToString(CultureInfo.InvariantCulture) : Base64.ToBase64(guid);
                case "F":
                    return isLocal && Parent != null ? Parent.ToString("F") + ParentSeparator + ToString("S") : ToString("S");
                case "DB":
                    return DatabaseValue();
                default:
                    return AsGuid.ToString(format);
            }
        }

        #endregion

        #region Equality and ordering

        public bool Equals(ObjectKey other) {
            if (ReferenceEquals(this, other)) {
                return true;
            }
            return EqualsIgnoringParent(other) && (!isLocal || Equals(Parent, other.Parent));
        }

        /// <summary>
        /// Compares the keys themselves; the parents of local keys are not looked at.
        /// </summary>
        public bool EqualsIgnoringParent(ObjectKey other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            return isLocal == other.isLocal && (isLocal ? localPart == other.localPart : guid == other.guid);
        }

        public override bool Equals(object obj) {
            return Equals(obj as ObjectKey);
        }

        public override int GetHashCode() {
            int hash = GetHashCodeIgnoringParent();
            return isLocal && Parent != null ? unchecked(hash * 31 + Parent.GetHashCode()) : hash;
        }

        public int GetHashCodeIgnoringParent() {
            return isLocal ? localPart.GetHashCode() : guid.GetHashCode();
        }

        /// <summary>
        /// Global keys come before local keys; global keys are ordered by Guid, local keys by parent
        /// (missing parents first) and then by local part.
        /// </summary>
        public int CompareTo(ObjectKey other) {
            if (ReferenceEquals(other, null)) {
                return 1;
            }
            if (isLocal != other.isLocal) {
                return isLocal ? 1 : -1;
            }
            if (!isLocal) {
                return guid.CompareTo(other.guid);
            }
            int byParent = Parent == null ? (other.Parent == null ? 0 : -1) : Parent.CompareTo(other.Parent);
            return byParent != 0 ? byParent : localPart.CompareTo(other.localPart);
        }

        int IComparable.CompareTo(object obj) {
            return CompareTo(obj as ObjectKey);
        }

        public static bool operator ==(ObjectKey a, ObjectKey b) {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(ObjectKey a, ObjectKey b) {
            return !(a == b);
        }

        #endregion
    }

    /// <summary>
    /// Lets serializers (Newtonsoft.Json, XML settings, property grids) carry keys as their
    /// serialized string.
    /// </summary>
    public sealed class ObjectKeyTypeConverter : TypeConverter {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            return value is string s ? ObjectKey.Parse(s) : base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            return destinationType == typeof(string) && value is ObjectKey key ? key.ToString("F") : base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
