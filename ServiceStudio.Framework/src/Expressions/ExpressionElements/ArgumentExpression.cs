/*
 * Models one argument of a function call. It keeps the argument's reference from
 * ReferenceExpressionElement and adds two fields: a flag saying whether the argument carries a
 * name, and formatting text stored alongside the base's before and after formatting. Assigning a
 * different invalid reference is routed to ClearArgumentReference, which swaps in an invalid
 * reference built from the current display value and can switch the name flag on. Both fields are
 * written and read after the base data in binary undo serialization and in XML attributes. Changes
 * to HasName are registered with the undo operations through static getter and setter delegates.
 */
using System;
using System.Linq;

using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Expressions.ExpressionElements
{
    public abstract class ArgumentExpression : ReferenceExpressionElement
    {
        // When the expression isn't valid, the name of the argument will be used as text.
        private bool hasName;
        /// <summary>
        /// Formatting text that is set only by SetFormatting, the deserializing constructor or
        /// LoadPropertyAttributes. It is null until one of these runs, which ToString and
        /// NormalizeNewLines both handle.
        /// </summary>
        private string formattingBetween;

        private static bool GetHasName(ArgumentExpression expr) { return expr.hasName; }
        private static void SetHasName(ArgumentExpression expr, bool value) { expr.hasName = value; }

        /// <summary>
        /// Static delegates take the instance as a parameter, so one pair serves every argument
        /// when HasName registers a field change with Operations.CreateChangeField.
        /// </summary>
        private static readonly Func<ArgumentExpression, bool> hasNameGetter = GetHasName;
        private static readonly Action<ArgumentExpression, bool> hasNameSetter = SetHasName;

        public abstract ExpressionElement ArgumentExpressionElement { get; }
        
        public override ExpressionElementReference Reference
        {
            get
            {
                return base.Reference;
            }
            set
            {
                // Only an invalid reference that differs from the current one is diverted here. A
                // valid reference, or the same invalid one assigned again, goes straight to the
                // base setter.
                if ((value is InvalidElementReference) && (value != base.Reference))
                {
                    ClearArgumentReference(false);
                }
                else
                {
                    base.Reference = value;
                }
            }
        }

        /// <summary>
        /// Returns whether anything changed. It returns false at once when the reference is already
        /// InvalidElementReference.Empty. When callIsInvalid is false and the flag is off, it turns
        /// HasName on through the undo-aware setter, so the result is true even if the reference
        /// turns out equal.
        /// </summary>
        internal bool ClearArgumentReference(bool callIsInvalid)
        {
            if (this.Reference == InvalidElementReference.Empty)
            {
                return false;
            }

            bool sufferedChange = false;

            // Make sure the invalid expression has a name (in case this name wasn't saved)
            if (!callIsInvalid && !this.HasName)
            {
                sufferedChange = true;
                this.HasName = true;
            }

            var oldReference = this.Reference;
            // This writes base.Reference rather than this.Reference, because the overridden setter
            // would send a differing invalid reference straight back into this method.
            base.Reference = new InvalidElementReference(this.Reference.DisplayValue);

            // The change is reported if the name flag was switched on or if the new reference is
            // not Equal to the one it replaced.
            return sufferedChange || !this.Reference.Equals(oldReference);
        }

        internal ArgumentExpression(ParsedExpression ownerExpression)
            : base(ownerExpression) { }

        public ArgumentExpression(ParsedExpression ownerExpression, string argName)
            : base(ownerExpression, argName)
        {
            // The argument counts as named exactly when a non-empty name is given.
            hasName = !StringUtils.IsEmpty(argName);
        }

        public ArgumentExpression(ParsedExpression ownerExpression, ExpressionElementReference arg, ImplicitParameterReference parameter)
            : base(ownerExpression, arg, parameter)
        {
            // The argument counts as named unless it was built with the
            // InvalidElementReference.Empty sentinel. CreateClone relies on this to produce an
            // unnamed copy.
            hasName = (arg != InvalidElementReference.Empty);
        }

        public ArgumentExpression(ParsedExpression ownerExpression, ExpressionElementReference arg, ImplicitParameterReference parameter, bool hasName)
            : base(ownerExpression, arg, parameter)
        {
            this.hasName = hasName;
        }

        // Serializable Constructor

        public ArgumentExpression(IUndoDeserializer reader)
            : base(reader)
        {
            // The read order (base data, hasName, formattingBetween) must match Serialize, or the
            // fields would be filled from the wrong positions.
            reader.Read(out hasName);

            reader.Read(out formattingBetween);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            writer.Write(hasName);
            writer.Write(formattingBetween);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // These mirror SavePropertyAttributes: the same two attribute keys, read after the
            // base attributes.
            this.hasName = loader.GetBoolean(BridaNia.Model.Implementation.Expressions.ExpressionProperties.HasName);
            this.formattingBetween = loader.GetString(BridaNia.Model.Implementation.Expressions.ExpressionProperties.FormattingBetween);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            saver.AddAttribute(BridaNia.Model.Implementation.Expressions.ExpressionProperties.HasName, this.hasName);
            saver.AddAttribute(BridaNia.Model.Implementation.Expressions.ExpressionProperties.FormattingBetween, this.formattingBetween);
        }

        // To String

        public override string ToString()
        {
            // The FormattingBetween line is appended only when the text is non-empty. For example,
            // a named argument with a single space gives base text, then "\n[HasName:
            // True]\n[FormattingBetween: ' ']".
            return StringUtils.F("{0}\n[HasName: {1}]{2}",
                base.ToString(),
                this.HasName,
                StringUtils.IsEmpty(formattingBetween) ? string.Empty : StringUtils.F("\n[FormattingBetween: '{0}']", formattingBetween)
                );
        }

        public bool HasName
        {
            get { return this.hasName; }

            internal set
            {
                if (value != hasName)
                {
                    // The change is registered before the field is written, while the getter still
                    // returns the old value. Assigning the current value records nothing.
                    Operations.CreateChangeField(this, hasNameGetter, hasNameSetter);
                    this.hasName = value;
                }
            }
        }

        /// <summary>
        /// Stores the between text, then passes the before and after text to the base overload. It
        /// returns this so it can be chained onto a constructor, as CreateClone does.
        /// </summary>
        internal ArgumentExpression SetFormatting(string formattingBefore, string formattingBetween, string formattingAfter)
        {
            this.formattingBetween = formattingBetween;
            this.SetFormatting(formattingBefore, formattingAfter);
            return this;
        }

        public string FormattingBetween { get { return this.formattingBetween; } }               

        internal override void NormalizeNewLines()
        {
            if (formattingBetween != null)
            {
                formattingBetween = StringUtils.NormalizeNewLines(formattingBetween);
            }
            base.NormalizeNewLines();
        }

        public override bool IsDangerousFor(InlineLanguage lang)
        {
            // An argument is dangerous for a language if any of its children is. In subclasses
            // that can include the value element appended to ChildElements.
            return ChildElements.Any(child => child.IsDangerousFor(lang));
        }
    }
}
