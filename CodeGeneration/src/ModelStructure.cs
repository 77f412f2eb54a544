/*
 * Supplies the property-description types used by code generation, the XML parsing for them, and
 * the XML helpers they rely on. Two IProperty implementations either wrap an existing Property
 * under another name and descriptor, or are read from an XML element and ask the owner's real
 * property, looked up by name, for most answers. RuntimeProperty reads its definition from
 * attributes, validates it, and records its name in the shared
 * ModelDefinition.RuntimePropertyNames table. It then emits C# source fragments as strings, built
 * from Owner, context and OwnerESpace, for generated code. StaticDeserializationPropertyMapper
 * turns runtime type names into reader-method names. The extension classes read typed attribute
 * values with defaults and rebuild elements under new names or namespaces.
 */
using System.Xml.Linq;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Checker;
using BridaNia.ObjectKeys;
using Constants = BridaNia.RuntimeCommon.Constants;
using BridaNia.MetaModel;

namespace CodeGeneration
{
    /// <summary>
    /// Wraps a Property so it can be shown under another name and descriptor; only Name and
    /// PropertyDescriptor come from the settable properties, and every other IProperty member reads
    /// the wrapped property.
    /// </summary>
    public class AlternatePropertyDescriptorsForDisplay : IProperty
    {
        /// <summary>
        /// Name and PropertyDescriptor map to PropertyName and FieldName, so they stay null until
        /// those setters are used.
        /// </summary>
        public string Name { get { return PropertyName; } }
        public string PropertyDescriptor { get { return FieldName; } }
        /// <summary>
        /// With a null argument, every forwarding member below throws NullReferenceException when
        /// read.
        /// </summary>
        private Property originalProperty;
        public string ClassName { get; set; }
        public string FieldName { get; set; }
        public string PropertyName { get; set; }
        public string ExtraParamsForConstructor { get; set; }
        public AlternatePropertyDescriptorsForDisplay(Property originalProperty)
        {
            this.originalProperty = originalProperty;
        }
        public ObjectDefinition Owner { get { return this.originalProperty.Owner; } }
        public bool IsUserVisible { get { return this.originalProperty.IsUserVisible; } }
        public bool IsVisibleInProperties { get { return this.originalProperty.IsVisibleInProperties; } }
        public bool IsBuiltinProperty { get { return originalProperty.IsBuiltinProperty; } }
        public string PropertyMetadata { get { return originalProperty.PropertyMetadata; } }
        public bool IsOverridable { get { return originalProperty.IsOverridable; } }
        public bool IsAnyExpression { get { return originalProperty.IsAnyExpression; } }
        public bool IsAnyObject { get { return this.originalProperty.IsAnyObject; } }
        public bool IsAnyObjectPreviousValue { get { return this.originalProperty.IsAnyObjectPreviousValue; } }
    }

    /// <summary>
    /// Stands in for an owner's property declared again in XML; visibility is fixed to true, and
    /// the remaining metadata is fetched from Owner.GetProperty(Name) on each read rather than
    /// stored.
    /// </summary>
    public class PropertyPlaceholder : IProperty
    {
        public string Name { get; private set; }
        public ObjectDefinition Owner { get; private set; }
        public bool IsUserVisible { get { return true; } }
        public bool IsVisibleInProperties { get { return true; } }
        /// <summary>
        /// Built from Name, e.g. "Label" gives "LabelPropertyDescriptor".
        /// </summary>
        public string PropertyDescriptor { get { return Name + "PropertyDescriptor"; } }
        public bool IsBuiltinProperty { get { return Owner.GetProperty(Name).IsBuiltinProperty; } }

