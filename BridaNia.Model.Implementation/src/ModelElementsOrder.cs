/*
 * Decides which XML model elements have their child order fixed, and moves given sibling elements
 * into a required order. Subclasses supply the order table, the version Guids, the children to
 * auto-create and the singleton collection names. ExcludeElementFromFixOrder reads those singleton
 * names. The static helpers edit the passed XML tree in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation
{
    public abstract class ModelElementsOrder
    {
        private const string ExcludeElementFromFixOrderMethodName = "ExcludeElementFromFixOrder";

        /// <summary>
        /// The tag of a fragment's root element, whose children keep their order free
        /// (Oml.OmlModelExtensions passes it to ExcludeElementFromFixOrder).
        /// </summary>
        public const string XmlTagSourceObjectKey = "Fragment";

        public abstract IDictionary<string, string[]> Order { get; }
        public abstract Guid ElementsOrderVersion { get; }
        public abstract Guid CompilationUnitsListVersion { get; }
        public abstract IDictionary<string, ChildToAutoCreate[]> ChildrenToAutoCreate { get; }
        protected abstract HashSet<string> SingletonCollections { get; }
        public static readonly HashSet<string> ExcludedElementsAndChildrenFromFixOrder =
            new HashSet<string>{CollectionIndex.ActionAggregate.ToString(), CollectionIndex.Roles.ToString(),
            CollectionIndex.ExceptionHandlers.ToString(), CollectionIndex.PlatformDllLinks.ToString()};
        public static readonly string TextResourcesSubElementName = CollectionIndex.TextResources.ToString();

        public bool ExcludeElementFromFixOrder(string eSpaceFragmentTagName, XElement elem, bool isSignature)
        {
            if (isSignature)
            {
                // Ancestors starts at the parent, so the parent is position 0. A Signature
                // grandparent sits at position 1, which is odd, so the method returns true.
                int indexOfFirstSignatureInParentChain = elem.Ancestors().IndexOf(e => e.Name.LocalName == "Signature");
                if (indexOfFirstSignatureInParentChain >= 0 && indexOfFirstSignatureInParentChain % 2 != 0)
                    return true;

                // A single child of the same type as its parent
                if (elem.Elements().IsSingle())
                {
                    // Single() throws unless there is exactly one child, so it relies on the
                    // IsSingle check above.
                    var singleChild = elem.Elements().Single();
                    if (singleChild != null && singleChild.Name == elem.Name)
                        return true;
                }
                return false;
            }

            // Elements with attribute Ref or Hash are not excluded
            if (!elem.GetAttribute((XName) "Ref").IsEmpty() || !elem.GetAttribute((XName) "Hash").IsEmpty())
                return false;

            // Each of these cases returns false: a root element, a direct child of a same-named
            // parent, a singleton collection, a parent carrying IsDefault, the fragment root, or
            // one of the three property-value collections.
            if (elem.Parent == null || elem.Parent.Name == elem.Name || SingletonCollections.Contains(elem.Parent.Name.LocalName)
                || elem.Parent.GetAttribute((XName)"IsDefault") != null
                || elem.Parent.Name == (XName)eSpaceFragmentTagName
                || elem.Name.LocalName == CollectionIndex.ScreenProperties.ToString() || elem.Name.LocalName == CollectionIndex.ScreenExtendedPropertyValues.ToString()
                || elem.Name.LocalName == CollectionIndex.EntityExtendedPropertyValues.ToString())
                return false;

            // The checks are case-sensitive. For example, an element named "orderaggregate" under
            // "order" returns false, because its name contains both "aggregate" and its parent's
            // name.
            if (!elem.Parent.Name.LocalName.Contains("aggregate") && elem.Name.LocalName.Contains("aggregate")
                && elem.Name.LocalName.Contains(elem.Parent.Name.LocalName))
                return false;

            if (elem.GetAttribute((XName)"ExcludeFromFixOrder") == "True")
                return false;

            // This is reached only when no rule above returned false.
            return true;
        }


        /// <summary>
        /// Each later element that sits before elements[i] is moved directly after it. For example,
        /// with the document order C,B,A and the call (A,B,C), the order goes to C,A,B, then A,C,B,
        /// then A,B,C.
        /// </summary>
        public static void EnsureOrder(XElement parent, params XElement[] elements)
        {
            for (int iToMove = 0; iToMove < elements.Length - 1; iToMove++)
            {
                for (int iDestination = iToMove + 1; iDestination < elements.Length; iDestination++)
                {
                    if (elements[iDestination].IsBefore(elements[iToMove]))
                    {
                        var elementToMove = elements[iDestination];
                        elementToMove.Remove();
                        elements[iToMove].AddAfterSelf(elementToMove);
                    }
                }
            }
        }

        public static void EnsureAutoCreatedChildrenExist(XElement parent, ChildToAutoCreate[] childrenToAutoCreate)
        {
            foreach (var child in childrenToAutoCreate)
            {
                var collection = parent.Element(child.CollectionIndex.ToString());
                // The first existing child is reused, otherwise a new one is added. The collection
                // element must already exist, because Element returns null when it is absent.
                var childParent = collection.Elements().FirstOrDefault() ?? collection.AddElement(child.OmlTagName);
                childParent.SetAttributeValue("Reserved", true);
            }
        }
    }
}
