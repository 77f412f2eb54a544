/*
 * A named function argument that also owns a value expression. The value element is appended after
 * the base children for traversal, refilled from a queue by LoadElements, written after the base
 * data in both binary and XML form, and deep-cloned by CreateClone. Visitors are dispatched to the
 * OnEnter and OnExit overloads for this type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Expressions.ExpressionElements
{
    /// <summary>
    /// This Expression Element is the one used for a function's paramater.
    /// It contains the name of the parameter and the expression of the value of the parameter.
    /// </summary>
    public sealed class ArgumentWithValueExpression : ArgumentExpression
    {
        private ExpressionElement argumentExpressionElement;

        /// <summary>
        /// Children are the base children followed by the value element. LoadElements and
        /// SaveChildren use the same order.
        /// </summary>
        [DoNotObfuscate]
        internal override IEnumerable<ExpressionElement> ChildElements
        {
            [DoNotObfuscate]
            get { return base.ChildElements.Concat(argumentExpressionElement); }
        }

        internal override void LoadElements(Queue<ExpressionElement> childElements)
        {
            base.LoadElements(childElements);

            // The value element is taken as the next queued element after the base has consumed
            // its own. The debug check then requires that nothing remains, so a queue with extra
            // elements fails the assertion.
            argumentExpressionElement = childElements.Dequeue();

            DebugExtensions.MustBeTrue(childElements.IsEmpty());
        }

        [DebuggerNonUserCode]
        internal override VisitorResult CallOnEnterOfVisitor(ExpressionElementVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        internal override void CallOnExitOfVisitor(ExpressionElementVisitor visitor)
        {
            visitor.OnExit(this);
        }

        internal ArgumentWithValueExpression(ParsedExpression ownerExpression) : base(ownerExpression) { }

        public override ExpressionElement ArgumentExpressionElement
        {
            get { return argumentExpressionElement; }
        }

        public ArgumentWithValueExpression(ParsedExpression ownerExpression, ExpressionElement argumentExpressionElement, string argName)
            : base(ownerExpression, argName)
        {
            this.argumentExpressionElement = argumentExpressionElement;
        }

        public ArgumentWithValueExpression(ParsedExpression ownerExpression, ExpressionElement argumentExpressionElement, ExpressionElementReference arg, ImplicitParameterReference parameter)
            : base(ownerExpression, arg, parameter)
        {
            this.argumentExpressionElement = argumentExpressionElement;
        }

        public ArgumentWithValueExpression(ParsedExpression ownerExpression, ExpressionElement argumentExpressionElement, ExpressionElementReference arg, ImplicitParameterReference parameter, bool hasName)
            : base(ownerExpression, arg, parameter, hasName)
        {
            this.argumentExpressionElement = argumentExpressionElement;
        }

        // Serializable Constructor

        public ArgumentWithValueExpression(IUndoDeserializer reader)
            : base(reader)
        {
            // Read after the base data, matching the order in which Serialize writes it.
            reader.Read(out argumentExpressionElement);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            writer.Write(argumentExpressionElement);
        }

        public override string TagName
        {
            // This is the XML element name used when the argument is saved.
            get { return "Argument"; }
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            SaveChildElement(saver, argumentExpressionElement);
        }

        public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            // The value expression is cloned into the new owner. The reference is mapped only when
            // the argument is named; otherwise Empty is passed, and the four-argument constructor
            // then sets hasName to false. All three formatting strings are copied over.
            return new ArgumentWithValueExpression(
                newOwnerExpression,
                argumentExpressionElement.CreateClone(newOwnerExpression, mapper),
                HasName ? Reference.GetMappedReference(newOwnerExpression, mapper) : InvalidElementReference.Empty,
                GetMappedImplicitParameterReference(newOwnerExpression, mapper)).SetFormatting(FormattingBefore, FormattingBetween, FormattingAfter);
        }

        public override bool IsValidConstant(ServiceStudio.Scope.ScopeEntryRoot ownerScope)
        {
            // Only the value expression decides constant validity; the argument name plays no
            // part.
            return ArgumentExpressionElement.IsValidConstant(ownerScope);
        }
    }
}
