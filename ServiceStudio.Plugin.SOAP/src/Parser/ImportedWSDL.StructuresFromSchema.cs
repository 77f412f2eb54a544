/*
 * Converts the top-level items of an XML schema into client structures, static entities for
 * enumerations, and a lookup of simple types. CreateStructuresFromSchema passes each schema item
 * to CreateStructure, which picks a handler by the item's schema object kind. The first item that
 * throws is logged and reported, then rethrown as InvalidWsdlException, so the items after it are
 * not processed. An enumerated simple-type restriction becomes a static entity with one record per
 * distinct value; an entity that already matches on name, namespace, XML kind and parent element
 * is reused. CheckMethodsToImport separately deletes actions flagged with unsupported features and
 * records the action counts before and after.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection;
using ServiceStudio.Common;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Plugin.SOAP.Exceptions;

namespace ServiceStudio.Plugin.SOAP.Parser {
    public partial class ImportedWSDL {

        /// <summary>
        /// Returns true at the first match, checking every structure attribute first and then each
        /// action's input and output parameters. A client with no structures and no actions yields
        /// false.
        /// </summary>
        private bool StaticEntityIsUsedInsideClient(ICustomClient client, ICustomEntity staticEntity) {
            foreach (ICustomStructureAttribute attribute in client.Structures.SelectMany(st => st.Attributes)) {
                if (TypeOfParamIsTheStaticEntity(attribute, staticEntity)) {
                    return true;
                }
            }
            foreach (var actionObj in client.Actions) {
                foreach (var param in actionObj.InputParameters) {
                    if (TypeOfParamIsTheStaticEntity(param, staticEntity)) {
                        return true;
                    }
                }
                foreach (var param in actionObj.OutputParameters) {
                    if (TypeOfParamIsTheStaticEntity(param, staticEntity)) {
                        return true;
                    }
                }
            }
            return false;
        }

        public void CheckMethodsToImport(ICustomClient client) {
            // Deletion is deferred to a second loop so that client.Actions is not changed while it
            // is being enumerated.
            var actionsToRemove = new List<ICustomAction>();

            var methods = client.Actions;
            // Counted before any deletion. For example, 10 actions with 3 flagged give
            // NumberOfSelectedMethods 10 and, further down, NumberOfSupportedMethods 7.
            NumberOfSelectedMethods = methods.Count();
            foreach (ICustomAction customActionObj in methods) {
                // Actions with no entry in actionFeaturesDictionary are always kept.
                if (actionFeaturesDictionary.ContainsKey(customActionObj) && HasUnsupportedFeature(actionFeaturesDictionary[customActionObj])) {
                    actionsToRemove.Add(customActionObj);
                }
            }

            foreach (var actionToRemove in actionsToRemove) {
                ((BridaNia.Model.IObjectSignature)actionToRemove).Delete();
            }

            // Recounted after the deletions, so this holds only the actions that survived.
            NumberOfSupportedMethods = client.Actions.Count();
        }

        private void CreateStructuresFromSchema(ICustomClient client, XmlSchema xmlSchema) {
            StackFrame frame = TraceHelper.GetFrame(1);
            soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch) + " with target namespace '" + xmlSchema?.TargetNamespace + "'.");

            // Items are handled in schema order. The EndOperation call further down is reached
            // only when every item succeeds; on failure, LogError closes the trace operation
            // instead.
            foreach (XmlSchemaObject item in xmlSchema.Items) {
                try {
                    this.CreateStructure(client, item, xmlSchema.TargetNamespace);
                } catch (Exception exception) {
                    //Gather more information about the exception
                    string itemName = getItemName(item);
                    string itemDetails = $"Internal exception while processing {item.GetType().Name} {(itemName != string.Empty ? "'" + itemName + "'" : string.Empty)} from line {item.LineNumber}, position {item.LinePosition} (Detail: {SOAPHelper.GetExceptionMessage(exception)})";

                    //Display detailed information about the exception
                    string lineErrorInfo = TraceHelper.GetErrorInfo(frame, soapConsumerTraceSwitch, itemDetails);
                    string receivedExceptionInfo = TraceHelper.GetExceptionInfo(exception);
                    string endOperationInfo = receivedExceptionInfo + " finished without success.";
                    // This also ends the trace operation started at the top of the method, so the
                    // start and end calls stay paired on the failure path.
                    LogError(lineErrorInfo, endOperationInfo);

                    //Report exception to sauron
                    SendToSauron(exception);

                    //Lastly re-throw the (wrapped) exception to stop import
                    throw new InvalidWsdlException(itemDetails);
                }
            }

            soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch));
        }

        private void LogError(string lineErrorInfo, string endOperationInfo) {
            // The banner is 24 asterisks, then "[ERROR]" (7 characters), then 24 more: 55
            // characters in total, matching the 55-asterisk closing line.
            string asterisk = new string('*', 24);
            string errorIdentifier = asterisk + "[ERROR]" + asterisk;
            string breaklineMessage = new string('*', 55);

            soapConsumerTraceSwitch.WriteLine(errorIdentifier);
            soapConsumerTraceSwitch.WriteLineError(lineErrorInfo);
            soapConsumerTraceSwitch.WriteLine(breaklineMessage);
            soapConsumerTraceSwitch.EndOperation(endOperationInfo);
        }

        /// <summary>
        /// Reference kinds report the name they point to. Kinds not listed here, such as a group
        /// definition, give an empty string.
        /// </summary>
        private string getItemName(XmlSchemaObject item) {
            string itemName = string.Empty;
            if (item is XmlSchemaElement) {
                itemName = ((XmlSchemaElement)item).Name;
            } else if (item is XmlSchemaAttribute) {
                itemName = ((XmlSchemaAttribute)item).Name;
            } else if (item is XmlSchemaGroupRef) {
                itemName = ((XmlSchemaGroupRef)item).RefName.Name;
            } else if (item is XmlSchemaAttributeGroup) {
                itemName = ((XmlSchemaAttributeGroup)item).Name;
            } else if (item is XmlSchemaAttributeGroupRef) {
                itemName = ((XmlSchemaAttributeGroupRef)item).RefName.Name;
            } else if (item is XmlSchemaComplexType) {
                itemName = ((XmlSchemaComplexType)item).Name;
            } else if (item is XmlSchemaSimpleType) {
                itemName = ((XmlSchemaSimpleType)item).Name;
            }
            return itemName;
        }

        /// <summary>
        /// Given an XML Schema Object retrieves the structures and the respective attributes
        /// </summary>
        private void CreateStructure(ICustomClient client, XmlSchemaObject schemaObject, string targetNamespace) {
            // Each top-level item gets its own start/end trace operation, nested inside the one
            // opened by CreateStructuresFromSchema.
            StackFrame frame = TraceHelper.GetFrame(1);
            soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch) + " with targetNamespace '" + targetNamespace + "'.");

            // None of these six schema classes derives from another, so at most one cast succeeds
            // and at most one branch below runs. Other kinds, such as annotations, fall through
            // with only the trace entries.
            XmlSchemaElement element = schemaObject as XmlSchemaElement;
            XmlSchemaComplexType complexType = schemaObject as XmlSchemaComplexType;
            XmlSchemaGroup group = schemaObject as XmlSchemaGroup;
            XmlSchemaAttribute attribute = schemaObject as XmlSchemaAttribute;
            XmlSchemaAttributeGroup attributeGroup = schemaObject as XmlSchemaAttributeGroup;
            XmlSchemaSimpleType simpleType = schemaObject as XmlSchemaSimpleType;

            if (element != null) {
                // A fresh set is made for each top-level element, so entries gathered while
                // building one element do not carry over to the next.
                structureChoices = new HashSet<XmlQualifiedName>();
                this.CreateStructure(client, element, targetNamespace);
            }

            if (complexType != null) {
                this.CreateStructure(client, complexType, targetNamespace, KindOfXmlTag.complexType);
            }

            if (group != null) {
                XmlQualifiedName qName = group.QualifiedName;
                // When QualifiedName is empty, the name is rebuilt from the group's Name and this
                // schema's target namespace.
                if (qName.IsEmpty) {
                    qName = new XmlQualifiedName(group.Name, targetNamespace);
                }

                this.CreateStructure(client, group, qName);
            }

            if (attribute != null) {
                this.CreateTopLevelAttribute(client, attribute, targetNamespace);
            }

            if (attributeGroup != null) {
                XmlQualifiedName qName = attributeGroup.QualifiedName;
                // Same fallback as for groups: Name combined with the target namespace of the
                // enclosing schema.
                if (qName.IsEmpty) {
                    qName = new XmlQualifiedName(attributeGroup.Name, targetNamespace);
                }

                this.CreateStructure(client, attributeGroup, qName);
            }
            // Dictionaries are only created when enumerations are found. Any other
            // situation means that this is a simpleType equals to the simpleType
            // from which the restriction is made of.
            if (simpleType != null) {
                // The out values split the simple type into its base type name, its enumerable
                // restriction (if any) and a list flag; see InspectSimpleTypeContent for the four
                // shapes it recognises.
                InspectSimpleTypeContent(simpleType, out var baseType, out var typeRestriction, out var isList);

                if (typeRestriction != null) {
                    // The created entity is discarded here; only the side effect on the client
                    // matters. Nothing is created when the restriction has no enumeration facets.
                    this.TryCreateStaticEntityIfEnumeration(client, simpleType.Name, targetNamespace, typeRestriction, false, KindOfXmlTag.simpleType, out var staticEntity);
                }

                var simpleTypeQname = new XmlQualifiedName(simpleType.Name, targetNamespace);
                // The key is (name, target namespace), and the first registration wins. A repeated
                // name is ignored entirely, so it is also never added to listSimpleTypes a second
                // time.
                if (!this.simpleTypesDictionary.ContainsKey(simpleTypeQname)) {
                    this.simpleTypesDictionary.Add(simpleTypeQname, baseType);
                    if (isList) {
                        this.listSimpleTypes.Add(simpleTypeQname);
                    }
                }

            }

            soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch));
        }

        /// <summary>
        /// There are four shapes. A plain restriction gives its base and the restriction. A list
        /// whose inline item type is a restriction gives isList true plus that inner restriction. A
        /// list with itemType naming another type gives isList true, a null restriction and that
        /// type name as base. Anything else, such as a union, becomes xs:string with no
        /// restriction.
        /// </summary>
        private void InspectSimpleTypeContent(XmlSchemaSimpleType simpleType, out XmlQualifiedName baseType, out XmlSchemaSimpleTypeRestriction typeRestriction, out bool isList) {
            isList = false;

            if (simpleType.Content is XmlSchemaSimpleTypeRestriction restriction) {
                typeRestriction = restriction;
                baseType = typeRestriction.BaseTypeName;
            } else if (simpleType.Content is XmlSchemaSimpleTypeList {ItemType.Content:XmlSchemaSimpleTypeRestriction innerRestriction}) {
                isList = true;
                typeRestriction = innerRestriction;
                baseType = typeRestriction.BaseTypeName;
            } else if( simpleType.Content is XmlSchemaSimpleTypeList itemList ) {
                // Handle the case where the item type is a simple type reference (e.g., <xs:element name="l" type="pa:list"/>)
                // In this case, the schema has a different structure, but we can still simplify the representation
                isList = true;
                typeRestriction = null;
                baseType = itemList.ItemTypeName;
            } else {
                //otherwise just consider it as a plain string
                typeRestriction = null;
                baseType = XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).QualifiedName;
            }
        }

        /// <summary>
        /// Returns false when the simple type has no restriction to inspect. Otherwise the result
        /// comes from TryCreateStaticEntityIfEnumeration, including its parentElement scoping.
        /// </summary>
        private bool TryHandleSimpleTypeEnumeration(ICustomClient client, string staticEntityName, string targetNamespace, XmlSchemaSimpleType simpleType, bool isAnonymous, KindOfXmlTag kindOfXmlTag, string parentElement, out ICustomEntity staticEntity) {
            InspectSimpleTypeContent(simpleType, out var baseType, out var typeRestriction, out var isList);

            if (typeRestriction != null) {
                return TryCreateStaticEntityIfEnumeration(client, staticEntityName, targetNamespace, typeRestriction, isAnonymous, kindOfXmlTag, out staticEntity, parentElement);
            }

            staticEntity = null;
            return false;
        }


        /// <summary>
        /// Returns true whenever enumeration facets exist, even if no entity is made. With a
        /// built-in base that maps to neither Text nor Integer, staticEntity stays null while the
        /// result is still true.
        /// </summary>
        private bool TryCreateStaticEntityIfEnumeration(ICustomClient client, string staticEntityName, string targetNamespace, XmlSchemaSimpleTypeRestriction simpleTypeRestriction, bool isAnonymous, KindOfXmlTag kindOfXmlTag, out ICustomEntity staticEntity, string parentElement = null) {
            staticEntity = null;

            //Always the base type that defines the structure of the restriction
            if (IsEnumeration(simpleTypeRestriction)) {
                if (SOAPUtils.IsBuiltinType(simpleTypeRestriction.BaseTypeName)) {
                    if (this.BuiltinTypeIsAllowedOnStaticEntities(simpleTypeRestriction.BaseTypeName, out TypeKind convertedType)) {
                        staticEntity = CreateStaticEntityForEnumeration(client, staticEntityName, targetNamespace, simpleTypeRestriction.BaseTypeName, simpleTypeRestriction.Facets, convertedType, isAnonymous, kindOfXmlTag, parentElement);
                    }
                } else {
                    // A non-built-in base type passes TypeKind's default value;
                    // CheckIfNumericTypeKind later resolves numeric-ness from the facets in that
                    // case.
                    staticEntity = CreateStaticEntityForEnumeration(client, staticEntityName, targetNamespace, simpleTypeRestriction.BaseTypeName, simpleTypeRestriction.Facets, default, isAnonymous, kindOfXmlTag, parentElement);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Non-built-in names return false with the default TypeKind. A built-in passes only when
        /// GetTypeKindFromBuiltinType maps it to Text or Integer.
        /// </summary>
        private bool BuiltinTypeIsAllowedOnStaticEntities(XmlQualifiedName baseType, out TypeKind convertedType) {
            if(!SOAPUtils.IsBuiltinType(baseType)){
                convertedType = default;
                return false;
            }

            convertedType = GetTypeKindFromBuiltinType(baseType);
            return convertedType == TypeKind.Text || convertedType == TypeKind.Integer ;
        }

        private bool IsEnumeration(XmlSchemaSimpleTypeRestriction simpleTypeRestriction) {
            // A restriction with null facets, or with facets that are only length or pattern
            // facets, is not an enumeration.
            return simpleTypeRestriction.Facets != null && simpleTypeRestriction.Facets.OfType<XmlSchemaEnumerationFacet>().Any();
        }


        /* Try to get a Static Entity containing a list of enumerations that has
         * the given type for their base type. */
        private ICustomEntity GetStaticEntityForEnumeration(ICustomClient client, string staticEntityName, string staticEntityNamespace, string parentElement, KindOfXmlTag kindOfXmlTag) {
            // All four stored properties must equal the arguments. String equality means a null
            // parentElement matches only entities whose stored parent is also null.
            IEnumerable<ICustomEntity> selectedEntities = client.Entities
                .Where(
                    ent => ((Property<string>)SOAPStaticEntityDescriptor.OriginalNameProperty).GetValue(ent) == staticEntityName
                    && ((Property<string>)SOAPStaticEntityDescriptor.OriginalNamespaceProperty).GetValue(ent) == staticEntityNamespace
                    && ((Property<string>)SOAPStaticEntityDescriptor.XmlKindProperty).GetValue(ent) == GetKindOfXmlTagString(kindOfXmlTag)
                    && ((Property<string>)SOAPStaticEntityDescriptor.ParentElementProperty).GetValue(ent) == parentElement
                );
            try {
                // Gives null when nothing matches and throws when more than one does. The catch
                // turns that into a table of every matching entity: a header row plus one row per
                // entity.
                return selectedEntities.SingleOrDefault();
            } catch (Exception e) {
                var columnHeaders = new List<string[]> { new[] { "OriginalName", "Namespace", "XML Kind", "Parent" } };
                columnHeaders.AddRange(from ent in selectedEntities
                                       select new[] { ((Property<string>)SOAPStaticEntityDescriptor.OriginalNameProperty).GetValue(ent), ((Property<string>)SOAPStaticEntityDescriptor.OriginalNamespaceProperty).GetValue(ent), ((Property<string>)SOAPStaticEntityDescriptor.XmlKindProperty).GetValue(ent), ((Property<string>)SOAPStaticEntityDescriptor.ParentElementProperty).GetValue(ent) });

                Exception sequenceException = MakeSequenceErrorMessage(e, staticEntityName, staticEntityNamespace, columnHeaders, "");
                throw sequenceException;
            }
        }

        /* Try to create a Static Entity containing a list of enumerations that have the given type for their base type. */
        private ICustomEntity CreateStaticEntityForEnumeration(ICustomClient client, string staticEntityName, string namespaceName, XmlQualifiedName baseType, XmlSchemaObjectCollection facets, TypeKind convertedType, bool isAnonymous, KindOfXmlTag kindOfXmlTag, string parentElement = null) {

            //Try to find in the client an already created Static Entity that represents this enumeration.
            //Find it by checking all the details of the enumeration
            ICustomEntity staticEntity = GetStaticEntityForEnumeration(client, staticEntityName, namespaceName, parentElement, kindOfXmlTag);
            // Because an existing match is returned as-is, a second call with the same identifying
            // details adds no records and ignores the facets passed in.
            if (staticEntity != null) {
                //Found an already existing Static Entity that represents this enumeration
                return staticEntity;
            }

            // The identifying properties written below are the same four that
            // GetStaticEntityForEnumeration filters on, so this entity is found by later calls.
            staticEntity = client.CreateEntity(StaticEntityForEnumsPrefix + staticEntityName, CustomObjectDescriptor<SOAPStaticEntityDescriptor>.Instance);
            ((Property<string>)SOAPStaticEntityDescriptor.OriginalNameProperty).SetValue(staticEntity, staticEntityName);
            ((Property<string>)SOAPStaticEntityDescriptor.OriginalTypeProperty).SetValue(staticEntity, baseType.ToString());
            ((Property<string>)SOAPStaticEntityDescriptor.OriginalNamespaceProperty).SetValue(staticEntity, namespaceName);
            ((Property<bool>)SOAPStaticEntityDescriptor.IsAnonymousProperty).SetValue(staticEntity, isAnonymous);
            ((Property<string>)SOAPStaticEntityDescriptor.XmlKindProperty).SetValue(staticEntity, GetKindOfXmlTagString(kindOfXmlTag));
            ((Property<string>)SOAPStaticEntityDescriptor.ParentElementProperty).SetValue(staticEntity, parentElement);

            // The value attribute starts at DefaultTextLength and holds each enumeration value. It
            // also becomes the entity's identifier below.
            ICustomEntityAttribute entAttrOfStaticEnt = staticEntity.CreateEntityAttribute(StaticEntityAttributeName, CustomObjectDescriptor<SOAPStaticEntityAttributeDescriptor>.Instance);
            entAttrOfStaticEnt.SetType(convertedType, null);
            entAttrOfStaticEnt.Length = DefaultTextLength;

            // Create the Order attribute used to sort the static records
            ICustomEntityAttribute entAttrOfStaticEntOrderAttr = staticEntity.CreateEntityAttribute(StaticEntityAttributeOrder, CustomObjectDescriptor<SOAPStaticEntityAttributeDescriptor>.Instance);
            // The integer order attribute drives OrderByAttribute, so records sort by their
            // position among the deduplicated facets rather than by value.
            entAttrOfStaticEntOrderAttr.SetType(TypeKind.Integer, null);
            ((IEntity)staticEntity).OrderByAttribute = (IEntityAttributeSignature)entAttrOfStaticEntOrderAttr;

            staticEntity.SetIdentifier(entAttrOfStaticEnt);


            bool isNumericTypeKind = CheckIfNumericTypeKind(facets, convertedType);

            int index = 0;

            // Duplicates are removed with StaticRecordComparer before counting or numbering. Max
            // needs at least one item; this method is reached only after IsEnumeration has found
            // an enumeration facet.
            IEnumerable<XmlSchemaEnumerationFacet> enumerations = facets.OfType<XmlSchemaEnumerationFacet>().Distinct(new StaticRecordComparer());
            int maxFacetLength = enumerations.Max(item => item.Value.Length);
            // The length only grows. For example, a Length of 50 with a longest value of 80
            // characters becomes 80, while a longest value of 3 leaves it at 50.
            if (convertedType == TypeKind.None || entAttrOfStaticEnt.Length != null) {
                entAttrOfStaticEnt.Length = Math.Max(maxFacetLength, entAttrOfStaticEnt.Length ?? 0);
            }

            //Add static records
            foreach (var enumeration in enumerations) {
                // An empty or null facet value gives a record named "Item" with an empty stored
                // value.
                string value = "Item";
                string recordValue = "";

                if (!String.IsNullOrEmpty(enumeration.Value)) {
                    value = enumeration.Value;
                    recordValue = value;
                }

                //Name of the record can't start by a number.
                bool startWithNumber = char.IsDigit(value.First());
                // For an entity "Color": a numeric value "1" becomes record "Color_1", a text
                // value "2nd" becomes "Color_2nd", and "Red" stays "Red".
                string namePrefix = isNumericTypeKind || startWithNumber ? staticEntityName + "_" : string.Empty;
                IStaticRecord staticRecord = staticEntity.CreateStaticRecord(namePrefix + value);

                // Numeric values are stored as written, while text values are converted to a
                // string literal by StringUtils.ToSourceCode.
                string recordValueSourceCode = isNumericTypeKind ? recordValue : StringUtils.ToSourceCode(recordValue);

                try {
                    // Single throws when the named attribute is missing or appears more than once.
                    // The catch below reports which case occurred.
                    var enumAttVal = staticRecord.AttributeValues.Single(att => att.Attribute.Name == StaticEntityAttributeName);
                    enumAttVal.Value = recordValueSourceCode;

                    var orderAttVal = staticRecord.AttributeValues.Single(att => att.Attribute.Name == StaticEntityAttributeOrder);
                    // The pre-increment numbers records 1, 2, 3 and so on, in facet order after
                    // deduplication.
                    orderAttVal.Value = (++index).ToString();
                } catch (Exception ex) {
                    // The table starts with a header row. Rows are added only for attribute names
                    // that occur more than once.
                    var columnHeaders = new List<string[]> { new[] { "Name", StaticEntityAttributeName } };

                    var valueAttribs = staticRecord.AttributeValues.Where(att => att.Attribute.Name == StaticEntityAttributeName);
                    var orderAttribsAttribs = staticRecord.AttributeValues.Where(att => att.Attribute.Name == StaticEntityAttributeOrder);

                    if (valueAttribs.Count() > 1) {
                        columnHeaders.AddRange(from att in valueAttribs
                                               select new[] { ((IModelObjectWithName)att).Name, att.Value });
                    }

                    if (orderAttribsAttribs.Count() > 1) {
                        columnHeaders.AddRange(from att in orderAttribsAttribs
                                               select new[] { ((IModelObjectWithName)att).Name, att.Value });
                    }

                    // The reason is filled in only when no value attribute exists; otherwise it is
                    // left empty and the rows above explain the failure.
                    var exceptionReason = valueAttribs.Count() == 0 ? "Attribute named Value could not be found" : string.Empty;
                    Exception sequenceException = MakeSequenceErrorMessage(ex, staticEntityName, namespaceName, columnHeaders, exceptionReason);
                    throw sequenceException;
                }
            }

            return staticEntity;
        }


        //For enumerations if the returned type is numeric the names of the records need to be updated
        private static bool CheckIfNumericTypeKind(XmlSchemaObjectCollection facets, TypeKind convertedType) {
            // Check if the converted type is an integer or decimal numeric type, ensuring it can be processed as a numeric value.
            if (convertedType == TypeKind.Integer || convertedType == TypeKind.Decimal) {
                return true;
            }

            if (convertedType == TypeKind.None) {
                return DetermineNumericTypeFromFacets(facets);
            }

            return false;

            // Walks from the first enumeration facet whose parent is a restriction up to that
            // restriction's parent. It uses the parent's TypeCode only when the parent is an
            // XmlSchemaSimpleType.
            static bool DetermineNumericTypeFromFacets(XmlSchemaObjectCollection facets) {
                // Attempt to retrieve the first applicable facet whose parent is a restriction (simple type restriction).
                XmlSchemaSimpleType simpleType = facets
                    .OfType<XmlSchemaEnumerationFacet>()
                    .FirstOrDefault(f => f.Parent is XmlSchemaSimpleTypeRestriction)?.Parent?.Parent as XmlSchemaSimpleType;

                // If no simple type restriction is found, return false immediately.
                if (simpleType == null) return false;

                // Retrieve the XML type code for the simple type.
                XmlTypeCode xmlTypeCode = simpleType.TypeCode;
                
                // A TypeCode of None gives false. Otherwise the matching built-in type is mapped
                // and checked for Integer or Decimal.
                if (xmlTypeCode != XmlTypeCode.None) {
                    // Resolve the built-in type based on the XML type code and get its numeric type kind.
                    TypeKind builtinType = GetTypeKindFromBuiltinType(XmlSchemaType.GetBuiltInSimpleType(xmlTypeCode).QualifiedName);
                    return builtinType == TypeKind.Integer || builtinType == TypeKind.Decimal;
                }

                return false;
            }
        }
    }
}
