/*
 * Assigns model types to the attributes of structures imported from a WSDL once parsing has
 * created them, and records which SOAP features the service uses. SetMissingTypesInStructures
 * repeatedly scans every structure for attributes still typed NullType. It resolves each one from
 * its original XML type name, in turn as a structure, an enumeration static entity, a simple or
 * builtin type, or a SOAP array, and stops after a pass that sets nothing.
 * UnrollXmlGroupInStructures uses the same repeat-until-no-change pattern for XML groups.
 * IdentifyRecursiveStructures builds a reference graph between structures, including polymorphic
 * descendants, and flags recursion per strongly connected component. Lookups share the parser's
 * collections (simpleTypesDictionary, elementTypesDictionary, soapArrays, listSimpleTypes, the
 * unresolved-by-ref sets). Failures are logged, reported through SendToSauron and surfaced as
 * InvalidWsdlException or NameCollisionException.
 */
using ServiceStudio.Common;
using ServiceStudio.CrashAPI;
using ServiceStudio.Plugin.SOAP.Exceptions;
using ServiceStudio.Plugin.SOAP.Features;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.IntegrationPlugins.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using BridaNia.Model.Types;
using BridaNia.Model.Data;
using System.Xml.Linq;

namespace ServiceStudio.Plugin.SOAP.Parser
{
public partial class ImportedWSDL
{
        /// <summary>
        /// Runs a strongly connected components search over all client structures and registers the
        /// Recursion feature on every component the service returns, so structures that reach
        /// themselves through attributes are flagged.
        /// </summary>
        private void IdentifyRecursiveStructures(ICustomClient client)
        {
            // The lambda is the graph's successor function: for one structure it returns every
            // structure directly referenced by its attributes, so an edge A→B means A has an
            // attribute typed B or List of B.
            var stronglyConnectedComponents = new StronglyConnectedComponentsService<ICustomStructure>(structure =>
            {
                var linkedStructures = new List<ICustomStructure>();

                foreach (var attribute in structure.Attributes)
                {
                    ICustomStructure linkedStructure = null;
                    // A list attribute contributes its element structure; a plain structure
                    // attribute contributes itself; text, numeric and other non-structure types
                    // add no edge.
                    if (attribute.Type.TypeKind == TypeKind.List && attribute.Type.ListElementType is ICustomStructure)
                    {
                        linkedStructure = (ICustomStructure) attribute.Type.ListElementType;
                    }
                    else if (attribute.Type is ICustomStructure)
                    {
                        linkedStructure = (ICustomStructure) attribute.Type;
                    }

                    if (linkedStructure != null)
                    {
                        var linkedStructureQName = GetStructureQualifiedName(linkedStructure);
                        linkedStructures.Add(linkedStructure);
                        // A complexType with registered polymorphic children also links to each
                        // descendant, because a derived type may appear where the base is
                        // declared; without this, a cycle closed only through a subtype would go
                        // undetected.
                        if (SOAPStructureDescriptor.XmlKindProperty.GetValue(linkedStructure) == GetKindOfXmlTagString(KindOfXmlTag.complexType) &&
                            polymorphicStructuresChildrenDictionary.ContainsKey(linkedStructureQName))
                        {
                            foreach (var polymorphicChildQName in GetStructureDescendants(linkedStructure))
                            {
                                // Descendants with no matching complexType structure on the client
                                // come back null and are skipped, so the graph only holds real
                                // structures.
                                var polymorphicChildren = GetStructure(client, polymorphicChildQName, KindOfXmlTag.complexType);
                                if (polymorphicChildren != null)
                                    linkedStructures.Add(polymorphicChildren);
                            }
                        }
                    }
                }
                return linkedStructures;
            });

            // The graph is rooted at every structure of the client, so components unreachable from
            // any operation are still examined.
            var structureConnectedComponents = stronglyConnectedComponents.GetStronglyConnectedComponents(client.Structures);


            foreach (var structureConnectedComponent in structureConnectedComponents)
            {
                RegisterFeatureUsage(structureConnectedComponent, Feature.FeatureType.Recursion);
            }
        }

