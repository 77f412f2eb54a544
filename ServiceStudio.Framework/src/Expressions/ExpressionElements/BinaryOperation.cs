/*
 * Represents a two-operand expression node that holds an operator and a left and a right child
 * element, and keeps these three values consistent across every persistence path. The undo reader
 * constructor and Serialize read and write them in the same order. The XML path stores the
 * operator as an attribute and the two sides as child elements, which LoadElements later takes
 * from a queue. CreateClone rebuilds the node inside a new owner expression, visitors are
 * dispatched through the enter and exit hooks, and the explicit IBinaryOperation members translate
 * the node into the model API's enum and element types.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Expressions;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Expressions.Visitors;
using System;
using BinaryOperator = BridaNia.Model.Implementation.Expressions.BinaryOperator;

namespace ServiceStudio.Expressions.ExpressionElements
{
    public sealed class BinaryOperation : ExpressionElement, IBinaryOperation
    {
        #region IExpressionElement Implementation

        [global::BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        internal override IEnumerable<ExpressionElement> ChildElements
        {
            [global::BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate] get =>
                base.ChildElements.Concat(leftSide, rightSide);
        }

        /// <summary>
        /// After the base has taken its own elements, the queue must hold exactly two entries: the
        /// left side, then the right side, in the order SaveChildren writes them.
        /// </summary>
        internal override void LoadElements(Queue<ExpressionElement> childElements)
        {
            base.LoadElements(childElements);

            leftSide = childElements.Dequeue();
            rightSide = childElements.Dequeue();

            // Debug check that nothing is left over; a third child would mean the saved data does
            // not match this node's shape.
            DebugExtensions.MustBeTrue(childElements.IsEmpty());
        }

        #endregion

        #region ISSElement Implementation

        [System.Diagnostics.DebuggerNonUserCode]
        internal sealed override VisitorResult CallOnEnterOfVisitor(ExpressionElementVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        internal sealed override void CallOnExitOfVisitor(ExpressionElementVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion

        #region Construction

        /// <summary>
        /// Leaves the operator and both sides unset; LoadPropertyAttributes and LoadElements fill
        /// them in during XML loading.
        /// </summary>
        internal BinaryOperation(ParsedExpression ownerExpression) :
            base(ownerExpression)
        { }

        public BinaryOperation(ParsedExpression ownerExpression, BinaryOperator @operator, ExpressionElement leftSide, ExpressionElement rightSide) :
            base(ownerExpression)
        {
            this.@operator = @operator;
            this.leftSide = leftSide;
            this.rightSide = rightSide;
        }

        /// <summary>
        /// Reads the operator, left and right in the same order Serialize writes them, so changing
        /// the order in one place and not the other breaks undo data.
        /// </summary>
        public BinaryOperation(IUndoDeserializer reader) :
            base(reader)
        {
            reader.Read(out this.@operator);
            reader.Read(out this.leftSide);
            reader.Read(out this.rightSide);
        }

        #endregion

        #region Serialization

        public sealed override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            writer.Write(@operator);
            writer.Write(leftSide);
            writer.Write(rightSide);
        }

        #endregion

        #region ISSSerializable Implementation

        public override string TagName => "BinaryOperation";

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            // Reads the operator back from the attribute that SavePropertyAttributes writes using
            // the enum member name.
            this.@operator = this.LoadEnum<BinaryOperator>(loader, ExpressionProperties.Operator);
        }

        public sealed override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            saver.AddAttribute(ExpressionProperties.Operator, @operator.ToString());
        }

        public sealed override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            // Left is saved before right because LoadElements dequeues them in that order.
            SaveChildElement(saver, leftSide);
            SaveChildElement(saver, rightSide);
        }

        public override string ToString()
        {
            return base.ToString() + "\n[Operator: " + this.@operator.ToString() + "]";
        }

        #endregion

        /// <summary>
        /// Clones both sides recursively into the new owner with the same mapper, so the copy
        /// shares no child elements with the original; the operator and the surrounding formatting
        /// are copied as they are.
        /// </summary>
        public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            return
                new BinaryOperation(
                    newOwnerExpression,
                    this.@operator,
                    this.leftSide.CreateClone(newOwnerExpression,mapper),
                    this.rightSide.CreateClone(newOwnerExpression, mapper)).SetFormatting(this.FormattingBefore, this.FormattingAfter);
        }

        #region Properties

        public ExpressionElement LeftSide => leftSide;

        public ExpressionElement RightSide => rightSide;

        public BinaryOperator Operator => this.@operator;

        public override Boolean IsOperation => true;

        /// <summary>
        /// Reports danger only when the base check says so and at least one child is dangerous. For
        /// example, if the base returns true but neither side is dangerous, the result is false; if
        /// the base returns false, the children are never checked.
        /// </summary>
        public override Boolean IsDangerousFor(InlineLanguage lang)
        {
            return
                (base.IsDangerousFor(lang) &&
                    this.ChildElements.Any(elm => elm.IsDangerousFor(lang)) );
        }

        #endregion

        #region Private Members

        private BinaryOperator @operator;

        private ExpressionElement leftSide;

        private ExpressionElement rightSide;

        #endregion

        #region API Implementation

        /// <summary>
        /// Maps each of the thirteen internal operators to the model API member of the same name;
        /// an enum value outside these cases throws ArgumentException instead of returning a
        /// default.
        /// </summary>
        BridaNia.Model.Expressions.BinaryOperator IBinaryOperation.Operator
        {
            get
            {
                switch (@operator)
                {
                    case BinaryOperator.Plus:
                        return BridaNia.Model.Expressions.BinaryOperator.Plus;
                    case BinaryOperator.Minus:
                        return BridaNia.Model.Expressions.BinaryOperator.Minus;
                    case BinaryOperator.Mul:
                        return BridaNia.Model.Expressions.BinaryOperator.Mul;
                    case BinaryOperator.Modulo:
                        return BridaNia.Model.Expressions.BinaryOperator.Modulo;
                    case BinaryOperator.Div:
                        return BridaNia.Model.Expressions.BinaryOperator.Div;
                    case BinaryOperator.Eq:
                        return BridaNia.Model.Expressions.BinaryOperator.Eq;
                    case BinaryOperator.LT:
                        return BridaNia.Model.Expressions.BinaryOperator.LT;
                    case BinaryOperator.GT:
                        return BridaNia.Model.Expressions.BinaryOperator.GT;
                    case BinaryOperator.LE:
                        return BridaNia.Model.Expressions.BinaryOperator.LE;
                    case BinaryOperator.GE:
                        return BridaNia.Model.Expressions.BinaryOperator.GE;
                    case BinaryOperator.And:
                        return BridaNia.Model.Expressions.BinaryOperator.And;
                    case BinaryOperator.Or:
                        return BridaNia.Model.Expressions.BinaryOperator.Or;
                    case BinaryOperator.NEq:
                        return BridaNia.Model.Expressions.BinaryOperator.NEq;
                    default:
                        throw new ArgumentException($"Unknown binary operator {this.@operator}");
                }
            }
        }

        /// <summary>
        /// Exposes each operand through that side's model API view rather than the internal
        /// element.
        /// </summary>
        IExpressionElement IBinaryOperation.LeftOperand => this.leftSide.AsModelAPIExpressionElement;

        IExpressionElement IBinaryOperation.RightOperand => this.rightSide.AsModelAPIExpressionElement;

        #endregion
    }
}
