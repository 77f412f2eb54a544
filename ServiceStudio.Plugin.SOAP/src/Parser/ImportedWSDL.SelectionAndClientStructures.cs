/*
 * Extends ImportedWSDL with the steps that follow parsing. It restores and queries the user's
 * choice of service, contract, binding and endpoint, and writes that choice, the WSDL and its
 * schema documents onto an ICustomClient. It also builds the client's structures from the XML
 * schemas. Structure creation fills client.Structures first and then runs post-passes over shared
 * dictionaries keyed by structure, which record features used directly, features reached through
 * attributes, and features gathered from polymorphic children. The propagation passes repeat until
 * a pass registers nothing new.
 */
#region Imports

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP;
using BridaNia.SOAP.Introspection;
using BridaNia.SOAP.Introspection.ServiceModel;
using BridaNia.SOAP.Introspection.WebServices;
using ServiceStudio.Common;
using ServiceStudio.Plugin.SOAP.Features;
using ServiceStudio.Plugin.SOAP.Model;
using ServiceStudio.Plugin.SOAP.SOAPDevServiceModel;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using BridaNia.Model.Logic.Integrations;
using Service = BridaNia.SOAP.Introspection.WebServices.Service;
using Port = BridaNia.SOAP.Introspection.WebServices.Port;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Int = BridaNia.Model.Logic.Integrations;
using Model = BridaNia.Model;
using ServiceStudio.CrashAPI;
using ServiceStudio.IntegrationPlugins;
using BridaNia.Model;
using PluginTypeKind = BridaNia.Model.Plugins.TypeKind;
#endregion

namespace ServiceStudio.Plugin.SOAP.Parser
{
    public partial class ImportedWSDL
    {
        /// <summary>
        /// Restores the selection from values stored on the client by SetClientProperties, matching
        /// each by exact name; a name with no match leaves that selection null. The endpoint must
        /// match the selected binding and contract and the stored default URI. If no endpoint also
        /// has that URI, the first endpoint with the same binding and contract is taken, so a
        /// changed address still resolves.
        /// </summary>
        public void UpdateSelection(ICustomClient client)
        {
            string service = SOAPClientDescriptor.OriginalNameProperty.GetValue(client);
            string contract = SOAPClientDescriptor.ContractProperty.GetValue(client);
            string binding = SOAPClientDescriptor.BindingProperty.GetValue(client);
            string uri = SOAPClientDescriptor.DefaultUriProperty.GetValue(client);

            SelectedService = AllServices.FirstOrDefault(s => s.Name == service);
            SelectedContract = Contracts.FirstOrDefault(c => c.Name == contract);
            SelectedBinding = Bindings.FirstOrDefault(b => b.Name == binding);
            // The URI is compared as ListenUri.ToString(), the same form SetClientProperties
            // writes to DefaultUriProperty.
            SelectedEndpoint = Endpoints.FirstOrDefault(e => e.Binding == SelectedBinding
                                                             && e.Contract == SelectedContract
                                                             && e.ListenUri.ToString() == uri);
            if (SelectedEndpoint == null)
            {
                SelectedEndpoint = Endpoints.FirstOrDefault(e => e.Binding == SelectedBinding
                                                                 && e.Contract == SelectedContract);
            }
        }

        /// <summary>
        /// Lists the operation names of the port type whose name equals the selected contract's
        /// name, in the order the operations are enumerated; with no contract selected the list is
        /// empty.
        /// </summary>
        public IEnumerable<string> GetMethodNames()
        {
            List<string> m_Methods = new List<string>();

            if (SelectedContract != null)
            {
                foreach (Operation o in AllPortTypes
                                        .FirstOrDefault(portType => portType.Name == SelectedContract.Name)
                                        .Operations
                                        .Cast<Operation>())
                    m_Methods.Add(o?.Name);
            }

            return m_Methods;
        }

        /// <summary>
        /// A method choice is needed only when a contract is selected and its port type's
        /// operations satisfy CountBiggerThan(1).
        /// </summary>
        public bool NeedChooseMethods()
        {
            return SelectedContract != null && AllPortTypes
                .FirstOrDefault(portType => portType.Name == SelectedContract.Name)
                .Operations.Cast<Operation>()
                .CountBiggerThan(1);
        }

        /// <summary>
        /// A binding choice is offered when there is more than one contract or more than one
        /// endpoint; a null collection counts as none.
        /// </summary>
        public bool NeedChooseBindings()
        {
            return (Contracts != null && Contracts.Count > 1) ||
                   (Endpoints != null && Endpoints.Count > 1);
        }

