/*
 * Represents a boolean literal expression node whose text is kept in one canonical spelling,
 * normalized through Boolean.Parse and the shared value-to-string table. It can also be created by
 * converting an existing text literal, keeping that literal's identity and formatting.
 */
using System;
using BridaNia.Model;
using BridaNia.Model.Expressions;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Expressions.Visitors;

namespace ServiceStudio.Expressions.ExpressionElements
{
    public sealed class BooleanLiteral : Literal, IBooleanLiteral
    {

        #region ISSElement Implementation

        [System.Diagnostics.DebuggerNonUserCode]
        internal override VisitorResult CallOnEnterOfVisitor(ExpressionElementVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        internal override void CallOnExitOfVisitor(ExpressionElementVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion

        #region Construction

        internal BooleanLiteral(ParsedExpression ownerExpression) :
            base(ownerExpression)
        { }

        public BooleanLiteral(ParsedExpression ownerExpression, String value) :
            base(ownerExpression, value)
        { }

        /// <summary>
        /// Turns the boolean into text through the same table that NormalizedValue uses, so both
        /// constructors store the same spelling for the same value.
        /// </summary>
        public BooleanLiteral(ParsedExpression ownerExpression, Boolean value) :
            base(ownerExpression, ExpressionConstants.BooleanValueToString[value])
        { }

        public BooleanLiteral(IUndoDeserializer reader) :
            base(reader)
        { }

        #endregion

        #region ISSSerializable Implementation

        public sealed override String TagName => "Boolean";

        #endregion

        public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            return new BooleanLiteral(newOwnerExpression, Value).SetFormatting(this.FormattingBefore,this.FormattingAfter);
        }

        /// <summary>
        /// Debug-checks that the text literal holds exactly "True" or "False", then builds a
        /// boolean literal with the same owner, value and formatting. The cast is needed because
        /// SetFormatting returns the base element type.
        /// </summary>
        internal static BooleanLiteral ToBooleanLiteral(TextLiteral literal)
        {
            DebugExtensions.MustBeTrue(literal.Value == "True" || literal.Value == "False");

            var result = new BooleanLiteral(literal.OwnerExpression, literal.Value).SetFormatting(literal.FormattingBefore, literal.FormattingAfter) as BooleanLiteral;
            // Copying the element id keeps the new node identified as the literal it replaces.
            result.SetIdentifierData(new ExpressionElementIdentifierData(literal.OwnerExpression, literal.ElementId));
            return result;
        }

        #region Overrides

        /// <summary>
        /// Boolean.Parse accepts either letter case, so "true" and "TRUE" both map to the table
        /// entry for true; text that is not a boolean throws FormatException.
        /// </summary>
        protected override String NormalizedValue(String value)
        {
            return ExpressionConstants.BooleanValueToString[Boolean.Parse(value)];
        }

        public override object ActualValue => this.AsBooleanLiteral();

        bool IBooleanLiteral.Value => this.AsBooleanLiteral().Value;

        #endregion
    }
}
