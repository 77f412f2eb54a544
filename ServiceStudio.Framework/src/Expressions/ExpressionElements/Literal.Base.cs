/*
 * Base for literal expression elements, which keep their value as text. Every assignment of the
 * text goes through SetValue, so a null value stays null and any other value passes through the
 * NormalizedValue hook. The text is persisted to binary data and to an XML attribute, and the
 * element's type is added only to the binary stream used for the general hash. A static helper
 * wraps a value in quote or '#' delimiters according to a type kind.
 */
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Text;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Expressions.ExpressionElements
{
    public abstract class Literal : ExpressionElement
    {
        private string value;

        internal Literal(ParsedExpression ownerExpression)
            : base(ownerExpression)
        { }

        public Literal(ParsedExpression ownerExpression, string value)
            : base(ownerExpression)
        {
            // SetValue calls the virtual NormalizedValue while the base constructor runs, so an
            // override runs before the derived constructor's body.
            SetValue(value);
        }

        public Literal(IUndoDeserializer reader)
            : base(reader)
        {
            reader.Read(out this.value);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // This is "hack" to only change the expected results if we are serializing for the hash
            // General hash is used to compare if models are equivalent and ignore revision numbers
            if (writer.ForGeneralHash)
            {
                ExpressionTypeReference.Serialize(this.Type, writer);
            }
            // In the ordinary stream the value directly follows the base data, which is exactly
            // what the deserializing constructor reads back.
            writer.Write(this.value);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            SetValue(loader.GetString(ExpressionProperties.Value));
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            saver.AddAttribute(ExpressionProperties.Value, value);
        }
        
        public override string ToString()
        {
            return base.ToString() + "\n[Value: " + value;
        }

        public string Value
        {
            get
            {
                return value;
            }
            protected set
            {
                SetValue(value);
            }
        }

        public virtual object ActualValue => null;

        /// <summary>
        /// Null bypasses normalization, so NormalizedValue overrides never receive null.
        /// </summary>
        private void SetValue(string value)
        {
            if (value == null)
            {
                this.value = null;
                return;
            }
            this.value = NormalizedValue(value);
        }

        /// <summary>
        /// Any literal counts as a valid constant, whatever the owner scope is.
        /// </summary>
        public override bool IsValidConstant(ScopeEntryRoot ownerScope)
        {
            return true;
        }

        internal override void NormalizeNewLines()
        {
            if (this.value != null)
            {
                SetValue(this.value.NormalizeNewLines());
            }
            base.NormalizeNewLines();
        }

        /// <summary>
        /// A hook for derived literals to rewrite the text when it is stored; this base version
        /// keeps it unchanged.
        /// </summary>
        protected virtual string NormalizedValue(string value)
        {
            return value;
        }
     
        public override bool IsDangerousFor(InlineLanguage lang)
        {
            return false;
        }

        /// <summary>
        /// Writes a value in the form a literal of the given type takes in an expression: text
        /// kinds between quotes, dates and times between '#'; other kinds are returned as they are.
        /// </summary>
        public static string FixLiteral(BridaNia.RuntimeCommon.TypeKind typeKind, string value)
        {
            // Phone numbers and emails are quoted like text.
            if (typeKind.IsOneOf(BridaNia.RuntimeCommon.TypeKind.Text, BridaNia.RuntimeCommon.TypeKind.PhoneNumber, BridaNia.RuntimeCommon.TypeKind.Email))
                return FixLiteral(value, "\"");
            if (typeKind.IsOneOf(BridaNia.RuntimeCommon.TypeKind.Date, BridaNia.RuntimeCommon.TypeKind.Time, BridaNia.RuntimeCommon.TypeKind.DateTime))
                return FixLiteral(value, "#");
            return value;
        }

        /// <summary>
        /// Adds only the missing delimiters: with a quote delimiter, abc, "abc and abc" all become
        /// "abc", while "abc" and an empty string are returned unchanged.
        /// </summary>
        private static string FixLiteral(string value, string delimiter)
        {
            if (!value.IsEmpty() && !value.StartsWith(delimiter) && !value.EndsWith(delimiter))
                return delimiter + value + delimiter;
            if (!value.IsEmpty() && value.StartsWith(delimiter) && !value.EndsWith(delimiter))
                return value + delimiter;
            if (!value.IsEmpty() && !value.StartsWith(delimiter) && value.EndsWith(delimiter))
                return delimiter + value;
            return value;
        }
     }
}