        /// <summary>
        /// Applies a resolved type kind to an attribute, turning it into a list when
        /// MaxOccursIsGreaterThanOne reports more than one occurrence. Example: maxOccurs
        /// "unbounded" with Structure gives List of newStructure; "1" with Structure gives
        /// Structure newStructure; "unbounded" with a scalar kind gives List of that kind.
        /// TypeKind.Object leaves the attribute's current type untouched in both branches, and
        /// newStructure is only used for the Structure kind.
        /// </summary>
        private void SetAttributeType(ICustomObjectWithType attribute, ICustomStructure newStructure,
            string maxOccurs, TypeKind attributeType)
        {
            if (MaxOccursIsGreaterThanOne(maxOccurs))
            {
                if (attributeType == TypeKind.Structure)
                {
                    attribute.SetType(TypeKind.List, newStructure);
                }
                else if (attributeType == TypeKind.NullType || attributeType == TypeKind.Object)
                {
                    // With many occurrences, NullType explicitly resets the attribute to NullType
                    // with no element, while Object falls through without changing anything.
                    if (attributeType != TypeKind.Object)
                        attribute.SetType(TypeKind.NullType, null);
                }
                else
                {
                    attribute.SetType(TypeKind.List, attributeType);
                }
            }
            else
            {
                if (attributeType == TypeKind.Structure )
                {
                    attribute.SetType(TypeKind.Structure, newStructure);
                }
                else if (attributeType != TypeKind.Object)
                {
                    // With a single occurrence, every kind other than Structure and Object,
                    // NullType included, is set directly as a scalar type.
                    attribute.SetType(attributeType);
                }
            }
        }

        /// <summary>
        /// Types an attribute with the identifier type of an enumeration static entity, or a list
        /// of that identifier when more than one occurrence is allowed. It then rewrites
        /// OriginalTypeProperty to the entity's original qualified name, so the descriptor records
        /// the XML type the entity came from.
        /// </summary>
        private void SetAttributeTypeWithStaticEntityType(ICustomObjectWithType attribute,
            ICustomEntity staticEntity, ICustomClient client, string maxOccurs)
        {
            if (MaxOccursIsGreaterThanOne(maxOccurs))
            {
                // The list type is obtained from the eSpace that owns the client through
                // GetOrCreateListType, keyed by the entity's identifier type.
                IListType listType =
                    ((IESpace) client.GetOwnerEspace()).GetOrCreateListType(((IEntity) staticEntity).IdentifierType);
                attribute.SetType((ServiceStudio.PluginAPI.Model.IType) listType);
            }
            else
            {
                attribute.SetType((ServiceStudio.PluginAPI.Model.IType) ((IEntity) staticEntity).IdentifierType);
            }

            var typeInNamespace = new XmlQualifiedName(
                SOAPStaticEntityDescriptor.OriginalNameProperty.GetValue(staticEntity),
                SOAPStaticEntityDescriptor.OriginalNamespaceProperty.GetValue(staticEntity));

            SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(attribute, typeInNamespace.ToString());
        }

        /// <summary>
        /// True when the attribute's data type belongs to a SOAPStaticEntity.
        /// SetMissingTypesInStructures uses it to skip attributes already bound to an enumeration
        /// even when their TypeKind reads NullType.
        /// </summary>
        private bool AttributeTypeIsStaticEntity(ICustomStructureAttribute attribute)
        {
            var dataType = ((BridaNia.Model.Types.IAttribute)attribute).DataType;
            return dataType != null && dataType.Parent is SOAPStaticEntity;
        }
        
        /// <summary>
        /// Same check for list attributes: true only when the list element's parent is a
        /// SOAPStaticEntity; any non-list type gives false.
        /// </summary>
        private bool AttributeListTypeIsStaticEntity(ICustomStructureAttribute attribute)
        {
            if (attribute.Type.TypeKind == TypeKind.List)
            {
                return (attribute.Type.ListElementType as ServiceStudio.Model.AbstractObject)?.GetParent() is SOAPStaticEntity;
            }

            return false;
        }

