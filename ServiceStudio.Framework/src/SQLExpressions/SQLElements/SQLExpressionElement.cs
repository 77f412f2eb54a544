/*
 * Represents a SQL expression as a sequence of elements, with an abstract base and two subclasses
 * that hold literal text and unbound fragments. The base holds the owning expression and a lazily
 * created identifier. Two static tables map tag names to constructors, so a loader can build the
 * right subclass from a tag, either for XML load or for undo replay. Each string-holding element
 * passes its one string through undo binary serialization (identifier first, then text), XML
 * attribute load and save under the SQLText property, cloning, and LCS atoms. Undo reading must
 * consume fields in the same order that Serialize writes them.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.SQLExpressions.SQLElements
{
    public abstract partial class SQLExpressionElement : ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable
    {
        public abstract global::ServiceStudio.Model.AbstractObject GetObjectReference();
        public delegate SQLExpressionElement SQLExpressionElementConstructor(AbstractSQLExpression sql);

        public delegate SQLExpressionElement SQLExpressionElementUndoConstructor(IUndoDeserializer reader, AbstractSQLExpression sql);

        public abstract string TagName { get; }
        private IObjectIdentifier id;

        public abstract string Text { get; }

        /// <summary>
        /// The flag comes from the owning expression, and setting it always throws. Elements built
        /// from a plain string have no owner until SetOwner runs, so reading New before then
        /// dereferences null.
        /// </summary>
        bool ITrackableObject.New
        {
            get => ((ITrackableObject)OwnerSQLExpression).New;
            set => throw new InvalidOperationException();
        }
        
        public AbstractSQLExpression OwnerSQLExpression => owner;
        public abstract ElementKinds Kind { get; }
        
        private AbstractSQLExpression owner;

        internal SQLExpressionElement(AbstractSQLExpression owner)
        {
            this.owner = owner;
        }

        protected SQLExpressionElement()
        {
        }

        /// <summary>
        /// The XML loader looks up a tag name here to build an element already attached to its
        /// owner. For the two subclasses defined here, the keys equal their TagName values.
        /// </summary>
        public static Dictionary<string, SQLExpressionElementConstructor> TagsToSQLElements = new Dictionary<string, SQLExpressionElementConstructor>
                                                                                       {
                                                                                           {"Attribute", sql => new AttributeElement(sql) },
                                                                                           {"Entity", sql => new EntityElement(sql) },
                                                                                           {"Parameter", sql => new ParameterElement(sql) },
                                                                                           {"Text", sql => new TextElement(sql) },
                                                                                           {"Unbound", sql => new UnboundElement(sql) }
                                                                                       };

        /// <summary>
        /// These entries call the undo constructors. The reader must be positioned at the
        /// identifier that Serialize wrote, because the base constructor reads it before the
        /// subclass reads its own data.
        /// </summary>
        public static Dictionary<string, SQLExpressionElementUndoConstructor> TagsToUndoSQLElements = new Dictionary<string, SQLExpressionElementUndoConstructor>
                                                                                                  {
                                                                                                      {"Attribute", (reader, sql) => new AttributeElement(reader, sql) },
                                                                                                      {"Entity", (reader, sql) => new EntityElement(reader, sql) },
                                                                                                      {"Parameter", (reader, sql) => new ParameterElement(reader, sql) },
                                                                                                      {"Text", (reader, sql) => new TextElement(reader, sql) },
                                                                                                      {"Unbound", (reader, sql) => new UnboundElement(reader,sql)}
                                                                                                  };

        /// <summary>
        /// The identifier is built from the owner on first access and then cached. A later SetOwner
        /// does not replace it, so an identifier created before reassignment keeps the earlier
        /// owner.
        /// </summary>
        IObjectIdentifier IObjectWithIdentifier.Id => id ?? (id = new SQLElementIdentifier(owner));

        internal ElementIdentifier GetObjectId()
        {
            // The cast holds because every assignment to id creates a SQLElementIdentifier.
            return ((SQLElementIdentifier)((IObjectWithIdentifier)this).Id).ElementIdentifier;
        }

        internal abstract ServiceStudio.Merge.LCS.LCSAtom AsLCSAtom { get; }

        /// <summary>
        /// The identifier is read first. This mirrors Serialize, which writes it ahead of any
        /// subclass fields in undo mode.
        /// </summary>
        public SQLExpressionElement(IUndoDeserializer reader, AbstractSQLExpression owner)
        {
            this.owner = owner;
            id = new SQLElementIdentifier(reader);
        }

        /** Undo serialization */
        public virtual void Serialize(IBinarySerializer writer)
        {
            // The identifier is written only in undo mode. Subclass overrides call this first and
            // then append their own fields, so undo streams hold the identifier followed by the
            // data.
            if (writer.ForUndo) ((IObjectWithIdentifier)this).Id.Serialize(writer);
        }

        /** Serialized properties */
        public void LoadParent(AbstractObject parent) { }
        public virtual void LoadPropertyAttributes(IObjectAttributeReader loader) { }
        public void LoadPropertyElements(IObjectAttributeReader loader) { }
        public virtual void LoadChildren(IXmlDeserializer loader) { }
        public virtual void SavePropertyAttributes(IXmlSerializer saver) { }
        public void SavePropertyElements(IXmlSerializer saver) { }
        public virtual void SaveChildren(IXmlSerializer saver) { }
        protected void SaveChildElement(IXmlSerializer saver, SQLExpressionElement child) { }

        protected virtual void LoadElements(Queue<SQLExpressionElement> childElements) { }
        
        internal virtual void NormalizeNewLines() { }

        public virtual bool IsValidReference => false;
        
        /// <summary>
        /// This only swaps the owner reference; the cached identifier is left unchanged.
        /// </summary>
        internal virtual void SetOwner(AbstractSQLExpression owner) { this.owner = owner; }

        public override string ToString()
        {
            return Text;
        }

        public void Delete()
        {
        }

        /** Abstract members **/
        public abstract SQLExpressionElement CreateClone(Func<AbstractObject, AbstractObject> mapper);
    }

    /// <summary>
    /// Holds a literal SQL fragment. The string constructor leaves the owner unset, and the owner
    /// constructor leaves text null until attributes are loaded.
    /// </summary>
    public sealed class TextElement : SQLExpressionElement
    {
        internal TextElement(AbstractSQLExpression owner) : base(owner) { }
        public override string TagName => "Text";

        private string text;

        public TextElement(string value)
        {
            // The value goes through DebugExtensions.AndCheckNotEmpty, and its result is stored as
            // the text.
            this.text = DebugExtensions.AndCheckNotEmpty(value);
        }

        public TextElement(IUndoDeserializer reader, AbstractSQLExpression owner) : base(reader, owner)
        {
            reader.Read(out text);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // The text follows the identifier written by the base call. The undo constructor reads
            // it back in that same order.
            writer.Write(text);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Text and unbound elements both store their string under the same SQLText property
            // key. The tag name is what tells them apart.
            text = loader.GetString(ExpressionProperties.SQLText);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            saver.AddAttribute(ExpressionProperties.SQLText, text);
        }

        public override SQLExpressionElement CreateClone(Func<AbstractObject, AbstractObject> mapper)
        {
            // The mapper is not used because the element refers to no model object. The clone has
            // no owner until SetOwner is called.
            return new TextElement(text);
        }

        public override string Text => text;

        internal override void NormalizeNewLines()
        {
            // The text is null on an element made with the owner constructor until attributes are
            // loaded, so the guard skips normalization in that case.
            if (text != null)
                text = StringUtils.NormalizeNewLines(text);

            base.NormalizeNewLines();
        }

        public override AbstractObject GetObjectReference()
        {
            // A text element references no model object, so callers get null.
            return null;
        }

        public override ElementKinds Kind => ElementKinds.TextKind;

        /// <summary>
        /// A new atom is built on each access, with the text passed as both arguments.
        /// </summary>
        internal override LCSAtom AsLCSAtom => new LCSAtom(text, text);
    }

    /// <summary>
    /// Stores a fragment exactly like TextElement, except the string constructor performs no check,
    /// so a null or empty value is kept as given. Only Kind and TagName distinguish it from
    /// TextElement.
    /// </summary>
    public sealed class UnboundElement : SQLExpressionElement
    {
        internal UnboundElement(AbstractSQLExpression owner) : base(owner) { }

        public override string TagName => "Unbound";

        private string text;

        public UnboundElement(string value)
        {
            this.text = value;
        }

        public UnboundElement(IUndoDeserializer reader, AbstractSQLExpression owner) : base(reader, owner)
        {
            reader.Read(out text);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            writer.Write(text);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            text = loader.GetString(ExpressionProperties.SQLText);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            saver.AddAttribute(ExpressionProperties.SQLText, text);
        }

        public override SQLExpressionElement CreateClone(Func<AbstractObject, AbstractObject> mapper)
        {
            // The mapper is not used, and the copy shares the same string but has no owner.
            return new UnboundElement(text);
        }

        public override string Text => text;

        internal override void NormalizeNewLines()
        {
            // The text can be null, either from the string constructor or before attributes are
            // loaded, so normalization is skipped then.
            if (text != null)
                text = StringUtils.NormalizeNewLines(text);

            base.NormalizeNewLines();
        }

        public override AbstractObject GetObjectReference()
        {
            return null;
        }

        public override ElementKinds Kind => ElementKinds.UnboundKind;

        /// <summary>
        /// The atom is built the same way as for TextElement, from the stored text in both
        /// arguments.
        /// </summary>
        internal override LCSAtom AsLCSAtom => new LCSAtom(text, text);
    }
}
