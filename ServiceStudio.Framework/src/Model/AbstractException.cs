/*
 * Models an abstract exception element that can be placed in a model folder and owns an ordered
 * sequence of metadata children. Runtime changes to the folder go through SetFolder, which takes
 * the write lock, records the field change, and moves this object from the old folder's referer
 * list to the new one before raising a property update. The metadata sequence starts as a shared
 * empty sequence and is replaced by a real one on the first AddChild or during load in
 * InitializeCollectionDuringLoad. Folder and Metadata are then carried through binary
 * serialization, XML save/load, merge, reference replacement and the property descriptor lists.
 * Overrides that act on the object call the base first, while lookup overrides handle their own
 * case and delegate the rest to the base.
 */
#pragma warning disable S1143

using System;
using System.Collections.Generic;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Scope;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Verify;
using ServiceStudio.Import;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.API;
using BridaNia.Model.Implementation;
using ModelFeature = BridaNia.MetaModel.ModelFeatures.ModelFeature;

using System.Linq;
using ServiceStudio.Merge;

namespace ServiceStudio.Model {

    public abstract partial class AbstractException : AbstractObject, BridaNia.Model.Logic.IException, IObjectWithModelFolder, IParent<AbstractMetadata>, ServiceStudio.Model.Interfaces.IReferer {
        /// <summary>
        /// Supplied by each concrete subclass; AbstractObjectKind returns this value, so it is the
        /// kind the rest of the model sees.
        /// </summary>
        public abstract global::ServiceStudio.Model.AbstractExceptionKind AbstractExceptionKind { get; }
        /// <summary>
        /// Null means the exception is in no folder. SetFolder keeps the folder's referer list in
        /// step, but the deserializer, LoadPropertyAttributes and CleanupReferences assign this
        /// field directly.
        /// </summary>
        private AbstractModelFolder _folder;
        /// <summary>
        /// Holds the shared empty sequence until a child is added or the collection is initialized
        /// during load. It is never left null, because the deserializer swaps a null read back to
        /// the empty sequence.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Per-instance cache filled on the first read of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
        /// <summary>
        /// These three lists are static, so every AbstractException instance shares them once they
        /// are built.
        /// </summary>
        private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
        private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;

        // Explicit BridaNia.Model.Logic.IException.Metadata implementation
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Logic.IException.Metadata {
            get {
                // The sequence is passed as a lambda over Metadata rather than as its current
                // value. The second lambda returns each AbstractMetadata unchanged, typed as
                // IMetadata.
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>
                    (
                        () => this.Metadata,
                        (c) => c
                    );
            }
        }

        // Explicit BridaNia.Model.Logic.IException.CreateMetadata implementation
        T BridaNia.Model.Logic.IException.CreateMetadata<T>(
            string name, string managedBy) {
            // managedBy is passed as the only element of the children array, and this exception is
            // passed as the parent of the new object.
            var children = new object[] { managedBy };
            var ret = ModelFactory.Create<T>(this, null, name, children);

            return ret;
        }

        /// <summary>
        /// Sealed, so no subclass can report a kind other than its AbstractExceptionKind.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind { get { return this.AbstractExceptionKind; } }

