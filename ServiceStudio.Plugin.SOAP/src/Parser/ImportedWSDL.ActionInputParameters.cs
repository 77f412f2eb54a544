/*
 * Turns the input message of a WSDL operation into input parameters on an imported action.
 * CreateActionInputParameters walks the message parts and picks a builder for each one. Structure
 * parts are split into one parameter per attribute through CreateActionInputParameter or
 * CreateActionInputParameterFromWildcard. Enumeration elements become static-entity parameters,
 * and every other part becomes a single part parameter. Each builder copies occurrence limits,
 * nillability, defaults, names, namespaces and header or body placement onto the new input's SOAP
 * descriptor properties, then hands type resolution to the type-setting helpers. The dispatch
 * reads the polymorphicStructuresChildrenDictionary and structureWithoutAttributesDictionary
 * members.
 */
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using BridaNia.Model.Types;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection.ServiceModel;
using BridaNia.SOAP.Introspection.WebServices;
using ServiceStudio.IntegrationPlugins.Utils;
using ServiceStudio.Plugin.SOAP;
using ServiceStudio.Plugin.SOAP.Enumerations;
using ServiceStudio.Plugin.SOAP.Features;
using ServiceStudio.Plugin.SOAP.UI;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace ServiceStudio.Plugin.SOAP.Parser
{
    public partial class ImportedWSDL
    {
        /// <summary>
        /// Builds one input parameter from a structure attribute of an element-defined part.
        /// Structure-typed and list-of-structure attributes are first checked for unsupported
        /// features, and the method returns without creating anything if any are found. Wildcard
        /// attributes are passed to CreateActionInputParameterFromWildcard.
        /// </summary>
        private void CreateActionInputParameter(ICustomAction newAction, ICustomStructureAttribute attribute, XmlQualifiedName elementQualifiedName, bool soapHeaderInputPart = false)
        {
            // Read before the single-attribute switch below, so the parameter keeps the outer
            // attribute's original name even if the inner attribute is used.
            string attributeOriginalName = ((Property<string>)SOAPStructureAttributeDescriptor.OriginalNameProperty).GetValue(attribute);
            // The namespace comes from the part element's qualified name, not from the attribute.
            string attributeNamespace = elementQualifiedName.Namespace;
            // For attributes with Type equal to a Structure around it.
            if (attribute.Type is ICustomStructure)
            {
                ICustomStructure structure = (ICustomStructure)attribute.Type;
                // If unsupported features are found, no parameter is created for this attribute.
                if (HasUnsupportedFeatures(structure, newAction))
                {
                    return;
                }
                var structureAttributes = structure.Attributes;
                // Switch the parameters when there's a structure with only 1 attribute that needs to be skipped way of dealing
                if (structureAttributes.Count() == 1)
                {
                    ICustomStructureAttribute structureOnlyAttribute = structureAttributes.First();
                    // When the structure wraps exactly one attribute and IsToSwitch accepts it,
                    // the parameter is built from that inner attribute instead. The inner
                    // attribute is renamed and given the outer original name, so the action still
                    // shows the outer name.
                    if (IsToSwitch(structureOnlyAttribute))
                    {
                        attribute = structureOnlyAttribute;
                        UpdateCustomStructureAttributeName(attribute, attributeOriginalName );
                        ((Property<string>)SOAPStructureAttributeDescriptor.OriginalNameProperty).SetValue(attribute, attributeOriginalName);
                    }
                }
                // Dig a little deeper to check for the Attribute
                CheckAttribute(attribute, newAction, elementQualifiedName.Name);

            }
            // For Attributes that are Structure datatype using maxOccurs="unbounded" 
            else if (attribute.Type.ListElementType is ICustomStructure)
            {
                // This is an Structure with its attributes
                ICustomStructure structure = (ICustomStructure)attribute.Type.ListElementType;
                // Same guard as the single-structure branch: a list of structures with unsupported
                // features yields no parameter.
                if (HasUnsupportedFeatures(structure, newAction))
                {
                    return;
                }
                // Each attribute of the list element structure is inspected with the outer
                // attribute's name as context.
                var structureAttributes = structure.Attributes;
                // Check every attribute
                CheckAttributes(structureAttributes.ToList(), structure, newAction, attribute.Name);
            }
            // Register Feature usage when an action has an input parameter of Enum type.
            else if (IsAnEnumerationAttribute(attribute))
            {
                // Enum attributes only record the feature usage here; the parameter is still
                // created by the code below.
                RegisterFeatureUsage(newAction, ServiceStudio.Plugin.SOAP.Features.Feature.FeatureType.Enums);
            }

            // Tested after the structure branches, so a switched-in inner attribute that is a
            // wildcard is also routed to the wildcard builder.
            if (attribute is SOAPStructureAttributeWildcard wildcard)
            {
                CreateActionInputParameterFromWildcard(newAction, attribute, elementQualifiedName, soapHeaderInputPart);
                return;
            }

            ICustomActionInput createdParameter = newAction.CreateActionInput(attributeOriginalName, CustomObjectDescriptor<SOAPActionInputDescriptor>.Instance);
            // The raw maxOccurs text is kept because the type helper at the end uses it to choose
            // between a single value and a list.
            string attributeMaxOccurences = ((Property<string>)SOAPStructureAttributeDescriptor.MaxOccurrenciesProperty).GetValue(attribute);

            createdParameter.Description = attribute.Description;
            ((Property<InputPlacement>)SOAPActionInputDescriptor.InputPlacementProperty).SetValue(createdParameter, soapHeaderInputPart ? InputPlacement.HeaderPlacement : InputPlacement.BodyPlacement);
            ((Property<string>)SOAPActionInputDescriptor.OriginalDescriptionProperty).SetValue(createdParameter, attribute.Description);
            ((Property<DefaultValueBehavior>)SOAPActionInputDescriptor.DefaultValueBehaviorProperty).SetValue(createdParameter, ((Property<DefaultValueBehavior>)SOAPStructureAttributeDescriptor.DefaultValueBehaviorProperty).GetValue(attribute));
            ((Property<string>)SOAPActionInputDescriptor.MaxOccurrenciesProperty).SetValue(createdParameter, attributeMaxOccurences);
            ((Property<string>)SOAPActionInputDescriptor.MinOccurrenciesProperty).SetValue(createdParameter, ((Property<string>)SOAPStructureAttributeDescriptor.MinOccurrenciesProperty).GetValue(attribute));
            ((Property<string>)SOAPActionInputDescriptor.OriginalNameProperty).SetValue(createdParameter, attributeOriginalName);
            ((Property<string>)SOAPActionInputDescriptor.OriginalNamespaceProperty).SetValue(createdParameter, attributeNamespace);
            ((BridaNia.Model.IInputParameter)createdParameter).IsMandatory = attribute.IsMandatory;
            // The original default text is stored as metadata, while the model default comes from
            // the attribute's DefaultValue. That is null when the attribute has none, because of
            // the null-conditional access.
            string defaultValue = ((Property<string>)SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty).GetValue(attribute);
            ((BridaNia.Model.IInputParameter)createdParameter).SetDefaultValue(((BridaNia.Model.Types.IAttribute)attribute).DefaultValue?.Text);
            ((Property<string>)SOAPActionInputDescriptor.OriginalDefaultValueProperty).SetValue(createdParameter, defaultValue);
            // Any nillable value other than Yes, including unset values, is stored as No.
            Nillable attributeNillable = ((Property<Nillable>)SOAPStructureAttributeDescriptor.NillableProperty).GetValue(attribute) == Nillable.Yes ? Nillable.Yes : Nillable.No;
            ((Property<Nillable>)SOAPActionInputDescriptor.NillableProperty).SetValue(createdParameter, attributeNillable);
            ((Property<string>)SOAPActionInputDescriptor.OriginalTypeProperty).SetValue(createdParameter, ((Property<string>)SOAPStructureAttributeDescriptor.OriginalTypeProperty).GetValue(attribute));
            ((Property<string>)SOAPActionInputDescriptor.FullPathProperty).SetValue(createdParameter, elementQualifiedName.Name);
            // The type is set last, from the attribute and its maxOccurs, after all descriptor
            // properties are copied.
            SetParameterTypeBasedOnAttribute(createdParameter, attributeMaxOccurences, attribute);
        }

        /// <summary>
        /// Builds an input parameter for an xsd any wildcard attribute. It registers the Any
        /// feature and copies the wildcard-specific metadata (namespace constraint,
        /// processContents, wildcard type, original namespace) along with the usual occurrence and
        /// nillability values.
        /// </summary>
        private void CreateActionInputParameterFromWildcard(ICustomAction newAction, ICustomStructureAttribute attribute, XmlQualifiedName elementQualifiedName, bool soapHeaderInputPart = false)
        {
            string attributeOriginalName = ((Property<string>)SOAPStructureAttributeWildcardDescriptor.OriginalNameProperty).GetValue(attribute);
            // If the wildcard has no original name, either null or empty, the attribute's model
            // name is used as the parameter name.
            string parameterName = string.IsNullOrEmpty(attributeOriginalName) ? attribute.Name : attributeOriginalName;
            RegisterFeatureUsage(newAction, ServiceStudio.Plugin.SOAP.Features.Feature.FeatureType.Any);

            // The descriptor is derived from the attribute's own descriptor, so the input gets the
            // wildcard input descriptor whose properties are set below.
            ICustomActionInput createdParameter = newAction.CreateActionInput(parameterName, GetEquivalentDescriptor(attribute, DescriptorKind.Input));
            string attributeMaxOccurences = ((Property<string>)SOAPStructureAttributeWildcardDescriptor.MaxOccurrenciesProperty).GetValue(attribute);

            createdParameter.Description = attribute.Description;
            ((Property<InputPlacement>)SOAPActionInputWildcardDescriptor.InputPlacementProperty).SetValue(createdParameter, soapHeaderInputPart ? InputPlacement.HeaderPlacement : InputPlacement.BodyPlacement);
            ((Property<string>)SOAPActionInputWildcardDescriptor.OriginalDescriptionProperty).SetValue(createdParameter, attribute.Description);
            ((Property<DefaultValueBehavior>)SOAPActionInputWildcardDescriptor.DefaultValueBehaviorProperty).SetValue(createdParameter, ((Property<DefaultValueBehavior>)SOAPStructureAttributeWildcardDescriptor.DefaultValueBehaviorProperty).GetValue(attribute));
            ((Property<string>)SOAPActionInputWildcardDescriptor.MaxOccurrenciesProperty).SetValue(createdParameter, attributeMaxOccurences);
            ((Property<string>)SOAPActionInputWildcardDescriptor.MinOccurrenciesProperty).SetValue(createdParameter, ((Property<string>)SOAPStructureAttributeWildcardDescriptor.MinOccurrenciesProperty).GetValue(attribute));
            ((Property<string>)SOAPActionInputWildcardDescriptor.OriginalNameProperty).SetValue(createdParameter, attributeOriginalName);
            ((BridaNia.Model.IInputParameter)createdParameter).IsMandatory = attribute.IsMandatory;
            // As in the non-wildcard builder, every nillable value other than Yes becomes No.
            Nillable attributeNillable = ((Property<Nillable>)SOAPStructureAttributeWildcardDescriptor.NillableProperty).GetValue(attribute) == Nillable.Yes ? Nillable.Yes : Nillable.No;
            ((Property<Nillable>)SOAPActionInputWildcardDescriptor.NillableProperty).SetValue(createdParameter, attributeNillable);
            ((Property<string>)SOAPActionInputWildcardDescriptor.FullPathProperty).SetValue(createdParameter, elementQualifiedName.Name);
            // The wildcard's namespace constraint is copied separately from OriginalNamespace,
            // which is copied a few lines below.
            string wildcardNamespace = ((Property<string>)SOAPStructureAttributeWildcardDescriptor.NamespaceProperty).GetValue(attribute);
            ((Property<string>)SOAPActionInputWildcardDescriptor.NamespaceProperty).SetValue(createdParameter, wildcardNamespace);
            var processContents = ((Property<ProcessContents>)SOAPStructureAttributeWildcardDescriptor.ProcessContentsProperty).GetValue(attribute);
            ((Property<ProcessContents>)SOAPActionInputWildcardDescriptor.ProcessContentsProperty).SetValue(createdParameter, processContents);
            ((Property<WildcardType>)SOAPActionInputWildcardDescriptor.WildcardTypeProperty).SetValue(createdParameter, ((Property<WildcardType>)SOAPStructureAttributeWildcardDescriptor.WildcardTypeProperty).GetValue(attribute));
            ((Property<string>)SOAPActionInputWildcardDescriptor.OriginalNamespaceProperty).SetValue(createdParameter, ((Property<string>)SOAPStructureAttributeWildcardDescriptor.OriginalNamespaceProperty).GetValue(attribute));
            // Types the wildcard parameter the same way as ordinary attributes, based on its
            // maxOccurs.
            SetParameterTypeBasedOnAttribute(createdParameter, attributeMaxOccurences, attribute);
        }

        /// <summary>
        /// Creates an input for an element part whose element maps to a static entity generated
        /// from an enumeration.
        /// </summary>
        private void CreateActionStaticEntityInputElementParameter(ICustomAction newAction, ICustomEntity customEntity, MessagePart part, bool soapHeaderInputPart = false)
        {
            // A bare element part carries no occurrence data, so it is treated as exactly one,
            // non-nillable, and with an empty default.
            string parameterMinOccurrences = "1";
            string parameterMaxOccurrences = "1";
            bool parameterIsNillable = false;
            string parameterDefaultValue = string.Empty;
            string parameterElementName = part.Element.Name.Trim();
            string parameterElementNamespace = part.Element.Namespace;

            ICustomActionInput createdParameter = newAction.CreateActionInput(parameterElementName, CustomObjectDescriptor<SOAPActionInputDescriptor>.Instance);
            ((Property<InputPlacement>)SOAPActionInputDescriptor.InputPlacementProperty).SetValue(createdParameter, soapHeaderInputPart ? InputPlacement.HeaderPlacement : InputPlacement.BodyPlacement);
            ((Property<DefaultValueBehavior>)SOAPActionInputDescriptor.DefaultValueBehaviorProperty).SetValue(createdParameter, DefaultValueBehavior.Send);
            // The model description is trimmed with an ellipsis to 1997 characters. The untrimmed
            // documentation is kept in OriginalDescription on the next line.
            createdParameter.Description = StringUtils.TrimWithEllipsis(part.Documentation, 1997);
            ((Property<string>)SOAPActionInputDescriptor.OriginalDescriptionProperty).SetValue(createdParameter, part.Documentation);
            ((Property<string>)SOAPActionInputDescriptor.MaxOccurrenciesProperty).SetValue(createdParameter, parameterMaxOccurrences);
            ((Property<string>)SOAPActionInputDescriptor.MinOccurrenciesProperty).SetValue(createdParameter, parameterMinOccurrences);
            ((Property<string>)SOAPActionInputDescriptor.OriginalNameProperty).SetValue(createdParameter, parameterElementName);
            ((BridaNia.Model.IInputParameter)createdParameter).IsMandatory = IsMandatory(parameterMinOccurrences, parameterIsNillable);

            ((Property<string>)SOAPActionInputDescriptor.OriginalNamespaceProperty).SetValue(createdParameter, parameterElementNamespace);
            ((Property<string>)SOAPActionInputDescriptor.OriginalDefaultValueProperty).SetValue(createdParameter, parameterDefaultValue);
            ((Property<Nillable>)SOAPActionInputDescriptor.NillableProperty).SetValue(createdParameter, parameterIsNillable ? Nillable.Yes : Nillable.No);

            // The entity's original name and namespace form the recorded XSD type.
            // XmlQualifiedName.ToString gives "namespace:name", or just the name when the
            // namespace is empty.
            XmlQualifiedName fullName = new XmlQualifiedName(((Property<string>)SOAPStaticEntityDescriptor.OriginalNameProperty).GetValue(customEntity),
                                                             ((Property<string>)SOAPStaticEntityDescriptor.OriginalNamespaceProperty).GetValue(customEntity));

            ((Property<string>)SOAPActionInputDescriptor.OriginalTypeProperty).SetValue(createdParameter, fullName.ToString());
            ((BridaNia.Model.IInputParameter)createdParameter).SetDefaultValue(parameterDefaultValue);
            // Assumes the action's parent is the client, because the cast throws otherwise. The
            // entity type is applied with a maxOccurs of "1".
            SetAttributeTypeWithStaticEntityType(createdParameter, customEntity, (ICustomClient)((IObjectSignature)newAction).Parent, parameterMaxOccurrences);
        }

        /// <summary>
        /// Creates a single input parameter for a whole message part, named after its element or
        /// after the part itself. Occurrence, nillable and default values are read from the part's
        /// extensible attributes.
        /// </summary>
        private void CreateActionPartInputParameter(ICustomAction newAction, MessagePart part, string elementNamespace, bool definedByElement, bool soapHeaderInputPart = false)
        {
            // These defaults apply when the part has no extensible attributes or lacks a given
            // one.
            string parameterMinOccurrences = "1";
            string parameterMaxOccurrences = "1";
            bool parameterIsNillable = false;
            string parameterDefaultValue = string.Empty;

            if (part.ExtensibleAttributes != null)
            {
                foreach (XmlAttribute attribute in part.ExtensibleAttributes)
                {
                    // Names are matched exactly and case-sensitively, and unknown attributes are
                    // ignored. If a name repeats, the last value wins.
                    switch (attribute.Name)
                    {
                        case "minOccurs":
                            parameterMinOccurrences = attribute.Value;
                            break;
                        case "maxOccurs":
                            parameterMaxOccurrences = attribute.Value;
                            break;
                        case "nillable":
                            // bool.Parse accepts only "true" or "false", ignoring case and
                            // surrounding whitespace. A value such as "1" throws FormatException
                            // and aborts the import of this action.
                            parameterIsNillable = bool.Parse(attribute.Value);
                            break;
                        case "default":
                            parameterDefaultValue = attribute.Value;
                            break;
                        default:
                            break;
                    }
                }
            }

            // Element-defined parts take the element's local name, while type-defined parts take
            // the part name.
            string actionInputParameterName = definedByElement ? part.Element.Name : part.Name;

            ICustomActionInput createdParameter = newAction.CreateActionInput(actionInputParameterName, CustomObjectDescriptor<SOAPActionInputDescriptor>.Instance);
            ((Property<InputPlacement>)SOAPActionInputDescriptor.InputPlacementProperty).SetValue(createdParameter, soapHeaderInputPart ? InputPlacement.HeaderPlacement : InputPlacement.BodyPlacement);
            ((Property<string>)SOAPActionInputDescriptor.MaxOccurrenciesProperty).SetValue(createdParameter, parameterMaxOccurrences);
            ((Property<string>)SOAPActionInputDescriptor.MinOccurrenciesProperty).SetValue(createdParameter, parameterMinOccurrences);
            // Description is trimmed to 1997 characters as in the static-entity builder, with the
            // full text kept in OriginalDescription.
            createdParameter.Description = StringUtils.TrimWithEllipsis(part.Documentation, 1997);
            ((Property<string>)SOAPActionInputDescriptor.OriginalDescriptionProperty).SetValue(createdParameter, part.Documentation);
            ((Property<string>)SOAPActionInputDescriptor.OriginalNameProperty).SetValue(createdParameter, actionInputParameterName.Trim());
            ((BridaNia.Model.IInputParameter)createdParameter).IsMandatory = IsMandatory(parameterMinOccurrences, parameterIsNillable);
            ((Property<DefaultValueBehavior>)SOAPActionInputDescriptor.DefaultValueBehaviorProperty).SetValue(createdParameter, GetDefaultValueBehavior(parameterMinOccurrences, parameterIsNillable, ((BridaNia.Model.IInputParameter)createdParameter).IsMandatory));

            ((Property<string>)SOAPActionInputDescriptor.OriginalNamespaceProperty).SetValue(createdParameter, elementNamespace);
            ((Property<string>)SOAPActionInputDescriptor.OriginalDefaultValueProperty).SetValue(createdParameter, parameterDefaultValue);
            ((Property<Nillable>)SOAPActionInputDescriptor.NillableProperty).SetValue(createdParameter, parameterIsNillable ? Nillable.Yes : Nillable.No);

            ((Property<string>)SOAPActionInputDescriptor.OriginalNamespaceProperty).SetValue(createdParameter, part.Element.Namespace);

            ((Property<string>)SOAPActionInputDescriptor.OriginalTypeProperty).SetValue(createdParameter, part.Type.ToString());

            // Must run before the default value is fixed below, because GetDefaultValue reads the
            // parameter's resolved type kind.
            SetParameterTypeBasedOnPart(newAction, createdParameter, parameterMaxOccurrences, part, definedByElement);

            // The raw default text from the part is normalised for the resolved type, then applied
            // as the model default.
            string defaultValueFixed = DefaultValuesUtils.GetDefaultValue(parameterDefaultValue, createdParameter.Type.TypeKind, createdParameter);
            ((BridaNia.Model.IInputParameter)createdParameter).SetDefaultValue(defaultValueFixed);

            // A final adjustment of the default value, which runs after the type and the default
            // are both set.
            FixDefaultValue(createdParameter);
        }

        /// <summary>
        /// Walks every part of the input message and creates the matching input parameters on the
        /// action. Parts listed in soapHeaderInputParts are placed in the SOAP header and all other
        /// parts in the body.
        /// </summary>
        private void CreateActionInputParameters(ICustomClient client, ICustomAction newAction, MessageDescription inputMessage, Message messageInput, IEnumerable<string> soapHeaderInputParts = null)
        {
            // With no header parts, an input message that is null or has no body parts produces no
            // parameters. The loop below walks messageInput, not inputMessage.
            if (soapHeaderInputParts == null || (soapHeaderInputParts != null && soapHeaderInputParts.Count() == 0))
            {
                if (inputMessage == null || inputMessage.Body.Parts.Count() == 0)
                {
                    return;
                }
            }

            foreach (MessagePart part in messageInput.Parts)
            {
                // Stays empty when the part has no element, so type-defined parts get an empty
                // namespace.
                string elementNamespace = "";
                var partElement = part.Element;
                // Header membership is decided by matching the part name against the supplied
                // list.
                bool inputIsSoapHeaderInput = soapHeaderInputParts != null && soapHeaderInputParts.Contains(part.Name);

                // XmlQualifiedName.IsEmpty is true only when both the name and the namespace are
                // empty.
                if (!(partElement.IsEmpty))
                {
                    elementNamespace = partElement.Namespace;
                }

                // An empty type means the part is defined by an element, and the element's
                // structure or enumeration is looked up.
                if (part.Type.IsEmpty)
                {
                    ICustomStructure structure = GetStructureForPartElement(newAction.GetParent() as ICustomClient, part.Element);
                    if (structure != null)
                    {
                        if (HasUnsupportedFeatures(structure, newAction))
                        {
                            // This returns from the whole method, so parts after this one in the
                            // message get no parameters.
                            return;
                        }
                        // Complex types that have polymorphic children, found by qualified name in
                        // polymorphicStructuresChildrenDictionary, are kept as one parameter so
                        // that any subtype can be passed.
                        if (((Property<string>)SOAPStructureDescriptor.XmlKindProperty).GetValue(structure) == GetKindOfXmlTagString(KindOfXmlTag.complexType) &&
                            polymorphicStructuresChildrenDictionary.ContainsKey(GetStructureQualifiedName(structure)))
                        { //in the case of complex types with children for polymorphism
                            CreateActionPartInputParameter(newAction, part, elementNamespace, true, inputIsSoapHeaderInput);
                        }
                        else if (structureWithoutAttributesDictionary.Contains(structure))
                        {
                            // Structures recorded as having no attributes have nothing to split,
                            // so the part becomes one parameter.
                            CreateActionPartInputParameter(newAction, part, elementNamespace, true, inputIsSoapHeaderInput);
                        }
                        else if (inputIsSoapHeaderInput && ModelFeatures.ManyHeadersProcessingModelFeature.CanBeUsedInServiceStudio(PluginProvider.GetContext((IObjectSignature)client)))
                        {
                            CreateActionPartInputParameter(newAction, part, elementNamespace, true, inputIsSoapHeaderInput);
                        }
                        else
                        {
                            // ToList takes a snapshot of the attributes before parameter creation
                            // runs, since that step can rename attributes.
                            foreach(ICustomStructureAttribute attribute in structure.Attributes.ToList())
                            {
                                // An exact type comparison: any attribute whose descriptor is not
                                // exactly SOAPStructureAttributeDescriptor is treated as a
                                // wildcard.
                                if (attribute.GetCustomObjectDescriptor().GetType() == typeof(SOAPStructureAttributeDescriptor))
                                {
                                    CreateActionInputParameter(newAction, attribute, partElement, inputIsSoapHeaderInput);
                                }
                                else
                                {
                                    CreateActionInputParameterFromWildcard(newAction, attribute, partElement, inputIsSoapHeaderInput);
                                }
                            }
                        }
                    }
                    else
                    {

                        // If no structure matches the element, it is looked up as an enumeration
                        // element. A match becomes a static-entity parameter, and no match falls
                        // back to a plain part parameter.
                        ICustomEntity customEntity = GetStaticEntityForEnumeration(newAction.GetParent() as ICustomClient, part.Element, true, KindOfXmlTag.element, null);
                        if (customEntity != null)
                        {
                            RegisterFeatureUsage(newAction, ServiceStudio.Plugin.SOAP.Features.Feature.FeatureType.Enums);
                            CreateActionStaticEntityInputElementParameter(newAction, customEntity, part, inputIsSoapHeaderInput);
                        }
                        else
                        {
                            CreateActionPartInputParameter(newAction, part, elementNamespace, true, inputIsSoapHeaderInput);
                        }
                    }
                }
                else
                {
                    // Type-defined parts are resolved as complex types so that a lone any wildcard
                    // can be detected.
                    ICustomStructure structure = GetStructure(client, part.Type, KindOfXmlTag.complexType, "");

                    if (IsAnyInParameter(structure))
                    {
                        // The part's type name stands in for the element qualified name, so
                        // FullPath holds the type's local name.
                        CreateActionInputParameterFromWildcard(newAction, structure.Attributes.First(), part.Type, inputIsSoapHeaderInput);
                    }
                    else
                    {
                        // definedByElement is false here, so the parameter is named after the part
                        // and typed from part.Type.
                        CreateActionPartInputParameter(newAction, part, elementNamespace, false, inputIsSoapHeaderInput);
                    }
                }
            }
        }

        /// <summary>
        /// True only for a non-null structure with exactly one attribute, where that attribute is a
        /// wildcard whose type is not a list. For example, a structure holding one list-typed any
        /// returns false.
        /// </summary>
        private bool IsAnyInParameter(ICustomStructure structure)
        {
            return structure != null && structure.Attributes.Count() == 1 && structure.Attributes.First() is SOAPStructureAttributeWildcard
                && !(structure.Attributes.First().Type is IListType);
        }

    }
}
