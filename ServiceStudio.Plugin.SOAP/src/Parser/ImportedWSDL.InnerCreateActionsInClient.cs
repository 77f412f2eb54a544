/*
 * Builds actions in a custom client from the operations of the selected WSDL contract. Each action
 * gets a name, a description and its SOAP properties, and then input and output parameters made
 * from the body and header messages that the WSDL declares for that operation. When the
 * many-headers feature is usable in the client's context, messages used as SOAP headers become
 * separate parameters and are kept out of the body. The file also holds helpers shared by
 * parameter creation. They turn XSD builtin types, occurrence counts and message parts into model
 * types, and they pick the matching input or output descriptor.
 */
using BridaNia.Model;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using ServiceStudio.Plugin.SOAP.Features;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using BridaNia.SOAP.Introspection.ServiceModel;
using BridaNia.SOAP.Introspection.WebServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using Service = BridaNia.SOAP.Introspection.WebServices.Service;

namespace ServiceStudio.Plugin.SOAP.Parser
{
    public partial class ImportedWSDL
    {
        /// <summary>
        /// Creates one action for each operation of SelectedContract that passes filter; a null
        /// filter keeps every operation. Nothing is created when no contract is selected.
        /// </summary>
        internal void InnerCreateActionsInClient(ICustomClient client, Func<OperationDescription, bool> filter)
        {
            if (SelectedContract == null)
            { return; }

            // The query is lazy, so it runs again for each operation looked up below. It gathers
            // the operations of every port type whose name matches the contract name.
            IEnumerable<Operation> allOperations = AllPortTypes
                .Where(portType =>
                {
                    //Find the port type of the contract. if the port type name is the same, then it means we have a port type param.
                    return portType.Name == SelectedContract.Name;
                })
                .SelectMany(operation => operation.Operations);

            var filteredList = SelectedContract.Operations;
            var enumerableFiltered = filteredList.AsEnumerable();
            if (filter != null)
            {
                enumerableFiltered = filteredList.Where(filter);
            }

            // Name overrides are computed over the full, unfiltered operation list, so clashes are
            // found even with operations that the filter leaves out.
            Dictionary<OperationDescription, string> overridenMethodNames = CalculateOverridenMethodNames(filteredList);

            foreach (OperationDescription operation in enumerableFiltered)
            {
                ICustomAction newAction = client.CreateAction(operation.Name, CustomObjectDescriptor<SOAPActionDescriptor>.Instance);
                
                // Pairs the contract operation with its raw WSDL operation by name. The first
                // match wins, and the documentation and message references come from it.
                Operation operationFromImportedWSDL = allOperations
                .Where(ope =>
                {
                    return ope.Name == operation.Name;
                }).FirstOrDefault();

                IEnumerable<XmlQualifiedName> inputHeaders = null;
                IEnumerable<XmlQualifiedName> outputHeaders = null;
                IEnumerable<string> inputHeaderParts = null;
                IEnumerable<string> outputHeaderParts = null;

                // Header data is read only when the many-headers feature is usable. Otherwise the
                // four header collections stay null, and every later header branch is guarded by
                // the same check. Output headers are read with ?., so outputHeaders can be null
                // even under the feature.
                if (ModelFeatures.ManyHeadersProcessingModelFeature.CanBeUsedInServiceStudio(PluginProvider.GetContext((IObject)client)))
                {
                    OperationBinding bindingOperation = GetBindingOperation(operation.Name);
                    inputHeaders = bindingOperation.InputHeaders.Select(inputHeader => inputHeader.Message);
                    inputHeaderParts = bindingOperation.InputHeaders.Select(inputHeader => inputHeader.Part);
                    outputHeaders = bindingOperation.OutputHeaders?.Select(outputHeader => outputHeader.Message);
                    outputHeaderParts = bindingOperation.OutputHeaders?.Select(outputHeader => outputHeader.Part);
                }

                string documentation = operationFromImportedWSDL.Documentation;
                // The stored description is capped at 1997 characters by
                // StringUtils.TrimWithEllipsis. The untrimmed text is still kept in
                // OriginalDescriptionProperty below.
                newAction.Description = StringUtils.TrimWithEllipsis(documentation, 1997);

                // A hyphen in an operation name counts as a name-clashing usage, the same feature
                // that is registered for overridden names.
                if (operation.Name.Contains('-'))
                { RegisterFeatureUsage(newAction, Feature.FeatureType.ModelFeature_BridaNia_Plugin_SOAP_NameclashingMethodNames); }
                SOAPActionDescriptor.OriginalNameProperty.SetValue(newAction, operation.Name);
                SOAPActionDescriptor.CacheProperty.SetValue(newAction, 0);
                SOAPActionDescriptor.OriginalDescriptionProperty.SetValue(newAction, documentation);

                // Only operations that CalculateOverridenMethodNames returned receive a WcfName;
                // all others leave that property unset.
                if (overridenMethodNames.ContainsKey(operation))
                {
                    RegisterFeatureUsage(newAction, Feature.FeatureType.ModelFeature_BridaNia_Plugin_SOAP_NameclashingMethodNames);
                    SOAPActionDescriptor.WcfNameProperty.SetValue(newAction, overridenMethodNames[operation]);
                }

                OperationInput operationImportedWSDLInput = null;
                // Under the headers feature, the input body is skipped when its message is one of
                // the input header messages, so that message becomes header parameters instead of
                // body ones. When Input is null, the null-conditional gives null and the input
                // stays null.
                if (ModelFeatures.ManyHeadersProcessingModelFeature.CanBeUsedInServiceStudio(PluginProvider.GetContext((IObject)client)))
                {
                    //Flow for the Many Soap headers feature
                    if (!inputHeaders.Contains(operationFromImportedWSDL.Messages.Input?.Message))
                    {
                        operationImportedWSDLInput = operationFromImportedWSDL.Messages.Input;
                    }
                }
                else
                {
                    operationImportedWSDLInput = operationFromImportedWSDL.Messages.Input;
                }
                if (operationImportedWSDLInput != null)
                {
                    // The WSDL message supplies the parts. The input MessageDescription of the
                    // contract operation goes to CreateActionInputParameters as the descriptor,
                    // and the header parts argument is null for body parameters.
                    Message msg = AllMessages
                        .FirstOrDefault(message => message.Name == operationImportedWSDLInput.Message.Name);

                    MessageDescription msgDescriptorForNonSoapArrays = operation.Messages
                        .Where(message => message.Direction == MessageDirection.Input)
                        .FirstOrDefault();

                    CreateActionInputParameters(client, newAction, msgDescriptorForNonSoapArrays, msg, null);
                }

                OperationOutput operationImportedWSDLOutput = null;
                if (ModelFeatures.ManyHeadersProcessingModelFeature.CanBeUsedInServiceStudio(PluginProvider.GetContext((IObject)client)))
                {
                    // Each distinct header message is processed once, with no message descriptor
                    // and with the header part names of all input headers. Body input parameters
                    // are created before header inputs.
                    foreach (XmlQualifiedName inputSoapHeaderMessage in inputHeaders.Distinct())
                    {
                        Message msg = AllMessages.FirstOrDefault(message => message.Name == inputSoapHeaderMessage.Name);

                        CreateActionInputParameters(client, newAction, null, msg, inputHeaderParts);
                    }

                    // Under the feature, the output body is taken only when outputHeaders was read
                    // and the output message is not one of the output header messages.
                    if (outputHeaders != null)
                    {
                        if (!outputHeaders.Contains(operationFromImportedWSDL.Messages.Output?.Message))
                        {
                            operationImportedWSDLOutput = operationFromImportedWSDL.Messages.Output;
                        }
                    }
                }
                else
                {
                    operationImportedWSDLOutput = operationFromImportedWSDL.Messages.Output;
                }
                if (operationImportedWSDLOutput != null)
                {
                    Message msg = AllMessages
                        .FirstOrDefault(message => message.Name == operationImportedWSDLOutput.Message.Name);

                    MessageDescription msgDescriptorForNonSoapArrays = operation.Messages
                        .Where(message => message.Direction == MessageDirection.Output)
                        .FirstOrDefault();

                    CreateActionOutputParameters(client, newAction, msgDescriptorForNonSoapArrays, msg, null);
                }

                // Output header parameters follow the body outputs, mirroring the input side, once
                // for each distinct header message.
                if (ModelFeatures.ManyHeadersProcessingModelFeature.CanBeUsedInServiceStudio(PluginProvider.GetContext((IObject)client)) && outputHeaders != null)
                {
                    foreach (XmlQualifiedName outputSoapHeaderMessage in outputHeaders.Distinct())
                    {
                        Message msg = AllMessages.FirstOrDefault(message => message.Name == outputSoapHeaderMessage.Name);

                        CreateActionOutputParameters(client, newAction, null, msg, outputHeaderParts);
                    }
                }
            }
        }

