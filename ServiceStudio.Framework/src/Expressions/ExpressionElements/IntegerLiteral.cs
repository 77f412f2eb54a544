/*
 * Represents a whole-number literal whose value is kept as text, as with every Literal. The typed
 * value is produced on demand: an int when the element's type has underlying kind Integer, and a
 * long otherwise. For the model API, the literal is wrapped in a small adapter that holds the
 * converted number and forwards the object identity members to the literal itself. Cloning copies
 * the text and formatting into a new element under the given owner expression.
 */
using BridaNia.Model.Expressions;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Types;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Expressions.ExpressionElements
{
    public sealed class IntegerLiteral : Literal
    {
        internal override VisitorResult CallOnEnterOfVisitor(ExpressionElementVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        internal override void CallOnExitOfVisitor(ExpressionElementVisitor visitor)
        {
            visitor.OnExit(this);
        }

        internal IntegerLiteral(ParsedExpression ownerExpression)
            : base(ownerExpression)
        { }

        public IntegerLiteral(ParsedExpression ownerExpression, string value)
            : base(ownerExpression, value)
        { }

        /// <summary>
        /// The number is turned into text with the shared integer format provider, so a literal
        /// built from a long stores the same kind of text as one built from a string.
        /// </summary>
        public IntegerLiteral(ParsedExpression ownerExpression, long value)
            : base(ownerExpression, value.ToString(Constants.IntegerFormatProvider))
        { }

        public IntegerLiteral(IUndoDeserializer reader)
            : base(reader)
        { }
        
        public override string TagName => "Integer";

        public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            // Only the text is copied; the mapper is not needed because a literal refers to no
            // other model object.
            return new IntegerLiteral(newOwnerExpression, Value).SetFormatting(FormattingBefore, FormattingAfter);
        }

        /// <summary>
        /// Reads Type without a null check, so a type must already be assigned; the int or long
        /// result depends only on whether the underlying kind is Integer.
        /// </summary>
        public override object ActualValue => Type.UnderlyingType == TypeKind.Integer ?
            this.AsIntegerLiteral() : this.AsLongLiteral();

        /// <summary>
        /// Unlike ActualValue, this tolerates a null Type and falls back to the long form; both
        /// values are read from the text.
        /// </summary>
        internal override IExpressionElement AsModelAPIExpressionElement =>
            Type?.UnderlyingType == TypeKind.Integer
                ? new IntLiteral(this, (int)this.AsIntegerLiteral())
                : (IExpressionElement)new LongLiteral(this, (long)this.AsLongLiteral());

        /// <summary>
        /// The model API object members of the adapters below: they stand for the literal element,
        /// so these are the literal's own; an adapter has no children.
        /// </summary>
        abstract class ModelAPILiteral : BridaNia.Model.IObject
        {
            /// <summary>
            /// Held as the model API interface so every forwarded member below reaches the
            /// IntegerLiteral through that interface's implementation.
            /// </summary>
            private readonly BridaNia.Model.IObject literal;

            protected ModelAPILiteral(IntegerLiteral literal)
            {
                this.literal = literal;
            }

            IEnumerable<BridaNia.Model.IObjectSignature> BridaNia.Model.IObjectSignature.Children => Enumerable.Empty<BridaNia.Model.IObjectSignature>();
            IEnumerable<T> BridaNia.Model.IObjectSignature.GetAllDescendantsOfType<T>() => Enumerable.Empty<T>();
            void BridaNia.Model.IObjectSignature.Delete() => literal.Delete();
            string BridaNia.Model.IObjectSignature.Digest => literal.Digest;
            BridaNia.Model.IESpace BridaNia.Model.IObjectSignature.GetESpace() => literal.GetESpace();
            Type BridaNia.Model.IObjectSignature.GetInterface() => literal.GetInterface();
            IEnumerable<BridaNia.Model.IValidationMessage> BridaNia.Model.IObjectSignature.GetValidationMessages(bool includeMessagesFromDescendants) => literal.GetValidationMessages(includeMessagesFromDescendants);
            BridaNia.Model.IGlobalKey BridaNia.Model.IObjectSignature.GlobalKey => literal.GlobalKey;
            bool BridaNia.Model.IObjectSignature.IsValid => literal.IsValid;
            BridaNia.Model.IKey BridaNia.Model.IObjectSignature.ObjectKey => literal.ObjectKey;
            BridaNia.Model.IObjectSignature BridaNia.Model.IObjectSignature.Parent => literal.Parent;
            bool BridaNia.Model.IObjectSignature.WasDeleted => literal.WasDeleted;
            void BridaNia.Model.IObject.DeleteTranslations(BridaNia.Model.Data.ILocale locale) => literal.DeleteTranslations(locale);
            BridaNia.Model.IObjectSignature BridaNia.Model.IObject.Duplicate(BridaNia.Model.IObjectSignature obj) => literal.Duplicate(obj);
            IEnumerable<BridaNia.Model.IObjectSignature> BridaNia.Model.IObject.Duplicate(IEnumerable<BridaNia.Model.IObjectSignature> objects) => literal.Duplicate(objects);
        }

        /// <summary>
        /// Int form of the adapter; Value is converted once in the constructor, so later changes to
        /// the literal's text do not show through an existing adapter.
        /// </summary>
        class IntLiteral : ModelAPILiteral, IIntegerLiteral
        {
            public ITypeSignature Type { get; }

            public IEnumerable<IExpressionElement> Children => Enumerable.Empty<IExpressionElement>();

            public int Value { get; }

            public IntLiteral(IntegerLiteral literal, int value) : base(literal)
            {
                // When the literal has no type, the adapter's Type is null instead of throwing.
                Type = literal.Type?.Type;
                Value = value;
            }
        }

        class LongLiteral : ModelAPILiteral, ILongLiteral
        {
            public ITypeSignature Type { get; }

            public IEnumerable<IExpressionElement> Children => Enumerable.Empty<IExpressionElement>();

            public long Value { get; }

            public LongLiteral(IntegerLiteral literal, long value) : base(literal)
            {
                Type = literal.Type?.Type;
                Value = value;
            }
        }
    }
}