        /// <summary>
        /// Each recognised attribute is read and then removed from the element passed in, which is
        /// modified, so any attribute still present afterwards is unknown and rejected.
        /// </summary>
        public PropertyPlaceholder(XElement elem, ObjectDefinition owner)
        {
            this.Owner = owner;
            Name = elem.GetString("name");
            elem.RemoveAttribute("name");
            this.ModelFeature = elem.GetString("modelFeature");
            elem.RemoveAttribute("modelFeature");
            this.SkipModelFeatureTracking = elem.GetBoolean("skipModelFeatureTracking");
            elem.RemoveAttribute("skipModelFeatureTracking");

            // Name is checked only after the attribute has been consumed; the message names the
            // owner, since the placeholder has no name.
            if (Name.IsEmpty()) {
                throw new InvalidOperationException("Name must be defined for property placeholder in object " + owner.Name);
            }

            if (elem != null)
            {
                // Only the first leftover attribute is reported, e.g. a stray "x" on Order.Total
                // gives "...property placeholder Order.Total: x".
                XAttribute first = elem.Attributes().FirstOrDefault();
                if (first != null)
                {
                    throw new InvalidOperationException("Unknown attribute for property placeholder " + owner.Name + "." + Name + ": " + first.Name);
                }
            }
        }

        public string PropertyMetadata { get { return Owner.GetProperty(Name).PropertyMetadata; } }
        public bool IsOverridable { get { return Owner.GetProperty(Name).IsOverridable; } }
        public bool IsAnyExpression { get { return Owner.GetProperty(Name).IsAnyExpression; } }
        public bool IsAnyObject { get { return Owner.GetProperty(Name).IsAnyObject; } }
        public bool IsAnyObjectPreviousValue { get { return Owner.GetProperty(Name).IsAnyObjectPreviousValue; } }
        /// <summary>
        /// Null when the modelFeature attribute is absent, as with skipModelFeatureTracking giving
        /// false.
        /// </summary>
        public string ModelFeature { get; private set; }
        public bool SkipModelFeatureTracking { get; private set; }
    }

    /// <summary>
    /// A runtime property parsed from XML, whose getters emit C# source text for generated code
    /// rather than values.
    /// </summary>
    public class RuntimeProperty
    {
        /// <summary>
        /// Taken from runtimeType; the constructor allows it to be null only when
        /// OverridesGetScopeEntryType is set.
        /// </summary>
        public readonly string PropertyType;
        private readonly string compilerPropertyType;
        private readonly bool overridesExcludeFromScope;
        public readonly string Name;
        public readonly bool IsReadOnly;
        public readonly bool OverridesGetScopeEntryType;
        public readonly bool OverridesIsReadOnly;
        public readonly bool IsFunction;
        public readonly string TypeDependsOnExpression;
        public readonly string TypeDependsOnProperty;
        public readonly bool ExposeInside;
        public readonly ObjectDefinition Owner;

        /// <summary>
        /// Writes Name under its own key in the static ModelDefinition.RuntimePropertyNames by
        /// indexer assignment, so a repeated name, from any owner, writes the same entry again
        /// instead of throwing.
        /// </summary>
        private void UpdateModelConstants(ObjectDefinition ownerObj)
        {
            ModelDefinition.RuntimePropertyNames[Name] = Name;
        }

        /// <summary>
        /// e.g. Name "Count" gives "rpCount".
        /// </summary>
        public string FieldName { get { return "rp" + Name; } }

        public string CompilerPropertyType
        {
            get
            {
                // With no compilerRuntimeType attribute this is "TypeKind.Object"; with "Text" it
                // is "TypeKind.Text".
                return compilerPropertyType == null ? "TypeKind.Object" : "TypeKind." + compilerPropertyType;
            }
        }

        public string IsReadOnlyCode
        {
            get
            {
                // With the override, e.g. Name "Count", this emits
                // "Owner.CountIsReadOnly(context)"; otherwise the fixed flag is rendered as
                // source.
                return OverridesIsReadOnly ? "Owner." + Name + "IsReadOnly(context)" : IsReadOnly.ToSourceCode();
            }
        }