        /// <summary>
        /// Maps an XSD builtin type name to a TypeKind. A null or non-builtin type short-circuits
        /// before the lookup and returns Undefined.
        /// </summary>
        public static TypeKind GetTypeKindFromBuiltinType(XmlQualifiedName type)
        {
            TypeKind currentKind = TypeKind.Undefined;

            // A found name returns the mapped kind through the out argument. A failed lookup sets
            // currentKind to default(TypeKind), and only an empty name is then turned into Text.
            if (type != null && SOAPUtils.IsBuiltinType(type) && !dataTypeToTypeKind.TryGetValue(type.Name, out currentKind) && String.IsNullOrEmpty(type.Name))
            {
                currentKind = TypeKind.Text;
            }

            return currentKind;
        }

        /// <summary>
        /// Joins the Value of each markup node of every xs:documentation item in the annotation.
        /// The pieces are separated by Environment.NewLine, and the result is empty when there is
        /// no annotation.
        /// </summary>
        private string GetElementDocumentation(XmlSchemaAnnotated item)
        {
            string doc = "";
            if (item.Annotation != null && item.Annotation.Items != null)
            {
                foreach (XmlSchemaObject obj in item.Annotation.Items)
                {
                    if (obj is XmlSchemaDocumentation schemaDoc && schemaDoc.Markup != null)
                    {
                        foreach (XmlNode xmlDoc in schemaDoc.Markup)
                        {
                            // The separator is added only after doc holds text. Nodes whose Value
                            // is null, such as element nodes, add nothing except possibly that
                            // separator.
                            doc += ((string.IsNullOrEmpty(doc)) ? "" : Environment.NewLine) + xmlDoc.Value;
                        }
                    }
                }
            }
            return doc;
        }

