/*
 * Reads a child placeholder entry from an XML element into a property of its owning object
 * definition, removing the name, group and modelFeature attributes and rejecting any attribute
 * left over. Its descriptor is C# source text that refers to the owner's child of the same name by
 * that child's collection index and name.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Text;
using BridaNia.RuntimeCommon;

namespace CodeGeneration {
    public class ChildPlaceholder : IProperty {
        public string Name { get; private set; }
        public string GroupName { get; private set; }

        public bool IsUserVisible { get {return true;}}
        public bool IsVisibleInProperties { get { return true; } }
        public bool IsBuiltinProperty { get { return false; } }
        /// <summary>
        /// Looks up the owner's child by Name on every read, so the text follows whatever child the
        /// owner holds at that moment.
        /// </summary>
        public string PropertyDescriptor { get { return GeneratePropertyDescriptor(Owner.GetChild(Name)); }}

        internal static string GeneratePropertyDescriptor(Child child) {
            // For example, index 2 and collection name "Items" give new
            // ChildrenWrapperPropertyDescriptor(2, "Items").
            return "new ChildrenWrapperPropertyDescriptor(" + child.CollectionIndex + ", \"" + child.CollectionName + "\")";
        }

        public ObjectDefinition Owner { get; private set; }

        public ChildPlaceholder(XElement elem, ObjectDefinition owner) {
            Owner = owner;

            Name = elem.GetString("name");
            // Each recognized attribute is removed after reading, so the leftover check below
            // finds only unknown ones.
            elem.RemoveAttribute("name");

            GroupName = elem.GetString("group");
            elem.RemoveAttribute("group");

            ModelFeature = elem.GetString("modelFeature");
            elem.RemoveAttribute("modelFeature");

            if(StringUtils.IsEmpty(Name)) throw new InvalidOperationException("Name must be defined for child placeholder in object " + owner.Name);

            if(elem != null) {
                var attr = elem.Attributes().FirstOrDefault();
                if(attr != null) throw new InvalidOperationException("Unknown attribute for child placeholder " + owner.Name + "." + Name + ": " + attr.Name);
            }

        }


        public string PropertyMetadata { get { return ""; } }

        public bool IsOverridable {  get {  return false; } }
        public bool IsAnyExpression { get { return false; } }
        public bool IsAnyObject { get { return false; } }
        public bool IsAnyObjectPreviousValue {get { return false; } }
        public string ModelFeature { get; private set; }

    }

}
