#region Auto Generated Code

#pragma warning disable CS0219 // Variable assigned but never used
// ReSharper disable All

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using C5;

using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Merge;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.CopyPaste;
using ServiceStudio.Hashes;
using ServiceStudio.Import;


using BridaNia.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;

using NRNodes = global::ServiceStudio.Model.NRNodes;
using Nodes = ServiceStudio.Model.Nodes;
using ProcessNodes = global::ServiceStudio.Model.ProcessNodes;

#endregion // Auto Generated Code

namespace ServiceStudio.Model {
    /// <summary>
    ///  This class represents the common part of the abstract entities.
    /// </summary>
    /// <excludedoc />
    public abstract class AbstractCoreEntity : 
        AbstractReferenceableEntity, 
        IObjectWithWritableName,
        IParent<EntityAttribute>,
        IParent<StaticRecord>,
        BridaNia.Model.Types.IRecordType
        {
        private IEnumerable<PropertyDescriptor> properties;
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        /// <summary>
        /// This class represents the various scope entries used to cache every
        /// visible element that exists for entries of type <see cref="AbstractCoreEntity"/>.
        /// </summary>
        /// <excludedoc />
        protected class AbstractCoreEntityScopeCache : AbstractReferenceableEntityScopeCache 
        {
            /// <summary>
            /// Return the owner of this scopeCache.
            /// </summary>
            /// <excludedoc />
            new AbstractCoreEntity Owner { get { return (AbstractCoreEntity) owner; } }
            
            /// <summary>
            /// Constructs a new <see cref="AbstractCoreEntityScopeCache"/> object for the given owner.
            /// </summary>
            /// <param name="owner">An instance of <see cref="AbstractCoreEntity"/></param>
            /// <excludedoc />
            public AbstractCoreEntityScopeCache(AbstractCoreEntity owner) : base(owner) 
            {
            } 

            /// <summary>
            /// Adds the entities exported by the owner of this cache.
            /// </summary>
            /// <excludedoc />
            protected override void AddEntries() 
            {
                base.AddEntries();
            }
        }

        /// <excludedoc />
        protected class AbstractCoreEntityScopeEntry : AbstractReferenceableEntityScopeEntry 
        {
            /// <summary>
            /// Return the owner of this scopeEntry.
            /// </summary>
            /// <excludedoc />
            new AbstractCoreEntity Owner { get { return (AbstractCoreEntity) OwnerObject; } }
            
            /// <summary>
            /// Constructs a new <see cref="AbstractCoreEntityScopeEntry"/> object for the given owner.
            /// </summary>
            /// <param name="parent">The parent <see cref="ScopeEntry"/> object</param>
            /// <param name="context">The context in which the scope entry is being added</param>
            /// <param name="owner">The owner <see cref="AbstractCoreEntity"/> object.</param>
            /// <excludedoc />
            public AbstractCoreEntityScopeEntry(ScopeEntry parent, AbstractObject context, AbstractCoreEntity owner) : base(parent, context, owner) 
            {
            }

            /// <summary>
            /// Expanding the scope entries for the attributes
            /// </summary>
            /// <excludedoc />            
            protected override IEnumerable<ScopeEntry> GetChildren() 
            {
                // The scope children are the base entries followed by the visible static records.
                return base.GetChildren().Concat(Owner.StaticRecords.VisibleScopeEntries(this, context));
            }
        }

        #region Auto Generated Code

        #region Properties
        
        #region Name

        private static readonly Func<AbstractCoreEntity, System.String > _nameGetter = delegate(AbstractCoreEntity obj) { return obj._name; };

        private static readonly Action<AbstractCoreEntity, System.String> _nameSetter = delegate(AbstractCoreEntity obj, System.String val) { obj._name = val; };

        /// <summary>
        /// This property stores the metadata of the Name property in the given entity.
        ///
        /// Property description:
        /// Name of the entity.
        /// </summary>
        /// <excludedoc />
        public static readonly new PropertyMetadata NamePropertyMetadata = new PropertyMetadata(
                "Name",
                "Name",
                true,
                string.Empty, /* Default */
                false,
                false, /* Enables multilanguage*/
                false, /* IsCustomLabel*/
                false,
                false,
                true, /* IsReadOnly*/
                false,
                true,
                false,
                false,
                false,
                true, /* Not serialized */
                false, /* Not shown in inspector dialog */
                false /* Not even loaded from xml */
            );

        /// <summary>
        /// This property stores the value of the property Name.
        /// This property has the following description:
        /// Name of the entity.
        /// </summary>
        /// <excludedoc />
        protected new System.String _name;

        /// <summary>
        /// This property stores the descriptor of the Name property in the given entity.
        /// </summary>
        /// <excludedoc />                
        public static new readonly NamePropertyDescriptor<AbstractCoreEntity> NamePropertyDescriptor = new NamePropertyDescriptor<AbstractCoreEntity>(new PropertyDescriptorInfo(
                PropertyType.Name,
                "Name",
                "Name",
                null /* Group */,
                null /* Config Name */,
                false, /* Enable Formatting */                                
                false, /* Is Markup */
                false, /* Is HTML */
                true, /* Reset Required */
                true,/* Localizable */
                false,/* Obsolete */
                false,/* Encrypted */
                obj => null /* Default Value */,
                null /* Feature */
            ),
            o => NamePropertyMetadata,
            obj => obj.Name,
            (obj, val) => obj.SetName(val)
        );

        /// <summary>
        /// Input is normalised first: empty strings are fixed up and newlines are removed. A clash
        /// with another name is resolved only for user edits (PropertyChanged), so merges and other
        /// reasons keep the incoming name as it is. Nothing happens when the normalised value
        /// equals the current name, so no undo step or update event is raised.
        /// </summary>
        private void SetName(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (reason == SetReason.PropertyChanged)
                value = NameClash(this, value);

            if (_name != value) {
                EnterWriteLock();

                try {
                    // The before-change callback receives the old name, because Name is still
                    // unchanged at this point.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                        CallOnBeforeNameChange(Name, value, reason);

                    // The undo record must be created before the field is written, so that the
                    // getter captures the old value.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);

                    _name = value;

                    // Listeners are notified only after the new value is stored, and still inside
                    // the write lock.
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally {
                    // The lock is released even if a callback or the undo step throws, and in that
                    // case the name may or may not have been assigned.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// This property stores the value of the Name property.
        /// This property has the following description:
        /// Name of the entity.
        /// </summary>
        /// <excludedoc />                
        public sealed override string Name {
            get {
                return _name;
            }
        }
        #endregion

        #endregion
        #endregion
                
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractCoreEntity"/> class.
        /// This constructor should not be called directly. It is used by inherited classes' constructors.
        /// </summary>
        /// <param name="parent">The object's parent</param>
        /// <param name="name">The name of the structure</param>
        /// <param name="isStaticEntity">True if the entity is Static</param>
        /// <param name="isClientEntity">True if the entity is Client</param>
        /// <excludedoc />
        protected AbstractCoreEntity(AbstractObject parent, string name, bool isStaticEntity, bool isClientEntity) : base(parent, name, isStaticEntity, isClientEntity) {
            // Both collections start as empty placeholders and become real collections on the
            // first add or during load, so they are never null.
            _attributes = Collections.EmptySequence<EntityAttribute>();
            _staticRecords = Collections.EmptyCollection<StaticRecord>();

            EnterWriteLock();

            try {
                SetName(name);
            }
            finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Delayed load constructor.
        /// </summary>
        /// <excludedoc />
        protected AbstractCoreEntity(ObjectKey key) : base(key) {
            // The delayed-load path skips the name; it is filled in later from XML by
            // LoadPropertyAttributes.
            _attributes = Collections.EmptySequence<EntityAttribute>();
            _staticRecords = Collections.EmptyCollection<StaticRecord>();
        }

        /// <summary>
        /// Normal constructor.
        /// </summary>
        /// <excludedoc />
        protected internal AbstractCoreEntity(AbstractObject parent, ObjectKey key, string name, bool isStaticEntity, bool isClientEntity) : base(parent, key, name, isStaticEntity, isClientEntity) {
            _attributes = Collections.EmptySequence<EntityAttribute>();
            _staticRecords = Collections.EmptyCollection<StaticRecord>();

            EnterWriteLock();

            try {
                SetName(name);
            }
            finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <excludedoc />
        protected AbstractCoreEntity(IUndoDeserializer reader) : base (reader) {
            // The read order (name, attributes, static records) must match the write order in
            // Serialize. A null collection from the stream falls back to the empty placeholder.
            _attributes = Collections.EmptySequence<EntityAttribute>();
            _staticRecords = Collections.EmptyCollection<StaticRecord>();

            reader.Read(out _name);
            reader.Read(out _attributes);
            if (_attributes == null) _attributes = Collections.EmptySequence<EntityAttribute>();
            reader.Read(out _staticRecords);
            if (_staticRecords == null) _staticRecords = Collections.EmptyCollection<StaticRecord>();
        }

        /// <summary>
        /// Serializes the object.
        /// </summary>
        /// <excludedoc />
        public override void Serialize(IBinarySerializer writer) {
            // Each field is written only when its metadata is selected, so the reader must be
            // given the same selection to stay aligned.
            base.Serialize(writer);

            if (writer.ShouldSerialize(NamePropertyMetadata))
                writer.Write(_name);

            if (writer.ShouldSerialize(AttributesCollectionMetadata))
                writer.Write(Attributes);

            if (writer.ShouldSerialize(StaticRecordsCollectionMetadata))
                writer.Write(StaticRecords);
        }
        
        #region Auto Generated Code
                #region Ctor Gets, Deserialization, Save init, Save code 
            
                #region Load Property Attributes
        /// <summary>
        /// Loads the property attributes of the current object.
        /// </summary>
        /// <excludedoc />
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            // The name is assigned directly rather than through SetName, so loading raises no
            // clash resolution, undo step or events.
            _name = loader.GetString(NamePropertyMetadata);
        }
        #endregion

                #region Load Children
        /// <summary>
        /// Loads all the children of the current object.
        /// </summary>
        /// <excludedoc />
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            
            if (loader.ShouldLoad(AttributesCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.Attributes);

            if (loader.ShouldLoad(StaticRecordsCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.StaticRecords);
        }
        #endregion

                #region Save Property Attributes
        /// <summary>
        /// Saves the properties of the current object.
        /// </summary>
        /// <excludedoc />
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, NamePropertyMetadata))
                saver.AddAttribute(NamePropertyMetadata, _name);
        }
        #endregion

                #region Save Children
        /// <summary>
        /// This method saves the object's children.
        /// </summary>
        /// <excludedoc />
        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);

            if (saver.ShouldSave(this, AttributesCollectionMetadata))
                saver.SaveChildren<EntityAttribute>(this, AttributesCollectionMetadata, Attributes, Attributes.Count);

            if (saver.ShouldSave(this, StaticRecordsCollectionMetadata))
                saver.SaveChildren<StaticRecord>(this, StaticRecordsCollectionMetadata, StaticRecords.OrderBy(o => o.Key), StaticRecords.Count);
        }
        #endregion

                #endregion            
        #endregion

        #region IType Members
    
        ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata
        {
            // Each call builds a new wrapper around Metadata; the wrapper reads through a delegate
            // and holds no copy of the items.
            get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
        }


        T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy) {
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }

        #endregion

        #region IRecordType Members

        IEnumerable<BridaNia.Model.Types.IAttribute> BridaNia.Model.Types.IRecordType.Attributes
        {
            get
            {
                return Attributes.OfType<BridaNia.Model.Types.IAttribute>();
            }
        }

        #endregion

        #region IRecordTypeSignature Members

        IEnumerable<BridaNia.Model.Types.IAttributeSignature> BridaNia.Model.Types.IRecordTypeSignature.Attributes
        {
            get { return Attributes.OfType<BridaNia.Model.Types.IAttributeSignature>(); }
        }

        #endregion
                               
        #region Overrides

        /// <summary>
        /// Creates a sample record if it doesn't exist.
        /// </summary>
        /// <excludedoc />        
        public override void CreateSampleRecord() {
            // At most one sample record is created. Raising the attributes ChildCreated update
            // afterwards runs the code that fills the new record with one value per existing
            // attribute.
            if (SampleRecord == null) {
                new SampleRecord(this);
                OnAfterCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildCreated);
            }
        }