        /// <summary>
        /// True for Unbounded or for any integer above 1. For example, "3" gives true, while "1",
        /// "0" and unparsable text such as "" fall back to 1 or lower and give false. The caller
        /// must pass a non-null string because Trim is called on it.
        /// </summary>
        private static bool MaxOccursIsGreaterThanOne(string maxOccurs)
        {
            bool maxoccurrsGreaterThanOne = false;
            if (maxOccurs.Trim() == Unbounded)
            {
                maxoccurrsGreaterThanOne = true;
            }
            else
            {
                // Parse failure defaults to 1, which counts as "not repeated".
                int maxOccursInt = int.TryParse(maxOccurs, out int result) ? result : 1;
                if (maxOccursInt > 1)
                {
                    maxoccurrsGreaterThanOne = true;
                }
            }

            return maxoccurrsGreaterThanOne;
        }

        /// <summary>
        /// A missing or unparsable minOccurs defaults to 1. For example, ("0", false) gives false,
        /// (null, false) gives true, and any value with isNillable true gives false.
        /// </summary>
        internal static bool IsMandatory(string minOccurs, bool isNillable)
        {
            int minOccursIntValue = int.TryParse(minOccurs, out int minOccursInt) ? minOccursInt : 1;
            return !isNillable && minOccursIntValue > 0;
        }

