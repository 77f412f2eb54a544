using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions.Visitors;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;

namespace ServiceStudio.Expressions.ExpressionElements
{
    /// <summary>
    /// Represents an identifier in an expression, possibly leading to a nested chain of element identifiers (e.g. x.y.z)
    /// </summary>
    public sealed partial class CompoundIdentifier: IdentifierPart
    {
        /// <summary>
        /// The element that follows this one in the compound identifier chain (e.g. y in x.y.z)
        /// </summary>
        private IdentifierPart rest;

        /// <summary>
        /// Formatting between the name and the next element of a Compound Identifier. in expression people can write [person.name]
        /// In this case the formatting between is the dot
        /// </summary>
        private string formattingBetween;

        /// <summary>
        /// Returns the element that is held in this expression element (see ExpressionElement.ChildElements).
        /// </summary>
        [DoNotObfuscate]
        internal override IEnumerable<ExpressionElement> ChildElements
        {
            // The base children come first and rest last, so visitors and LoadElements see the
            // chain in the same order the identifier is written.
            [DoNotObfuscate]
            get { return base.ChildElements.Concat(rest); }
        }

        /// <summary>
        /// Implementation of the method that loads the contents of this element from its child elements
        /// That is, rest of the sequence of IDs.
        /// </summary>
        internal override void LoadElements(Queue<ExpressionElement> childElements)
        {
            // The base class consumes its own children from the front of the queue first, so the
            // next queued element must be the rest of the chain.
            base.LoadElements(childElements);
            // The cast throws if the dequeued element is not an IdentifierPart, and Dequeue throws
            // if the queue is already empty.
            this.rest = (IdentifierPart)childElements.Dequeue();
            // After rest is taken nothing else may remain; a leftover element means the saved
            // children do not match this shape.
            DebugExtensions.MustBeTrue(childElements.IsEmpty());
        }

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

        internal CompoundIdentifier(ParsedExpression ownerExpression)
            : base(ownerExpression) { }

        /// <summary>Creates a new <see cref="CompoundIdentifier"/> with the specified arguments.</summary>
        /// <param name="ownerExpression">The <see cref="ParsedExpression"/> that owns this element.</param>
        /// <param name="name">The name.</param>
        /// <param name="indexer">The indexer.</param>
        /// <param name="rest">The rest.</param>
        public CompoundIdentifier(ParsedExpression ownerExpression, string name, Indexer indexer, IdentifierPart rest)
            : base(ownerExpression, name, indexer)
        {
            this.rest = rest;
        }

        /// <summary>Creates a new <see cref="CompoundIdentifier"/> with the specified arguments.</summary>
        /// <param name="ownerExpression">The <see cref="ParsedExpression"/> that owns this element.</param>
        /// <param name="reference">The reference.</param>
        /// <param name="parameter">The implicit parameter.</param>
        /// <param name="indexer">The indexer.</param>
        /// <param name="rest">The rest.</param>
        public CompoundIdentifier(ParsedExpression ownerExpression, ExpressionElementReference reference, ImplicitParameterReference parameter, Indexer indexer, IdentifierPart rest)
            : base(ownerExpression, reference, parameter, indexer)
        {
            this.rest = rest;
        }

        /// <summary>Loads this element from the specified serialization reader.</summary>
        /// <param name="reader">The serialization reader from where to read this element's contents.</param>
        public CompoundIdentifier(IUndoDeserializer reader)
            : base(reader)
        {
            // Field order here must match Serialize: rest first, then formattingBetween, or undo
            // data is read into the wrong fields.
            reader.Read(out this.rest);
            reader.Read(out this.formattingBetween);
        }

        /// <summary>Loads the property attributes from the specified loader.</summary>
        /// <param name="loader">The loader, from where the property attributes are read.</param>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            ParsedExpression ownerExpression = OwnerExpression;            
            // Only the text between the name and rest is read here; the before and after
            // formatting are handled by the base call above.
            this.formattingBetween = loader.GetString(ExpressionProperties.FormattingBetween);            
        }

