/*
 * Fills in a model attribute of a parsed structure from an XML Schema element or attribute, each
 * either declared inline or by reference. Each method sets the name, documentation, occurrence
 * bounds and nillability, then finds the owning structure and its client through GetParent. It
 * then picks a type: a new nested structure for an inline complex type, a static entity for an
 * enumerated simple type, an existing structure found by name, or a builtin type kind. It also
 * records the original XSD type and default value in descriptor properties. The callee must
 * already be parented to a structure whose parent is a client. Referenced items that cannot be
 * resolved yet are added to unresolvedElementsByRef or unresolvedAttributesByRef, and anonymous
 * list attributes are registered in simpleTypesDictionary.
 */
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.IntegrationPlugins.Utils;
using ServiceStudio.Plugin.SOAP.Enumerations;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using System.Xml;
using System.Xml.Schema;

namespace ServiceStudio.Plugin.SOAP.Parser
{
    using System;

    /// <remarks>
    /// Main parser module
    /// </remarks>
    public partial class ImportedWSDL
    {
        #region PrivateHelpers
        private void SetAttributeProperties(ICustomStructureAttribute attribute, XmlSchemaElement element, bool inChoice = false)
        {
            // An absent minOccurs or maxOccurs string defaults to "1", which matches the XSD
            // default of exactly one occurrence.
            string minOccurencies = string.IsNullOrEmpty(element.MinOccursString) ? "1" : element.MinOccursString;
            string maxOccurrencies = string.IsNullOrEmpty(element.MaxOccursString) ? "1" : element.MaxOccursString;

            SetBaseAttributeProperties(attribute, minOccurencies, maxOccurrencies, element.Name, GetElementDocumentation(element), element.IsNillable);

            // The base properties above have already stored the declared maxOccurs, so only the
            // type assignment below treats a choice member as single-valued. For example,
            // maxOccurs "unbounded" inside a choice is recorded as unbounded but typed as a single
            // value.
            if (inChoice)
            {
                maxOccurrencies = "1";
            }

            // Both casts assume the attribute sits in a structure under a client; if it does not,
            // structure is null and the next line throws.
            ICustomStructure structure = attribute.GetParent() as ICustomStructure;
            ICustomClient client = structure.GetParent() as ICustomClient;
            TypeKind attributeTypeKind = 0;
            ICustomStructure structureType = null;
            ICustomEntity staticEntityType = null;
            var structureName = SOAPStructureDescriptor.OriginalNameProperty.GetValue(structure);
            // An anonymous structure is identified by its parent element plus its own name. For
            // example, parent "Order" and name "Item" give "Order+Item", so nested anonymous types
            // with equal names stay distinct.
            var structureParent = SOAPStructureDescriptor.IsAnonymousProperty.GetValue(structure) ? $"{SOAPStructureDescriptor.ParentElementProperty.GetValue(structure)}+{structureName}" : structureName;
            string ns = SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(structure);
            if (element.SchemaType is XmlSchemaComplexType csType)
            {
                // An inline complex type gets a new structure named after the element, in the
                // owning structure's namespace.
                XmlQualifiedName qName = new XmlQualifiedName(element.Name, ns);
                structureType = CreateStructure(client, csType, qName, KindOfXmlTag.complexType, structureParent);
                attributeTypeKind = TypeKind.Structure;
                SetAttributeType(attribute, structureType, maxOccurrencies, attributeTypeKind);
            }
            else if (element.SchemaType is XmlSchemaSimpleType sType
                     && TryHandleSimpleTypeEnumeration(client, element.Name, ns, sType, true, KindOfXmlTag.element, structureParent, out staticEntityType))
            {
                var simpleTypeDerivedBy = sType.DerivedBy;

                SetAttributeTypeWithStaticEntityType(attribute, staticEntityType, client, maxOccurrencies);
                attributeTypeKind = TypeKind.StaticRecord;
                // In this branch the default is converted and applied even when the element
                // declares none.
                var defaultValue = DefaultValuesUtils.GetDefaultValue(element.DefaultValue, attributeTypeKind, attribute);
                ((BridaNia.Model.Types.IAttribute)attribute).SetDefaultValue(defaultValue);
                SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty.SetValue(attribute, defaultValue);
            }
            else
            {
                // For a named type, an existing structure is looked up. The tag kind comes from
                // the compiled ElementSchemaType, or from the inline SchemaType when compilation
                // left it null.
                structureType = GetStructure(client, element.SchemaTypeName, GetXMLTagByXmlSchemaObject(element.ElementSchemaType ?? element.SchemaType));
                if (!(structureType is null))
                {
                    attributeTypeKind = TypeKind.Structure;
                }
                else
                {
                    // When no structure matches, the named type may still be an enumeration
                    // defined elsewhere as a top-level simpleType.
                    staticEntityType = GetStaticEntityForEnumeration(client, element.SchemaTypeName, false, KindOfXmlTag.simpleType, null);
                    if (staticEntityType != null)
                    {
                        SetAttributeTypeWithStaticEntityType(attribute, staticEntityType, client, maxOccurrencies);
                        attributeTypeKind = TypeKind.StaticRecord;
                        var defaultValue = DefaultValuesUtils.GetDefaultValue(element.DefaultValue, attributeTypeKind, attribute);
                        ((BridaNia.Model.Types.IAttribute)attribute).SetDefaultValue(defaultValue);
                        SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty.SetValue(attribute, defaultValue);
                    }
                    else
                    {
                        attributeTypeKind = GetTypeKindFromBuiltinType(element.SchemaTypeName);

                        // only use the default value defined in the attribute if it was actually defined
                        if (element.DefaultValue != null)
                        {
                            var defaultValue = DefaultValuesUtils.GetDefaultValue(element.DefaultValue, attributeTypeKind, attribute);
                            ((BridaNia.Model.Types.IAttribute)attribute).SetDefaultValue(defaultValue);
                            SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty.SetValue(attribute, defaultValue);
                        }
                        
                        // The compiled type is preferred, so a named simple type also exposes its
                        // restriction facets, not only an inline one.
                        var simpleType = element.ElementSchemaType as XmlSchemaSimpleType ?? element.SchemaType as XmlSchemaSimpleType;
                        if (simpleType != null)
                        {
                            if (simpleType.Content is XmlSchemaSimpleTypeRestriction restriction)
                            {
                                // An anonymous restriction has no type name, so the kind comes
                                // from its base. For example, an inline restriction of xs:string
                                // with maxLength 50 gives a Text attribute of Length 50.
                                if (element.SchemaTypeName.Name == string.Empty)
                                {
                                    attributeTypeKind = GetTypeKindFromBuiltinType(restriction.BaseTypeName);
                                }
                                foreach (XmlSchemaObject facet in restriction.Facets)
                                {
                                    if (facet is XmlSchemaMaxLengthFacet maxLengthFacet)
                                    {
                                        // Convert.ToInt32 throws on a facet value that is not an
                                        // integer string.
                                        attribute.Length = Convert.ToInt32(maxLengthFacet.Value);
                                    }
                                    if (facet is XmlSchemaFractionDigitsFacet fractionDigitsFacet)
                                    {
                                        var value = Convert.ToInt32(fractionDigitsFacet.Value);
                                        // Decimals are capped at 8: fractionDigits 12 gives 8,
                                        // while fractionDigits 2 stays 2.
                                        attribute.Decimals = value > 8 ? 8 : value;
                                    }
                                }
                            }
                        }
                    }
                }

                // structureType is null on the builtin and enumeration paths here, so the type
                // comes only from attributeTypeKind.
                SetAttributeType(attribute, structureType, maxOccurrencies, attributeTypeKind);
            }

            // Static-record attributes get no original type from this method; every other outcome
            // records it from the element.
            if (attributeTypeKind != TypeKind.StaticRecord)
            {
                SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(attribute, GetOriginalValueFromElement(element));
            }
        }
        /// <summary>
        /// Returns the XSD type text in XmlQualifiedName "namespace:name" form. A named type
        /// returns its own name. An anonymous restriction returns its base type name. Any other
        /// anonymous type, such as an inline list, union or complex type, returns an empty string.
        /// </summary>
        private string GetOriginalValueFromElement(XmlSchemaElement element)
        {
            if (element.SchemaTypeName.IsEmpty)
            {
                if (element.SchemaType is XmlSchemaSimpleType schemaSimpleType && schemaSimpleType.Content is XmlSchemaSimpleTypeRestriction schemaRestriction)
                {
                    return schemaRestriction.BaseTypeName.ToString();
                }

                return string.Empty;
            }
            else
            {
                return element.SchemaTypeName.ToString();
            }
        }
        private void SetAttributePropertiesByRef(ICustomStructureAttribute attribute, XmlSchemaElement element, bool inChoice = false)
        {
            string minOccurencies = string.IsNullOrEmpty(element.MinOccursString) ? "1" : element.MinOccursString;
            string maxOccurrencies = string.IsNullOrEmpty(element.MaxOccursString) ? "1" : element.MaxOccursString;

            // A reference has no Name of its own, so the local part of RefName becomes the
            // attribute's name.
            SetBaseAttributeProperties(attribute, minOccurencies, maxOccurrencies, element.RefName.Name, GetElementDocumentation(element), element.IsNillable);

            if (inChoice)
            {
                maxOccurrencies = "1";
            }

            ICustomStructure structure = attribute.GetParent() as ICustomStructure;
            ICustomClient client = structure.GetParent() as ICustomClient;
            TypeKind attributeTypeKind = 0;
            ICustomStructure structureType = null;
            ICustomEntity staticEntityType = null;
            var structureName = SOAPStructureDescriptor.OriginalNameProperty.GetValue(structure);
            var structureParent = SOAPStructureDescriptor.IsAnonymousProperty.GetValue(structure) ? $"{SOAPStructureDescriptor.ParentElementProperty.GetValue(structure)}+{structureName}" : structureName;
            string ns = SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(structure);
            // ElementSchemaType is filled only when schema compilation resolved the reference.
            // When it is null, only RefName is available and resolution may have to wait.
            if (!(element.ElementSchemaType is null))
            {
                if (element.ElementSchemaType is XmlSchemaComplexType csType)
                {
                    // This overload takes the referenced element's namespace and the element tag
                    // kind, unlike the inline path, which passes a qualified name and a parent
                    // key.
                    structureType = CreateStructure(client, csType, element.RefName.Namespace, KindOfXmlTag.element);
                    SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(attribute, element.RefName.ToString());
                    attributeTypeKind = TypeKind.Structure;
                }
                else if (element.ElementSchemaType is XmlSchemaSimpleType sType
                         && TryHandleSimpleTypeEnumeration(client, element.RefName.Name, ns, sType, true, KindOfXmlTag.element, structureParent, out staticEntityType))
                {
                    var simpleTypeDerivedBy = sType.DerivedBy;

                    SetAttributeTypeWithStaticEntityType(attribute, staticEntityType, client, maxOccurrencies);
                    attributeTypeKind = TypeKind.StaticRecord;
                    var defaultValue = DefaultValuesUtils.GetDefaultValue(element.DefaultValue, attributeTypeKind, attribute);
                    ((BridaNia.Model.Types.IAttribute)attribute).SetDefaultValue(defaultValue);
                    SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty.SetValue(attribute, defaultValue);
                }
                else
                {
                    // The compiled type's qualified name is used for lookup; an anonymous compiled
                    // type has an empty qualified name.
                    structureType = GetStructure(client, element.ElementSchemaType.QualifiedName, GetXMLTagByXmlSchemaObject(element.ElementSchemaType));
                    if (!(structureType is null))
                    {
                        attributeTypeKind = TypeKind.Structure;
                    }
                    else
                    {
                        // Unlike the inline path, no enumeration lookup or facet handling happens
                        // here.
                        attributeTypeKind = GetTypeKindFromBuiltinType(element.ElementSchemaType.QualifiedName);
                        // only use the default value defined in the attribute if it was actually defined
                        if (element.DefaultValue != null)
                        {
                            var defaultValue = DefaultValuesUtils.GetDefaultValue(element.DefaultValue, attributeTypeKind, attribute);
                            ((BridaNia.Model.Types.IAttribute)attribute).SetDefaultValue(defaultValue);
                            SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty.SetValue(attribute, defaultValue);
                        }
                    }
                    SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(attribute, element.ElementSchemaType.QualifiedName.ToString());
                }
            }
            else
            {
                // Without a compiled type, the structure lookup uses the referenced element's own
                // name.
                structureType = GetStructure(client, element.RefName, GetXMLTagByXmlSchemaObject(element));
                if (!(structureType is null))
                {
                    attributeTypeKind = TypeKind.Structure;
                }
                else
                {
                    // When the reference names no builtin type, attributeTypeKind keeps its zero
                    // value.
                    if (SOAPUtils.IsBuiltinType(element.RefName))
                    {
                        attributeTypeKind = GetTypeKindFromBuiltinType(element.RefName);
                    }

                    if (element.DefaultValue != null)
                    {
                        var defaultValue = DefaultValuesUtils.GetDefaultValue(element.DefaultValue, attributeTypeKind, attribute);
                        ((BridaNia.Model.Types.IAttribute)attribute).SetDefaultValue(defaultValue);
                        SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty.SetValue(attribute, defaultValue);
                    }
                    // Any reference not resolved to a structure is queued, including one with a
                    // builtin kind.
                    unresolvedElementsByRef.Add(attribute);
                }

                SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(attribute, element.RefName.ToString());
            }
            // Every branch ends here, including the static-record branch, which has already set
            // the entity type and is then given TypeKind.StaticRecord with a null structure.
            SetAttributeType(attribute, structureType, maxOccurrencies, attributeTypeKind);
        }


