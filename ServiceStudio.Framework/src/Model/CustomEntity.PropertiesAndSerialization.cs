/*
 * Defines the model entity's stored state: its name, implementation key, folder and three child
 * collections (custom properties, attributes and static records). It also defines how that state
 * is checked during load, and how it is copied through binary undo serialization and XML
 * save/load. A static constructor builds shared metadata and accessor delegates once; they
 * identify each property and collection to the serializers, and the collection-index switches map
 * collection indices to the matching fields. Newly built entities go through OnAfterInit and
 * loaded or merged ones set IsInitialized directly. Child add, remove and update calls all pass
 * through the owner's scope-cache wrapper and then raise collection-update notifications.
 */
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Model {
    public partial class CustomEntity : AbstractReferenceableEntity, BridaNia.Model.Types.IType, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.Types.ITypeSignature, BridaNia.Model.Types.IRecordType, BridaNia.Model.Types.IRecordTypeSignature, BridaNia.Model.Data.IEntity, BridaNia.Model.Data.IEntitySignature, BridaNia.Model.Logic.Aggregates.IDataSource, BridaNia.Model.IShareable<BridaNia.Model.Data.IEntity, BridaNia.Model.Data.IEntitySignature>, BridaNia.Model.IShareable, BridaNia.Model.Data.IStaticEntity, BridaNia.Model.Data.IStaticEntitySignature, BridaNia.Model.IShareable<BridaNia.Model.Data.IStaticEntity, BridaNia.Model.Data.IStaticEntitySignature>, ServiceStudio.PluginAPI.Model.Integration.ICustomEntity, ServiceStudio.PluginAPI.Model.ICustomObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.IStructureType, ServiceStudio.PluginAPI.Model.IType, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.IStructureType>, ServiceStudio.PluginAPI.DragDrop.ICustomizableDataSource, ServiceStudio.PluginAPI.Model.IModelObjectWithDescription, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IParent<CustomEntityAttribute>, ServiceStudio.Model.Interfaces.IParent<CustomProperty>, ServiceStudio.Model.Interfaces.IParent<CustomStaticRecord> {
        // Set to true by OnAfterInit, OnAfterMerge and LoadPropertyAttributes; nothing in this
        // part resets it to false.
        public bool IsInitialized { get; set; }
        // Raw field accessors assigned once in the static constructor. They read and write the
        // backing fields directly, bypassing SetName, the Folder setter and any notification logic
        // those may carry.
        private static readonly System.Func<CustomEntity, string> _nameGetter;
        private static readonly System.Func<CustomEntity, System.Guid> _customObjectImplKeyGetter;
        private static readonly System.Func<CustomEntity, AbstractModelFolder> _folderGetter;
        private static readonly System.Func<CustomEntity, ISSSequence<CustomProperty>> _customPropertiesGetter;
        private static readonly System.Func<CustomEntity, ISSSequence<CustomEntityAttribute>> _attributesGetter;
        private static readonly System.Func<CustomEntity, ISSCollection<CustomStaticRecord>> _staticRecordsGetter;
        // Setter counterparts of the raw getters above. They assign the field directly, so a
        // caller using them gets no SetName or SetFolder side effects.
        private static readonly System.Action<CustomEntity, string> _nameSetter;
        private static readonly System.Action<CustomEntity, System.Guid> _customObjectImplKeySetter;
        private static readonly System.Action<CustomEntity, AbstractModelFolder> _folderSetter;
        private static readonly System.Action<CustomEntity, ISSSequence<CustomProperty>> _customPropertiesSetter;
        private static readonly System.Action<CustomEntity, ISSSequence<CustomEntityAttribute>> _attributesSetter;
        private static readonly System.Action<CustomEntity, ISSCollection<CustomStaticRecord>> _staticRecordsSetter;
        // Metadata identifies each scalar property to the binary writer (ShouldSerialize) and to
        // the XML saver and loader (ShouldSave, GetString, LoadReference).
        public static readonly PropertyMetadata NamePropertyMetadata;
        public static readonly PropertyMetadata CustomObjectImplKeyPropertyMetadata;
        public static readonly PropertyMetadata FolderPropertyMetadata;
        // Collection metadata is passed to CreateSSSequence, CreateSSCollection and
        // Collections.Initialize, and to every OnCollectionUpdate raised for that collection.
        public static readonly CollectionMetadata CustomPropertiesCollectionMetadata;
        public static readonly CollectionMetadata AttributesCollectionMetadata;
        public static readonly CollectionMetadata StaticRecordsCollectionMetadata;
        // Descriptors expose the properties through the public Name, CustomObjectImplKey and
        // Folder members rather than the raw fields. CustomObjectImplKey gets no setter delegate,
        // so it cannot be written through its descriptor.
        public static readonly PropertyDescriptors.NamePropertyDescriptor<CustomEntity> NamePropertyDescriptor;
        public static readonly PropertyDescriptors.PropertyDescriptor<CustomEntity, System.Guid> CustomObjectImplKeyPropertyDescriptor;
        public static readonly PropertyDescriptors.ModelObjectPropertyDescriptor<CustomEntity, AbstractModelFolder> FolderPropertyDescriptor;
        // Base-key constructor. The three collections start as shared empty placeholders. The
        // implementation key is only taken from the descriptor when one is given; with a null
        // descriptor it stays at its default Guid.
        protected CustomEntity(BridaNia.ObjectKeys.ObjectKey key, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor = null) :
                base(key) {
            _customProperties = Collections.EmptySequence<ServiceStudio.Model.CustomProperty>();
            _attributes = Collections.EmptySequence<ServiceStudio.Model.CustomEntityAttribute>();
            _staticRecords = Collections.EmptyCollection<ServiceStudio.Model.CustomStaticRecord>();
            if (customObjectDescriptor != null) {
                // Assigned straight to the field, so no name or initialization logic runs here;
                // OnAfterInit is not called by this constructor.
                this._customObjectImplKey = customObjectDescriptor.GetGuid();
            }
        }

        // Model API constructor. Unlike the key-only constructor, it runs the full initialization
        // inside the write lock.
        [ModelAPIConstructor]
        internal CustomEntity(ServiceStudio.Model.Interfaces.IParent<CustomEntity> parent, BridaNia.ObjectKeys.ObjectKey key, string name, System.Guid customObjectImplKey, bool isStaticEntity, bool isClientEntity) :
                base(parent.AsAbstractObject, key, name, isStaticEntity, isClientEntity) {
            // Placeholders are set before the lock is taken, so OnAfterInit and any collection
            // access during SetName never see null collections.
            _customProperties = Collections.EmptySequence<ServiceStudio.Model.CustomProperty>();
            _attributes = Collections.EmptySequence<ServiceStudio.Model.CustomEntityAttribute>();
            _staticRecords = Collections.EmptyCollection<ServiceStudio.Model.CustomStaticRecord>();
            // The try/finally releases the write lock even if SetName or OnAfterInit throws.
            EnterWriteLock();
            try {
                // The key is stored before OnAfterInit runs, so descriptor lookup and property
                // synchronization in OnAfterInit see the caller's key instead of a default Guid.
                this._customObjectImplKey = customObjectImplKey;
                SetName(name);
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }
        
        // Yields ten collection metadata in a fixed order, mixing the three collections defined
        // here with those of the base class. Anything iterating child collections visits them in
        // this order, so reordering the yields changes that traversal.
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
            get {
                yield return TextResourcesCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return SampleRecordCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield return IdentifierTypeCollectionMetadata;
            }
        }
        
        // Decides whether a child kind may go into the given collection; both conditions must
        // hold. Attributes uses an `is` test, so any subclass of the attribute kind passes. Static
        // records and custom properties require reference equality with one singleton kind
        // instance, so only that exact instance passes. In every case the kind must also report
        // IsAllowedIn(this). Other indices fall through to the base class.
        public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, ServiceStudio.Model.AbstractObjectKind childKind) {
            switch (collectionIndex) {
                case BridaNia.Model.Implementation.CollectionIndex.Attributes:
                    return childKind is ServiceStudio.Model.CustomEntityAttribute.Kind && childKind.IsAllowedIn(this);
                case BridaNia.Model.Implementation.CollectionIndex.StaticRecords:
                    return ReferenceEquals(childKind, ServiceStudio.Model.AbstractReferenceableStaticRecordKind<ServiceStudio.Model.CustomStaticRecord.Kind>.Instance) && childKind.IsAllowedIn(this);
                default:
                    // CustomProperties is checked with an if inside default rather than its own
                    // case; both forms behave the same.
                    if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.CustomProperties) {
                        return ReferenceEquals(childKind, ServiceStudio.Model.AbstractObjectKind<ServiceStudio.Model.CustomProperty.Kind>.Instance) && childKind.IsAllowedIn(this);
                    }
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }
        
        // Returns the backing field for the three local collections, which may be an empty
        // placeholder. The skipUnloadedObjects flag is only forwarded to the base class and has no
        // effect on these three.
        protected override ServiceStudio.Model.ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            switch (collectionIndex) {
                case BridaNia.Model.Implementation.CollectionIndex.Attributes:
                    return this._attributes;
                case BridaNia.Model.Implementation.CollectionIndex.StaticRecords:
                    return this._staticRecords;
                default:
                    if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.CustomProperties) {
                        return this._customProperties;
                    }
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }
        
        // Prepares a collection just before the loader fills it with `capacity` children. The
        // debug checks expect the collection to still be read-only, which is what the empty
        // placeholders report. When the feature flag is on, the check also passes for an index
        // that ModelExtensions says may contain system objects.
        internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity) {
            switch (collectionIndex) {
                case BridaNia.Model.Implementation.CollectionIndex.Attributes:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._attributes.IsReadOnly);
                    }
                    else {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._attributes.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }
                    // An empty collection is replaced by a fresh writable sequence sized for the
                    // incoming children.
                    if (Collections.IsEmpty(this._attributes)) {
                        this._attributes = Collections.CreateSSSequence<ServiceStudio.Model.CustomEntityAttribute>(this, AttributesCollectionMetadata, capacity);
                    }
                    else {
                        // A non-empty collection may only hold system-structure items. Those are
                        // carried over: with 2 system attributes and capacity 5, a sequence of
                        // capacity 7 is created and the 2 are added first, so loaded attributes
                        // follow them.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._attributes.All((ServiceStudio.Model.CustomEntityAttribute x) => x.FromSystemStructure));
                        ServiceStudio.Model.ISSSequence<ServiceStudio.Model.CustomEntityAttribute> tempCustomEntityAttributeseq = this._attributes;
                        this._attributes = Collections.CreateSSSequence<ServiceStudio.Model.CustomEntityAttribute>(this, AttributesCollectionMetadata, capacity + tempCustomEntityAttributeseq.Count);
                        this._attributes.AddAll(tempCustomEntityAttributeseq);
                    }
                    break;
                case BridaNia.Model.Implementation.CollectionIndex.StaticRecords:
                    // Same read-only check as for attributes, applied to the unordered
                    // static-record collection.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._staticRecords.IsReadOnly);
                    }
                    else {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._staticRecords.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }
                    // Empty: a new collection with room for exactly the incoming records.
                    if (Collections.IsEmpty(this._staticRecords)) {
                        this._staticRecords = Collections.CreateSSCollection<ServiceStudio.Model.CustomStaticRecord>(this, StaticRecordsCollectionMetadata, capacity);
                    }
                    else {
                        // Existing system records are kept and the new collection is sized for
                        // them plus the incoming ones, as in the attributes branch.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._staticRecords.All((ServiceStudio.Model.CustomStaticRecord x) => x.FromSystemStructure));
                        ServiceStudio.Model.ISSCollection<ServiceStudio.Model.CustomStaticRecord> tempCustomStaticRecordscol = this._staticRecords;
                        this._staticRecords = Collections.CreateSSCollection<ServiceStudio.Model.CustomStaticRecord>(this, StaticRecordsCollectionMetadata, capacity + tempCustomStaticRecordscol.Count);
                        this._staticRecords.AddAll(tempCustomStaticRecordscol);
                    }
                    break;
                default:
                    // Same sequence of steps for custom properties. The break below keeps this
                    // index from also reaching the base class.
                    if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.CustomProperties) {
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._customProperties.IsReadOnly);
                        }
                        else {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._customProperties.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                        }
                        // No existing items, so the new sequence is sized to capacity alone.
                        if (Collections.IsEmpty(this._customProperties)) {
                            this._customProperties = Collections.CreateSSSequence<ServiceStudio.Model.CustomProperty>(this, CustomPropertiesCollectionMetadata, capacity);
                        }
                        else {
                            // Existing items must all be system-structure properties. They are
                            // re-added first into a sequence sized for them plus capacity.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._customProperties.All((ServiceStudio.Model.CustomProperty x) => x.FromSystemStructure));
                            ServiceStudio.Model.ISSSequence<ServiceStudio.Model.CustomProperty> tempCustomPropertiesseq = this._customProperties;
                            this._customProperties = Collections.CreateSSSequence<ServiceStudio.Model.CustomProperty>(this, CustomPropertiesCollectionMetadata, capacity + tempCustomPropertiesseq.Count);
                            this._customProperties.AddAll(tempCustomPropertiesseq);
                        }
                        break;
                    }
                    // Any other index is prepared by the base class.
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }
        
        // Goes through the public properties rather than the fields, so any logic in those getters
        // applies here. TryGetChildCollection reads the fields instead.
        public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
            switch (collectionIndex) {
                case BridaNia.Model.Implementation.CollectionIndex.Attributes:
                    return Collections.IsEmpty(this.Attributes);
                case BridaNia.Model.Implementation.CollectionIndex.StaticRecords:
                    return Collections.IsEmpty(this.StaticRecords);
                default:
                    if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.CustomProperties) {
                        return Collections.IsEmpty(this.CustomProperties);
                    }
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }
        
        // Runs once per type before first use. It builds the raw field accessors, the metadata and
        // the descriptors. Metadata must exist before the descriptor lambdas that return it are
        // called, though those lambdas only read it lazily.
        static CustomEntity() {
            _nameGetter = delegate(CustomEntity obj) {
                    return obj._name;
                };
            _nameSetter = delegate(CustomEntity obj, string val) {
                    obj._name = val;
                };
            _customObjectImplKeyGetter = delegate(CustomEntity obj) {
                    return obj._customObjectImplKey;
                };
            _customObjectImplKeySetter = delegate(CustomEntity obj, System.Guid val) {
                    obj._customObjectImplKey = val;
                };
            _folderGetter = delegate(CustomEntity obj) {
                    return obj._folder;
                };
            _folderSetter = delegate(CustomEntity obj, ServiceStudio.Model.AbstractModelFolder val) {
                    obj._folder = val;
                };
            // Name is the only scalar here whose descriptor setter goes through SetName. The
            // boolean flags are passed positionally, so their order must match the
            // PropertyMetadata constructor.
            NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, true, false, false, false, true, false, false, null);
            CustomObjectImplKeyPropertyMetadata = new PropertyMetadata("CustomObjectImplKey", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            _customPropertiesGetter = delegate(CustomEntity obj) {
                    return obj._customProperties;
                };
            _customPropertiesSetter = delegate(CustomEntity obj, ServiceStudio.Model.ISSSequence<ServiceStudio.Model.CustomProperty> val) {
                    obj._customProperties = val;
                };
            _attributesGetter = delegate(CustomEntity obj) {
                    return obj._attributes;
                };
            _attributesSetter = delegate(CustomEntity obj, ServiceStudio.Model.ISSSequence<ServiceStudio.Model.CustomEntityAttribute> val) {
                    obj._attributes = val;
                };
            _staticRecordsGetter = delegate(CustomEntity obj) {
                    return obj._staticRecords;
                };
            _staticRecordsSetter = delegate(CustomEntity obj, ServiceStudio.Model.ISSCollection<ServiceStudio.Model.CustomStaticRecord> val) {
                    obj._staticRecords = val;
                };
            // Each collection metadata carries a fixed collection index and the kind type its
            // children must have, and these must agree with the CollectionIndex cases in the
            // switches above.
            CustomPropertiesCollectionMetadata = new CollectionMetadata((BridaNia.Model.Implementation.CollectionIndex)(ushort)(185U), "Properties", false, false, true, false, false, false, false, null, "All", false, typeof(CustomProperty.Kind), false, false, false, false, false, false, false, false, false, false);
            AttributesCollectionMetadata = new CollectionMetadata((BridaNia.Model.Implementation.CollectionIndex)(ushort)(54U), "Attributes", true, false, true, false, true, true, false, null, "All", false, typeof(CustomEntityAttribute.Kind), true, false, false, true, false, true, false, false, false, false);
            StaticRecordsCollectionMetadata = new CollectionMetadata((BridaNia.Model.Implementation.CollectionIndex)(ushort)(56U), "StaticRecords", true, false, false, false, true, true, false, "Records", "All", false, typeof(CustomStaticRecord.Kind), true, false, false, false, false, true, false, true, false, false);
            // Unlike the raw accessors, these delegates go through the public members, so
            // descriptor reads and writes trigger the same behaviour as ordinary property access.
            System.Func<CustomEntity, string> tempFunc1 = delegate(CustomEntity obj) {
                    return obj.Name;
                };
            // Descriptor writes of the name go through SetName, not a direct field assignment.
            System.Action<CustomEntity, string> tempActionTSetT1 = delegate(CustomEntity obj, string val) {
                    obj.SetName(val);
                };
            System.Func<CustomEntity, System.Guid> tempFunc2 = delegate(CustomEntity obj) {
                    return obj.CustomObjectImplKey;
                };
            System.Func<CustomEntity, ServiceStudio.Model.AbstractModelFolder> tempFunc3 = delegate(CustomEntity obj) {
                    return obj.Folder;
                };
            // Folder writes through the descriptor use the Folder property setter.
            System.Action<CustomEntity, ServiceStudio.Model.AbstractModelFolder> tempActionTSetT2 = delegate(CustomEntity obj, ServiceStudio.Model.AbstractModelFolder val) {
                    obj.Folder = val;
                };
            // The default-value callback returns null for every object, and the getter and setter
            // are the property-based delegates defined above.
            NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<CustomEntity>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Name", "Name", null, null, false, false, false, true, true, false, false, delegate(ServiceStudio.Model.Interfaces.IObject obj) {
                        return null;
                    }, null), delegate(CustomEntity o) {
                    return NamePropertyMetadata;
                }, tempFunc1, tempActionTSetT1);
            // The setter argument is null, so CustomObjectImplKey can only be read through this
            // descriptor; its default-value callback returns an empty Guid.
            CustomObjectImplKeyPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<CustomEntity, System.Guid>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Guid, "CustomObjectImplKey", "CustomObjectImplKey", null, null, true, false, false, false, false, false, false, delegate(ServiceStudio.Model.Interfaces.IObject obj) {
                        return default(System.Guid);
                    }, null), delegate(CustomEntity o) {
                    return CustomObjectImplKeyPropertyMetadata;
                }, tempFunc2, null);
            // Folder is described as an XML reference, which is consistent with
            // SavePropertyAttributes writing it through SaveReference rather than AddAttribute.
            FolderPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ModelObjectPropertyDescriptor<CustomEntity, ServiceStudio.Model.AbstractModelFolder>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.XmlReference, "Folder", "Folder", null, null, false, false, false, false, false, true, false, delegate(ServiceStudio.Model.Interfaces.IObject obj) {
                        return null;
                    }, null), delegate(CustomEntity o) {
                    return FolderPropertyMetadata;
                }, tempFunc3, tempActionTSetT2);
        }
        
        // A merged entity is marked initialized without rerunning property synchronization or
        // descriptor initialization.
        public override void OnAfterMerge() {
            base.OnAfterMerge();
            this.IsInitialized = true;
        }
        
        // Base initialization runs first, then custom properties are synchronized, and only then
        // is the descriptor's Initialize called. The descriptor therefore sees an entity whose
        // properties are already synchronized. IsInitialized is set last, so it stays false if any
        // step throws.
        public override void OnAfterInit() {
            base.OnAfterInit();
            CustomObjectExtensions.SynchronizeCustomProperties(this, true);
            // With no descriptor for this entity's key, the Initialize step is skipped but the
            // entity is still marked initialized.
            if (this.GetCustomObjectDescriptor() != null) {
                this.GetCustomObjectDescriptor().Initialize(this);
            }
            this.IsInitialized = true;
        }
        
        // Undo constructor. Fields are read in the same order Serialize writes them: name, key,
        // folder, then the three collections. Changing the order on either side breaks
        // round-tripping.
        public CustomEntity(ServiceStudio.Undo.IUndoDeserializer reader) : 
                base(reader) {
            // Placeholders are set first, even though the reads below overwrite the fields.
            _customProperties = Collections.EmptySequence<ServiceStudio.Model.CustomProperty>();
            _attributes = Collections.EmptySequence<ServiceStudio.Model.CustomEntityAttribute>();
            _staticRecords = Collections.EmptyCollection<ServiceStudio.Model.CustomStaticRecord>();
            reader.Read(out _name);
            reader.Read(out _customObjectImplKey);
            reader.Read(out _folder);
            reader.Read(out _customProperties);
            // A null collection from the reader is replaced by an empty placeholder, so later code
            // can rely on these fields never being null. The same applies to the next two
            // collections.
            if (_customProperties == null) {
                _customProperties = Collections.EmptySequence<ServiceStudio.Model.CustomProperty>();
            }
            reader.Read(out _attributes);
            if (_attributes == null) {
                _attributes = Collections.EmptySequence<ServiceStudio.Model.CustomEntityAttribute>();
            }
            reader.Read(out _staticRecords);
            if (_staticRecords == null) {
                _staticRecords = Collections.EmptyCollection<ServiceStudio.Model.CustomStaticRecord>();
            }
        }
        
        // Base state is written first, then each property and collection, each only if the
        // writer's ShouldSerialize accepts its metadata. Scalars are written from the fields and
        // collections through the public properties.
        public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ShouldSerialize(NamePropertyMetadata)) {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(CustomObjectImplKeyPropertyMetadata)) {
                writer.Write(_customObjectImplKey);
            }
            if (writer.ShouldSerialize(FolderPropertyMetadata)) {
                writer.Write(_folder);
            }
            if (writer.ShouldSerialize(CustomPropertiesCollectionMetadata)) {
                writer.Write(CustomProperties);
            }
            if (writer.ShouldSerialize(AttributesCollectionMetadata)) {
                writer.Write(Attributes);
            }
            if (writer.ShouldSerialize(StaticRecordsCollectionMetadata)) {
                writer.Write(StaticRecords);
            }
        }
        
        // Reads the name and resolves the folder reference during XML load, then marks the entity
        // initialized. The implementation key is not read here; LoadCriticalPropertyAttributes
        // reads it separately.
        public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            _name = loader.GetString(NamePropertyMetadata);
            this._folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
            this.IsInitialized = true;
        }
        
        // Only the implementation key is read in this critical pass, through a simple attribute
        // reader rather than the full loader used for name and folder.
        public override void LoadCriticalPropertyAttributes(ServiceStudio.Serialization.IObjectSimpleAttributeReader loader) {
            base.LoadCriticalPropertyAttributes(loader);
            _customObjectImplKey = loader.GetGuid(CustomObjectImplKeyPropertyMetadata);
        }
        
        // Each attribute is written only if the saver's ShouldSave accepts it. Name and key become
        // plain attributes, while the folder is saved as a reference so it can be resolved back to
        // an object by LoadReference.
        public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata)) {
                saver.AddAttribute(NamePropertyMetadata, _name);
            }
            if (saver.ShouldSave(this, CustomObjectImplKeyPropertyMetadata)) {
                saver.AddAttribute(CustomObjectImplKeyPropertyMetadata, _customObjectImplKey);
            }
            if (saver.ShouldSave(this, FolderPropertyMetadata)) {
                saver.SaveReference(this, FolderPropertyMetadata, null, this._folder == null ? null : this._folder);
            }
        }
        
        // Children load after the base class's children, in the order properties, attributes,
        // static records, each only if ShouldLoad accepts its metadata. Each LoadChildren call
        // leads to InitializeCollectionDuringLoad for that index.
        protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(CustomPropertiesCollectionMetadata)) {
                loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.CustomProperties);
            }
            if (loader.ShouldLoad(AttributesCollectionMetadata)) {
                loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Attributes);
            }
            if (loader.ShouldLoad(StaticRecordsCollectionMetadata)) {
                loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.StaticRecords);
            }
        }
        
        // Saves each child collection with its count passed up front.
        public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, CustomPropertiesCollectionMetadata)) {
                saver.SaveChildren(this, CustomPropertiesCollectionMetadata, CustomProperties, CustomProperties.Count);
            }
            if (saver.ShouldSave(this, AttributesCollectionMetadata)) {
                saver.SaveChildren(this, AttributesCollectionMetadata, Attributes, Attributes.Count);
            }
            if (saver.ShouldSave(this, StaticRecordsCollectionMetadata)) {
                // Static records live in an unordered collection, so they are sorted by Key before
                // saving to keep the output order stable between saves.
                saver.SaveChildren(this, StaticRecordsCollectionMetadata, StaticRecords.OrderBy(o => o.Key), StaticRecords.Count);
            }
        }
        
        // Only the folder reference is handled here; other references are left to the base class.
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
            base.ReplaceReferences(previousObject, newObject);
            // Replacement happens only when the current folder is exactly the object being
            // replaced.
            if ((this._folder != null) && (ReferenceEquals(previousObject, this._folder) == true)) {
                // The `as` cast gives null when newObject is not a folder, so in that case the
                // entity ends up with no folder.
                ServiceStudio.Model.AbstractModelFolder newValue = newObject as AbstractModelFolder;
                this.SetFolder(newValue, global::ServiceStudio.Model.SetReason.ReferenceReplaced);
            }
        }
        
        // The collection is prepared and the child added inside the owner's scope-cache wrapper,
        // which receives the lazy-loading flag. Notifications run afterwards: first
        // OnAfterChildAdded, then the collection-update with ChildCreated.
        void ServiceStudio.Model.Interfaces.IParent<CustomProperty>.AddChild(ServiceStudio.Model.CustomProperty child, bool isLazyLoading) {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate() {
                    // The property is reassigned from Collections.Initialize before Add, so Add
                    // works on whatever collection that call returns rather than directly on an
                    // empty placeholder.
                    CustomProperties = Collections.Initialize(CustomProperties, this, CustomPropertiesCollectionMetadata);
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(CustomProperties.Add(child));
                });
            this.OnAfterChildAdded(child);
            this.OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildCreated);
        }
        
        void ServiceStudio.Model.Interfaces.IParent<CustomProperty>.RemoveChild(ServiceStudio.Model.CustomProperty child) {
            // The index is captured before removal because the removal delegate uses it and
            // OnAfterChildRemoved receives it afterwards. Removal notifications run in the reverse
            // order of add: the collection update first, then OnAfterChildRemoved.
            int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(CustomProperties.IndexOf(child));
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate() {
                    CustomProperties.RemoveAt(indexInParent);
                });
            this.OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
            this.OnAfterChildRemoved(child, indexInParent);
        }
        
        // Forwards the original change metadata, its owner and the change-tracking flag to the
        // collection update. The per-child hook runs after that.
        void ServiceStudio.Model.Interfaces.IParent<CustomProperty>.OnChildUpdate(ServiceStudio.Model.CustomProperty child, ServiceStudio.Model.Metadata originalChangeMetadata, ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            this.OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }
        
        // The child argument is ignored; every custom property belongs to the same collection.
        ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<CustomProperty>.GetChildCollectionMetadata(ServiceStudio.Model.CustomProperty child) {
            return CustomPropertiesCollectionMetadata;
        }
        
        // Returns the public property, so the result may be the empty placeholder if no property
        // has been added yet.
        ServiceStudio.Model.ISSCollection<CustomProperty> ServiceStudio.Model.Interfaces.IParent<CustomProperty>.GetChildCollection(ServiceStudio.Model.CustomProperty child) {
            return CustomProperties;
        }
        
        // Same steps as adding a custom property, applied to the attribute sequence.
        void ServiceStudio.Model.Interfaces.IParent<CustomEntityAttribute>.AddChild(ServiceStudio.Model.CustomEntityAttribute child, bool isLazyLoading) {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate() {
                    Attributes = Collections.Initialize(Attributes, this, AttributesCollectionMetadata);
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(Attributes.Add(child));
                });
            this.OnAfterChildAdded(child);
            this.OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildCreated);
        }
        
        // Attributes are an ordered sequence, so the index is found and captured before RemoveAt,
        // like custom properties.
        void ServiceStudio.Model.Interfaces.IParent<CustomEntityAttribute>.RemoveChild(ServiceStudio.Model.CustomEntityAttribute child) {
            int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(Attributes.IndexOf(child));
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate() {
                    Attributes.RemoveAt(indexInParent);
                });
            this.OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildDeleted);
            this.OnAfterChildRemoved(child, indexInParent);
        }
        
        // Passes the original change details to the attribute collection update, then runs the
        // per-child hook.
        void ServiceStudio.Model.Interfaces.IParent<CustomEntityAttribute>.OnChildUpdate(ServiceStudio.Model.CustomEntityAttribute child, ServiceStudio.Model.Metadata originalChangeMetadata, ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            this.OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }
        
        // All attributes share one collection metadata regardless of the child passed.
        ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<CustomEntityAttribute>.GetChildCollectionMetadata(ServiceStudio.Model.CustomEntityAttribute child) {
            return AttributesCollectionMetadata;
        }
        
        // Returns the attribute property as is; the child argument is not used.
        ServiceStudio.Model.ISSCollection<CustomEntityAttribute> ServiceStudio.Model.Interfaces.IParent<CustomEntityAttribute>.GetChildCollection(ServiceStudio.Model.CustomEntityAttribute child) {
            return Attributes;
        }
        
        // Same steps as the other AddChild methods, applied to the unordered static-record
        // collection.
        void ServiceStudio.Model.Interfaces.IParent<CustomStaticRecord>.AddChild(ServiceStudio.Model.CustomStaticRecord child, bool isLazyLoading) {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate() {
                    StaticRecords = Collections.Initialize(StaticRecords, this, StaticRecordsCollectionMetadata);
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(StaticRecords.Add(child));
                });
            this.OnAfterChildAdded(child);
            this.OnCollectionUpdate(StaticRecordsCollectionMetadata, UpdateReason.ChildCreated);
        }
        
        // Static records are removed by value because the collection has no index. The index
        // passed to OnAfterChildRemoved therefore stays -1.
        void ServiceStudio.Model.Interfaces.IParent<CustomStaticRecord>.RemoveChild(ServiceStudio.Model.CustomStaticRecord child) {
            int indexInParent = -1;
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate() {
                    // AndCheckResult checks that Remove reported success.
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(StaticRecords.Remove(child));
                });
            this.OnCollectionUpdate(StaticRecordsCollectionMetadata, UpdateReason.ChildDeleted);
            this.OnAfterChildRemoved(child, indexInParent);
        }
        
        // Forwards change details to the static-record collection update, then runs the per-child
        // hook.
        void ServiceStudio.Model.Interfaces.IParent<CustomStaticRecord>.OnChildUpdate(ServiceStudio.Model.CustomStaticRecord child, ServiceStudio.Model.Metadata originalChangeMetadata, ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            this.OnCollectionUpdate(StaticRecordsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }
        
        // Every static record maps to the same collection metadata.
        ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<CustomStaticRecord>.GetChildCollectionMetadata(ServiceStudio.Model.CustomStaticRecord child) {
            return StaticRecordsCollectionMetadata;
        }
        
        // Returns the property, which may be a placeholder if nothing has been added.
        ServiceStudio.Model.ISSCollection<CustomStaticRecord> ServiceStudio.Model.Interfaces.IParent<CustomStaticRecord>.GetChildCollection(ServiceStudio.Model.CustomStaticRecord child) {
            return StaticRecords;
        }
        
        // Maps a child kind to its collection using the same kind tests as
        // AcceptsKindInCollection, but without the IsAllowedIn check. Any kind not matched here is
        // resolved by the base class.
        public override global::ServiceStudio.Model.CollectionMetadata GetChildCollectionMetadataForKind(ServiceStudio.Model.AbstractObjectKind kind) {
            if (ReferenceEquals(kind, ServiceStudio.Model.AbstractObjectKind<ServiceStudio.Model.CustomProperty.Kind>.Instance)) {
                return CustomPropertiesCollectionMetadata;
            }
            // An `is` test, so subclasses of the attribute kind also map to the attributes
            // collection.
            if (kind is CustomEntityAttribute.Kind) {
                return AttributesCollectionMetadata;
            }
            if (ReferenceEquals(kind, ServiceStudio.Model.AbstractReferenceableStaticRecordKind<ServiceStudio.Model.CustomStaticRecord.Kind>.Instance)) {
                return StaticRecordsCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }
    }
}