        /// <summary>
        /// Sets a scalar or list type through SetAttributeType with no structure. It then converts
        /// the attribute's original XML default into a default value for that type kind and stores
        /// it both on the model attribute and in OriginalDefaultValueProperty. The original is read
        /// first because the final step overwrites the descriptor with the converted value.
        /// </summary>
        private void SetAttributeMissingType(ICustomStructureAttribute attribute, string maxOccurs, TypeKind type)
        {
            string originalValue = SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty.GetValue(attribute);

            SetAttributeType(attribute, null, maxOccurs, type);

            var ossDefaultValue = DefaultValuesUtils.GetDefaultValue(originalValue, type, attribute);

            ((BridaNia.Model.Types.IAttribute)attribute).SetDefaultValue(ossDefaultValue); 
            SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty.SetValue(attribute, ossDefaultValue);
        }

        /// <summary>
        /// Converts the stored default as TypeKind.Object, since the attribute is typed as an
        /// enumeration identifier. It applies the result through the setter that matches the
        /// attribute's concrete kind: structure attribute, action input or action output. Any other
        /// kind only has its descriptor updated.
        /// </summary>
        private void SetAttributeDefaultValue(ICustomObjectWithType attribute, ICustomEntity staticEntity,
            ICustomClient client, string maxOccurs)
        {
            // The value will not matter since default values are not supported for static entities
            var ossDefaultValue = DefaultValuesUtils.GetDefaultValue(SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty.GetValue(attribute), TypeKind.Object, attribute);

            if (attribute is ICustomStructureAttribute attributeCustomStructure)
                ((BridaNia.Model.Types.IAttribute)attributeCustomStructure).SetDefaultValue(ossDefaultValue);
            else if (attribute is ICustomActionInput actionAttribute)
                ((BridaNia.Model.IInputParameter)actionAttribute).SetDefaultValue(ossDefaultValue);
            else if (attribute is ICustomActionOutput actionOutputAttribute)
                actionOutputAttribute.SetDefaultValue(ossDefaultValue);

            SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty.SetValue(attribute, ossDefaultValue);
        }
        

        /// <summary>
        /// The method uses both the attributeQualifiedName to access the type's simpleTypes info and the attribute to access the attribute name to set the two for better error 
        /// traceability. 
        /// The method must deal with a series of types of attribute types
        /// Structures and entities must be accessed directly from the client
        /// Non-Builtin types (string, float, boolean,etc) and relative type attribute aliases (allItems < abbreviation < language) must be accepted as TypeKind.Text along the alias' default value
        /// Enumerations' types end in a static entity
        /// Builtin types must be mapped from their C# value to their XmlSchema value
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="client"></param>
        /// <param name="maxOccurs"></param>
        /// <param name="qNameType"></param>
        private void SetAttributeMissingType(ICustomClient client, ICustomStructureAttribute attribute,
            string maxOccurs, XmlQualifiedName qNameType)
        {
            // The caller's stack frame labels the trace; StartOperation here is paired with
            // EndOperation at the end on success, while the failure path closes the trace through
            // LogError with a NoSuccess message before throwing.
            var frame = TraceHelper.GetFrame(1);
            soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch) +
                                                   $" with uri named '{qNameType?.Name}' in the namespace: '{qNameType?.Namespace}'.");

            // An enumeration declared as a named simpleType becomes a static entity, so that
            // lookup is tried before any builtin mapping.
            var staticEntity = GetStaticEntityForEnumeration(client, qNameType,false, KindOfXmlTag.simpleType, null);

