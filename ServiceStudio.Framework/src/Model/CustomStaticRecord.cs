/*
 * Models a read-only static record that belongs to a custom entity and owns one child collection
 * of attribute values. It also exposes that record through several plugin and model interfaces
 * (record, record signature, static record, structure type). Most of those members pass straight
 * through to inherited properties or to the parent entity. Children are added and removed through
 * the IParent members, which change the collection inside the owner eSpace's scope-cache wrapper
 * and then raise collection-update notifications. The same collection is written and read by
 * binary undo serialization and by XML load and save. The nested Kind class describes the record
 * kind and allows only custom entities as parents, and the conversion class maps this kind to the
 * reference static record kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Telemetry;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using BridaNia.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Data;
using BridaNia.Model.Enumerations;
using ServiceStudio.Import;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.ObjectKeys;
using static ServiceStudio.Model.TextResources;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.API;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    using ServiceStudio.PluginAPI.Descriptors;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Model.Integration;
    using PropertyDescriptor = PropertyDescriptors.PropertyDescriptor;

    ///<summary>
    ///Represents a CustomStaticRecord, in a CustomEntity.
    ///
    /// It is a subtype of AbstractReferenceableStaticRecord.
    ///</summary>
    public sealed partial class CustomStaticRecord :
        AbstractReferenceableStaticRecord,
        IRecord,
        IRecordSignature,
        IStaticRecord,
        ICustomObject,
        IModelObjectWithName,
        IStructureType,
        IParent<CustomStaticRecordAttributeValue>
    {
        /// <summary>
        /// Built lazily on first access and then shared by every instance. It holds only the
        /// descriptor that wraps the AttributeValues collection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Built lazily inside the lock in PropertyCollection. It holds the name and image
        /// descriptors inherited from the base type.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Combined descriptor list, with inherited entries first and specific entries after them.
        /// It is reordered once by CustomizePropertiesOrder, and the cached result is returned on
        /// every later access.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Explicit IRecord view of the record image. Both accessors pass through to the inherited
        /// Image property.
        /// </summary>
        byte[] IRecord.Icon
        {
            get
            {
                return Image;
            }
            set
            {
                Image = value;
            }
        }

        /// <summary>
        /// The record identifier is its Name. The setter goes through SetName rather than assigning
        /// directly, so it follows the same path as the other name setters in this class.
        /// </summary>
        string IRecord.Identifier
        {
            get
            {
                return Name;
            }
            set
            {
                SetName(value);
            }
        }
        
        /// <summary>
        /// IRecord audit fields, here and in the next few properties, are plain pass-throughs to
        /// the inherited properties of the same name.
        /// </summary>
        string IRecord.LastMergedBy
        {
            get
            {
                return LastMergedBy;
            }
            set
            {
                LastMergedBy = value;
            }
        }
        
        System.DateTime IRecord.LastMergedDate
        {
            get
            {
                return LastMergedDate;
            }
            set
            {
                LastMergedDate = value;
            }
        }

        string IRecord.LastModifiedBy
        {
            get
            {
                return LastModifiedBy;
            }
            set
            {
                LastModifiedBy = value;
            }
        }

        System.DateTime IRecord.LastModifiedDate
        {
            get
            {
                return LastModifiedDate;
            }
            set
            {
                LastModifiedDate = value;
            }
        }

        string IRecord.CreatedBy
        {
            get
            {
              return CreatedBy;
            }
            set
            {
                CreatedBy = value; 
            }
        }

        /// <summary>
        /// Ids come from the inherited GetTextResourcesIds. Each enumeration of this property calls
        /// it again.
        /// </summary>
        IEnumerable<string> IRecord.TextResourcesIds
        {
            get
            {
                return GetTextResourcesIds();
            }
        }

        /// <summary>
        /// OfType skips any value that does not implement IRecordAttributeValue instead of
        /// throwing. GetAttributeValues and IStaticRecord.AttributeValues use Cast, which throws in
        /// that case.
        /// </summary>
        IEnumerable<IRecordAttributeValue> IRecord.AttributeValues
        {
            get
            {
                return AttributeValues.OfType<IRecordAttributeValue>();
            }
        }

        ISequence<IMetadata> IRecord.Metadata
        {
            get
            {
                // Each access builds a new wrapper around a lambda that reads Metadata, so the
                // sequence reflects the collection's contents when it is read. The second lambda
                // is an identity conversion.
                return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
            }
        }


        /// <summary>
        /// When TextResources is null, an empty sequence is returned rather than null, so callers
        /// can enumerate without checking.
        /// </summary>
        IEnumerable<ITextResource> IRecord.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();


        /// <summary>
        /// The new metadata object is created through ModelFactory with this record as parent and a
        /// null second argument. managedBy is passed as the only element of the extra-arguments
        /// array.
        /// </summary>
        T IRecord.CreateMetadata<T>(string name, string managedBy)
        {
            return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
        }

        void IRecord.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            // The plugin Culture value is converted to a CultureInfo before the inherited
            // translation method is called.
            CreateOrUpdateTranslation(CultureExtensions.ToCultureInfo(culture), id, value);
        }

        void IRecord.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            // Only the behavior for the given text resource id is set. The translated value itself
            // is untouched.
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        /// <summary>
        /// The read-only signature view mirrors the IRecord icon and identifier, without setters.
        /// </summary>
        byte[] IRecordSignature.Icon
        {
            get
            {
                return Image;
            }
        }

        string IRecordSignature.Identifier
        {
            get
            {
                return Name;
            }
        }

        IEnumerable<IRecordAttributeValueSignature> IRecordSignature.AttributeValues
        {
            get
            {
                // Uses OfType, so values that don't implement the signature interface are dropped
                // silently.
                return AttributeValues.OfType<IRecordAttributeValueSignature>();
            }
        }

        public override IEnumerable<AbstractAttributeValue> GetAttributeValues()
        {
            // Cast throws InvalidCastException on enumeration if an element is not an
            // AbstractAttributeValue.
            return AttributeValues.Cast<AbstractAttributeValue>();
        }

        public override bool IsReadOnly
        {
            get
            {
                // Always read-only, whatever the parent entity's state.
                return true;
            }
        }

        public sealed override AbstractReferenceableStaticRecordKind AbstractReferenceableStaticRecordKind
        {
            get
            {
                // Returns the shared singleton kind for this record type, not a new object.
                return AbstractReferenceableStaticRecordKind<Kind>.Instance;
            }
        }

        #region API

        /// <summary>Service Studio.NET API - Always available introspection.</summary>
        public CustomEntity Parent
        {
            get
            {
                // Casts the generic parent to CustomEntity. A null parent gives null, and a parent
                // of any other type throws InvalidCastException.
                return (CustomEntity)GetParent();
            }
        }

        /// <summary>Executes the given action, for both the Child and its current Parent.</summary>
        /// <param name="action">The action to execute.</param>
        ///
        /// <remarks>
        /// Along with the child, the parent is also passed to the action.
        /// </remarks>
        public sealed override void Execute(ParentDependentAction action)
        {
            // The parent is passed first and the record second.
            action.Execute(Parent, this);
        }

	    /// <summary>Equivalent to <see cref="AbstractObject.Accept"/>, but NonUserCode (useful to avoid stepping debbugers).</summary>
        /// <param name="visitor">The visitor to accept.</param>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>Equivalent to <see cref="AbstractObject.CallOnEnterOfVisitor"/>, but NonUserCode (useful to avoid stepping debbugers).</summary>
        /// <param name="visitor">The visitor to accept.</param>
        /// <returns>True for stop, false for keep going.</returns>
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        /// <summary>Equivalent to <see cref="AbstractObject.CallOnExitOfVisitor"/>, but NonUserCode (useful to avoid stepping debbugers).</summary>
        /// <param name="visitor">The visitor to accept.</param>
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>Service Studio.NET API - Detects each collection that may be able to hold a child object of type <c>Type</c>.</summary>
        /// <returns>The Child collection metadata.</returns>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Types are compared for exact equality. IIntermediateObject yields two collections
            // (metadata, then attribute values), while IObjectWithMetadata and
            // IReferenceableElement yield only attribute values. Because this is an iterator,
            // nothing runs until the result is enumerated.
            if (typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata; yield return AttributeValuesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return AttributeValuesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IReferenceableElement)) { yield return AttributeValuesCollectionMetadata; yield break; }
            // Reached only for any other type. The check runs and then the sequence ends empty.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>Service Studio.NET API - Detects each collection that may be able to hold an direct child object of type <c>Type</c>.</summary>
        /// <returns>The Child collection metadata.</returns>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Gives the same answers as the recursive variant above, because the attribute values
            // have no deeper collections listed here.
            if (typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata; yield return AttributeValuesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return AttributeValuesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IReferenceableElement)) { yield return AttributeValuesCollectionMetadata; yield break; }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        #endregion API

        #region Object Model

        /// <summary>
        /// Starts as a shared empty placeholder. It is replaced by a real collection on the first
        /// AddChild or during load.
        /// </summary>
        private ISSCollection<CustomStaticRecordAttributeValue> _attributeValues = Collections.EmptyCollection<CustomStaticRecordAttributeValue>();

        /// <summary>
        /// The static getter and setter let Operations.CreateChangeField read and later restore
        /// this field on a given instance without a closure per object.
        /// </summary>
        private static readonly Func<CustomStaticRecord, ISSCollection<CustomStaticRecordAttributeValue>> _attributeValuesGetter = obj => obj._attributeValues;

        private static readonly Action<CustomStaticRecord, ISSCollection<CustomStaticRecordAttributeValue>> _attributeValuesSetter = (obj, val) => obj._attributeValues = val;

        /// <summary>Metadata of the child collection 'AttributeValues'.</summary>
        public static readonly CollectionMetadata AttributeValuesCollectionMetadata = new CollectionMetadata(CollectionIndex.AttributeValues, "AttributeValues", true, false, false, false, false, false, false, null, "All", false, typeof(CustomStaticRecordAttributeValue.Kind), false, false, false, false, false, false, false, false, false, false);

        /// <summary>Represents the Child's child collection 'AttributeValues'.</summary>
        public ISSCollection<CustomStaticRecordAttributeValue> AttributeValues
        {
            get
            {
                return _attributeValues;
            }
            private set
            {
                // Reassigning the same instance records nothing. Only a different reference
                // creates a change entry.
                if (_attributeValues != value)
                {
                    // The change entry must be created while the field still holds the old
                    // collection. Swapping these two lines would record the new value as the old
                    // one.
                    Operations.CreateChangeField(this, _attributeValuesGetter, _attributeValuesSetter);
                    _attributeValues = value;
                }
            }
        }

        /// <summary>Returns the owned child collections metadata.</summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // Lists three collections in this order: text resources, attribute values,
                // metadata.
                yield return TextResourcesCollectionMetadata;
                yield return AttributeValuesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>Returns whether the collection at the specified index can hold children with the specified kind. Note: Does not take into account external children.</summary>
        /// <param name="collectionIndex">The child collection index (a unique identifier).</param>
        /// <param name="childKind">The child kind.</param>
        ///
        /// <returns><c>true</c> if the child kind is allowed in that collection; <c>false</c> otherwise.</returns>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // Only the exact CustomStaticRecordAttributeValue kind singleton is accepted, and that
            // kind must also report itself as allowed in this record. Other indices fall through
            // to the base class.
            if (collectionIndex == CollectionIndex.AttributeValues)
                return childKind == AbstractStaticRecordAttributeValueKind<CustomStaticRecordAttributeValue.Kind>.Instance && childKind.IsAllowedIn(this);
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>Tries to get a collection by its index. Note: Is not recursive.</summary>
        /// <param name="collectionIndex">The child collection index (a unique identifier).</param>
        /// <param name="skipUnloadedObjects">True to avoid loading objects</param>
        ///
        /// <returns>The collection; or <c>null</c> if not found or not initialized.</returns>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            // Returns the field directly, so skipUnloadedObjects has no effect for this
            // collection, and the empty placeholder is returned rather than null.
            if (collectionIndex == CollectionIndex.AttributeValues)
                return _attributeValues;
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>Initializes the collection that could resolve an hypotetical child read in XML. Note: It's a method with optimization principles (When we read an XML, we immediatly know the size of the collections).</summary>
        /// <param name="collectionIndex">The child collection index (a unique identifier).</param>
        /// <param name="capacity">The capacity of the collection.</param>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.AttributeValues)
            {
                // With the feature off, the current collection must be the read-only placeholder.
                // With it on, a writable collection is also tolerated when this index may contain
                // system objects.
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    _attributeValues.IsReadOnly.MustBeTrue();
                else
                    (_attributeValues.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                // An empty collection is replaced by a new one sized to the count announced by the
                // XML.
                if (_attributeValues.IsEmpty())
                    _attributeValues = Collections.CreateSSCollection<CustomStaticRecordAttributeValue>(this, AttributeValuesCollectionMetadata, capacity);
                else
                {
                    // Any existing entries must all come from the system structure. They are kept
                    // by building a larger collection and copying them in. For example, 2 system
                    // values and 5 announced children give a capacity of 7.
                    _attributeValues.All(x => x.FromSystemStructure).MustBeTrue();
                    var origCollection = _attributeValues;
                    _attributeValues = Collections.CreateSSCollection<CustomStaticRecordAttributeValue>(this, AttributeValuesCollectionMetadata, capacity + origCollection.Count);
                    _attributeValues.AddAll(origCollection);
                }
                // Returns early so the base implementation never sees the AttributeValues index.
                return;
            }
            else
            {
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }

        /// <summary>Returns whether the specified child collection is empty. Note: Not recursive.</summary>
        /// <param name="collectionIndex">The child collection index (a unique identifier).</param>
        ///
        /// <returns>Whether it is empty.</returns>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            // Empty means the placeholder or a real collection with no entries. Other indices are
            // delegated to the base class.
            if (collectionIndex == CollectionIndex.AttributeValues)
                return AttributeValues.IsEmpty();
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
        #endregion Object Model
        #region Child of Parent

        void IParent<CustomStaticRecordAttributeValue>.AddChild(CustomStaticRecordAttributeValue child, bool isLazyLoading)
        {
            // The collection swap and the add run inside the scope-cache wrapper, with the
            // lazy-loading flag passed through. The notifications below run only after that block
            // completes.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Replaces the empty placeholder with a real collection when needed. Assigning
                // through the property records the swap as a change.
                AttributeValues = Collections.Initialize(AttributeValues, this, AttributeValuesCollectionMetadata, null);
                // AndCheckResult is applied to the result of Add, so a rejected add is not ignored
                // silently.
                AttributeValues.Add(child).AndCheckResult();
            });
            // The child-added hook runs before the collection-update notification, which is the
            // reverse of the order used in RemoveChild.
            OnAfterChildAdded(child);
            OnCollectionUpdate(AttributeValuesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<CustomStaticRecordAttributeValue>.RemoveChild(CustomStaticRecordAttributeValue child)
        {
            int idx = -1;
            // Removal always runs with the lazy-loading flag false. The collection notification is
            // raised before OnAfterChildRemoved.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                AttributeValues.Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(AttributeValuesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, idx);
        }

        void IParent<CustomStaticRecordAttributeValue>.OnChildUpdate(CustomStaticRecordAttributeValue child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // The original change metadata and its owner are forwarded unchanged, so the
            // notification can name the change that started in the child.
            OnCollectionUpdate(AttributeValuesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<CustomStaticRecordAttributeValue>.GetChildCollectionMetadata(CustomStaticRecordAttributeValue child)
        {
            // Every child of this type lives in the single AttributeValues collection, so the
            // child argument is not inspected.
            return AttributeValuesCollectionMetadata;
        }

        ISSCollection<CustomStaticRecordAttributeValue> IParent<CustomStaticRecordAttributeValue>.GetChildCollection(CustomStaticRecordAttributeValue child)
        {
            // Returns the live collection, which may still be the empty placeholder.
            return AttributeValues;
        }

        /// <summary>Returns the collection metadata that should hold a hypothetical child of the given kind.</summary>
        /// <param name="kind">The child kind to consider.</param>
        ///
        /// <returns>The matching collection metadata or <c>null</c>.</returns>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Matches only the exact attribute-value kind singleton. Any other kind is resolved by
            // the base class.
            if (kind == AbstractStaticRecordAttributeValueKind<CustomStaticRecordAttributeValue.Kind>.Instance)
                return AttributeValuesCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion Child of Parent

        #region StructureType Interface/values
 

        bool IStructureType.IsAnonymous
        {
            get
            {
                // Records are named values of their entity, so the structure is never anonymous.
                return false;
            }
        }

        bool ICustomObject.IsInitialized
        {
            get
            {
                // Reports itself as always initialized. No lazy setup is tracked here.
                return true;
            }
        }

        IEnumerable<IStructureField> IStructureType.Fields
        {
            get
            {
                // Fields come from the parent entity's attributes, not from this record's
                // attribute values. Cast throws if any attribute is not an IStructureField.
                return Parent.Attributes.Cast<IStructureField>();
            }
        }

        IStructureField IStructureType.Identifier
        {
            get
            {
                // The identifier field is the parent entity's identifier attribute.
                return Parent.Identifier;
            }
        }

        IStructureField IStructureType.LabelOrFirstAttribute
        {
            get
            {
                // Delegates to the parent entity to pick its label, or its first small-text
                // attribute.
                return ModelExtensions.GetLabelOrFirstSmallTextAttribute(Parent);
            }
        }

        bool IStructureType.ExposeCreateAndChangeActions
        {
            get
            {
                // The structure type never offers create or change actions.
                return false;
            }
        }

        bool IStructureType.IsStaticEntity
        {
            get
            {
                // Always presents itself as a static entity to structure-type consumers.
                return true;
            }
        }

        string IModelObjectWithName.Name
        {
            get
            {
                return Name;
            }
            set
            {
                // Same SetName path as IRecord.Identifier, so both interfaces rename the record
                // identically.
                SetName(value);
            }
        }

        BridaNia.Model.Plugins.TypeKind IType.TypeKind
        {
            get {
                // Identifies this type to plugins as a static record.
                return BridaNia.Model.Plugins.TypeKind.StaticRecord;
            }
        }

        IType IType.ListElementType
        {
            get
            {
                // Not a list type, so it has no element type.
                return null;
            }
        }

        string IStructureType.Icon
        {
            get
            {
                // Returns only the image file name of Icon, not the image bytes exposed through
                // IRecord.Icon.
                return Icon.ImageFile;
            }
        }

        CustomObjectDescriptor ICustomObject.GetCustomObjectDescriptor()
        {
            // The descriptor belongs to the parent entity. This record has none of its own.
            return Parent.GetCustomObjectDescriptor();
        }

        bool ICustomObject.NameIsOptional()
        {
            // A name is always required for this object.
            return false;
        }

        #endregion

        IEnumerable<IStaticRecordAttributeValue> IStaticRecord.AttributeValues
        {
            get
            {
                // Cast throws on enumeration if any value does not implement
                // IStaticRecordAttributeValue.
                return AttributeValues.Cast<IStaticRecordAttributeValue>();
            }
        }

        //------------------------------------------------------------------------------------------------------------------------
        #region Serialization / Deserialization

        /// <summary>Initializes a new object, with the given name, in the given parent.</summary>
        /// <param name="parent">The parent entity.</param>
        /// <param name="name">The name.</param>
        public CustomStaticRecord(CustomEntity parent, string name) : this((IParent<CustomStaticRecord>)parent, name)
        {
        }

        /// <summary>
        /// Starts with the empty placeholder, then runs OnAfterInit under the write lock. The
        /// finally block releases the lock even if OnAfterInit throws.
        /// </summary>
        public CustomStaticRecord(IParent<CustomStaticRecord> parent, string name) : base(parent.AsAbstractObject, name)
        {
            _attributeValues = Collections.EmptyCollection<CustomStaticRecordAttributeValue>();
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }
        /// <summary>
        /// Same steps as the constructor above, but with an explicit object key passed to the base
        /// constructor.
        /// </summary>
        [ModelAPIConstructor]
        internal CustomStaticRecord(IParent<CustomStaticRecord> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
        {
            _attributeValues = Collections.EmptyCollection<CustomStaticRecordAttributeValue>();
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>Initializes a new object, from a <c>ObjectKey</c>.</summary>
        /// <param name="key">The object key.</param>
        private CustomStaticRecord(ObjectKey key) : base(key)
        {
        // Used by the Kind factories for XML load and merge. It takes no lock and does not call
        // OnAfterInit, and its collection is filled later through InitializeCollectionDuringLoad.
        _attributeValues = Collections.EmptyCollection<CustomStaticRecordAttributeValue>();        }

        /// <summary>Initializes a new object, by reading from an instance of <c>UndoDeserializer</c>.</summary>
        /// <param name="reader">An undo deserializer.</param>
        public CustomStaticRecord(IUndoDeserializer reader) : base(reader)
        {
            // The base constructor has already read its own part. The collection is then read in
            // the same order Serialize writes it, base data first.
            _attributeValues = Collections.EmptyCollection<CustomStaticRecordAttributeValue>();
            reader.Read(out _attributeValues);
            // A null read result is replaced by the empty placeholder, so later code can rely on
            // the field never being null.
            if (_attributeValues == null)
                _attributeValues = Collections.EmptyCollection<CustomStaticRecordAttributeValue>();
        }

        /// <summary>Writes to an instance of <c>BinarySerializer</c>.</summary>
        /// <param name="writer">A binary serializer.</param>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // The collection is written only when the writer accepts its metadata.
            if (writer.ShouldSerialize(AttributeValuesCollectionMetadata)) writer.Write(AttributeValues);
        }
        #endregion Serialization / Deserialization


        #region XML Persistence

        /// <summary>Loads the children objects of the Child.</summary>
        /// <param name="loader">The reader.</param>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            // Base children load first. Attribute values are loaded only when the loader accepts
            // that collection.
            if (loader.ShouldLoad(AttributeValuesCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.AttributeValues);
        }

        /// <summary>Stores the children objects.</summary>
        /// <param name="saver">The serializer.</param>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // Values are saved sorted by AttributeIndex, so the output order does not depend on
            // in-memory order. The count is passed alongside the sorted sequence.
            if (saver.ShouldSave(this, AttributeValuesCollectionMetadata)) saver.SaveChildren(this, AttributeValuesCollectionMetadata, AttributeValues.OrderBy(o => o.AttributeIndex), AttributeValues.Count);
        }
        #endregion XML Persistence

        //------------------------------------------------------------------------------------------------------------------------
        #region Scope

        protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            // The record is never excluded from scope, whatever the context or the property being
            // edited.
            return false;
        }

        /// <summary>Represents the Static Record as scope entries.</summary>
        /// <param name="parent">The parent scope entry.</param>
        /// <param name="context">The external context of use (useful to see "who" is requesting the scope entries).</param>
        ///
        /// <returns>The scope entries.</returns>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Each call builds a new scope entry bound to the given parent, context and this
            // record.
            return new CustomStaticRecordScopeEntry(parent, context, this);
        }

        /// <summary>Creates a ScopeCache to hold the Static Record's scope entries.</summary>
        /// <returns>The cache.</returns>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // The returned cache adds only the entries of the base cache type.
            return new CustomStaticRecordScopeCache(this);
        }

        /// <summary>Returns the specific property descriptors related to the Static Record.</summary>
        protected override System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built once and reused. PropertyCollection reads it from inside its lock while
                // building the combined list.
                if (specificProperties == null)
                {
                    specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>()
                    {
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.AttributeValues, "AttributeValues"),
                    };
                }
                return specificProperties;
            }
        }

        protected override System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type object makes threads that build the shared lists for the
                // first time run one at a time.
                lock (typeof(CustomStaticRecord))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor>()
                        {
                            NamePropertyDescriptor,
                            ImagePropertyDescriptor,
                        };
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // The order customization runs once on the cached list, so every later
                        // caller gets that same order.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        #endregion Scope

        /// <summary>
        /// Scope cache that adds no entries beyond those of its base type.
        /// </summary>
        private sealed class CustomStaticRecordScopeCache : AbstractReferenceableStaticRecordScopeCache
        {
            /// <summary>
            /// Hides the base Owner with a typed version. The cast throws if the owner is not a
            /// CustomStaticRecord.
            /// </summary>
            private new CustomStaticRecord Owner
            {
                get
                {
                    return (CustomStaticRecord)owner;
                }
            }

            public CustomStaticRecordScopeCache(CustomStaticRecord owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                // Only the base entries are added.
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry type with no behavior of its own beyond the typed Owner accessor.
        /// </summary>
        private sealed class CustomStaticRecordScopeEntry : AbstractReferenceableStaticRecord.AbstractReferenceableStaticRecordScopeEntry
        {
            private new CustomStaticRecord Owner
            {
                get
                {
                    // Casts OwnerObject from the base entry. The cast throws if it is not a
                    // CustomStaticRecord.
                    return (CustomStaticRecord)OwnerObject;
                }
            }

            public CustomStaticRecordScopeEntry(ScopeEntry parent, AbstractObject context, CustomStaticRecord owner) : base(parent, context, owner)
            {
            }
        }

        /// <summary>Service Studio.NET API - Kind.</summary>
        public sealed class Kind : AbstractReferenceableStaticRecordKind<Kind>
        {
            #region Model
            /// <summary>Gets the displayable name identifying this kind.</summary>
            public override string TagName
            {
                get
                {
                    // Tag used to identify this kind.
                    return @"CustomStaticRecord";
                }
            }

            /// <summary>Gets the displayable group this kind belongs.</summary>
            public override string DisplayName
            {
                get
                {
                    // Shown to users as "Record".
                    return @"Record";
                }
            }

            /// <summary>Returns true when the element should not be included in AutoDoc, false otherwise.</summary>
            public override bool ExcludeFromAutoDoc
            {
                get
                {
                    // Records of this kind never appear in AutoDoc.
                    return true;
                }
            }
            #endregion Model

            #region XML Persistence
            /// <summary>Creates an instance, that is meant to be loaded (from XML).</summary>
            /// <param name="key">The hosting key.</param>
            protected override AbstractObject CreateInstanceFromLoader (ObjectKey key)
            {
                // Both the load path and the merge path use the key-only constructor, so neither
                // takes the write lock or runs OnAfterInit.
                return new CustomStaticRecord (key);
            }

            /// <summary>Creates a transient instance, that is meant to be merged (when loading).</summary>
            /// <param name="key">The hosting key.</param>
            protected override AbstractObject CreateInstanceOnMerge (ObjectKey key)
            {
                return new CustomStaticRecord (key);
            }

            /// <summary>Allows to check what kind of parents can host this kind.</summary>
            /// <param name="parentKind">The parent to check against.</param>
            public override bool IsAllowedInKind (AbstractObjectKind parentKind)
            {
                // Both conditions must hold: the base check passes and the parent is a custom
                // entity kind.
                return   BaseIsAllowedInKind(parentKind) && parentKind is CustomEntity.Kind;
            }
            #endregion XML Persistence

            #region Scope

            /// <summary>Indicates whether it's a Software Unit or not.</summary>
            public override bool IsSoftwareUnit
            {
                get
                {
                    // Counts as a software unit, with the class given by SoftwareUnitClass below.
                    return true;
                }
            }

            /// <summary>Indicates wheter the object generates a <c>SummaryPage</c> in the <c>DocGenerator</c>.</summary>
            public override bool DocSummary
            {
                get
                {
                    // Produces a summary page in the documentation generator.
                    return true;
                }
            }

            /// <summary>Indicates whether the object has a sibling creation command.</summary>
            public override bool HasSiblingCreationCommand
            {
                get
                {
                    // No command is offered to create a sibling record.
                    return false;
                }
            }

            /// <summary>Returns the SoftwareUnitClass if it's a Software Unit.</summary>
            public override SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    // Classified as an entity record software unit.
                    return SoftwareUnitClass.EntityRecord;
                }
            }
            #endregion Scope

            #region Properties Api

            /// <summary>
            /// Yields eight descriptor and metadata pairs: name, folder, image, created-by, and the
            /// last-modified and last-merged author and date pairs. This is a separate list from
            /// the instance PropertyCollection above.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractStaticRecord.NamePropertyDescriptor, AbstractStaticRecord.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractStaticRecord.FolderPropertyDescriptor, AbstractStaticRecord.FolderPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStaticRecord.ImagePropertyDescriptor, AbstractReferenceableStaticRecord.ImagePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStaticRecord.CreatedByPropertyDescriptor, AbstractReferenceableStaticRecord.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStaticRecord.LastModifiedByPropertyDescriptor, AbstractReferenceableStaticRecord.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStaticRecord.LastModifiedDatePropertyDescriptor, AbstractReferenceableStaticRecord.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStaticRecord.LastMergedByPropertyDescriptor, AbstractReferenceableStaticRecord.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStaticRecord.LastMergedDatePropertyDescriptor, AbstractReferenceableStaticRecord.LastMergedDatePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    // This kind exposes no runtime properties.
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }
            #endregion Properties Api


#region General
            /// <summary>Gets all direct children kinds.</summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    // Lists two direct child collections, metadata and attribute values, in that
                    // order.
                    yield return MetadataCollectionMetadata; yield return AttributeValuesCollectionMetadata; 
                }
            }
            #endregion General
        }

        /// <summary>Service Studio.NET API - Customisable conversion.</summary>
        public sealed class FromCustomStaticRecordToReferenceStaticRecordConversion : FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<FromCustomStaticRecordToReferenceStaticRecordConversion>
        {
            /// <summary>
            /// The conversion source is the shared kind singleton of this record.
            /// </summary>
            public override AbstractObjectKind SourceKind
            {
                get
                {
                    return AbstractReferenceableStaticRecordKind<Kind>.Instance;
                }
            }

            /// <summary>
            /// The target is the reference static record kind, so references to this record convert
            /// to that kind.
            /// </summary>
            public override AbstractObjectKind TargetKind
            {
                get
                {
                    return AbstractStaticRecordKind<ReferenceStaticRecord.Kind>.Instance;
                }
            }

        }
    }
}
