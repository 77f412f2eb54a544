/*
 * Represents one field of a record literal: an identifier naming the attribute and an optional
 * value element, plus the formatting text kept between the two. During loading the identifier is
 * taken from the queue first and the value only if one remains. Each of the persistence paths, the
 * child list and cloning handles a missing value by leaving it out or keeping it null. Binary data
 * writes the formatting between the identifier and the value, and the reader expects that same
 * order.
 */
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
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
    public sealed class RecordLiteralFieldElement : ExpressionElement
    {
        private Identifier attribute;
        /// <summary>
        /// Null when the field has no value element; every path that uses it below checks for this.
        /// </summary>
        private ExpressionElement value;
        private string formattingBetween;

        public ExpressionElement Attribute => this.attribute;
        public ExpressionElement Value => this.value;

        /// <summary>
        /// The attribute always follows the base children, and the value is added only when it is
        /// present, matching the order LoadElements expects.
        /// </summary>
        [global::BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        internal override IEnumerable<ExpressionElement> ChildElements
        {
            get
            {
                var result = base.ChildElements.Concat(attribute);
                if (value != null) result = result.Concat(value);
                return result;
            }
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            this.formattingBetween = loader.GetString(ExpressionProperties.FormattingBetween);
        }

        internal override void LoadElements(Queue<ExpressionElement> childElements)
        {
            base.LoadElements(childElements);

            // The first remaining child must be an Identifier, or the cast throws.
            this.attribute = (Identifier)childElements.Dequeue();
            // A second element is optional, and anything after it fails the assertion below.
            if (!childElements.IsEmpty())
            {
                this.value = childElements.Dequeue();
            }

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

        internal RecordLiteralFieldElement(ParsedExpression ownerExpression)
            : base(ownerExpression)
        { }

        public RecordLiteralFieldElement(IUndoDeserializer reader)
            : base(reader)
        {
            // Read order is attribute, formatting, value, which differs from the field declaration
            // order but matches Serialize.
            reader.Read(out this.attribute);
            reader.Read(out this.formattingBetween);
            reader.Read(out this.value);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            writer.Write(this.attribute);
            writer.Write(this.formattingBetween);
            writer.Write(this.value);
        }

        public override string TagName => "RecordLiteralField";

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            saver.AddAttribute(ExpressionProperties.FormattingBetween, this.formattingBetween);
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            SaveChildElement(saver, this.attribute);
            // The value child is written only when present, so loading XML without one leaves the
            // value null.
            if (this.value != null)
            {
                SaveChildElement(saver, this.value);
            }
        }

        public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            // The cast back to Identifier relies on an identifier's clone being an Identifier; a
            // null attribute or value stays null.
            var clone = new RecordLiteralFieldElement(newOwnerExpression)
            {
                attribute = (Identifier)this.attribute?.CreateClone(newOwnerExpression, mapper),
                value = this.value?.CreateClone(newOwnerExpression, mapper),
                formattingBetween = this.formattingBetween
            };
            return clone.SetFormatting(FormattingBefore, FormattingAfter);
        }

        public string FormattingBetween => this.formattingBetween;

        /// <summary>
        /// Only the between-formatting is normalized here; the children are left to the base
        /// implementation.
        /// </summary>
        internal override void NormalizeNewLines()
        {
            if (this.formattingBetween != null)
            {
                this.formattingBetween = this.formattingBetween.NormalizeNewLines();
            }
            base.NormalizeNewLines();
        }
    }
}