            if (staticEntity != null)
            {
                SetAttributeTypeWithStaticEntityType(attribute, staticEntity, client, maxOccurs);
                SetAttributeDefaultValue(attribute, staticEntity, client, maxOccurs);
            }
            else
            {
                // For a simple type declared as an XSD list, an element keeps the whole value as
                // one xs:string, while any other XML kind is forced to Unbounded so the later
                // mapping yields a List of the item type.
                if (listSimpleTypes.Contains(qNameType))
                {
                    if (SOAPStructureAttributeDescriptor.XmlKindProperty.GetValue(attribute) == "element")
                    {
                        qNameType = XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).QualifiedName;
                    }
                    else
                    {
                       maxOccurs = Unbounded;
                    }
                }

                // Map SOAP type to OSS
                var attributeType = TypeKind.NullType;
                // Builtin XSD types map by local name through dataTypeToTypeKind; a name missing
                // from that dictionary makes the indexer throw KeyNotFoundException rather than
                // leave NullType.
                if (SOAPUtils.IsBuiltinType(qNameType))
                {
                    attributeType = dataTypeToTypeKind[qNameType.Name];
                }
                else // Could be a simple type !
                {
                    // A user-defined simple type is resolved to the builtin it derives from, for
                    // example a restriction of xs:int maps through "int"; a null result leaves
                    // attributeType at NullType.
                    var underlyingBuiltInType = GetUnderlyingBuiltInType(qNameType);
                    if (underlyingBuiltInType != null)
                    {
                        attributeType = dataTypeToTypeKind[underlyingBuiltInType.Name];
                    }
                }

