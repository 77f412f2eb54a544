/*
 * Turns XML Schema declarations from an imported WSDL into custom structures on an ICustomClient:
 * top-level elements, complex types, model groups and attribute groups. The element entry point
 * routes by the element's type: an inline complex type goes to the complex-type builder, an inline
 * simple type is recorded and may become a static entity, and a referenced type name is stored in
 * elementTypesDictionary. The complex-type builder first asks GetStructure for an existing
 * structure and returns it if found. It returns null for SOAP-encoded arrays, which go into
 * soapArrays instead. Otherwise it fills the structure from particles, attributes and base-type
 * content and records derivation in polymorphicStructuresChildrenDictionary. Every structure it
 * creates gets its base properties from CreateStructureWithBaseProperties, and one with no
 * attributes gets a placeholder attribute.
 */
using ServiceStudio.Common;
using ServiceStudio.Plugin.SOAP;
using ServiceStudio.Plugin.SOAP.Exceptions;
using ServiceStudio.Plugin.SOAP.Features;
using ServiceStudio.Plugin.SOAP.UI;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using BridaNia.Model.Plugins;
namespace ServiceStudio.Plugin.SOAP.Parser
{
    public partial class ImportedWSDL
    {
        /// <summary>
        /// Entry point for a top-level schema element, routed by the element's own type. Example:
        /// an element named Order with no compiled qualified name, in target namespace urn:a,
        /// builds the complex-type structure under (Order, urn:a).
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void CreateStructure(ICustomClient client, XmlSchemaElement schemaElement, string targetNamespace)
        {
            // The caller's stack frame is reused by every trace call in this method, so start and
            // end messages name the same operation.
            StackFrame method = TraceHelper.GetFrame(1);
            soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(method, soapConsumerTraceSwitch) + $" with targetNamespace '{targetNamespace}' and schema element named '{schemaElement?.Name}'.");
            // At most one of these two casts succeeds. Both are null when the element names its
            // type through the type attribute instead of declaring it inline, which leads to the
            // final else branch.
            XmlSchemaComplexType complexType = schemaElement.SchemaType as XmlSchemaComplexType;
            XmlSchemaSimpleType simple = schemaElement.SchemaType as XmlSchemaSimpleType;
            if (complexType != null)
            {
                XmlQualifiedName qualifiedName = schemaElement.QualifiedName;
                // XmlSchemaElement.QualifiedName is filled only by schema compilation. When it is
                // empty, the name is rebuilt from the element name and the namespace passed in.
                if (qualifiedName.IsEmpty)
                {
                    qualifiedName = new XmlQualifiedName(schemaElement.Name, targetNamespace);
                }

                // A null parentName counts as empty in the complex-type builder, so this
                // element-tagged structure is marked anonymous there without a ParentElement
                // value.
                CreateStructure(client, complexType, qualifiedName, KindOfXmlTag.element, null);
            }
            else if (simple != null)
            {
                InspectSimpleTypeContent(simple, out XmlQualifiedName xmlQualifiedName, out XmlSchemaSimpleTypeRestriction restrictions, out bool isUserType);

                // Only user-defined simple types are added to listSimpleTypes; built-in ones are
                // still mapped below.
                if (isUserType) {
                    listSimpleTypes.Add(xmlQualifiedName);
                }

                // Only a restriction can hold enumeration facets, so a static entity is attempted
                // just then. Its created entity is discarded here.
                if (restrictions != null)
                {
                    TryCreateStaticEntityIfEnumeration(client, schemaElement.Name, targetNamespace, restrictions, true, KindOfXmlTag.element, out _);
                }

                // Maps the element name to the simple type found by inspection, so later lookups
                // of the element resolve to that type rather than to a structure.
                elementTypesDictionary[new XmlQualifiedName(schemaElement.Name, targetNamespace)] = xmlQualifiedName;
            }
            else
            {
                // Element with a referenced type: the element name maps to the declared type name.
                // This is XmlQualifiedName.Empty when the element has no type attribute.
                elementTypesDictionary[new XmlQualifiedName(schemaElement.Name, targetNamespace)] = schemaElement.SchemaTypeName;
            }