        /// <summary>
        /// Does nothing when the same folder is assigned again: it takes no lock, records no change
        /// and raises no event.
        /// </summary>
        private void SetFolder(AbstractModelFolder value, SetReason reason) {  
            
            if(!ReferenceEquals(_folder, value)) {
                EnterWriteLock();
                try {
                
                    // Only user edits through the Folder setter are validated. Merge and reference
                    // replacement skip validation, and the ref parameter lets ValidateFolderChange
                    // substitute another value.
                    if(reason == SetReason.PropertyChanged) {
                        ValidateFolderChange( ref value);
                    }
                
                    // Captured before the field is overwritten, so the old folder can still drop
                    // this object from its referers.
                    var previousValue = _folder;
                
                    // A change is recorded using the generic mechanism for references. 
                    // This ensures that we do proper rebind. 
                    // This implies that this opertation should never be deferred.
                    Operations.CreateChangeField( this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                    
                    _folder = value;
    
                    // Get rid of old owner fields, and install new ones.
                    // Order between this ops, and Create reference is important
                    // so that the correct sequence of deserialization events
                    // happens.
                                    
                    if ( _folder != null ) {
                        // The new folder gains this referer before the old one loses it. A move
                        // between two folders therefore never leaves the object unregistered with
                        // both.
                        _folder.AddReferer(this);           
                    }   
                    
                    if( previousValue != null ) {
                        previousValue.RemoveReferer(this);
                    }
                    // Raised while the write lock is still held.
                    OnPropertyUpdate(FolderPropertyMetadata);
                } finally {
                    // Runs in finally, so the lock is released even if validation or change
                    // recording throws.
                    ExitWriteLock();
                }                
            }        
        }          

        public AbstractModelFolder Folder {
            get { 
                return _folder;
            }
            set {
                // Every public assignment goes through validation, because it uses the
                // PropertyChanged reason.
                SetFolder(value, SetReason.PropertyChanged);
            }
        }

        #region Skip Validation
        /// <summary>
        /// Returns true unconditionally for every exception kind.
        /// </summary>
        public override bool SkipValidation { get { return true; } }
        #endregion

        #region Properties

        /// <summary>
        /// This collection defines the properties of this object.
        /// </summary>
        public override IEnumerable<Model.PropertyDescriptors.PropertyDescriptor> Properties {
            get {
                // Built once per instance from the base properties plus the Folder descriptor.
                // ToArray stores a fixed array, so the Concat is not evaluated again on later
                // reads.
                if(properties == null) {
                    properties = base.Properties.Concat(
                        new[] {
                            FolderPropertyDescriptor
                        }
                    )
                    .ToArray();
                }
                return properties;
            }
        }

        #endregion
        #region Access Properties by Name

        public override Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
            
            // Folder is matched by exact, case-sensitive name. Any other name, Metadata included,
            // is resolved by the base class.
            if(name == FolderPropertyDescriptor.Name)
                return FolderPropertyDescriptor;
            return base.GetPropertyByName(name);
            
        }
        #endregion

        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            // Adds no checks of its own beyond the base validation.
            base.ValidateProperties(addMessage);

        }
        #region Sequences