        /// <summary>
        /// Boolean attributes default to false and string ones to null when absent; unlike
        /// PropertyPlaceholder, attributes are not removed and unknown ones are not rejected.
        /// </summary>
        public RuntimeProperty(XElement elem, ObjectDefinition owner)
        {
            Owner = owner;
            Name = elem.GetString("name");
            IsReadOnly = elem.GetBoolean("isReadOnly");
            overridesExcludeFromScope = elem.GetBoolean("overridesExcludeFromScope");
            OverridesGetScopeEntryType = elem.GetBoolean("overridesGetScopeEntryType");
            OverridesIsReadOnly = elem.GetBoolean("overridesIsReadOnly");
            ExposeInside = elem.GetBoolean("exposeInside");
            IsFunction = elem.GetBoolean("isFunction");
            TypeDependsOnExpression = elem.GetString("typeDependsOnExpression");
            TypeDependsOnProperty = elem.GetString("typeDependsOnProperty");
            PropertyType = elem.GetString("runtimeType");
            compilerPropertyType = elem.GetString("compilerRuntimeType");

            // A type can follow either another property or an expression, not both.
            if(!TypeDependsOnProperty.IsEmpty() && !TypeDependsOnExpression.IsEmpty()) {
                throw new InvalidOperationException("RuntimeProperty '" + owner.Name + "." + Name +
                    "' can not depend both on expression '" + TypeDependsOnExpression + "' and on property + '" + TypeDependsOnProperty + "'");
            }

            // The type may be omitted only when the owner supplies it through Get<Name>Type; the
            // check is for null, so an empty runtimeType attribute passes.
            if (this.PropertyType == null && !this.OverridesGetScopeEntryType)
                throw new InvalidOperationException("RuntimeProperty '" + owner.Name + "." + Name + "' does not have the type defined");

            // Runs only after both checks pass, so a rejected definition never enters the shared
            // name table.
            UpdateModelConstants(owner);

        }

        public string ExcludeFromScopeCondition
        {
            get
            {
                // Emits a statement prefix with a trailing space, e.g. "if
                // (!Owner.ExcludeItemsFromScope(context)) " for Name "Items"; the empty string
                // leaves the following statement unconditional.
                return overridesExcludeFromScope ? "if (!Owner.Exclude" + Name + "FromScope(context)) " : string.Empty;
            }
        }

        public void Init()
        {
            // Does nothing unless the type follows another property, and it has an effect only
            // when Init is called, not at construction.
            if (!TypeDependsOnProperty.IsEmpty())
            {
                Owner.ImplementedInterfaces.Add("IObjectWithTypeDependentOnRecordDefinition");
            }
        }

        public string Type
        {
            get
            {
                // The owner's override wins over every other type setting.
                if (this.OverridesGetScopeEntryType)
                {
                    return "() => Owner.Get" + Name + "Type(context)";
                }

                // For list and record kinds a null-coalescing fallback is appended to the
                // dependent-type lambdas below; PropertyType is compared with TypeKind member
                // names as strings.
                string nullCoalesceEmptyRecListForUnknownExpand = null;
                if (PropertyType == TypeKind.RecordList.ToString())
                {
                    nullCoalesceEmptyRecListForUnknownExpand = " ?? OwnerESpace.GetUnknownRecordListType()";
                }
                else if (PropertyType == TypeKind.List.ToString())
                {
                    nullCoalesceEmptyRecListForUnknownExpand = " ?? OwnerESpace.GetUnknownListType()";
                }
                else if (PropertyType == TypeKind.Record.ToString())
                {
                    nullCoalesceEmptyRecListForUnknownExpand = " ?? OwnerESpace.GetUnknownRecordType()";
                }

                if (!this.TypeDependsOnProperty.IsEmpty())
                {
                    // e.g. TypeDependsOnProperty "Source" with PropertyType "RecordList" gives "()
                    // => Owner.Source ?? OwnerESpace.GetUnknownRecordListType()".
                    return "() => Owner." + this.TypeDependsOnProperty + nullCoalesceEmptyRecListForUnknownExpand;
                }

                if (!this.TypeDependsOnExpression.IsEmpty())
                {
                    // e.g. expression "Value" with PropertyType "List" gives "() =>
                    // ScopeUtils.GetTypeDependingOnExpression(context, Owner.Value, TypeKind.List)
                    // ?? OwnerESpace.GetUnknownListType()".
                    return "() => ScopeUtils.GetTypeDependingOnExpression(context, Owner." + this.TypeDependsOnExpression + ", TypeKind." + PropertyType + ")" + nullCoalesceEmptyRecListForUnknownExpand;
                }

                // A fixed type is emitted as a plain TypeKind member with no lambda and no
                // fallback, e.g. "TypeKind.Integer".
                return "TypeKind." + PropertyType;
            }
        }