        /// <summary>
        /// Sets the parameter type from a message part. The part is read through its element when
        /// definedByElement is true, and through its type otherwise. Structures are tried first,
        /// then enumerations as static entities, then SOAP arrays on the type path, then builtin or
        /// union types. If none matches, the parameter's type is left untouched.
        /// </summary>
        private void SetParameterTypeBasedOnPart(ICustomAction newAction, ICustomObjectWithType parameter, string maxOccurs, MessagePart part, Boolean definedByElement)
        {
            ICustomClient client = newAction.GetParent() as ICustomClient;

            bool maxoccursGreatherThanOne = MaxOccursIsGreaterThanOne(maxOccurs);

            ICustomStructure structure;
            if (definedByElement)
            {
                structure = GetStructure(client, part.Element, KindOfXmlTag.element, "");
            }
            else
            {
                structure = GetStructure(client, part.Type, KindOfXmlTag.complexType, "");
            }
            // A structure with unsupported features stops typing here. The parameter keeps
            // whatever type it had.
            if (structure != null && HasUnsupportedFeatures(structure, newAction))
            { return; }
            if (structure != null)
            {
                SetAttributeType(parameter, structure, maxOccurs, TypeKind.Structure);
            }
            else if (definedByElement)
            {
                // The enumeration check runs on the element itself before the element's declared
                // type is resolved through elementTypesDictionary.
                ICustomEntity cstyle = GetStaticEntityForEnumeration(client, part.Element, true, KindOfXmlTag.element, null);
                if (cstyle != null)
                {
                    SetAttributeTypeWithStaticEntityType(parameter, cstyle, newAction.GetParent() as ICustomClient, maxOccurs);
                }
                //part element
                else if (elementTypesDictionary.ContainsKey(part.Element))
                {
                    // elementTypesDictionary maps an element name to its type name. The structure
                    // and enumeration lookups are then repeated on that type, with complexType and
                    // simpleType kinds.
                    XmlQualifiedName partElement = elementTypesDictionary[part.Element];
                    structure = GetStructure(client, partElement, KindOfXmlTag.complexType, "");

                    if (structure != null)
                    {
                        SetAttributeType(parameter, structure, maxOccurs, TypeKind.Structure);
                    }
                    else
                    {
                        ICustomEntity enumeration = GetStaticEntityForEnumeration(client, partElement, false, KindOfXmlTag.simpleType, null);
                        if (enumeration != null)
                        {
                            SetAttributeTypeWithStaticEntityType(parameter, enumeration, client, maxOccurs);
                            return;
                        }

                        //anyType
                        if (partElement.IsEmpty)
                        {
                            RegisterFeatureUsage(newAction, Feature.FeatureType.AnyType);
                        }

                        // Builtin names index dataTypeToTypeKind directly. A union type is
                        // resolved through GetUnderlyingBuiltInType, and when that returns null,
                        // kind stays Undefined and no type is set.
                        TypeKind kind = TypeKind.Undefined;
                        if (SOAPUtils.IsBuiltinType(partElement))
                        {
                            string dataTypeName = partElement.Name;
                            kind = dataTypeToTypeKind[dataTypeName];

                            if (dataTypeName.Equals("anyType"))
                            {
                                RegisterFeatureUsage(newAction, Feature.FeatureType.AnyType);
                            }

                            if (dataTypeName.Equals("anySimpleType"))
                            {
                                RegisterFeatureUsage(newAction, Feature.FeatureType.AnySimpleType);
                            }
                        }
                        else
                        {
                            // union type
                            XmlQualifiedName xmlType = GetUnderlyingBuiltInType(partElement);

                            if (xmlType != null)
                            {
                                kind = dataTypeToTypeKind[xmlType.Name];
                            }
                        }

                        if (kind != TypeKind.Undefined)
                        {
                            SetAttributeType(parameter, null, maxOccurs, kind);
                        }
                    }
                }
            }
            else
            {
                // The type path looks for an enumeration first, as a simpleType that is not
                // element-based.
                ICustomEntity cstyle = GetStaticEntityForEnumeration(client, part.Type, false, KindOfXmlTag.simpleType, null);
                if (cstyle != null)
                {
                    SetAttributeTypeWithStaticEntityType(parameter, cstyle, client, maxOccurs);
                    return;
                }

                //soap-encoded array
                else if (soapArrays.Any(soapArray => soapArray.QualifiedName == part.Type))
                {
                    SoapArrayDefinition soapArray = soapArrays.FirstOrDefault(soapArray => soapArray.QualifiedName == part.Type);
                    RegisterSoapArrayFeatures(soapArray, newAction);

                    if (!soapArray.IsMultidimensional && !TypeOfSoapArrayIsAnotherSoapArray(soapArray))
                    {
                        SetSoapArrayTypeInAttribute(parameter, soapArray, client);
                        return;
                    }
                }
                else
                {
                    // Same builtin-or-union resolution as on the element path, applied to
                    // part.Type.
                    TypeKind kind = TypeKind.Undefined;
                    if (SOAPUtils.IsBuiltinType(part.Type))
                    {
                        kind = dataTypeToTypeKind[part.Type.Name];
                    }
                    else
                    {
                        // union type
                        XmlQualifiedName xmlType = GetUnderlyingBuiltInType(part.Type);

                        if (xmlType != null)
                        {
                            kind = dataTypeToTypeKind[xmlType.Name];
                        }
                    }
                    if (kind != TypeKind.Undefined)
                    {
                        SetAttributeType(parameter, null, maxOccurs, kind);
                    }
                    //not supported
                }
            }
        }

