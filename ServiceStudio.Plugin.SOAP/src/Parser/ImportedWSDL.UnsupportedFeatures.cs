/*
 * Tracks which WSDL-derived features each generated structure and action uses, and turns
 * unsupported ones into import errors and warnings. Structures are tagged in three feature
 * dictionaries (own features, features found in their attributes, features inherited from
 * children); whenever an action touches a structure, HasUnsupportedFeatures copies those tags onto
 * the action and links the structure to it. CheckAttributes and CheckAttribute walk an action's
 * structure tree recursively: they record attribute paths, register enum and list-in-list
 * features, collapse single-attribute wrapper structures accepted by IsToSwitch, and stop a branch
 * at the first structure with an unsupported feature. CreateActionOutputParameter builds an action
 * output from an attribute using the same walk. CreateMessagesForUnsupportedFeatures reads the
 * action dictionaries those walks fill, so it has to run after them.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Plugin.SOAP.Enumerations;
using ServiceStudio.Plugin.SOAP.Features;
using ServiceStudio.PluginAPI;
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
        /// Links the structure to the action before any check, so even a structure with no tags can
        /// later be found by GetStructureInActionForFeature. Each of the three feature sets is
        /// merged into the action's set before its check runs; the || only skips the check once a
        /// result is true, never the registration. The result is true if any feature in any of the
        /// three sets is not supported.
        /// </summary>
        private bool HasUnsupportedFeatures(ICustomStructure structure, ICustomAction newAction)
        {
            bool hasUnsupportedfeature = false;
            RegisterStructureUsage(newAction, structure);
            if (structureFeaturesDictionary.ContainsKey(structure))
            {
                ISet<Feature.FeatureType> structureFeatures = structureFeaturesDictionary[structure];
                RegisterFeatureUsage(newAction, structureFeatures);
                hasUnsupportedfeature = HasUnsupportedFeature(structureFeatures);
            }
            if (structureFeaturesInAttributesDictionary.ContainsKey(structure))
            {
                ISet<Feature.FeatureType> structureFeatures = structureFeaturesInAttributesDictionary[structure];
                RegisterFeatureUsage(newAction, structureFeatures);
                hasUnsupportedfeature = hasUnsupportedfeature || HasUnsupportedFeature(structureFeatures);
            }
            if (structureFeaturesFromChildrenDictionary.ContainsKey(structure))
            {
                ISet<Feature.FeatureType> structureFeatures = structureFeaturesFromChildrenDictionary[structure];
                RegisterFeatureUsage(newAction, structureFeatures);
                hasUnsupportedfeature = hasUnsupportedfeature || HasUnsupportedFeature(structureFeatures);
            }
            return hasUnsupportedfeature;
        }

        private bool HasUnsupportedFeature(ISet<Feature.FeatureType> features)
        {
            // An empty set yields false; every feature in the set is expected to have an entry in
            // featuresCompatibilityMapping.
            return features.Any(feature => !Feature.IsSupported(featuresCompatibilityMapping[feature]));
        }

        /// <summary>
        /// The three structure overloads each feed a different dictionary;
        /// GetStructureInActionForFeature and HasUnsupportedFeatures read all three.
        /// </summary>
        private void RegisterFeatureUsage(ICustomStructure structure, Feature.FeatureType feature)
        {
            structureFeaturesDictionary.AddToCollection(structure, feature);
        }

        private void RegisterFeatureUsageInStructureAttributes(ICustomStructure structure, Feature.FeatureType feature)
        {
            structureFeaturesInAttributesDictionary.AddToCollection(structure, feature);
        }

        private void RegisterFeatureUsageFromChildren(ICustomStructure structure, Feature.FeatureType feature)
        {
            structureFeaturesFromChildrenDictionary.AddToCollection(structure, feature);
        }

        private void RegisterFeatureUsage(ICustomAction action, Feature.FeatureType feature)
        {
            actionFeaturesDictionary.AddToCollection(action, feature);
        }

        private void RegisterFeatureUsage(ICustomAction action, ISet<Feature.FeatureType> features)
        {
            actionFeaturesDictionary.AddToCollection(action, features);
        }

        private void RegisterStructureUsage(ICustomAction action, ICustomStructure structure)
        {
            actionStructureDictionary.AddToCollection(action, structure);
        }

        private void RegisterStructuresWithoutAttributes(ICustomStructure structure)
        {
            structureWithoutAttributesDictionary.Add(structure);
        }

        /// <summary>
        /// Tags the structure, the action and the link between them in one call, so a later message
        /// for this feature can name the structure.
        /// </summary>
        private void RegisterFeatureUsage(ICustomStructure structure, ICustomAction newAction, Feature.FeatureType feature)
        {
            RegisterFeatureUsage(structure, feature);
            RegisterFeatureUsage(newAction, feature);
            RegisterStructureUsage(newAction, structure);
        }

        /// <summary>
        /// Only actions with at least one recorded feature are visited; actions without any produce
        /// no message.
        /// </summary>
        internal void CreateMessagesForUnsupportedFeatures()
        {
            foreach (KeyValuePair<ICustomAction, ISet<Feature.FeatureType>> pair in actionFeaturesDictionary)
            {
                CreateMessagesForUnsupportedFeatures(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Returns the first structure linked to the action, in the collection's order, whose own,
        /// attribute or child feature set holds the feature. Returns null when none does, for
        /// example for Enums, which is registered on the action alone.
        /// </summary>
        private ICustomStructure GetStructureInActionForFeature(ICustomAction action, Feature.FeatureType feature)
        {
            if (actionStructureDictionary.ContainsKey(action))
            {
                foreach (ICustomStructure structure in actionStructureDictionary[action])
                {
                    if ((structureFeaturesDictionary.ContainsKey(structure) && structureFeaturesDictionary[structure].Contains(feature)) ||
                        (structureFeaturesInAttributesDictionary.ContainsKey(structure) && structureFeaturesInAttributesDictionary[structure].Contains(feature)) ||
                        (structureFeaturesFromChildrenDictionary.ContainsKey(structure) && structureFeaturesFromChildrenDictionary[structure].Contains(feature)))
                    {
                        return structure;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Skips Supported features and adds one message per remaining feature, worded by its
        /// compatibility value. Example: a NotSupported feature found in structure Address used by
        /// action GetUser gives Err_2021 "Cannot import GetUser method because &lt;message&gt;
        /// (present in Address structure)..." plus a help link. Any other compatibility value falls
        /// to default and adds nothing.
        /// </summary>
        private void CreateMessagesForUnsupportedFeatures(ICustomAction action, ISet<Feature.FeatureType> features)
        {
            foreach (Feature.FeatureType feature in features)
            {
                if (featuresCompatibilityMapping[feature] != Feature.FeatureCompatibility.Supported)
                {
                    ICustomStructure structureWithUnsupportedFeature = GetStructureInActionForFeature(action, feature);
                    string structureInfoMessage = String.Empty;
                    string unsupportedMessage = Feature.GetUnsupportedMessage(feature);
                    switch (featuresCompatibilityMapping[feature])
                    {
                        case Feature.FeatureCompatibility.NotSupported:
                            structureInfoMessage = structureWithUnsupportedFeature == null ? string.Empty : $" (present in {structureWithUnsupportedFeature.Name} structure)";
                            // The help link is built from the configured help base address and the
                            // running platform version.
                            string url = Labeling.HelpBaseURL + $"/DocRouter/Router.aspx?PlatformToolName=ServiceStudio&PlatformVersionNumber={BridaNia.FrameworkExtensions.VersionUtils.CurrentVersion}&HelpId=30405";
                            Errors.Add(new Error(ErrorCode.Err_2021, $"Cannot import {action.Name} method because {unsupportedMessage}{structureInfoMessage}. Please, check the documentation about unsupported use cases ", "here", url));
                            break;
                        case Feature.FeatureCompatibility.NotSupportedInPlatformServer:
                            structureInfoMessage = structureWithUnsupportedFeature == null ? string.Empty : $" (present in {structureWithUnsupportedFeature.Name} structure)";
                            Errors.Add(new Error(ErrorCode.Err_2022, $"Cannot import {action.Name} method because {unsupportedMessage} in Platform Server{structureInfoMessage}. Contact the infrastructure administrator to update the environment."));
                            break;
                        // This case adds a warning code (War_2502), unlike the two error cases
                        // above, and always names the action even when no structure is found.
                        case Feature.FeatureCompatibility.NotSupportedInEveryEnvironment:
                            // No leading space here, unlike the other cases, because the message
                            // template below puts a space before it.
                            structureInfoMessage = structureWithUnsupportedFeature == null ? $"(present in the {action.Name} method)" : $"(present in the {structureWithUnsupportedFeature.Name} structure used by {action.Name} method)";
                            Errors.Add(new Error(ErrorCode.War_2502, $"The imported service cannot be published to all infrastructure environments because {unsupportedMessage} {structureInfoMessage}. Contact the infrastructure administrator to update the outdated environments."));
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the type before renaming and sets it again afterwards, so the attribute keeps the
        /// type it had before the rename.
        /// </summary>
        private void UpdateCustomStructureAttributeName(ICustomStructureAttribute attribute, string newName)
        {
            var type = attribute.Type;
            attribute.Name = newName;
            attribute.SetType(type);
        }

        /// <summary>
        /// True when the attribute's maxOccurs exceeds one and its own type is also a list, meaning
        /// a list sits directly inside a single-attribute list wrapper.
        /// </summary>
        private bool CheckListAttributeInSingleListAttributeFeature(ICustomStructureAttribute attrFound)
        {
            return MaxOccursIsGreaterThanOne(SOAPStructureAttributeDescriptor.MaxOccurrenciesProperty.GetValue(attrFound)) &&
                attrFound.Type.ListElementType != null;
        }

        /// <summary>
        /// Walks one level of attributes under parentStructure, recursing into structure and
        /// list-of-structure types and carrying a "+"-joined path. Example: attributeNameInParent
        /// "Order" and attribute "Items" give currentAttributePath "Order+Items".
        /// </summary>
        private void CheckAttributes(List<ICustomStructureAttribute> attributes,
            ICustomStructure parentStructure,
            ICustomAction newAction, string attributeNameInParent)
        {
            // A parent already tagged with Choices is left as it is: none of its attributes are
            // walked, renamed or given a path.
            if (this.structureFeaturesDictionary.ContainsKey(parentStructure) && (
                this.structureFeaturesDictionary[parentStructure].Any(feature => feature == Feature.FeatureType.Choices)))
            {
                return;
            }


            // Maps an inner attribute to be lifted into the parent onto the position of the
            // wrapper attribute it replaces.
            Dictionary<ICustomStructureAttribute, int> switchDictionary = new Dictionary<ICustomStructureAttribute, int>();
            // Counts attributes in list order, so it equals the index of the attribute currently
            // being visited.
            int switchOrder = 0;

            foreach (ICustomStructureAttribute attribute in attributes)
            {
                string currentAttributePath = attributeNameInParent + "+" + attribute.Name;
                if (attribute.Type is ICustomStructure)
                {
                    ICustomStructure structure = (ICustomStructure)attribute.Type;

                    // Returning here leaves the method entirely: later attributes get no FullPath
                    // and no pending lift in switchDictionary is applied.
                    if (HasUnsupportedFeatures(structure, newAction))
                    {
                        return;
                    }

                    IEnumerable<ICustomStructureAttribute> structureAttributes = structure.Attributes;
                    // A structure with exactly one attribute is treated as a wrapper; structures
                    // with more attributes are walked recursively instead.
                    if (structureAttributes.Count() == 1)
                    {
                        ICustomStructureAttribute attrFound = structureAttributes.First();
                        // The inner attribute takes the wrapper's name and original name and is
                        // queued to replace the wrapper at the wrapper's index.
                        if (IsToSwitch(attrFound))
                        {
                            UpdateCustomStructureAttributeName(attrFound, attribute.Name);
                            SOAPStructureAttributeDescriptor.OriginalNameProperty.SetValue(attrFound, SOAPStructureAttributeDescriptor.OriginalNameProperty.GetValue(attribute));
                            switchDictionary[structureAttributes.First()] = switchOrder;
                        }
                        // Only a SOAP attribute whose own type is a structure or record is walked
                        // further, using the path that includes the wrapper.
                        if (attrFound is SOAPStructureAttribute && (attrFound.Type.TypeKind == BridaNia.Model.Plugins.TypeKind.Structure || attrFound.Type.TypeKind == BridaNia.Model.Plugins.TypeKind.Record))
                        {
                            CheckAttribute(structureAttributes.First(), newAction, currentAttributePath);
                        }
                    }
                    else
                    {
                        CheckAttributes(structureAttributes.ToList(), structure, newAction, currentAttributePath);
                    }
                }
                else if (attribute.Type.ListElementType is ICustomStructure)
                {
                    ICustomStructure structure = (ICustomStructure)attribute.Type.ListElementType;

                    if (HasUnsupportedFeatures(structure, newAction))
                    {
                        return;
                    }

                    IEnumerable<ICustomStructureAttribute> structureAttributes = structure.Attributes;
                    if (structureAttributes.Count() == 1)
                    {
                        ICustomStructureAttribute attrFound = structureAttributes.First();
                        // Registers the list-in-list feature on both the structure and the action;
                        // if that feature is not supported, the walk stops here just as for other
                        // unsupported features.
                        if (CheckListAttributeInSingleListAttributeFeature(attrFound))
                        {
                            RegisterFeatureUsage(structure, newAction, Feature.FeatureType.ListAttributeInSingleListAttribute);
                            if (!Feature.IsSupported(featuresCompatibilityMapping[Feature.FeatureType.ListAttributeInSingleListAttribute]))
                            {
                                return;
                            }
                        }
                        if (IsToSwitch(attrFound))
                        {
                            UpdateCustomStructureAttributeName(attrFound, attribute.Name);
                            SOAPStructureAttributeDescriptor.OriginalNameProperty.SetValue(attrFound, SOAPStructureAttributeDescriptor.OriginalNameProperty.GetValue(attribute));
                            switchDictionary[structureAttributes.First()] = switchOrder;
                        }
                        if (attrFound is SOAPStructureAttribute && (attrFound.Type.TypeKind == BridaNia.Model.Plugins.TypeKind.Structure || attrFound.Type.TypeKind == BridaNia.Model.Plugins.TypeKind.Record))
                        {
                            CheckAttribute(structureAttributes.First(), newAction, currentAttributePath);
                        }
                    }
                    else
                    {
                        CheckAttributes(structureAttributes.ToList(), structure, newAction, currentAttributePath);
                    }
                }
                else if (IsAnEnumerationAttribute(attribute))
                {
                    RegisterFeatureUsage(newAction, Feature.FeatureType.Enums);
                }
                // The stored path is the parent's path, not currentAttributePath, so it excludes
                // the attribute's own name.
                SOAPStructureAttributeDescriptor.FullPathProperty.SetValue(attribute, attributeNameInParent);
                switchOrder++;
            }


            // Lifts are applied after the loop so the parent's attribute collection is not changed
            // while the list is being walked. Each one creates the inner attribute in the parent
            // at the recorded index, copies its properties, deletes the parent attribute found
            // first with that name and then sets the name on the new attribute again.
            foreach (KeyValuePair<ICustomStructureAttribute, int> pair in switchDictionary)
            {
                ICustomStructureAttribute attr = pair.Key;
                ICustomStructureAttribute newAttr = parentStructure.CreateStructureAttribute(attr.Name, pair.Value, attr.GetCustomObjectDescriptor());
                CopyAttributeProperties(attr, newAttr);
                ((BridaNia.Model.IObjectSignature)parentStructure.Attributes.First(attribute => attribute.Name == attr.Name)).Delete();
                UpdateCustomStructureAttributeName(newAttr, attr.Name);
            }
        }

        /// <summary>
        /// Descends one level into an attribute of structure or list-of-structure type, appending
        /// its name to the path; attributes of any other type are ignored here, including enums.
        /// </summary>
        private void CheckAttribute(ICustomStructureAttribute attribute, ICustomAction newAction, string attributeNameInParent)
        {
            if (attribute.Type is ICustomStructure)
            {
                ICustomStructure structure = (ICustomStructure)attribute.Type;


                if (HasUnsupportedFeatures(structure, newAction))
                {
                    return;
                }

                IEnumerable<ICustomStructureAttribute> attributes = structure.Attributes;
                CheckAttributes(attributes.ToList(), structure, newAction, attributeNameInParent + "+" + attribute.Name);
            }
            else if (attribute.Type.ListElementType is ICustomStructure)
            {
                ICustomStructure structure = (ICustomStructure)attribute.Type.ListElementType;

                if (HasUnsupportedFeatures(structure, newAction))
                {
                    return;
                }

                IEnumerable<ICustomStructureAttribute> attributes = structure.Attributes;
                CheckAttributes(attributes.ToList(), structure, newAction, attributeNameInParent + "+" + attribute.Name);
            }
        }

        /// <summary>
        /// Builds one output parameter on the action from an attribute, named after the attribute's
        /// original name and placed in the header or body according to soapHeaderOutputPart.
        /// </summary>
        private void CreateActionOutputParameter(ICustomAction newAction, ICustomStructureAttribute attribute, XmlQualifiedName elementQualifiedName, bool soapHeaderOutputPart = false)
        {
            string parameterName;
            string namespaceValue = elementQualifiedName.Namespace;

            string originalName = SOAPStructureAttributeDescriptor.OriginalNameProperty.GetValue(attribute);

            parameterName = originalName;

            ICustomActionOutput parameterCreated;
            string maxOccurrencies;
            Enumerations.Nillable nillable;

            if (attribute.Type is ICustomStructure)
            {
                ICustomStructure structure = (ICustomStructure)attribute.Type;

                // An unsupported feature means no output parameter is created for this attribute.
                if (HasUnsupportedFeatures(structure, newAction))
                {
                    return;
                }

                IEnumerable<ICustomStructureAttribute> attributes = structure.Attributes;
                if (attributes.Count() == 1)
                {
                    ICustomStructureAttribute attrFound = attributes.First();
                    // When the single inner attribute is accepted, it replaces the wrapper for
                    // everything below: it is renamed to the parameter name and its original name
                    // is set to match before the walk.
                    if (IsToSwitch(attrFound))
                    {
                        attribute = attrFound;
                        UpdateCustomStructureAttributeName(attribute, parameterName);
                        SOAPStructureAttributeWildcardDescriptor.OriginalNameProperty.SetValue(attribute, parameterName);
                    }
                }
                // Walks the attribute, possibly the swapped inner one, using the element name as
                // the root of the path.
                CheckAttribute(attribute, newAction, elementQualifiedName.Name);
            }
            else if (attribute.Type.ListElementType is ICustomStructure)
            {
                ICustomStructure structure = (ICustomStructure)attribute.Type.ListElementType;

                if (HasUnsupportedFeatures(structure, newAction))
                {
                    return;
                }

                IEnumerable<ICustomStructureAttribute> attributes = structure.Attributes;
                // For a list of structures the attribute's name, not the element name, becomes the
                // root of the path.
                CheckAttributes(attributes.ToList(), structure, newAction, attribute.Name);
            }
            else if (IsAnEnumerationAttribute(attribute))
            {
                RegisterFeatureUsage(newAction, Feature.FeatureType.Enums);
            }
            // Wildcard attributes are handed off entirely, so none of the property copying below
            // applies to them.
            if (attribute is SOAPStructureAttributeWildcard)
            {
                CreateActionOutputParameterFromWildcard(newAction, attribute, elementQualifiedName, soapHeaderOutputPart);
                return;
            }

            parameterCreated = newAction.CreateActionOutput(parameterName, SOAPActionOutputDescriptor.Instance);
            maxOccurrencies = SOAPStructureAttributeDescriptor.MaxOccurrenciesProperty.GetValue(attribute);
            parameterCreated.Description = ((IModelObjectWithDescription)attribute).Description;
            SOAPActionOutputDescriptor.OutputPlacementProperty.SetValue(parameterCreated, soapHeaderOutputPart ? OutputPlacement.HeaderPlacement : OutputPlacement.BodyPlacement);
            SOAPActionOutputDescriptor.OriginalDescriptionProperty.SetValue(parameterCreated, attribute.Description);
            SOAPActionOutputDescriptor.MaxOccurrenciesProperty.SetValue(parameterCreated, maxOccurrencies);
            SOAPActionOutputDescriptor.MinOccurrenciesProperty.SetValue(parameterCreated, SOAPStructureAttributeDescriptor.MinOccurrenciesProperty.GetValue(attribute));
            SOAPActionOutputDescriptor.OriginalNameProperty.SetValue(parameterCreated, parameterName);
            // A missing default value passes null through the ?. operator.
            parameterCreated.SetDefaultValue(((BridaNia.Model.Types.IAttribute)attribute).DefaultValue?.Text);
            SOAPActionOutputDescriptor.OriginalNamespaceProperty.SetValue(parameterCreated, namespaceValue);
            // Only an explicit No stays No; every other stored value, including an unset one,
            // becomes Yes.
            nillable = SOAPStructureAttributeDescriptor.NillableProperty.GetValue(attribute) == Nillable.No ? Nillable.No : Nillable.Yes;
            SOAPActionOutputDescriptor.NillableProperty.SetValue(parameterCreated, nillable);
            SOAPActionOutputDescriptor.OriginalTypeProperty.SetValue(parameterCreated, SOAPStructureAttributeDescriptor.OriginalTypeProperty.GetValue(attribute));
            // The output's path is just the element name, matching the root used when its
            // attributes were walked.
            SOAPActionOutputDescriptor.FullPathProperty.SetValue(parameterCreated, elementQualifiedName.Name);
            SetParameterTypeBasedOnAttribute(parameterCreated, maxOccurrencies, attribute);
        }
    }
}