        /// <summary>
        /// Builds one Method per operation of the selected contract's port type, each marked for
        /// import and carrying the operation's documentation as its description.
        /// </summary>
        public IEnumerable<Method> GetMethodsToChoose()
        {
            List<Method> listMethods = new List<Method>();

            if (SelectedContract != null)
            {
                foreach (Operation o in AllPortTypes
                                        .FirstOrDefault(portType => portType.Name == SelectedContract.Name)
                                        .Operations
                                        .Cast<Operation>())
                {
                    Method m = new Method();
                    m.Name = o?.Name;
                    m.Description = o.Documentation;
                    m.ToImport = true;
                    listMethods.Add(m);
                }

            }
            return listMethods;
        }

        /// <summary>
        /// Builds the service and port tree offered for selection. A port is kept only if some
        /// entry in Bindings has a name equal to the XML-decoded name of the port's binding, and a
        /// service with no kept ports is dropped. Ports start with ToImport false and take their
        /// ListenUri from the endpoint with the same name, or an empty string when there is no such
        /// endpoint or it has no ListenUri.
        /// </summary>
        public IEnumerable<Model.Service> GetServices()
        {
            List<Model.Service> m_Services = new List<Model.Service>();

            foreach (Service s in AllServices)
            {
                Model.Service serviceToAdd = new Model.Service {
                                                                Name = s.Name, Description = s.Documentation,
                                                                Ports = new List<Model.Port>()
                                                               };
                foreach (Port servicePort in s.Ports)
                {
                    // The port's binding name is the encoded side, so a name such as a_x0020_b
                    // matches a binding named "a b".
                    if (Bindings != null && Bindings.Where(binding => IsXMLNameEncodedEqualToDecoded(binding.Name, servicePort.Binding.Name)).Count() > 0)
                    {
                        ServiceEndpoint endpoint = Endpoints.FirstOrDefault(endp => endp.Name == servicePort.Name);
                        Model.Port portToAdd = new Model.Port
                        {
                            Name = servicePort.Name,
                            Description = servicePort.Documentation,
                            ToImport = false,
                            ListenUri = endpoint==null || endpoint.ListenUri==null? string.Empty:endpoint.ListenUri.ToString(),
                            Binding = new Model.Binding { Name = servicePort.Binding.Name }
                        };
                        serviceToAdd.Ports.Add(portToAdd);
                    }
                }
                if (serviceToAdd.Ports.Any())
                {
                    m_Services.Add(serviceToAdd);
                }
            }
            return m_Services;
        }

        /// <summary>
        /// Replaces the stored compatibility map with the one featuresService returns for the given
        /// platform version and lowest factory platform version.
        /// </summary>
        public void UpdateFeaturesCompatibilityMapping(Version platformVersion, Version factoryLowestPlatformVersion)
        {
            featuresCompatibilityMapping = featuresService.GetFeatureCompatibilityMap(platformVersion, factoryLowestPlatformVersion);
        }

        /// <summary>
        /// Returns the first operation named operationName among the bindings whose type name
        /// equals the selected contract's name, or null if there is none; SelectedContract must be
        /// set before this is called.
        /// </summary>
        public OperationBinding GetBindingOperation(string operationName)
        {
            return AllBindings
                   .Where(binding => binding.Type.Name == SelectedContract.Name)
                   .SelectMany(binding => binding.Operations)
                   .Where(bindingOperation => bindingOperation.Name == operationName)
                   .FirstOrDefault();
        }

        /// <summary>
        /// XmlConvert.DecodeName turns escapes such as _x0020_ back into the characters they stand
        /// for, so the comparison that follows is exact and case-sensitive.
        /// </summary>
        private bool IsXMLNameEncodedEqualToDecoded(string decodedName, string encodedName)
        {
            return decodedName == XmlConvert.DecodeName(encodedName);
        }

        /// <summary>
        /// Returns the enum member's name, except that none yields an empty string instead of the
        /// text "none".
        /// </summary>
        private static string GetKindOfXmlTagString(KindOfXmlTag XmlTag)
        {
            if (XmlTag == KindOfXmlTag.none)
            {
                return string.Empty;
            }

            return System.Enum.GetName(typeof(KindOfXmlTag), XmlTag);
        }