        /// <summary>Serializes this element to the specified serialization writer.</summary>
        /// <param name="writer">The serialization writer to where the contents should be written.</param>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Written after the base fields and before formattingBetween, the same order the
            // deserializing constructor reads them.
            writer.Write(this.rest);
            writer.Write(this.formattingBetween);
        }

        /// <summary>Saves the property attributes to the specified saver.</summary>
        /// <param name="saver">The saver, where the property attributes are written to.</param>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            saver.AddAttribute(ExpressionProperties.FormattingBetween, this.formattingBetween);            
        }

        /// <summary>Gets this element's tag name to be used in serializations.</summary>
        public override string TagName 
        {
            get { return "CompoundIdentifier"; }
        }

        /// <summary>Saves this element's contents to the specified saver.</summary>
        /// <param name="saver">The saver, where the contents should be written.</param>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // The base children are saved before rest, matching the order LoadElements expects
            // when the queue is rebuilt.
            SaveChildElement(saver, this.rest);
        }

        #endregion

        /// <summary>Creates a copy of this element in the specified owner expression.</summary>
        /// <param name="newOwnerExpression">The new owner expression.</param>
        /// <param name="mapper">The mapper.</param>
        /// <returns>The <see cref="ExpressionElement"/> that represents a clone of this element.</returns>
        public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            // Indexer is optional and is cloned only when present, while rest is always cloned, so
            // a compound identifier is expected to have a non-null rest. The clone keeps all three
            // formatting strings, so the copied text looks the same.
            return new CompoundIdentifier(newOwnerExpression, this.Reference.GetMappedReference(newOwnerExpression, mapper), GetMappedImplicitParameterReference(newOwnerExpression, mapper), this.Indexer == null ? null : (Indexer)this.Indexer.CreateClone(newOwnerExpression, mapper), (IdentifierPart)this.rest.CreateClone(newOwnerExpression, mapper)).SetFormatting(this.FormattingBefore, this.FormattingBetween, this.FormattingAfter);
        }

        /// <summary>
        /// Returns this so the call can be chained after a constructor, as CreateClone does.
        /// </summary>
        public CompoundIdentifier SetFormatting(string formattingBefore, string formattingBetween, string formattingAfter)
        {
            this.formattingBetween = formattingBetween;
            // The base overload sets the before and after formatting; only the between part is
            // stored here.
            SetFormatting(formattingBefore, formattingAfter);
            return this;
        }

        /// <summary>
        /// The element that (possibly) follows this element in the compound identifier chain (e.g. the y in x.y.z)
        /// </summary>
        public IdentifierPart Rest
        {
            get { return rest; }
        }

        /// <summary>Returns a <see cref="System.String"/> that represents this instance.</summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            // The between formatting is shown only when it is not empty, so plain identifiers
            // print just like the base part.
            return StringUtils.F("{0}{1}", base.ToString(),
                StringUtils.IsEmpty(this.formattingBetween) ? string.Empty : StringUtils.F("\n[FormattingBetween: '{0}']", this.formattingBetween));
        }

        public string FormattingBetween
        {
            get { return this.formattingBetween; }
        }


        /// <summary>Determines if this identifier is a valid constant within an entity expression.</summary>
        /// <param name="ownerScope">Entry that represents the scope where this expression is placed.</param>
        /// <returns></returns>
        public override bool IsValidConstant(ScopeEntryRoot ownerScope)
        {
            // Allow for Entities.AttrName
            var rootElement = Reference as ExpressionElementReferenceByName;
            // A chain whose root is written Entities or MetaEntities, such as Entities.AttrName,
            // is always accepted as a constant, and the base check is skipped.
            if (rootElement != null && rootElement.DisplayValue.IsOneOf("Entities", "MetaEntities"))
            {
                return true;
            }
            return base.IsValidConstant(ownerScope);
        }

        /// <summary>
        /// This method tries to replace the "\r\n" and "\r" to "\n"
        /// </summary>
        internal override void NormalizeNewLines()
        {
            // A null value is kept as null instead of being normalized.
            if(this.formattingBetween != null)
            {
                this.formattingBetween = StringUtils.NormalizeNewLines(this.formattingBetween);
            }            
            // The base formatting is normalized after this class's own field.
            base.NormalizeNewLines();
        }
    }
}
