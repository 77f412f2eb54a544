/*
 * Turns the parts of a WSDL operation's output message into output parameters of an imported
 * action, and builds polymorphic wrapper structures. CreateActionOutputParameters walks each part
 * and either creates one parameter for the whole part, one parameter per structure attribute
 * (ordinary or wildcard), or one parameter typed by a static entity's identifier. Part-based
 * parameters then get a default value, and the FixDefaultValue overloads fill a still-empty
 * default from the built-in XSD type behind the stored original type. Polymorphic structures come
 * from polymorphicStructuresChildrenDictionary, which maps a base type's qualified name to its
 * derived types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BridaNia.SOAP.Introspection.ServiceModel;
using BridaNia.SOAP.Introspection.WebServices;
using ServiceStudio.Plugin.SOAP.Enumerations;
using ServiceStudio.Plugin.SOAP.Features;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using MessagePart = BridaNia.SOAP.Introspection.WebServices.MessagePart;
using BridaNia.RuntimeCommon;
using ServiceStudio.IntegrationPlugins.Utils;
using BridaNia.Model.Plugins;
using BridaNia.Model.Types;

namespace ServiceStudio.Plugin.SOAP.Parser
{
    public partial class ImportedWSDL
    {
        /// <summary>
        /// Creates a output action parameter based on an element that is a wildcard
        /// </summary>
        /// <param name="newAction"></param>
        /// <param name="attribute"></param>
        /// <param name="elementQualifiedName"></param>
        /// <param name="soapHeaderOutputPart"></param>
        private void CreateActionOutputParameterFromWildcard(ICustomAction newAction, ICustomStructureAttribute attribute,
            XmlQualifiedName elementQualifiedName, bool soapHeaderOutputPart = false)
        {
            // The stored original name wins over the attribute's model name; only when it is null
            // or empty is the model name used, so an attribute modelled as "Item" with original
            // name "item" yields a parameter named "item".
            string originalName = SOAPStructureAttributeWildcardDescriptor.OriginalNameProperty.GetValue(attribute);
            string parameterName = string.IsNullOrEmpty(originalName) ? attribute.Name : originalName;
            var elementNamespace = elementQualifiedName.Namespace;

            // Every wildcard output records the Any feature on the action, whether it is placed in
            // the header or the body.
            RegisterFeatureUsage(newAction, Feature.FeatureType.Any);

            //Create action output parameter based on the values of the attribute
            var newParam = newAction.CreateActionOutput(parameterName, SOAPActionOutputWildcardDescriptor.Instance);
            // Max occurrences is read once because it is both copied to the parameter and passed
            // to SetParameterTypeBasedOnAttribute at the end.
            string maximum = SOAPStructureAttributeWildcardDescriptor.MaxOccurrenciesProperty.GetValue(attribute);
            newParam.Description = attribute.Description;
            // The flag supplied by the caller decides placement: header parts get HeaderPlacement
            // and all others BodyPlacement.
            SOAPActionOutputWildcardDescriptor.OutputPlacementProperty.SetValue(newParam,
                soapHeaderOutputPart ? OutputPlacement.HeaderPlacement : OutputPlacement.BodyPlacement);
            SOAPActionOutputWildcardDescriptor.OriginalDescriptionProperty.SetValue(newParam,
                attribute.Description);
            SOAPActionOutputWildcardDescriptor.MaxOccurrenciesProperty.SetValue(newParam,
                maximum);
            SOAPActionOutputWildcardDescriptor.MinOccurrenciesProperty.SetValue(newParam,
                SOAPStructureAttributeWildcardDescriptor.MinOccurrenciesProperty.GetValue(attribute));
            SOAPActionOutputWildcardDescriptor.OriginalNameProperty.SetValue(newParam,
                originalName);

            // The value is normalized so that anything other than Nillable.Yes, including an
            // unset value, becomes Nillable.No.
            var nillable = SOAPStructureAttributeWildcardDescriptor.NillableProperty.GetValue(attribute) ==
                           Nillable.Yes
                ? Nillable.Yes
                : Nillable.No;
            SOAPActionOutputWildcardDescriptor.NillableProperty.SetValue(newParam, nillable);

            // Only the local name of the enclosing element is stored as the full path; its
            // namespace is not part of this value.
            SOAPActionOutputWildcardDescriptor.FullPathProperty.SetValue(newParam,
                elementQualifiedName.Name);

            // The namespace copied here is the wildcard attribute's own namespace property, not
            // the enclosing element's namespace.
            var globalElement = SOAPStructureAttributeWildcardDescriptor.NamespaceProperty.GetValue(attribute);
            SOAPActionOutputWildcardDescriptor.NamespaceProperty.SetValue(newParam, globalElement);

            var processContents = SOAPStructureAttributeWildcardDescriptor.ProcessContentsProperty.GetValue(attribute);
            SOAPActionOutputWildcardDescriptor.ProcessContentsProperty.SetValue(newParam, processContents);

            SOAPActionOutputWildcardDescriptor.WildcardTypeProperty.SetValue(newParam,
                SOAPStructureAttributeWildcardDescriptor.WildcardTypeProperty.GetValue(attribute));

            // Typing happens last, after every descriptor property has been copied from the
            // attribute.
            SetParameterTypeBasedOnAttribute(newParam, maximum, attribute);
        }

        /// <summary>
        /// Creates an output parameter for an action based on a static entity and a part.
        /// </summary>
        /// <param name="newAction">New action representing this web method.</param>
        /// <param name="customEntity">The static entity that represents an enumerate of values.</param>
        /// <param name="elementNamespace">The original namespace of the entity</param>
        /// <param name="soapHeaderOutput"></param>
        private void CreateActionPartOutputParameter(ICustomAction newAction, ICustomEntity customEntity,
            string elementNamespace, bool soapHeaderOutput = false)
        {
            // Enumeration-backed outputs always get exactly one occurrence, are not nillable and
            // start with an empty default; no schema attribute of the part is read here.
            string min = "1";

            // there are some cases that the maximum occurrences is not defined,
            // so the default value '1' is assumed.
            // <xsd:element name="Assets" type="ns1:Assets" maxOccurs="-2" minOccurs="0"/>
            string max = "1";

            bool nillable = false;
            string defaultValue = string.Empty;
            // The parameter takes the static entity's model name, which is also stored as its
            // original name below.
            var newParam = newAction.CreateActionOutput(customEntity.Name, SOAPActionOutputDescriptor.Instance);

            newParam.SetDefaultValue(defaultValue);
            SOAPActionOutputDescriptor.OutputPlacementProperty.SetValue(newParam,
                soapHeaderOutput ? OutputPlacement.HeaderPlacement : OutputPlacement.BodyPlacement);
            SOAPActionOutputDescriptor.MaxOccurrenciesProperty.SetValue(newParam, max);
            SOAPActionOutputDescriptor.MinOccurrenciesProperty.SetValue(newParam, min);
            SOAPActionOutputDescriptor.OriginalNameProperty.SetValue(newParam, customEntity.Name);
            SOAPActionOutputDescriptor.OriginalNamespaceProperty.SetValue(newParam, elementNamespace);
            SOAPActionOutputDescriptor.NillableProperty.SetValue(newParam,
                nillable ? Nillable.Yes : Nillable.No);
            // The original type is built from the entity's original name and namespace;
            // XmlQualifiedName.ToString gives "namespace:name", or just the name when the
            // namespace is empty.
            var qualifiedNameOfOperationElement =
                new XmlQualifiedName(SOAPStaticEntityDescriptor.OriginalNameProperty.GetValue(customEntity),
                    SOAPStaticEntityDescriptor.OriginalNamespaceProperty.GetValue(customEntity));
            SOAPActionOutputDescriptor.OriginalTypeProperty.SetValue(newParam, //workaround isn't validated at this point
                qualifiedNameOfOperationElement.ToString());

            ((BridaNia.Model.IParameter)newParam).DataType = ((BridaNia.Model.Data.IEntity)customEntity).IdentifierType;
        }

        /// <summary>
        /// Creates an output parameter for an action based on an structure and a part.
        /// </summary>
        /// <param name="newAction">New action representing this web method.</param>
        /// <param name="part">Message part originating the parameters.</param>
        /// <param name="elementNamespace"></param>
        /// <param name="definedByElement"></param>
        /// <param name="soapHeaderOutputPart"></param>
        private void CreateActionOutputParameter(ICustomAction newAction, MessagePart part, string elementNamespace,
            bool definedByElement,
            bool soapHeaderOutputPart = false)
        {
            // These are the values kept when the part carries no matching extension attribute: one
            // required, non-nillable occurrence with no default.
            string min = "1";

            // there are some cases that the maximum occurrences is not defined,
            // so the default value '1' is assumed.
            // <xsd:element name="Assets" type="ns1:Assets" maxOccurs="-2" minOccurs="0"/>
            string max = "1";

            bool nillable = false;
            string defaultValue = string.Empty;
            // Extension attributes on the WSDL part override the defaults by attribute name;
            // unrecognised names are ignored and a repeated name keeps its last value.
            if (part.ExtensibleAttributes != null)
            {
                foreach (XmlAttribute messagePartExtensionAttribute in part.ExtensibleAttributes)
                {
                    switch (messagePartExtensionAttribute.Name)
                    {
                        case "minOccurs":
                            min = messagePartExtensionAttribute.Value;
                            break;
                        case "maxOccurs":
                            max = messagePartExtensionAttribute.Value;
                            break;
                        case "nillable":
                            // bool.Parse accepts only "true" or "false" in any letter case, with
                            // surrounding whitespace, and throws FormatException on anything else,
                            // which propagates out of this method.
                            nillable = bool.Parse(messagePartExtensionAttribute.Value);
                            break;
                        case "default":
                            defaultValue = messagePartExtensionAttribute.Value;
                            break;
                    }
                }
            }

            //part Element is the element Name (if the part is defined by an element)

            string parameterName = definedByElement ? part.Element.Name : part.Name;

            //Create action output parameter based on the values of the part
            var newParam = newAction.CreateActionOutput(parameterName, SOAPActionOutputDescriptor.Instance);
            SOAPActionOutputDescriptor.OutputPlacementProperty.SetValue(newParam,
                soapHeaderOutputPart ? OutputPlacement.HeaderPlacement : OutputPlacement.BodyPlacement);
            SOAPActionOutputDescriptor.MaxOccurrenciesProperty.SetValue(newParam, max);
            SOAPActionOutputDescriptor.MinOccurrenciesProperty.SetValue(newParam, min);
            // The visible description is capped at 1997 characters by
            // StringUtils.TrimWithEllipsis, while the untrimmed documentation is kept as the
            // original description on the next line.
            newParam.Description = StringUtils.TrimWithEllipsis(part.Documentation,
                1997);
            SOAPActionOutputDescriptor.OriginalDescriptionProperty.SetValue(newParam,
                part.Documentation);
            // Unlike the display name, the stored original name is trimmed of surrounding
            // whitespace.
            SOAPActionOutputDescriptor.OriginalNameProperty.SetValue(newParam, parameterName.Trim());
            SOAPActionOutputDescriptor.NillableProperty.SetValue(newParam,
                nillable ? Nillable.Yes : Nillable.No);
            // The namespace comes from the part's element even when definedByElement is false;
            // when that element is empty its namespace is an empty string.
            SOAPActionOutputDescriptor.OriginalNamespaceProperty.SetValue(newParam, part.Element.Namespace);
            // An element-defined part has an empty type, so an empty string is stored here for it.
            SOAPActionOutputDescriptor.OriginalTypeProperty.SetValue(newParam, part.Type.ToString());

            // set the parameter type based on the part description
            SetParameterTypeBasedOnPart(newAction, newParam, max, part, definedByElement);

            // This must follow the typing call, because DefaultValuesUtils.GetDefaultValue reads
            // newParam.Type.TypeKind, set by SetParameterTypeBasedOnPart just above, and receives
            // the schema default found earlier or an empty string.
            defaultValue = DefaultValuesUtils.GetDefaultValue(defaultValue, newParam.Type.TypeKind, newParam);
            newParam.SetDefaultValue(defaultValue);

            // If a default is now present this changes nothing; otherwise it tries the default of
            // the underlying built-in type.
            FixDefaultValue(newParam);
        }

        /// <summary>
        /// Create all of the action output parameters
        /// </summary>
        /// <param name="client"></param>
        /// <param name="newAction"></param>
        /// <param name="outputMessage">MessageDescription output, containing all messages</param>
        /// <param name="messageOutput">Message representing the output for an method on a service</param>
        private void CreateActionOutputParameters(ICustomClient client, ICustomAction newAction,
            MessageDescription outputMessage, BridaNia.SOAP.Introspection.WebServices.Message messageOutput,
            IEnumerable<string> soapHeaderOutputParts = null)
        {
            // The early exit applies only when no header parts are named: then a null output
            // message, or a body with no parts and no return value, means the action gets no
            // outputs. When header parts are supplied the loop runs even if outputMessage is null.
            if (soapHeaderOutputParts == null || (soapHeaderOutputParts != null && soapHeaderOutputParts.Count() == 0))
            {
                if (outputMessage == null || ((outputMessage.Body.Parts.Count() == 0) &&
                    outputMessage.Body.ReturnValue == null))
                {
                    // no parameters, return
                    return;
                }
            }

            // if the output message throws an element to WSDL, should be the one used
            // to set the output parameters
            foreach (MessagePart part in messageOutput.Parts)
            {
                // Stays empty unless the part names an element, in which case that element's
                // namespace is used.
                string elementNamespace = "";
                var elementQName = part.Element;

                // A part is placed in the header when its name appears in the header list; with a
                // null list every part goes to the body.
                bool isHeaderPart = soapHeaderOutputParts != null && soapHeaderOutputParts.Contains(part.Name);

                if (!elementQName.IsEmpty)
                {
                    elementNamespace = elementQName.Namespace;
                }

                // An empty type means the WSDL part is declared with an element, so resolution
                // goes through part.Element.
                if (part.Type.IsEmpty)
                {
                    //if element is defined using simple or complex type
                    ICustomStructure structure = GetStructureForPartElement(newAction.GetParent() as ICustomClient,
                        part.Element);
                    if (structure != null)
                    {
                        if (HasUnsupportedFeatures(structure, newAction))
                        {
                            // This return leaves the whole method, so this part and every later
                            // part of the message produce no output parameters.
                            return;
                        }

                        //if the element is a complex type, then it cannot be inlined
                        if (GetKindOfXmlTagString(KindOfXmlTag.complexType) == SOAPStructureDescriptor.XmlKindProperty.GetValue(structure)
                            && polymorphicStructuresChildrenDictionary.ContainsKey(GetStructureQualifiedName(structure)))
                        {
                            //is a complex type with derivatives
                            CreateActionOutputParameter(newAction, part, elementNamespace, true, isHeaderPart);
                        }
                        else if (structureWithoutAttributesDictionary.Contains(structure))
                        {
                            // A structure recorded as having no attributes has nothing to inline,
                            // so the part becomes a single parameter, as does a complex type with
                            // derived types listed in polymorphicStructuresChildrenDictionary in
                            // the branch above.
                            CreateActionOutputParameter(newAction, part, elementNamespace, true, isHeaderPart);
                        }
                        // Header with one structure (but accepts many input structures)
                        else if (isHeaderPart && ModelFeatures.ManyHeadersProcessingModelFeature.CanBeUsedInServiceStudio(PluginProvider.GetContext((BridaNia.Model.IObject)client)))
                        {
                            // When the client's context allows the many-headers model feature, a
                            // header part stays one structured parameter instead of being split
                            // into one parameter per attribute.
                            CreateActionOutputParameter(newAction, part, elementNamespace, true, isHeaderPart);
                        }
                        else
                        {
                            // Otherwise the element is inlined: each attribute of the structure
                            // becomes its own output parameter, in attribute order, iterating over
                            // a list copy taken before any parameter is created.
                            foreach (ICustomStructureAttribute attribute in structure.Attributes.ToList())
                            {
                                // The test compares exact descriptor types, so any descriptor
                                // other than SOAPStructureAttributeDescriptor itself, including a
                                // derived one, takes the wildcard path.
                                if (attribute.GetCustomObjectDescriptor().GetType() == typeof (SOAPStructureAttributeDescriptor)) //isn't a wildcard
                                {
                                    CreateActionOutputParameter(newAction, attribute, elementQName, isHeaderPart);
                                }
                                else
                                {
                                    // Wildcard attributes receive the element's qualified name,
                                    // whose local name becomes the parameter's full path.
                                    CreateActionOutputParameterFromWildcard(newAction, attribute, elementQName, isHeaderPart);
                                    //is an xsd:any structure inside
                                }
                            }
                        }
                    }
                    else
                    {
                        // An element that resolves to no structure may still be an enumeration
                        // backed by a static entity; that case registers the Enums feature and
                        // yields an identifier-typed parameter.
                        ICustomEntity entity = GetStaticEntityForEnumeration(newAction.GetParent() as ICustomClient,
                            part.Element, true, KindOfXmlTag.element, null);
                        if(entity != null)
                        {
                            RegisterFeatureUsage(newAction, Feature.FeatureType.Enums);
                            CreateActionPartOutputParameter(newAction, entity, elementNamespace, isHeaderPart);
                        }
                        else
                        {
                            // part.Type.IsEmpty is always true in this branch, so the part is
                            // treated as element-defined and named after its element.
                            CreateActionOutputParameter(newAction, part, elementNamespace, part.Type.IsEmpty, isHeaderPart);
                        }
                    }
                }
                else
                {
                    //the part is defined by a type
                    ICustomStructure structure = GetStructure(client, part.Type, KindOfXmlTag.complexType, "");
                    // Type-defined parts look up a complex type in the client; when
                    // IsAnyInParameter holds, the structure's first attribute is used as the
                    // wildcard, with the part's type name passed where an element name is
                    // expected.
                    if(IsAnyInParameter(structure))//if it has any then it has just one attribute
                    {
                        CreateActionOutputParameterFromWildcard(newAction, structure.Attributes.First(), part.Type, isHeaderPart);
                    }
                    else
                    {
                        // Any other type-defined part becomes one parameter named after the part
                        // itself, since definedByElement is false.
                        CreateActionOutputParameter(newAction, part, elementNamespace, false, isHeaderPart);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the built-in default fill to every attribute of every structure in the client;
        /// attributes that already have a default are left unchanged.
        /// </summary>
        private void FixDefaultValues(ICustomClient client)
        {
            foreach (ICustomStructure structure in client.Structures)
            {
                foreach (ICustomStructureAttribute attr in structure.Attributes)
                {
                    FixDefaultValue(attr);
                }
            }
        }

        /// <summary>
        /// Fills an empty default only for non-binary attributes that carry an original type; the
        /// stored type text is parsed with SOAPUtils.ToQName, and a null original type skips the
        /// attribute.
        /// </summary>
        private void FixDefaultValue(ICustomStructureAttribute attr)
        {
            XmlQualifiedName type = SOAPStructureAttributeDescriptor.OriginalTypeProperty.GetValue(attr) == null ? null :
                SOAPUtils.ToQName(SOAPStructureAttributeDescriptor.OriginalTypeProperty.GetValue(attr));

            if (string.IsNullOrEmpty(((BridaNia.Model.Types.IAttribute)attr).DefaultValue?.Text) && attr.Type.TypeKind != TypeKind.Binary &&
                attr.Type.TypeKind != TypeKind.BinaryData && type != null)
            {
                var defaultValue = GetDefaultValueForTypeMappedToText(type);
                if (defaultValue != null)
                {
                    ((BridaNia.Model.Types.IAttribute)attr).SetDefaultValue(defaultValue);
                }
            }
        }

        /// <summary>
        /// Same rule as the structure-attribute overload, reading the original type from the
        /// action-input descriptor and setting the default through IInputParameter.
        /// </summary>
        private void FixDefaultValue(ICustomActionInput attr)
        {
            XmlQualifiedName type = SOAPActionInputDescriptor.OriginalTypeProperty.GetValue(attr) == null ? null :
                SOAPUtils.ToQName(SOAPActionInputDescriptor.OriginalTypeProperty.GetValue(attr));

            if (string.IsNullOrEmpty(((BridaNia.Model.IInputParameter)attr).DefaultValue?.Text) && attr.Type.TypeKind != TypeKind.Binary &&
                attr.Type.TypeKind != TypeKind.BinaryData && type != null)
            {
                var defaultValue = GetDefaultValueForTypeMappedToText(type);
                if (defaultValue != null)
                {
                    ((BridaNia.Model.IInputParameter)attr).SetDefaultValue(defaultValue);
                }
            }
        }

        /// <summary>
        /// Same rule for outputs; this is the overload CreateActionOutputParameter calls after it
        /// has set the part's default.
        /// </summary>
        private void FixDefaultValue(ICustomActionOutput attr)
        {
            XmlQualifiedName type = SOAPActionOutputDescriptor.OriginalTypeProperty.GetValue(attr) == null ? null :
                SOAPUtils.ToQName(SOAPActionOutputDescriptor.OriginalTypeProperty.GetValue(attr));

            if (string.IsNullOrEmpty(((BridaNia.Model.IOutputParameter)attr).DefaultValue?.Text) && attr.Type.TypeKind != TypeKind.Binary &&
                attr.Type.TypeKind != TypeKind.BinaryData && type != null)
            {
                var defaultValue = GetDefaultValueForTypeMappedToText(type);
                if (defaultValue != null)
                {
                    attr.SetDefaultValue(defaultValue);
                }
            }
        }

        /// <summary>
        /// A type that is not built in is first resolved through GetUnderlyingBuiltInType; when
        /// neither yields a built-in type the result is null and callers leave the default
        /// untouched.
        /// </summary>
        private string GetDefaultValueForTypeMappedToText(XmlQualifiedName type)
        {
            string defaultValue = null;
            XmlQualifiedName builtInType = SOAPUtils.IsBuiltinType(type) ? type : GetUnderlyingBuiltInType(type);
            if (builtInType != null)
            {
                defaultValue = SOAPUtils.GetBuiltInTypeDefaultValue(builtInType);
            }
            return defaultValue;
        }

        /// <summary>
        /// Builds the key used by polymorphicStructuresChildrenDictionary from the structure's
        /// original name and namespace, not its model name; a null structure gives null.
        /// </summary>
        private XmlQualifiedName GetStructureQualifiedName(ICustomStructure structure)
        {
            if(structure == null)
            {
                return null;
            }
            return new XmlQualifiedName(SOAPStructureDescriptor.OriginalNameProperty.GetValue(structure),
                SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(structure));
        }

        internal IList<XmlQualifiedName> GetStructureDescendants(ICustomStructure structure)
        {
            return GetStructureDescendants(GetStructureQualifiedName(structure));
        }

        /// <summary>
        /// Collects derived types depth first: each child is added, then its own descendants, so
        /// for A mapped to [B, C] and B mapped to [D], A yields B, D, C. A child equal to its
        /// parent is added but not recursed into, and a type with no entry yields an empty list.
        /// </summary>
        internal IList<XmlQualifiedName> GetStructureDescendants(XmlQualifiedName structureQualifiedName)
        {
            List<XmlQualifiedName> descendants = new List<XmlQualifiedName>();
            if (polymorphicStructuresChildrenDictionary.ContainsKey(structureQualifiedName))
            {
                foreach (var child in polymorphicStructuresChildrenDictionary[structureQualifiedName])
                {
                    descendants.Add(child);
                    if (child.Namespace != structureQualifiedName.Namespace || child.Name != structureQualifiedName.Name)
                    {
                        descendants.AddRange(GetStructureDescendants(child));
                    }
                }
            }
            return descendants;
        }

        /// <summary>
        /// Wraps a base structure and all of its descendants into one new polymorphic structure.
        /// </summary>
        internal ICustomStructure CreatePolymorphicStructure(ICustomClient client, ICustomStructure structure)
        {
            IList<XmlQualifiedName> descendants = GetStructureDescendants(structure);
            return CreatePolymorphicStructure(client, structure, descendants);
        }

        /// <summary>
        /// Adds one member to the polymorphic structure for a concrete structure, typed as a record
        /// of that structure. Null structures and those whose recorded features include Abstract
        /// are skipped; the features of the others are registered on the polymorphic structure as
        /// well.
        /// </summary>
        private void CreatePolymorphicStructureAttribute(ICustomClient client, ICustomStructure polymorphicStructure, ICustomStructure structure)
        {
            if (structure == null || (structureFeaturesDictionary.ContainsKey(structure) &&
                structureFeaturesDictionary[structure].Contains(Feature.FeatureType.Abstract)))
            {
                return;
            }
            if (structureFeaturesDictionary.ContainsKey(structure))
            {
                foreach (var feature in structureFeaturesDictionary[structure])
                    RegisterFeatureUsage(polymorphicStructure, feature);
            }
            // The member is named after the structure's model name; the last argument below stores
            // its original qualified name as text.
            ICustomStructureAttribute attr = polymorphicStructure.CreateStructureAttribute(((IModelObjectWithName)structure).Name, SOAPStructureAttributePolymorphicDescriptor.Instance);
            attr.SetType(TypeKind.Record, (IStructureType)structure);
            SetPolymorphicBaseAttributeProperties(attr, "0", "1", ((IModelObjectWithName)structure).Name, string.Empty, false,
                GetStructureQualifiedName(structure).ToString());
        }

        private ICustomStructure CreatePolymorphicStructure(ICustomClient client, ICustomStructure structure, IList<XmlQualifiedName> descendants)
        {
            // The wrapper's name is the base's original name followed by
            // PolymorphicStructureSuffix, and it lives in the base's namespace.
            string polymorphicStructureName = SOAPStructureDescriptor.OriginalNameProperty.GetValue(structure) + PolymorphicStructureSuffix;
            XmlQualifiedName structureQualifiedName = GetStructureQualifiedName(structure);
            var polymorphicStructureQualifiedName = new XmlQualifiedName(polymorphicStructureName, structureQualifiedName.Namespace);
            ICustomStructure PolymorphicStructure = SOAPStructurePolymorphicDescriptor.CreateSOAPStructurePolymorphic(
                client, string.Empty, polymorphicStructureQualifiedName, GetKindOfXmlTagString(KindOfXmlTag.complexType));

            // The selector attribute is created first, so it precedes every member; it is named
            // after the suffix, gets "1" and "1" where members get "0" and "1", and is later typed
            // by a static entity's identifier.
            ICustomStructureAttribute attr = PolymorphicStructure.CreateStructureAttribute(PolymorphicStructureSuffix, SOAPStructureAttributePolymorphicDescriptor.Instance);
            SetPolymorphicBaseAttributeProperties(attr, "1", "1", ((IModelObjectWithName)PolymorphicStructure).Name, string.Empty, false, string.Empty);

            // The base structure becomes the first member, followed by each descendant looked up
            // as a complex type; unresolved or abstract ones are skipped inside
            // CreatePolymorphicStructureAttribute.
            CreatePolymorphicStructureAttribute(client, PolymorphicStructure, structure);
            foreach (XmlQualifiedName descendantQName in descendants)
            {
                ICustomStructure descendantStructure = GetStructure(client, descendantQName, KindOfXmlTag.complexType, "");
                CreatePolymorphicStructureAttribute(client, PolymorphicStructure, descendantStructure);
            }
            // The static entity is created only after every member attribute exists; then the
            // selector is made mandatory and retyped to that entity's identifier.
            ICustomEntity entity = CreateStaticEntityForPolymorphism(client, PolymorphicStructure, ((IModelObjectWithName)structure).Name);

            ((IStructureField)attr).IsMandatory = true;
            ((BridaNia.Model.Types.IAttribute)attr).DataType = ((BridaNia.Model.Data.IEntity)entity).IdentifierType;

            return PolymorphicStructure;
        }
    }
}