        /// <summary>
        /// Classifies a schema object by its runtime type, testing in the order shown and returning
        /// the first match; any other object yields none. A definition of an attribute group and a
        /// reference to one both map to attributeGroup.
        /// </summary>
        private static KindOfXmlTag GetXMLTagByXmlSchemaObject(XmlSchemaObject schemaObject)
        {
            if (schemaObject is XmlSchemaChoice)
            {
                return KindOfXmlTag.choice;
            }
            if (schemaObject is XmlSchemaElement)
            {
                return KindOfXmlTag.element;
            }
            if (schemaObject is XmlSchemaAttribute)
            {
                return KindOfXmlTag.attribute;
            }
            if (schemaObject is XmlSchemaGroupRef)
            {
                return KindOfXmlTag.group;
            }
            if (schemaObject is XmlSchemaAttributeGroup || schemaObject is XmlSchemaAttributeGroupRef)
            {
                return KindOfXmlTag.attributeGroup;
            }
            if (schemaObject is XmlSchemaComplexType)
            {
                return KindOfXmlTag.complexType;
            }
            if (schemaObject is XmlSchemaSimpleType)
            {
                return KindOfXmlTag.simpleType;
            }
            return KindOfXmlTag.none;
        }
        #region Client Metadata

        /// <summary>
        /// Writes the current selection and the WSDL onto the client. SelectedService,
        /// SelectedBinding, SelectedContract and SelectedEndpoint must all be set, WSDLLocation
        /// must be non-null, and the client must also implement IIntegration.
        /// </summary>
        internal void SetClientProperties(ICustomClient client)
        {
            string wsdlLocation = this.WSDLLocation;
            wsdlLocation = (wsdlLocation.Contains("http") || wsdlLocation.Contains("file:/"))?wsdlLocation:"file://" + wsdlLocation;
            UriBuilder b = new UriBuilder(wsdlLocation);
            // Clearing the password removes any password embedded in the URI from the location
            // stored in WSDLLocationProperty.
            b.Password = null;
            wsdlLocation = b.Uri.AbsoluteUri;

            // ServiceStudio Properties
            client.Name = SelectedService.Name;
            // Passes 1997 as the limit to TrimWithEllipsis for the visible description; the
            // untrimmed documentation is kept in OriginalDescriptionProperty below.
            client.Description = StringUtils.TrimWithEllipsis(SelectedService.Documentation, 1997);
            // Reference specific
            SOAPClientDescriptor.OriginalNameProperty.SetValue(client, SelectedService.Name);
            SOAPClientDescriptor.OriginalDescriptionProperty.SetValue(client, SelectedService.Documentation);
            SOAPClientDescriptor.WSDLLocationProperty.SetValue(client, wsdlLocation);
            SOAPClientDescriptor.WSDLProperty.SetValue(client, this.WSDLString);
            SOAPClientDescriptor.BindingProperty.SetValue(client, SelectedBinding.Name);
            SOAPClientDescriptor.ContractProperty.SetValue(client, SelectedContract.Name);
            SOAPClientDescriptor.DefaultUriProperty.SetValue(client, SelectedEndpoint.ListenUri.ToString());
            SOAPClientDescriptor.MetaDataProperty.SetValue(client, Metadata);

            // Saving the wsdl as a metadata
            Int.IIntegration clientWithMetadata = client as Int.IIntegration;
            // Every existing entry with the WsdlServiceMetadata; prefix is deleted before new ones
            // are written, so repeated calls do not pile up stale copies. ToList gathers the
            // matches first, so entries are not deleted while Metadata is still being enumerated.
            var metadatas = clientWithMetadata.Metadata.Where(m => m.Name.StartsWith("WsdlServiceMetadata;")).ToList();
            foreach(IMetadata meta in metadatas)
            {
                meta.Delete();
            }
            // The main WSDL is stored UTF-8 encoded as hidden binary metadata, named with the
            // prefix followed by the client name and _wsdl.
            IBinaryMetadata wsdlMetadata = clientWithMetadata.CreateMetadata<IBinaryMetadata>("WsdlServiceMetadata;" + clientWithMetadata.Name + "_wsdl", null);
            wsdlMetadata.Value = Encoding.UTF8.GetBytes(WSDLString);
            wsdlMetadata.Hidden = true;

            
            // Each standalone schema and imported description is stored under the prefix followed
            // by its URI, using the same hidden UTF-8 form.
            foreach (Document schemaDoc in Schemas.Concat(Imports))
            {
                IBinaryMetadata wsdlSubDoc = clientWithMetadata.CreateMetadata<IBinaryMetadata>("WsdlServiceMetadata;" + schemaDoc.URI, null);
                wsdlSubDoc.Value = Encoding.UTF8.GetBytes(schemaDoc.Content);
                wsdlSubDoc.Hidden = true;
            }
        }

