/*
 * Serves as the base for the parts of a lightweight expression, each tied to an owning
 * LightweightExpression. Two static tables map tag names to constructors, so XML loading and undo
 * reading choose the concrete element type by tag. An XML-loaded element starts empty and gets its
 * data through the load hooks, while an undo-read element reads its identifier in the base
 * constructor and then its own data. Each element turns itself into an LCS atom for merge
 * comparison, and it takes its newness from its owner.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model;

namespace ServiceStudio.LightweightExpressions {
    public abstract partial class LightweightElement : ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable {
        /// <summary>
        /// Signature of the XML-load entries in TagsToLWElements; the element is built with only
        /// its owner and no data yet.
        /// </summary>
        public delegate LightweightElement LightweightExpressionElementConstructor(LightweightExpression lw);

        /// <summary>
        /// Signature of the undo entries, which get the reader so the new element can read its own
        /// fields.
        /// </summary>
        public delegate LightweightElement LightweightExpressionElementUndoConstructor(IUndoDeserializer reader, LightweightExpression lw);

        private static readonly Dictionary<string, LightweightExpressionElementConstructor> TagsToLWElements;
        private static readonly Dictionary<string, LightweightExpressionElementUndoConstructor> TagsToUndoLWElements;
        /// <summary>
        /// Stays null until Id is first read, unless the undo constructor has already read it.
        /// </summary>
        private IObjectIdentifier id;
        private LightweightExpression owner;

        internal LightweightElement(LightweightExpression owner) {
            this.owner = owner;
        }
        /// <summary>
        /// Leaves the owner null; SetOwner can assign it later.
        /// </summary>
        protected LightweightElement() { }

        public LightweightElement(IUndoDeserializer reader, LightweightExpression owner)
        {
            this.owner = owner;
            // Reading the identifier here, before any subclass constructor body runs, matches
            // Serialize, which writes the identifier before subclass data.
            id = new LightweightElementIdentifier(reader);
        }

        #region Lightweight Element Constructors
        /// <summary>
        /// Tag names here must match the TagName each element type returns, or loading an element
        /// fails with a missing key.
        /// </summary>
        static LightweightElement() {
            TagsToLWElements = new Dictionary<string, LightweightExpressionElementConstructor> {
                                            {"LightweightReference", lw => new LightweightReferenceElement(lw)},
                                            {"Text", lw => new TextElement(lw)},
                                            {"LightweightCompoundReference", lw => new LightweightCompoundReferenceElement(lw)}
                                        };

            TagsToUndoLWElements = new Dictionary<string, LightweightExpressionElementUndoConstructor> {
                                            {"LightweightReference", (reader, lw) => new LightweightReferenceElement(reader, lw)},
                                            {"Text", (reader, lw) => new TextElement(reader, lw)},
                                            {"LightweightCompoundReference", (reader, lw) => new LightweightCompoundReferenceElement(reader, lw)}
                                        };
        }

        internal static LightweightElement CreateElementDuringLoad(IXmlDeserializer loader, LightweightExpression ownerExpression) {
            // The tag of the element the loader is on picks the constructor; the element's fields
            // stay at their defaults until the load methods fill them.
            return TagsToLWElements[loader.CurrentElementTagName](ownerExpression);
        }

        internal static LightweightElement CreateElementDuringLoad(IUndoDeserializer reader, string tagName, LightweightExpression ownerExpression)
        {
            // Unlike the XML overload, the caller supplies the tag name, and the reader is passed
            // on so the element reads its identifier and data.
            return TagsToUndoLWElements[tagName](reader, ownerExpression);
        }
        #endregion
        /// <summary>
        /// Gives the atom that merge comparison uses for this element; TextElement, for example,
        /// uses its text as both display value and value.
        /// </summary>
        internal abstract LCSAtom AsLCSAtom { get; }

        public LightweightExpression OwnerLightweightExpression { get { return this.owner; } }

        /// <summary>
        /// The identifier is built on first use from the owner, unless an undo reader already
        /// supplied it.
        /// </summary>
        public IObjectIdentifier Id {
            get {
                if (this.id == null) {
                    this.id = new LightweightElementIdentifier(this.owner);
                }
                return this.id;
            }
        }

        #region Serialization

        public abstract string TagName { get; }

        /// <summary>
        /// The mapper lets a clone point at different model objects; TextElement has none, so it
        /// ignores it.
        /// </summary>
        public abstract LightweightElement CreateClone(Func<AbstractObject, AbstractObject> mapper);

        // Undo
        public virtual void Serialize(IBinarySerializer writer) {
            // The identifier is written only for undo, so ordinary binary saves leave it out; undo
            // reads must follow this order.
            if (writer.ForUndo)
            {
                Id.Serialize(writer);
            }
        }

        // Load XML
        public virtual void LoadChildren(IXmlDeserializer loader) { }

        public void LoadPropertyElements(IObjectAttributeReader loader) {}
        /// <summary>
        /// Subclasses override this, call base, then read their own attributes, as TextElement does
        /// with its text.
        /// </summary>
        public virtual void LoadPropertyAttributes(IObjectAttributeReader loader) {}

        // Save XML
        public virtual void SaveChildren(IXmlSerializer saver) { }
        protected void SaveChildElement(IXmlSerializer saver, LightweightElement child) { }
        protected virtual void LoadElements(Queue<LightweightElement> childElements) { }

        public void SavePropertyElements(IXmlSerializer saver) { }
        /// <summary>
        /// Paired with LoadPropertyAttributes; attributes written here must be the ones read there.
        /// </summary>
        public virtual void SavePropertyAttributes(IXmlSerializer saver) { }

        #endregion

        #region Undoable Control

        /// <summary>
        /// Also used by ToString, so an element prints as its text.
        /// </summary>
        public abstract string Text { get; }

        /// <summary>
        /// Newness follows the owning expression and cannot be set on an element.
        /// </summary>
        bool ITrackableObject.New {
            get { return ((ITrackableObject)OwnerLightweightExpression).New; }
            // Any attempt to set newness throws, whatever the value.
            set { throw new InvalidOperationException(); }
        }

        #endregion

        public override string ToString() {
            return Text;
        }

        /// <summary>
        /// A lazily built Id uses whatever owner is set at the time of its first read.
        /// </summary>
        internal virtual void SetOwner(LightweightExpression owner) {
            this.owner = owner;
        }
    }
}