                // NullType here means no mapping was found. The generic Exception thrown below is
                // caught by SetMissingTypesInStructures and rewrapped with structure and attribute
                // details.
                if (attributeType != TypeKind.NullType)
                {
                    SetAttributeMissingType(attribute, maxOccurs, attributeType);
                }
                else
                {
                    var errorMessage = $"Unexpected error in the SetAttributeMissingType method. A builtinType was not found for {qNameType} when trying to set the type for the attribute {attribute.Name}.";
                    string initialStartForAll = TraceHelper.GetErrorInfo(frame, soapConsumerTraceSwitch, errorMessage);
                    var finalEnd = "throw [Exception] 'Exception' " + TraceHelper.NoSuccess(frame, soapConsumerTraceSwitch);
                    LogError(initialStartForAll, finalEnd);
                    throw new Exception(errorMessage);
                }
            }
            soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch));
        }

        /// <summary>
        /// Every SOAP array use registers SOAPArrays; arrays marked multidimensional, or whose
        /// element type is itself a SOAP array, also register MultidimensionalArrays.
        /// </summary>
        private void RegisterSoapArrayFeatures(SoapArrayDefinition soapArrayDefinition, ICustomStructure structure)
        {
            RegisterFeatureUsage(structure,Feature.FeatureType.SOAPArrays);
            if (soapArrayDefinition.IsMultidimensional || TypeOfSoapArrayIsAnotherSoapArray(soapArrayDefinition))
                RegisterFeatureUsage(structure, Feature.FeatureType.MultidimensionalArrays);
        }

        /// <summary>
        /// Action counterpart of the structure overload above, registering the same two features on
        /// the action instead of a structure.
        /// </summary>
        private void RegisterSoapArrayFeatures(SoapArrayDefinition soapArrayDefinition, ICustomAction action)
        {
            RegisterFeatureUsage(action, Feature.FeatureType.SOAPArrays);
            if (soapArrayDefinition.IsMultidimensional || TypeOfSoapArrayIsAnotherSoapArray(soapArrayDefinition))
                RegisterFeatureUsage(action,Feature.FeatureType.MultidimensionalArrays);
        }

        /// <summary>
        /// Types an attribute as a list of the SOAP array's element type, always with Unbounded
        /// occurrences. It tries, in order, a complexType structure, a static entity matched on
        /// original name and namespace, a builtin type, and the builtin underlying a simple type.
        /// It returns true once a type is set and false when nothing matched, leaving the attribute
        /// unchanged.
        /// </summary>
        private bool SetSoapArrayTypeInAttribute(ICustomObjectWithType attribute,
            SoapArrayDefinition soapArrayDefinition, ICustomClient client)
        { 
            var maxOccurs = Unbounded;
            var attributeType = soapArrayDefinition.TypeQualifiedName;

            var structure = GetStructure(client, attributeType, KindOfXmlTag.complexType);
            if (structure != null)
            {
                SetAttributeType(attribute, structure, maxOccurs, TypeKind.Structure);
                return true;
            }

            // Where is lazy, so the same query is enumerated by SingleOrDefault and again in the
            // catch block when the error table is built.
            var foundEntities = client.Entities.Where(ent =>
                SOAPStaticEntityDescriptor.OriginalNameProperty.GetValue(ent) == attributeType.Name &&
                SOAPStaticEntityDescriptor.OriginalNamespaceProperty.GetValue(ent) == attributeType.Namespace);
            ICustomEntity staticEntity;
            try
            {
                // SingleOrDefault yields null for no match and throws InvalidOperationException
                // for more than one; the catch turns that into a NameCollisionException listing
                // every conflicting entity under a header row.
                staticEntity = foundEntities.SingleOrDefault();
            }
            catch (Exception ex)
            {
                var columNames = new List<string[]> { new string[] { "Name", "Namespace", "XML Kind" } };
                columNames.AddRange(foundEntities.Select(ent => new string[]
                {
                    SOAPStaticEntityDescriptor.OriginalNameProperty.GetValue(ent),
                    SOAPStaticEntityDescriptor.OriginalNamespaceProperty.GetValue(ent),
                    SOAPStaticEntityDescriptor.XmlKindProperty.GetValue(ent)
                }));
                throw MakeSequenceErrorMessage(ex, attributeType.Name, attributeType.Namespace, columNames);
            }

            if (staticEntity != null)
            {
                SetAttributeTypeWithStaticEntityType(attribute, staticEntity, client, maxOccurs);
                SetAttributeDefaultValue(attribute, staticEntity, client, maxOccurs);
                return true;
            }

            var builtinType = GetTypeKindFromBuiltinType(attributeType);
            if (builtinType != TypeKind.NullType)
            {
                // The array's element type is already a builtin XSD type, so the attribute becomes
                // a list of its mapped kind directly.
                attribute.SetType(TypeKind.List, builtinType);
                return true;
            }

            //We have to check deeper; it could be a list of enumerations that are our List of text with default values
            var underlyingBuiltInType = GetUnderlyingBuiltInType(attributeType);
            if (underlyingBuiltInType != null)
            {
                var ossType = GetTypeKindFromBuiltinType(underlyingBuiltInType);
                if (ossType != TypeKind.NullType)
                {
                    attribute.SetType(TypeKind.List, ossType);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when the array's element type name equals the qualified name of another declared
        /// SOAP array, meaning an array of arrays.
        /// </summary>
        private bool TypeOfSoapArrayIsAnotherSoapArray(SoapArrayDefinition soapArrayDefinition) {
            var attributeType = soapArrayDefinition.TypeQualifiedName;
            return soapArrays.Any(soapArray => soapArray.QualifiedName == attributeType);
        }
        /// <summary>
        /// Only structure attributes in Web Services interfaces need to have their types set after parsing, other attributes should be fine,
        /// as we are using the strongly typed approach, and all attributes need to have a type specified.
        /// 
        /// Detailed rationale:
        /// Structures nested in web services interfaces were all created with a void (null) type since we did not have them
        /// loaded at the time of creating them OR we could have a relation in a Structure creation order that relies on deep nesting of elements
        /// 
        /// Besides setting the Structure Attribute a type we might also have to create Static Entities and possibly parameters if enumerations
        /// are found in the Structure passed.
        /// </summary>
        /// <param name="client"></param>
        private void SetMissingTypesInStructures(ICustomClient client)
        {
            // Types are resolved by repeated passes because a structure may not exist yet when
            // another one refers to it, and deep nesting can make one attribute depend on another
            // being resolved first.
            var frame = TraceHelper.GetFrame(1);
            TraceHelper.StartSoapOperation(frame, soapConsumerTraceSwitch);

            bool foundMissingType;

            // Each pass sets foundMissingType only when some attribute was actually typed; a pass
            // that changes nothing ends the loop, and attributes that never resolve simply stay
            // NullType.
            do
            {
                foundMissingType = false;
                foreach (var structure in client.Structures)
                {
                    // The filter result is copied with ToArray so the set iterated in this pass is
                    // fixed before attributes are retyped inside the loop body.
                    foreach (var attribute in structure.Attributes.Where(att =>
                        att.Type.TypeKind == TypeKind.NullType && !AttributeTypeIsStaticEntity(att)).ToArray())
                    {
                        try
                        {
                            var attributeType = SOAPStructureAttributeDescriptor.OriginalTypeProperty.GetValue(attribute);
                            // An element declared without a type defaults to xs:anyType under XML
                            // Schema; the name is written back into the descriptor so later passes
                            // and the parse below see it, and the AnyType feature is registered.
                            if (string.IsNullOrEmpty(attributeType) &&
                                SOAPStructureAttributeDescriptor.XmlKindProperty.GetValue(attribute) == "element")
                            {
                                attributeType = new XmlQualifiedName("anyType", "http://www.w3.org/2001/XMLSchema").ToString();
                                RegisterFeatureUsage(structure, Feature.FeatureType.AnyType);
                                SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(attribute, attributeType);
                            }

                            var maxOccurs = SOAPStructureAttributeDescriptor.MaxOccurrenciesProperty.GetValue(attribute);

                            // Members of a choice structure are forced to a single occurrence, so
                            // they never become lists here.
                            if (IsAChoiceStructure(structure))
                            {
                                maxOccurs = "1";
                            }

                            XmlQualifiedName qNameType;
                            try
                            {
                                // A type string that cannot be parsed into a qualified name raises
                                // InvalidWsdlException with a missing data type hint; the outer
                                // catch then rewraps it with the structure and attribute names.
                                qNameType = attributeType.ToQName();
                            }
                            catch (Exception ex)
                            {
                                var extraMessage = SOAPHelper.GetExceptionMessage(ex) + " There might be a missing data type";
                                string initialStartForAll = TraceHelper.GetExceptionInfo(ex) + " got the error '" + extraMessage +"'. with '" + attributeType + "'";
                                var finalEnd = TraceHelper.GetExceptionInfo(ex) + " finished without success.";
                                LogError(initialStartForAll, finalEnd);
                                throw new InvalidWsdlException(extraMessage);
                            }

                            // Attributes introduced through an XML attribute ref are resolved by
                            // SetMissingAttribute, whose result feeds the loop flag; none of the
                            // element and simple type checks below apply to them.
                            if (unresolvedAttributesByRef.Contains(attribute))
                            {
                                foundMissingType |= SetMissingAttribute(client, attribute, qNameType);
                                continue;
                            }

                            // Attributes that came from an element ref are looked up by element
                            // name; all others are looked up with KindOfXmlTag.simpleType.
                            var kindOfTag = unresolvedElementsByRef.Contains(attribute) ? KindOfXmlTag.element : KindOfXmlTag.simpleType;

                            var newStructure = GetStructure(client, qNameType, kindOfTag);
                            if (newStructure != null)
                            {
                                SetAttributeType(attribute, newStructure, maxOccurs, TypeKind.Structure);
                                foundMissingType = true;
                            }
                            // An enumeration without a name is attributed to an element with the given name inside of another XML element 
                            // (e.g.: <s:element minOccurs="1" maxOccurs="1" name="Duration" nillable="true">)
                            // Therefore they must be named after the element
                            else if (kindOfTag == KindOfXmlTag.element)
                            {
                                // An anonymous enumeration inside an element declaration is named
                                // after the element, so the static entity is looked up by the
                                // element's qualified name.
                                var staticEntity = GetStaticEntityForEnumeration(client, qNameType, true,KindOfXmlTag.element, null);

                                if (staticEntity != null)
                                {
                                    SetAttributeTypeWithStaticEntityType(attribute, staticEntity, client, maxOccurs);
                                    SetAttributeDefaultValue(attribute, staticEntity, client, maxOccurs);
                                    foundMissingType = true;
                                    continue;
                                }
                                else if (elementTypesDictionary.ContainsKey(qNameType))
                                {
                                    // The element maps to its declared type. The structure lookup
                                    // still uses the element's own name as a complexType, and only
                                    // when that finds nothing is the declared simple type
                                    // resolved, so either way the attribute counts as resolved.
                                    var simpleTypeQualifiedType = elementTypesDictionary[qNameType];

                                        newStructure = GetStructure(client, qNameType, KindOfXmlTag.complexType);
                                        if (newStructure != null)
                                        {
                                            SetAttributeType(attribute, newStructure, maxOccurs, TypeKind.Structure);
                                        }
                                        else
                                        {
                                            SetAttributeMissingType(client, attribute, maxOccurs, simpleTypeQualifiedType);
                                        }
                                        foundMissingType = true;
                                        continue;

                                }
                            }
                            else if (simpleTypesDictionary.ContainsKey(qNameType))
                            {
                                // A named simple type that is not an enumeration is resolved to
                                // its builtin kind, or to a static entity for a simpleType
                                // enumeration, by the overload above.
                                SetAttributeMissingType(client, attribute, maxOccurs, qNameType);
                                foundMissingType = true;
                            }
                            else if (soapArrays.Any(soapArray => soapArray.QualifiedName == qNameType))
                            {
                                // SOAP array features are registered each time this branch runs;
                                // multidimensional arrays and arrays of arrays are not typed here
                                // and keep NullType.
                                var soapArrayDefinition = soapArrays.FirstOrDefault(soapArray => soapArray.QualifiedName == qNameType);
                                
                                RegisterSoapArrayFeatures(soapArrayDefinition, structure);
                                if (!soapArrayDefinition.IsMultidimensional && !TypeOfSoapArrayIsAnotherSoapArray(soapArrayDefinition))
                                {
                                    foundMissingType |= SetSoapArrayTypeInAttribute(attribute, soapArrayDefinition, client);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure on one attribute aborts the whole pass: it is logged
                            // with the structure and attribute names and rethrown as an
                            // InvalidWsdlException built by MakeStructureExceptionMessage.
                            string initialStartForAll = TraceHelper.GetExceptionInfo(ex) + $" with structure: '{structure.Name}' and attribute: '{attribute.Name}'";
                            var finalEnd = TraceHelper.GetExceptionInfo(ex) + " finished without success.";
                            LogError(initialStartForAll, finalEnd);
                            throw MakeStructureExceptionMessage(ex: ex, structure: structure, attr: attribute);
                        }
                    }
                }
            }
            while (foundMissingType);
            
            soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch));
        }

        /// <summary>
        /// Unrolls XML groups until a full pass over all structures reports none, since unrolling
        /// one group may expose further groups to unroll.
        /// </summary>
        private void UnrollXmlGroupInStructures(ICustomClient client)
        {
            bool foundXmlGroup;
            do
            {
                foundXmlGroup = false;
                foreach (var structure in client.Structures)
                {
                    try
                    {
                        // UnrollXmlGroup is called before the OR, so every structure is still
                        // processed in each pass after one has already reported a group.
                        foundXmlGroup = UnrollXmlGroup(client, structure) || foundXmlGroup;
                    }
                    catch (Exception ex)
                    {
                        throw MakeStructureExceptionMessage(ex, structure);
                    }
                }
            }
            while (foundXmlGroup);
        }

        /// <summary>
        /// Builds, but does not throw, the exception callers raise for a structure-level failure.
        /// The detail names the attribute when one is given, plus the structure's original name,
        /// XML kind and namespace, and the inner exception message. It logs that row as a table and
        /// reports the exception through SendToSauron. The structure must implement ISOAPStructure
        /// or the casts throw.
        /// </summary>
        private InvalidWsdlException MakeStructureExceptionMessage(Exception ex, ICustomStructure structure, ICustomStructureAttribute attr = null)
        {
            var structureName = ((ISOAPStructure) structure).OriginalName;
            var structureNameSpace = ((ISOAPStructure) structure).OriginalNamespace;
            var structureKind = ((ISOAPStructure) structure).XmlKind;
            var inAttribute = $"{(attr != null ? "attribute '" + attr.Name + "' from " : string.Empty)}";
            var detail = $"while processing {inAttribute} {structureName} ({structureKind}) from namespace {structureNameSpace} (Detail: {SOAPHelper.GetExceptionMessage(ex)})";
            
            List<string[]> columnNames =
                new List<string[]>
                {
                    new string[] { "Original Name", "Namespace", "Type Kind Name" },
                    new string[] { structureName, structureNameSpace, structureKind }
                };
            soapConsumerTraceSwitch.LogTableVariables(columnNames, "Attribute's Structure Issue");
            SendToSauron(ex);

            // A NameCollisionException is labelled as an internal exception; every other cause is
            // reported as a plain error, both wrapped in InvalidWsdlException.
            if (ex is NameCollisionException)
            {
                return new InvalidWsdlException("Internal exception " + detail);
            }
            else
            {
                return new InvalidWsdlException("Error occurred " + detail);
            }
        }
        
        /// <summary>
        /// Build an exception with a non-singleton message flooded with helpful trace information.
        /// </summary>
        /// <param name="ex">OutsideException</param>
        /// <param name="nodeName">Name of the node</param>
        /// <param name="nodeNamespace">Namespace of the node</param>
        /// <param name="nonsingleStructures">Non singleton Structures</param>
        /// <param name="detail"></param>
        /// <returns>NameCollisionException instance</returns>
        private NameCollisionException MakeSequenceErrorMessage(Exception ex, string nodeName, string nodeNamespace, List<string[]> nonsingleStructures, string detail = "")
        {
            // Logs the expected single name and namespace and the table of candidate rows before
            // the message is built.
            soapConsumerTraceSwitch.WriteLineError($" name: '{nodeName}', namespace'{nodeNamespace}' should have a single value.");
            soapConsumerTraceSwitch.LogTableVariables(nonsingleStructures, "Name Collision Issue");
            // An empty detail adds nothing; otherwise it is bracketed with a trailing period, so
            // detail "x" becomes "[x.]".
            var detailTemp = (detail == "") ? string.Empty : "[" + detail + ".]";

            // A row count of zero gives the not found wording, anything else the collision
            // wording. The caller above always passes a header row first, so its message always
            // uses the collision wording.
            var reason = nonsingleStructures.Count == 0 ?
                $"no XML Node with the name '{nodeName}' was found in the namespace '{nodeNamespace}' {detailTemp}" :
                $"there might be a name collision issue: more than one XML Node with the name '{nodeName}' in the namespace '{nodeNamespace}' {detailTemp}";

            return new NameCollisionException(SOAPHelper.GetExceptionMessage(ex) + " - " + reason);
        }

        /// <summary>
        /// Reports an exception together with the client's files, taken by
        /// SOAPHelper.GetClientFiles with the "importing_" prefix, as attachments.
        /// </summary>
        internal void SendToSauron(Exception ex)
        {
            ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(() =>
            {
                IDictionary<string, byte[]> clientFiles = SOAPHelper.GetClientFiles(this, "importing_");
                // The ExceptionWithAttachments is thrown inside the action on purpose, so that
                // ExecuteWithSilentErrorHandling receives it and handles it with the SOAP consumer
                // message and ExceptionType.SOAPConsumer given below.
                throw new ExceptionWithAttachments(ex.Message, ex, clientFiles.ToArray());
            }), "SOAP Client, failed to consume a SOAP web service", ExceptionType.SOAPConsumer, null, null);
        }
    }
}
