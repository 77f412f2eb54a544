namespace ServiceStudio.Model {
    using BridaNia.Communication.Identity;
    using BridaNia.MetaModel;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.Model.Implementation.Keys;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Import;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.ServerCommunications.API;
    using ServiceStudio.UserSettings;
    using ServiceStudio.Verify;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>Reference entity is a compilation unit representing entities which are sourced from a remote server.</summary>
    /// <lifecycle reference="AbstractEntity.PartialObject"/>
    /// <lifecycle reference="AbstractEntity.Process"/>
    /// <lifecycle reference="AbstractEntity.Services"/>
    /// <lifecycle reference="AbstractEntity.RestActions"/>
    /// <lifecycle reference="AbstractEntity.RestMethods"/>
    /// <lifecycle reference="AbstractEntity.WebScreens"/>
    /// <lifecycle reference="AbstractEntity.Scheduler"/>
    /// <lifecycle reference="AbstractEntity.EditorConditions"/>
    /// <lifecycle reference="AbstractEntity.PartialObjectReference"/>
    /// <lifecycle reference="AbstractEntity.ProcessReference"/>
    /// <lifecycle reference="AbstractEntity.ServicesReference"/>
    /// <lifecycle reference="AbstractEntity.RestActionsReference"/>
    /// <lifecycle reference="AbstractEntity.RestMethodsReference"/>
    /// <lifecycle reference="AbstractEntity.WebScreensReference"/>
    /// <lifecycle reference="AbstractEntity.SchedulerReference"/>
    /// <lifecycle reference="AbstractEntity.EditorConditionsReference"/>
    /// <lifecycle reference="AbstractEntity.Reference"/>
    public sealed partial class ReferenceEntity : AbstractEntity, ITopLevelReferenceElement, IUserVisibleReferenceElement {
        
        /// <summary>Refresh reference entity state<p>
        ///
        /// IMPORTANT: Don't use Refresh() in this method to force a state refresh of some entity.
        /// Otherwise we may enter in an infinite refresh loop. (OS-21702)
        /// </p></summary>
        /// <param name="reason">Refresh reason</param>
        /// <param name="additionalDataGetter">Function to retrieve import addition additional data</param>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            
            // Only an explicit change to IsMultitenant is handled here: a reference entity cannot
            // inherit multitenancy, so Inherited is turned into Off while other values are kept.
            if (wasSet(IsMultitenantPropertyMetadata)) {
                if (IsMultitenant == BooleanWithInheritance.Inherited) {
                    IsMultitenant = BooleanWithInheritance.No;
                }
            }

            // note: this assume there's a single dependent root node, which is not true if we count the attribute types or something else
            if (ViewData != null) {
                // Any existing ViewData child is deleted on every refresh whatever the reason, so
                // reference entities never keep view data after a refresh.
                ViewData.Delete();
            }
            
            // Everything in this block runs only when Hidden itself was set; other refreshes leave
            // attributes, indices and records untouched.
            if (wasSet(HiddenPropertyMetadata)) {
                // update attribute types scopes
                RefreshTypes();
                
                // Invalidate attribute's verify cache
                var shadowedEntity = Identifier;
                // Identifier may be null here, for example on a protected reference entity before
                // StripAttributes adds one, so the cache invalidation is skipped then.
                if (shadowedEntity != null) {
                    // Attributes typed by the identifier cache their own verify result; once
                    // Hidden changes that result may be stale, so each referring EntityAttribute
                    // drops its cache.
                    shadowedEntity.TypeForScope.Referers.OfType<EntityAttribute>().Apply(a => a.InvalidateSelfVerifyCache());
                }
            
                // A hidden entity keeps only its identifier: attributes, indices, static records
                // and sample data are all removed below.
                if (Hidden) {
                    // development/reference entity
                    if (reason == RefreshReason.ImportedObject) {
                        // On import, references to a hidden entity are replaced with null before
                        // its attributes are stripped.
                        this.ReplaceAllReferences(null);
                    }
                    // This runs before the IsZombie check, so a new entity still gets its
                    // identifier, although StripAttributes itself skips the rename for it.
                    StripAttributes();
                    
                    // bug #164179 don't try to strip indices on new entities
                    if (!IsZombie) {
                        // New (zombie) entities skip index stripping and the resets below; only
                        // existing entities lose indices and settings.
                        StripIndices();
                        
                        // Static and non-static entities reset different settings: static ones
                        // lose translations and records, the others lose tenant, exposure and
                        // sample data settings.
                        if (IsStaticEntity) {
                            UseTranslations = false;
                            StripStaticRecords();
                        }
                        else {
                            // Both the current and the original tenant identifier flags are
                            // cleared so that they stay consistent with each other.
                            ShowTenantIdentifier = false;
                            OriginalShowTenantIdentifier = false;
                            IsMultitenant = BooleanWithInheritance.No;
                            ExposeReadOnly = false;
                            ExposeProcessEvents = false;
                            // The update behavior is forced to the reference default so that a
                            // hidden entity does not keep a behavior that needs the attributes
                            // just removed.
                            UpdateBehavior = UpdateEntityBehaviorType.DefaultUseActiveForReference;
                            if (SampleRecord != null) {
                                // SampleRecord may already be absent; CreateSampleRecord never
                                // adds one while Hidden is set.
                                SampleRecord.Delete();
                            }
                        }
                    }
                }
            }
            // For static entities a change to OrderBy changes the order of children in views and
            // scope, so both generations are bumped and views refreshed.
            if (IsStaticEntity) {
                if (wasSet(OrderByPropertyMetadata)) {
                    IncreaseChildCollectionsViewGeneration();
                    IncreaseScopeEntryChildrenGeneration();
                    ForceViewRefresh();
                }
            }
            // Hiding a static entity changes what the entities folder in the tree shows, so the
            // owning eSpace invalidates that folder's scope children.
            if (wasSet(HiddenPropertyMetadata) && IsStaticEntity) {
                OwnerESpace.InvalidateAggregatorScopeEntryChildrenGeneration(FrameworkConstants.E_SPACE_TREE_FOLDER_ENTITIES);
            }
        }
        
        /// <summary>
        /// Strip attributes from reference entities. This is used to make sure that we do not have auto-generated/orphaned
        ///  attributes from other compilation / siblings.
        /// BridaNia.ObjectValidation.ESpace.Partial.BridaNia.ESBE.AttributeValidator calls each compilation element
        /// to complete entity attributes, but that's not always unique, since the same attribute may belong to multiple
        /// entities.
        /// </summary>
        private void StripAttributes() {
            // Precondition: only protected reference entities, and new ones that have no attributes
            // yet (the hidden platform entities References.Create makes), may arrive here without
            // an identifier.
            DebugExtensions.MustBeTrue(OriginalKey.IsOneOf(FrameworkConstants.ProtectedReferenceEntities) || Identifier != null || Attributes.IsEmpty());

            // fake Identifier for static entities @ Service Studio
            if (((OriginalKey.IsOneOf(FrameworkConstants.ProtectedReferenceEntities) || Attributes.IsEmpty()) && Identifier == null) || !Identifier.IsHiddenIdentifier) {
                // add our own Identifier
                var i = (ReferenceEntityAttribute)CreateAttribute(FrameworkConstants.IdLocalKey, "Id");
                i.IsMandatory = true;
                // The new identifier copies auto-number and type from the old identifier when
                // there was one; otherwise it is a non-auto-number Integer.
                i.IsAutoNumber = Identifier != null ? Identifier.IsAutoNumber : AutoNumber.No;
                i.Type = Identifier != null ? Identifier.Type : BasicTypes.GetIntegerType(OwnerESpace);
                Identifier = i;
            }

            // strip other attributes
            if (Identifier != null && Identifier.IsHiddenIdentifier) {
                // ToArray takes a snapshot first because Delete removes items from Attributes
                // while the loop runs.
                Attributes.Where(attribute => attribute != Identifier).ToArray().Apply(nonIdentifierAttribute => nonIdentifierAttribute.Delete());

                // bug #164179 don't try to change the Identifier's name in new entities
                if (!IsZombie)
                    Identifier.SetName("Id");
            }
        }

        /// <summary>
        /// Strip indices from reference entities. This is used to make sure that we do not have auto-generated/orphaned
        ///  indices from other compilation / siblings.
        /// BridaNia.ObjectValidation.ESpace.Partial.BridaNia.ESBE.IndexValidator.InvalidateOrphanedActiveIndex()
        /// calls each compilation element to complete entity indices, but that's not always unique, since the same
        /// index may belong to multiple entities.
        /// </summary>
        private void StripIndices() {
            // The first index is deleted repeatedly instead of iterating, because each Delete
            // changes EntityIndices; the loop ends when the collection is empty.
            while (!EntityIndices.IsEmpty()) {
                // delete indices
                GetEntityIndices().First().Delete();
            }
        }

        /// <summary>
        /// Does nothing when a sample record already exists or the entity is hidden, so calling it
        /// again is harmless.
        /// </summary>
        public override void CreateSampleRecord() {
            if (SampleRecord == null && !Hidden) {
                // create new sample record
                new ReferenceSampleRecord(this);
                // Raising a ChildCreated update on the attributes collection makes
                // OnAfterCollectionUpdate add a value for each attribute to the new record.
                OnAfterCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildCreated); //we are doing for each attribute
            }
        }

        /// <summary>
        /// The attribute is created with both its own key and a key derived from OriginalKey, which
        /// links it to the attribute of the source entity.
        /// </summary>
        protected override AbstractEntityAttribute CreateAttribute(LocalKeyValue key, string name) {
            // create a new attribute and mark it as inherited
            var a = new ReferenceEntityAttribute(this, key.ToObjectKey(), name, key.ToObjectKey(OriginalKey));
            a.SetName(name);
            return a;
        }

        /// <summary>
        /// Return a sequence containing all static records for the current entity
        /// This does not include the records that are marked for deleting, if any
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<AbstractStaticRecord> GetStaticRecords() {
            // Only the records exposed by StaticRecords are returned; per the summary, records
            // marked for deletion are left out.
            return StaticRecords.Cast<AbstractStaticRecord>();
        }

        public override AbstractSampleRecord GetSampleRecord() {
            return SampleRecord;
        }

        public override AbstractEntityAttribute GetIsActive() {
            return IsActive;
        }

        public override AbstractEntityAttribute GetOrderBy() {
            return OrderBy;
        }

        public override AbstractEntityAttribute GetLabel() {
            return Label;
        }

        /// <summary>Inform the sample record about new attributes (both in sample records and sample record attribute values)</summary>
        /// <param name="collection">The collection that was updated</param>
        /// <param name="reason">The reason why this collection was updated</param>
        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
            base.OnAfterCollectionUpdate(collection, reason);
            // Only attribute creation matters here, and only while a sample record exists; other
            // updates and entities without one are ignored.
            if ((reason == UpdateReason.ChildCreated) &&
                (collection == AttributesCollectionMetadata) &&
                (SampleRecord != null)) {
                // inform the sample record about new attributes (both in sample records and sample record attribute values)
                Attributes.Apply(attr => {
                    // if it does not exist, then create it
                    if (!SampleRecord.AttributeValues.Any((ReferenceSampleRecordAttributeValue attributeValue) => attributeValue.Attribute == attr)) {
                        new ReferenceSampleRecordAttributeValue(SampleRecord, attr);
                    }
                });
            }
        }

        protected override CollectionMetadata GetAttributesCollectionMetadata() {
            return AttributesCollectionMetadata;
        }

        /// <summary>
        /// After the signature is loaded, non-static entities get a sample record unless they are
        /// hidden or already have one.
        /// </summary>
        public override void OnAfterSignatureDeserialization() {
            base.OnAfterSignatureDeserialization();
            
            if (!IsStaticEntity) {
                CreateSampleRecord();
            }
        }

        protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties) {
            base.CustomizePropertiesOrder(properties);
            // The original name property is shown right after the name, so the local and source
            // names appear together.
            properties.MoveAfter(OriginalNamePropertyDescriptor, NamePropertyDescriptor);
        }

        public override PropertyMetadata GetNamePropertyMetadata() {
            return NamePropertyMetadata;
        }
        
        public override PropertyDescriptor GetNamePropertyDescriptor() {
            return NamePropertyDescriptor;
        }


        internal override void InnerVerify(Action<VerifyMessage> addMessage) {
            base.InnerVerify(addMessage);

            // Restriction checks apply only to library eSpaces whose parent reference is
            // compatible; incompatible references are left to other checks.
            if (OwnerESpace.IsLibraryEspace && !Parent.IsIncompatibleLibraryReference) {
                // Hidden entities are exempt; visible ones must suit the library's runtime kind
                // given their static and client flags and the reference key.
                if (!Hidden && !AbstractEntityKind<Kind>.Instance.IsAllowedInRuntimeKind(OwnerESpace, IsStaticEntity, IsClientEntity, Parent.ReferenceKey)) {
                    addMessage(new VerifyMessage(this, VerifyMessageId.LibraryCannotReferenceEntities));
                }
            }
        }

        // Kind of reference entity
        /// <summary>Kind of Reference Entity</summary>
        public sealed partial class Kind : AbstractEntityKind<Kind> {
            // Object tag name
            public override string TagName {
                get {
                    return "ReferenceEntity";
                }
            }
            public override string DisplayName {
                get {
                    return "Entity";
                }
            }

            // Factory method. Needed to access base.FromLoader.
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                // Loader and merge both create the object through the key-only constructor.
                return new ReferenceEntity(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new ReferenceEntity(key);
            }
            
            /// <summary>Path for the object in the E_Space tree</summary>
            protected override string ESpaceTreeFolder {
                get {
                    return FrameworkConstants.E_SPACE_TREE_FOLDER_ENTITIES;
                }
            }

            /// <summary>Name of the tab in the E-Space Tree</summary>
            /// <sstag name="Documentation">Key space tab name</sstag>
            public override string ESpaceTreeTab {
                get {
                    return FrameworkConstants.E_SPACE_TREE_TAB_DATA;
                }
            }

            public override string GetESpaceTreeTabForObject(AbstractObject obj) {
                return ESpaceTreeTab;
            }

            /// <summary>Determine whether this kind is allowed for a given parent kind</summary>
            /// <param name="parentKind">Parent kind</param>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                // A reference entity may live only under a Reference, besides whatever the base
                // rule requires.
                return BaseIsAllowedInKind(parentKind) &&
                    (parentKind == AbstractObjectKind<Reference.Kind>.Instance);
            }

            /// <summary>Determine if the kind of an object is a compilation unit</summary>
            public override bool IsCompilationUnit {
                get {
                    return true;
                }
            }

            /// <summary>Determine if this object is a software unit</summary>
            public override bool IsSoftwareUnit {
                get {
                    return true;
                }
            }

            /// <summary>Determine if this element stores text resources</summary>
            public override bool StoresTextResources {
                get {
                    return false;
                }
            }

            /// <summary>Documentation name</summary>
            /// <sstag name="Documentation">Documentation name</sstag>
            public override string DocName {
                get {
                    return "EntityReference";
                }
            }

            /// <summary>Determine if the element should count referers</summary>
            /// <sstag name="Documentation">Determine if the element should count referers</sstag>
            public override bool CountReferers {
                get {
                    return true;
                }
            }

            /// <summary>Generate documentation summary</summary>
            /// <sstag name="Documentation">Generate summary</sstag>
            public override bool DocSummary {
                get {
                    return true;
                }
            }

            /// <summary>This element is top level</summary>
            public override bool IsTopLevelReferenceElement {
                get {
                    return true;
                }
            }
            
            public override SoftwareUnitClass SoftwareUnitClass {
                get {
                    return SoftwareUnitClass.Entity;
                }
            }
            /// <summary>List of properties for this class. The property values are stored in the metadata.</summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                // Order matters: properties are yielded in this sequence, and
                // CustomizePropertiesOrder only moves the original name.
                get {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsStaticEntityPropertyDescriptor, IsStaticEntityPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UpdateBehaviorPropertyDescriptor, UpdateBehaviorPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ExposeProcessEventsPropertyDescriptor, ExposeProcessEventsPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMultitenantPropertyDescriptor, IsMultitenantPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ShowTenantIdentifierPropertyDescriptor, ShowTenantIdentifierPropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UseTranslationsPropertyDescriptor, UseTranslationsPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ExposeReadOnlyPropertyDescriptor, ExposeReadOnlyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PrettyNamePropertyDescriptor, PrettyNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PrettyNamePluralPropertyDescriptor, PrettyNamePluralPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsClientEntityPropertyDescriptor, IsClientEntityPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsRestrictedInQueriesPropertyDescriptor, IsRestrictedInQueriesPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IdentifierPropertyDescriptor, IdentifierPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LabelPropertyDescriptor, LabelPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OrderByPropertyDescriptor, OrderByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsActivePropertyDescriptor, IsActivePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HiddenPropertyDescriptor, HiddenPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalShowTenantIdentifierPropertyDescriptor, OriginalShowTenantIdentifierPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LogicalDatabasePropertyDescriptor, LogicalDatabasePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SupportsNullsPropertyDescriptor, SupportsNullsPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SourceCodeExcludedPropertyDescriptor, SourceCodeExcludedPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                }
            }
            
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                get {
                    // Reference entities expose no runtime properties.
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// The order of child collections here is the order in which they are enumerated.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return AbstractEntity.ViewDataCollectionMetadata;
                    yield return EntityActionsCollectionMetadata;
                    yield return IdentifierTypeCollectionMetadata;
                    yield return AttributesCollectionMetadata;
                    yield return EntityIndicesCollectionMetadata;
                    yield return SampleRecordCollectionMetadata;
                    yield return StaticRecordsCollectionMetadata;
                }
            }

            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args) {
                // When the base cannot create the reference, it is looked up through the referer
                // as a top-level reference or reference element for the original identifier.
                return base.CreateReferenceOnImport(args) ??
                    args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            /// <summary>
            /// The base data is set first, then the top-level reference element adds its own import
            /// data.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }
        } // class Kind
        
        /// <summary>Conversion to a "real" Reference</summary>
        public sealed class FromReferenceEntityToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceEntityToReferenceConversion> {
            public override AbstractObjectKind SourceKind {
                get {
                    return AbstractEntityKind<Kind>.Instance;
                }
            }
            
            public override AbstractObjectKind TargetKind {
                get {
                    return AbstractObjectKind<Reference.Kind>.Instance;
                }
            }
            
            /// <summary>
            /// After conversion to a Reference the object is still presented as an entity of this
            /// kind.
            /// </summary>
            public override AbstractObjectKind PerceivedTargetKind {
                get {
                    return AbstractEntityKind<Kind>.Instance;
                }
            }
        }

        private class ReferenceEntityScopeCache : AbstractEntityScopeCache {
            private ReferenceEntity Owner {
                get {
                    return (ReferenceEntity)owner;
                }
            }
            
            /// <summary>Constructor</summary>
            public ReferenceEntityScopeCache(ReferenceEntity owner) : base(owner) { }
            
            /// <summary>
            /// No entries are added beyond those of the base entity cache.
            /// </summary>
            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        private class ReferenceEntityScopeEntry : AbstractEntityScopeEntry {
            private ReferenceEntity Owner {
                get {
                    return (ReferenceEntity)OwnerObject;
                }
            }
            
            /// <summary>Constructor</summary>
            public ReferenceEntityScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceEntity owner) : base(parent, context, owner) { }
            
            protected override IEnumerable<ScopeEntry> GetChildren() {
                // Visible static records are added after the base children, so static entity
                // values can be reached in scope under the entity.
                return base.GetChildren().Concat(Owner.StaticRecords.VisibleScopeEntries(this, context));
            }
        }
    }
}
