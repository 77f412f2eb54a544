/*
 * Element classes for text and time literals and for unary operations inside parsed expressions.
 * Each class sends visitors to the OnEnter and OnExit overloads for its own type, clones itself
 * into a new owner expression while keeping its formatting, and saves and loads itself in binary
 * and XML form. The explicit interface members expose the values through the Model.API types.
 * UnaryOperation holds an operator and one child operand. The operand is listed among the child
 * elements, loaded back from the child queue, and cloned with the same mapper.
 */
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ServiceStudio.Expressions.ExpressionElements
{
	#region Literal Expressions

	// Implicit constants
	public sealed class TextLiteral : Literal, BridaNia.Model.Expressions.ITextLiteral
	{

		/// <summary>
		/// Calls the visitor overload for this exact type, so visitors can tell the literal kinds
		/// apart.
		/// </summary>
		[DebuggerNonUserCode]
		internal override VisitorResult CallOnEnterOfVisitor(ExpressionElementVisitor visitor) => visitor.OnEnter(this);

		[DebuggerNonUserCode]
		internal override void CallOnExitOfVisitor(ExpressionElementVisitor visitor) => visitor.OnExit(this);

		internal TextLiteral(ParsedExpression ownerExpression) : base(ownerExpression)
		{
		}
		public TextLiteral(ParsedExpression ownerExpression, string value) : base(ownerExpression, value)
		{
		}

		public TextLiteral(IUndoDeserializer reader) : base(reader)
		{
		}

		public override string TagName => "Text";

		/// <summary>
		/// Copies only the value and formatting; the mapper is not needed because a literal holds
		/// no object references.
		/// </summary>
		public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
		{
			return new TextLiteral(newOwnerExpression, Value).SetFormatting(FormattingBefore, FormattingAfter);
		}

		/// <summary>
		/// The actual value is the text-literal conversion of the stored value, not the raw string.
		/// </summary>
		public override object ActualValue => this.AsTextLiteral();

		#region Model.API

		string BridaNia.Model.Expressions.ITextLiteral.Value => Value;

		#endregion
	}

	public sealed class TimeLiteral : Literal, BridaNia.Model.Expressions.ITimeLiteral
	{
		[DebuggerNonUserCode]
		internal override VisitorResult CallOnEnterOfVisitor(ExpressionElementVisitor visitor) => visitor.OnEnter(this);

		[DebuggerNonUserCode]
		internal override void CallOnExitOfVisitor(ExpressionElementVisitor visitor) => visitor.OnExit(this);

		internal TimeLiteral(ParsedExpression ownerExpression) : base(ownerExpression)
		{
		}

		public TimeLiteral(ParsedExpression ownerExpression, string value) : base(ownerExpression, value)
		{
		}

		public TimeLiteral(IUndoDeserializer reader) : base(reader)
		{
		}
		public override string TagName => "Time";

		public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
		{
			return new TimeLiteral(newOwnerExpression, Value).SetFormatting(FormattingBefore, FormattingAfter);
		}

		#region Model.API

		/// <summary>
		/// Parsed on every read with Constants.DateTimeFormatProvider; a value that does not parse
		/// makes DateTime.Parse throw a FormatException.
		/// </summary>
		DateTime BridaNia.Model.Expressions.ITimeLiteral.Value => DateTime.Parse(Value, Constants.DateTimeFormatProvider);

		#endregion
	}

	#endregion

	#region Expressions

	public sealed class UnaryOperation : ExpressionElement, BridaNia.Model.Expressions.IUnaryOperation
	{
		private BridaNia.Model.Implementation.Expressions.UnaryOperator @operator;
		private ExpressionElement unaryParameter;

		[DoNotObfuscate]
		internal override IEnumerable<ExpressionElement> ChildElements
		{
			// The operand follows the base children; LoadElements consumes the queue in this same
			// order.
			[DoNotObfuscate]
			get => base.ChildElements.Concat([unaryParameter]);
		}

		internal override void LoadElements(Queue<ExpressionElement> childElements)
		{
			base.LoadElements(childElements);
			// Exactly one child must remain: an empty queue makes Dequeue throw, and any extra
			// element fails the emptiness assertion.
			unaryParameter = childElements.Dequeue();
			childElements.IsEmpty().MustBeTrue();
		}
		[DebuggerNonUserCode]
		internal override VisitorResult CallOnEnterOfVisitor(ExpressionElementVisitor visitor) => visitor.OnEnter(this);

		[DebuggerNonUserCode]
		internal override void CallOnExitOfVisitor(ExpressionElementVisitor visitor) => visitor.OnExit(this);

		internal UnaryOperation(ParsedExpression ownerExpression) : base(ownerExpression)
		{
		}

		public UnaryOperation(ParsedExpression ownerExpression, BridaNia.Model.Implementation.Expressions.UnaryOperator @operator, ExpressionElement unaryParameter) : base(ownerExpression)
		{
			this.@operator = @operator;
			this.unaryParameter = unaryParameter;
		}

		public UnaryOperation(IUndoDeserializer reader) :
			base(reader)
		{
			// The reading order, operator and then operand, must match the order that Serialize
			// writes.
			reader.Read(out @operator);
			reader.Read(out unaryParameter);
		}

		public override void Serialize(IBinarySerializer writer)
		{
			base.Serialize(writer);
			writer.Write(@operator);
			writer.Write(unaryParameter);
		}

		public override string TagName => @"UnaryOperation";

		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
			base.LoadPropertyAttributes(loader);
			// Only the operator is an XML attribute; the operand is saved as a child element in
			// SaveChildren.
			@operator = LoadEnum<BridaNia.Model.Implementation.Expressions.UnaryOperator>(loader, BridaNia.Model.Implementation.Expressions.ExpressionProperties.Operator);
		}

		public override void SavePropertyAttributes(IXmlSerializer saver)
		{
			base.SavePropertyAttributes(saver);
			// The operator is saved as its enum name, which LoadEnum reads back.
			saver.AddAttribute(BridaNia.Model.Implementation.Expressions.ExpressionProperties.Operator, @operator.ToString());
		}

		public override void SaveChildren(IXmlSerializer saver)
		{
			base.SaveChildren(saver);
			SaveChildElement(saver, unaryParameter);
		}

		public override string ToString()
		{
			return base.ToString() + $"\n[Operator: {@operator}]";
		}

		public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
		{
			// The operand is cloned deeply with the same owner and mapper, so the copy shares no
			// elements with the original.
			return new UnaryOperation(newOwnerExpression, @operator, unaryParameter.CreateClone(newOwnerExpression, mapper)).SetFormatting(FormattingBefore, FormattingAfter);
		}

		public BridaNia.Model.Implementation.Expressions.UnaryOperator Operator => @operator;

		public ExpressionElement UnaryParameter => unaryParameter;

		#region Model.API

		/// <summary>
		/// Gets the UnaryOperator (using the Model.API type) value of this object.
		/// </summary>
		/// <returns>The (Model.API type) value of this object.</returns>			
		BridaNia.Model.Expressions.UnaryOperator BridaNia.Model.Expressions.IUnaryOperation.Operator => @operator switch
		{
			BridaNia.Model.Implementation.Expressions.UnaryOperator.Minus => BridaNia.Model.Expressions.UnaryOperator.Minus,
			BridaNia.Model.Implementation.Expressions.UnaryOperator.Not => BridaNia.Model.Expressions.UnaryOperator.Not,
			_ => throw new ArgumentException($"Unknown binary operator {@operator}")
		};

		/// <summary>
		/// Gets the operand of this unary operation
		/// </summary>
		/// <returns>The operand of this unary operation</returns>			
		BridaNia.Model.Expressions.IExpressionElement BridaNia.Model.Expressions.IUnaryOperation.Operand => unaryParameter.AsModelAPIExpressionElement;

		#endregion

		public override bool IsOperation => true;

		/// <summary>
		/// Only a Minus whose operand is itself a valid constant qualifies; -5 passes when 5 does,
		/// while a Not operation never does.
		/// </summary>
		public override bool IsValidConstant(ScopeEntryRoot ownerScope) => @operator == BridaNia.Model.Implementation.Expressions.UnaryOperator.Minus
			&& unaryParameter.IsValidConstant(ownerScope);
	}
}
#endregion
