/*
 * Holds a password as a plain Value kept out of XML and an EncryptedValue that is serialized. On
 * an instance built with a string, changing Value clears EncryptedValue so an old encrypted form
 * does not remain beside a new value. An instance built by the serializer keeps EncryptedValue
 * when Value is set. Equality, hashing and ToString use only Value.
 */
using BridaNia.RuntimeCommon;
using System;
using System.Xml.Serialization;

namespace BridaNia.Communication.Identity.Login
{
    public sealed class Password
    {
        /// <summary>
        /// True only for the serializer's constructor; it stops Value changes from clearing
        /// EncryptedValue.
        /// </summary>
        private readonly bool isAlwaysValueEquals;

        private string encryptedValue;
        private string realValue;
        [Obsolete("Do not use this constructor. It should only be used by the Serializer")]
        public Password()
        {
            isAlwaysValueEquals = true;
        }

        public Password(string value)
        {
            // realValue starts null, so a non-null argument sets EncryptedValue to "", while a
            // null argument leaves both null.
            Value = value;
        }

        [XmlElement]
        public string EncryptedValue
        {
            get { return encryptedValue; }
            set { encryptedValue = value; }
        }

        [XmlIgnore]
        public string Value
        {
            get { return realValue; }
            set
            {
                if (realValue != value)
                {
                    if (!isAlwaysValueEquals)
                        EncryptedValue = string.Empty;
                    realValue = value;
                }
            }
        }

        public static bool operator ==(Password a, Password b)
        {
            if ((object)a == null)
                return (object)b == null;
            if ((object)b == null)
                return false;
            return a.Value == b.Value;
        }

        public static bool operator !=(Password a, Password b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            var r = obj as Password;
            return (object)r != null ? (this == r) : false;
        }

        public override int GetHashCode()
        {
            return ObjectUtils.SafeGetHashCode(Value);
        }

        public override string ToString()
        {
            return Value;
        }

        public bool IsEmpty => StringUtils.IsEmpty(Value);

        public void Reset()
        {
            // Clears both fields on any instance, including one built by the serializer.
            Value = string.Empty;
            EncryptedValue = string.Empty;
        }
    }
}
