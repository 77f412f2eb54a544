using System;
using System.Diagnostics;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Expressions.ExpressionElements
{
    /// <summary>Represents an empty argument expression.</summary>
    public sealed partial class EmptyArgumentExpression : ArgumentExpression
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

        internal EmptyArgumentExpression(ParsedExpression ownerExpression)
            : base(ownerExpression)
        {
        }


        /// <summary>Gets the expression element inside this argument expression.</summary>
        /// <value>The <see cref="ExpressionElement"/> in this argument (or null for empty lookup expressions).</value>
        public override ExpressionElement ArgumentExpressionElement
        {
            // An empty argument never holds an element, so callers must handle null here.
            get { return null; }
        }
        
        /// <summary>Creates a new <see cref="EmptyArgumentExpression"/> with the specified argument name.</summary>
        /// <param name="ownerExpression">The <see cref="ParsedExpression"/> that owns this element.</param>
        /// <param name="argName">Name of the arg.</param>
        public EmptyArgumentExpression(ParsedExpression ownerExpression, string argName)
            : base(ownerExpression, argName) { }

        /// <summary>Creates a new <see cref="EmptyArgumentExpression"/> with the specified argument reference.</summary>
        /// <param name="ownerExpression">The <see cref="ParsedExpression"/> that owns this element.</param>
        /// <param name="arg">Reference to the arg.</param>
        /// <param name="parameter">The implicit parameter.</param>
        public EmptyArgumentExpression(ParsedExpression ownerExpression, ExpressionElementReference arg, ImplicitParameterReference parameter)
            : base(ownerExpression, arg, parameter) { }



        /// <summary>Loads this element from the specified serialization reader.</summary>
        /// <param name="reader">The serialization reader from where to read this element's contents.</param>
        public EmptyArgumentExpression(IUndoDeserializer reader)
            : base(reader) { }

        /// <summary>Gets this element's tag name to be used in serializations.</summary>
        public override string TagName 
        {
            get { return "EmptyArgument"; }
        }


        #endregion

        /// <summary>Creates a copy of this element in the specified owner expression.</summary>
        /// <param name="newOwnerExpression">The new owner expression.</param>
        /// <param name="mapper">The mapper.</param>
        /// <returns>The <see cref="ExpressionElement"/> that represents a clone of this element.</returns>
        public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            // The argument reference and implicit parameter are remapped into the new owner
            // expression, and all three formatting strings are kept.
            return new EmptyArgumentExpression(newOwnerExpression, this.Reference.GetMappedReference(newOwnerExpression, mapper), this.GetMappedImplicitParameterReference(newOwnerExpression, mapper)).SetFormatting(this.FormattingBefore, this.FormattingBetween, this.FormattingAfter); 
        }

        /// <summary>Determines if this element can be represented as a constant.</summary>
        /// <param name="ownerScope">Entry that represents the scope where this expression is placed.</param>
        /// <returns>
        ///   <c>true</c> if this instance is a valid constant; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsValidConstant(ScopeEntryRoot ownerScope)
        {
            // An empty argument is always accepted as a constant, because there is no inner
            // element to check.
            return true;
        }
    }
}
