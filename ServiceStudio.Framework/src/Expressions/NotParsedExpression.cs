/*
 * Represents an expression whose text could not be parsed, keeping the raw text and an optional
 * error record. Both values are written and read through binary, XML and undo streams; the binary
 * and undo forms put a presence flag before the error. Verification reports the stored error
 * unless the expression is a user-state expression. Edits go through ChangeTextAndError, which
 * records undo operations before assigning. Semantic queries give empty answers: no type, no root
 * element, no references, and IsValid is false. The nested Kind supplies metadata and the
 * factories for loading and merging, and scope support adds only base entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;

namespace ServiceStudio.Expressions
{
    /// <summary>
    /// A NotParsedExpression is an expression that couldn't be parsed.
    /// </summary> 
    public sealed class NotParsedExpression : AbstractExpression, IExpression
    {
        // The text as the user wrote it, and why it could not be parsed.
        private string text;
        /// <summary>
        /// May be null. Serialization, XML saving and verification check for null, while both XML
        /// load paths create an empty instance first.
        /// </summary>
        private ExpressionErrorData error;

        #region Constructors

        internal NotParsedExpression(AbstractObject parent, IExpressionPropertyDescriptor associatedProperty) : base(parent, associatedProperty) { }

        #endregion

        #region Serialization

        /// <summary>
        /// The write order here is base data, text, flag, then error. It must match the read order
        /// in the undo-reader constructor and ExtraDeserialize.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            writer.Write(this.text);

            // The flag lets the reader know whether error data follows. Without it, a null error
            // could not be told apart from the next field in the stream.
            bool hasError = this.error != null;
            writer.Write(hasError);
            if (hasError)
                this.error.Serialize(writer);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            this.text = loader.GetString(ExpressionProperties.Text);

            // XML attributes and child elements load in separate calls. Whichever runs first
            // creates the error object, so after an XML load the error is never null.
            if (this.error == null)
                this.error = new ExpressionErrorData();
            this.error.LoadAttributes(loader);
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            // Same lazy creation as in LoadPropertyAttributes, so the elements land in the object
            // that holds the attributes.
            if (this.error == null)
                this.error = new ExpressionErrorData();
            this.error.LoadElements(loader);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            saver.AddAttribute(ExpressionProperties.Text, this.text);

            // The error may be null, e.g. for a binary-loaded instance without an error.
            if (error != null)
                error.SaveAttributes(saver);
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            if (error != null)
                error.SaveElements(saver);
        }

        #endregion

        #region Verifying

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            if (error != null && !IsUserStateExpression)
                addMessage(error.GetVerifyMessage(this));
        }

        #endregion

        #region Undo

        /// <summary>
        /// Each field is compared first, so a change operation is recorded only for a field that
        /// actually differs. Each operation is created before the assignment, with the static
        /// getter and setter.
        /// </summary>
        internal void ChangeTextAndError(string newValue, ExpressionErrorData newError)
        {
            bool changed = false;

            if (this.text != newValue)
            {
                Operations.CreateChangeField<NotParsedExpression, string>(this, ExpressionTextGetter, ExpressionTextSetter);
                this.text = newValue;
                changed = true;
            }

            if (this.error != newError)
            {
                Operations.CreateChangeField<NotParsedExpression, ExpressionErrorData>(this, ExpressionErrorGetter, ExpressionErrorSetter);
                this.error = newError;
                changed = true;
            }

            // A single update notification is raised when either field changed, or both. Nothing
            // is raised when both values were already equal.
            if (changed)
                AbstractObject.OnPropertyObjectUpdate(this);
        }

        /// <summary>
        /// Static delegates shared by every instance. They let undo operations read and write the
        /// private fields without a reference to any particular object.
        /// </summary>
        private static readonly Func<NotParsedExpression, string> ExpressionTextGetter = (expr) => expr.text;
        private static readonly Action<NotParsedExpression, string> ExpressionTextSetter = (expr, value) => expr.text = value;

        private static readonly Func<NotParsedExpression, ExpressionErrorData> ExpressionErrorGetter = (expr) => expr.error;
        private static readonly Action<NotParsedExpression, ExpressionErrorData> ExpressionErrorSetter = (expr, value) => expr.error = value;

        #endregion

        #region AbstractExpression

        public override string GetText()
        {
            return this.text;
        }

        /// <summary>
        /// A text that failed to parse has no type, so callers must expect null here and from
        /// RootExpressionElement.
        /// </summary>
        public override ExpressionTypeReference Type
        {
            get { return null; }
        }

        public override bool IsAVariable
        {
            get { return false; }
        }

        public override ExpressionElement RootExpressionElement
        {
            get { return null; }
        }

        /// <summary>
        /// Without a parse result there are no references. Reference searches therefore never match
        /// this expression, and GetReferedObjectLocations returns an empty sequence.
        /// </summary>
        public override bool ContainsReferenceToObject(AbstractObject obj)
        {
            return false;
        }

        #endregion

        #region Merge

        /// <summary>
        /// The cast throws if other is a different expression kind. The error object is taken over
        /// by reference, so both expressions share it after the merge.
        /// </summary>
        protected override void MergeWith(AbstractExpression other, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            NotParsedExpression pother = (NotParsedExpression)other;

            this.text = pother.text;
            this.error = pother.error;
        }

        #endregion

        #region LCS

        /// <summary>
        /// The comparison atoms are built only from the raw text, so two instances compare by their
        /// text and not by their error.
        /// </summary>
        protected override IEnumerable<LCSAtom> InnerGetAtoms(LCSStringMinimumDetailLevel detailLevel)
        {
            return this.text.AsLCSAtomEnumerable(detailLevel);
        }

        #endregion

        #region Line Ending Normalization

        internal override void NormalizeNewLines()
        {
            // Skips null text, which a key-constructed instance has until it is loaded.
            if (text != null)
                text = StringUtils.NormalizeNewLines(text);
        }

        #endregion

        public override IEnumerable<TextSelection> GetReferedObjectLocations(AbstractObject obj)
        {
            return Enumerable.Empty<TextSelection>();
        }

        #region IExpression

        /// <summary>
        /// Always false, whatever the text or error holds.
        /// </summary>
        public override bool IsValid { get { return false; } }

        #endregion

        #region Meta & Visitor

        public sealed override AbstractExpressionKind AbstractExpressionKind
        {
            get { return Kind.Instance; }
        }

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

        public sealed class Kind : AbstractExpressionKind<Kind>
        {
            public override bool IsAllowedIn(AbstractObject parent)
            {
                // Adds one rule to the base check: an unparsed expression may not sit under a
                // parent that is an IReferenceElement.
                return base.IsAllowedIn(parent) && !(parent is IReferenceElement);
            }
            public override string TagName { get { return "NotParsedExpression"; } }
            public override string DisplayName { get { return "NotParsedExpression"; } }
            /// <summary>
            /// Keeps this internal kind out of generated documentation.
            /// </summary>
            public override bool ExcludeFromAutoDoc { get { return true; } }

            /// <summary>
            /// Both the loader and merge factories use the private key constructor. This leaves
            /// text and error null until the loading or merging code fills them.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new NotParsedExpression(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new NotParsedExpression(key);
            }

            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.NotParsedExpression; } }
            /// <summary>
            /// The kind declares no properties, runtime properties or child collections. Text and
            /// error are handled by the explicit serialization overrides instead.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties { get { return Enumerable.Empty<Pair<PropertyDescriptor, PropertyMetadata>>(); } }
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }
            public override IEnumerable<CollectionMetadata> Children { get { return Enumerable.Empty<CollectionMetadata>(); } }
        }

        private NotParsedExpression(ObjectKey key) : base(key) { }

        /// <summary>
        /// Reads text, then the error flag, then the error only if the flag is true. This mirrors
        /// the order Serialize uses after the base data.
        /// </summary>
        private void ExtraDeserialize(IUndoDeserializer reader)
        {
            reader.Read(out text);

            bool hasError;
            reader.Read(out hasError);
            if (hasError)
                error = new ExpressionErrorData(reader);
        }
        /// <summary>
        /// The base constructor consumes the base part of the stream first, so ExtraDeserialize
        /// starts where Serialize began writing this class's fields.
        /// </summary>
        public NotParsedExpression(IUndoDeserializer reader) : base(reader) { this.ExtraDeserialize(reader); }
        #endregion

        #region Scope

        /// <summary>
        /// The returned entry is tied to this expression and the given context and parent.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new NotParsedExpressionScopeEntry(parent, context, this);
        }

        class NotParsedExpressionScopeCache : AbstractExpressionScopeCache
        {
            private NotParsedExpression Owner { get { return (NotParsedExpression)this.owner; } }

            public NotParsedExpressionScopeCache(NotParsedExpression owner) : base(owner) { }

            /// <summary>
            /// Adds no entries beyond those of the base cache, since unparsed text declares nothing
            /// in scope.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        class NotParsedExpressionScopeEntry : AbstractExpressionScopeEntry
        {
            #region Constructors

            public NotParsedExpressionScopeEntry(ScopeEntry parent, AbstractObject context, NotParsedExpression owner) : base(parent, context, owner) { }

            #endregion

            #region Properties

            /// <summary>
            /// Hides the base Owner with a typed cast of OwnerObject, which the constructor sets to
            /// this expression.
            /// </summary>
            private new NotParsedExpression Owner { get { return (NotParsedExpression)OwnerObject; } }

            #endregion
        }

        /// <summary>
        /// Top-level scope lookups use a cache that holds only the base entries.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new NotParsedExpressionScopeCache(this);
        }
        #endregion

    }
}