        #endregion
        #region Structures Metadata
        /// <summary>
        /// Creates the client's structures from every schema source, then runs the post-passes in
        /// the order shown. Missing types and default values are handled first, then recursion
        /// detection, the reclassification of abstract cases and the attribute order check. The two
        /// feature propagation passes come last and read the features recorded by the earlier
        /// steps.
        /// </summary>
        internal void CreateStructuresInClient(ICustomClient client)
        {
            // The same frame is passed both to start and to end the traced operation.
            StackFrame currentFrame = TraceHelper.GetFrame(1);
            TraceHelper.StartSoapOperation(currentFrame, soapConsumerTraceSwitch);

            // Structures are built from three sources in order: standalone schema documents,
            // schemas embedded in imported descriptions, and AllSchemas.
            // AllSchemas are compiled again together with the schema documents they import, so their
            // elements get the imported types (compiled alone, an imported type stays unresolved).
            var importedSchemaSet = new XmlSchemaSet();
            // With an empty handler attached, XmlSchemaSet reports schema errors to the handler
            // instead of throwing, so an invalid or unresolved schema does not abort structure
            // creation.
            importedSchemaSet.ValidationEventHandler += (sender, args) => { };
            foreach (Document schema in Schemas)
            {
                using (StringReader st = new StringReader(schema.Content))
                {
                    // Each standalone schema produces structures at once and is also added to the
                    // set, so that AllSchemas can resolve its types when the set is compiled.
                    XmlSchema schemaDeserialized = XmlSchema.Read(st, null);
                    CreateStructuresFromSchema(client, schemaDeserialized);
                    importedSchemaSet.Add(schemaDeserialized);
                }
            }
            foreach (Document importDoc in Imports)
            {
                using (StringReader str = new StringReader(importDoc.Content))
                {
                    // Only the schemas embedded in the Types section of an imported description
                    // are used here.
                    ServiceDescription sd = ServiceDescription.Read(str, importDoc.Content);
                    foreach (XmlSchema schemaInsideDoc in sd.Types.Schemas)
                    {
                        CreateStructuresFromSchema(client, schemaInsideDoc);
                    }
                }
            }

            // The set is compiled only when at least one standalone schema was added; otherwise
            // AllSchemas are used as they are.
            if (importedSchemaSet.Count > 0)
            {
                foreach (XmlSchema schema in AllSchemas)
                {
                    importedSchemaSet.Add(schema);
                }
                importedSchemaSet.Compile();
            }
            // AllSchemas are processed last, whether or not the set was compiled.
            foreach (XmlSchema schema in AllSchemas)
            {
                CreateStructuresFromSchema(client, schema);
            }

            SetMissingTypes(client);
            FixDefaultValues(client);

            IdentifyRecursiveStructures(client);

            // Runs before the propagation passes, so those passes see
            // AbstractWithoutImplementation rather than Abstract for the reclassified structures.
            IdentifyAbstractFeatureCases();

            CheckOrderInStructureAttributes(client);

            SetUnsupportedFeaturesInStructuresBasedOnDependencies(client);
            SetUnsupportedFeaturesInBaseTypesFromStructureChildrenTypes(client);

            ServiceStudio.Common.TraceExtensions.EndOperation(soapConsumerTraceSwitch, TraceHelper.GetBasicInfo(currentFrame, soapConsumerTraceSwitch));
        }

        /// <summary>
        /// Reclassifies every structure marked Abstract but not Polymorphism: a set of {Abstract}
        /// becomes {AbstractWithoutImplementation}, while {Abstract, Polymorphism} is left as it
        /// is. Only the value sets change during the loop, not the dictionary's keys.
        /// </summary>
        private void IdentifyAbstractFeatureCases()
        {
            var abstractStructureDependencies = structureFeaturesDictionary.Where(structFeatures => 
                structFeatures.Value.Contains(Feature.FeatureType.Abstract) &&
                !structFeatures.Value.Contains(Feature.FeatureType.Polymorphism));

            foreach (var structureDependencies in abstractStructureDependencies)
            {
                structureDependencies.Value.Remove(Feature.FeatureType.Abstract);
                structureDependencies.Value.Add(Feature.FeatureType.AbstractWithoutImplementation);
            }
        }