        public string GetConstantName(ObjectDefinition ownerObj)
        {
            // Joins the owner's full name and the property name, each passed through
            // WithoutInvalidChars, with an underscore.
            return ownerObj.FullName.WithoutInvalidChars() + "_" + Name.WithoutInvalidChars();
        }
    }


    /// <summary>
    /// Supplies, through the overrides below, the reader-method names for the inherited
    /// PropertyMapper&lt;string&gt;; the private constructor leaves Instance as the single
    /// instance.
    /// </summary>
    public class StaticDeserializationPropertyMapper : PropertyMapper<string>
    {
        private StaticDeserializationPropertyMapper() { }

        public static readonly StaticDeserializationPropertyMapper Instance = new StaticDeserializationPropertyMapper();

        /// <summary>
        /// A two-argument overload, not an override: only strings saved as element content get
        /// GetElementString, and every other case, including strings saved as attributes, goes to
        /// the inherited Map.
        /// </summary>
        public string Map(string runtimeType, bool isSavedAsElement)
        {
            if (runtimeType == "string" && isSavedAsElement)
                return "GetElementString";
            return base.Map(runtimeType);
        }

        protected override string GetBinary()
        {
            // Binary data is always read from element content.
            return "GetElementBinary";
        }

        protected override string GetBoolean()
        {
            return "GetBoolean";
        }

        protected override string GetDateTime()
        {
            return "GetDateTime";
        }

        protected override string GetEnum()
        {
            // Enum values are read with the integer reader.
            return GetInteger();
        }

        protected override string GetGuid()
        {
            return "GetGuid";
        }

        protected override string GetInteger()
        {
            return "GetInteger";
        }

        protected override string GetLongInteger()
        {
            return "GetLongInteger";
        }

        protected override string GetKey()
        {
            return "GetKey";
        }

        protected override string GetNullableInteger()
        {
            return "GetNullableInteger";
        }

        protected override string GetNullableLongInteger()
        {
            return "GetNullableLongInteger";
        }

        protected override string GetString()
        {
            return "GetString";
        }

        protected override string GetHash()
        {
            return "GetHash";
        }
        protected override string GetCultureInfo()
        {
            return "GetCultureInfo";
        }

        protected override string GetPreviousValue()
        {
            return "GetPreviousValue";
        }

        protected override string GetObject()
        {
            return "GetObject";
        }
    }

    /// <summary>
    /// Typed attribute readers: an absent attribute yields null, false, 0 or the given default,
    /// while a present but malformed value makes bool.Parse, int.Parse, float.Parse or Enum.Parse
    /// throw.
    /// </summary>
    public static class XmlCodeGenerationExtensions
    {
        public static string GetString(this XElement element, XName name)
        {
            return element.GetAttribute(name);
        }

        public static string GetString(this XElement elem, XName name, string defaultValue)
        {
            XAttribute att = elem.Attribute(name);
            if (att != null)
                return att.Value;
            return defaultValue;
        }

        /// <summary>
        /// bool.Parse ignores case, so "True" and "false" both parse; any other text throws
        /// FormatException.
        /// </summary>
        public static bool GetBoolean(this XElement elem, XName name)
        {
            return elem.GetBoolean(name, false);
        }

