/*
 * Models a compound reference inside a lightweight expression as an ordered list of child
 * elements, which may be plain references, text or further compounds. Its text is the children's
 * texts joined in order. Its merge atom comes from its last direct reference child. Binary
 * serialization writes a child count, then each child's tag name followed by its data, and the
 * reader constructor consumes exactly that layout. XML loading and saving go through the
 * child-list helpers of the loader and saver. The recursive helpers flatten nested compounds so
 * that callers can search all references or all leaf elements.
 */
using BridaNia.MetaModel;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.LightweightExpressions
{
    public class LightweightCompoundReferenceElement : LightweightElement
    {
        internal LightweightCompoundReferenceElement(LightweightExpression owner) : base(owner)
        {
            this.ChildrenElements = new List<LightweightElement>();
        }

        public IList<LightweightElement> ChildrenElements = new List<LightweightElement>();

        public LightweightCompoundReferenceElement(IList<LightweightElement> childrenElements)
        {
            this.ChildrenElements = childrenElements;
        }

        /// <summary>
        /// Builds a fresh list and deep-copies each child through its own CreateClone, so nested
        /// compounds and references are copied with the same object mapper. The copy never shares
        /// child instances with the source list.
        /// </summary>
        public LightweightCompoundReferenceElement(IList<LightweightElement> childrenElements, Func<AbstractObject, AbstractObject> mapper)
        {
            ChildrenElements = new List<LightweightElement>();
            foreach (LightweightElement element in childrenElements)
            {
                ChildrenElements.Add(element.CreateClone(mapper));
            }
        }

        public LightweightCompoundReferenceElement(IUndoDeserializer reader, LightweightExpression owner)
            : base(reader, owner)
        {
            // Reads the child count, then for each child a tag name that CreateElementDuringLoad
            // uses to pick the element type. This mirrors Serialize, so the two must change
            // together. A count of zero or less leaves the list empty.
            ChildrenElements = new List<LightweightElement>();
            int sizeOfChildren;
            reader.Read(out sizeOfChildren);
            string tagName;
            List<LightweightElement> elements = new List<LightweightElement>();
            while (sizeOfChildren > 0)
            {
                reader.Read(out tagName);
                elements.Add(CreateElementDuringLoad(reader, tagName, owner));
                sizeOfChildren--;
            }
            this.ChildrenElements = elements;
        }

        /// <summary>
        /// Expects at least one direct LightweightReferenceElement child, because Last() throws on
        /// an empty sequence. The atom pairs the joined text with the object referred to by the
        /// last such child, or with a null object when that reference is not an
        /// ObjectElementReference.
        /// </summary>
        internal override LCSAtom AsLCSAtom
        {
            get
            {
                global::ServiceStudio.Expressions.ObjectElementReference referenceElement = ChildrenElements.OfType<LightweightReferenceElement>().Last().Reference as global::ServiceStudio.Expressions.ObjectElementReference;
                return referenceElement != null ? new LCSAtom(Text, referenceElement.ReferedObject) : new LCSAtom(Text, (AbstractObject)null);
            }
        }

        public override string TagName
        {
            get { return "LightweightCompoundReference"; }
        }

        public override string Text
        {
            get
            {
                // Concatenates with no separator, so children with texts "A" and ".B" give "A.B".
                return String.Join("", ChildrenElements.Select(e => e.Text));
            }
        }

        public override LightweightElement CreateClone(Func<AbstractObject, AbstractObject> mapper)
        {
            var compound = new LightweightCompoundReferenceElement(ChildrenElements, mapper);
            return compound;
        }

        private void AddReference(LightweightReferenceElement reference)
        {
            if (!ChildrenElements.Contains(reference))
                ChildrenElements.Add(reference);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // The count is written before the children so the reader knows how many tag/element
            // pairs follow.
            writer.Write(ChildrenElements.Count);
            ChildrenElements.Apply(element =>
            {
                writer.Write(element.TagName);
                element.Serialize(writer);
            });
        }

        public override void LoadChildren(IXmlDeserializer loader)
        {
            base.LoadChildren(loader);
            List<LightweightElement> elements = new List<LightweightElement>();
            // Children are gathered in a local list and assigned only after loading finishes, so
            // the existing list is replaced rather than appended to.
            loader.LoadChildren(
                null,
                () => { LightweightElement ele = CreateElementDuringLoad(loader, OwnerLightweightExpression); elements.Add(ele); return ele; });
            ChildrenElements = elements;
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            saver.SaveChildren(null, ChildrenElements);
        }

        /// <summary>
        /// Passes the owner to direct children only. Nested compounds reach their own children
        /// through this same override.
        /// </summary>
        internal override void SetOwner(LightweightExpression owner)
        {
            base.SetOwner(owner);
            foreach (LightweightElement childrenElement in this.ChildrenElements)
            {
                childrenElement.SetOwner(owner);
            }
        }

        public IList<LightweightReferenceElement> GetAllReferenceElements()
        {
            return InnerGetAllReferenceElements(this.ChildrenElements);
        }

        /// <summary>
        /// Direct reference children come first, followed by those of nested compounds depth first.
        /// For children [R1, C(R2, T), R3], the result is R1, R3, R2. ToArray materializes the lazy
        /// concatenation, so the result does not change if the list is later edited.
        /// </summary>
        private IList<LightweightReferenceElement> InnerGetAllReferenceElements(IList<LightweightElement> elements)
        {
            IEnumerable<LightweightReferenceElement> allElements = elements.OfType<LightweightReferenceElement>();
            foreach (var element in elements.OfType<LightweightCompoundReferenceElement>())
            {
                allElements = allElements.Concat(InnerGetAllReferenceElements(element.ChildrenElements));
            }

            return allElements.ToArray();
        }

        public IList<LightweightElement> GetAllChildrenElements()
        {
            return InnerGetAllChildrenElements(this.ChildrenElements);
        }

        /// <summary>
        /// Replaces each compound with its flattened children and keeps every other element in
        /// place. For [R1, C(R2, T), R3], the result is R1, R2, T, R3, which keeps the textual
        /// order, unlike GetAllReferenceElements.
        /// </summary>
        private IList<LightweightElement> InnerGetAllChildrenElements(IList<LightweightElement> elements)
        {
            var result = new List<LightweightElement>();
            foreach (var element in elements)
            {
                if (element is LightweightCompoundReferenceElement)
                {
                    result.AddRange(InnerGetAllChildrenElements(((LightweightCompoundReferenceElement)element).ChildrenElements));
                }
                else
                {
                    result.Add(element);
                }
            }

            return result;
        }

        /// <summary>
        /// Lazily scans every nested reference and compares referred objects with ==. A null
        /// argument selects references for which GetObjectReference returns null.
        /// </summary>
        public IEnumerable<LightweightReferenceElement> FindElementWithReferedObject(AbstractObject refObj)
        {
            foreach (LightweightReferenceElement refElement in GetAllReferenceElements())
            {
                if (refElement.GetObjectReference() == refObj)
                    yield return refElement;
            }
        }
    }
}
