using System;
using System.IO;

namespace BridaNia.CodeGeneration {

    /// <summary>
    /// Represents a property in a <code><![CDATA[JsObject]]></code> instance.
    /// </summary>
    public class JsObjectProperty : AbstractCodeFragment {

        /// <summary>
        /// EscapeName records whether the name is escaped on output.
        /// </summary>
        public readonly string Name;
        public readonly bool EscapeName;
        public readonly Expression Value;

        /// <summary>
        /// See the other <see cref="JsObjectProperty.JsObjectProperty(string, Expression, bool)"/> constructor
        /// </summary>
        public JsObjectProperty(string name, Expression value) : this(name, value, false) {
        }

        /// <summary>
        /// Creates a <see cref="JsObjectProperty"/> with the given name and value
        /// </summary>
        /// <remarks>
        /// JavaScript is case sensitive, so the case of the name given will be taken into account
        /// </remarks>
        /// <param name="name">the name of the property to create</param>
        /// <param name="value">the expression for the property's value</param>
        /// <param name="escapeName">allows defining if we want the name to be escaped. Used for building hashes, for e.g.</param>
        /// <exception cref="InvalidOperationException">when <code><![CDATA[value.IsNop]]></code></exception>
        public JsObjectProperty(string name, Expression value, bool escapeName) : base(FlushFn(name, value, escapeName)) {
            // Runs after the base constructor has already captured the flush delegate, so a Nop
            // value is rejected before the property can ever be flushed.
            if (value.IsNop) {
                throw new InvalidOperationException("JsObjectProperty.Value cannot be a Nop expression");
            }
            this.Name = name;
            this.EscapeName = escapeName;
            this.Value = value;
        }

        /// <summary>
        /// The name is written before the colon; with escapeName it goes through the factory's
        /// string literal, so names that are not valid identifiers still produce a legal key.
        /// </summary>
        private static Action<TextWriter> FlushFn(string name, Expression value, bool escapeName) {
            return delegate (TextWriter writer) {
                if (escapeName) {
                    JsFactory.Instance.String(name).Flush(writer);
                }
                else {
                    writer.Write(name);
                }
                writer.Write(": ");
                value.Flush(writer);
            };
        }
    }
}
