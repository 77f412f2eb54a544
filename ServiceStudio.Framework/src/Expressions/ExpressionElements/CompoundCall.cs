/*
 * Represents a function call followed by an optional indexer and an optional trailing identifier
 * part, stored as three child elements plus a formatting string. The XML path writes the call,
 * indexer and rest as child elements in that order, skipping absent ones, and LoadElements
 * rebuilds them from the queue by telling the indexer and the rest apart by type. The undo path
 * writes a flag before the indexer so a reader can skip it when absent. CreateClone clones each
 * part that is present into the new owner expression.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Expressions;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Expressions.Visitors;

namespace ServiceStudio.Expressions.ExpressionElements
{
    public sealed class CompoundCall : ExpressionElement
    {
        #region IExpressionElement Implementation

        [global::BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        internal override IEnumerable<ExpressionElement> ChildElements
        {
            [global::BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate] get 
            {
                IEnumerable<ExpressionElement> call = base.ChildElements.Concat(this.call);

                if (this.indexer != null)
                {
                    return this.rest != null ? call.Concat(this.indexer, this.rest) : call.Concat(this.indexer);
                }

                return this.rest != null ? call.Concat(this.rest) : call;
            }
        }

        /// <summary>
        /// After the call, the next queued element is either an Indexer, optionally followed by the
        /// rest, or the rest itself. For [call, indexer] the rest stays null, for [call, indexer,
        /// rest] both are set, and for [call, rest] the indexer is null. At least one element must
        /// follow the call, and an element that is neither an Indexer nor an IdentifierPart makes
        /// the cast throw.
        /// </summary>
        internal override void LoadElements(Queue<ExpressionElement> childElements)
        {
            base.LoadElements(childElements);

            this.call = (CallFunction)childElements.Dequeue();

            var restOrIndexer = childElements.Dequeue();
            (this.indexer, this.rest) = restOrIndexer is Indexer t ? (t, childElements.IsEmpty() ? null : (IdentifierPart)childElements.Dequeue()) : (null, (IdentifierPart)restOrIndexer);

            DebugExtensions.MustBeTrue(childElements.IsEmpty());
        }
        #endregion

        #region ISSElement Implementation

        [System.Diagnostics.DebuggerNonUserCode]
        internal sealed override VisitorResult CallOnEnterOfVisitor(ExpressionElementVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        internal sealed override void CallOnExitOfVisitor(ExpressionElementVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion

        #region Construction

        internal CompoundCall(ParsedExpression ownerExpression) :
            base(ownerExpression)
        { }

        public CompoundCall(ParsedExpression ownerExpression, CallFunction call, Indexer indexer, IdentifierPart rest ) :
            base(ownerExpression)
        {
            this.call = call;
            this.indexer = indexer;
            this.rest = rest;
        }

        /// <summary>
        /// Mirrors Serialize: the call, a flag saying whether an indexer follows, the indexer only
        /// when flagged, then the rest and formattingBetween.
        /// </summary>
        public CompoundCall(IUndoDeserializer reader) :
            base(reader)
        {
            reader.Read(out this.call);

            Boolean indexerSet;
            reader.Read(out indexerSet);

            if (indexerSet)
            {
                reader.Read(out this.indexer);
            }

            reader.Read(out this.rest);
            reader.Read(out this.formattingBetween);
        }

        #endregion

        #region Serialization

        public sealed override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            writer.Write(call);

            // The flag tells the reader whether to read an indexer, since nothing is written for
            // the indexer when it is null.
            writer.Write(indexer != null);
            if(indexer != null)
            {
                writer.Write(indexer);
            }

            writer.Write(rest);
            writer.Write(formattingBetween);
        }

        #endregion

        #region ISSSerializable Implementation

        public override string TagName => "CompoundCall";

        public sealed override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            SaveChildElement(saver, call);

            // Skips absent parts, so the child order matches what LoadElements expects.
            if(indexer != null)
            {
                SaveChildElement(saver, indexer);
            }
            if(rest != null)
            {
                SaveChildElement(saver, rest);
            }
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            this.formattingBetween = loader.GetString(ExpressionProperties.FormattingBetween);
        }

        public sealed override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            saver.AddAttribute(ExpressionProperties.FormattingBetween, formattingBetween);
        }

        /// <summary>
        /// Clones the call and casts it back to CallFunction; the indexer and rest are cloned only
        /// when present, and nulls stay null.
        /// </summary>
        public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            return new CompoundCall(newOwnerExpression, 
                                    (CallFunction)this.call.CreateClone(newOwnerExpression, mapper),
                                    this.indexer == null ? null : (Indexer) this.indexer.CreateClone(newOwnerExpression, mapper),
                                    this.rest == null ? null : (IdentifierPart)this.rest.CreateClone(newOwnerExpression, mapper))
                .SetFormatting(this.FormattingBefore, this.FormattingBetween, this.FormattingAfter);
        }

        /// <summary>
        /// Stores the between formatting, then hands the outer two strings to the base overload.
        /// </summary>
        private ExpressionElement SetFormatting(String formattingBefore, String formattingBetween, String formattingAfter)
        {
            this.formattingBetween = formattingBetween;
            return SetFormatting(formattingBefore, formattingAfter);
        }

        #region Properties

        public CallFunction Call
        {
            get { return this.call; }
        }

        public Indexer Indexer
        {
            get { return this.indexer; }            
        }

        public IdentifierPart Rest
        {
            get { return this.rest; }
        }

        public String FormattingBetween
        {
            get { return this.formattingBetween; }
        }

        #endregion

        public override string ToString()
        {
            return base.ToString() + (this.formattingBetween.IsEmpty() ? String.Empty : "\n[FormattingBetween: '{0}']".F(this.formattingBetween));
        }

        internal override void NormalizeNewLines()
        {
            // Leaves a null formatting string as it is; the base then normalizes its own
            // formatting.
            if(this.formattingBetween != null)
            {
                this.formattingBetween = this.formattingBetween.NormalizeNewLines();
            }

            base.NormalizeNewLines();
        }

        #endregion

        #region Private Members

        private CallFunction call;

        private Indexer indexer;

        private IdentifierPart rest;

        private String formattingBetween;

        #endregion
    }
}
