/*
 * Models an index applied in an expression: one inner expression element plus the formatting text
 * kept before the indexer's closing. When loading from a model file, the base class first takes
 * its own children from a shared queue, and this class then takes the one element left. Binary
 * undo data and XML save the same two pieces in a fixed order: the element as a child and the
 * formatting as an attribute. Cloning rebuilds the inner element for a new owner expression and
 * carries all three formatting strings across.
 */
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Expressions;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Expressions.ExpressionElements
{
    public sealed class Indexer : ExpressionElement
    {
        /// <summary>
        /// The element inside the index; the internal constructor leaves it null until LoadElements
        /// or the binary reader fills it.
        /// </summary>
        private ExpressionElement indexerExpressionElement;
        private string formattingBeforeIndexerClosing;

        /// <summary>
        /// Children are listed as the base element's children followed by the index element, which
        /// is the same order LoadElements takes them from the queue.
        /// </summary>
        [global::BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        internal override IEnumerable<ExpressionElement> ChildElements => base.ChildElements.Concat(indexerExpressionElement);

        internal override void LoadElements(Queue<ExpressionElement> childElements)
        {
            // The base class consumes its children from the front of the queue first, so exactly
            // one element must remain here: an empty queue makes Dequeue throw, and a leftover
            // element fails the assertion below.
            base.LoadElements(childElements);

            indexerExpressionElement = childElements.Dequeue();

            DebugExtensions.MustBeTrue(childElements.IsEmpty());
        }

        internal override VisitorResult CallOnEnterOfVisitor(ExpressionElementVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        internal override void CallOnExitOfVisitor(ExpressionElementVisitor visitor)
        {
            visitor.OnExit(this);
        }

        internal Indexer(ParsedExpression ownerExpression)
            : base(ownerExpression)
        { }

        public Indexer(ParsedExpression ownerExpression, ExpressionElement indexerExpressionElement)
            : base(ownerExpression)
        {
            this.indexerExpressionElement = indexerExpressionElement;
        }

        public Indexer(IUndoDeserializer reader)
            : base(reader)
        {
            // These reads must follow the order Serialize writes: the element first, then the
            // closing formatting.
            reader.Read(out this.indexerExpressionElement);
            reader.Read(out this.formattingBeforeIndexerClosing);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            writer.Write(this.indexerExpressionElement);
            writer.Write(this.formattingBeforeIndexerClosing);
        }

        public override string TagName => "Indexer";

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            SaveChildElement(saver, this.indexerExpressionElement);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            this.formattingBeforeIndexerClosing = loader.GetString(ExpressionProperties.FormattingBeforeIndexerClosing);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            saver.AddAttribute(ExpressionProperties.FormattingBeforeIndexerClosing, this.formattingBeforeIndexerClosing);
        }

        public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            // The inner element is cloned against the same new owner and mapper, so references
            // inside the index are remapped the same way as the rest of the expression.
            return new Indexer(newOwnerExpression, indexerExpressionElement.CreateClone(newOwnerExpression, mapper))
                .SetFormatting(FormattingBefore, FormattingAfter, FormattingBeforeIndexerClosing);
        }

        /// <summary>
        /// Stores the closing formatting, delegates the before and after strings to the base
        /// overload, and returns this instance so it can be chained after a constructor, as
        /// CreateClone does.
        /// </summary>
        public Indexer SetFormatting(string formattingBefore, string formattingAfter, string formattingBeforeIndexerClosing)
        {
            this.formattingBeforeIndexerClosing = formattingBeforeIndexerClosing;
            SetFormatting(formattingBefore, formattingAfter);
            return this;
        }

        public ExpressionElement IndexerExpressionElement => this.indexerExpressionElement;
        public string FormattingBeforeIndexerClosing => this.formattingBeforeIndexerClosing;

        public override string ToString()
        {
            // The closing formatting is appended only when it is non-empty; for example, a value
            // of " " adds a line reading [FormattingBeforeIndexerClosing: ' '], and an empty or
            // null value adds nothing.
            string formattingBeforeIndexerClosingString = StringUtils.IsEmpty(this.formattingBeforeIndexerClosing) ?
                string.Empty : StringUtils.F("\n[FormattingBeforeIndexerClosing: '{0}']", this.formattingBeforeIndexerClosing);

            return base.ToString() + formattingBeforeIndexerClosingString;
        }
    }
}