        /// <summary>
        /// Copies a structure attribute's type onto a parameter, turning it into a list when
        /// maxOccurs is above 1.
        /// </summary>
        private void SetParameterTypeBasedOnAttribute(ICustomObjectWithType parameter, string maxOccurs, ICustomStructureAttribute attribute)
        {
            bool maxoccursGreatherThanOne = MaxOccursIsGreaterThanOne(maxOccurs);

            IType attributeType = attribute.Type;

            // A repeated structure becomes a list of that structure, and an attribute that is
            // already a list is reused as it is. Other kinds are wrapped, so a Text attribute with
            // maxOccurs "5" becomes a list of Text.
            if (maxoccursGreatherThanOne)
            {
                if (attributeType is IStructureType)
                {
                    parameter.SetType(TypeKind.List, (IStructureType)attributeType);
                }
                else if (attributeType.TypeKind == TypeKind.List)
                {
                    parameter.SetType(attributeType);
                } else
                {
                    parameter.SetType(TypeKind.List, attributeType.TypeKind);
                }
            }
            else
            {
                parameter.SetType(attributeType);
            }
        }

        /// <summary>
        /// A wildcard attribute answers true only when it is typed as Text. Other attributes answer
        /// true only when they repeat and their list element is an anonymous or choice structure.
        /// </summary>
        private bool IsToSwitch(ICustomStructureAttribute attribute)
        {
            if (attribute is SOAPStructureAttributeWildcard)
            {
                return attribute.Type.TypeKind == TypeKind.Text;
            }
            // The occurrence count comes from the attribute's stored MaxOccurrencies property, and
            // the same MaxOccursIsGreaterThanOne rule applies.
            if (MaxOccursIsGreaterThanOne(SOAPStructureAttributeDescriptor.MaxOccurrenciesProperty.GetValue(attribute)))
            {
                ICustomStructure listStructure = attribute.Type.ListElementType as ICustomStructure;
                if (listStructure != null)
                {
                    return SOAPStructureDescriptor.IsAnonymousProperty.GetValue(listStructure) || IsAChoiceStructure(listStructure);
                }
            }
            return false;
        }

        //To be used when we only have an ICustomStructureAttribute to create inputs/outputs
        private static CustomObjectDescriptor GetEquivalentDescriptor(ICustomStructureAttribute icustomAttribute, DescriptorKind kind)
        {
            // Chooses among four descriptors. Wildcard attributes get the wildcard input or output
            // descriptor, and every other attribute gets the plain one, by kind.
            if (icustomAttribute.GetCustomObjectDescriptor() is SOAPStructureAttributeWildcardDescriptor)
            {
                return kind == DescriptorKind.Input ? CustomObjectDescriptor<SOAPActionInputWildcardDescriptor>.Instance : CustomObjectDescriptor<SOAPActionOutputWildcardDescriptor>.Instance;
            }
            else
            {
                return kind == DescriptorKind.Input ? CustomObjectDescriptor<SOAPActionInputDescriptor>.Instance : CustomObjectDescriptor<SOAPActionOutputDescriptor>.Instance;
            }
        }
    }
}
