/*
 * Base for walks over expression trees, with an OnEnter and OnExit overload for each kind of
 * expression element. Every OnEnter overload forwards to OnEnterExpressionElement and every OnExit
 * overload to OnExitExpressionElement. A subclass overrides the general pair to treat all kinds
 * alike, or one specific overload to handle a single kind. Overriding a specific overload replaces
 * the forwarding, so that kind no longer reaches the general method unless the override calls it.
 * The default enter result is Continue. DebuggerNonUserCode makes the debugger step over these
 * forwarding methods.
 */
#region Using Directives

using System.Diagnostics;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;

#endregion

namespace ServiceStudio.Expressions.Visitors {

	public abstract class ExpressionElementVisitor {
		/// <summary>
		/// General enter hook that every specific OnEnter reaches by default; the result tells the
		/// walk how to proceed.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnterExpressionElement(ExpressionElement element) { return VisitorResult.Continue; }
		/// <summary>
		/// General exit hook, the counterpart of OnEnterExpressionElement.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual void OnExitExpressionElement(ExpressionElement element) { }

		/// <summary>
		/// Each specific overload forwards to the general hook, so new element kinds need a
		/// matching pair here.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ArgumentWithValueExpression element) { return OnEnterExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(BinaryOperation element) { return OnEnterExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(BooleanLiteral element) { return OnEnterExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(CallFunction element) { return OnEnterExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(CompoundCall element) { return OnEnterExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(CompoundIdentifier element) { return OnEnterExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(DateLiteral element) { return OnEnterExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(DateTimeLiteral element) { return OnEnterExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(DecimalLiteral element) { return OnEnterExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(EmptyArgumentExpression element) { return OnEnterExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(Identifier element) { return OnEnterExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(Indexer element) { return OnEnterExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(IntegerLiteral element) { return OnEnterExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(TextLiteral element) { return OnEnterExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(TimeLiteral element) { return OnEnterExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(UnaryOperation element) { return OnEnterExpressionElement(element); }
		/// <summary>
		/// Record and list literals forward the same way as the other element kinds.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(RecordLiteralElement element) { return OnEnterExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(RecordLiteralFieldElement element) { return OnEnterExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ListLiteralElement element) { return OnEnterExpressionElement(element); }

		/// <summary>
		/// Exit overloads mirror the enter overloads one for one.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual void OnExit(ArgumentWithValueExpression element) { OnExitExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual void OnExit(BinaryOperation element) { OnExitExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual void OnExit(BooleanLiteral element) { OnExitExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual void OnExit(CallFunction element) { OnExitExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual void OnExit(CompoundCall element) { OnExitExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual void OnExit(CompoundIdentifier element) { OnExitExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual void OnExit(DateLiteral element) { OnExitExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual void OnExit(DateTimeLiteral element) { OnExitExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual void OnExit(DecimalLiteral element) { OnExitExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual void OnExit(EmptyArgumentExpression element) { OnExitExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual void OnExit(Identifier element) { OnExitExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual void OnExit(Indexer element) { OnExitExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual void OnExit(IntegerLiteral element) { OnExitExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual void OnExit(TextLiteral element) { OnExitExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual void OnExit(TimeLiteral element) { OnExitExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual void OnExit(UnaryOperation element) { OnExitExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual void OnExit(RecordLiteralElement element) { OnExitExpressionElement(element); }
		[DebuggerNonUserCode]
		public virtual void OnExit(RecordLiteralFieldElement element) { OnExitExpressionElement(element); }
		/// <summary>
		/// Like every exit overload, it returns nothing, so the walk cannot be steered from here.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual void OnExit(ListLiteralElement element) { OnExitExpressionElement(element); }

	}

}
