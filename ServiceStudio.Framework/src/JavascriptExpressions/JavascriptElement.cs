/*
 * Defines the base type for the parts of a JavaScript expression and one concrete part that holds
 * literal text. Each element belongs to an owner expression and gets an identifier on demand. Two
 * static tables keyed by tag name build the right element type, either empty for loading or from
 * undo data. In binary form the base part writes the identifier, for undo only, before each
 * subclass writes its own data, and the undo constructors read them back in that order.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.MetaModel;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.SQLExpressions.SQLElements;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.JavascriptExpressions
{
    public abstract partial class JavascriptElement
        : ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable
    {
        /// <summary>
        /// Builds an empty element for the given owner expression; the concrete type is chosen by
        /// tag name in TagsToJsElements.
        /// </summary>
        public delegate JavascriptElement JSExpressionElementConstructor(JavascriptExpression js);

        /// <summary>
        /// Builds an element for the given owner and fills it from undo data, starting with its
        /// identifier.
        /// </summary>
        public delegate JavascriptElement JSExpressionElementUndoConstructor(IUndoDeserializer reader, JavascriptExpression js);

        internal static readonly Dictionary<string, JSExpressionElementConstructor> TagsToJsElements;
        internal static readonly Dictionary<string, JSExpressionElementUndoConstructor> TagsToUndoJsElements;
        /// <summary>
        /// Stays null until Id is first read or the undo constructor reads it from the reader.
        /// </summary>
        private IObjectIdentifier id;

        static JavascriptElement()
        {
            // Maps XML tag names to element constructors; each tag must match the TagName of the
            // type it creates.
            TagsToJsElements = new Dictionary<string, JSExpressionElementConstructor>
            {
                { "Reference", js => new ParameterReferenceElement(js) },
                { "ActionReference", js => new ActionReferenceElement(js) },
                { "Text", js => new TextElement(js) },
                { "RoleReference", js => new RoleReferenceElement(js) }
            };

            // The same tags are used to build elements from undo data, so both tables must list
            // the same tags.
            TagsToUndoJsElements = new Dictionary<string, JSExpressionElementUndoConstructor>
            {
                { "Reference", (reader, js) => new ParameterReferenceElement(reader, js) },
                { "ActionReference", (reader, js) => new ActionReferenceElement(reader, js) },
                { "Text", (reader, js) => new TextElement(reader, js) },
                { "RoleReference", (reader, js) => new RoleReferenceElement(reader, js) },
            };
        }

        /// <summary>
        /// Atom used for longest-common-subsequence comparison of expressions; each subclass
        /// decides what text and key it carries.
        /// </summary>
        internal abstract LCSAtom AsLCSAtom { get; }

        public abstract string TagName { get; }

        public abstract string Text { get; }

        /// <summary>
        /// The mapper receives model objects the element refers to and returns their counterparts
        /// for the clone.
        /// </summary>
        public abstract JavascriptElement CreateClone(Func<AbstractObject, AbstractObject> mapper);

        /// <summary>
        /// Stays null for elements made with the parameterless constructor until SetOwner is
        /// called.
        /// </summary>
        private JavascriptExpression owner;

        internal JavascriptElement(JavascriptExpression owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Leaves both owner and id null, for elements created before they belong to any
        /// expression.
        /// </summary>
        protected JavascriptElement()
        {

        }

        /// <summary>
        /// The identifier is read here, in the base constructor, so a subclass constructor reads
        /// its own fields only after it, mirroring Serialize.
        /// </summary>
        public JavascriptElement(IUndoDeserializer reader, JavascriptExpression owner)
        {
            this.owner = owner;
            this.id = new JavascriptElementIdentifier(reader);
        }

        public JavascriptExpression OwnerJavascriptExpression
        {
            get
            {
                return owner;
            }
        }

        /// <summary>
        /// The id is created on first access, so it needs an owner by then.
        /// </summary>
        public IObjectIdentifier Id
        {
            get
            {
                if (this.id == null)
                {
                    this.id = new JavascriptElementIdentifier(owner);
                }

                return id;
            }
        }

        public virtual void Serialize(IBinarySerializer writer)
        {
            // The id is written only for undo data, and the undo deserializing constructor reads
            // it first.
            if (writer.ForUndo)
            {
                Id.Serialize(writer);
            }
        }

        /// <summary>
        /// The XML hooks below do nothing by default; subclasses override the virtual ones they
        /// need.
        /// </summary>
        public virtual void LoadChildren(IXmlDeserializer loader)
        {

        }

        public void LoadPropertyElements(IObjectAttributeReader loader)
        {

        }

        public virtual void LoadPropertyAttributes(IObjectAttributeReader loader)
        {

        }

        public void SavePropertyElements(IXmlSerializer saver)
        {

        }

        public virtual void SaveChildren(IXmlSerializer saver)
        {

        }

        protected void SaveChildElement(IXmlSerializer saver, SQLExpressionElement child)
        {

        }

        protected virtual void LoadElements(Queue<SQLExpressionElement> childElements) { }

        public virtual void SavePropertyAttributes(IXmlSerializer saver)
        {

        }

        bool ITrackableObject.New
        {
            get
            {
                return ((ITrackableObject)OwnerJavascriptExpression).New;
            }
            // The New flag always comes from the owner and can never be set here.
            set
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// For a TextElement this is the literal text itself.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// Replaces only the owner; an identifier already created is kept as it is.
        /// </summary>
        internal virtual void SetOwner(JavascriptExpression owner)
        {
            this.owner = owner;
        }
    }

    public class TextElement : JavascriptElement
    {
        /// <summary>
        /// Null after the owner-only constructor until LoadPropertyAttributes fills it.
        /// </summary>
        private string text;
        /// <summary>
        /// Used by the tag table, which builds an empty element that the XML loader then fills.
        /// </summary>
        internal TextElement(JavascriptExpression owner) : base(owner)
        {
        }

        /// <summary>
        /// Creates an element with no owner, so SetOwner is needed before Id or the New flag can
        /// rely on one.
        /// </summary>
        public TextElement(string value)
        {
            // Rejects an empty text.
            this.text = value.AndCheckNotEmpty();
        }

        public TextElement(IUndoDeserializer reader, JavascriptExpression owner)
            : base(reader, owner)
        {
            // Runs after the base constructor has read the identifier, matching Serialize, which
            // writes base data first.
            reader.Read(out text);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            // Base data goes first, so in undo data the identifier comes before the text.
            base.Serialize(writer);
            writer.Write(text);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Overwrites any text set earlier with the attribute read from the XML.
            text = loader.GetString(ExpressionProperties.JSText);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            saver.AddAttribute(ExpressionProperties.JSText, text);
        }

        public override string TagName
        {
            get { return "Text"; }
        }

        public override string Text
        {
            get { return text; }
        }

        /// <summary>
        /// The mapper is ignored because text refers to no model object, and the clone has no owner
        /// until SetOwner is called.
        /// </summary>
        public override JavascriptElement CreateClone(Func<AbstractObject, AbstractObject> mapper)
        {
            return new TextElement(text);
        }

        internal override LCSAtom AsLCSAtom
        {
            get
            {
                // The text itself serves as both the atom's text and its key.
                return new LCSAtom(text, text);
            }
        }
    }
}