        /// <summary>
        /// Unlike GetBoolean, an absent attribute (null) can be told apart from an explicit
        /// "false".
        /// </summary>
        public static bool? GetNullableBoolean(this XElement elem, XName name)
        {
            XAttribute att = elem.Attribute(name);
            if (att == null)
                return null;
            return bool.Parse(att.Value);
        }
        public static bool GetBoolean(this XElement elem, XName name, bool defaultValue)
        {
            XAttribute att = elem.Attribute(name);
            if (att != null)
                return bool.Parse(att.Value);
            return defaultValue;
        }

        public static int GetInteger(this XElement elem, XName name)
        {
            XAttribute att = elem.Attribute(name);
            // Parsed with the shared integer format provider; an absent attribute yields 0, the
            // same as "0", so GetNullableInteger is needed to tell them apart.
            if (att != null)
                return int.Parse(att.Value, BridaNia.RuntimeCommon.Constants.IntegerFormatProvider);
            return 0;
        }

        public static int? GetNullableInteger(this XElement elem, XName name)
        {
            XAttribute att = elem.Attribute(name);
            if (att == null)
                return null;
            return int.Parse(att.Value, BridaNia.RuntimeCommon.Constants.IntegerFormatProvider);
        }

        public static float GetFloat(this XElement elem, XName name)
        {
            XAttribute att = elem.Attribute(name);
            if (att != null)
                return float.Parse(att.Value, BridaNia.RuntimeCommon.Constants.DoubleFormatProvider);
            return 0;
        }

        public static EnumType GetEnum<EnumType>(this XElement elem, XName name, EnumType defaultValue)
        {
            XAttribute att = elem.Attribute(name);
            if (att != null)
                return (EnumType)Enum.Parse(typeof(EnumType), att.Value);
            return defaultValue;
        }
    }
    public static class XmlExtensions
    {
        /// <summary>
        /// Matched against the attribute's local name, so only the default namespace declaration is
        /// dropped; a prefixed xmlns:p declaration has local name "p" and is kept.
        /// </summary>
        public const string XmlNamespaceAttributeName = "xmlns";

        /// <summary>
        /// Appends a flat signature of an element with no separators: name, attributes sorted by
        /// name, child elements recursively, then its text, e.g. &lt;p b="2" a="1"/&gt; gives
        /// "pa1b2".
        /// </summary>
        public static void AppendElement(StringBuilder builder, XElement elem)
        {
            // An element with more than one direct text node, such as text on both sides of a
            // child element, makes SingleOrDefault throw.
            XText textValue = elem.Nodes().OfType<XText>().SingleOrDefault();

            // An element with no attributes, children or text adds nothing, not even its name.
            if ((!elem.HasAttributes) && (!elem.HasElements) && (textValue == null))
            {
                return;
            }

            builder.Append(elem.Name);
            // Sorting makes the output independent of attribute order in the source.
            foreach (XAttribute child in elem.Attributes().OrderBy(attr => attr.Name.ToString()))
            {
                builder.Append(child.Name);
                builder.Append(child.Value);
            }
            foreach (XElement child in elem.Elements())
            {
                AppendElement(builder, child);
            }
            if (textValue != null)
            {
                builder.Append(textValue.Value);
            }
        }


        public static bool HasAttribute(this XElement element, XName name)
        {
            return element.Attribute(name) != null;
        }
        public static string GetAttribute(this XElement element, XName name)
        {
            XAttribute att = element.Attribute(name);
            if (att != null)
                return att.Value;
            return null;
        }
        
        /// <summary>
        /// Returns the value of the first listed name that is present; a present but empty
        /// attribute counts and stops the search.
        /// </summary>
        public static string GetAttribute(this XElement element, params XName[] names) {
            string attribute;
            foreach(XName name in names) {
                attribute = element.GetAttribute(name);
                if (attribute != null)
                    return attribute;
            }

            return null;
        }

