/*
 * Defines the property metadata, kind description, verification, licensing refresh and WSDL
 * reparsing for a SOAP web reference model object, and finds the static entities its types use.
 * The property getters build shared static lists once. SpecificPropertyCollection is read inside
 * the locked PropertyCollection getter. RefreshState registers or unregisters the integrated
 * authentication licensed feature before delegating to the base class.
 * CreateWSDLParserForLocalRefresh feeds the stored WSDL, imports and external schemas back into a
 * parser. The static entity lookup walks every descendant holding a type and unwraps one level of
 * list.
 */
using ServiceStudio.Import;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.WebReferences;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation.Oml;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using static ServiceStudio.Model.Collections;

namespace ServiceStudio.Model
{
    public sealed partial class WebReference
    {
        /// <summary>
        /// Static caches shared by every WebReference instance; they stay null until the property
        /// getters first build them, and are then reused.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built on first access only, so later calls return the same list instance.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        URLPropertyDescriptor,
                        UsesOldStyleEnumsPropertyDescriptor,
                        UsesOldStyleChoicePropertyDescriptor,
                        PrefixPropertyDescriptor,
                        OriginalNamePropertyDescriptor,
                        IntegratedAuthenticationPropertyDescriptor,
                        WSDLPropertyDescriptor,
                        EndpointPropertyDescriptor,
                        OriginalDescriptionPropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        FolderPropertyDescriptor,

                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.WebReferenceMethods,nameof(WebReferenceMethods)),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.WebReferenceStructures,nameof(WebReferenceStructures)),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Imports,nameof(Imports)),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExternalSchemas,nameof(ExternalSchemas)),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata,nameof(Metadata))
                    };
                }

                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The type object is the lock, so only one thread at a time builds the combined
                // list; SpecificPropertyCollection is reached from inside this lock here.
                lock(typeof(WebReference))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        // Inherited descriptors come first and specific ones follow;
                        // CustomizePropertiesOrder then gets the combined list before it is
                        // cached.
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        protected override void  InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

            // A rename only affects the compilation interface of the direct child action
            // signatures, so just those hashes are invalidated, after the base invalidation has
            // run.
            if (metadata == NamePropertyMetadata)
            {
                this.GetDirectChildrenOfType<AbstractActionSignature>().Apply(o => o.InvalidateHashes(Hashes.HashType.CompilationInterface));
            }
        }

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            // The ElementsMetadata usage is reported once if at least one Metadata child has a
            // kind whose model feature is not ElementsMetadata, a null feature included; an empty
            // Metadata collection adds nothing.
            if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        public sealed partial class Kind : AbstractObjectKind<Kind>
        {
            /// <summary>
            /// Returned unchanged by the Icon property.
            /// </summary>
            private static readonly Icon _icon;
            public override string TagName
            {
                get
                {
                    return "WebReference";
                }
            }

            public override string DisplayName
            {
                get
                {
                    return "SOAP Web Service (Deprecated)";
                }
            }

            public override Icon Icon
            {
                get
                {
                    return _icon;
                }
            }

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new WebReference(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new WebReference(key);
            }

            protected override string ESpaceTreeFolder
            {
                get
                {
                    return "SOAP";
                }
            }

            public override string ESpaceTreeTab
            {
                get
                {
                    return "Logic";
                }
            }

            /// <summary>
            /// The object argument is ignored, so every web reference goes under the same tab as
            /// ESpaceTreeTab.
            /// </summary>
            public override string GetESpaceTreeTabForObject(AbstractObject obj)
            {
                return this.ESpaceTreeTab;
            }

            /// <summary>
            /// Both the base rule and a parent kind equal to the ESpace kind instance are required,
            /// so a web reference may only sit directly under an eSpace.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) && parentKind == ESpace.Kind.Instance;
            }

            public override bool IsShownInESpaceTree
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Combined with the "..." suffix below, the create operation label reads "Consume...".
            /// </summary>
            public override string LabelOverrideForCreateOperation
            {
                get
                {
                    return "Consume";
                }
            }

            public override string LabelOverrideForCreateOperationSuffix
            {
                get
                {
                    return "...";
                }
            }

            public override bool IsCompilationUnit
            {
                get
                {
                    return true;
                }
            }

            public override int PropertyHelpId
            {
                get
                {
                    return 11003;
                }
            }

            public override int HelpId
            {
                get
                {
                    return 17123;
                }
            }

            public override bool IsLicensedFeature
            {
                get
                {
                    return true;
                }
            }

            public override string DocName
            {
                get
                {
                    return "WebReference";
                }
            }

            public override bool DocSummary
            {
                get
                {
                    return true;
                }
            }

            public override bool IsESpaceTreeGroupOwner
            {
                get
                {
                    return true;
                }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return SoftwareUnitClass.RESTAndSOAPAPIs;
                }
            }
        }
        public override IEnumerable<AbstractObject> GetChildCollectionForGlobalKey(CollectionIndex collectionIndex)
        {
            // The structures collection cannot be looked up by global key: asking for it throws,
            // while every other index goes to the base implementation.
            if (collectionIndex == CollectionIndex.WebReferenceStructures)
                throw new InvalidOperationException();
            return base.GetChildCollectionForGlobalKey(collectionIndex);
        }

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);
            // The message gets this object's display name and the kind's display name as its two
            // arguments.
            if (UsesOldStyleChoice)
            {
                addMessage(new VerifyMessage(this, VerifyMessageId.UsesOldStyleChoice, new[] { DisplayName, Kind.Instance.DisplayName }));
            }
        }

        /// <summary>
        /// The key's OriginalString is passed on, so each child keeps the URI text as it was given
        /// and not its normalized form. The created objects are not kept in a variable; each
        /// constructor is given this web reference.
        /// </summary>
        public void AddExternalData(Dictionary<Uri, string> imports, Dictionary<Uri, string> externalSchemas)
        {
            foreach (var import in imports)
            {
                new WebReferenceImport(this, import.Key.OriginalString, import.Value);
            }
            foreach (var externalSchema in externalSchemas)
            {
                new WebReferenceExternalSchema(this, externalSchema.Key.OriginalString, externalSchema.Value);
            }
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // The licensed feature is only updated when the object is live, the refresh is not for
            // an imported object, and the IntegratedAuthentication property was set in this
            // refresh. Otherwise registration is left as it was.
            if (!IsZombie && reason != RefreshReason.ImportedObject && wasSet(IntegratedAuthenticationPropertyMetadata))
            {
                if (IntegratedAuthentication)
                {
                    OwnerESpace.RegisterLicensedFeature(LicensedFeatureClass.IntegratedAuthentication, this);
                }
                else
                {
                    OwnerESpace.UnregisterLicensedFeature(LicensedFeatureClass.IntegratedAuthentication, this);
                }
            }
            // Licensing is updated before the base refresh runs.
            base.RefreshState(reason, wasSet, additionalDataGetter);
        }

        public WSDLParser CreateWSDLParserForLocalRefresh(ESpace dummyESpace, WSDLParser.CompatibilityModes compatibilityMode, string proxyOutputDir = null)
        {
            // Convenience overload that passes no existing objects mapper.
            return CreateWSDLParserForLocalRefresh(dummyESpace, compatibilityMode, proxyOutputDir, null);
        }

        public WSDLParser CreateWSDLParserForLocalRefresh(ESpace dummyESpace, WSDLParser.CompatibilityModes compatibilityMode, string proxyOutputDir, WSDLParser.ExistingObjectsMapper existingObjectsMapper)
        {
            UriBuilder uriBuilder;
            try
            {
                uriBuilder = new UriBuilder(URL);
            }
            catch
            {
                uriBuilder = new UriBuilder("http://localhost/" + StringUtils.WithoutInvalidChars(Name));
            }
            return new WSDLParser(
                dummyESpace,
                uriBuilder.Uri.ToString(),
                WSDL,
                Imports.ToDictionary(i => new UriBuilder(i.URL).Uri, i => i.Data),
                ExternalSchemas.ToDictionary(s => new UriBuilder(s.URL).Uri, s => s.Data),
                services => services.FirstOrDefault(s => s.Name == OriginalName).AndCheckNotNull(),
                endpoints => endpoints.FirstOrDefault(e => e == Endpoint) ?? endpoints.First(),
                true,
                compatibilityMode,
                proxyOutputDir,
                Prefix,
                existingObjectsMapper,
                true);
        }

        /// <summary>
        /// Gets all the static entities that are used by this web reference.
        /// </summary>
        public IEnumerable<AbstractEntity> GetReferedStaticEntities()
        {
            // The HashSet removes duplicates, so an entity referenced by several parameters or
            // attributes is returned once. Order is not guaranteed.
            var entityList = new HashSet<AbstractEntity>();
            // Each matching entity is wrapped as a one-element sequence, and the holder argument
            // is ignored.
            foreach (var entity in ForEachStaticEntityUsage((entity, _) => entity.ToEnumerable()))
            {
                entityList.Add(entity);
            }
            return entityList;
        }

        /// <summary>
        /// Lazy iterator: children are scanned only as the caller enumerates, and the action runs
        /// once per matching type holder.
        /// </summary>
        private IEnumerable<T> ForEachStaticEntityUsage<T>(Func<AbstractEntity, IObjectWithTypeProperty, IEnumerable<T>> action)
        {
            foreach (var typeHolder in this.GetAllChildrenOfType<IObjectWithTypeProperty>())
            {
                EntityIdentifierType entityType = null;
                // Only one list level is unwrapped. A list of entity identifiers matches, but a
                // list whose element type is itself a list yields no entity.
                var listType = typeHolder.Type as ListType;
                if (listType != null)
                {
                    entityType = listType.ElementType as EntityIdentifierType;
                }
                else
                {
                    entityType = typeHolder.Type as EntityIdentifierType;
                }

                if (entityType != null)
                {
                    AbstractEntity entity = entityType.Parent;

                    // Only static entities that are Entity instances count; other AbstractEntity
                    // kinds are skipped.
                    if (entity.IsStaticEntity && entity is Entity)
                    {
                        foreach (var element in action(entity, typeHolder))
                        {
                            yield return element;
                        }
                    }
                }
            }
        }

        private static IEnumerable<IObject> GetValidStaticEntityUsages(IObject objectWithType)
        {
            // A plain attribute or a generic input or output parameter is itself the usage, and
            // the search stops there.
            if (IsObjectAValidStaticEntityUsage(objectWithType))
            {
                return objectWithType.ToEnumerable();
            }

            //Usages of the structure attributes can be in ListTypes
            if (objectWithType is WebReferenceStructureAttribute)
            {
                // Three layers of referers are collected from the attribute's parent structure.
                // First come its direct referers. Next come the referers of the anonymous
                // structures that own any referring anonymous structure attributes. Last come the
                // referers of any list types among those.
                IEnumerable<IObject> webrefStructAttrRefs = ((WebReferenceStructureAttribute)objectWithType).GetParent().Referers.Cast<IObject>();
                IEnumerable<IObject> anonStructsRefs = webrefStructAttrRefs.OfType<AnonymousStructureAttribute>()
                    .Select(asa => (AnonymousStructure)asa.GetParent()).SelectMany(o => o.Referers).Cast<IObject>();

                IEnumerable<IObject> listTypesRefs = anonStructsRefs.Where(r => r is ListType)
                    .SelectMany(lt => lt.AsAbstractObject.Referers).Cast<IObject>();

                // Each layer is filtered through GetUsages, which keeps valid usages and recurses
                // through boxing or choice attributes.
                return GetUsages(webrefStructAttrRefs).
                    Concat(GetUsages(anonStructsRefs).
                    Concat(GetUsages(listTypesRefs)));
            }

            // Any other object yields no usages.
            return Enumerable.Empty<IObject>();
        }

        private static IEnumerable<IObject> GetUsages(IEnumerable<IObject> objects)
        {
            // Valid usages are kept directly. Attributes of boxing or choice structures are not
            // usages themselves, so their own usages are searched recursively through
            // GetValidStaticEntityUsages.
            return objects.
                   Where(o => IsObjectAValidStaticEntityUsage(o)).
                   Concat(objects.Where(o => IsObjectAnAttributeOfBoxingOrChoiceStructure(o)).
                   SelectMany(o => GetValidStaticEntityUsages(o)));
        }

        private static bool IsWebReferenceStructureAttributeInBoxingOrChoiceStructure(WebReferenceStructureAttribute attr)
        {
            WebReferenceStructure structure = (WebReferenceStructure)attr.GetParent();
            // Boxing and choice structures are identified only by one of these two
            // OriginalNamespace values on the attribute's parent structure.
            return structure.OriginalNamespace == "_SS_boxing_structures" || structure.OriginalNamespace == "_SS_choice_structures";
        }

        private static bool IsObjectAValidStaticEntityUsage(IObject o)
        {
            // Attributes inside boxing or choice structures are excluded here;
            // IsObjectAnAttributeOfBoxingOrChoiceStructure picks them out instead, so each
            // attribute goes to exactly one of the two paths.
            return (o is WebReferenceStructureAttribute && !IsWebReferenceStructureAttributeInBoxingOrChoiceStructure((WebReferenceStructureAttribute)o)
                || o is Variables.WebReferenceGenericInputParameter
                || o is Variables.WebReferenceGenericOutputParameter);
        }

        private static bool IsObjectAnAttributeOfBoxingOrChoiceStructure(IObject o)
        {
            return o is WebReferenceStructureAttribute && IsWebReferenceStructureAttributeInBoxingOrChoiceStructure((WebReferenceStructureAttribute)o);
        }

        internal override void AddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            // ConsumeSOAP is reported unless the owner eSpace must be published on O12 even with
            // pre-CD model features, and base usages are added after it either way.
            if (!OwnerESpace.MustBePublishedOnO12EvenWithPreCDModelFeatures())
            {
                addUsage(ModelFeatures.ModelFeatures.ConsumeSOAP, null);
            }

            base.AddModelFeaturesUsages(addUsage);
        }
    }
}
