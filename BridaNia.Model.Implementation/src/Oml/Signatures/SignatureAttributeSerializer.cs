/*
 * Writes typed property values through two caller-supplied delegates, one for attributes and one
 * for elements, converting each value to text. Most attribute overloads skip the default value
 * (empty string, zero, false, a zero enum, Guid.Empty), so an absent attribute stands for the
 * default. Nullable numbers and object keys are written whenever they are present.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;

namespace BridaNia.Model.Implementation.Oml.Signatures {
    /// <summary>
    ///  When implementing a writer that uses the delegates, we are encountering memory problems
    ///  in OML Tests
    ///  To avoid this issue, we are using this class to do the serialization of values to attributes
    /// </summary>
    public class SignatureAttributeSerializer<TProperty> {

        Action<TProperty, String> attributeWriter;
        Action<TProperty, String> elementWriter;

        public SignatureAttributeSerializer(Action<TProperty, String> attributeWriter, Action<TProperty, String> elementWriter) {
            this.attributeWriter = attributeWriter.AndCheckNotNull();
            this.elementWriter = elementWriter.AndCheckNotNull();
        }
        public void AddAttribute(TProperty property, string value) {
            if (!value.IsEmpty()) {
                attributeWriter(property, value);
            }
        }
        public void AddAttribute(TProperty property, Int32 value) {
            if (value != 0) {
                attributeWriter(property, value.ToString());
            }
        }
        /// <summary>
        /// Unlike the Int32 overload, a present zero is written: 0 as int writes nothing, but 0 as
        /// int? writes "0".
        /// </summary>
        public void AddAttribute(TProperty property, Int32? value) {
            if (value.HasValue) {
                attributeWriter(property, value.Value.ToString());
            }
        }
        public void AddAttribute(TProperty property, Int64 value) {
            if (value != 0) {
                attributeWriter(property, value.ToString());
            }
        }
        public void AddAttribute(TProperty property, Int64? value) {
            if (value.HasValue) {
                attributeWriter(property, value.Value.ToString());
            }
        }
        public void AddAttribute(TProperty property, Boolean value) {
            if (value) {
                attributeWriter(property, "y");
            }
        }
        public void AddAttribute(TProperty property, Enum value) {
            // The zero test goes through Int32, so an enum value that does not fit in Int32 makes
            // Convert throw. The text written is the enum's ToString form.
            if (Convert.ToInt32(value) != 0) {
                attributeWriter(property, value.ToString());
            }
        }
        public void AddAttribute(TProperty property, Guid value) {
            if (!value.Equals(Guid.Empty)) {
                attributeWriter(property, Base64.ToBase64(value));
            }
        }
        public void AddAttribute(TProperty property, ObjectKey value) {
            // There is no default check here, so the key is always written.
            attributeWriter(property, value.ToString());
        }
        public void AddElement(TProperty property, Byte[] value) {
            if (value.IsEmpty()) {
                // An empty array still reaches the element writer, but with null instead of text.
                elementWriter(property, null);
            } else {
                elementWriter(property, Convert.ToBase64String(value));
            }
        }
    }
}