        /// <summary>
        /// Returns the list of the entity's attributes.
        /// </summary>
        /// <value>The list of the entity's attributes.</value>
        /// <excludedoc />
        public override IEnumerable<AbstractEntityAttribute> EntityAttributes
        {
            get { return Attributes.Cast<AbstractEntityAttribute>(); }
        }

        /// <summary>
        /// Completes the sample and static records after a child is created in one of the collections.
        /// </summary>
        /// <param name="collection">The collection that has been updated.</param>
        /// <param name="reason">The reason why it has been updated.</param>
        /// <excludedoc />
        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);

            // Only child creation needs to be handled: a new attribute needs a value in every
            // record, and a new record needs a value for every attribute.
            if (reason != UpdateReason.ChildCreated) return;

            // For a newly created static record, every record is checked against every attribute
            // and a missing value is added. Existing values are never duplicated, because the
            // check matches on the attribute.
            if (collection == StaticRecordsCollectionMetadata)
            {
                foreach (EntityAttribute attribute in Attributes)
                {
                    StaticRecords.Apply(
                        record =>
                            {
                                if (!record.AttributeValues.Any(attrValue => attribute == attrValue.Attribute))
                                    new StaticRecordAttributeValue(record, attribute);
                            });
                }
            }

            // For a new attribute, both the sample record (if one exists) and every static record
            // get a value for each attribute they lack.
            if (collection == AttributesCollectionMetadata)
            {
                if (SampleRecord != null)
                {
                    ((ISSSequence<EntityAttribute>)Attributes).Apply(attr =>
                                                           {
                                                               if (!SampleRecord.AttributeValues.Any(attributeValue => attributeValue.Attribute == attr))
                                                                   new SampleRecordAttributeValue(SampleRecord, attr);
                                                           });
                }

                foreach (StaticRecord record in StaticRecords)
                {
                    ((ISSSequence<EntityAttribute>)Attributes).Apply(attr =>
                    {
                        if (!record.AttributeValues.Any(attributeValue => attributeValue.Attribute == attr))
                            new StaticRecordAttributeValue(record, attr);
                    });
                }
            }
        }

        /// <summary>
        /// Creates a new attribute.
        /// </summary>
        /// <excludedoc />
        /// <param name="key">The tentative key of the new attribute. It cannot be null.</param>
        /// <param name="name">The tentative name of the new attribute. It cannot be null.</param>
        protected override AbstractEntityAttribute CreateAttribute(LocalKeyValue key, string name) {
            return new EntityAttribute(this, key.ToObjectKey(), name);
        }

        /// <summary>
        /// Returns the list of static records.
        /// </summary>
        /// <excludedoc />
        public override IEnumerable<AbstractStaticRecord> GetStaticRecords()
        {
            return StaticRecords.Cast<AbstractStaticRecord>();
        }

        /// <summary>
        /// Returns the static structure's attributes collection metadata.
        /// </summary>
        /// <excludedoc />
        protected override CollectionMetadata GetAttributesCollectionMetadata() 
        {
            return AttributesCollectionMetadata;
        }
        
        /// <summary>
        /// Returns the <see cref="PropertyMetadata"/> object for the property Name.
        /// </summary>
        /// <excludedoc />        
        public override PropertyMetadata GetNamePropertyMetadata() {
            return NamePropertyMetadata;
        }

        /// <summary>
        /// Returns the <see cref="ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor"/> object for the property Name.
        /// </summary>
        /// <excludedoc />                
        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetNamePropertyDescriptor() {
            return NamePropertyDescriptor;
        }

        /// <summary>
        /// Updates the sample record.
        /// </summary>
        /// <excludedoc />
        public void UpdateSampleRecord(IDictionary<EntityAttribute, string> values) 
        {
            // Only values for attributes present in the dictionary are changed; the others keep
            // their value. Keys with no matching attribute value are ignored, and nothing happens
            // when there is no sample record.
            if (SampleRecord != null)
                ((ISSCollection<SampleRecordAttributeValue>) SampleRecord.AttributeValues).Apply(attr => { string val; if (values.TryGetValue(attr.Attribute, out val)) attr.Value = val; });
        }

        #region Implementation

        /// <summary>
        /// Gets the kind of this instance.
        /// </summary>
        /// <excludedoc />
        public abstract AbstractCoreEntityKind AbstractCoreEntityKind { get; }

        public sealed override AbstractReferenceableEntityKind AbstractReferenceableEntityKind { get { return AbstractCoreEntityKind; } }

        #endregion
        #endregion
                                
        #region Properties

        #region Name

        /// <summary>
        /// Sets the name of the entity.
        /// </summary>
        /// <excludedoc />
        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        /// <summary>
        /// Returns this instance's list of properties.
        /// </summary>
        /// <excludedoc />
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                // The list is built once per instance and cached; base properties come before
                // Name.
                if (properties == null) {                    
                    properties = CollectionsExtensions.Concat(base.Properties, NamePropertyDescriptor).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Returns the property descriptor whose key is the string given as argument.
        /// </summary>
        /// <param name="name">Unique identifier of the property that should be returned.</param>
        /// <excludedoc />
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == NamePropertyDescriptor.Name)
                return NamePropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        #endregion
        #endregion
                                
        #region Child Collections

        #region Attributes

        private static readonly Func<AbstractCoreEntity, ISSSequence<EntityAttribute>> _attributesGetter = delegate(AbstractCoreEntity obj) { return obj._attributes; };

        private static readonly Action<AbstractCoreEntity, ISSSequence<EntityAttribute>> _attributesSetter = delegate(AbstractCoreEntity obj, ISSSequence<EntityAttribute> val) { obj._attributes = val; };

        /// <summary>
        /// This property stores the metadata of the Attributes collection in the given entity.
        ///
        /// Collection description:
        /// The entity's attributes.
        /// </summary>
        /// <excludedoc />
        public static readonly new CollectionMetadata AttributesCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Attributes,
                "Attributes",
                true,
                false,
                true,
                false,
                true, /* IsMoveable*/
                true, /* CheckReference*/
                false,  /* LazyLoad */
                null, /* ItemName */
                "All", /* PastingMode */
                false, /* PasteStatic */
                typeof(EntityAttribute.Kind), /* AllowedKinds */
                true, /* IsSortedByOrder */
                false, /* No Optimistic Lock Check */
                false, /* Not serialized */
                true, /* Not shown in inspector dialog */
                false, /* Not to be exported to generated code */
                true, /* Not even loaded from XML */
                false, /* Not verified against the database */
                true, /* attribute to indicate if a collection can be displayed in the settings panel */
                false, /*is manual order */
                false /* the collection order is significant */
            );

        /// <summary>
        /// This field stores the children of the Attributes collection in the given entity.
        /// </summary>
        /// <excludedoc />
        protected new ISSSequence<EntityAttribute> _attributes = Collections.EmptySequence<EntityAttribute>();
        #endregion

        #region StaticRecords

        private static readonly Func<AbstractCoreEntity, ISSCollection<StaticRecord>> _staticRecordsGetter = delegate(AbstractCoreEntity obj) { return obj._staticRecords; };

        private static readonly Action<AbstractCoreEntity, ISSCollection<StaticRecord>> _staticRecordsSetter = delegate(AbstractCoreEntity obj, ISSCollection<StaticRecord> val) { obj._staticRecords = val; };

        /// <summary>
        /// This property stores the metadata of the StaticRecords collection in the given entity.
        ///
        /// Collection description:
        /// The entity's list of static records.
        /// </summary>
        /// <excludedoc />
        public static readonly CollectionMetadata StaticRecordsCollectionMetadata = new CollectionMetadata(
                CollectionIndex.StaticRecords,
                "StaticRecords",
                true,
                false,
                false,
                false,
                true, /* IsMoveable*/
                true, /* CheckReference*/
                false,  /* LazyLoad */
                "Records", /* ItemName */
                "All", /* PastingMode */
                false, /* PasteStatic */
                typeof(StaticRecord.Kind), /* AllowedKinds */
                true, /* IsSortedByOrder */
                false, /* No Optimistic Lock Check */
                false, /* Not serialized */
                false, /* Not shown in inspector dialog */
                false, /* Not to be exported to generated code */
                true, /* Not even loaded from XML */
                false, /* Not verified against the database */
                true, /* attribute to inform if a collection can be displayed in setting panel */
                false, /*is manual order */
                false /* the collection order is significant */
            );

        /// <summary>
        /// This field stores the children of the StaticRecords collection in the given entity.
        /// </summary>
        /// <excludedoc />
        protected ISSCollection<StaticRecord> _staticRecords = Collections.EmptyCollection<StaticRecord>();
        #endregion

        #region Attributes

        /// <summary>
        /// This property stores the children of the Attributes collection in the given entity.
        /// </summary>
        /// <excludedoc />
        public ISSSequence<EntityAttribute> Attributes
        {
            get { return _attributes; }
            // A change is recorded for undo only when a different collection instance is assigned;
            // assigning the same instance again is a no-op.
            private set
            {
                if (!ReferenceEquals(_attributes, value))
                {
                    Operations.CreateChangeField(this, _attributesGetter, _attributesSetter);
                    _attributes = value;
                }
            }
        }
        #endregion

        #region StaticRecords

        /// <summary>
        /// This property stores the children of the StaticRecords collection in the given entity.
        /// </summary>
        /// <excludedoc />
        public ISSCollection<StaticRecord> StaticRecords
        {
            get { return _staticRecords; }
            // Same reference-change rule as Attributes: the undo record comes before the
            // assignment.
            private set
            {
                if (!ReferenceEquals(_staticRecords, value))
                {
                    Operations.CreateChangeField(this, _staticRecordsGetter, _staticRecordsSetter);
                    _staticRecords = value;
                }
            }
        }
        #endregion

        #endregion
        #region Auto Generated Code

        /// <summary>
        /// This method merges the sequences defined in the metadata.
        /// </summary>
        /// <excludedoc />
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();

            // The foreign object is assumed to be an AbstractCoreEntity; the cast throws
            // otherwise. Only the order of Attributes is merged, because static records are a
            // collection and not a sequence.
            AbstractCoreEntity foreignObject = (AbstractCoreEntity)Match.ForeignObject;

            //Merge sequence property Attributes
            if ( (!Match.SkipProperty(CollectionIndex.Attributes)) && 
                    Attributes != null && 
                    Attributes.MergeOrderWith(foreignObject.Attributes))
                OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            
        }

        /// <summary>
        /// Returns true if the given kind is allowed in the given collection.
        /// </summary>
        /// <param name="collectionIndex">The collection index</param>
        /// <param name="childKind">The kind of child sent</param>
        /// <excludedoc />
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            switch (collectionIndex) {
                case CollectionIndex.Attributes:                    
                    // The kind must match exactly and also be allowed in this entity; subkinds are
                    // not accepted.
                    return childKind == AbstractEntityAttributeKind<EntityAttribute.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.StaticRecords:                    
                    return childKind == AbstractReferenceableStaticRecordKind<StaticRecord.Kind>.Instance && childKind.IsAllowedIn(this);
                  default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// Tries to return the collection given the user index.
        /// Returns null if none is found.
        /// </summary>
        /// <param name="collectionIndex">The collection index</param>
        /// <param name="skipUnloadedObjects">Indicates if children that are not loaded should be ignored in the search</param>
        /// <excludedoc />
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            switch (collectionIndex) {
                case CollectionIndex.Attributes:
                    return _attributes;
                case CollectionIndex.StaticRecords:
                    return _staticRecords;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// Resets the collection (given the collection index) to a new, empty one, 
        /// with the required capacity.
        /// </summary>
        /// <param name="collectionIndex">The collection index</param>
        /// <param name="capacity">The collection expected capacity</param>
        /// <excludedoc />
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            switch (collectionIndex) {
                case CollectionIndex.Attributes:
                    // When the feature is on, a collection that may hold system objects is allowed
                    // to be writable at this point; otherwise the collection must still be the
                    // read-only placeholder set by the constructor.
                    if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        DebugExtensions.MustBeTrue(_attributes.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    else
                        DebugExtensions.MustBeTrue(_attributes.IsReadOnly);
                    // An empty collection is replaced by a fresh one sized to capacity. A
                    // non-empty one is expected to hold only system-structure items, which are
                    // copied first into the new collection so they keep their places ahead of the
                    // loaded items. For example, 2 system attributes and a capacity of 5 give a
                    // collection sized for 7.
                    if (_attributes.IsEmpty())                    
                        _attributes = Collections.CreateSSSequence<EntityAttribute>(this, AttributesCollectionMetadata, capacity);
                    else {
                        /* 
                         * add items to the read only collection, so in next save the order is the order in which items are added
                         * stop considering the collection as read only to be able to run from studio
                         */
                        DebugExtensions.MustBeTrue(_attributes.All(x => x.FromSystemStructure));
                        var attributesNew = _attributes;
                        _attributes = Collections.CreateSSSequence<EntityAttribute>(this, AttributesCollectionMetadata, (capacity + attributesNew.Count));
                        _attributes.AddAll(attributesNew);
                    }
                    break;
                case CollectionIndex.StaticRecords:
                    // Same check as for attributes, applied to the static records collection.
                    if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        DebugExtensions.MustBeTrue(_staticRecords.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    else
                        DebugExtensions.MustBeTrue(_staticRecords.IsReadOnly);
                    // Same rule as for attributes: system-structure records already present are
                    // copied ahead of the loaded ones, and the new collection is sized for
                    // capacity plus the existing count.
                    if (_staticRecords.IsEmpty())                    
                        _staticRecords = Collections.CreateSSCollection<StaticRecord>(this, StaticRecordsCollectionMetadata, capacity);
                    else {
                        /* 
                         * add items to the read only collection, so in next save the order is the order in which items are added
                         * stop considering the collection as read only to be able to run from studio
                         */
                        DebugExtensions.MustBeTrue(_staticRecords.All(x => x.FromSystemStructure));
                        var staticRecordsNew = _staticRecords;
                        _staticRecords = Collections.CreateSSCollection<StaticRecord>(this, StaticRecordsCollectionMetadata, (capacity + staticRecordsNew.Count));
                        _staticRecords.AddAll(staticRecordsNew);
                    }
                    break;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        /// <summary>
        /// Verifies if the child collection given the collection index is empty.
        /// This method is used to avoid the child collections' lazy loading when it's not necessary.
        /// </summary>
        /// <param name="collectionIndex">The collection index</param>
        /// <excludedoc />
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            switch (collectionIndex) {
                case CollectionIndex.Attributes:
                    // The public accessors are used here; they return the placeholder when nothing
                    // has been added, so this check never sees null.
                    return Attributes.IsEmpty<EntityAttribute>();
                case CollectionIndex.StaticRecords:
                    return StaticRecords.IsEmpty<StaticRecord>();
                default:                    
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// Adds a child in a collection and updates its parent and index.
        /// </summary>
        /// <param name="child">EntityAttribute object that is being added</param>
        /// <param name="isLazyLoading">Indicates if we are loading the object from disk, and not because of a forward operation, or as an explicit add</param>
        /// <excludedoc />
        void IParent<EntityAttribute>.AddChild(EntityAttribute child, bool isLazyLoading) {
            // Initialize replaces the empty placeholder with a real collection the first time a
            // child is added; it goes through the property setter so that this swap is recorded
            // for undo.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                Attributes = Collections.Initialize(Attributes, this, AttributesCollectionMetadata);
                DebugExtensions.AndCheckResult(Attributes.Add(child));
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Removes a child from a collection and updates its parent and index.
        /// </summary>
        /// <param name="child">EntityAttribute object being removed</param>
        /// <excludedoc />
        void IParent<EntityAttribute>.RemoveChild(EntityAttribute child) {
            // The index is taken before removal, because it is passed to OnAfterChildRemoved after
            // the child has left the collection. The result check expects the child to be present.
            int indexInParent = Attributes.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Attributes.RemoveAt(indexInParent));

            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Performs the updates in the object after one of its children is updated.
        /// </summary>
        /// <param name="child">EntityAttribute object that was updated</param>
        /// <param name="originalChangeMetadata">The metadata that lead to the update</param>
        /// <param name="originalChangeMetadataOwner">The owner of the metadata that lead to the update</param>
        /// <param name="ignoreChangeTracking">True if the change should not be registered</param>
        /// <excludedoc />
        void IParent<EntityAttribute>.OnChildUpdate(EntityAttribute child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Returns the metadata object for the collection in which the child is contained.
        /// </summary>
        /// <param name="child">EntityAttribute object whose collection metadata is returned</param>
        /// <excludedoc />
        CollectionMetadata IParent<EntityAttribute>.GetChildCollectionMetadata(EntityAttribute child) {
            return AttributesCollectionMetadata;
        }

        /// <summary>
        /// Returns the collection in which the specific child is contained.
        /// </summary>
        /// <param name="child">EntityAttribute object whose collection is returned</param>
        /// <excludedoc />
        ISSCollection<EntityAttribute> IParent<EntityAttribute>.GetChildCollection(EntityAttribute child) {
            return Attributes;
        }

        /// <summary>
        /// Adds a child in a collection and updates its parent and index.
        /// </summary>
        /// <param name="child">StaticRecord object that is being added</param>
        /// <param name="isLazyLoading">Indicates if we are loading the object from disk, and not because of a forward operation, or as an explicit add</param>
        /// <excludedoc />
        void IParent<StaticRecord>.AddChild(StaticRecord child, bool isLazyLoading) {
            // Same lazy replacement of the placeholder as for attributes, recorded for undo
            // through the property setter.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                StaticRecords = Collections.Initialize(StaticRecords, this, StaticRecordsCollectionMetadata);
                DebugExtensions.AndCheckResult(StaticRecords.Add(child));
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(StaticRecordsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Removes a child from a collection and updates its parent and index.
        /// </summary>
        /// <param name="child">StaticRecord object being removed</param>
        /// <excludedoc />
        void IParent<StaticRecord>.RemoveChild(StaticRecord child) {
            // Static records are removed by identity rather than by position, so -1 is passed on
            // as the index.
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => StaticRecords.Remove(child).AndCheckResult());

            OnCollectionUpdate(StaticRecordsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Performs the updates in the object after one of its children is updated.
        /// </summary>
        /// <param name="child">StaticRecord object that was updated</param>
        /// <param name="originalChangeMetadata">The metadata that lead to the update</param>
        /// <param name="originalChangeMetadataOwner">The owner of the metadata that lead to the update</param>
        /// <param name="ignoreChangeTracking">True if the change should not be registered</param>
        /// <excludedoc />
        void IParent<StaticRecord>.OnChildUpdate(StaticRecord child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(StaticRecordsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Returns the metadata object for the collection in which the child is contained.
        /// </summary>
        /// <param name="child">StaticRecord object whose collection metadata is returned</param>
        /// <excludedoc />
        CollectionMetadata IParent<StaticRecord>.GetChildCollectionMetadata(StaticRecord child) {
            return StaticRecordsCollectionMetadata;
        }

        /// <summary>
        /// Returns the collection in which the specific child is contained.
        /// </summary>
        /// <param name="child">StaticRecord object whose collection is returned</param>
        /// <excludedoc />
        ISSCollection<StaticRecord> IParent<StaticRecord>.GetChildCollection(StaticRecord child) {
            return StaticRecords;
        }

        /// <summary>
        /// Returns the metadata object for a collection accepting the given kind.
        /// </summary>
        /// <param name="kind">The child kind for which the child collection is needed</param>
        /// <excludedoc />
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if (kind == AbstractEntityAttributeKind<EntityAttribute.Kind>.Instance)
                return AttributesCollectionMetadata;
            if (kind == AbstractReferenceableStaticRecordKind<StaticRecord.Kind>.Instance)
                return StaticRecordsCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }


        #endregion

        #region Other Code
        #region Other Properties
        /// <summary>
        /// Always false: an entity must have a name.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional {
            get { return false; }
        }

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor {
            get { return NamePropertyDescriptor; }
        }
        #endregion

        #region Specific Properties
        /// <excludedoc />
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                // Cached once per instance; Name comes first, followed by the two child collection
                // wrappers.
                if (specificProperties == null)
                    specificProperties = new List<IPropertyDescriptor>() {
                            NamePropertyDescriptor,

                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Attributes, "Attributes"){
                        },
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.StaticRecords, "StaticRecords"){
                        }
                    };

                return specificProperties;
            }
        }
        /// <excludedoc />
        protected override List<IPropertyDescriptor> PropertyCollection {
            get
            {
                // The lock is taken on the type, so every instance of every subclass shares it;
                // the cached lists are built once and reused, and CustomizePropertiesOrder runs
                // only on the first build.
                lock (typeof(AbstractCoreEntity))
                {
                    if (inheritedProperties == null)
                        inheritedProperties = new List<IPropertyDescriptor>() {
                                AbstractNamedRecord.DescriptionPropertyDescriptor,
                               AbstractEntity.UpdateBehaviorPropertyDescriptor,
                                AbstractEntity.ExposeProcessEventsPropertyDescriptor,
                                AbstractEntity.IsMultitenantPropertyDescriptor,
                                AbstractEntity.ShowTenantIdentifierPropertyDescriptor,
                                AbstractEntity.UseTranslationsPropertyDescriptor,
                                AbstractEntity.PrettyNamePropertyDescriptor,
                                AbstractEntity.PrettyNamePluralPropertyDescriptor,
                                AbstractEntity.IsRestrictedInQueriesPropertyDescriptor,
                                AbstractReferenceableEntity.PublicPropertyDescriptor,
                                AbstractEntity.ExposeReadOnlyPropertyDescriptor,
                                AbstractReferenceableEntity.IdentifierPropertyDescriptor,
                                AbstractReferenceableEntity.LabelPropertyDescriptor,
                                AbstractReferenceableEntity.OrderByPropertyDescriptor,
                                AbstractReferenceableEntity.IsActivePropertyDescriptor
                    };

                    if (propertyCollection == null) {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        #endregion

        #region Invalidate Dependents On Property Change
        /// <excludedoc />
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

            // Attribute verification depends on the entity's indices, so it is invalidated when
            // the indices collection changes.
            if (metadata == AbstractReferenceableEntity.EntityIndicesCollectionMetadata) {
                this.GetDirectChildrenOfType<EntityAttribute>().Apply(o => o.InvalidateSelfVerifyCache());
            }

            if (metadata == AbstractReferenceableEntity.IdentifierPropertyMetadata) {
                this.GetDirectChildrenOfType<AbstractEntityAttribute>().Apply(o => o.InvalidateSelfVerifyCache());
            }

            // A rename changes the compiled and debug identity of child signatures and nodes, so
            // their hashes are dropped. Process activities that use this entity as their event
            // provider have their verification reset.
            if (metadata == NamePropertyMetadata) {
                this.GetDirectChildrenOfType<AbstractActionSignature>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
                this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
                this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
                this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
                this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
                this.GetDirectChildrenOfType<NRNodes.WebScreen>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
                this.GetDirectChildrenOfType<NRNodes.WebBlock>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
                this.GetDirectChildrenOfType<ProcessNodes.AbstractProcessActivity>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
                ReferersOfType<ProcessNodes.HumanActivity>().Where(e => e.EventProvider == this).Apply(o => o.InvalidateSelfVerifyCache());
                ReferersOfType<ProcessNodes.WaitActivity>().Where(e => e.EventProvider == this).Apply(o => o.InvalidateSelfVerifyCache());
                ReferersOfType<ProcessNodes.ConditionalStart>().Where(e => e.EventProvider == this).Apply(o => o.InvalidateSelfVerifyCache());
            }
        }
        #endregion

        /// <excludedoc />
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            #region AUTO-GENERATED CODE
            base.CallEventsForMergedProperties(wasSet);

            //Merge Property Name
            if (wasSet(AbstractCoreEntity.NamePropertyMetadata))
                OnPropertyUpdate(AbstractCoreEntity.NamePropertyMetadata);

            #endregion
        }

        /// <excludedoc />
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
            #region AUTO-GENERATED CODE
            base.MergeRegularProperties(skippedProperties);

            var foreignObject = (AbstractCoreEntity)Match.ForeignObject;

            //Merge  Property Name
            if (Match.SkipProperty(NamePropertyMetadata))
                skippedProperties.Add(NamePropertyMetadata);
            else
                SetName(foreignObject.Name, SetReason.Merge);

            #endregion //AUTO-GENERATED CODE
        }

        /// <excludedoc />
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            // A change to Public affects anonymous structures and list types built from this
            // entity, so their referers' verification is reset along with this entity's direct
            // referers.
            if (wasSet(AbstractReferenceableEntity.PublicPropertyMetadata)) {
                var anonimousStructures = (from attr
                                            in ReferersOfType<AnonymousStructureAttribute>()
                                           select attr.Parent).Distinct();

                foreach (var anonimousStructure in anonimousStructures) {
                    // Update the referers of the anonymous structures having the attributs
                    // of the updated entity
                    anonimousStructure.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                    // Referers of the anonymous structure's list type are reset too, when that
                    // list type exists.
                    if (anonimousStructure.ListType != null)
                        anonimousStructure.ListType.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                }

                foreach (var listType in ReferersOfType<ListType>()) {
                    // Update the referers of the list types refering to the current entity
                    listType.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                }

                //Observation: current entity applies conditional visibility in its own private properties, therefore do not refresh self
                Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
            }
        }
        #endregion
    }
}
