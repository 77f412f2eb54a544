/*
 * Makes an identifier a concrete expression element. Visitor traversal reaches it through the
 * OnEnter and OnExit overloads for this type, its XML tag is "Identifier", and cloning rebuilds it
 * under a new owner expression. Reference, indexer and element type handling come from
 * IdentifierPart. This type adds only its own URL danger rule and exposes its reference as the
 * model API binding.
 */
using System;
using System.Diagnostics;
using BridaNia.Model.Expressions;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Expressions.Visitors;
using BridaNia.RuntimeCommon;
using ServiceStudio.Scope;

namespace ServiceStudio.Expressions.ExpressionElements
{
    public sealed class Identifier : IdentifierPart, IIdentifier
    {
        #region MoveTo ParsedExpression

        /// <summary>
        /// Accept calls this on entering the node, so the visitor's Identifier overload handles it.
        /// </summary>
        [DebuggerNonUserCode]
        internal override ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(ExpressionElementVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        internal override void CallOnExitOfVisitor(ExpressionElementVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// All reads happen in the base classes, in their order, because this type adds no
        /// serialized fields of its own.
        /// </summary>
        public Identifier(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) { }

        public override string TagName { get
        {
                return "Identifier";
            }
        }

        public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            // A clone keeps the formatting. Its reference, its implicit parameter and a clone of
            // its indexer are all mapped to the new owner.
            return new Identifier(newOwnerExpression, this.Reference.GetMappedReference(newOwnerExpression, mapper), this.GetMappedImplicitParameterReference(newOwnerExpression, mapper), this.Indexer == null ? null : (Indexer)this.Indexer.CreateClone(newOwnerExpression, mapper)).SetFormatting(this.FormattingBefore, this.FormattingAfter);
        }

        #endregion

        internal Identifier(ParsedExpression ownerExpression) : base(ownerExpression) { }

        public Identifier(ParsedExpression ownerExpression, string name, Indexer indexer) : base(ownerExpression, name, indexer)
        {
            
        }

        public Identifier(ParsedExpression ownerExpression, ExpressionElementReference reference, ImplicitParameterReference parameter, Indexer indexer) : base(ownerExpression, reference, parameter, indexer)
        {
            
        }

        /// <summary>
        /// For any language other than URL, IdentifierPart's checks decide. For example, in SQL a
        /// widget reference whose single Identifier child is "Id" returns false there.
        /// </summary>
        public override bool IsDangerousFor(InlineLanguage lang) {
            if (lang == InlineLanguage.URL) {
                // In URLs, an identifier is dangerous only when it refers to a serializable input
                // parameter. The base class rules do not apply to URLs here.
                return ReferedObject is SerializableInputParameter;
            }
            return base.IsDangerousFor(lang);
        }

        /// <summary>
        /// The binding is the same reference object that CreateClone maps to the new owner.
        /// </summary>
        IBinding IIdentifier.Binding => Reference;

        internal override IExpressionElement AsModelAPIExpressionElement => this;
    }
}
