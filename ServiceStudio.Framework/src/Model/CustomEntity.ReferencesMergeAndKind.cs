/*
 * Makes a custom-object entity take part in folder references, merge, deletion, refresh, property
 * lookup and import, handing many decisions to the custom object descriptor returned by
 * GetCustomObjectDescriptor. Merge copies name, implementation key and folder from the matched
 * foreign object, then CallEventsForMergedProperties raises an update for each one that was set.
 * InnerRefreshState re-syncs custom properties, tells the descriptor about built-in property
 * changes and invalidates dependent verify caches, while
 * InvalidateDependentsOnPropertyOrCollectionChange invalidates hashes and caches when the name,
 * identifier or custom property collection changes. Property descriptor lists are static, so all
 * instances share them. The nested Kind creates instances, chooses the tree folder and tab, and
 * limits where and what may be imported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Merge;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.CopyPaste;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using IType = BridaNia.Model.Types.IType;
using BridaNia.Model;
using BridaNia.Model.Types;
using BridaNia.Model.Data;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI;
using ServiceStudio.Scope;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;


using BridaNia.Model.Logic.Aggregates;
using AbstractContentNode2 = ServiceStudio.Model.Nodes.AbstractContentNode;
using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;

namespace ServiceStudio.Model
{
    public partial class CustomEntity : AbstractReferenceableEntity, ServiceStudio.PluginAPI.Model.Integration.ICustomEntity, ICustomObject, IObjectWithWritableName, IObjectWithModelFolder
    {
        /// <summary>
        /// Static, so one list serves every CustomEntity instance and every kind;
        /// SpecificPropertyCollection fills it the first time it is read.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Inherited descriptors followed by specific ones; built once under the type lock in
        /// PropertyCollection and then returned as the same list to every caller.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Once the folder object goes away, the cached _folder is dropped so that ReferedObjects
        /// no longer reports it and nothing keeps pointing at a dead folder.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            if (_folder != null && ReferenceEquals(previousObject, _folder))
                _folder = null;
        }

        /// <summary>
        /// Yields the base references first and then the folder, if there is one, so the folder is
        /// counted as a referenced object.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (var obj in base.ReferedObjects)
                    yield return obj;

                if (_folder != null)
                    yield return _folder;
            }
        }

        /// <summary>
        /// The base hook runs first; the descriptor is told of the deletion only when the entity
        /// has a descriptor, otherwise nothing extra happens.
        /// </summary>
        protected override void OnStartingToDelete()
        {
            base.OnStartingToDelete();
            if (GetCustomObjectDescriptor() != null)
                GetCustomObjectDescriptor().OnDelete(this);
        }

        /// <summary>
        /// Same pattern as OnStartingToDelete, but for the later before-delete stage.
        /// </summary>
        protected override void OnBeforeDelete()
        {
            base.OnBeforeDelete();
            if (GetCustomObjectDescriptor() != null)
                GetCustomObjectDescriptor().OnBeforeDelete(this);
        }

        /// <summary>
        /// Mirrors the three properties copied in MergeRegularProperties: an update event is raised
        /// only for those the wasSet predicate reports as set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata))
                OnPropertyUpdate(NamePropertyMetadata);

            if (wasSet(CustomObjectImplKeyPropertyMetadata))
                OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
            if (wasSet(FolderPropertyMetadata))
                OnPropertyUpdate(FolderPropertyMetadata);
        }

        /// <summary>
        /// For each of name, implementation key and folder, the property is either recorded in
        /// skippedProperties, as Match decides, or copied from the foreign entity with
        /// SetReason.Merge.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            CustomEntity foreignCustomEntity = (CustomEntity)Match.ForeignObject;

            if (Match.SkipProperty(NamePropertyMetadata))
                skippedProperties.Add(NamePropertyMetadata);
            else
                SetName(foreignCustomEntity.Name, SetReason.Merge);
            if (Match.SkipProperty(CustomObjectImplKeyPropertyMetadata))
                skippedProperties.Add(CustomObjectImplKeyPropertyMetadata);
            else
                SetCustomObjectImplKey(foreignCustomEntity.CustomObjectImplKey, SetReason.Merge);
            if (Match.SkipProperty(FolderPropertyMetadata))
                skippedProperties.Add(FolderPropertyMetadata);
            else
            {
                // The foreign folder cannot be used directly, so it is mapped to its local
                // counterpart through MatchTree.
                AbstractModelFolder foreignParent = foreignCustomEntity.Folder;
                // No foreign folder gives a null local folder, so the merged entity ends up with
                // no folder.
                AbstractModelFolder localParent = foreignParent == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(foreignParent);
                // A local match that is a zombie is treated as absent, so the entity is placed at
                // no folder rather than under a dead one.
                if (localParent != null && localParent.IsZombie)
                    localParent = null;

                SetFolder(localParent, SetReason.Merge);
            }
        }

        public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
        {
            return new CustomEntityScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new CustomEntityScopeCache(this);
        }

        // Interface IObjectWithWritableName

        bool IObjectWithWritableName.NameIsOptional => false;

        /// <summary>
        /// Name is mandatory for this type, as NameIsOptional above returns false.
        /// </summary>
        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

        // Interface IObjectWithModelFolder

        IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata => FolderPropertyMetadata;

        /// <summary>
        /// Order matters: descriptor-driven work comes first, then the base refresh, then
        /// Public-driven invalidation, and the folder is coerced last on import or merge.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            if (GetCustomObjectDescriptor() != null)
            {
                // When the descriptor reports dependent properties, a change to one custom
                // property can affect another's validity, so every custom property drops its
                // verify cache.
                if (GetCustomObjectDescriptor().GetHasDependentProperties())
                    CustomProperties.Apply(prop => prop.InvalidateSelfVerifyCache());

                // Repopulate missing custom properties on import/merge
                if ((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
                    this.SynchronizeCustomProperties(true);

                // Built-in custom properties mirror a real property descriptor; the descriptor is
                // notified only when that mirrored property was set in this refresh, and it gets
                // the current value and the refresh reason mapped to an update reason.
                foreach (CustomProperty p in CustomProperties.Where(p => p.IsBuiltInProperty))
                {
                    PropertyDescriptor descriptor = p.GetBuiltInPropertyRealDescriptor();
                    if ((descriptor != null) && wasSet(descriptor.GetMetadata(this)))
                        GetCustomObjectDescriptor().OnPropertyUpdate(this, p.Property, descriptor.GetValue(this), reason.ToUpdateReason());
                }
            }

            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            // Changing Public affects who may legally use this entity, so the verify caches of
            // every referer reached through anonymous structures, list types and direct references
            // are invalidated.
            if (wasSet(PublicPropertyMetadata))
            {
                // Attributes that refer to this entity lead to their parent structures; Distinct
                // keeps a structure with several such attributes from being processed more than
                // once.
                foreach (AnonymousStructure anonymousStructure in ReferersOfType<AnonymousStructureAttribute>().Select(attr => attr.Parent).Distinct())
                {
                    anonymousStructure.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                    //Also invalide ListType referers if this is the case. 
                    //This is a bit conservative because ListTypes cannot be anonymous, but it's
                    //the easiest way to make breaking logic cases force errors during partial compilations
                    //instead of backend compilation errors.
                    if (anonymousStructure.ListType != null)
                        anonymousStructure.ListType.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                }
                foreach (ListType listType in ReferersOfType<ListType>())
                    listType.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
            }

            // After import or merge the folder value may not be valid here, so the folder
            // descriptor coerces it.
            if ((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
        }

        public override AbstractObject CustomViewParent => Folder;

        /// <summary>
        /// Adds the folder path when there is one: a folder shown as "Sales" and a base name
        /// "Order" give "Sales\Order"; without a folder the base name is returned unchanged.
        /// </summary>
        public override string GetDisplayNameUsedInReference(AbstractObject referer)
        {
            if (Folder != null)
                return Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
            else
                return base.GetDisplayNameUsedInReference(referer);
        }

        /// <summary>
        /// A custom property with the exact name takes priority over a built-in property of the
        /// same name; SingleOrDefault throws if two custom properties share that name.
        /// </summary>
        public override object GetPropertyValue(string propertyName)
        {
            CustomProperty customSetting = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
            if (customSetting != null)
                return customSetting.EffectiveValue;

            return base.GetPropertyValue(propertyName);
        }

        /// <summary>
        /// Writes to the matching custom property's effective value and returns at once, so the
        /// base setter is used only when no custom property has the name.
        /// </summary>
        public override void SetPropertyValue(string propertyName, object value)
        {
            CustomProperty customSetting = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
            if (customSetting != null)
            {
                customSetting.EffectiveValue = value;
                return;
            }

            base.SetPropertyValue(propertyName, value);
        }

        /// <summary>
        /// Finds the custom property whose name equals the descriptor's default property name; null
        /// when there is no descriptor or no property matches.
        /// </summary>
        public CustomProperty DefaultCustomProperty
        {
            get
            {
                if (GetCustomObjectDescriptor() != null)
                    return CustomProperties.SingleOrDefault(p => p.Name == GetCustomObjectDescriptor().GetDefaultPropertyName(this));

                return null;
            }
        }

        /// <summary>
        /// Null when there is no default custom property, thanks to the null-conditional access.
        /// </summary>
        protected override PropertyDescriptor InnerDefaultProperty => ((ICustomProperty)DefaultCustomProperty)?.EffectiveValuePropertyDescriptor;

        /// <summary>
        /// Ordered as name, implementation key and folder, then child-collection wrappers for
        /// custom properties, attributes and static records.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        NamePropertyDescriptor,
                        CustomObjectImplKeyPropertyDescriptor,
                        FolderPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomProperties, nameof(CustomEntity.CustomProperties)),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Attributes, nameof(CustomEntity.Attributes)),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.StaticRecords, nameof(CustomEntity.StaticRecords)),
                    };
                }
                return specificProperties;
            }
        }

        // CORE-19090 - using a final property order variable caused crashes on Entity Model because of shared properties across different kinds
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the CustomEntity type makes threads wait for one another while the
                // two shared static lists are built.
                lock (typeof(CustomEntity))
                {
                    if (inheritedProperties == null)
                        inheritedProperties = new List<IPropertyDescriptor>()
                        {
                            DescriptionPropertyDescriptor, // from NamedRecord
                            UpdateBehaviorPropertyDescriptor, // from Entity
                            ExposeProcessEventsPropertyDescriptor, // from Entity
                            IsMultitenantPropertyDescriptor, // from Entity
                            ShowTenantIdentifierPropertyDescriptor, // from Entity
                            UseTranslationsPropertyDescriptor, // from Entity
                            PrettyNamePropertyDescriptor, // from Entity
                            PrettyNamePluralPropertyDescriptor, // from Entity
                            IsRestrictedInQueriesPropertyDescriptor, // from Entity
                            PublicPropertyDescriptor, // from ReferenceableEntity
                            ExposeReadOnlyPropertyDescriptor, // from Entity
                            IdentifierPropertyDescriptor, // from ReferenceableEntity
                            LabelPropertyDescriptor, // from ReferenceableEntity
                            OrderByPropertyDescriptor, // from ReferenceableEntity
                            IsActivePropertyDescriptor // from ReferenceableEntity
                        };
                    // The combined list puts inherited descriptors before specific ones, and
                    // CustomizePropertiesOrder gets it before it is cached.
                    if (propertyCollection == null)
                    {
                        propertyCollection = [];
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// The base runs first; then the metadata, compared by reference, picks one of three cases:
        /// custom property collection, identifier or name.
        /// </summary>
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
            if (ReferenceEquals(metadata, CustomPropertiesCollectionMetadata))
            {
                // Adding or removing custom properties can change each remaining one's validity,
                // so all direct custom property children are revalidated.
                this.GetDirectChildrenOfType<CustomProperty>().Apply(o => o.InvalidateSelfVerifyCache());
            }
            else if (ReferenceEquals(metadata, IdentifierPropertyMetadata))
            {
                // Attributes are checked against the entity identifier, so they are revalidated
                // when it changes.
                this.GetDirectChildrenOfType<AbstractEntityAttribute>().Apply(o => o.InvalidateSelfVerifyCache());
            }
            else if (ReferenceEquals(metadata, NamePropertyMetadata))
            {
                // The entity name feeds into the hashes of child action signatures, content nodes,
                // screens, blocks and process activities, so those hashes are invalidated for the
                // affected hash types.
                this.GetDirectChildrenOfType<AbstractActionSignature>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));

                // Client actions
                this.GetDirectChildrenOfType<AbstractContentNode2>().Apply(
                                          o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));

                this.GetDirectChildrenOfType<AbstractContentNode2>()
                    .Apply(o => o.InvalidateHashes(HashType.CompilationInterface));

                // Client Screen and Block Prefix
                this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(
                                          o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));

                this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>()
                    .Apply(o => o.InvalidateHashes(HashType.CompilationInterface));

                // Screen and Block in JS Nodes and Debug
                this.GetDirectChildrenOfType<NRNodes.WebScreen>().Apply(
                                          o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));

                this.GetDirectChildrenOfType<NRNodes.WebBlock>().Apply(
                                          o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));

                this.GetDirectChildrenOfType<ProcessNodes.AbstractProcessActivity>()
                    .Apply(o => o.InvalidateHashes(HashType.CompilationInterface));

                // Process activities that use this entity as their event provider are revalidated,
                // since their validity depends on the provider's name.
                this.ReferersOfType<ProcessNodes.HumanActivity>()
                    .Where(e => e.EventProvider == this)
                    .Apply(o => o.InvalidateSelfVerifyCache());
                this.ReferersOfType<ProcessNodes.WaitActivity>()
                                            .Where(e => e.EventProvider == this)
                                            .Apply(o => o.InvalidateSelfVerifyCache());
                this.ReferersOfType<ProcessNodes.ConditionalStart>()
                                            .Where(e => e.EventProvider == this)
                                            .Apply(o => o.InvalidateSelfVerifyCache());
                // Ends the name case; metadata matching none of the three cases gets only the base
                // invalidation.
                return;
            }
        }

        /// <summary>
        /// The interface call goes to a protected virtual method, so derived types can report
        /// feature usages by overriding it.
        /// </summary>
        void ICustomObject.AddModelFeaturesUsages(Action<ModelFeature, Property> addUsage)
        {
            AddModelFeaturesUsages(addUsage);
        }

        /// <summary>
        /// A plain custom entity reports no model feature usages.
        /// </summary>
        protected virtual void AddModelFeaturesUsages(Action<ModelFeature, Property> addUsage)
        {
            // Do nothing
            return;
        }

        public new partial class Kind : AbstractReferenceableEntityKind<Kind>, ICustomObjectKind
        {
            /// <summary>
            /// Each Kind instance, derived kinds included, registers itself with
            /// CustomObjectExtensions when it is constructed.
            /// </summary>
            public Kind()
            {
                CustomObjectExtensions.RegisterKind(this);
            }

            /// <summary>
            /// Null for this kind; derived kinds can supply a descriptor, which
            /// MostGeneralCustomObjectKind relies on.
            /// </summary>
            public virtual CustomObjectDescriptor Descriptor => null;

            // Kind interface

            public sealed override string TagName => TagNameExtensions.FormatTagName("CustomEntity", ConcreteClassTagName);

            // ICustomObject interface

            public virtual Type ConcreteInterfaceType => null;
            /// <summary>
            /// Combined with "CustomEntity" by FormatTagName to build the sealed TagName.
            /// </summary>
            protected virtual string ConcreteClassTagName => null;

            public bool IsReferenceObjectKind => false;

            public ICustomObjectKind MostGeneralCustomObjectKind
            {
                get
                {
                    // Without a descriptor the kind itself is the most general one; otherwise the
                    // kind is taken from the descriptor's object type, the reference form when
                    // IsReferenceObjectKind is true.
                    var norm = this as ICustomObjectKind;

                    // NOTE : Making this condition to circumvent CORE-18368 from Dev R, will resolve itself when dependent features are backported
                    return (norm?.Descriptor == null) ? this : (ICustomObjectKind)(norm.IsReferenceObjectKind ? norm.Descriptor.GetObjectType().ToReferenceObjectKind() : norm.Descriptor.GetObjectType().ToObjectKind());
                }
            }

            /// <summary>
            /// Reference entities are the kind used for references unless a derived kind overrides
            /// this.
            /// </summary>
            public virtual AbstractObjectKind ReferenceObjectKind => AbstractEntityKind<ReferenceEntity.Kind>.Instance;

            public override string DisplayName => "Entity";

            /// <summary>
            /// Loading and merging both create a bare CustomEntity from its key; the second
            /// constructor argument is null in both.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new CustomEntity(key, null);

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new CustomEntity(key, null);

            protected override string ESpaceTreeFolder => "Entities";
            /// <summary>
            /// Objects whose descriptor is a top-level integration descriptor go under the parent
            /// folder it names; all others use the base folder.
            /// </summary>
            public override string GetESpaceTreeFolderForObject(AbstractObject obj)
            {
                return (obj as ICustomObject)?.GetCustomObjectDescriptor() is ITopLevelIntegrationDescriptor topLevel ? topLevel.GetParentFolder() : base.GetESpaceTreeFolderForObject(obj);
            }
            public override string ESpaceTreeTab => "Data";
            /// <summary>
            /// Uses the descriptor's tab name and falls back to "Data" when there is no descriptor
            /// or it returns null.
            /// </summary>
            public override string GetESpaceTreeTabForObject(AbstractObject obj) => ((ICustomObject)obj).GetCustomObjectDescriptor() != null ? ((ICustomObject)obj).GetCustomObjectDescriptor().GetESpaceTab() ?? ESpaceTreeTab : ESpaceTreeTab;

            // Import

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Besides the base rule, the parent kind must be a CustomClient kind.
                return BaseIsAllowedInKind(parentKind) && parentKind is CustomClient.Kind;
            }

            /// <summary>
            /// The base lookup is tried first; if it yields null, the referer resolves the
            /// top-level reference from the original identifier.
            /// </summary>
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                return base.CreateReferenceOnImport(args)
                    ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            /// <summary>
            /// Base data is written first, then the custom object data, then the top-level
            /// referenceable element data.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);

                ((ICustomObject)self).SetAdditionalData(additionalDataSetter, forReference);
                ((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            /// <summary>
            /// An empty name is replaced by the descriptor's default name plus "1", so a default of
            /// "Order" gives "Order1"; an empty default leaves the name empty.
            /// </summary>
            public virtual AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                if (name.IsEmpty())
                {
                    name = customObjectDescriptor.GetDefaultName();
                    if (!name.IsEmpty())
                        name += "1";
                }

                // The descriptor decides the real kind; the plain CustomEntity kind builds the
                // object directly, and any other kind is asked to build it, so subtypes create
                // their own class.
                ICustomObjectKind actualKind = (ICustomObjectKind)customObjectDescriptor.ToObjectKind();

                if (actualKind == Model.AbstractReferenceableEntityKind<Kind>.Instance)
                    return new CustomEntity(parent, null, name, customObjectDescriptor);
                else
                    return actualKind.CreateInstanceInParent(parent, name, customObjectDescriptor);
            }

            /// <summary>
            /// An entity without a descriptor, or whose descriptor forbids copy-paste, can never be
            /// an import root; otherwise the base rule decides.
            /// </summary>
            public override bool CanBeRootOfImport(AbstractObject self)
            {
                CustomObjectDescriptor descriptor = ((ICustomObject)self).GetCustomObjectDescriptor();
                if (descriptor == null || !descriptor.AllowsCopyPaste())
                    return false;

                return base.CanBeRootOfImport(self);
            }

            /// <summary>
            /// After the base check, a child carrying "CustomObject" additional data is accepted
            /// only if its descriptor's parent is this entity's descriptor; children without that
            /// data are accepted.
            /// </summary>
            public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter)
            {
                if (!base.AllowImportOf(self, childKind, childAdditionalDataGetter))
                    return false;

                var data = (CustomObjectAdditionalData)childAdditionalDataGetter("CustomObject");
                if (data != null)
                {
                    CustomObjectDescriptor descriptor = data.CustomObjectDescriptor;
                    if (descriptor == null || descriptor.GetParent() != ((ICustomObject)self).GetCustomObjectDescriptor())
                        return false;
                }

                return true;
            }

            AbstractObjectKind ICustomObjectKind.AsAbstractObjectKind => this;
        }
    }
}
