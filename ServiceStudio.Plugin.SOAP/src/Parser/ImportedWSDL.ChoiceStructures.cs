/*
 * Builds the plugin's structures and attributes from compiled XML Schema particles as part of the
 * imported WSDL model. SetStructureAttributes and CreateAttribute call each other: sequences,
 * all-groups and group refs become attributes, nested sequences recurse, and choices are handed to
 * the choice path. A choice becomes its own structure, whose first attribute is a discriminator
 * typed by the identifier of a static entity with one record per option. The shared
 * structureChoices set gives choice structures unique names; it is replaced with an empty set each
 * time SetStructureAttributes meets a choice particle. The helpers that delete a choice rely on
 * that discriminator staying the first attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Plugin.SOAP.Features;

namespace ServiceStudio.Plugin.SOAP.Parser {

    public partial class ImportedWSDL {

        #region Structures

        /// <summary>
        /// Finds an existing structure by qualified name: a non-empty parentName means an anonymous
        /// type; otherwise only SOAPStructure instances of the client are searched.
        /// </summary>
        private ICustomStructure GetStructure(ICustomClient client, XmlQualifiedName qualifiedName, KindOfXmlTag XmlTag, String parentName = "") {

            if(!String.IsNullOrEmpty(parentName)) {
                return GetAnonymousStructure(client, qualifiedName, parentName, XmlTag);
            } else {
                var structures = client.Structures.OfType<SOAPStructure>();

                if(XmlTag == KindOfXmlTag.complexType) {
                    // A complexType name that is a key in polymorphicStructuresChildrenDictionary
                    // is matched by name and by complexType kind; any other complexType is matched
                    // by name alone.
                    if(polymorphicStructuresChildrenDictionary.ContainsKey(qualifiedName)) {
                        return GetStructureWithXMLKind(structures, qualifiedName, KindOfXmlTag.complexType);
                    } else {
                        return GetStructureWithoutXMLKind(structures, qualifiedName);
                    }
                } else {
                    return GetStructureWithXMLKind(structures, qualifiedName, XmlTag);
                }
            }
        }

        /// <summary>
        /// Turns a content particle into attributes of the structure. Sequence and all items, and a
        /// group ref, are wrapped so any failure is rethrown through MakeAttributeErrorMessage with
        /// the offending item. Particle types not tested here add nothing.
        /// </summary>
        private void SetStructureAttributes(ICustomClient client, ICustomStructure structure, XmlSchemaParticle particle, bool inChoice = false) {
            if(particle is XmlSchemaSequence sequence) {
                foreach(XmlSchemaObject item in sequence.Items) {
                    try {
                        CreateAttribute(client, structure, item, inChoice);
                    } catch(Exception e) {
                        throw MakeAttributeErrorMessage(item, e);
                    }
                }
            } else if (particle is XmlSchemaChoice choice) {
                // A fresh set is made before each choice, so unique-name checks in
                // ComputeChoiceXmlQualifiedName only see choices added after this point.
                structureChoices = new HashSet<XmlQualifiedName>();
                CreateAttributeOfTypeChoice(client, structure, choice);
            } else  if (particle is XmlSchemaAll all) {
                foreach(XmlSchemaObject item in all.Items) {
                    try {
                        CreateAttribute(client, structure, item, inChoice);
                    } catch(Exception e) {
                        throw MakeAttributeErrorMessage(item, e);
                    }
                }
            } else if(particle is XmlSchemaGroupRef) {
                try {
                    CreateAttribute(client, structure, particle, inChoice);
                } catch(Exception e) {
                    throw MakeAttributeErrorMessage(particle, e);
                }
            }
        }

        /// <summary>
        /// True only when the structure's XmlKind property equals the string for the choice tag,
        /// which is the kind CreateChoiceStructure gives its structures.
        /// </summary>
        private bool IsAChoiceStructure(ICustomStructure structure) {
            return SOAPStructureDescriptor.XmlKindProperty.GetValue(structure) == GetKindOfXmlTagString(KindOfXmlTag.choice);
        }

        /// <summary>
        /// Needs both conditions: the attribute or its list type is a static entity, and its parent
        /// structure's kind is element, complexType or simpleType. A static-entity attribute inside
        /// a choice structure therefore returns false.
        /// </summary>
        private bool IsAnEnumerationAttribute(ICustomStructureAttribute attribute) {
            if (!AttributeTypeIsStaticEntity(attribute) && !AttributeListTypeIsStaticEntity(attribute)) {
                return false;
            }
            // The parent is cast with as, so a parent that is not a structure gives null to
            // XmlKindProperty.GetValue.
            var parentStructure = attribute.GetParent() as ICustomStructure;
            var kind = SOAPStructureDescriptor.XmlKindProperty.GetValue(parentStructure);
            return kind == GetKindOfXmlTagString(KindOfXmlTag.element) || kind == GetKindOfXmlTagString(KindOfXmlTag.complexType) || kind == GetKindOfXmlTagString(KindOfXmlTag.simpleType);
        }

        /// <summary>
        /// Makes a name not yet in structureChoices. A list choice first gets ":List" appended.
        /// Then ":1", ":2" and so on are tried until one is free: for base name N with N and N:1
        /// already taken, the result is N:2. The result is not added to the set; the caller does
        /// that.
        /// </summary>
        private XmlQualifiedName ComputeChoiceXmlQualifiedName(String choiceStructureName, String choiceStructureNamespace, bool isList) {
            if(isList) {
                choiceStructureName = $"{choiceStructureName}:List";
            }

            XmlQualifiedName xmlQualifiedName = new XmlQualifiedName(choiceStructureName, choiceStructureNamespace);
            int i = 0;

            while(structureChoices.Contains(xmlQualifiedName)) {
                i++;
                xmlQualifiedName = new XmlQualifiedName($"{choiceStructureName}:{i}", choiceStructureNamespace);
            }

            return xmlQualifiedName;
        }

        /// <summary>
        /// Creates the structure that represents a choice inside the given structure and returns
        /// it. The order matters: the option attributes must exist before
        /// CreateStaticEntityForChoices runs, because that method makes one record per attribute
        /// after the first.
        /// </summary>
        private ICustomStructure CreateChoiceStructure(ICustomClient client, ICustomStructure structure, XmlSchemaChoice choice) {

            String originalName = ((ISOAPStructure)structure).OriginalName;
            String choiceStructName = originalName + ChoiceStructureSuffix;
            String originalNamespace = ((ISOAPStructure)structure).OriginalNamespace;

            XmlQualifiedName choiceStructXmlQualifiedName = new XmlQualifiedName(choiceStructName, originalNamespace);

            String elementDocumentation = GetElementDocumentation(choice);

            ICustomStructure choiceStructure = CreateStructureWithBaseProperties(client, elementDocumentation, choiceStructXmlQualifiedName, KindOfXmlTag.choice);
            // The parent path records nesting. For a named structure it is just its original name.
            // For an anonymous structure "Item" whose ParentElement is "Order", it becomes
            // "Order+Item".
            String structParentValue = !SOAPStructureDescriptor.IsAnonymousProperty.GetValue(structure) ? originalName : SOAPStructureDescriptor.ParentElementProperty.GetValue(structure) + "+" + originalName;
            SOAPStructureDescriptor.ParentElementProperty.SetValue(choiceStructure, structParentValue);

            var isList = IsChoiceAList(choice);
            // The structure was created under the plain name; only when the unique name differs,
            // for example because of a list suffix or a counter, is OriginalName overwritten with
            // it.
            XmlQualifiedName xmlQualifiedName = ComputeChoiceXmlQualifiedName(choiceStructName, originalNamespace, isList);

            if (choiceStructName != xmlQualifiedName.Name) {
                SOAPStructureDescriptor.OriginalNameProperty.SetValue(choiceStructure, xmlQualifiedName.Name);
            }

            // Registering the name here makes the next choice with the same base name get a
            // counter suffix.
            structureChoices.Add(xmlQualifiedName);

            // Created before the options so it is attribute index 0. The static entity loop and
            // DeleteChoiceStructureAndEntity both depend on that position.
            ICustomStructureAttribute choiceStructAttr = choiceStructure.CreateStructureAttribute(ChoiceStructureSuffix, SOAPStructureAttributeDescriptor.Instance);
            CreateChoiceAttributes(client, choiceStructure, choice.Items);

            // The entity is named after the owning structure's original name, not after the unique
            // choice name.
            ICustomEntity choiceStaticEntity = CreateStaticEntityForChoices(client, choiceStructure, originalName);
            // The discriminator's data type is the static entity's identifier type, so its value
            // is the record number of the option that is used.
            SetBaseAttributeProperties(choiceStructAttr, "1", "1", choiceStructName, String.Empty, false);
            ((BridaNia.Model.Types.IAttribute)choiceStructAttr).DataType = ((BridaNia.Model.Data.IEntity)choiceStaticEntity).IdentifierType;

            return choiceStructure;
        }

        /// <summary>
        /// Creates an integer-keyed static entity with one record per option of the choice
        /// structure. Attribute 0, the discriminator, is skipped. For a choice with discriminator
        /// plus options A and B, the records are A = 1 and B = 2, in attribute order.
        /// </summary>
        private ICustomEntity CreateStaticEntityForChoices(ICustomClient client, ICustomStructure choiceStructure, String elementName) {

            ICustomEntity staticEntity = client.CreateEntity($"{StaticEntityForChoicesPrefix}{elementName}", SOAPStaticEntityDescriptor.Instance);
            ICustomEntityAttribute attribute = staticEntity.CreateEntityAttribute(StaticEntityAttributeName, SOAPStaticEntityAttributeDescriptor.Instance);

            SOAPStaticEntityDescriptor.OriginalNameProperty.SetValue(staticEntity, elementName);

            attribute.SetType(BridaNia.Model.Plugins.TypeKind.Integer);
            staticEntity.SetIdentifier(attribute);

            for (int i = 1; i < choiceStructure.Attributes.Count(); i++) {
                // The identifier is the entity's only attribute, so the first attribute value of
                // each new record is the identifier.
                staticEntity.CreateStaticRecord(choiceStructure.Attributes.ElementAt(i).Name).AttributeValues.First().Value = i.ToString();
            }

            return staticEntity;
        }

        /// <summary>
        /// Creates a static entity listing the subtypes of a polymorphic structure. It has an
        /// integer identifier, ordering by that identifier, and a Text OriginalType attribute. Each
        /// attribute after the first yields one record numbered from 1 in attribute order.
        /// </summary>
        private ICustomEntity CreateStaticEntityForPolymorphism(ICustomClient client, ICustomStructure structure, String elementName) {
            ICustomEntity polymorphismStaticEntity = client.CreateEntity($"{StaticEntityForPolymorphismPrefix}{elementName}", SOAPStaticEntityPolymorphicDescriptor.Instance);
            ICustomEntityAttribute identifierAttribute = polymorphismStaticEntity.CreateEntityAttribute(StaticEntityAttributeName, SOAPStaticEntityAttributePolymorphicDescriptor.Instance);

            SOAPStaticEntityDescriptor.OriginalNameProperty.SetValue(polymorphismStaticEntity, elementName);

            //creating primary key
            identifierAttribute.SetType(BridaNia.Model.Plugins.TypeKind.Integer);
            // Ordering by the identifier keeps records in the same order as the structure's
            // attributes.
            polymorphismStaticEntity.SetIdentifier(identifierAttribute);

            //creating ordering
            ((BridaNia.Model.Data.IEntity)polymorphismStaticEntity).OrderByAttribute = (BridaNia.Model.Data.IEntityAttributeSignature)identifierAttribute;

            //creating attribute OriginalType
            ICustomEntityAttribute origTypeEntityAttribute = polymorphismStaticEntity.CreateEntityAttribute(PolymorphicOriginalTypeEntityAttributeName, SOAPStaticEntityAttributePolymorphicDescriptor.Instance);
            // Holds "namespace:name" of each subtype, limited to 200 characters.
            origTypeEntityAttribute.SetType(BridaNia.Model.Plugins.TypeKind.Text);
            origTypeEntityAttribute.Length = 200;

            //creating polymorphism static records
            for (int i = 1; i < structure.Attributes.Count(); i++) {
                // The record is named after the attribute; its two values are then found by
                // attribute name.
                IStaticRecord staticRecord = polymorphismStaticEntity.CreateStaticRecord(structure.Attributes.ElementAt(i).Name);

                IStaticRecordAttributeValue attributeValue;
                IEnumerable<IStaticRecordAttributeValue> staticRecordAttributeValues = staticRecord.AttributeValues.Where(a => a.Attribute.Name == StaticEntityAttributeName);
                // Single throws when there is no value, or more than one, for the identifier
                // attribute. The error is rethrown through MakeSequenceErrorMessage with the
                // name/value pairs found.
                try {
                    attributeValue = staticRecordAttributeValues.Single();
                } catch(Exception e) {
                    var message = new List<String[]>() { new String[] { "Name", StaticEntityAttributeName } };
                    message.AddRange(staticRecordAttributeValues.Select(att => new String[] { att.Name, att.Value }));

                    var errorEmptyDescriptor = message.Count() == 0 ? "Attribute named Value could not be found" : String.Empty;
                    throw MakeSequenceErrorMessage(e, structure.Name, " - ", message, errorEmptyDescriptor);
                }
                // Record numbers match the attribute index, so the first subtype after attribute 0
                // is 1.
                attributeValue.Value = i.ToString();

                // Each attribute after the first must be typed by a custom structure; otherwise
                // the cast throws InvalidCastException.
                var structAttrType = (ICustomStructure)structure.Attributes.ElementAt(i).Type;
                var orgTypeFull = SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(structAttrType) + ":" + SOAPStructureDescriptor.OriginalNameProperty.GetValue(structAttrType);

                // Same lookup as above for the OriginalType value, with the same error path.
                staticRecordAttributeValues = staticRecord.AttributeValues.Where(a => a.Attribute.Name == PolymorphicOriginalTypeEntityAttributeName);
                try {
                    attributeValue = staticRecordAttributeValues.Single();
                } catch(Exception e) {
                    var message = new List<String[]>() { new String[] { "Name", StaticEntityAttributeName } };
                    message.AddRange(staticRecordAttributeValues.Select(att => new String[] { att.Name, att.Value }));

                    var errorEmptyDescriptor = message.Count() == 0 ? "Attribute named OriginalType could not be found" : String.Empty;
                    throw MakeSequenceErrorMessage(e, structure.Name, " - ", message, errorEmptyDescriptor);
                }
                // Stored wrapped in double quotes. Namespace "urn:a" and name "Car" give the text
                // "urn:a:Car" with surrounding quote characters.
                attributeValue.Value = $"\"{orgTypeFull}\"";
            }

            return polymorphismStaticEntity;
        }

        /// <summary>
        /// Maps schema processContents to the plugin enum by member name.
        /// </summary>
        private static ServiceStudio.Plugin.SOAP.Enumerations.ProcessContents GetProcessContents(XmlSchemaContentProcessing xmlProcessing) {

            // None means the schema gave no processContents; XSD defaults that to strict.
            if (xmlProcessing == XmlSchemaContentProcessing.None) {
                return ServiceStudio.Plugin.SOAP.Enumerations.ProcessContents.Strict;
            }
            // Enum.Parse throws ArgumentException if the plugin enum has no member with the same
            // name as the schema value (Skip, Lax or Strict).
            return (ServiceStudio.Plugin.SOAP.Enumerations.ProcessContents)Enum.Parse(typeof(ServiceStudio.Plugin.SOAP.Enumerations.ProcessContents), xmlProcessing.ToString());
        }

        #region Attributes

        /// <summary>
        /// Adds the attribute or attributes for one schema object to the structure. Wildcards and
        /// choices go to their own builders, and a nested sequence recurses through
        /// SetStructureAttributes. Object types not tested here are ignored.
        /// </summary>
        private void CreateAttribute(ICustomClient client, ICustomStructure structure, XmlSchemaObject schemaObject, bool inChoice = false) {
            if(schemaObject is XmlSchemaAny xmlAny) {
                CreateAttributeOfTypeWildcard(client, structure, xmlAny);
            } else if (schemaObject is XmlSchemaElement xmlElement) {

                ICustomStructureAttribute attribute;
                // A local element has a Name; an element reference has none, so the referenced
                // element's local name is used instead.
                if(xmlElement.Name != null) {
                    attribute = structure.CreateStructureAttribute(xmlElement.Name, SOAPStructureAttributeDescriptor.Instance);
                    SetAttributeProperties(attribute, xmlElement, inChoice);
                } else {
                    attribute = structure.CreateStructureAttribute(xmlElement.RefName.Name, SOAPStructureAttributeDescriptor.Instance);
                    SetAttributePropertiesByRef(attribute, xmlElement, inChoice);
                }

                //any simpleType features treatment
                if(SOAPUtils.IsBuiltinType(xmlElement.SchemaTypeName) && xmlElement.SchemaTypeName.Name == "anyAtomicType") {
                    // The declared type name is checked first. A built-in anyAtomicType,
                    // anySimpleType or anyType registers the matching feature on the structure.
                    RegisterFeatureUsage(structure, ServiceStudio.Plugin.SOAP.Features.Feature.FeatureType.AnyAtomicType);
                } else if (SOAPUtils.IsBuiltinType(xmlElement.SchemaTypeName) && xmlElement.SchemaTypeName.Name == "anySimpleType") {
                    RegisterFeatureUsage(structure, ServiceStudio.Plugin.SOAP.Features.Feature.FeatureType.AnySimpleType);
                } else if (SOAPUtils.IsBuiltinType(xmlElement.SchemaTypeName) && xmlElement.SchemaTypeName.Name == "anyType") {
                    RegisterFeatureUsage(structure, ServiceStudio.Plugin.SOAP.Features.Feature.FeatureType.AnyType);
                } else if(xmlElement.ElementSchemaType != null &&
                    SOAPUtils.IsBuiltinType(xmlElement.ElementSchemaType.QualifiedName) && xmlElement.ElementSchemaType.QualifiedName.Name == "anyType") {

                    // Reached when no declared any-type name matched but the compiled type is the
                    // built-in anyType, as for an element declared without a type. OriginalType is
                    // filled only if the property setters left it empty.
                    RegisterFeatureUsage(structure, ServiceStudio.Plugin.SOAP.Features.Feature.FeatureType.AnyType);
                    if(String.IsNullOrEmpty(SOAPStructureAttributeDescriptor.OriginalTypeProperty.GetValue(attribute))) {
                        SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(attribute, xmlElement.ElementSchemaType.QualifiedName.ToString());
                    }
                }
            } else if (schemaObject is XmlSchemaAttribute attributeObject) {
                ICustomStructureAttribute attribute;
                // Same split as for elements: named attribute, or reference by name.
                if (attributeObject.Name != null)
                {
                    attribute = structure.CreateStructureAttribute(attributeObject.Name, SOAPStructureAttributeDescriptor.Instance);
                    SetAttributeProperties(attribute, attributeObject);
                }
                else
                {
                    attribute = structure.CreateStructureAttribute(attributeObject.RefName.Name, SOAPStructureAttributeDescriptor.Instance);
                    SetAttributePropertiesByRef(attribute, attributeObject);
                }

                if (SOAPUtils.IsBuiltinType(attributeObject.SchemaTypeName) && attributeObject.SchemaTypeName.Name == "anyType")
                {
                    RegisterFeatureUsage(structure, ServiceStudio.Plugin.SOAP.Features.Feature.FeatureType.AnyType);
                } else if (SOAPUtils.IsBuiltinType(attributeObject.SchemaTypeName) && attributeObject.SchemaTypeName.Name == "anyAtomicType")
                {
                    RegisterFeatureUsage(structure, ServiceStudio.Plugin.SOAP.Features.Feature.FeatureType.AnyAtomicType);
                } else if (SOAPUtils.IsBuiltinType(attributeObject.SchemaTypeName) && attributeObject.SchemaTypeName.Name == "anySimpleType")
                {
                    RegisterFeatureUsage(structure, ServiceStudio.Plugin.SOAP.Features.Feature.FeatureType.AnySimpleType);
                } else if (attributeObject.AttributeSchemaType != null && SOAPUtils.IsBuiltinType(attributeObject.AttributeSchemaType.QualifiedName) && attributeObject.AttributeSchemaType.QualifiedName.Name == "anySimpleType")
                {
                    // An attribute without a declared type compiles to anySimpleType; that case
                    // registers the feature and fills an empty OriginalType from the compiled type
                    // name.
                    RegisterFeatureUsage(structure, ServiceStudio.Plugin.SOAP.Features.Feature.FeatureType.AnySimpleType);
                    if (String.IsNullOrEmpty(SOAPStructureAttributeDescriptor.OriginalTypeProperty.GetValue(attribute)))
                    {
                        SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(attribute, attributeObject.AttributeSchemaType.QualifiedName.ToString());
                    }
                };
            } else if(schemaObject is XmlSchemaGroupRef refGroup) {
                // A group reference becomes one structure-typed attribute. OriginalType holds the
                // full qualified reference name, which XmlQualifiedName.ToString writes as
                // "namespace:name", or just the name when there is no namespace.
                ICustomStructureAttribute groupAttr = structure.CreateStructureAttribute(refGroup.RefName.Name, SOAPStructureAttributeDescriptor.Instance);

                groupAttr.SetType(BridaNia.Model.Plugins.TypeKind.Structure);
                // MaxOccursString keeps the schema text, for example "unbounded", and is null when
                // the attribute was not given.
                String maxOccurs = ((XmlSchemaGroupRef)(schemaObject)).MaxOccursString;
                SOAPStructureAttributeDescriptor.MaxOccurrenciesProperty.SetValue(groupAttr, maxOccurs);
                SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(groupAttr, refGroup.RefName.ToString());
                SOAPStructureAttributeDescriptor.XmlKindProperty.SetValue(groupAttr, GetKindOfXmlTagString(KindOfXmlTag.group));
            } else if(schemaObject is XmlSchemaAttributeGroupRef refAttrGroup) {
                    // Same as a group reference, but no occurrence count is stored.
                    ICustomStructureAttribute attrGroupAttr = structure.CreateStructureAttribute(refAttrGroup.RefName.Name, SOAPStructureAttributeDescriptor.Instance);

                    attrGroupAttr.SetType(BridaNia.Model.Plugins.TypeKind.Structure);
                    SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(attrGroupAttr, refAttrGroup.RefName.ToString());
                    SOAPStructureAttributeDescriptor.XmlKindProperty.SetValue(attrGroupAttr, GetKindOfXmlTagString(KindOfXmlTag.attributeGroup));
            } else if (schemaObject is XmlSchemaChoice choice) {
                // Unlike SetStructureAttributes, this path does not replace structureChoices, so
                // nested choices share the names already taken.
                CreateAttributeOfTypeChoice(client, structure, choice);
            } else if (schemaObject is XmlSchemaSequence sequence) {
                // inChoice is passed on so elements of a sequence inside a choice keep that flag.
                SetStructureAttributes(client, structure, sequence, inChoice);
            }
        }

        #endregion Attributes

        /// <summary>
        /// Removes a choice structure made by CreateChoiceStructure together with its static
        /// entity.
        /// </summary>
        private void DeleteChoiceStructureAndEntity(ICustomStructure structure) {
            // The entity is reached through the type of the first attribute, the discriminator.
            // First throws if the structure has no attributes, and a type that is not owned by an
            // entity leaves parentEntity null.
            var parentEntity = (((IModelObjectWithType)structure.Attributes.First()).Type as ServiceStudio.Model.AbstractObject)?.GetParent() as ICustomEntity;

            if (parentEntity != null) {
                parentEntity.Delete();
            }
            // The structure is deleted even when no entity was found.
            structure.Delete();
        }

        #endregion Structures
    }
}