            // Reached only if no step above threw, so a failed run has a start trace and no end
            // trace.
            soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(method, soapConsumerTraceSwitch));
        }

        /// <summary>
        /// Overload for callers that know only the namespace. It works out a qualified name, then
        /// delegates to the main builder with an empty parentName.
        /// </summary>
        private ICustomStructure CreateStructure(ICustomClient client, XmlSchemaComplexType complexType, string targetNamespace, KindOfXmlTag xmlKindOfObject)
        {
            StackFrame method = TraceHelper.GetFrame(1);

            soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(method, soapConsumerTraceSwitch) + $" with the {GetKindOfXmlTagString(xmlKindOfObject)} targetNamespace: '{targetNamespace}' and complexType '{complexType?.Name}'.");

            XmlQualifiedName qualifiedName = complexType.QualifiedName;

            // Fallback order: the compiled name, then name plus target namespace, then the
            // qualified name of the enclosing element for an unnamed type. That last step expects
            // the anonymous type's Parent to be an XmlSchemaElement.
            if (qualifiedName.IsEmpty)
            {
                if (complexType.Name != null)
                {
                    qualifiedName = new XmlQualifiedName(complexType.Name, targetNamespace);
                }
                else
                {
                    qualifiedName = (complexType.Parent as XmlSchemaElement).QualifiedName;
                }
            }
            // The trace is closed before delegating, so the main builder's own start/end pair
            // follows rather than nests inside this one.
            soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(method, soapConsumerTraceSwitch));

            return CreateStructure(client, complexType, qualifiedName, xmlKindOfObject, string.Empty);
        }

        /// <summary>
        /// Records that structureQualifiedName derives from parentQualifiedName. The parent is
        /// looked up with the child's tag kind. It gets the Polymorphism feature now only if it
        /// already exists and the tag is not element.
        /// </summary>
        private void MarkStructureAsPolymorphic(ICustomClient client, XmlQualifiedName structureQualifiedName, XmlQualifiedName parentQualifiedName, KindOfXmlTag XmlTag)
        {
            ICustomStructure parent = GetStructure(client, parentQualifiedName, XmlTag, "");

            if (parent != null)
            {
                if (!XmlTag.Equals(KindOfXmlTag.element))
                {
                    structureFeaturesDictionary.AddToCollection(parent, Feature.FeatureType.Polymorphism);
                }
            }

            // The child is recorded even when the parent structure does not exist yet. The main
            // builder checks this dictionary when it later creates the parent, so the parent still
            // gets Polymorphism.
            polymorphicStructuresChildrenDictionary.AddToCollection(parentQualifiedName, structureQualifiedName);
        }

        #region SOAP Array

        /// <summary>
        /// The base type is checked against two pairs: the SOAP 1.1 encoding namespace with its
        /// array base name, or any SOAP 1.2 encoding namespace with the 1.2 array base name.
        /// </summary>
        private bool ContainsSoapArrayNamespace(XmlSchemaComplexContentRestriction content)
        {
            // Either soap:Encoding or soap-encoding namespaces mean it is a SoapArray
            return (content.BaseTypeName.Namespace == EncodingNamespace && content.BaseTypeName.Name == SoapArrayBaseTypeSoap11)
                || (Encoding12Namespaces.Contains(content.BaseTypeName.Namespace) && content.BaseTypeName.Name == SoapArrayBaseTypeSoap12);
        }

        /// <summary>
        /// Multidimensional means an item-referencing attribute whose extra XML attribute matches
        /// the version's regex. For SOAP 1.1 that extra attribute is named SoapArrayItem. For 1.2
        /// it is named SoapArraySize.
        /// </summary>
        private bool SoapArrayIsMultidimensional(XmlSchemaComplexContentRestriction content)
        {
            return content.Attributes.OfType<XmlSchemaAttribute>().Any(attr => attr.RefName.Name == SoapArrayItem && attr.RefName.Namespace == EncodingNamespace && attr.UnhandledAttributes.Any(unAttr => unAttr.LocalName == SoapArrayItem && MultidimensionalArraysRegex.IsMatch(unAttr.Value)))
                || content.Attributes.OfType<XmlSchemaAttribute>().Any(attr => attr.RefName.Name == SoapArrayItem && Encoding12Namespaces.Contains(attr.RefName.Namespace) && attr.UnhandledAttributes.Any(unAttr => unAttr.LocalName == SoapArraySize && MultidimensionalArrays12Regex.IsMatch(unAttr.Value)));
        }

        private XmlSchemaAttribute GetSoapArrayAttribute(XmlSchemaComplexContentRestriction content)
        {
            // Returns the first attribute that references SoapArrayItem in either encoding
            // namespace, or null when there is none.
            return content.Attributes.OfType<XmlSchemaAttribute>().FirstOrDefault(attr => attr.RefName.Name == SoapArrayItem && (attr.RefName.Namespace == EncodingNamespace || Encoding12Namespaces.Contains(attr.RefName.Namespace)));
        }

        /// <summary>
        /// Returns true and appends a SoapArrayDefinition when the type restricts a SOAP-encoded
        /// array base. Returns false for any other type, and throws when the array base is there
        /// but no item type is declared.
        /// </summary>
        private bool ComplexTypeIsSoapArray(XmlSchemaComplexType complexType, XmlQualifiedName qualifiedName)
        {
            StackFrame method = TraceHelper.GetFrame(1);

            soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(method, soapConsumerTraceSwitch) + $" with uri named '{qualifiedName?.Name}' in the namespace: '{qualifiedName?.Namespace}'.");

            bool result = false;
            // Only complexContent restrictions can be SOAP arrays. Simple content, extensions or
            // no content model give null and a false result.
            XmlSchemaComplexContentRestriction contentRestriction = complexType.ContentModel?.Content as XmlSchemaComplexContentRestriction;
            if (contentRestriction?.BaseTypeName != null && ContainsSoapArrayNamespace(contentRestriction))
            {
                // Takes the item-type or size value from the unhandled attributes of the array
                // attribute. A missing array attribute or missing value both give null and lead to
                // the exception below.
                XmlAttribute arrayTypeAttribute = GetSoapArrayAttribute(contentRestriction)?.UnhandledAttributes.FirstOrDefault(unAttr => unAttr.LocalName == SoapArrayItem || unAttr.LocalName == SoapArraySize);

                if (arrayTypeAttribute != null)
                {
                    // Parsing example: value tns:Item[] gives colonIndex 3, namespace tns,
                    // arrayType Item[], bracketIndex 4, type name Item. The namespace is the text
                    // before the last colon, not a resolved URI. A value with no colon gets an
                    // empty namespace, and one with no bracket keeps the whole arrayType.
                    int colonIndex = arrayTypeAttribute.Value.LastIndexOf(':');
                    string @namespace = colonIndex >= 0 ? arrayTypeAttribute.Value.Substring(0, colonIndex) : string.Empty;
                    string arrayType = arrayTypeAttribute.Value.Substring(colonIndex + 1);
                    int bracketIndex = arrayType.IndexOf('[');
                    XmlQualifiedName qualifiedTypeName = new XmlQualifiedName(bracketIndex >= 0 ? arrayType.Substring(0, bracketIndex) : arrayType, @namespace);
                    // The array definition keeps the array's own name, its element type and
                    // whether it is multidimensional.
                    soapArrays.Add(new SoapArrayDefinition
                    {
                        QualifiedName = qualifiedName,
                        TypeQualifiedName = qualifiedTypeName,
                        IsMultidimensional = SoapArrayIsMultidimensional(contentRestriction)
                    });
                    result = true;
                }
                else
                {
                    // The failure is logged with its detail before the exception is thrown,
                    // because InvalidWsdlException is created without a message.
                    string nonsuccessDetail = $"The soap array {qualifiedName?.ToString()} does not define the arrayType attribute.";
                    string  errorInfo = TraceHelper.GetErrorInfo(method, soapConsumerTraceSwitch, nonsuccessDetail);
                    string nonsuccess = $"throw [Exception] 'InvalidWsdlException' {TraceHelper.NoSuccess(method, soapConsumerTraceSwitch)}";

                    LogError(errorInfo, nonsuccess);

                    throw new InvalidWsdlException();
                }
            }

            soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(method, soapConsumerTraceSwitch));

            return result;
        }

        #endregion

        /// <summary>
        /// Gives a structure with simple content one value attribute typed from the simple base,
        /// then the extension's XML attributes. When typeName is not supplied, it comes from the
        /// extension or restriction base.
        /// </summary>
        private void CreateSimpleContent(ICustomClient client, ICustomStructure structure, XmlSchemaSimpleContent simpleContent, XmlQualifiedName typeName = null)
        {
            if (typeName == null)
            {
                if (simpleContent.Content is XmlSchemaSimpleContentExtension simpleContentExtension)
                {
                    typeName = simpleContentExtension.BaseTypeName;
                }
                else if (simpleContent.Content is XmlSchemaSimpleContentRestriction simpleContentRestriction)
                {
                    typeName = simpleContentRestriction.BaseTypeName;
                }
            }

            // The attribute is created as value, but its OriginalName is set to
            // StaticEntityAttributeName. It is always a single required element, with min and max
            // occurrences both 1.
            ICustomStructureAttribute structureAttribute = structure.CreateStructureAttribute("value", CustomObjectDescriptor<SOAPStructureAttributeDescriptor>.Instance);
            SOAPStructureAttributeDescriptor.OriginalNameProperty.SetValue(structureAttribute, StaticEntityAttributeName);
            SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(structureAttribute, typeName.ToString());
            SOAPStructureAttributeDescriptor.XmlKindProperty.SetValue(structureAttribute, GetKindOfXmlTagString(KindOfXmlTag.element));
            SOAPStructureAttributeDescriptor.MinOccurrenciesProperty.SetValue(structureAttribute, "1");
            SOAPStructureAttributeDescriptor.MaxOccurrenciesProperty.SetValue(structureAttribute, "1");

            // The type kind comes from the base type name. For example, a structure extending a
            // built-in text type gets a value attribute of that type's kind.
            TypeKind type = GetTypeKindFromBuiltinType(typeName);
            structureAttribute.SetType(type);

            // Only an extension can add XML attributes. A restriction contributes just the value
            // attribute.
            if (simpleContent.Content is XmlSchemaSimpleContentExtension contentExtension)
            {
                foreach (XmlSchemaObject schemaObject in contentExtension.Attributes)
                {
                    try
                    {
                        CreateAttribute(client, structure, schemaObject);
                    }
                    catch (Exception e)
                    {
                        // Each failing attribute is rethrown as an InvalidWsdlException with its
                        // name, line and position. This stops the remaining attributes.
                        throw MakeAttributeErrorMessage(schemaObject, e);
                    }
                }
            }
        }

        /// <summary>
        /// Main builder. It returns an existing structure, null for a null type or a SOAP array, or
        /// a new one. Callers must handle null. parentName being non-empty marks the structure as
        /// an anonymous child of that element.
        /// </summary>
        private ICustomStructure CreateStructure(ICustomClient client, XmlSchemaComplexType complexType, XmlQualifiedName qualifiedName, KindOfXmlTag XmlTag, string parentName)
        {
            StackFrame method = TraceHelper.GetFrame(1);

            soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(method, soapConsumerTraceSwitch) + $" with the {GetKindOfXmlTagString(XmlTag)} named '{qualifiedName?.Name}' in the namespace '{qualifiedName?.Namespace}'.");

            ICustomStructure structure = GetStructure(client, qualifiedName, XmlTag, parentName);

            if (structure != null)
            {
                return structure;
            }

            if (complexType == null)
            {
                return null;
            }

            if (ComplexTypeIsSoapArray(complexType, qualifiedName))
            {
                return null;
            }

            // These are captured before the structure exists. The particle decides whether direct
            // child elements are added, and the content model decides whether base-type handling
            // runs.
            bool hasParticles = complexType.Particle != null;
            bool hasContentModel = complexType.ContentModel != null;
            string elementDocumentation = GetElementDocumentation(complexType);

            // The new structure already carries its name, namespace, documentation and XML kind
            // before any feature or attribute is added.
            ICustomStructure newStructure = CreateStructureWithBaseProperties(client, elementDocumentation, qualifiedName, XmlTag);

            if (complexType.IsAbstract)
            {
                structureFeaturesDictionary.AddToCollection(newStructure, Feature.FeatureType.Abstract);
            }

            if (complexType.AnyAttribute != null)
            {
                structureFeaturesDictionary.AddToCollection(newStructure, Feature.FeatureType.AnyAttribute);
            }

            // Catches derivations recorded earlier by MarkStructureAsPolymorphic, when this type
            // was not yet built as the parent of a child processed first.
            if (polymorphicStructuresChildrenDictionary.ContainsKey(qualifiedName))
            {
                structureFeaturesDictionary.AddToCollection(newStructure, Feature.FeatureType.Polymorphism);
            }

            // Anonymous marking: a non-empty parentName also stores the parent element. An
            // element-tagged structure without a parent is anonymous on its own. A named complex
            // type keeps neither property.
            if (!string.IsNullOrEmpty(parentName))
            {
                SOAPStructureDescriptor.ParentElementProperty.SetValue(newStructure, parentName);
                SOAPStructureDescriptor.IsAnonymousProperty.SetValue(newStructure, true);
            }
            else if (XmlTag == KindOfXmlTag.element)
            {
                SOAPStructureDescriptor.IsAnonymousProperty.SetValue(newStructure, true);
            }

            if (hasParticles)
            {
                //sets the attributes of the structure.
                SetStructureAttributes(client, newStructure, complexType.Particle);
            }

            // Direct XML attributes are added after the particle's children. Each failure is
            // wrapped with its position.
            foreach (XmlSchemaObject schemaAttribute in complexType.Attributes)
            {
                try
                {
                    CreateAttribute(client, newStructure, schemaAttribute);
                }
                catch (Exception e)
                {
                    throw MakeAttributeErrorMessage(schemaAttribute, e);
                }
            }

            if (hasContentModel)
            {
                // BaseXmlSchemaType is set only after schema compilation. This branch uses the
                // compiled base. The else branch falls back to the base type name written in the
                // content model.
                XmlSchemaType baseType = complexType.BaseXmlSchemaType;
                if (baseType != null)
                {
                    XmlSchemaSimpleContent simpleContent = complexType.ContentModel as XmlSchemaSimpleContent;
                    XmlSchemaComplexContent complexContent = complexType.ContentModel as XmlSchemaComplexContent;

                    if (complexContent != null)
                    {
                        // The base type becomes a Record attribute named after it, with
                        // OriginalType holding its full qualified name. The extension's own
                        // children and attributes then follow it.
                        ICustomStructureAttribute attr = newStructure.CreateStructureAttribute(baseType.Name, CustomObjectDescriptor<SOAPStructureAttributeDescriptor>.Instance);
                        attr.SetType(TypeKind.Record);

                        SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(attr, baseType.QualifiedName.ToString());

                        // Under a compiled base, only extensions add members of their own. A
                        // restriction gets just the base-type attribute.
                        if (complexType.DerivedBy == XmlSchemaDerivationMethod.Extension)
                        {
                            XmlSchemaComplexContentExtension extension = complexContent.Content as XmlSchemaComplexContentExtension;
                            SetStructureAttributes(client, newStructure, extension.Particle);

                            foreach (XmlSchemaObject schemaAttribute in extension.Attributes)
                            {
                                try
                                {
                                    CreateAttribute(client, newStructure, schemaAttribute);
                                }
                                catch (Exception e)
                                {
                                    throw MakeAttributeErrorMessage(schemaAttribute, e);
                                }
                            }
                        }
                    }
                    else if (simpleContent != null)
                    {
                        // The compiled base name is passed in, so CreateSimpleContent does not
                        // read it from the content.
                        CreateSimpleContent(client, newStructure, simpleContent, baseType.QualifiedName);
                    }

                    // Only a named base type is marked as a parent. Its namespace is the target
                    // namespace of the schema that directly contains the base type.
                    string parentTypeStructureName = baseType.Name;
                    if (!string.IsNullOrEmpty(parentTypeStructureName))
                    {
                        //the actual structure will be marked as derived regardless of the base type is ok to be derived.
                        XmlQualifiedName _qualifiedTypeName = new XmlQualifiedName(parentTypeStructureName, ((XmlSchema)baseType.Parent).TargetNamespace);
                        MarkStructureAsPolymorphic(client, qualifiedName, _qualifiedTypeName, XmlTag);
                    }
                }
                else
                {
                    // Uncompiled path: the base comes from BaseTypeName on the extension or
                    // restriction. The structure is built the same way as above.
                    XmlSchemaComplexContent complexContent = complexType.ContentModel as XmlSchemaComplexContent;
                    XmlSchemaSimpleContent simpleContent = complexType.ContentModel as XmlSchemaSimpleContent;

                    if (complexContent != null)
                    {
                        XmlSchemaComplexContentExtension extension = complexContent.Content as XmlSchemaComplexContentExtension;
                        XmlSchemaComplexContentRestriction restriction = complexContent.Content as XmlSchemaComplexContentRestriction;

                        if (extension != null)
                        {
                            // The extension's base is stored as a Record attribute, then its
                            // optional particle and its attributes are added.
                            XmlQualifiedName parentQualifiedType = extension.BaseTypeName;
                            ICustomStructureAttribute attr = newStructure.CreateStructureAttribute(parentQualifiedType.Name, CustomObjectDescriptor<SOAPStructureAttributeDescriptor>.Instance);
                            attr.SetType(TypeKind.Record);

                            SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(attr, parentQualifiedType.ToString());

                            if (extension.Particle != null)
                            {
                                //sets the attributes of the structure.
                                SetStructureAttributes(client, newStructure, extension.Particle);
                            }

                            foreach (XmlSchemaObject schemaAttribute in extension.Attributes)
                            {
                                try
                                {
                                    CreateAttribute(client, newStructure, schemaAttribute);
                                }
                                catch (Exception e)
                                {
                                    throw MakeAttributeErrorMessage(schemaAttribute, e);
                                }
                            }

                            // Derivation is recorded only after all members are added, for
                            // extensions and restrictions alike.
                            MarkStructureAsPolymorphic(client, qualifiedName, parentQualifiedType, XmlTag);
                        }
                        else if (restriction != null)
                        {
                            // A restriction adds only the base-type attribute and the polymorphic
                            // link. The restricted particle and attributes are not read.
                            XmlQualifiedName parentQualifiedTypeName = restriction.BaseTypeName;
                            ICustomStructureAttribute attr = newStructure.CreateStructureAttribute(parentQualifiedTypeName.Name, CustomObjectDescriptor<SOAPStructureAttributeDescriptor>.Instance);
                            attr.SetType(TypeKind.Record);
                            
                            SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(attr, parentQualifiedTypeName.ToString());

                            MarkStructureAsPolymorphic(client, qualifiedName, parentQualifiedTypeName, XmlTag);
                        }
                    }
                    else if (simpleContent != null)
                    {
                        // No base name is passed, so the simple base comes from the extension or
                        // restriction in the content.
                        CreateSimpleContent(client, newStructure, simpleContent);
                    }
                }
            }

            soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(method, soapConsumerTraceSwitch));

            // A structure that ended with no attributes at all, including the base-type attribute,
            // gets the placeholder from CreateEmptyStructure. Both branches return the same
            // structure.
            if (newStructure.Attributes.Count() == 0)
            {
                CreateEmptyStructure(newStructure);

                return newStructure;
            }
            else
            {
                return newStructure;
            }
        }

        /// <summary>
        /// Builds and logs the error for a failing attribute, then returns the exception for the
        /// caller to throw. For anything other than an element or attribute, attrName is null and
        /// appears empty in the message.
        /// </summary>
        private InvalidWsdlException MakeAttributeErrorMessage(XmlSchemaObject attr, Exception ex)
        {
            // The item is an element of a sequence or all, an attribute, or a group reference,
            // which has no name of its own.
            string attrName = attr is XmlSchemaElement element ? element.Name : (attr as XmlSchemaAttribute)?.Name;
            // The inner exception's message comes first, followed by the attribute name and its
            // source line and position.
            string errorMessage = $"{SOAPHelper.GetExceptionMessage(ex)} Error while creating attribute '{attrName}' line {attr.LineNumber}, position {attr.LinePosition}";

            string errorInfo = $"{TraceHelper.GetExceptionInfo(ex)} got the error '{errorMessage}'" +
                $" while creating attribute '{attrName}' line {attr.LineNumber}, position {attr.LinePosition}";
            string nonsuccess = $"{TraceHelper.GetExceptionInfo(ex)} finished without success.";

            LogError(errorInfo, nonsuccess);

            return new InvalidWsdlException(errorMessage);
        }

        /// <summary>
        /// This function is due to the fact that when a structure wsdl:message does not have any schema wsdl:part objects structures cannot be created in an empty way.
        /// </summary>
        private void CreateEmptyStructure(ICustomStructure structure)
        {
            // The placeholder is an optional text attribute, with min 0 and max 1. The structure
            // is then registered through RegisterStructuresWithoutAttributes.
            ICustomStructureAttribute noneAttr = structure.CreateStructureAttribute("None", CustomObjectDescriptor<SOAPStructureAttributeDescriptor>.Instance);
            noneAttr.Description = "Attribute of a structure without any attributes in the service definition. The attribute value will be ignored.";
            noneAttr.SetType(TypeKind.Text);
            SOAPStructureAttributeDescriptor.MinOccurrenciesProperty.SetValue(noneAttr, "0");
            SOAPStructureAttributeDescriptor.MaxOccurrenciesProperty.SetValue(noneAttr, "1");
            structure.Description = "Structure without any attributes in the service definition.";

            RegisterStructuresWithoutAttributes(structure);
        }


        /// <summary>
        /// Builds a structure for a named model group. It returns an existing structure, or null
        /// when the group or its particle is missing.
        /// </summary>
        private ICustomStructure CreateStructure(ICustomClient client, XmlSchemaGroup schemaGroup, XmlQualifiedName qualifiedName)
        {
            StackFrame method = TraceHelper.GetFrame(1);

            soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(method, soapConsumerTraceSwitch) + $" named '{qualifiedName?.Name}' and in the namespace '{qualifiedName?.Namespace}'.");

            ICustomStructure structure = GetStructure(client, qualifiedName, KindOfXmlTag.group, "");

            if (structure != null)
            {
                return structure;
            }

            if (schemaGroup == null || schemaGroup.Particle == null)
            {
                return null;
            }

            string elementDocumentation = GetElementDocumentation(schemaGroup);
            ICustomStructure newStructure = CreateStructureWithBaseProperties(client, elementDocumentation, qualifiedName, KindOfXmlTag.group);
            // The group is recorded in schemaGroupsDictionary before its particle is expanded.
            // Dictionary.Add throws if the name is already a key.
            schemaGroupsDictionary.Add(qualifiedName, schemaGroup);
            SetStructureAttributes(client, newStructure, schemaGroup.Particle);

            soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(method, soapConsumerTraceSwitch));

            return newStructure;
        }

        /// <summary>
        /// Builds a structure for a named attribute group. An existing structure is returned, and a
        /// group with no attributes yields null instead of a placeholder structure.
        /// </summary>
        private ICustomStructure CreateStructure(ICustomClient client, XmlSchemaAttributeGroup attributeGroup, XmlQualifiedName qualifiedName)
        {
            StackFrame method = TraceHelper.GetFrame(1);

            soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(method, soapConsumerTraceSwitch) + $" named '{qualifiedName?.Name}' and in the namespace '{qualifiedName?.Namespace}'.");

            ICustomStructure structure = GetStructure(client, qualifiedName, KindOfXmlTag.attributeGroup, "");

            if (structure != null)
            {
                return structure;
            }

            if (attributeGroup.Attributes.Count == 0)
            {
                return null;
            }

            string elementDocumentation = GetElementDocumentation(attributeGroup);
            ICustomStructure newStructure = CreateStructureWithBaseProperties(client, elementDocumentation, qualifiedName, KindOfXmlTag.attributeGroup);

            // Each attribute is created in order. The first failure is wrapped with its position,
            // which ends the build.
            foreach (XmlSchemaObject schemaAttribute in attributeGroup.Attributes)
            {
                try
                {
                    CreateAttribute(client, newStructure, schemaAttribute);
                }
                catch (Exception e)
                {
                    throw MakeAttributeErrorMessage(schemaAttribute, e);
                }
            }

            soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(method, soapConsumerTraceSwitch));

            return newStructure;
        }

        /// <summary>
        /// Shared by every structure creation here. It creates the structure under the schema name
        /// and stores the original namespace, the trimmed name and the XML kind.
        /// </summary>
        private ICustomStructure CreateStructureWithBaseProperties(ICustomClient client, string elementDocumentation, XmlQualifiedName qualifiedName, KindOfXmlTag xmlTag)
        {
            ICustomStructure newStructure = client.CreateStructure(qualifiedName.Name, CustomObjectDescriptor<SOAPStructureDescriptor>.Instance);
            // The visible description is cut to 1997 characters by TrimWithEllipsis, while
            // OriginalDescription keeps the full documentation text.
            newStructure.Description = BridaNia.RuntimeCommon.StringUtils.TrimWithEllipsis(elementDocumentation, 1997);

            SOAPStructureDescriptor.OriginalDescriptionProperty.SetValue(newStructure, elementDocumentation);
            SOAPStructureDescriptor.OriginalNamespaceProperty.SetValue(newStructure, qualifiedName.Namespace);
            // The structure was created with the untrimmed name, but the stored original name has
            // surrounding whitespace removed.
            SOAPStructureDescriptor.OriginalNameProperty.SetValue(newStructure, qualifiedName.Name.Trim());
            SOAPStructureDescriptor.XmlKindProperty.SetValue(newStructure, GetKindOfXmlTagString(xmlTag));

            return newStructure;
        }
    }
}
