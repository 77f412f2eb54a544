/*
 * Builds, persists and tracks references for a ReferenceEntity. It writes and reads the entity's
 * state as a binary undo stream, and loads and saves it as XML attributes plus child collections.
 * Every load, save and reference method calls the base class first and then handles this class's
 * own fields in a fixed order, so the undo constructor reads fields in the same sequence that
 * Serialize writes them. Five single-object references (identifier, label, order-by, is-active and
 * folder) are handled side by side in ReplaceReferences, CleanupReferences and ReferedObjects, so
 * a new reference field belongs in each of them. The attribute, index and static-record
 * collections start as empty instances in every constructor and are reset to empty when
 * deserialization yields null, so other members can enumerate them without null checks.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Types;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStudio.Import;
using BridaNia.Model.Data;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Aggregates;
using IDataSource = ServiceStudio.Model.Interfaces.IDataSource;

namespace ServiceStudio.Model {

    /// <summary>This is an object representing a Entity from another eSpace</summary>
    public sealed partial class ReferenceEntity : AbstractEntity, IUserVisibleReferenceElement, IDataSource {

        #region Overloads for Standard Instantiation

        /// <summary>
        /// The cast to IParent&lt;ReferenceEntity&gt; makes overload resolution choose the public
        /// IParent constructor below, because a constructor cannot chain to itself. If parent does
        /// not implement that interface, the cast throws InvalidCastException at runtime.
        /// </summary>
        public ReferenceEntity(Reference parent, string name, ObjectKey originalKey, string originalName, bool isStaticEntity, bool isClientEntity) : this((IParent<ReferenceEntity>)parent, name, originalKey, originalName, isStaticEntity, isClientEntity) { }

        #endregion

        #region Standard Instantiation
        //Constructor for Weak references
        private ReferenceEntity(ObjectKey key) : base(key) {
            _attributes = Collections.EmptySequence<ReferenceEntityAttribute>();
            _entityIndices = Collections.EmptyCollection<ReferenceEntityIndex>();
            _staticRecords = Collections.EmptyCollection<ReferenceStaticRecord>();
        }

        /// <summary>
        /// Creates a new entity under its parent. The collections are filled before the write lock
        /// is taken. Name, original key, original name and the OnAfterInit hook are then applied
        /// inside the lock, and the finally block releases the lock even when one of these steps
        /// throws.
        /// </summary>
        public ReferenceEntity(IParent<ReferenceEntity> parent, string name, ObjectKey originalKey, string originalName, bool isStaticEntity, bool isClientEntity)
            : base(parent.AsAbstractObject, isStaticEntity, isClientEntity) {
            _attributes = Collections.EmptySequence<ReferenceEntityAttribute>();
            _entityIndices = Collections.EmptyCollection<ReferenceEntityIndex>();
            _staticRecords = Collections.EmptyCollection<ReferenceStaticRecord>();
            EnterWriteLock();
            try {
                SetName(name);
                OriginalKey = originalKey;
                OriginalName = originalName;
                // OnAfterInit runs last, after the name and original key and name are set, so the
                // hook sees a fully named object.
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        #endregion

        #region Undo/Redo serialization
        /// <summary>
        /// Rebuilds an entity from an undo stream. Fields are read unconditionally in the order
        /// Serialize writes them: scalars and references, then original key and name, the two
        /// hashes, the folder, and finally the collections. Adding, removing or reordering a field
        /// in one of the two methods needs the same change in the other. The empty collections
        /// assigned first are overwritten by the reads further down.
        /// </summary>
        public ReferenceEntity(IUndoDeserializer reader) : base(reader) {
            _attributes = Collections.EmptySequence<ReferenceEntityAttribute>();
            _entityIndices = Collections.EmptyCollection<ReferenceEntityIndex>();
            _staticRecords = Collections.EmptyCollection<ReferenceStaticRecord>();
            ((IBinaryDeserializer)reader).Read(out _name);
            ((IBinaryDeserializer)reader).Read(out _identifier);
            ((IBinaryDeserializer)reader).Read(out _label);
            ((IBinaryDeserializer)reader).Read(out _orderBy);
            ((IBinaryDeserializer)reader).Read(out _isActive);
            ((IBinaryDeserializer)reader).Read(out _hidden);
            ((IBinaryDeserializer)reader).Read(out _originalShowTenantIdentifier);
            ((IBinaryDeserializer)reader).Read(out _logicalDatabase);
            ((IBinaryDeserializer)reader).Read(out _supportsNulls);
            ((IBinaryDeserializer)reader).Read(out _sourceCodeExcluded);
            ((IBinaryDeserializer)reader).Read(out _createdBy);
            ((IBinaryDeserializer)reader).Read(out _lastModifiedBy);
            ((IBinaryDeserializer)reader).Read(out _lastModifiedDate);
            ((IBinaryDeserializer)reader).Read(out _lastMergedBy);
            ((IBinaryDeserializer)reader).Read(out _lastMergedDate);
            ((IBinaryDeserializer)reader).Read(out _originalKey);
            ((IBinaryDeserializer)reader).Read(out _originalName);
            ((IBinaryDeserializer)reader).Read(out _fullSignatureHash);
            ((IBinaryDeserializer)reader).Read(out _compatibilitySignatureHash);
            ((IBinaryDeserializer)reader).Read(out _folder);
            ((IBinaryDeserializer)reader).Read(out _attributes);
            // A null attribute sequence read from the stream becomes an empty one, which keeps the
            // rule that this collection is never null.
            if (_attributes == null) {
                _attributes = Collections.EmptySequence<ReferenceEntityAttribute>();
            }
            ((IBinaryDeserializer)reader).Read(out _entityIndices);
            // Same null-to-empty rule for entity indices.
            if (_entityIndices == null) {
                _entityIndices = Collections.EmptyCollection<ReferenceEntityIndex>();
            }
            ((IBinaryDeserializer)reader).Read(out _sampleRecord);
            ((IBinaryDeserializer)reader).Read(out _staticRecords);
            // Same null-to-empty rule for static records. The sample record, read just above, gets
            // no such replacement and may stay null.
            if (_staticRecords == null) {
                _staticRecords = Collections.EmptyCollection<ReferenceStaticRecord>();
            } 
        }


        /// <summary>
        /// Writes base state first, then each of this class's fields only when the writer's
        /// ShouldSerialize accepts its metadata. Scalars and references are written from the
        /// backing fields, while the four collections are written through their properties.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ShouldSerialize(NamePropertyMetadata)) {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(IdentifierPropertyMetadata)) {
                writer.Write(_identifier);
            }
            if (writer.ShouldSerialize(LabelPropertyMetadata)) {
                writer.Write(_label);
            }
            if (writer.ShouldSerialize(OrderByPropertyMetadata)) {
                writer.Write(_orderBy);
            }
            if (writer.ShouldSerialize(IsActivePropertyMetadata)) {
                writer.Write(_isActive);
            }
            if (writer.ShouldSerialize(HiddenPropertyMetadata)) {
                writer.Write(_hidden);
            }
            if (writer.ShouldSerialize(OriginalShowTenantIdentifierPropertyMetadata)) {
                writer.Write(_originalShowTenantIdentifier);
            }
            if (writer.ShouldSerialize(LogicalDatabasePropertyMetadata)) {
                writer.Write(_logicalDatabase);
            }
            if (writer.ShouldSerialize(SupportsNullsPropertyMetadata)) {
                writer.Write(_supportsNulls);
            }
            if (writer.ShouldSerialize(SourceCodeExcludedPropertyMetadata)) {
                writer.Write(_sourceCodeExcluded);
            }
            if (writer.ShouldSerialize(CreatedByPropertyMetadata)) {
                writer.Write(_createdBy);
            }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) {
                writer.Write(_lastModifiedBy);
            }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) {
                writer.Write(_lastModifiedDate);
            }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) {
                writer.Write(_lastMergedBy);
            }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) {
                writer.Write(_lastMergedDate);
            }
            if (writer.ShouldSerialize(OriginalKeyPropertyMetadata)) {
                writer.Write(_originalKey);
            }
            if (writer.ShouldSerialize(OriginalNamePropertyMetadata)) {
                writer.Write(_originalName);
            }
            if (writer.ShouldSerialize(FullSignatureHashPropertyMetadata)) {
                writer.Write(_fullSignatureHash);
            }
            if (writer.ShouldSerialize(CompatibilitySignatureHashPropertyMetadata)) {
                writer.Write(_compatibilitySignatureHash);
            }
            if (writer.ShouldSerialize(FolderPropertyMetadata)) {
                writer.Write(_folder);
            }
            // The collections come last, matching the order in which the undo constructor reads
            // them.
            if (writer.ShouldSerialize(AttributesCollectionMetadata)) {
                writer.Write(Attributes);
            }
            if (writer.ShouldSerialize(EntityIndicesCollectionMetadata)) {
                writer.Write(EntityIndices);
            }
            if (writer.ShouldSerialize(SampleRecordCollectionMetadata)) {
                writer.Write(SampleRecord);
            }
            if (writer.ShouldSerialize(StaticRecordsCollectionMetadata)) {
                writer.Write(StaticRecords);
            }
        }
        #endregion


        #region Xml Serialization

        #region Attribute Loading/Saving

        /// <summary>
        /// Reads this entity's own XML attributes after the base class. Plain values use typed
        /// getters, while the four attribute links and the folder go through LoadReference with
        /// this entity as owner. The original key is not read here, because
        /// LoadCriticalPropertyAttributes handles it.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            _name = loader.GetString(NamePropertyMetadata);
            _identifier = loader.LoadReference<ReferenceEntityAttribute>(this, IdentifierPropertyMetadata);
            _label = loader.LoadReference<ReferenceEntityAttribute>(this, LabelPropertyMetadata);
            _orderBy = loader.LoadReference<ReferenceEntityAttribute>(this, OrderByPropertyMetadata);
            _isActive = loader.LoadReference<ReferenceEntityAttribute>(this, IsActivePropertyMetadata);
            _hidden = loader.GetBoolean(HiddenPropertyMetadata);
            _originalShowTenantIdentifier = loader.GetBoolean(OriginalShowTenantIdentifierPropertyMetadata);
            _logicalDatabase = loader.GetString(LogicalDatabasePropertyMetadata);
            _supportsNulls = loader.GetBoolean(SupportsNullsPropertyMetadata);
            _sourceCodeExcluded = loader.GetBoolean(SourceCodeExcludedPropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _originalName = loader.GetString(OriginalNamePropertyMetadata);
            _fullSignatureHash = loader.GetGuid(FullSignatureHashPropertyMetadata);
            _compatibilitySignatureHash = loader.GetGuid(CompatibilitySignatureHashPropertyMetadata);
            _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }
        /// <summary>
        /// Reads only the original key, after the base class's critical attributes, and apart from
        /// the ordinary attribute load above.
        /// </summary>
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader) {
            base.LoadCriticalPropertyAttributes(loader);
            _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }
        /// <summary>
        /// Mirrors LoadPropertyAttributes and writes each property only when ShouldSave(this, ...)
        /// allows it. References go through SaveReference and values through AddAttribute. The
        /// original key is saved here together with the other attributes, even though
        /// LoadCriticalPropertyAttributes is what loads it.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata)) {
                saver.AddAttribute(NamePropertyMetadata, _name);
            }
            if (saver.ShouldSave(this, IdentifierPropertyMetadata)) {
                saver.SaveReference(this, IdentifierPropertyMetadata, null, _identifier);
            }
            if (saver.ShouldSave(this, LabelPropertyMetadata)) {
                saver.SaveReference(this, LabelPropertyMetadata, null, _label);
            }
            if (saver.ShouldSave(this, OrderByPropertyMetadata)) {
                saver.SaveReference(this, OrderByPropertyMetadata, null, _orderBy);
            }
            if (saver.ShouldSave(this, IsActivePropertyMetadata)) {
                saver.SaveReference(this, IsActivePropertyMetadata, null, _isActive);
            }
            if (saver.ShouldSave(this, HiddenPropertyMetadata)) {
                saver.AddAttribute(HiddenPropertyMetadata, _hidden);
            }
            if (saver.ShouldSave(this, OriginalShowTenantIdentifierPropertyMetadata)) {
                saver.AddAttribute(OriginalShowTenantIdentifierPropertyMetadata, _originalShowTenantIdentifier);
            }
            if (saver.ShouldSave(this, LogicalDatabasePropertyMetadata)) {
                saver.AddAttribute(LogicalDatabasePropertyMetadata, _logicalDatabase);
            }
            if (saver.ShouldSave(this, SupportsNullsPropertyMetadata)) {
                saver.AddAttribute(SupportsNullsPropertyMetadata, _supportsNulls);
            }
            if (saver.ShouldSave(this, SourceCodeExcludedPropertyMetadata)) {
                saver.AddAttribute(SourceCodeExcludedPropertyMetadata, _sourceCodeExcluded);
            }
            if (saver.ShouldSave(this, CreatedByPropertyMetadata)) {
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) {
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) {
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) {
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
            // This is the one AddAttribute call in this method that passes an extra true argument.
            // The saver defines what that argument does.
            if (saver.ShouldSave(this, OriginalKeyPropertyMetadata)) {
                saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
            }
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata)) {
                saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
            }
            if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata)) {
                saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash);
            }
            if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata)) {
                saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash);
            }
            if (saver.ShouldSave(this, FolderPropertyMetadata)) {
                saver.SaveReference(this, FolderPropertyMetadata, null, _folder);
            }
        }
        #endregion

        #region Children Loading/Saving
        /// <summary>
        /// Loads each child collection by its metadata index, after the base class's children,
        /// whenever the loader's ShouldLoad accepts that collection.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(AttributesCollectionMetadata)) {
                loader.LoadChildren(this, AttributesCollectionMetadata.Index);
            }
            if (loader.ShouldLoad(EntityIndicesCollectionMetadata)) {
                loader.LoadChildren(this, EntityIndicesCollectionMetadata.Index);
            }
            if (loader.ShouldLoad(SampleRecordCollectionMetadata)) {
                loader.LoadChildren(this, SampleRecordCollectionMetadata.Index);
            }
             if (loader.ShouldLoad(StaticRecordsCollectionMetadata)) {
                loader.LoadChildren(this, StaticRecordsCollectionMetadata.Index);
            }            
        }

        /// <summary>
        /// Writes the child collections after the base children. Attributes keep their sequence
        /// order. Entity indices and static records are sorted by OriginalKey, so the saved XML
        /// does not depend on how those collections enumerate: indices with keys B then A are
        /// written A, B. The count passed with each collection is taken from the unsorted
        /// collection, which holds the same number of items.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, AttributesCollectionMetadata)) {
                saver.SaveChildren(this, AttributesCollectionMetadata, Attributes, Attributes.Count);
            }
            if (saver.ShouldSave(this, EntityIndicesCollectionMetadata)) {
                saver.SaveChildren(this, EntityIndicesCollectionMetadata, EntityIndices.OrderBy(o => o.OriginalKey), EntityIndices.Count);
            }
            if (saver.ShouldSave(this, SampleRecordCollectionMetadata)) {
                // The sample record is saved as a single child, not as a list.
                saver.SaveChild(this, SampleRecordCollectionMetadata, SampleRecord);
            }
            if (saver.ShouldSave(this, StaticRecordsCollectionMetadata) ) {                
                saver.SaveChildren(this, StaticRecordsCollectionMetadata, StaticRecords.OrderBy(o => o.OriginalKey), StaticRecords.Count);
            }
        }
        #endregion

        #region Reference Cleanup and Simulation
        /// <summary>
        /// Redirects each of the five single references that pointed to previousObject. It goes
        /// through the setters with SetReason.ReferenceReplaced instead of assigning the fields.
        /// Because of the as casts, a newObject of the wrong type becomes null, so the matching
        /// reference is cleared instead of replaced. The checks are independent: an object that is
        /// both identifier and label gets both references updated.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
            base.ReplaceReferences(previousObject, newObject);
            if (_identifier != null && previousObject == _identifier) {
                ReferenceEntityAttribute value = newObject as ReferenceEntityAttribute;
                SetIdentifier(value, SetReason.ReferenceReplaced);
            }
            if (_label != null && previousObject == _label) {
                ReferenceEntityAttribute value = newObject as ReferenceEntityAttribute;
                SetLabel(value, SetReason.ReferenceReplaced);
            }
            if (_orderBy != null && previousObject == _orderBy) {
                ReferenceEntityAttribute value = newObject as ReferenceEntityAttribute;
                SetOrderBy(value, SetReason.ReferenceReplaced);
            }
            if (_isActive != null && previousObject == _isActive) {
                ReferenceEntityAttribute value = newObject as ReferenceEntityAttribute;
                SetIsActive(value, SetReason.ReferenceReplaced);
            }
            if (_folder != null && previousObject == _folder) {
                AbstractModelFolder value = newObject as AbstractModelFolder;
                SetFolder(value, SetReason.ReferenceReplaced);
            }
        }
        /// <summary>
        /// Drops references to previousObject by assigning null directly to the fields, without the
        /// setters that ReplaceReferences uses.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject) {
            base.CleanupReferences(previousObject);
            // Asserts that change tracking on the owning eSpace is off while the fields are
            // cleared directly.
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
            if (_identifier != null && previousObject == _identifier) {
                _identifier = null;
            }
            if (_label != null && previousObject == _label) {
                _label = null;
            }
            if (_orderBy != null && previousObject == _orderBy) {
                _orderBy = null;
            }
            if (_isActive != null && previousObject == _isActive) {
                _isActive = null;
            }
            if (_folder != null && previousObject == _folder) {
                _folder = null;
            }
        }
        /// <summary>
        /// Yields lazily, on each enumeration. It returns the base references first, then each
        /// non-null single reference in field order, so an entity with only its folder set adds
        /// exactly one item to the base list. Child collections and the sample record are not
        /// yielded here.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects {
            get {
                foreach (AbstractObject obj2 in base.ReferedObjects) {
                    yield return obj2;
                }
                if (_identifier != null) {
                    yield return _identifier;
                }
                if (_label != null) {
                    yield return _label;
                }
                if (_orderBy != null) {
                    yield return _orderBy;
                }
                if (_isActive != null) {
                    yield return _isActive;
                }
                if (_folder != null) {
                    yield return _folder;
                }
            }
        }
        #endregion

        #endregion
        #region Computed Properties
        /// <summary>
        /// This auto-property has no initializer, so it stays null until someone assigns it.
        /// </summary>
        public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
        /// <summary>
        /// This nullable auto-property also starts as null.
        /// </summary>
        public bool? PendingHiddenStatus { get; set; }
        /// <summary>
        /// True only when the list exists and holds at least one key: null gives false, an empty
        /// list gives false, and a list with one key gives true.
        /// </summary>
        public bool Unavailable {
            get {
                return UnavailableReferences != null && !UnavailableReferences.IsEmpty();
            }
        }
        /// <summary>
        /// This explicit interface member returns true for every instance.
        /// </summary>
        bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced {
            get { return true; }
        }
        #endregion

        #region MergeConflicts
        /// <summary>
        /// After a merge, raises OnPropertyUpdate for each property that the callback reports as
        /// set, starting with the base class's properties. Only scalar and reference properties are
        /// checked here, in the same order as Serialize. The collections are not checked.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata)) {
                OnPropertyUpdate(NamePropertyMetadata);
            }
            if (wasSet(IdentifierPropertyMetadata)) {
                OnPropertyUpdate(IdentifierPropertyMetadata);
            }
            if (wasSet(LabelPropertyMetadata)) {
                OnPropertyUpdate(LabelPropertyMetadata);
            }
            if (wasSet(OrderByPropertyMetadata)) {
                OnPropertyUpdate(OrderByPropertyMetadata);
            }
            if (wasSet(IsActivePropertyMetadata)) {
                OnPropertyUpdate(IsActivePropertyMetadata);
            }
            if (wasSet(HiddenPropertyMetadata)) {
                OnPropertyUpdate(HiddenPropertyMetadata);
            }
            if (wasSet(OriginalShowTenantIdentifierPropertyMetadata)) {
                OnPropertyUpdate(OriginalShowTenantIdentifierPropertyMetadata);
            }
            if (wasSet(LogicalDatabasePropertyMetadata)) {
                OnPropertyUpdate(LogicalDatabasePropertyMetadata);
            }
            if (wasSet(SupportsNullsPropertyMetadata)) {
                OnPropertyUpdate(SupportsNullsPropertyMetadata);
            }
            if (wasSet(SourceCodeExcludedPropertyMetadata)) {
                OnPropertyUpdate(SourceCodeExcludedPropertyMetadata);
            }
            if (wasSet(CreatedByPropertyMetadata)) {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }
            if (wasSet(LastModifiedByPropertyMetadata)) {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }
            if (wasSet(LastModifiedDatePropertyMetadata)) {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }
            if (wasSet(LastMergedByPropertyMetadata)) {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }
            if (wasSet(LastMergedDatePropertyMetadata)) {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
            if (wasSet(OriginalKeyPropertyMetadata)) {
                OnPropertyUpdate(OriginalKeyPropertyMetadata);
            }
            if (wasSet(OriginalNamePropertyMetadata)) {
                OnPropertyUpdate(OriginalNamePropertyMetadata);
            }
            if (wasSet(FullSignatureHashPropertyMetadata)) {
                OnPropertyUpdate(FullSignatureHashPropertyMetadata);
            }
            if (wasSet(CompatibilitySignatureHashPropertyMetadata)) {
                OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
            }
            if (wasSet(FolderPropertyMetadata)) {
                OnPropertyUpdate(FolderPropertyMetadata);
            }

        }
        #endregion
    }

    
    
    
}
