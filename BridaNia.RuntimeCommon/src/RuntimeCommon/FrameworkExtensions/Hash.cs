using System;
using BridaNia.RuntimeCommon;

namespace BridaNia.FrameworkExtensions {

    /// <summary>
    /// A content hash (a Guid, usually an MD5 of serialized content). The empty Guid is the
    /// invalid hash. The string form is the base64 Guid.
    /// </summary>
    [Serializable]
    public sealed class Hash : IEquatable<Hash> {

        public static readonly Hash InvalidHash = new Hash(Guid.Empty);

        /// <summary>
        /// Marker given to structures that contain themselves, whose hash cannot be computed.
        /// </summary>
        public static readonly Hash RecursiveStructHash = new Hash(new Guid("5e3c7d1a-0b9f-4c2e-8a61-7f0d2b4c9e35"));

        public Guid Value { get; }

        public Hash(Guid value) {
            Value = value;
        }

        public bool IsValid {
            get { return Value != Guid.Empty; }
        }

        /// <summary>
        /// Reads a hash written by ToString (or a hexadecimal Guid); null or empty text gives
        /// InvalidHash.
        /// </summary>
        public static Hash FromString(string str) {
            return string.IsNullOrWhiteSpace(str) ? InvalidHash : new Hash(Base64.GuidFromBase64(str.Trim()));
        }

        public override string ToString() {
            return Base64.ToBase64(Value);
        }

        /// <summary>The form that is sent to the server and used in cache file names (the same text as ToString).</summary>
        public string SerializeToString() {
            return ToString();
        }

        public bool Equals(Hash other) {
            return !ReferenceEquals(other, null) && Value == other.Value;
        }

        public override bool Equals(object obj) {
            return Equals(obj as Hash);
        }

        public override int GetHashCode() {
            return Value.GetHashCode();
        }

        public static bool operator ==(Hash a, Hash b) {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(Hash a, Hash b) {
            return !(a == b);
        }
    }
}