        /// <summary>
        /// Pushes the base structure's features that appear in FeaturesToPropagateToChildren down
        /// to its polymorphic children, which are listed under the base's qualified name. Returns
        /// true only if some child gained a feature it did not already have. A base with no
        /// recorded features, or with none that propagate, changes nothing.
        /// </summary>
        private bool SetUnsupportedFeaturesInStructureChildrenTypes(ICustomClient client, ICustomStructure baseStructure)
        {
            bool usageChange = false;
            if (!structureFeaturesDictionary.ContainsKey(baseStructure))
            {
                return false;
            }
            XmlQualifiedName baseStructureName = GetStructureQualifiedName(baseStructure);
            if (polymorphicStructuresChildrenDictionary.ContainsKey(baseStructureName))
            {
                var transferrableBaseStructureFeatures = structureFeaturesDictionary[baseStructure].Where(feature => Feature.FeaturesToPropagateToChildren.Contains(feature));
                if (transferrableBaseStructureFeatures.Count() == 0)
                {
                    return false;
                }

                foreach (XmlQualifiedName childName in polymorphicStructuresChildrenDictionary[baseStructureName])
                {
                    // Children are looked up as complexType, and a name with no matching structure
                    // in the client is skipped.
                    ICustomStructure childStructure = GetStructure(client, childName, KindOfXmlTag.complexType);
                    if (childStructure != null)
                    {
                        foreach (Feature.FeatureType baseStructureFeature in transferrableBaseStructureFeatures)
                        {
                            if (!structureFeaturesDictionary.ContainsKey(childStructure) || !structureFeaturesDictionary[childStructure].Contains(baseStructureFeature))
                            {
                                RegisterFeatureUsage(childStructure, baseStructureFeature);
                                usageChange = true;
                            }
                        }
                    }
                }
            }
            return usageChange;
        }

        /// <summary>
        /// Repeats the child-to-base pass until a pass reports that it registered nothing new.
        /// </summary>
        private void SetUnsupportedFeaturesInBaseTypesFromStructureChildrenTypes(ICustomClient client)
        {
            bool changeInDependencies = PropagateUnsupportedFeaturesInBaseTypesFromStructureChildrenTypes(client);
            while(changeInDependencies)
            {
                changeInDependencies = PropagateUnsupportedFeaturesInBaseTypesFromStructureChildrenTypes(client);
            }
        }

        /// <summary>
        /// Runs one pass over every base in polymorphicStructuresChildrenDictionary whose structure
        /// exists, and returns true if any base gained a feature. The call is stored in changed
        /// first because a short-circuit || would skip the call for later bases once anyChange
        /// became true.
        /// </summary>
        private bool PropagateUnsupportedFeaturesInBaseTypesFromStructureChildrenTypes(ICustomClient client)
        {
            bool anyChange = false;
            foreach (KeyValuePair<XmlQualifiedName, ISet<XmlQualifiedName>> baseStructureAndChildren in polymorphicStructuresChildrenDictionary)
            {
                ICustomStructure baseStructure = GetStructure(client, baseStructureAndChildren.Key, KindOfXmlTag.complexType);
                if (baseStructure != null)
                {
                    bool changed = SetUnsupportedFeaturesFromStructureChildrenTypes(client, baseStructure);
                    anyChange = anyChange || changed;
                }
            }

            return anyChange;
        }

        /// <summary>
        /// Adds to the base's entry in structureFeaturesFromChildrenDictionary every feature any
        /// child has, either directly or through its attributes, and returns true if at least one
        /// was new. The base's qualified name must be a key of
        /// polymorphicStructuresChildrenDictionary; the caller obtains baseStructure from one of
        /// those keys.
        /// </summary>
        private bool SetUnsupportedFeaturesFromStructureChildrenTypes(ICustomClient client, ICustomStructure baseStructure)
        {
            bool usageChange = false;
            var baseStructureName = GetStructureQualifiedName(baseStructure);
            foreach (XmlQualifiedName childName in polymorphicStructuresChildrenDictionary[baseStructureName])
            {
                ICustomStructure childStructure = GetStructure(client, childName, KindOfXmlTag.complexType);
                if (childStructure != null)
                {
                    if (structureFeaturesDictionary.ContainsKey(childStructure))
                    {
                        foreach (Feature.FeatureType childFeatureUsed in structureFeaturesDictionary[childStructure])
                        {
                            if (!structureFeaturesFromChildrenDictionary.ContainsKey(baseStructure) || !structureFeaturesFromChildrenDictionary[baseStructure].Contains(childFeatureUsed))
                            {
                                RegisterFeatureUsageFromChildren(baseStructure, childFeatureUsed);
                                usageChange = true;
                            }
                        }
                    }
                    if (structureFeaturesInAttributesDictionary.ContainsKey(childStructure))
                    {
                        foreach (Feature.FeatureType childAttrFeatureUsed in structureFeaturesInAttributesDictionary[childStructure])
                        {
                            if (!structureFeaturesFromChildrenDictionary.ContainsKey(baseStructure) || !structureFeaturesFromChildrenDictionary[baseStructure].Contains(childAttrFeatureUsed))
                            {
                                RegisterFeatureUsageFromChildren(baseStructure, childAttrFeatureUsed);
                                usageChange = true;
                            }
                        }
                    }
                }
            }

            return usageChange;
        }