        /// <summary>
        /// Maps an inline XSD attribute. Such attributes are always single-valued and never
        /// nillable, and only their use decides whether they are optional.
        /// </summary>
        private void SetAttributeProperties(ICustomStructureAttribute attribute, XmlSchemaAttribute schemaAttribute)
        {
            string documentation = GetElementDocumentation(schemaAttribute);
            // The visible description is cut to 1997 characters with an ellipsis, while the full
            // text is kept in OriginalDescriptionProperty.
            attribute.Description = StringUtils.TrimWithEllipsis(documentation, 1997);
            const string minOccurrencies = "1";
            const string maxOccurrencies = "1";

            SOAPStructureAttributeDescriptor.OriginalDescriptionProperty.SetValue(attribute, documentation);
            SOAPStructureAttributeDescriptor.OriginalNameProperty.SetValue(attribute, schemaAttribute.Name.Trim());
            SOAPStructureAttributeDescriptor.MaxOccurrenciesProperty.SetValue(attribute, maxOccurrencies);
            SOAPStructureAttributeDescriptor.NillableProperty.SetValue(attribute, Nillable.No);
            SOAPStructureAttributeDescriptor.XmlKindProperty.SetValue(attribute, GetKindOfXmlTagString(KindOfXmlTag.attribute));

            switch (schemaAttribute.Use)
            {
                // A prohibited attribute is removed from the model and nothing further is set, so
                // callers must not use the object after this returns.
                case XmlSchemaUse.Prohibited:
                    ((BridaNia.Model.IObjectSignature)attribute).Delete();
                    return;
                case XmlSchemaUse.Required:
                    SOAPStructureAttributeDescriptor.MinOccurrenciesProperty.SetValue(attribute, minOccurrencies);
                    attribute.IsMandatory = true;
                    break;
                default:
                    // Any use other than Required or Prohibited, including an unspecified one,
                    // makes the attribute optional with minOccurs "0".
                    SOAPStructureAttributeDescriptor.MinOccurrenciesProperty.SetValue(attribute, "0");
                    attribute.IsMandatory = false;
                    break;
            }

            // minOccurrencies is always "1" here, so only IsMandatory differs between required and
            // optional attributes.
            SOAPStructureAttributeDescriptor.DefaultValueBehaviorProperty.SetValue(attribute, GetDefaultValueBehavior(minOccurrencies, false, attribute.IsMandatory));

            var structure = attribute.GetParent() as ICustomStructure;
            var client = structure.GetParent() as ICustomClient;
            var ns = SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(structure);
            string schemaName = SOAPStructureDescriptor.OriginalNameProperty.GetValue(structure);
            var structureName = SOAPStructureDescriptor.IsAnonymousProperty.GetValue(structure) ? $"{SOAPStructureDescriptor.ParentElementProperty.GetValue(structure)}+{schemaName}" : schemaName;
            var schemaType = schemaAttribute.AttributeSchemaType;

            // AttributeSchemaType is the compiled type; when it is null, enumeration handling is
            // skipped and the else branch runs.
            if (schemaType is not null && TryHandleSimpleTypeEnumeration(client, schemaAttribute.Name, ns, schemaType, false, KindOfXmlTag.attribute, structureName, out ICustomEntity staticEntity))
            {
                var schemaTypeSimpleTypeDerivedBy = schemaType.DerivedBy;

                SetAttributeTypeWithStaticEntityType(attribute, staticEntity, client, maxOccurrencies);
                // The local part here is the attribute's full qualified-name text, paired with the
                // owning structure's namespace, and that pair's string form is stored as the
                // original type.
                var attributeTypeName = new XmlQualifiedName(schemaAttribute.QualifiedName.ToString(), ns);
                SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(attribute, attributeTypeName.ToString());
                var defaultValue = DefaultValuesUtils.GetDefaultValue(schemaAttribute.DefaultValue, TypeKind.StaticRecord, attribute);
                ((BridaNia.Model.Types.IAttribute)attribute).SetDefaultValue(defaultValue);
                SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty.SetValue(attribute, defaultValue);
            }
            else
            {
                var schemaTypeName = schemaAttribute.SchemaTypeName;
                var simpleType = schemaAttribute.SchemaType;
                if (simpleType?.Content is XmlSchemaSimpleTypeRestriction restriction)
                {
                    // A restricted inline type is recorded and typed by its base, for example
                    // xs:int for a range restriction.
                    schemaTypeName = restriction.BaseTypeName;
                }
                else if (simpleType?.Content is XmlSchemaSimpleTypeList list)
                {
                    // An inline list has no type name, so one is built from the attribute name in
                    // the structure's namespace and mapped to the list item type. The attribute
                    // then becomes unbounded.
                    schemaTypeName = new XmlQualifiedName(attribute.Name, ns);
                    simpleTypesDictionary.Add(schemaTypeName, list.ItemTypeName);
                    SOAPStructureAttributeDescriptor.MaxOccurrenciesProperty.SetValue(attribute, Unbounded);
                }
                else if (schemaTypeName == null || schemaTypeName == XmlQualifiedName.Empty)
                {
                    // With no declared type name, the compiled type's name is used; this can still
                    // be null if no compiled type exists.
                    schemaTypeName = schemaAttribute.AttributeSchemaType?.QualifiedName;
                }

                SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(attribute, schemaTypeName.ToString());

                TypeKind attributeTypeKind = 0;
                // A non-builtin type name leaves the kind at its zero value.
                if (SOAPUtils.IsBuiltinType(schemaTypeName))
                {
                    attributeTypeKind = GetTypeKindFromBuiltinType(schemaTypeName);
                }
                attribute.SetType(attributeTypeKind);

                // A default value takes precedence over a fixed value. Unlike the other branches,
                // the original default keeps the raw string rather than the converted value.
                var valueString = schemaAttribute.DefaultValue ?? schemaAttribute.FixedValue;
                if (valueString != null)
                {
                    var defaultValue = DefaultValuesUtils.GetDefaultValue(valueString, attributeTypeKind, attribute);
                    ((BridaNia.Model.Types.IAttribute)attribute).SetDefaultValue(defaultValue);
                    SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty.SetValue(attribute, valueString);
                }
            }
        }

