/*
 * Presents the attribute references of an entity or structure as a collection of only the visible
 * attributes, and maps collection edits onto each reference's IsVisible flag. Add and Remove never
 * insert or delete entries. They only show or hide attributes that are already listed, and they
 * throw for any other attribute. The getter delegate is called on every operation, so each call
 * reads whatever collection it returns at that moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Types;

namespace ServiceStudio.Model
{
    internal class AttributesInPreviewWrapper : ICollection<IAttributeSignature>
    {
        /// <summary>
        /// Invoked anew by each member and never cached, so a getter that returns a different
        /// collection later changes what every following call sees.
        /// </summary>
        private readonly Func<ISSCollection<AttributeReference>> m_collectionGetter;

        public AttributesInPreviewWrapper(Func<ISSCollection<AttributeReference>> collectionGetter)
        {
            m_collectionGetter = collectionGetter;
        }

        public int Count
        {
            get { return m_collectionGetter().Where(e => e.IsVisible).Count(); }
        }

        public bool IsReadOnly
        {
            get { return m_collectionGetter().IsReadOnly; }
        }

        /// <summary>
        /// Matches with == against each reference's Attribute and takes the first hit. With no hit
        /// it throws InvalidOperationException, so Add and Remove fail for attributes that the
        /// underlying collection does not contain.
        /// </summary>
        private AttributeReference GetAttributeReference(IAttributeSignature attr)
        {
            AttributeReference attributesInPreviewAttrReference =  m_collectionGetter().Where(e => e.Attribute == attr).FirstOrDefault();
            if (attributesInPreviewAttrReference == null)
            {
                throw new InvalidOperationException("Attribute "+ attr.Name + " doesn't exist in entity / structure");
            }

            return attributesInPreviewAttrReference;
        }

        public void Add(IAttributeSignature item)
        {
            // Adding an attribute that is already visible leaves it unchanged.
            GetAttributeReference(item).IsVisible = true;
        }

        public void Clear()
        {
            // Hides every reference but removes none, so a later Add can show them again.
            m_collectionGetter().Apply(e => e.IsVisible = false);
        }

        public bool Contains(IAttributeSignature item)
        {
            return m_collectionGetter().Any(e => e.Attribute == item && e.IsVisible);
        }

        public void CopyTo(IAttributeSignature[] array, int arrayIndex)
        {
            foreach (AttributeReference attributeReference in m_collectionGetter().Where(e => e.IsVisible))
            {
                // The index moves forward once per visible attribute, and nothing is checked
                // beforehand. A too-short array fails with IndexOutOfRangeException from the
                // indexing, and an Attribute that is not an IAttributeSignature fails the cast.
                array[arrayIndex++] = (IAttributeSignature)attributeReference.Attribute;
            }
        }

        public IEnumerator<IAttributeSignature> GetEnumerator()
        {
            return m_collectionGetter().Where(e => e.IsVisible).Select(e => e.Attribute).Cast<IAttributeSignature>().GetEnumerator();
        }

        public bool Remove(IAttributeSignature item)
        {
            AttributeReference attr = GetAttributeReference(item);
            // The earlier flag is returned, so removing an attribute that is listed but already
            // hidden gives false instead of throwing.
            bool isVisible = attr.IsVisible;
            attr.IsVisible = false;
            return isVisible;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
