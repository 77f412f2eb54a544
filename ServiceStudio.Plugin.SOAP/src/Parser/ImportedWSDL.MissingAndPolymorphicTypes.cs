/*
 * Fills in what the WSDL parser left incomplete, reshapes structures for polymorphism and groups,
 * and prunes structures and static entities the client does not use. The work reads shared parser
 * state: attributesDictionary and simpleTypesDictionary for attribute and type data, and the
 * structure and action feature dictionaries that flag polymorphism and recursion. SetMissingTypes
 * fixes structure types first, then unrolls group references, and only then types the static
 * entities, because unrolling can move types into structures. The polymorphism pass starts from
 * the flagged actions and recurses through parameters, structure attributes and schema
 * descendants. The counting and removal methods are public and run on the finished client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ServiceStudio.Common;
using ServiceStudio.IntegrationPlugins.Utils;
using ServiceStudio.Plugin.SOAP.Enumerations;
using ServiceStudio.Plugin.SOAP.Features;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using BridaNia.Model.Plugins;

namespace ServiceStudio.Plugin.SOAP.Parser
{
    public partial class ImportedWSDL
    {
        /// <summary>
        /// Returns false and changes nothing when qNameType has no entry in attributesDictionary.
        /// Otherwise it fills the default value, description and type, and returns true. The type
        /// comes from the first rule that matches: an enumeration static entity found under the
        /// attribute's own name; an enumeration found under its declared type as a simpleType; a
        /// builtin type; a simple type whose chain ends in a builtin. It throws when none of these
        /// match.
        /// </summary>
        private bool SetMissingAttribute(ICustomClient client, ICustomStructureAttribute attribute, XmlQualifiedName qNameType) {
            var stackFrame = TraceHelper.GetFrame();
            // Both return paths close this trace operation through EndOperation.
            TraceHelper.StartSoapOperation(stackFrame, soapConsumerTraceSwitch);
            // Not all attributes appear in the XML, some of them are default values or nillable
            attributesDictionary.TryGetValue(qNameType, out AttributeInfo attributeInfo);
            if (attributeInfo != null) {
                // validation if the object was copied from an attribute group that was previously loaded
                // or if the attribute already was copied from a previous occurrence
                string defaultValue = SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty.GetValue(attribute);
                if (defaultValue == null) {
                    defaultValue = attributeInfo.Default;
                    SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty.SetValue(attribute, defaultValue);
                }
                if (string.IsNullOrEmpty(SOAPStructureAttributeDescriptor.OriginalDescriptionProperty.GetValue(attribute))) {
                    SOAPStructureAttributeDescriptor.OriginalDescriptionProperty.SetValue(attribute, attributeInfo.Description);
                    // The displayed description is cut with TrimWithEllipsis at 1997. The full
                    // text stays in OriginalDescriptionProperty, and a non-empty value there keeps
                    // this block from running again.
                    attribute.Description = BridaNia.RuntimeCommon.StringUtils.TrimWithEllipsis(attributeInfo.Description, 1997);
                }
                // The attribute-name enumeration branch always uses a single occurrence. List
                // detection only applies once the declared type is examined.
                string maxOccurrencies = Definitions.OccurencyOne;
                // check if the type is an enumeration
                var staticEntity = GetStaticEntityForEnumeration(client, qNameType.Name, qNameType.Namespace, null, KindOfXmlTag.attribute);
                if (staticEntity != null) {
                    SetAttributeTypeWithStaticEntityType(attribute, staticEntity, client, maxOccurrencies);
                    SetAttributeDefaultValue(attribute, staticEntity, client, maxOccurrencies);
                }
                else {
                    // check if it is a list type
                    maxOccurrencies = attributeInfo.TypeIsList ? Unbounded : Definitions.OccurencyOne;
                    // store the original type for supporting any type attribute type change
                    qNameType = attributeInfo.Type;
                    SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(attribute, qNameType.ToString());

                    staticEntity = GetStaticEntityForEnumeration(client, qNameType.Name, qNameType.Namespace, null, KindOfXmlTag.simpleType);
                    if (staticEntity != null) {
                        // check if the type is an enumeration
                        SetAttributeTypeWithStaticEntityType(attribute, staticEntity, client, maxOccurrencies);
                        SetAttributeDefaultValue(attribute, staticEntity, client, maxOccurrencies);
                    }
                    else {
                        TypeKind typeKind;
                        // check if it is a reference to a builtin type
                        if (SOAPUtils.IsBuiltinType(qNameType)) {
                            // dataTypeToTypeKind is keyed by local name only, so the namespace of
                            // the builtin plays no part here.
                            typeKind = dataTypeToTypeKind[qNameType.Name];
                        }
                        else {
                            // this is declared as a simple type
                            XmlQualifiedName underlyingBuiltInType = GetUnderlyingBuiltInType(qNameType);
                            if (underlyingBuiltInType != null) {
                                typeKind = dataTypeToTypeKind[underlyingBuiltInType.Name];
                            }
                            else {
                                string errMsg = string.Format("Unexpected error in the SetAttributeMissingType method. A builtinType was not found for {0} when trying to set the type for the attribute {1}.", qNameType, attribute.Name);
                                string basicInfo = TraceHelper.GetErrorInfo(stackFrame, soapConsumerTraceSwitch, errMsg);
                                string errInfo = "throw [Exception] 'Exception' in " + TraceHelper.GetBasicInfo(stackFrame, soapConsumerTraceSwitch);
                                // The error is logged before it is thrown, so it is recorded even
                                // if a caller catches the exception.
                                LogError(basicInfo, errInfo);
                                throw new Exception(errMsg);
                            }
                        }

                        // A null structure is passed, so the attribute gets a basic type of
                        // typeKind, or a list of it when maxOccurrencies is Unbounded.
                        SetAttributeType(attribute, null, maxOccurrencies, typeKind);
                        string defaultVal = ServiceStudio.IntegrationPlugins.Utils.DefaultValuesUtils.GetDefaultValue(defaultValue, typeKind, attribute);
                        ((BridaNia.Model.Types.IAttribute)attribute).SetDefaultValue(defaultVal);
                    }
                }
                soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(stackFrame, soapConsumerTraceSwitch));
                return true;
            }
            soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(stackFrame, soapConsumerTraceSwitch));
            return false;
        }

        // Finds is one of the structure types has an underlying XSD type
        private XmlQualifiedName GetUnderlyingBuiltInType(XmlQualifiedName qualifiedName) {
            XmlQualifiedName underlyingBuiltInType = null;

            if (simpleTypesDictionary.ContainsKey(qualifiedName)) {
                XmlQualifiedName lastUnderlyingType;
                XmlQualifiedName simpleTypeUnderlyingType = simpleTypesDictionary[qualifiedName];
                while (simpleTypeUnderlyingType != null && !SOAPUtils.IsBuiltinType(simpleTypeUnderlyingType)) {
                    simpleTypesDictionary.TryGetValue(simpleTypeUnderlyingType, out lastUnderlyingType);
                    simpleTypeUnderlyingType = lastUnderlyingType;
                };
                underlyingBuiltInType = simpleTypeUnderlyingType;
            }

            return underlyingBuiltInType;
        }

        /*
         * When setting previous structures in the class, some objects are not being converted into structures (because of the lazy loaded entities)
         * This method sets the missing Value attribute types in the static entities
         */
        private void SetMissingTypesInStaticEntities(ICustomClient client) {
            var stackFrame = TraceHelper.GetFrame();
            //Entities can be inside either groups or they may be imported entities (defined in different wsdls)
            //client contains all entities defined in the main wsdl (imported entities
            //may not appear here but they will do in some structure.

            foreach (var entity in client.Entities) {
                // The entity's Identifier is treated as its Value attribute, whose type must be a
                // basic type.
                var value = (ICustomEntityAttribute)entity.Identifier;

                // Only entities whose Value attribute has no type, or TypeKind.None, are touched.
                // Already-typed entities keep their type.
                if (value.Type is null || value.Type.TypeKind == TypeKind.None) {
                    // The entity's stored original XSD type is the starting point for the simple
                    // type chain walk.
                    XmlQualifiedName type = SOAPUtils.ToQName(SOAPStaticEntityDescriptor.OriginalTypeProperty.GetValue(entity));
                    XmlQualifiedName builtInType = GetUnderlyingBuiltInType(type);
                    if (builtInType != null) {
                        // The length is read before SetType because SetType can set its own
                        // length. Taking the maximum keeps the larger one. Example: an initial 50
                        // and a new 20 gives 50. A missing initial length counts as 0, so the
                        // type's length wins.
                        int entityInitialLength = value.Length.GetValueOrDefault();
                        value.SetType(GetTypeKindFromBuiltinType(builtInType));
                        if (value.Length.HasValue) {
                            value.Length = Math.Max(entityInitialLength, value.Length.Value);
                        }
                    }
                    else {
                        string errMsg = string.Format("Unexpected error in the SetMissingTypesInStaticEntities method. A builtinType was not found for {0} when trying to set the Value attribute's type in the static entity {1}.", type, entity.Name);
                        string basicInfo = TraceHelper.GetErrorInfo(stackFrame, soapConsumerTraceSwitch, errMsg);
                        string errInfo = "throw [Exception] 'Exception' " + TraceHelper.NoSuccess(stackFrame, soapConsumerTraceSwitch);
                        LogError(basicInfo, errInfo);
                        // Any static entity whose original type does not resolve to a builtin
                        // stops the whole pass with an exception.
                        throw new Exception(errMsg);
                    }
                }
            }
            soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(stackFrame, soapConsumerTraceSwitch));
        }

        private void SetMissingTypes(ICustomClient client) {
            // Structures are typed first because group unrolling copies their attributes, types
            // included, into other structures.
            SetMissingTypesInStructures(client);
            //XmlGroup elements (attributeGroups) must be unrolled (if so) before setting missing static entities' types
            //because it may contain types and the all contents will only be moved to the structure after unrolling them.
            UnrollXmlGroupInStructures(client);
            SetMissingTypesInStaticEntities(client);
        }

        /// <summary>
        /// Matches polymorphic structures by original name plus PolymorphicStructureSuffix and by
        /// namespace. It returns null when none match. When several match, SingleOrDefault throws,
        /// and the catch rethrows a table-shaped error: a header row, then one row per match.
        /// </summary>
        private ICustomStructure GetPolymorphicStructure(ICustomClient client, XmlQualifiedName qualifiedName) {
            var structures = client.Structures.OfType<SOAPStructurePolymorphic>().Where(structure =>
                SOAPStructurePolymorphicDescriptor.OriginalNameProperty.GetValue(structure) == qualifiedName.Name + PolymorphicStructureSuffix
                && SOAPStructurePolymorphicDescriptor.OriginalNamespaceProperty.GetValue(structure) == qualifiedName.Namespace);

            try {
                return structures.SingleOrDefault();
            }
            catch (Exception ex) {
                List<string[]> entities;
                List<string[]> listDisplayEntities = new List<string[]>();
                listDisplayEntities.Add(new string[3] { "OriginalName", "Namespace", "XML Kind" });
                entities = listDisplayEntities;
                // Each row shows the searched name, not the matched structure's name, along with
                // the match's namespace and XML kind.
                entities.AddRange(structures.Select(ent => new string[] {
                    qualifiedName.Name,
                    SOAPStaticEntityDescriptor.OriginalNamespaceProperty.GetValue(ent),
                    SOAPStaticEntityDescriptor.XmlKindProperty.GetValue(ent),
                }));
                throw MakeSequenceErrorMessage(ex, string.Empty, string.Empty, entities, "Polymorphism scenario");
            }
        }

        /// <summary>
        /// A structure that is already polymorphic is returned as is, so repeated passes do not
        /// wrap it twice. Otherwise an existing polymorphic counterpart is reused, and one is
        /// created only when none exists.
        /// </summary>
        private ICustomStructure GetOrCreatePolymorphicStructure(ICustomClient client, ICustomStructure structure) {
            if (structure is SOAPStructurePolymorphic)
                return structure;

            XmlQualifiedName polymorphicClonedStructureName = GetStructureQualifiedName(structure);
            ICustomStructure clonedStructure = GetPolymorphicStructure(client, polymorphicClonedStructureName);

            return clonedStructure ?? CreatePolymorphicStructure(client, structure);
        }

 
        /// <summary>
        /// Applies the per-object overload to every attribute of the structure. A null structure
        /// does nothing.
        /// </summary>
        internal void SetPolymorphicTypes(ICustomClient client, ICustomStructure structure, ICustomAction action) {
            // This function sets the polymorphic types of the structure's attributes, 380 polymorphism scenario
            if (structure != null) {
                foreach (var attribute in structure.Attributes) {
                    SetPolymorphicTypes(client, attribute, action);
                }
            }
        }

        // This function sets the polymorphic structure when they're needed, 390 and 400 polymorphism scenario
        private void SetPolymorphicTypes(ICustomClient client, ICustomObjectWithType actionParameter, ICustomAction action) {
            ICustomStructure structureFromObject;
            TypeKind list;

            if(actionParameter.Type.TypeKind == TypeKind.List) {
                structureFromObject = actionParameter.Type.ListElementType as ICustomStructure;
                list = TypeKind.List;
            } else {
                structureFromObject = actionParameter.Type as ICustomStructure;
                list = TypeKind.Structure;
            }

            if (structureFromObject == null)
                return;

            ICustomStructure polymorphicStructure = null;
            // Replace the structure by its polymorphic structure
            if (structureFeaturesDictionary.ContainsKey(structureFromObject) && structureFeaturesDictionary[structureFromObject].Contains(Feature.FeatureType.Polymorphism)) {
                polymorphicStructure = GetOrCreatePolymorphicStructure(client, structureFromObject);
                actionParameter.SetType(list, polymorphicStructure);
            }
            // 380 polymorphism scenario applies when the attributes of the structure use polymorphism
            if (structureFeaturesInAttributesDictionary.ContainsKey(structureFromObject) && structureFeaturesInAttributesDictionary[structureFromObject].Contains(Feature.FeatureType.Polymorphism)) {
                // This recursion runs over the original structure's attributes, not the
                // polymorphic one's, so nested polymorphic types are replaced in place.
                SetPolymorphicTypes(client, structureFromObject, action);
            }
            if (polymorphicStructure != null) {
                // Runs the unsupported-feature check of the new polymorphic structure against the
                // action.
                HasUnsupportedFeatures(polymorphicStructure, action);
            }
            // This function adds the polymorphic types of the structures that (in the WSDL schema) extend the displayed structure, 400 polymorphism scenario
            foreach (var qName in GetStructureDescendants(structureFromObject)) {
                var descendantStructure = GetStructure(client, qName, KindOfXmlTag.complexType);
                if (descendantStructure == null || HasUnsupportedFeatures(descendantStructure, action)) {
                    continue;
                }
                SetPolymorphicTypes(client, descendantStructure, action);
            }
        }

        // This function sets the polymorphic structure when they're needed
        internal void SetPolymorphicTypes(ICustomClient client) {
            // Only actions flagged with Polymorphism are visited. Both their inputs and their
            // outputs go through the per-object overload.
            foreach(var kvp in actionFeaturesDictionary.Where(item => item.Value.Contains(Feature.FeatureType.Polymorphism)))
            {
                foreach (var input in kvp.Key.InputParameters) {
                    SetPolymorphicTypes(client, input, kvp.Key);
                }
                foreach (var output in kvp.Key.OutputParameters) {
                    SetPolymorphicTypes(client, output, kvp.Key);
                }
            }
        }

        /// <summary>
        /// Replaces each Record-typed attribute that references a known group with copies of the
        /// group's attributes, inserted at the same position. index tracks the insertion point.
        /// Example: attributes [a, g, b], where g's group holds x and y: a moves index to 1, g is
        /// deleted, x goes in at 1 and y at 2, and b follows, giving [a, x, y, b]. It returns true
        /// when at least one group was unrolled.
        /// </summary>
        private bool UnrollXmlGroup(ICustomClient client, ICustomStructure structure) {
            bool shouldAddStructure = false;
            var groupAttributes = new List<ICustomStructureAttribute>();

            groupAttributes.AddRange(structure.Attributes.Where(a => a.Type.TypeKind == TypeKind.Record));

            if (groupAttributes.Any()) {
                var index = 0;
                // ToList takes a snapshot, because deleting and creating attributes changes the
                // collection during the loop.
                foreach (var attr in structure.Attributes.ToList()) {
                    if (groupAttributes.Contains(attr)) {
                        var refOriginalType = SOAPStructureAttributeDescriptor.OriginalTypeProperty.GetValue(attr);
                        if (refOriginalType != null) {
                            // The group is looked up in the structure's parent client, by the
                            // reference's original type, as a group tag.
                            var refType = GetStructure((ICustomClient)structure.GetParent(), SOAPUtils.ToQName(refOriginalType), KindOfXmlTag.group);
                            if (refType != null) {
                                ((BridaNia.Model.IObjectSignature)attr).Delete();
                                foreach (var copyAttr in refType.Attributes) {
                                    ICustomStructureAttribute copyAttribute = structure.CreateStructureAttribute(copyAttr.Name, index, copyAttr.GetCustomObjectDescriptor());
                                    CopyAttributeProperties(copyAttr, copyAttribute);

                                    //The max occurrencies of the group reference apply to the copied attributes
                                    var maxOccurrencies = SOAPStructureAttributeDescriptor.MaxOccurrenciesProperty.GetValue(attr);
                                    
                                    // A reference with no max occurrence is treated as a single
                                    // occurrence.
                                    maxOccurrencies = String.IsNullOrEmpty(maxOccurrencies) ? Definitions.OccurencyOne : maxOccurrencies;

                                    // When the reference repeats, each copy becomes a list: a
                                    // structure type becomes a list of that structure, a type that
                                    // is already a list is set again as itself, and any other type
                                    // becomes a list of its kind.
                                    if (MaxOccursIsGreaterThanOne(maxOccurrencies)) {
                                        if(copyAttribute.Type is IStructureType) {
                                            copyAttribute.SetType(TypeKind.List, (IStructureType)copyAttribute.Type);
                                        }
                                        else if (copyAttribute.Type.TypeKind == TypeKind.List) {
                                            copyAttribute.SetType(copyAttribute.Type);
                                        }
                                        else {
                                            copyAttribute.SetType(TypeKind.List, copyAttribute.Type.TypeKind);
                                        }
                                    }
                                    index++;
                                }
                                shouldAddStructure = true;
                                // The AttributeGroups feature is recorded only for references of
                                // the attributeGroup kind; plain groups are unrolled without it.
                                if (SOAPStructureAttributeDescriptor.XmlKindProperty.GetValue(attr) == GetKindOfXmlTagString(ImportedWSDL.KindOfXmlTag.attributeGroup)) {
                                    RegisterFeatureUsage(structure, Feature.FeatureType.AttributeGroups);
                                }
                            }
                        }
                    }
                    else {
                        index++;
                    }

                }
            }

            return shouldAddStructure;
        }

        /// <summary>
        /// Adds to the counters instead of resetting them, so a second call on the same client
        /// counts everything again. Attributes, inputs and outputs count as nillable when Nillable
        /// is Yes, and as having a default when DefaultValue is non-null.
        /// </summary>
        public void GetDefaultAndNillables(ICustomClient client) {
            //Count the number of nillable and the number of default values of the imported WSDL
            var structureAttributes = client.Structures.SelectMany(structure => structure.Attributes).Cast<ICustomStructureAttribute>();
            var actionInputs = client.Actions.SelectMany(action => action.InputParameters).Cast<ICustomActionInput>();
            var actionOutputs = client.Actions.SelectMany(action => action.OutputParameters).Cast<ICustomActionOutput>();

            NumberOfNillAttributes += structureAttributes.Where(attr => SOAPStructureAttributeDescriptor.NillableProperty.GetValue(attr) == Nillable.Yes).Count();
            NumberOfNillAttributes += actionInputs.Where(input => SOAPActionInputDescriptor.NillableProperty.GetValue(input) == Nillable.Yes).Count();
            NumberOfNillAttributes += actionOutputs.Where(input => SOAPActionOutputDescriptor.NillableProperty.GetValue(input) == Nillable.Yes).Count();
            NumberOfDefaultValuesAttributes += structureAttributes.Where(attr => SOAPStructureAttributeDescriptor.DefaultValueProperty.GetValue(attr) != null).Count();
            NumberOfDefaultValuesAttributes += actionInputs.Where(input => SOAPActionInputDescriptor.DefaultValueProperty.GetValue(input) != null).Count();
            NumberOfDefaultValuesAttributes += actionOutputs.Where(output => SOAPActionOutputDescriptor.DefaultValueProperty.GetValue(output) != null).Count();
        }

        public void RemoveUnusedStructures(ICustomClient client) {
            //Remove in memory the structures of some parsed features, because they're not supported
            foreach (var kvp in structureFeaturesDictionary) {
                // Structures flagged with Recursion are deleted first, which can leave other
                // structures unused for the loop below.
                if (kvp.Value.Contains(Feature.FeatureType.Recursion)) {
                    kvp.Key.Delete();
                }
            }

            //Remove in memory the structures that are not used by any Action, because they're not supported 
            while(client.Structures.Any(s => !s.StructureIsUsedInsideClient)) {
                foreach (var structure in client.Structures.Where(s => !s.StructureIsUsedInsideClient).ToArray())
                    structure.Delete();
            }
        }

        public void RemoveUnusedStaticEntities(ICustomClient client) {
            //Remove in memory the static entities that are not used by any Action
            foreach (ICustomEntity entity in client.Entities.ToArray()) {
                if (!StaticEntityIsUsedInsideClient(client, entity))
                    entity.Delete();
            }
        }

        /// <summary>
        /// Checks whether the parameter's type, or its list element type, belongs to the given
        /// static entity by comparing the type's parent with it. An untyped parameter, or a type
        /// that is not an AbstractObject, gives false.
        /// </summary>
        private bool TypeOfParamIsTheStaticEntity(ICustomObjectWithType param, ICustomEntity staticEntity) {
            if (param.Type.TypeKind != TypeKind.None) {
                if (param.Type.TypeKind == TypeKind.List) {
                    return (param.Type.ListElementType as ServiceStudio.Model.AbstractObject)?.GetParent() == staticEntity; 
                }
            
                else {

                    return (param.Type as ServiceStudio.Model.AbstractObject)?.GetParent() == staticEntity;
                }
            }

            return false;
        }
    }
}