        /// <summary>
        /// The collection of elements defined with scope to this object.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata {
            get { return _metadata; }
            // The private setter records a change only when a different sequence instance is
            // assigned. AddChild uses it when Collections.Initialize replaces the empty sequence.
            private set { if(!ReferenceEquals(_metadata, value)) { Operations.CreateChangeField( this, _metadataGetter, _metadataSetter); _metadata = value; } }
        }
            
        #endregion
        #region Merge

        // When merging two objects with sequences, we must always execute MergeSequencesOrder
        // even if the host object is not zombie. Otherwise its possible to have zombie elements
        // on non-zombie sequences.
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();

            // The matched foreign object is cast directly, so it must also be an
            // AbstractException.
            var foreignAbstractException = (AbstractException) Match.ForeignObject;

            if( !Match.SkipProperty(CollectionIndex.Metadata) && this.Metadata != null ) {
                // The collection-moved event fires only when MergeOrderWith reports that the local
                // order actually changed.
                if(Metadata.MergeOrderWith(foreignAbstractException.Metadata)) {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
        }
        #endregion

        #region Scope
        public override bool AcceptsKindInCollection( CollectionIndex collectionIndex, AbstractObjectKind childKind) {

            if( collectionIndex == CollectionIndex.Metadata ) {
                    // A child must have a metadata kind and must also be allowed in this
                    // particular exception by the kind's own rule.
                    return childKind is AbstractMetadataKind
                        && childKind.IsAllowedIn(this);
            }

            return base.AcceptsKindInCollection( collectionIndex, childKind);
        }
        #endregion

        #region Collections

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {

            if( collectionIndex == CollectionIndex.Metadata ) {
                // Returns the raw field, so callers get the shared empty sequence when no child
                // has been added yet. skipUnloadedObjects is not consulted for this collection.
                return _metadata;
            }

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        internal override void InitializeCollectionDuringLoad( CollectionIndex collectionIndex, int capacity) {

            if( collectionIndex == CollectionIndex.Metadata ) {
                // With the feature flag on, the assertion also accepts a writable sequence if this
                // collection may contain system objects. Otherwise only the read-only empty
                // sequence is expected here.
                if( FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                } else {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                }
                // An empty sequence is simply replaced by one sized to the requested capacity.
                if(Collections.IsEmpty(_metadata)) {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>( this, MetadataCollectionMetadata, capacity );
                } else {
                    // A non-empty sequence at load time may hold only system-structure items, and
                    // they are copied in first. For example, 3 system items and a capacity of 5
                    // give a new sequence with capacity 8.
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                    var prevSequence = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>( this, MetadataCollectionMetadata, capacity + prevSequence.Count);
                    _metadata.AddAll(prevSequence);
                }
                return;
            }

            base.InitializeCollectionDuringLoad( collectionIndex, capacity);
        }
        #endregion

        #region Collection

        public override bool ChildCollectionIsEmpty( CollectionIndex collectionIndex) {

            if( collectionIndex == CollectionIndex.Metadata ) {
                // Reads through Metadata, so the shared empty sequence counts as empty.
                return Collections.IsEmpty(this.Metadata);
            }

            return base.ChildCollectionIsEmpty( collectionIndex);
        }

        #endregion

        #region Parent

        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {

            // Both the lazy creation of the sequence and the insertion happen inside the
            // scope-cache wrapper. The isLazyLoading flag from the caller is passed through
            // unchanged.
            OwnerESpace.DoModelChangeAffectingScopeCaches(
                isLazyLoading,
                () => { this.Metadata = Collections.Initialize(this.Metadata, this, MetadataCollectionMetadata); 
                    
                    // Collections.Initialize returns a real sequence in place of the shared empty
                    // one on the first add. The result of Add is checked by AndCheckResult.
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.Metadata.Add(child));
                });

            // The child hook runs before the collection-update event, which is the reverse of the
            // order RemoveChild uses.
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {

            // The index is taken before removal, asserted by AndCheckResult, and then handed to
            // OnAfterChildRemoved so handlers know where the child used to sit.
            int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult( this.Metadata.IndexOf(child ));

            // Removal is never marked as lazy loading.
            OwnerESpace.DoModelChangeAffectingScopeCaches(
                false,
                () => { this.Metadata.RemoveAt(indexInParent); 
                });

            // The collection-update event fires first, and the child hook follows with the former
            // index.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {

            // The original change metadata, its owner and the change-tracking flag are forwarded
            // unchanged to the collection update.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {

            // Every metadata child lives in the same single collection, so the child argument is
            // not inspected.
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {

            return this.Metadata;
        }

        #endregion

        #region Other  
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {

            // Any metadata kind maps to the Metadata collection. Other kinds are resolved by the
            // base class.
            if( kind is AbstractMetadataKind ) {
                return MetadataCollectionMetadata;
            }

            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion

        #region Property descriptor for property "Folder"

        /// <summary>
        /// These raw accessors are handed to Operations.CreateChangeField. They read and write the
        /// field directly, bypassing SetFolder and its referer bookkeeping.
        /// </summary>
        private static readonly Func<AbstractException, AbstractModelFolder> _folderGetter = obj => obj._folder;
        private static readonly Action<AbstractException, AbstractModelFolder> _folderSetter = (obj, val) => obj._folder = val;

        public static readonly PropertyMetadata FolderPropertyMetadata = 
            new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true);

        /// <summary>
        /// The descriptor's getter and setter go through the Folder property, so writes made via
        /// the descriptor get PropertyChanged validation in SetFolder.
        /// </summary>
        public static readonly Model.PropertyDescriptors.ModelObjectPropertyDescriptor<AbstractException, AbstractModelFolder> FolderPropertyDescriptor =
            new Model.PropertyDescriptors.ModelObjectPropertyDescriptor<AbstractException, AbstractModelFolder>(
                new Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.Reference,
                    name:                 "Folder",
                    displayName:          "Folder",
                    null,
                    null,
                    false,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    obj => null,
                    null),
                o => FolderPropertyMetadata,
                obj => { return obj.Folder; },
                (obj,val) => {obj.Folder = val;});
        #endregion

        #region Property descriptor for property "Metadata"


        public static readonly CollectionMetadata MetadataCollectionMetadata =
            new CollectionMetadata(
                    CollectionIndex.Metadata,
                    null,                       // CSharpPropertyName
                    false,                      // IsMandatory
                    false,                      // IsAutogenerated
                    true,                       // IsAggregation
                    false,                      // IsPrivate
                    false,                      // IsInternal
                    false,                      // IsComplex
                    false,                      // IsReadOnly
                    null,                       // Behavior
                    "All",                      // PluralName
                    false,                      // IsKindDependent
                    typeof(AbstractMetadataKind), // FixedType
                    false,                      // IsIgnored
                    true,                       // IsSSSequence
                    false,                      // IsExtensible
                    false,                       // IsIndexable
                    true, // BreakExtensions
                    false, // ConstantLength
                    false,                      // ChangeTrackingIsMerged
                    false,                      // IsNonServerCollection
                    false                       // IsNeverServerCollection
                );


        /// <summary>
        /// Used by the Metadata private setter when it records a sequence replacement.
        /// </summary>
        private static readonly Func<AbstractException, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<AbstractException, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
        #endregion

        /// <summary>
        /// Adds no scope entries beyond those of AbstractObjectScopeCache. Owner only retypes the
        /// base owner.
        /// </summary>
        protected class AbstractExceptionScopeCache : AbstractObjectScopeCache {

            new private AbstractException Owner { get { return (AbstractException)owner; } }

            public AbstractExceptionScopeCache(AbstractException owner) : base(owner) { }

            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        protected class AbstractExceptionScopeEntry : AbstractObjectScopeEntry {

            /// <summary>
            /// Retypes OwnerObject as AbstractException. The cast throws if the owner is any other
            /// type.
            /// </summary>
            new private AbstractException Owner { get { return (AbstractException)OwnerObject; } }

            public AbstractExceptionScopeEntry(ScopeEntry parent, AbstractObject context, AbstractException owner)
                : base(parent, context, owner) { }
        }

        #region Child constructors

        protected AbstractException(AbstractObject parent) : base( parent) {

            // Resets the field to the shared empty sequence for objects created under a parent.
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            // The write lock is taken and released around an empty body.
            EnterWriteLock();
            try
            {
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Unlike the parent constructors, this key-only constructor does not touch the write lock.
        /// </summary>
        protected AbstractException(BridaNia.ObjectKeys.ObjectKey key) : base(key) {

            _metadata = Collections.EmptySequence<AbstractMetadata>();

            // CallAllInstanceInitializers is done by ModelFactory.
        }

        protected internal AbstractException( AbstractObject parent,  BridaNia.ObjectKeys.ObjectKey key) : base(parent, key) {

            _metadata = Collections.EmptySequence<AbstractMetadata>();

            EnterWriteLock();
            try
            {               
                // CallAllInstanceInitializers is done by ModelFactory.
            } finally {
                ExitWriteLock();
            }

        }
        #endregion

        #region Deserialization constructors

        protected AbstractException( IUndoDeserializer reader) : base( reader) {
            
            // Set to empty first, so the field holds a valid sequence before the reads below.
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            // Fields are read in the same order Serialize writes them: base state, then the
            // folder, then the metadata sequence. The folder is assigned directly, so no referer
            // is registered here.
            reader.Read( out _folder);

            reader.Read( out _metadata);
            // A null sequence from the reader becomes the shared empty sequence, which keeps the
            // never-null rule.
            if( _metadata == null) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }
        #endregion   

        #region Serialization
        public override void Serialize(IBinarySerializer writer) {

            base.Serialize(writer);

            // Each member is written only when the writer's ShouldSerialize check allows it.
            if( writer.ShouldSerialize(FolderPropertyMetadata)) {
                writer.Write( _folder);            
            }

            if( writer.ShouldSerialize(MetadataCollectionMetadata)) {
                writer.Write(this.Metadata);
            }
        }
        #endregion

        #region Save attributes
        
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {

            base.LoadPropertyAttributes( loader);

            // Assigned directly, without SetFolder, so loading records no change, updates no
            // referer list and raises no event.
            _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }
            
        public override void SavePropertyAttributes(IXmlSerializer saver) {

            base.SavePropertyAttributes(saver);

            // The reference is written only when the saver's ShouldSave check allows it.
            if( saver.ShouldSave(this, FolderPropertyMetadata)) {

                saver.SaveReference(this, FolderPropertyMetadata, null, (_folder == null) ? null : _folder);
            }
        }
            
        #endregion

        #region Load and Save child elements
        protected override void InnerLoadChildren(IXmlDeserializer loader) {

            base.InnerLoadChildren(loader);

            // Children are loaded into the Metadata collection only when the loader accepts that
            // collection.
            if(loader.ShouldLoad(MetadataCollectionMetadata)) {
                loader.LoadChildren( this, CollectionIndex.Metadata);
            }
        }

        public override void SaveChildren(IXmlSerializer saver) {

            base.SaveChildren(saver);

            if(saver.ShouldSave(this, MetadataCollectionMetadata)) {
                // The current count is passed alongside the sequence being saved.
                saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
            }
        }
        #endregion

        #region Change tracking
            
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
            base.ReplaceReferences(previousObject, newObject);

            // Acts only when the replaced object is the current folder. If newObject is not an
            // AbstractModelFolder, the as-cast yields null and the folder is cleared through
            // SetFolder without validation.
            if(_folder != null && ReferenceEquals(previousObject, _folder)) {
                var newAbstractModelFolder = newObject as AbstractModelFolder;
                SetFolder(newAbstractModelFolder, SetReason.ReferenceReplaced);
            }
        }
            
        // since the change is performed directly using the generic mechanism for references
        // there is no need to rebind fields here.
        public override void CleanupReferences(AbstractObject previousObject) {
            base.CleanupReferences(previousObject);

            // The field is cleared directly, with no change record and no referer update. The
            // assertion requires that change tracking is off when this runs.
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
            
            if(_folder != null && ReferenceEquals( previousObject, _folder)) {
                _folder = null;
            }
        }
        #endregion

        #region Export References
        
        public override IEnumerable<AbstractObject> ReferedObjects {
            get {
                // Yields the base references first, then the folder when one is set.
                foreach(var child in base.ReferedObjects) {
                    yield return child;
                }
                if(_folder != null) {
                    yield return _folder;
                }
            }
        }
        #endregion

        

        #region Merge
        protected override void CallEventsForMergedProperties( Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties( wasSet);

            // The Folder update fires only when the merge reports that the property was set.
            if( wasSet(FolderPropertyMetadata)) OnPropertyUpdate(FolderPropertyMetadata);
        }

        internal override void MergeRegularProperties( HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties( skippedProperties);
                        
            var ownerAbstractExceptionObj = (AbstractException) Match.ForeignObject;

            #region Folder 
            // A skipped Folder is added to the caller's set and left unchanged.
            if( Match.SkipProperty(FolderPropertyMetadata) ) {
                skippedProperties.Add(FolderPropertyMetadata);
            }
            else {
                var foreignFolder = ownerAbstractExceptionObj.Folder;
                // The foreign folder is mapped to its local counterpart. A null foreign folder
                // stays null, and a zombie local counterpart is treated as no folder.
                var foreignFolderAsLocal = (foreignFolder == null) ? null : (AbstractModelFolder) MatchTree.ForeignToLocal(foreignFolder);
                if( foreignFolderAsLocal != null && foreignFolderAsLocal.IsZombie ) {
                    foreignFolderAsLocal = null;
                }

                // The Merge reason skips ValidateFolderChange but still updates both referer lists
                // and raises the property update.
                SetFolder( foreignFolderAsLocal, SetReason.Merge);
            }
            #endregion            
        }
        #endregion

        #region Merge and import refresh "state" implementation

        // This is a bruteforce implementation that doesn't do meaningfull comparisions.
        // It still relies on our aggregate semantic to automatically refresh the model.

        protected override void InnerRefreshState( RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.InnerRefreshState( reason, wasSet, additionalDataGetter);
            // The Folder value is coerced only after an import or a merge refresh. Other refresh
            // reasons do only the base work.
            if( reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject ) {                
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        /// <summary>
        /// Exposes the same static metadata through the IObjectWithModelFolder interface.
        /// </summary>
        BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata { get { return FolderPropertyMetadata; } }

        /// <summary>
        /// The folder serves as the parent in custom views, and it is null when the exception has
        /// no folder.
        /// </summary>
        public override AbstractObject CustomViewParent { get { return Folder; } }
            
        #endregion

        #region GetDisplayName

        public override string GetDisplayNameUsedInReference(AbstractObject referer) {

            // For example, a folder displayed as "Errors" and a base name "Timeout" give
            // "Errors\Timeout". Without a folder, only the base name is returned.
            if( Folder != null) {
                return $"{Folder.DisplayName}\\{base.GetDisplayNameUsedInReference(referer)}";
            } else {
                return base.GetDisplayNameUsedInReference(referer);
            }
        }
        #endregion

        #region Properties

                    #region Specific properties
        protected override List<Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
            get {
                // Built once for all instances: the Folder descriptor followed by a wrapper over
                // the Metadata children collection.
                if(specificProperties == null) {
                    specificProperties = new List<Model.PropertyDescriptors.IPropertyDescriptor>()
                    { FolderPropertyDescriptor
                     , new Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(
                           CollectionIndex.Metadata           // OwnerCollectionIndex
                           , "Metadata"          // CSharpPropertyName
                          )
                   };
                }
                return specificProperties;
            }
        }
        #endregion

        #region Property Collection
        protected override List<Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
            get {
                // Locks on the type object so the shared static lists are built once across
                // threads. inheritedProperties is always an empty list here, so the result is the
                // specific properties reordered by CustomizePropertiesOrder.
                lock(typeof(AbstractException)) {
                    if(inheritedProperties == null) {
                        inheritedProperties = new List<Model.PropertyDescriptors.IPropertyDescriptor>();
                    }

                    if(propertyCollection == null) {
                        propertyCollection = new List<Model.PropertyDescriptors.IPropertyDescriptor>();                        
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);

                        CustomizePropertiesOrder( propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        #endregion

        #region Model Features

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, Model.PropertyDescriptors.PropertyDescriptor> addUsage) {

            base.InnerAddModelFeaturesUsages( addUsage);

            // The ElementsMetadata usage is added once if any child kind has a null ModelFeature
            // or one different from ElementsMetadata. With no metadata children, nothing is added.
            if(this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) {
                addUsage( ModelFeatures.ModelFeatures.ElementsMetadata, null);       
            }
        }

        #endregion
        #endregion


    }
}

#pragma warning restore S1143
