using System;
using BridaNia.RuntimeCommon;
using System.Xml.Serialization;

namespace BridaNia.Communication
{
    /// <summary>
    /// Class used to store the password value. 
    /// </summary>
    public sealed class Password
    {
        /// <summary>
        /// Set only by the parameterless constructor. It keeps EncryptedValue intact while the
        /// serializer fills Value.
        /// </summary>
        private readonly bool isConstructedViaSerializer = false;
        private string _Value;

        //PUBLIC constructors

        /// <summary>
        /// Used by the serializer
        /// </summary>
        [Obsolete("Do not use this constructor. It should only be used by the Serializer")]
        public Password()
        {
            isConstructedViaSerializer = true;
        }

        /// <summary>
        /// Password class
        /// </summary>
        /// <param name="value">Sets the property Value</param>
        public Password(string value)
        {
            // Goes through the setter, so a non-null value clears EncryptedValue to empty. With
            // null it stays null.
            Value = value;
        }

        /// <summary>
        /// Get/Set the password encrypted value used by serializer
        /// </summary>
        [XmlElement]
        public string EncryptedValue { get; set; }

        /// <summary>
        /// Get/Set the password value
        /// </summary>
        [XmlIgnore]
        public string Value  {
            get
            {
                return _Value;
            }
            set
            {
                // Assigning the same value keeps EncryptedValue. A real change clears it so a
                // stale encrypted form is not kept, unless built by the serializer.
                if (_Value != value)
                {
                    if (!isConstructedViaSerializer)
                    {
                        EncryptedValue = string.Empty;
                    }
                    
                    _Value = value;
                }
            }

        }
        
        /// <summary>
        /// equality operator
        /// </summary>
        /// <param name="a">password</param>
        /// <param name="b">password</param>
        /// <returns>true/false</returns>
        public static bool operator ==(Password a, Password b)
        {
            // Casting to object avoids recursing into this operator. Two nulls are equal, and one
            // null is not.
            if ((object)a == null)
            {
                return (object)b == null;
            }
            if ((object)b == null)
            {
                return false;
            }
            // Equality looks at Value only. EncryptedValue is ignored.
            return a.Value == b.Value;
        }

        /// <summary>
        /// diferent operator
        /// </summary>
        /// <param name="a">password</param>
        /// <param name="b">password</param>
        /// <returns>true/false</returns>
        public static bool operator !=(Password a, Password b)
        {
            return !(a == b);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            Password pwd = obj as Password;
            if ((object)pwd != null)
            {
                return this == pwd;
            }
            return false;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Hashes Value only, matching the equality operator, so equal passwords hash alike.
            return ObjectUtils.SafeGetHashCode(Value);
        }
        
        /// <inheritdoc />
        public override string ToString()
        {
            // Returns the plain value, which may be null.
            return Value;
        }

        /// <summary>
        /// Gets whether the password value is empty
        /// </summary>
        public bool IsEmpty 
        {
            get
            {
                return StringUtils.IsEmpty(Value);
            }
        }

        
        /// <summary>
        /// Reset the password
        /// </summary>
        public void Reset()
        {
            // Clears both fields even for a serializer-built instance. The setter alone would
            // leave EncryptedValue.
            Value = string.Empty;
            EncryptedValue = string.Empty;
        }
    }
}
