using System;
using System.Diagnostics;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions.Visitors;
using BridaNia.Model.Expressions;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Expressions.ExpressionElements
{
    /// <summary>
    /// A literal to represent a <c>Date</c> value in an expression.
    /// </summary>
    public sealed partial class DateLiteral : Literal, IDateLiteral
    {
        #region Visitors

        /// <summary>In debug mode, this method will be be called whenever the
        /// framework is visiting an expression element.
        /// 
        /// This method should only be called by the <see cref="ExpressionElement">
        /// expression element</see> classes, as they propagate it to its children as
        /// necessary.</summary>
        /// 
        /// <param name="visitor">Visitor that is making the call. It includes a 
        /// member-field counter that get's incremented on every on-enter visit, 
        /// so it works as a witness. As visitors are all part of the framework assembly
        /// and callers must be in that assebmly as well.</param>
        [DebuggerNonUserCode()]
        internal override VisitorResult CallOnEnterOfVisitor(ExpressionElementVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        /// <summary>In debug mode, this method will be be called whenever the
        /// framework is visiting an expression element.
        /// 
        /// This method should only be called by the <see cref="ExpressionElement">
        /// expression element</see> classes, as they propagate it to its children as
        /// necessary.</summary>
        /// 
        /// <param name="visitor">Visitor that is making the call. It includes a 
        /// member-field counter that get's incremented on every on-exit visit, 
        /// so it works as a witness. As visitors are all part of the framework assembly
        /// and callers must be in that assebmly as well.</param>
        [DebuggerNonUserCode()]
        internal override void CallOnExitOfVisitor(ExpressionElementVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion

        #region Constructors and Persistence

        internal DateLiteral(ParsedExpression ownerExpression)
            : base(ownerExpression) { }

        /// <summary>Creates a new <see cref="DateLiteral"/> with the specifie value.</summary>
        /// <param name="ownerExpression">The <see cref="ParsedExpression"/> that owns this element.</param>
        /// <param name="value">The value.</param>
        public DateLiteral(ParsedExpression ownerExpression, string value)
            : base(ownerExpression, value) { }

        /// <summary>Loads this element from the specified serialization reader.</summary>
        /// <param name="reader">The serialization reader from where to read this element's contents.</param>
        public DateLiteral(IUndoDeserializer reader)
            : base(reader) { }

        /// <summary>Gets this element's tag name to be used in serializations.</summary>
        public override string TagName 
        {
            get { return "Date"; }
        }
        #endregion

        /// <summary>Creates a copy of this element in the specified owner expression.</summary>
        /// <param name="newOwnerExpression">The new owner expression.</param>
        /// <param name="mapper">The mapper.</param>
        /// <returns>The <see cref="ExpressionElement"/> that represents a clone of this element.</returns>
        public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            // Only the text value and formatting are copied; a literal holds no references, so the
            // mapper is not used.
            return new DateLiteral(newOwnerExpression, this.Value).SetFormatting(this.FormattingBefore, this.FormattingAfter);
        }

        #region IDateLiteral Members

        DateTime IDateLiteral.Value
        {
            // The text is parsed with the shared date format provider, so it must be in that
            // format; parsing happens on each read and throws if the text is not a valid date.
            get { return DateTime.Parse(this.Value, Constants.DateTimeFormatProvider); }
        }

        #endregion
    }

    /// <summary>
    /// A literal to represent a <c>DateTime</c> value in an expression.
    /// </summary>
    public sealed partial class DateTimeLiteral : Literal, IDateTimeLiteral
    {
        #region Visitors

        /// <summary>In debug mode, this method will be be called whenever the
        /// framework is visiting an expression element.
        /// 
        /// This method should only be called by the <see cref="ExpressionElement">
        /// expression element</see> classes, as they propagate it to its children as
        /// necessary.</summary>
        /// 
        /// <param name="visitor">Visitor that is making the call. It includes a 
        /// member-field counter that get's incremented on every on-enter visit, 
        /// so it works as a witness. As visitors are all part of the framework assembly
        /// and callers must be in that assebmly as well.</param>
        [DebuggerNonUserCode()]
        internal override VisitorResult CallOnEnterOfVisitor(ExpressionElementVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        /// <summary>In debug mode, this method will be be called whenever the
        /// framework is visiting an expression element.
        /// 
        /// This method should only be called by the <see cref="ExpressionElement">
        /// expression element</see> classes, as they propagate it to its children as
        /// necessary.</summary>
        /// 
        /// <param name="visitor">Visitor that is making the call. It includes a 
        /// member-field counter that get's incremented on every on-exit visit, 
        /// so it works as a witness. As visitors are all part of the framework assembly
        /// and callers must be in that assebmly as well.</param>
        [DebuggerNonUserCode()]
        internal override void CallOnExitOfVisitor(ExpressionElementVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion

        #region Constructors and Persistence

        internal DateTimeLiteral(ParsedExpression ownerExpression)
            : base(ownerExpression) { }

        /// <summary>Creates a new <see cref="DateTimeLiteral"/> with the specifie value.</summary>
        /// <param name="ownerExpression">The <see cref="ParsedExpression"/> that owns this element.</param>
        /// <param name="value">The value.</param>
        public DateTimeLiteral(ParsedExpression ownerExpression, string value)
            : base(ownerExpression, value) { }

        /// <summary>Loads this element from the specified serialization reader.</summary>
        /// <param name="reader">The serialization reader from where to read this element's contents.</param>
        public DateTimeLiteral(IUndoDeserializer reader)
            : base(reader) { }

        /// <summary>Gets this element's tag name to be used in serializations.</summary>
        public override string TagName 
        {
            get { return "DateTime"; }
        }
        #endregion

        /// <summary>Creates a copy of this element in the specified owner expression.</summary>
        /// <param name="newOwnerExpression">The new owner expression.</param>
        /// <param name="mapper">The mapper.</param>
        /// <returns>The <see cref="ExpressionElement"/> that represents a clone of this element.</returns>
        public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            // Only the text value and formatting are copied, so the mapper is not needed.
            return new DateTimeLiteral(newOwnerExpression, this.Value).SetFormatting(this.FormattingBefore, this.FormattingAfter);
        }

        #region IDateTimeLiteral Members

        DateTime IDateTimeLiteral.Value
        {
            // Like the date literal, the stored text is parsed on every read with the shared
            // format provider and throws if the text is not valid.
            get { return DateTime.Parse(this.Value, Constants.DateTimeFormatProvider); }
        }

        #endregion
    }

    /// <summary>
    /// A literal to represent a <c>Decimal</c> value in an expression.
    /// </summary>
    /// <category>Model</category>
    public sealed partial class DecimalLiteral : Literal, IDecimalLiteral
    {
        #region Visitors

        /// <summary>In debug mode, this method will be be called whenever the
        /// framework is visiting an expression element.
        /// 
        /// This method should only be called by the <see cref="ExpressionElement">
        /// expression element</see> classes, as they propagate it to its children as
        /// necessary.</summary>
        /// 
        /// <param name="visitor">Visitor that is making the call. It includes a 
        /// member-field counter that get's incremented on every on-enter visit, 
        /// so it works as a witness. As visitors are all part of the framework assembly
        /// and callers must be in that assebmly as well.</param>
        [DebuggerNonUserCode()]
        internal override VisitorResult CallOnEnterOfVisitor(ExpressionElementVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        /// <summary>In debug mode, this method will be be called whenever the
        /// framework is visiting an expression element.
        /// 
        /// This method should only be called by the <see cref="ExpressionElement">
        /// expression element</see> classes, as they propagate it to its children as
        /// necessary.</summary>
        /// 
        /// <param name="visitor">Visitor that is making the call. It includes a 
        /// member-field counter that get's incremented on every on-exit visit, 
        /// so it works as a witness. As visitors are all part of the framework assembly
        /// and callers must be in that assebmly as well.</param>
        [DebuggerNonUserCode()]
        internal override void CallOnExitOfVisitor(ExpressionElementVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion

        #region Constructors and Persistence

        internal DecimalLiteral(ParsedExpression ownerExpression)
            : base(ownerExpression) { }

        /// <summary>Creates a new <see cref="DecimalLiteral"/> with the specifie value.</summary>
        /// <param name="ownerExpression">The <see cref="ParsedExpression"/> that owns this element.</param>
        /// <param name="value">The value.</param>
        public DecimalLiteral(ParsedExpression ownerExpression, string value)
            : base(ownerExpression, value) { }

        /// <summary>Creates a new <see cref="DecimalLiteral"/> with the specifie value.</summary>
        /// <param name="ownerExpression">The <see cref="ParsedExpression"/> that owns this element.</param>
        /// <param name="value">The value.</param>
        public DecimalLiteral(ParsedExpression ownerExpression, decimal value)
            : base(ownerExpression, value.ToString(Constants.DecimalFormatProvider)) { }


        /// <summary>Loads this element from the specified serialization reader.</summary>
        /// <param name="reader">The serialization reader from where to read this element's contents.</param>
        public DecimalLiteral(IUndoDeserializer reader)
            : base(reader) { }

        /// <summary>Gets this element's tag name to be used in serializations.</summary>
        public override string TagName 
        {
            get { return "Decimal"; }
        }
        #endregion

        /// <summary>Creates a copy of this element in the specified owner expression.</summary>
        /// <param name="newOwnerExpression">The new owner expression.</param>
        /// <param name="mapper">The mapper.</param>
        /// <returns>The <see cref="ExpressionElement"/> that represents a clone of this element.</returns>
        public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            // The clone reuses the stored text rather than a parsed decimal, so the original
            // spelling of the number is kept.
            return new DecimalLiteral(newOwnerExpression, this.Value).SetFormatting(this.FormattingBefore, this.FormattingAfter);
        }

        /// <summary>Returns the actual value of the literal, in the literal's native type.</summary>
        public override object ActualValue
        {
            // Returns the result of AsDecimalLiteral, not a raw decimal; IDecimalLiteral.Value
            // below takes its Value.
            get { return this.AsDecimalLiteral(); } 
        }

        /// <summary>Gets the value of this literal as a <c>Decimal</c>.</summary>
        decimal IDecimalLiteral.Value
        {
            get { return this.AsDecimalLiteral().Value; }
        }
    }
}