        /// <summary>
        /// Structures can't be used inside structures using
        /// choices, if other structures, used inside attributes,
        /// have unsupported features
        /// </summary>
        private void SetUnsupportedFeaturesInStructuresBasedOnDependencies(ICustomClient client)
        {
            // The first pass reads the features recorded directly on attribute structures, and
            // later passes read structureFeaturesInAttributesDictionary, so features found through
            // attributes keep spreading outward until a pass adds nothing. For example, if A has
            // an attribute of type B, and B one of type C with feature F, pass one marks B with F
            // and pass two marks A.
            bool changeInDependencies = SetUnsupportedFeaturesInStructuresBasedOnDependencies(client, structureFeaturesDictionary);
            while (changeInDependencies)
            {
                changeInDependencies = SetUnsupportedFeaturesInStructuresBasedOnDependencies(client, structureFeaturesInAttributesDictionary);
            }
        }

        private bool SetUnsupportedFeaturesInStructuresBasedOnDependencies(ICustomClient client, SetDictionary<ICustomStructure, Feature.FeatureType> featuresDictionary)
        {
            bool usageChange = false;
            foreach (ICustomStructure structure in client.Structures)
            {
                // Computed once per structure and used for the wildcard rule below.
                bool isChoiceStructure = IsAChoiceStructure(structure);
                foreach (ICustomStructureAttribute structureAttribute in structure.Attributes)
                {
                    ICustomStructure attributeAsStructure = null;
                    // For a list attribute the element type is examined, so a list of structures
                    // passes on the same features as a single structure attribute.
                    if (structureAttribute.Type.TypeKind == PluginTypeKind.List)
                    {
                        attributeAsStructure = structureAttribute.Type.ListElementType as ICustomStructure;
                    }
                    else
                    {
                        attributeAsStructure = structureAttribute.Type as ICustomStructure;
                    }
                    if (attributeAsStructure != null)
                    {
                        if (featuresDictionary.ContainsKey(attributeAsStructure))
                        {
                            foreach (Feature.FeatureType attributeUnsupportedFeature in featuresDictionary[attributeAsStructure])
                            {
                                // A feature is added to the containing structure's
                                // attribute-derived set only if it is not already there, and only
                                // then is a change reported, which is what lets the repeat loop
                                // stop.
                                if (!structureFeaturesInAttributesDictionary.ContainsKey(structure) || !structureFeaturesInAttributesDictionary[structure].Contains(attributeUnsupportedFeature))
                                {
                                    RegisterFeatureUsageInStructureAttributes(structure, attributeUnsupportedFeature);
                                    usageChange = true;
                                }
                            }
                        }
                    }
                    // A wildcard attribute inside a choice structure marks that structure with
                    // AnyInChoice in its attribute-derived set.
                    if (isChoiceStructure && structureAttribute is SOAPStructureAttributeWildcard)
                    {
                        if (!featuresDictionary.ContainsKey(structure) || !featuresDictionary[structure].Contains(Feature.FeatureType.AnyInChoice))
                        {
                            RegisterFeatureUsageInStructureAttributes(structure, Feature.FeatureType.AnyInChoice);
                            usageChange = true;
                        }
                    }
                }
                // Each structure, acting as a base, also pushes its propagatable features down to
                // its polymorphic children, and a change there counts as well. It is called
                // separately so that the short-circuit || cannot skip it.
                bool changed = SetUnsupportedFeaturesInStructureChildrenTypes(client, structure);
                usageChange = usageChange || changed;
            }
            return usageChange;
        }

        #endregion
    }
}
