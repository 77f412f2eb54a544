/*
 * Base visitor that funnels entry and exit for five reference element types (argument with value,
 * call, compound identifier, empty argument, identifier) into one pair of overridable methods. By
 * default those methods fall back to the generic element handlers. A subclass can handle all
 * reference elements in one place by overriding OnEnterReferenceExpressionElement.
 */
using System.Diagnostics;

using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;

namespace ServiceStudio.Expressions.Visitors
{
    /// <summary>
    /// Visitor class that forwards the 5 relevant 'OnEnter' methods to a "common" method,
    /// "OnEnterReferenceExpressionElement", and other 5 'OnExit' methods to "OnExitReferenceExpressionElement".
    /// </summary>    
    public abstract class ReferenceExpressionElementVisitor : ExpressionElementVisitor
    {
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnterReferenceExpressionElement(ReferenceExpressionElement element)
        {
            // The cast makes the call resolve to the ExpressionElement handler, so subclasses that
            // override only that handler still see reference elements.
            return OnEnterExpressionElement((ExpressionElement)element);
        }

        [DebuggerNonUserCode]
        public virtual void OnExitReferenceExpressionElement(ReferenceExpressionElement element)
        {
            OnExitExpressionElement((ExpressionElement)element);
        }

        #region OnEnterXxx

        /// <summary>
        /// These overrides replace the per-type handlers. A subclass that overrides one of them
        /// again bypasses the common method unless it calls base.
        /// </summary>
        [DebuggerNonUserCode]
        override public VisitorResult OnEnter(ArgumentWithValueExpression element)
        {
            return OnEnterReferenceExpressionElement(element);
        }

        [DebuggerNonUserCode]
        override public VisitorResult OnEnter(CallFunction element)
        {
            return OnEnterReferenceExpressionElement(element);
        }

        [DebuggerNonUserCode]
        override public VisitorResult OnEnter(CompoundIdentifier element)
        {
            return OnEnterReferenceExpressionElement(element);
        }

        [DebuggerNonUserCode]
        override public VisitorResult OnEnter(EmptyArgumentExpression element)
        {
            return OnEnterReferenceExpressionElement(element);
        }       

        [DebuggerNonUserCode]
        override public VisitorResult OnEnter(Identifier element)
        {
            return OnEnterReferenceExpressionElement(element);
        }
        #endregion


        #region OnExitXxx

        /// <summary>
        /// The exit side mirrors the enter side for the same five types.
        /// </summary>
        [DebuggerNonUserCode]
        override public void OnExit(ArgumentWithValueExpression element)
        {
            OnExitReferenceExpressionElement(element);
        }

        [DebuggerNonUserCode]
        override public void OnExit(CallFunction element)
        {
            OnExitReferenceExpressionElement(element);
        }

        [DebuggerNonUserCode]
        override public void OnExit(CompoundIdentifier element)
        {
            OnExitReferenceExpressionElement(element);
        }

        [DebuggerNonUserCode]
        override public void OnExit(EmptyArgumentExpression element)
        {
            OnExitReferenceExpressionElement(element);
        }

        [DebuggerNonUserCode]
        override public void OnExit(Identifier element)
        {
            OnExitReferenceExpressionElement(element);
        }
        #endregion

        /// <summary>
        /// Protected, so the class is only constructed through a subclass.
        /// </summary>
        protected ReferenceExpressionElementVisitor() { }
    }
}
