/*
 * Reads model objects from an XElement tree. The base deserializer walks child elements by moving
 * CurrentElement, and these overrides answer every property lookup relative to that current
 * element. Single elements and repeated elements are found by the property's Name. Child
 * collections are found either under an aggregator element or directly under the current element.
 * Loading from a separate fragment is not supported by this reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;

namespace ServiceStudio.Serialization
{
    abstract class BaseXElementXmlDeserializer : BaseXmlDeserializer<XElement>
    {
        public override string CurrentElementTagName
        {
            // Only the local name is returned, so a namespace on the element does not change the
            // tag the base class uses to pick the object kind.
            get { return CurrentElement.Name.LocalName; }
        }

        protected override string InnerGetAttributeString(IPropertyMetadata property)
        {
            return this.CurrentElement.GetAttribute(property.Name);
        }

        protected override string InnerGetElementString(IPropertyMetadata property)
        {
            XElement elem = this.CurrentElement.Element(property.Name);
            // A missing element yields null rather than an empty string, so callers can tell
            // absence from an empty value.
            return ((elem != null) ? elem.Value : null);
        }

        public override string[] GetElementValues(IPropertyMetadata property)
        {
            // Returns every child element with that name in document order. If there are none, the
            // result is an empty array, not null.
            return this.CurrentElement.Elements(property.Name).Select(elem => elem.Value).ToArray();
        }

        public override string GetElementValue()
        {
            // XElement.Value joins all descendant text, so text inside nested elements is
            // included.
            return this.CurrentElement.Value;
        }

        public override void LoadChildren<Type>(string aggregatorTagName, Func<Type> constructor)
        {
            // An empty aggregator name means the children are the direct child elements of the
            // current one. Otherwise they sit under the first child element with that name.
            if (StringUtils.IsEmpty(aggregatorTagName))
                LoadChildren(elem => elem.Elements(), constructor);
            else
                LoadChildren(elem => elem.Element(aggregatorTagName).Elements(), constructor);
            }

        public override void LoadChildren(AbstractObject parent, CollectionIndex collectionIndex)
        {
            // The collection's children sit under the element named after its index; a missing
            // element throws, like a missing aggregator tag above.
            string collectionTagName = collectionIndex.ToString();
            LoadChildren(parent, elem => elem.Element(collectionTagName).Elements());
        }

        public override void LoadChildrenInSeparateFragment<Type>(string fragment, Func<Type> constructor)
        {
            // Fragments are not supported by this reader; every call throws.
            throw new InvalidOperationException();
        }

        public override System.Collections.Generic.IEnumerable<KeyValuePair<string, string>> GetAttributes()
        {
            // Each attribute is reported by its local name and value, in document order, with
            // namespace prefixes dropped.
            return this.CurrentElement.Attributes().Select(a => new KeyValuePair<string, string>(a.Name.LocalName, a.Value));
        }
    }
}
