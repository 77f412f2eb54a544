/*
 * Represents a list literal as an ordered array of item elements plus the formatting text kept
 * before its closing. The items come from every element the base class leaves in the load queue.
 * In binary data they are written with a count prefix, and in XML each one is written as a child.
 * Cloning, new-line normalization and the dangerous-content check all pass through the items in
 * array order.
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
    public sealed class ListLiteralElement : ExpressionElement
    {
        /// <summary>
        /// The array order is the item order used for loading, saving, visiting and cloning.
        /// </summary>
        private ExpressionElement[] items;
        private string formattingBeforeClosing;

        /// <summary>
        /// Only the items are reported as children, with none from the base class, unlike Indexer.
        /// </summary>
        [global::BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        internal override IEnumerable<ExpressionElement> ChildElements => items;

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            this.formattingBeforeClosing = loader.GetString(ExpressionProperties.FormattingBeforeClosing);
        }

        internal override void LoadElements(Queue<ExpressionElement> childElements)
        {
            base.LoadElements(childElements);
            // Queue.ToArray copies the remaining elements without removing them, so every element
            // the base leaves becomes an item; an empty queue gives an empty list.
            this.items = childElements.ToArray();
        }

        internal override VisitorResult CallOnEnterOfVisitor(ExpressionElementVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        internal override void CallOnExitOfVisitor(ExpressionElementVisitor visitor)
        {
            visitor.OnExit(this);
        }

        internal ListLiteralElement(ParsedExpression ownerExpression) : base(ownerExpression)
        {
        }

        public ListLiteralElement(IUndoDeserializer reader)
            : base(reader)
        {
            // A count comes first, then that many elements, then the formatting, which mirrors
            // Serialize; a count of 0 yields an empty array.
            reader.Read(out int length);
            var items = new List<ExpressionElement>(length);
            for (int i = 0; i < length; i++)
            {
                reader.Read(out ExpressionElement item);
                items.Add(item);
            }
            this.items = items.ToArray();
            reader.Read(out this.formattingBeforeClosing);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            writer.Write(items.Length);
            items.Apply(arg => writer.Write(arg));
            writer.Write(this.formattingBeforeClosing);
        }

        public override string TagName => "ListLiteral";

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            saver.AddAttribute(ExpressionProperties.FormattingBeforeClosing, this.formattingBeforeClosing);
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            items.Apply(item => SaveChildElement(saver, item));
        }

        public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            // A null item stays null in the clone because of the null-conditional call, so the
            // clone has the same length as the original.
            var clone = new ListLiteralElement(newOwnerExpression)
            {
                items = items.Select(i => i?.CreateClone(newOwnerExpression, mapper)).ToArray(),
                formattingBeforeClosing = this.formattingBeforeClosing
            };
            return clone.SetFormatting(FormattingBefore, FormattingAfter);
        }

        public IEnumerable<ExpressionElement> Items => this.items;
        public string FormattingBeforeClosing => this.formattingBeforeClosing;

        internal override void NormalizeNewLines()
        {
            // Null formatting is left as null rather than normalized.
            if (this.formattingBeforeClosing != null)
            {
                this.formattingBeforeClosing = this.formattingBeforeClosing.NormalizeNewLines();
            }
            base.NormalizeNewLines();
        }

        public override bool IsDangerousFor(InlineLanguage lang)
        {
            // This is true only when the base check is true and at least one item is dangerous for
            // the language, so an empty list always gives false.
            return base.IsDangerousFor(lang) && ChildElements.Any(elm => elm.IsDangerousFor(lang));
        }
    }
}
