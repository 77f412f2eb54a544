/*
 * Represents a record literal as an ordered array of field elements plus the formatting text kept
 * before its closing. Every element the base class leaves in the load queue must be a
 * RecordLiteralFieldElement. In binary data the fields are written with a count prefix, and in XML
 * each field is written as a child. Cloning rebuilds each field for a new owner expression, and
 * the dangerous-content check combines the base result with the fields.
 */
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Expressions;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Expressions.ExpressionElements
{
    public sealed class RecordLiteralElement : ExpressionElement
    {
        /// <summary>
        /// The field order is kept as loaded, and it is used for saving, visiting and cloning.
        /// </summary>
        private RecordLiteralFieldElement[] fields;
        private string formattingBeforeClosing;

        /// <summary>
        /// Only the fields are reported as children, each exposed through the base element type.
        /// </summary>
        [global::BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        internal override IEnumerable<ExpressionElement> ChildElements => fields.Cast<ExpressionElement>();

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            this.formattingBeforeClosing = loader.GetString(ExpressionProperties.FormattingBeforeClosing);
        }

        internal override void LoadElements(Queue<ExpressionElement> childElements)
        {
            base.LoadElements(childElements);

            // Cast throws InvalidCastException if any remaining child is not a field element, so
            // the queue must hold only fields once the base class has taken its share.
            this.fields = childElements.Cast<RecordLiteralFieldElement>().ToArray();
        }

        internal override VisitorResult CallOnEnterOfVisitor(ExpressionElementVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        internal override void CallOnExitOfVisitor(ExpressionElementVisitor visitor)
        {
            visitor.OnExit(this);
        }

        internal RecordLiteralElement(ParsedExpression ownerExpression)
            : base(ownerExpression)
        { }

        public RecordLiteralElement(IUndoDeserializer reader)
            : base(reader)
        {
            // A count prefix is read, then that many fields, then the formatting, in the same
            // order Serialize writes them.
            reader.Read(out int length);
            var fields = new List<RecordLiteralFieldElement>(length);
            for (int i = 0; i < length; i++)
            {
                reader.Read(out RecordLiteralFieldElement field);
                fields.Add(field);
            }
            this.fields = fields.ToArray();
            reader.Read(out this.formattingBeforeClosing);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            writer.Write(fields.Length);
            fields.Apply(arg => writer.Write(arg));
            writer.Write(this.formattingBeforeClosing);
        }

        public override string TagName => "RecordLiteral";

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            saver.AddAttribute(ExpressionProperties.FormattingBeforeClosing, this.formattingBeforeClosing);
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            fields.Apply(field => SaveChildElement(saver, field));
        }

        public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            // A null field is kept as null in the clone, because Cast passes a null through, so
            // the field count is preserved.
            var clone = new RecordLiteralElement(newOwnerExpression)
            {
                fields = fields.Select(f => f?.CreateClone(newOwnerExpression, mapper)).Cast<RecordLiteralFieldElement>().ToArray(),
                formattingBeforeClosing = this.formattingBeforeClosing
            };
            return clone.SetFormatting(FormattingBefore, FormattingAfter);
        }

        public IEnumerable<RecordLiteralFieldElement> Fields => this.fields;
        public string FormattingBeforeClosing => this.formattingBeforeClosing;

        internal override void NormalizeNewLines()
        {
            if (this.formattingBeforeClosing != null)
            {
                this.formattingBeforeClosing = this.formattingBeforeClosing.NormalizeNewLines();
            }
            base.NormalizeNewLines();
        }

        public override bool IsDangerousFor(ExpressionElement.InlineLanguage lang)
        {
            // This is true only when the base check is true and at least one field is dangerous,
            // so a record with no fields always gives false.
            return base.IsDangerousFor(lang) && ChildElements.Any(elm => elm.IsDangerousFor(lang));
        }
    }
}
