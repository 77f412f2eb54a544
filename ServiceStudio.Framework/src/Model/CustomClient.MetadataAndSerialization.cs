/*
 * Holds the metadata, construction and persistence side of a custom client model object. The
 * static constructor builds, once per type, raw field accessors, property and collection metadata,
 * and property descriptors that reach values through the public properties. Three constructors
 * cover different entry points: a key-only constructor, an API constructor that sets key and name
 * under a write lock and then runs OnAfterInit, and an undo-deserializing constructor that reads
 * every field in a fixed order. Serialize writes base data and then each field its metadata
 * allows. LoadCriticalPropertyAttributes restores the implementation key, while
 * LoadPropertyAttributes restores the remaining scalars and the folder and sets IsInitialized;
 * each constructor leaves all seven child collections non-null.
 */
using System;
using System.Drawing;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model {
    public partial class CustomClient : global::ServiceStudio.Model.AbstractObject, global::ServiceStudio.PluginAPI.Model.Integration.ICustomClient {
        /// <summary>
        /// Set to true at the end of OnAfterInit, OnAfterMerge and LoadPropertyAttributes. The
        /// key-only and deserializing constructors never set it, so an object built by them reads
        /// false until one of those hooks runs.
        /// </summary>
        public bool IsInitialized { get; set; }
        /// <summary>
        /// Each constructor resets this to Icon.Empty before anything else, so the cache never
        /// starts null.
        /// </summary>
        private Icon icon; // cached effective icon (see GetEffectiveIcon)
        /// <summary>
        /// Raw read accessors for the backing fields, built in the static constructor. Each reads
        /// the field directly, with no property logic, locking or change tracking in between. The
        /// descriptors below use separate lambdas that go through the public properties instead.
        /// </summary>
        private static readonly Func<CustomClient, string> _nameGetter;
        private static readonly Func<CustomClient, string> _descriptionGetter;
        private static readonly Func<CustomClient, byte[]> _imageGetter;
        private static readonly Func<CustomClient, Guid> _customObjectImplKeyGetter;
        private static readonly Func<CustomClient, string> _createdByGetter;
        private static readonly Func<CustomClient, string> _lastModifiedByGetter;
        private static readonly Func<CustomClient, DateTime> _lastModifiedDateGetter;
        private static readonly Func<CustomClient, string> _lastMergedByGetter;
        private static readonly Func<CustomClient, DateTime> _lastMergedDateGetter;
        private static readonly Func<CustomClient, AbstractModelFolder> _folderGetter;
        private static readonly Func<CustomClient, ISSSequence<CustomProperty>> _customPropertiesGetter;
        private static readonly Func<CustomClient, ISSCollection<CustomAction>> _customActionsGetter;
        private static readonly Func<CustomClient, ISSCollection<Flows.CustomCallbackFlow>> _customCallbackFlowsGetter;
        private static readonly Func<CustomClient, ISSCollection<CustomStructure>> _customStructuresGetter;
        private static readonly Func<CustomClient, ISSCollection<CustomEntity>> _customEntitiesGetter;
        private static readonly Func<CustomClient, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter;
        private static readonly Func<CustomClient, ISSSequence<AbstractMetadata>> _metadataGetter;
        /// <summary>
        /// Raw write accessors paired with the getters above. Each lambda assigns the backing field
        /// directly, so a value written here skips whatever the matching public setter or SetName
        /// does.
        /// </summary>
        private static readonly Action<CustomClient, string> _nameSetter;
        private static readonly Action<CustomClient, string> _descriptionSetter;
        private static readonly Action<CustomClient, byte[]> _imageSetter;
        private static readonly Action<CustomClient, Guid> _customObjectImplKeySetter;
        private static readonly Action<CustomClient, string> _createdBySetter;
        private static readonly Action<CustomClient, string> _lastModifiedBySetter;
        private static readonly Action<CustomClient, DateTime> _lastModifiedDateSetter;
        private static readonly Action<CustomClient, string> _lastMergedBySetter;
        private static readonly Action<CustomClient, DateTime> _lastMergedDateSetter;
        private static readonly Action<CustomClient, AbstractModelFolder> _folderSetter;
        private static readonly Action<CustomClient, ISSSequence<CustomProperty>> _customPropertiesSetter;
        private static readonly Action<CustomClient, ISSCollection<CustomAction>> _customActionsSetter;
        private static readonly Action<CustomClient, ISSCollection<Flows.CustomCallbackFlow>> _customCallbackFlowsSetter;
        private static readonly Action<CustomClient, ISSCollection<CustomStructure>> _customStructuresSetter;
        private static readonly Action<CustomClient, ISSCollection<CustomEntity>> _customEntitiesSetter;
        private static readonly Action<CustomClient, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter;
        private static readonly Action<CustomClient, ISSSequence<AbstractMetadata>> _metadataSetter;
        /// <summary>
        /// Per-property metadata used as a lookup key. Serialize asks the writer whether to emit
        /// each field by passing these objects, LoadPropertyAttributes and
        /// LoadCriticalPropertyAttributes pass them to the loader to fetch values, and the
        /// descriptors return them through their selector lambdas.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata;
        public static readonly PropertyMetadata DescriptionPropertyMetadata;
        public static readonly PropertyMetadata ImagePropertyMetadata;
        public static readonly PropertyMetadata CustomObjectImplKeyPropertyMetadata;
        public static readonly PropertyMetadata CreatedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
        public static readonly PropertyMetadata LastMergedByPropertyMetadata;
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
        public static readonly PropertyMetadata FolderPropertyMetadata;
        /// <summary>
        /// Metadata for the seven child collections. Serialize checks each one before writing the
        /// matching collection, and each one ties a CollectionIndex value to the element kind type
        /// given in the static constructor.
        /// </summary>
        public static readonly CollectionMetadata CustomPropertiesCollectionMetadata;
        public static readonly CollectionMetadata CustomActionsCollectionMetadata;
        public static readonly CollectionMetadata CustomCallbackFlowsCollectionMetadata;
        public static readonly CollectionMetadata CustomStructuresCollectionMetadata;
        public static readonly CollectionMetadata CustomEntitiesCollectionMetadata;
        public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata;
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        /// <summary>
        /// Editable-property descriptors for the ten scalar properties. Unlike the raw accessors,
        /// they read and write through Name or SetName, Description, Image and the other public
        /// members, with CustomObjectImplKey as a read-only exception.
        /// </summary>
        public static readonly PropertyDescriptors.NamePropertyDescriptor<CustomClient> NamePropertyDescriptor;
        public static readonly PropertyDescriptors.DescriptionPropertyDescriptor<CustomClient> DescriptionPropertyDescriptor;
        public static readonly PropertyDescriptors.IconPropertyDescriptor<CustomClient> ImagePropertyDescriptor;
        public static readonly PropertyDescriptors.PropertyDescriptor<CustomClient, Guid> CustomObjectImplKeyPropertyDescriptor;
        public static readonly PropertyDescriptors.StringPropertyDescriptor<CustomClient> CreatedByPropertyDescriptor;
        public static readonly PropertyDescriptors.StringPropertyDescriptor<CustomClient> LastModifiedByPropertyDescriptor;
        public static readonly PropertyDescriptors.DateTimePropertyDescriptor<CustomClient> LastModifiedDatePropertyDescriptor;
        public static readonly PropertyDescriptors.StringPropertyDescriptor<CustomClient> LastMergedByPropertyDescriptor;
        public static readonly PropertyDescriptors.DateTimePropertyDescriptor<CustomClient> LastMergedDatePropertyDescriptor;
        public static readonly PropertyDescriptors.ModelObjectPropertyDescriptor<CustomClient, AbstractModelFolder> FolderPropertyDescriptor;

        /// <summary>
        /// The base merge hook runs first, so the flag is set only after base post-merge work has
        /// finished without throwing.
        /// </summary>
        public override void OnAfterMerge() {
            base.OnAfterMerge();
            IsInitialized = true;
        }
        /// <summary>
        /// Order matters here: base initialization runs first, then the custom properties are
        /// synchronized, then the descriptor's Initialize runs on the synchronized object, and the
        /// flag is set last. If any step throws, IsInitialized stays unchanged.
        /// </summary>
        public override void OnAfterInit() {
            base.OnAfterInit();
            CustomObjectExtensions.SynchronizeCustomProperties(this, true);
            // GetCustomObjectDescriptor is called once for the null check and again for the call,
            // with no local caching. When it returns null, descriptor initialization is skipped,
            // yet the client is still marked initialized on the next line.
            if ((GetCustomObjectDescriptor() != null)) {
                GetCustomObjectDescriptor().Initialize(this);
            }
            IsInitialized = true;
        }
        /// <summary>
        /// A lightweight constructor that takes only a key. It takes no write lock, sets no name
        /// and does not call OnAfterInit, so callers must finish setting up the object themselves.
        /// </summary>
        protected CustomClient(global::BridaNia.ObjectKeys.ObjectKey key, global::ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor = null) : 
                base(key) {
            // These placeholders ensure that every collection getter and Serialize see an empty
            // collection rather than null, even if no children are ever added.
            this.icon = global::ServiceStudio.Model.Icon.Empty;
            this._customProperties = global::ServiceStudio.Model.Collections.EmptySequence<global::ServiceStudio.Model.CustomProperty>();
            this._customActions = global::ServiceStudio.Model.Collections.EmptyCollection<global::ServiceStudio.Model.CustomAction>();
            this._customCallbackFlows = global::ServiceStudio.Model.Collections.EmptyCollection<global::ServiceStudio.Model.Flows.CustomCallbackFlow>();
            this._customStructures = global::ServiceStudio.Model.Collections.EmptyCollection<global::ServiceStudio.Model.CustomStructure>();
            this._customEntities = global::ServiceStudio.Model.Collections.EmptyCollection<global::ServiceStudio.Model.CustomEntity>();
            this._extendedProperties = global::ServiceStudio.Model.Collections.EmptySequence<global::ServiceStudio.Model.ExtendedProperty>();
            this._metadata = global::ServiceStudio.Model.Collections.EmptySequence<global::ServiceStudio.Model.AbstractMetadata>();
            // The implementation key is copied from the descriptor only when one is supplied.
            // Without one, _customObjectImplKey keeps its default value until a loader or
            // deserializer overwrites it.
            if ((customObjectDescriptor != null)) {
                this._customObjectImplKey = customObjectDescriptor.GetGuid();
            }
        }
        /// <summary>
        /// Creates a new client in the given parent, with the given key, name and implementation
        /// key.
        /// </summary>
        [global::ServiceStudio.Model.ModelAPIConstructor]
        internal CustomClient(global::ServiceStudio.Model.Interfaces.IParent<CustomClient> parent, global::BridaNia.ObjectKeys.ObjectKey key, string name, global::System.Guid customObjectImplKey) : 
                base(parent.AsAbstractObject, key) {
            // Same empty defaults as the other constructors. They are set before the write lock is
            // taken, so SetName and OnAfterInit already see non-null collections.
            this.icon = global::ServiceStudio.Model.Icon.Empty;
            this._customProperties = global::ServiceStudio.Model.Collections.EmptySequence<global::ServiceStudio.Model.CustomProperty>();
            this._customActions = global::ServiceStudio.Model.Collections.EmptyCollection<global::ServiceStudio.Model.CustomAction>();
            this._customCallbackFlows = global::ServiceStudio.Model.Collections.EmptyCollection<global::ServiceStudio.Model.Flows.CustomCallbackFlow>();
            this._customStructures = global::ServiceStudio.Model.Collections.EmptyCollection<global::ServiceStudio.Model.CustomStructure>();
            this._customEntities = global::ServiceStudio.Model.Collections.EmptyCollection<global::ServiceStudio.Model.CustomEntity>();
            this._extendedProperties = global::ServiceStudio.Model.Collections.EmptySequence<global::ServiceStudio.Model.ExtendedProperty>();
            this._metadata = global::ServiceStudio.Model.Collections.EmptySequence<global::ServiceStudio.Model.AbstractMetadata>();
            // The write lock covers the key assignment, the naming and the initialization.
            // OnAfterInit therefore runs on an object whose implementation key and name are
            // already in place, and it looks up its descriptor from that state. The finally block
            // releases the lock even if SetName or OnAfterInit throws.
            EnterWriteLock();
            try {
                this._customObjectImplKey = customObjectImplKey;
                // The name goes through SetName rather than a direct write to _name, so whatever
                // SetName applies also applies at creation. This call must stay before OnAfterInit
                // so that initialization sees the final name.
                SetName(name);
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }
        /// <summary>
        /// Rebuilds a client from an undo stream. The base constructor consumes its own data from
        /// the reader first, then this constructor reads each field positionally. It neither calls
        /// OnAfterInit nor sets IsInitialized.
        /// </summary>
        public CustomClient(global::ServiceStudio.Undo.IUndoDeserializer reader) : 
                base(reader) {
            // Defaults are assigned before reading, so the collections are never null even while
            // the reads are still in progress.
            this.icon = global::ServiceStudio.Model.Icon.Empty;
            this._customProperties = global::ServiceStudio.Model.Collections.EmptySequence<global::ServiceStudio.Model.CustomProperty>();
            this._customActions = global::ServiceStudio.Model.Collections.EmptyCollection<global::ServiceStudio.Model.CustomAction>();
            this._customCallbackFlows = global::ServiceStudio.Model.Collections.EmptyCollection<global::ServiceStudio.Model.Flows.CustomCallbackFlow>();
            this._customStructures = global::ServiceStudio.Model.Collections.EmptyCollection<global::ServiceStudio.Model.CustomStructure>();
            this._customEntities = global::ServiceStudio.Model.Collections.EmptyCollection<global::ServiceStudio.Model.CustomEntity>();
            this._extendedProperties = global::ServiceStudio.Model.Collections.EmptySequence<global::ServiceStudio.Model.ExtendedProperty>();
            this._metadata = global::ServiceStudio.Model.Collections.EmptySequence<global::ServiceStudio.Model.AbstractMetadata>();
            // Reads are unconditional and positional: name, description, image, implementation
            // key, the four audit fields, folder, and then the seven collections. This is the same
            // order Serialize uses, so inserting, removing or reordering a read shifts every later
            // field.
            reader.Read(out this._name);
            reader.Read(out this._description);
            reader.Read(out this._image);
            reader.Read(out this._customObjectImplKey);
            reader.Read(out this._createdBy);
            reader.Read(out this._lastModifiedBy);
            reader.Read(out this._lastModifiedDate);
            reader.Read(out this._lastMergedBy);
            reader.Read(out this._lastMergedDate);
            // The folder reference is read straight into the backing field without going through
            // the Folder setter.
            reader.Read(out this._folder);
            // Each collection read is followed by a null check. A stream that yields null for a
            // collection is normalized to the matching empty sequence or collection, keeping the
            // non-null invariant the constructors set up.
            reader.Read(out this._customProperties);
            if ((this._customProperties == null)) {
                this._customProperties = global::ServiceStudio.Model.Collections.EmptySequence<global::ServiceStudio.Model.CustomProperty>();
            }
            reader.Read(out this._customActions);
            if ((this._customActions == null)) {
                this._customActions = global::ServiceStudio.Model.Collections.EmptyCollection<global::ServiceStudio.Model.CustomAction>();
            }
            reader.Read(out this._customCallbackFlows);
            if ((this._customCallbackFlows == null)) {
                this._customCallbackFlows = global::ServiceStudio.Model.Collections.EmptyCollection<global::ServiceStudio.Model.Flows.CustomCallbackFlow>();
            }
            reader.Read(out this._customStructures);
            if ((this._customStructures == null)) {
                this._customStructures = global::ServiceStudio.Model.Collections.EmptyCollection<global::ServiceStudio.Model.CustomStructure>();
            }
            reader.Read(out this._customEntities);
            if ((this._customEntities == null)) {
                this._customEntities = global::ServiceStudio.Model.Collections.EmptyCollection<global::ServiceStudio.Model.CustomEntity>();
            }
            reader.Read(out this._extendedProperties);
            if ((this._extendedProperties == null)) {
                this._extendedProperties = global::ServiceStudio.Model.Collections.EmptySequence<global::ServiceStudio.Model.ExtendedProperty>();
            }
            reader.Read(out this._metadata);
            if ((this._metadata == null)) {
                this._metadata = global::ServiceStudio.Model.Collections.EmptySequence<global::ServiceStudio.Model.AbstractMetadata>();
            }
        }
        /// <summary>
        /// The base class writes its data first, then this method writes each field in a fixed
        /// order, skipping any field whose metadata the writer declines. For example, if
        /// ShouldSerialize returns false only for DescriptionPropertyMetadata, the output holds the
        /// name followed directly by the image.
        /// </summary>
        public override void Serialize(global::ServiceStudio.Serialization.IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ShouldSerialize(CustomClient.NamePropertyMetadata)) {
                // Scalars are written from their backing fields, so no property getter logic runs
                // during serialization.
                writer.Write(this._name);
            }
            if (writer.ShouldSerialize(CustomClient.DescriptionPropertyMetadata)) {
                writer.Write(this._description);
            }
            if (writer.ShouldSerialize(CustomClient.ImagePropertyMetadata)) {
                writer.Write(this._image);
            }
            if (writer.ShouldSerialize(CustomClient.CustomObjectImplKeyPropertyMetadata)) {
                writer.Write(this._customObjectImplKey);
            }
            if (writer.ShouldSerialize(CustomClient.CreatedByPropertyMetadata)) {
                writer.Write(this._createdBy);
            }
            if (writer.ShouldSerialize(CustomClient.LastModifiedByPropertyMetadata)) {
                writer.Write(this._lastModifiedBy);
            }
            if (writer.ShouldSerialize(CustomClient.LastModifiedDatePropertyMetadata)) {
                writer.Write(this._lastModifiedDate);
            }
            if (writer.ShouldSerialize(CustomClient.LastMergedByPropertyMetadata)) {
                writer.Write(this._lastMergedBy);
            }
            if (writer.ShouldSerialize(CustomClient.LastMergedDatePropertyMetadata)) {
                writer.Write(this._lastMergedDate);
            }
            if (writer.ShouldSerialize(CustomClient.FolderPropertyMetadata)) {
                writer.Write(this._folder);
            }
            if (writer.ShouldSerialize(CustomClient.CustomPropertiesCollectionMetadata)) {
                // Collections are written through their public properties rather than their
                // backing fields, so any logic in those getters runs here.
                writer.Write(this.CustomProperties);
            }
            if (writer.ShouldSerialize(CustomClient.CustomActionsCollectionMetadata)) {
                writer.Write(this.CustomActions);
            }
            if (writer.ShouldSerialize(CustomClient.CustomCallbackFlowsCollectionMetadata)) {
                writer.Write(this.CustomCallbackFlows);
            }
            if (writer.ShouldSerialize(CustomClient.CustomStructuresCollectionMetadata)) {
                writer.Write(this.CustomStructures);
            }
            if (writer.ShouldSerialize(CustomClient.CustomEntitiesCollectionMetadata)) {
                writer.Write(this.CustomEntities);
            }
            if (writer.ShouldSerialize(CustomClient.ExtendedPropertiesCollectionMetadata)) {
                writer.Write(this.ExtendedProperties);
            }
            if (writer.ShouldSerialize(CustomClient.MetadataCollectionMetadata)) {
                writer.Write(this.Metadata);
            }
        }
        /// <summary>
        /// Restores scalar attributes after base loading. The image and implementation key are not
        /// read here; the key comes from LoadCriticalPropertyAttributes, and no loader shown here
        /// restores the image. Values go straight into the fields, bypassing the setters, and the
        /// method ends by marking the client initialized.
        /// </summary>
        public override void LoadPropertyAttributes(global::ServiceStudio.Serialization.IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            this._name = loader.GetString(CustomClient.NamePropertyMetadata);
            this._description = loader.GetString(CustomClient.DescriptionPropertyMetadata);
            this._createdBy = loader.GetString(CustomClient.CreatedByPropertyMetadata);
            this._lastModifiedBy = loader.GetString(CustomClient.LastModifiedByPropertyMetadata);
            // GetDateTime is keyed by metadata, like the string reads. The audit fields are
            // restored as the loader supplies them, with no validation.
            this._lastModifiedDate = loader.GetDateTime(CustomClient.LastModifiedDatePropertyMetadata);
            this._lastMergedBy = loader.GetString(CustomClient.LastMergedByPropertyMetadata);
            this._lastMergedDate = loader.GetDateTime(CustomClient.LastMergedDatePropertyMetadata);
            // The folder is resolved as a typed reference. The client itself is passed so the
            // loader can resolve the reference relative to this owner.
            this._folder = loader.LoadReference<global::ServiceStudio.Model.AbstractModelFolder>(this, CustomClient.FolderPropertyMetadata);
            IsInitialized = true;
        }
        /// <summary>
        /// Loads only the implementation key, through its own simple-attribute reader, separately
        /// from the other attributes. Code that needs the key before the full attribute load must
        /// depend on this method, not on LoadPropertyAttributes.
        /// </summary>
        public override void LoadCriticalPropertyAttributes(global::ServiceStudio.Serialization.IObjectSimpleAttributeReader loader) {
            base.LoadCriticalPropertyAttributes(loader);
            this._customObjectImplKey = loader.GetGuid(CustomClient.CustomObjectImplKeyPropertyMetadata);
        }
        /// <summary>
        /// Runs once per type. It builds the raw field accessors, then the property metadata, then
        /// the collection accessors and metadata, then the property-routed lambdas, and finally the
        /// descriptors. Every static readonly member declared above is assigned here and nowhere
        /// else.
        /// </summary>
        static CustomClient() {
            _nameGetter = ((global::ServiceStudio.Model.CustomClient obj) => obj._name);
            _nameSetter = ((global::ServiceStudio.Model.CustomClient obj, string val) => obj._name = val);
            _descriptionGetter = ((global::ServiceStudio.Model.CustomClient obj) => obj._description);
            _descriptionSetter = ((global::ServiceStudio.Model.CustomClient obj, string val) => obj._description = val);
            _imageGetter = ((global::ServiceStudio.Model.CustomClient obj) => obj._image);
            _imageSetter = ((global::ServiceStudio.Model.CustomClient obj, byte[] val) => obj._image = val);
            _customObjectImplKeyGetter = ((global::ServiceStudio.Model.CustomClient obj) => obj._customObjectImplKey);
            _customObjectImplKeySetter = ((global::ServiceStudio.Model.CustomClient obj, global::System.Guid val) => obj._customObjectImplKey = val);
            _createdByGetter = ((global::ServiceStudio.Model.CustomClient obj) => obj._createdBy);
            _createdBySetter = ((global::ServiceStudio.Model.CustomClient obj, string val) => obj._createdBy = val);
            _lastModifiedByGetter = ((global::ServiceStudio.Model.CustomClient obj) => obj._lastModifiedBy);
            _lastModifiedBySetter = ((global::ServiceStudio.Model.CustomClient obj, string val) => obj._lastModifiedBy = val);
            _lastModifiedDateGetter = ((global::ServiceStudio.Model.CustomClient obj) => obj._lastModifiedDate);
            _lastModifiedDateSetter = ((global::ServiceStudio.Model.CustomClient obj, global::System.DateTime val) => obj._lastModifiedDate = val);
            _lastMergedByGetter = ((global::ServiceStudio.Model.CustomClient obj) => obj._lastMergedBy);
            _lastMergedBySetter = ((global::ServiceStudio.Model.CustomClient obj, string val) => obj._lastMergedBy = val);
            _lastMergedDateGetter = ((global::ServiceStudio.Model.CustomClient obj) => obj._lastMergedDate);
            _lastMergedDateSetter = ((global::ServiceStudio.Model.CustomClient obj, global::System.DateTime val) => obj._lastMergedDate = val);
            _folderGetter = ((global::ServiceStudio.Model.CustomClient obj) => obj._folder);
            _folderSetter = ((global::ServiceStudio.Model.CustomClient obj, global::ServiceStudio.Model.AbstractModelFolder val) => obj._folder = val);
            // Each PropertyMetadata receives the property name, a second name string, a flag, an
            // empty default string, a run of flags and a trailing null. The same positional flags
            // differ between properties, so copying a line to add a property means checking each
            // position against the constructor.
            NamePropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
            DescriptionPropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
            ImagePropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata("Image", "Icon", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
            // Of the ten property metadata entries, only this one and CreatedBy pass false in the
            // third position, alongside Image.
            CustomObjectImplKeyPropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata("CustomObjectImplKey", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            CreatedByPropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedByPropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedDatePropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedByPropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedDatePropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            FolderPropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            // Collection accessors follow the same pattern as the scalar ones: direct field reads
            // and writes with no property logic.
            _customPropertiesGetter = ((global::ServiceStudio.Model.CustomClient obj) => obj._customProperties);
            _customPropertiesSetter = ((global::ServiceStudio.Model.CustomClient obj, global::ServiceStudio.Model.ISSSequence<global::ServiceStudio.Model.CustomProperty> val) => obj._customProperties = val);
            _customActionsGetter = ((global::ServiceStudio.Model.CustomClient obj) => obj._customActions);
            _customActionsSetter = ((global::ServiceStudio.Model.CustomClient obj, global::ServiceStudio.Model.ISSCollection<global::ServiceStudio.Model.CustomAction> val) => obj._customActions = val);
            _customCallbackFlowsGetter = ((global::ServiceStudio.Model.CustomClient obj) => obj._customCallbackFlows);
            _customCallbackFlowsSetter = ((global::ServiceStudio.Model.CustomClient obj, global::ServiceStudio.Model.ISSCollection<global::ServiceStudio.Model.Flows.CustomCallbackFlow> val) => obj._customCallbackFlows = val);
            _customStructuresGetter = ((global::ServiceStudio.Model.CustomClient obj) => obj._customStructures);
            _customStructuresSetter = ((global::ServiceStudio.Model.CustomClient obj, global::ServiceStudio.Model.ISSCollection<global::ServiceStudio.Model.CustomStructure> val) => obj._customStructures = val);
            _customEntitiesGetter = ((global::ServiceStudio.Model.CustomClient obj) => obj._customEntities);
            _customEntitiesSetter = ((global::ServiceStudio.Model.CustomClient obj, global::ServiceStudio.Model.ISSCollection<global::ServiceStudio.Model.CustomEntity> val) => obj._customEntities = val);
            _extendedPropertiesGetter = ((global::ServiceStudio.Model.CustomClient obj) => obj._extendedProperties);
            _extendedPropertiesSetter = ((global::ServiceStudio.Model.CustomClient obj, global::ServiceStudio.Model.ISSSequence<global::ServiceStudio.Model.ExtendedProperty> val) => obj._extendedProperties = val);
            _metadataGetter = ((global::ServiceStudio.Model.CustomClient obj) => obj._metadata);
            _metadataSetter = ((global::ServiceStudio.Model.CustomClient obj, global::ServiceStudio.Model.ISSSequence<global::ServiceStudio.Model.AbstractMetadata> val) => obj._metadata = val);
            // Each CollectionMetadata ties a CollectionIndex value and a display name to the
            // element kind type that follows. CustomStructures and CustomEntities also pass a
            // second name string, which the other collections leave null.
            CustomPropertiesCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(global::BridaNia.Model.Implementation.CollectionIndex.CustomProperties, "Properties", true, false, true, false, false, false, false, null, "All", false, typeof(ServiceStudio.Model.CustomProperty.Kind), false, false, false, false, false, false, false, false, false, false);
            CustomActionsCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(global::BridaNia.Model.Implementation.CollectionIndex.CustomActions, "Actions", true, false, false, false, true, true, false, null, "Logic", false, typeof(ServiceStudio.Model.CustomAction.Kind), false, false, false, false, false, false, false, false, false, false);
            CustomCallbackFlowsCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(global::BridaNia.Model.Implementation.CollectionIndex.CustomCallbackFlows, "ActionFlows", true, false, false, false, true, true, false, null, "All", false, typeof(ServiceStudio.Model.Flows.CustomCallbackFlow.Kind), false, false, false, false, false, false, false, false, false, false);
            CustomStructuresCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(global::BridaNia.Model.Implementation.CollectionIndex.CustomStructures, "Structures", true, true, false, false, true, true, false, "Structures", "Data", false, typeof(ServiceStudio.Model.CustomStructure.Kind), false, false, false, false, false, false, false, false, false, false);
            CustomEntitiesCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(global::BridaNia.Model.Implementation.CollectionIndex.CustomEntities, "Entities", true, true, false, false, true, true, false, "Entities", "Data", false, typeof(ServiceStudio.Model.CustomEntity.Kind), false, false, false, false, false, false, false, false, false, false);
            // ExtendedProperties and Metadata pass a null name and false in the next flag, unlike
            // the five named collections. Metadata alone uses AbstractMetadataKind and sets two
            // extra flags further along the list.
            ExtendedPropertiesCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(global::BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, null, false, false, true, false, false, false, false, null, "All", false, typeof(ServiceStudio.Model.ExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);
            MetadataCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(global::BridaNia.Model.Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(ServiceStudio.Model.AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
            // Unlike the raw accessors above, these locals route through the public members: the
            // name is written with SetName and the other setters use property assignment. The
            // descriptors built below therefore apply the same logic as ordinary code that edits
            // the model.
            global::System.Func<global::ServiceStudio.Model.CustomClient, string> nameGetteer = ((global::ServiceStudio.Model.CustomClient obj) => obj.Name);
            global::System.Action<global::ServiceStudio.Model.CustomClient, string> nameSetteer = ((global::ServiceStudio.Model.CustomClient obj, string val) => obj.SetName(val));
            global::System.Func<global::ServiceStudio.Model.CustomClient, string> descriptioneGetteer = ((global::ServiceStudio.Model.CustomClient obj) => obj.Description);
            global::System.Action<global::ServiceStudio.Model.CustomClient, string> descriptionSetteer = ((global::ServiceStudio.Model.CustomClient obj, string val) => obj.Description = val);
            global::System.Func<global::ServiceStudio.Model.CustomClient, byte[]> imaggeteer = ((global::ServiceStudio.Model.CustomClient obj) => obj.Image);
            global::System.Action<global::ServiceStudio.Model.CustomClient, byte[]> imaggeter = ((global::ServiceStudio.Model.CustomClient obj, byte[] val) => obj.Image = val);
            // Only a getter exists for the implementation key. The matching descriptor receives
            // null as its setter, so the key cannot be changed through the descriptor.
            global::System.Func<global::ServiceStudio.Model.CustomClient, global::System.Guid> customObjectImplKeteyGetteer = ((global::ServiceStudio.Model.CustomClient obj) => obj.CustomObjectImplKey);
            global::System.Func<global::ServiceStudio.Model.CustomClient, string> createdByGetteer = ((global::ServiceStudio.Model.CustomClient obj) => obj.CreatedBy);
            global::System.Action<global::ServiceStudio.Model.CustomClient, string> createdBySetteer = ((global::ServiceStudio.Model.CustomClient obj, string val) => obj.CreatedBy = val);
            global::System.Func<global::ServiceStudio.Model.CustomClient, string> lastModifiedByGetteer = ((global::ServiceStudio.Model.CustomClient obj) => obj.LastModifiedBy);
            global::System.Action<global::ServiceStudio.Model.CustomClient, string> lastModifiedBySetteer = ((global::ServiceStudio.Model.CustomClient obj, string val) => obj.LastModifiedBy = val);
            global::System.Func<global::ServiceStudio.Model.CustomClient, global::System.DateTime> lastModifiedDateGetteer = ((global::ServiceStudio.Model.CustomClient obj) => obj.LastModifiedDate);
            global::System.Action<global::ServiceStudio.Model.CustomClient, global::System.DateTime> lastModifiedDateSetteer = ((global::ServiceStudio.Model.CustomClient obj, global::System.DateTime val) => obj.LastModifiedDate = val);
            global::System.Func<global::ServiceStudio.Model.CustomClient, string> lastMergedByGetteer = ((global::ServiceStudio.Model.CustomClient obj) => obj.LastMergedBy);
            global::System.Action<global::ServiceStudio.Model.CustomClient, string> lastMergedBySetteer = ((global::ServiceStudio.Model.CustomClient obj, string val) => obj.LastMergedBy = val);
            global::System.Func<global::ServiceStudio.Model.CustomClient, global::System.DateTime> lastMergedDateGetteer = ((global::ServiceStudio.Model.CustomClient obj) => obj.LastMergedDate);
            global::System.Action<global::ServiceStudio.Model.CustomClient, global::System.DateTime> lastMergedDateSetteer = ((global::ServiceStudio.Model.CustomClient obj, global::System.DateTime val) => obj.LastMergedDate = val);
            global::System.Func<global::ServiceStudio.Model.CustomClient, global::ServiceStudio.Model.AbstractModelFolder> folderGetteer = ((global::ServiceStudio.Model.CustomClient obj) => obj.Folder);
            global::System.Action<global::ServiceStudio.Model.CustomClient, global::ServiceStudio.Model.AbstractModelFolder> folderSetteer = ((global::ServiceStudio.Model.CustomClient obj, global::ServiceStudio.Model.AbstractModelFolder val) => obj.Folder = val);
            // A descriptor combines a PropertyDescriptorInfo (property type, name, display label,
            // flags, and a default-value function that returns null), a selector returning the
            // static metadata, and the getter and setter lambdas. The selector ignores its
            // argument and always returns the same metadata object.
            NamePropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<global::ServiceStudio.Model.CustomClient>(new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, ((global::System.Func<global::ServiceStudio.Model.Interfaces.IObject, object>)((global::ServiceStudio.Model.Interfaces.IObject obj) => null)), null), ((global::System.Func<global::ServiceStudio.Model.CustomClient, global::ServiceStudio.Model.PropertyMetadata>)((global::ServiceStudio.Model.CustomClient o) => global::ServiceStudio.Model.CustomClient.NamePropertyMetadata)), nameGetteer, nameSetteer);
            DescriptionPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<global::ServiceStudio.Model.CustomClient>(new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, ((global::System.Func<global::ServiceStudio.Model.Interfaces.IObject, object>)((global::ServiceStudio.Model.Interfaces.IObject obj) => null)), null), ((global::System.Func<global::ServiceStudio.Model.CustomClient, global::ServiceStudio.Model.PropertyMetadata>)((global::ServiceStudio.Model.CustomClient o) => global::ServiceStudio.Model.CustomClient.DescriptionPropertyMetadata)), descriptioneGetteer, descriptionSetteer);
            // The icon descriptor also takes two label strings for the default and custom icon
            // choices, and reads and writes the raw byte array through the Image property.
            ImagePropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.IconPropertyDescriptor<global::ServiceStudio.Model.CustomClient>(new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.Image, "Image", "Icon", null, null, false, false, false, true, true, false, false, ((global::System.Func<global::ServiceStudio.Model.Interfaces.IObject, object>)((global::ServiceStudio.Model.Interfaces.IObject obj) => null)), null), ((global::System.Func<global::ServiceStudio.Model.CustomClient, global::ServiceStudio.Model.PropertyMetadata>)((global::ServiceStudio.Model.CustomClient o) => global::ServiceStudio.Model.CustomClient.ImagePropertyMetadata)), imaggeteer, imaggeter, "Default Icon", "Custom Icon");
            // The only descriptor whose default-value function returns a boxed default Guid
            // instead of null, and the only one built with a null setter. It is also the only one
            // that sets the first flag after the two nulls.
            CustomObjectImplKeyPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<global::ServiceStudio.Model.CustomClient, global::System.Guid>(new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.CustomObjectImplKey, "CustomObjectImplKey", "CustomObjectImplKey", null, null, true, false, false, false, false, false, false, ((global::System.Func<global::ServiceStudio.Model.Interfaces.IObject, object>)((global::ServiceStudio.Model.Interfaces.IObject obj) => ((object)(default(global::System.Guid))))), null), ((global::System.Func<global::ServiceStudio.Model.CustomClient, global::ServiceStudio.Model.PropertyMetadata>)((global::ServiceStudio.Model.CustomClient o) => global::ServiceStudio.Model.CustomClient.CustomObjectImplKeyPropertyMetadata)), customObjectImplKeteyGetteer, null);
            // Audit string descriptors take an extra trailing false argument that the DateTime
            // descriptors do not.
            CreatedByPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<global::ServiceStudio.Model.CustomClient>(new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, ((global::System.Func<global::ServiceStudio.Model.Interfaces.IObject, object>)((global::ServiceStudio.Model.Interfaces.IObject obj) => null)), null), ((global::System.Func<global::ServiceStudio.Model.CustomClient, global::ServiceStudio.Model.PropertyMetadata>)((global::ServiceStudio.Model.CustomClient o) => global::ServiceStudio.Model.CustomClient.CreatedByPropertyMetadata)), createdByGetteer, createdBySetteer, false);
            LastModifiedByPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<global::ServiceStudio.Model.CustomClient>(new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, ((global::System.Func<global::ServiceStudio.Model.Interfaces.IObject, object>)((global::ServiceStudio.Model.Interfaces.IObject obj) => null)), null), ((global::System.Func<global::ServiceStudio.Model.CustomClient, global::ServiceStudio.Model.PropertyMetadata>)((global::ServiceStudio.Model.CustomClient o) => global::ServiceStudio.Model.CustomClient.LastModifiedByPropertyMetadata)), lastModifiedByGetteer, lastModifiedBySetteer, false);
            // For the DateTime descriptors, the default-value function returns a boxed
            // default(DateTime), which is DateTime.MinValue, rather than null.
            LastModifiedDatePropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<global::ServiceStudio.Model.CustomClient>(new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, ((global::System.Func<global::ServiceStudio.Model.Interfaces.IObject, object>)((global::ServiceStudio.Model.Interfaces.IObject obj) => ((object)(default(global::System.DateTime))))), null), ((global::System.Func<global::ServiceStudio.Model.CustomClient, global::ServiceStudio.Model.PropertyMetadata>)((global::ServiceStudio.Model.CustomClient o) => global::ServiceStudio.Model.CustomClient.LastModifiedDatePropertyMetadata)), lastModifiedDateGetteer, lastModifiedDateSetteer);
            LastMergedByPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<global::ServiceStudio.Model.CustomClient>(new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, ((global::System.Func<global::ServiceStudio.Model.Interfaces.IObject, object>)((global::ServiceStudio.Model.Interfaces.IObject obj) => null)), null), ((global::System.Func<global::ServiceStudio.Model.CustomClient, global::ServiceStudio.Model.PropertyMetadata>)((global::ServiceStudio.Model.CustomClient o) => global::ServiceStudio.Model.CustomClient.LastMergedByPropertyMetadata)), lastMergedByGetteer, lastMergedBySetteer, false);
            LastMergedDatePropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<global::ServiceStudio.Model.CustomClient>(new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, ((global::System.Func<global::ServiceStudio.Model.Interfaces.IObject, object>)((global::ServiceStudio.Model.Interfaces.IObject obj) => ((object)(default(global::System.DateTime))))), null), ((global::System.Func<global::ServiceStudio.Model.CustomClient, global::ServiceStudio.Model.PropertyMetadata>)((global::ServiceStudio.Model.CustomClient o) => global::ServiceStudio.Model.CustomClient.LastMergedDatePropertyMetadata)), lastMergedDateGetteer, lastMergedDateSetteer);
            // The folder descriptor is typed to AbstractModelFolder, so it reads and writes the
            // reference through the Folder property rather than the raw _folder field.
            FolderPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.ModelObjectPropertyDescriptor<global::ServiceStudio.Model.CustomClient, global::ServiceStudio.Model.AbstractModelFolder>(new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.Folder, "Folder", "Folder", null, null, false, false, false, false, false, true, false, ((global::System.Func<global::ServiceStudio.Model.Interfaces.IObject, object>)((global::ServiceStudio.Model.Interfaces.IObject obj) => null)), null), ((global::System.Func<global::ServiceStudio.Model.CustomClient, global::ServiceStudio.Model.PropertyMetadata>)((global::ServiceStudio.Model.CustomClient o) => global::ServiceStudio.Model.CustomClient.FolderPropertyMetadata)), folderGetteer, folderSetteer);
        }
    }
}