        /// <summary>
        /// Maps an attribute declared by reference. Its real type is not known here, so it is
        /// provisionally typed as Text and queued in unresolvedAttributesByRef.
        /// </summary>
        private void SetAttributePropertiesByRef(ICustomStructureAttribute attribute, XmlSchemaAttribute schemaAttribute)
        {
            var documentation = GetElementDocumentation(schemaAttribute);
            const string minOccurrencies = "1";

            attribute.Description = StringUtils.TrimWithEllipsis(documentation, 1997);

            SOAPStructureAttributeDescriptor.OriginalDescriptionProperty.SetValue(attribute, documentation);
            SOAPStructureAttributeDescriptor.OriginalNameProperty.SetValue(attribute, schemaAttribute.RefName.Name.Trim());
            // Referenced attributes are single-valued and never nillable, like inline ones, and
            // their original type is the reference name itself.
            SOAPStructureAttributeDescriptor.MaxOccurrenciesProperty.SetValue(attribute, "1");
            SOAPStructureAttributeDescriptor.NillableProperty.SetValue(attribute, Nillable.No);
            SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(attribute, schemaAttribute.RefName.ToString());
            SOAPStructureAttributeDescriptor.XmlKindProperty.SetValue(attribute, GetKindOfXmlTagString(KindOfXmlTag.attribute));

            
            switch (schemaAttribute.Use)
            {
                case XmlSchemaUse.Prohibited:
                    ((BridaNia.Model.IObjectSignature)attribute).Delete();
                    return;
                case XmlSchemaUse.Required:
                    SOAPStructureAttributeDescriptor.MinOccurrenciesProperty.SetValue(attribute, minOccurrencies);
                    attribute.IsMandatory = true;
                    break;
                default:
                    SOAPStructureAttributeDescriptor.MinOccurrenciesProperty.SetValue(attribute, "0");
                    attribute.IsMandatory = false;
                    break;
            }

            // As in the inline case, only IsMandatory varies, because minOccurrencies is always
            // "1".
            SOAPStructureAttributeDescriptor.DefaultValueBehaviorProperty.SetValue(attribute, GetDefaultValueBehavior(minOccurrencies, false, attribute.IsMandatory));
            attribute.SetType(TypeKind.Text);
            unresolvedAttributesByRef.Add(attribute);

            // The default or fixed value is only recorded as the original string and is not
            // converted or applied to the model here, since the final type is not known yet.
            if (schemaAttribute.DefaultValue != null)
            {
                SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty.SetValue(attribute, schemaAttribute.DefaultValue);
            }
            else if (schemaAttribute.FixedValue != null)
            {
                SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty.SetValue(attribute, schemaAttribute.FixedValue);
            }
        }

        #endregion
    }
}