        /// <summary>
        /// Builds a new element under newName, puts it in the original's place when attached, and
        /// copies attributes (except the default xmlns) and child nodes; child names keep their own
        /// namespaces.
        /// </summary>
        public static XElement RenameTo(this XElement element, XName newName)
        {
            XElement renamedElem = new XElement(newName);

            // Replacement happens before copying, so the original leaves the tree; attributes and
            // nodes still parented by it are cloned when added.
            if (element.Parent != null)
                element.ReplaceWith(renamedElem);
            //add attributes ignoring namespace ones
            foreach (var attribute in element.Attributes().Where(attr => attr.Name.LocalName != XmlNamespaceAttributeName))
            {
                renamedElem.Add(attribute);
            }
            //and contents as well
            foreach (var node in element.Nodes())
            {
                renamedElem.Add(node);
            }
            return renamedElem;
        }

        public static XElement AddElement(this XElement parent, XName name, params object[] children)
        {
            XElement newElem = new XElement(name);
            parent.Add(newElem);
            // Children are added after the new element is attached to the parent.
            newElem.Add(children);
            return newElem;
        }

        public static XElement AddElement(this XElement parent, XElement child)
        {
            parent.Add(child);
            return child;
        }
        public static XAttribute AddAttribute(this XElement parent, XName name, object value)
        {
            // Adding a second attribute with the same name to an element throws.
            XAttribute newAttrib = new XAttribute(name, value);
            parent.Add(newAttrib);
            return newAttrib;
        }

        /// <summary>
        /// Returns the child element with the given name, creating and adding it first when it does not exist.
        /// </summary>
        public static XElement GetOrCreateElement(this XElement parent, XName name)
        {
            XElement newElem = parent.Element(name);
            if (newElem == null)
            {
                newElem = new XElement(name);
                parent.Add(newElem);
            }
            return newElem;
        }

        public static XStreamingElement AddElement(this XStreamingElement parent, XName name, params object[] children)
        {
            XStreamingElement newElem = new XStreamingElement(name);
            parent.Add(newElem);
            newElem.Add(children);
            return newElem;
        }

        public static void AddAttribute(this XStreamingElement parent, XName name, object value)
        {
            parent.Add(new XAttribute(name, value));
        }

        public static void RemoveAttribute(this XElement element, XName name)
        {
            // A null value removes the attribute and does nothing when it is absent.
            element.SetAttributeValue(name, null);
        }

        public static XElement ChangeNamespace(this XElement element, string newNameSpace)
        {
            // Rebuilds the whole subtree under the new namespace and swaps it into the parent when
            // attached; the original element is not changed in place.
            XElement newElem = InnerChangeNamespace(element, newNameSpace);
            if (element.Parent != null)
                element.ReplaceWith(newElem);
            return newElem;
        }

        private static XElement InnerChangeNamespace(XElement element, string newNameSpace)
        {
            string localName = element.Name.LocalName;
            // An empty namespace gives names with no namespace.
            XElement renamedElem = new XElement(newNameSpace.IsEmpty() ? XName.Get(localName) : XName.Get(localName, newNameSpace));

            // Attribute names are copied unchanged; only element names get the new namespace.
            foreach (var attribute in element.Attributes().Where(attr => attr.Name.LocalName != XmlNamespaceAttributeName))
            {
                renamedElem.Add(attribute);
            }
            foreach (var node in element.Nodes())
            {
                if (node.NodeType == System.Xml.XmlNodeType.Element)
                {
                    // Child elements are rebuilt recursively; text, comments and other nodes are
                    // copied as they are.
                    renamedElem.Add(InnerChangeNamespace((XElement)node, newNameSpace));
                }
                else
                {
                    renamedElem.Add(node);
                }
            }
            return renamedElem;
        }

        /// <summary>
        /// If name is not a valid xml name an exception will be throw
        /// </summary>
        /// <param name="name">the string to check</param>
        public static void MustBeAValidXmlName(this String name)
        {
            // Names for which IsEmpty holds are accepted without checking.
            if (name.IsEmpty()) return;
            try
            {
                System.Xml.XmlConvert.VerifyName(name);
            }
            catch (System.Xml.XmlException)
            {
                // XmlConvert.VerifyName's XmlException is replaced by an InvalidOperationException
                // that quotes the name.
                throw new InvalidOperationException("'" + name + "' is not a valid xml name");
            }
        }
    }
}
