/*
 * Abstract base for the items of a simple query's ordering list. It holds five audit fields
 * (creator, last modifier and date, last merger and date) and an ordered child collection of
 * metadata objects. Each public setter goes through a private Set method that normalizes strings
 * and skips unchanged values. When the value does change, it records an undoable change field
 * under the object's write lock, assigns the value and raises a property update. The same fields
 * and collection are written and read in matching order for undo, saved and loaded as XML
 * attributes and children, and copied from a matched foreign object during merge. Static metadata
 * and descriptor objects describe each field to the rest of the model, and the descriptor lists
 * are built lazily and shared by every instance.
 */
#pragma warning disable 1591, 169, 414
using C5;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Properties;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
namespace ServiceStudio.Model
{
    using static ServiceStudio.Model.Nodes;
    /// <summary>
    /// This type is abstract - it should not have instances.
    /// This object is not of a specified kind.
    /// The type AbstractQueryOrderItem is abstract. You can never have an element of this type.
    /// </summary>
    //The class is public.
    public abstract partial class AbstractQueryOrderItem : AbstractObject, IParent<AbstractMetadata>
    {
        /// <summary>
        /// Each concrete subclass supplies its kind here, and the sealed AbstractObjectKind
        /// override returns this same value, so subclasses cannot report a different object kind.
        /// </summary>
        public abstract global::ServiceStudio.Model.AbstractQueryOrderItemKind AbstractQueryOrderItemKind { get; }
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        /// <summary>
        /// Starts as the shared empty sequence, and each constructor resets it to that. It is
        /// replaced by a real owned sequence on the first AddChild or when children are loaded.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Per-instance cache of the descriptor array built on the first read of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These three lists are static, so one copy is shared by every instance of every subclass
        /// of this type once built.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        //The object is not of a specified kind.
        public sealed override AbstractObjectKind AbstractObjectKind { get { return this.AbstractQueryOrderItemKind; } }
    #region Properties

        #region CreatedBy
        /// <summary>
        /// Public writes use SetReason.PropertyChanged. Merge calls the private setter directly
        /// with SetReason.Merge, and the reason is passed but not read inside the setter.
        /// </summary>
        public string CreatedBy
        {
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
            get { return _createdBy; }
        }
        [System.ComponentModel.Browsable(false)]
        private void SetCreatedBy(string value, SetReason reason)
        {
            // The incoming value is normalized before the comparison, so both the equality test
            // and the stored field use the normalized form.
            value = value.FixEmptyStringAndRemoveNewLines();
            // When the normalized value equals the current one, no lock is taken, no change is
            // recorded and no update event is raised.
            if (_createdBy != value)
            {
                this.EnterWriteLock();
                try
                {
                    // The change field is created before the assignment, while the field still
                    // holds its previous value, using the static getter and setter delegates
                    // declared below.
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    // The update event is raised while the write lock is still held, before the
                    // finally block releases it.
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    // Released in finally, so the lock is freed even if recording the change or
                    // the update handler throws.
                    this.ExitWriteLock();
                }
            }
        }
        #endregion
        
        #region LastModifiedBy
        public string LastModifiedBy
        {
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
            get { return _lastModifiedBy; }
        }
        [System.ComponentModel.Browsable(false)]
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            // Same sequence as SetCreatedBy: normalize, compare, then record the change, assign
            // and raise the event under the write lock.
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_lastModifiedBy != value)
            {
                this.EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }
        #endregion
        
        #region LastModifiedDate
        public DateTime LastModifiedDate
        {
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
            get { return _lastModifiedDate; }
        }
        [System.ComponentModel.Browsable(false)]
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            // DateTime values are compared by value and are not normalized, so any difference in
            // ticks or Kind counts as a change.
            if (_lastModifiedDate != value)
            {
                this.EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }
        #endregion
        
        #region LastMergedBy
        public string LastMergedBy
        {
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
            get { return _lastMergedBy; }
        }
        [System.ComponentModel.Browsable(false)]
        private void SetLastMergedBy(string value, SetReason reason)
        {
            // Uses the same string normalization as the other "By" fields before comparing.
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_lastMergedBy != value)
            {
                this.EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }
        #endregion
        
        #region LastMergedDate
        public DateTime LastMergedDate
        {
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
            get { return _lastMergedDate; }
        }
        [System.ComponentModel.Browsable(false)]
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            // Same pattern as SetLastModifiedDate: a value comparison, then record, assign and
            // notify under the lock.
            if (_lastMergedDate != value)
            {
                this.EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }
        #endregion


    #endregion
        /// <summary>
        /// Objects of this type report that they do not take part in find.
        /// </summary>
        public override bool SupportsFind { get { return false; }}
        
        #region Parent
        /// <summary>
        /// Casts the generic parent. A non-null parent that is not a SimpleQuery throws
        /// InvalidCastException here.
        /// </summary>
        public Nodes.SimpleQuery Parent { get { return (Nodes.SimpleQuery)GetParent(); } }
        #endregion
        
        /// <summary>
        /// Dispatches the action with the typed parent and this item, so the action sees both sides
        /// of the parent-child link.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) { action.Execute(Parent, this); }
        
        #region Properties
		public override IEnumerable<PropertyDescriptor> Properties
		{
            get
            {
                // Built once per instance as the base descriptors followed by the five audit
                // descriptors in a fixed order. ToArray materializes the sequence so later reads
                // reuse the array instead of re-running Concat.
                if (properties == null)
                {
                    properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[]{CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor}).ToArray();
                }
                return properties;
            }
        }
        
        /// <summary>
        /// Matches names with ordinary string equality against each audit descriptor in turn. Any
        /// other name, including null, falls through to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == CreatedByPropertyDescriptor.Name) return CreatedByPropertyDescriptor;
            if (name == LastModifiedByPropertyDescriptor.Name) return LastModifiedByPropertyDescriptor;
            if (name == LastModifiedDatePropertyDescriptor.Name) return LastModifiedDatePropertyDescriptor;
            if (name == LastMergedByPropertyDescriptor.Name) return LastMergedByPropertyDescriptor;
            if (name == LastMergedDatePropertyDescriptor.Name) return LastMergedDatePropertyDescriptor;
            return base.GetPropertyByName(name);
        }
        #endregion

        #region Children Collections

		#region Metadata
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
			// The private setter records a change field but takes no lock and raises no event.
			// Callers such as AddChild raise the collection event themselves.
			private set
			{
				if (_metadata != value)
				{
					Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
					_metadata = value;
				}
			}
        }
        #endregion

        #endregion

        #region Private/Internal

        #region Merge

        /// <summary>
        /// Runs the base ordering first, then reorders this item's metadata children to match the
        /// matched foreign object's order. Nothing happens when the merge skips the Metadata
        /// collection or the sequence is null.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            var op = (AbstractQueryOrderItem)Match.ForeignObject;
            if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null)
            {
                // The collection event with ChildMoved is raised only when MergeOrderWith reports
                // that the order actually changed.
                if(Metadata.MergeOrderWith(op.Metadata))
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }
        #endregion


        /// <summary>
        /// The Metadata collection accepts only metadata kinds that also pass IsAllowedIn for this
        /// owner. Every other collection index is decided by the base class.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
        
        /// <summary>
        /// Returns the field directly, so callers may receive the shared empty placeholder rather
        /// than an owned sequence. The skipUnloadedObjects flag is not used for this collection.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Metadata) return _metadata;
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
        
        /// <summary>
        /// Prepares the Metadata collection before loaded children are added. It then returns early
        /// so the base class never handles this index.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                // Debug-only checks that the current sequence is still the read-only placeholder.
                // When the feature flag is on, they also accept a collection index that may
                // contain system objects.
                if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                else DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                // The normal case: no children yet, so a fresh owned sequence sized to the
                // expected child count replaces the placeholder.
                if (_metadata.IsEmpty())
                {
                    _metadata = ServiceStudio.Model.Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else
                {
                    // The collection already holds items, and those must all come from the system
                    // structure. They are copied into a larger sequence first. For example, 2
                    // existing system items and capacity 5 give a new sequence of capacity 7 that
                    // starts with those 2 items, and loaded children follow them.
                    DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                    var oldValue = _metadata;
                    _metadata = ServiceStudio.Model.Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldValue.Count);
                    _metadata.AddAll(oldValue);
                }
                return;
            }

            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }
        
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            // Reads through the Metadata property, which returns the same field as
            // TryGetChildCollection.
            if (collectionIndex == CollectionIndex.Metadata) return Metadata.IsEmpty();
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
        
		#region IParent<AbstractMetadata> Members

        /// <summary>
        /// Adds a metadata child inside the scope-cache wrapper, passing the lazy-loading flag on
        /// to it.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Initialize turns the placeholder into a sequence owned by this object before
                // Add. Assigning through the private setter records the swap as a change field.
                Metadata = Metadata.Initialize(this, MetadataCollectionMetadata, null);
                // AndCheckResult checks the result of Add. The after-added hook and the
                // ChildCreated event run outside the wrapper, hook first.
                Metadata.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }
        
        /// <summary>
        /// The index is taken before removal so OnAfterChildRemoved gets the position the child
        /// held. AndCheckResult checks the IndexOf result, for example a child that is not in the
        /// collection.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));
            // Unlike AddChild, the collection event here is raised before the after-removed hook.
            // Removal always passes false for lazy loading.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }
        
        /// <summary>
        /// Forwards a child's change as a ChildUpdated event on the Metadata collection. It carries
        /// the original change's metadata, owner and change-tracking flag, then runs the
        /// after-updated hook.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        
        /// <summary>
        /// Both lookups ignore the child argument, because this type has only one child collection.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) { return MetadataCollectionMetadata; }
        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) { return Metadata; }
        #endregion
        
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Any metadata kind maps to the Metadata collection. Other kinds are resolved by the
            // base class.
            if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion



        #region Property Metadata

        /// <summary>
        /// Static delegates that read and write the private field directly, bypassing
        /// normalization, locking and events. The setter methods pass them to CreateChangeField.
        /// </summary>
        protected static readonly Func<AbstractQueryOrderItem, string> _createdByGetter = obj => obj._createdBy;
        protected static readonly Action<AbstractQueryOrderItem, string> _createdBySetter = (obj, val) => { obj._createdBy = val; };
        /// <summary>
        /// Property metadata keyed by the name "CreatedBy". The setter, serializer, XML saver and
        /// merge code all pass this object to identify the field.
        /// </summary>
        internal static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        protected static readonly Func<AbstractQueryOrderItem, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        protected static readonly Action<AbstractQueryOrderItem, string> _lastModifiedBySetter = (obj, val) => { obj._lastModifiedBy = val; };
        internal static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        protected static readonly Func<AbstractQueryOrderItem, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        protected static readonly Action<AbstractQueryOrderItem, DateTime> _lastModifiedDateSetter = (obj, val) => { obj._lastModifiedDate = val; };
        internal static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        protected static readonly Func<AbstractQueryOrderItem, string> _lastMergedByGetter = obj => obj._lastMergedBy;
        protected static readonly Action<AbstractQueryOrderItem, string> _lastMergedBySetter = (obj, val) => { obj._lastMergedBy = val; };
        internal static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        protected static readonly Func<AbstractQueryOrderItem, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        protected static readonly Action<AbstractQueryOrderItem, DateTime> _lastMergedDateSetter = (obj, val) => { obj._lastMergedDate = val; };
        internal static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        /// <summary>
        /// Accessors for the child sequence, used by the Metadata property's private setter when it
        /// records a change field.
        /// </summary>
        protected static readonly Func<AbstractQueryOrderItem, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        protected static readonly Action<AbstractQueryOrderItem, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => { obj._metadata = val; };
        /// <summary>
        /// Describes the Metadata collection: its index, the kind its children must have
        /// (AbstractMetadataKind) and the flags the collection machinery reads.
        /// </summary>
        internal static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
        #endregion

        #region Property Descriptor
        /// <summary>
        /// Descriptors read and write through the public properties, so edits made through a
        /// descriptor get normalization, undo recording and events. The string descriptors report
        /// null as their default value.
        /// </summary>
        public static readonly StringPropertyDescriptor<AbstractQueryOrderItem> CreatedByPropertyDescriptor = 
                new StringPropertyDescriptor<AbstractQueryOrderItem>(new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null), o => CreatedByPropertyMetadata, 
                obj => obj.CreatedBy, (obj, val) => obj.CreatedBy = val, false);
        public static readonly StringPropertyDescriptor<AbstractQueryOrderItem> LastModifiedByPropertyDescriptor = 
                new StringPropertyDescriptor<AbstractQueryOrderItem>(new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null), o => LastModifiedByPropertyMetadata, 
                obj => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val, false);
        /// <summary>
        /// The date descriptors report default(DateTime) as their default value and route through
        /// the public date properties.
        /// </summary>
        public static readonly DateTimePropertyDescriptor<AbstractQueryOrderItem> LastModifiedDatePropertyDescriptor = 
                new DateTimePropertyDescriptor<AbstractQueryOrderItem>(new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null), o => LastModifiedDatePropertyMetadata, 
                obj => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);
        public static readonly StringPropertyDescriptor<AbstractQueryOrderItem> LastMergedByPropertyDescriptor = 
                new StringPropertyDescriptor<AbstractQueryOrderItem>(new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null), o => LastMergedByPropertyMetadata, 
                obj => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val, false);
        public static readonly DateTimePropertyDescriptor<AbstractQueryOrderItem> LastMergedDatePropertyDescriptor = 
                new DateTimePropertyDescriptor<AbstractQueryOrderItem>(new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null), o => LastMergedDatePropertyMetadata, 
                obj => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);
        #endregion

        #region Constructor
        /// <summary>
        /// Converts the SimpleQuery parent with a runtime cast to the interface the next
        /// constructor needs.
        /// </summary>
        protected AbstractQueryOrderItem(Nodes.SimpleQuery parent)
            : this((IParent<AbstractQueryOrderItem>)parent){ }
        
        /// <summary>
        /// Registers with the parent's object form, then resets the child sequence to the empty
        /// placeholder. The write lock is entered and released around an empty body.
        /// </summary>
        protected AbstractQueryOrderItem(IParent<AbstractQueryOrderItem> parent) : base(parent.AsAbstractObject)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used when an object is created from a key alone. Only the child sequence is set, and the
        /// audit fields keep their default values.
        /// </summary>
        protected AbstractQueryOrderItem(ObjectKey key) : base(key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
        
        /// <summary>
        /// Rebuilds an object from undo data. The reads must follow exactly the order Serialize
        /// writes: the three strings and two dates in their declared order, then the metadata
        /// sequence.
        /// </summary>
        protected AbstractQueryOrderItem(IUndoDeserializer reader)
			: base(reader)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
			reader.Read(out _metadata);
			// A null sequence from the reader is replaced by the empty placeholder so later code
			// can call Metadata without a null check.
			if (_metadata == null) _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
        #endregion Constructor



        #region Serialization/Deserialization



        #region IUndoableOperation
        /// <summary>
        /// Writes base data first, then each field only when the writer asks for it, in the same
        /// order the undo constructor reads them back.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(CreatedByPropertyMetadata)) writer.Write(_createdBy);
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) writer.Write(_lastModifiedBy);
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) writer.Write(_lastModifiedDate);
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) writer.Write(_lastMergedBy);
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) writer.Write(_lastMergedDate);
			if (writer.ShouldSerialize(MetadataCollectionMetadata)) writer.Write(Metadata);
        }
        #endregion
        
        #region Load/Save



        #region Load

        /// <summary>
        /// Assigns loaded values straight to the fields. Unlike the setters, this skips
        /// normalization, change recording and update events.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
        }
        #endregion

        #region Save

        /// <summary>
        /// Adds each audit value as an XML attribute only when the saver decides it should be saved
        /// for this object.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, CreatedByPropertyMetadata)) saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
        }



        #endregion

        /// <summary>
        /// Loads base children first, then the Metadata collection when the loader selects it,
        /// handing over this object and the collection index.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(MetadataCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.Metadata);
        }
        
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // Passes the current sequence and its count so the saver knows how many children to
            // write.
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
        }
        #endregion

        #endregion


        
        /// <summary>
        /// Runs after a merge and raises an update event only for the properties that the wasSet
        /// callback reports as set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(CreatedByPropertyMetadata)) OnPropertyUpdate(CreatedByPropertyMetadata);
            if (wasSet(LastModifiedByPropertyMetadata)) OnPropertyUpdate(LastModifiedByPropertyMetadata);
            if (wasSet(LastModifiedDatePropertyMetadata)) OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            if (wasSet(LastMergedByPropertyMetadata)) OnPropertyUpdate(LastMergedByPropertyMetadata);
            if (wasSet(LastMergedDatePropertyMetadata)) OnPropertyUpdate(LastMergedDatePropertyMetadata);
        }

        /// <summary>
        /// For each audit field, the property is either recorded in skippedProperties or copied
        /// from the matched foreign object. Copies go through the private setter with
        /// SetReason.Merge, so the usual normalization, equality check, undo record and event all
        /// apply.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var op = (AbstractQueryOrderItem)Match.ForeignObject;
            if (Match.SkipProperty(CreatedByPropertyMetadata)) skippedProperties.Add(CreatedByPropertyMetadata);
            else SetCreatedBy(op.CreatedBy, SetReason.Merge);
            if (Match.SkipProperty(LastModifiedByPropertyMetadata)) skippedProperties.Add(LastModifiedByPropertyMetadata);
            else SetLastModifiedBy(op.LastModifiedBy, SetReason.Merge);
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) skippedProperties.Add(LastModifiedDatePropertyMetadata);
            else SetLastModifiedDate(op.LastModifiedDate, SetReason.Merge);
            if (Match.SkipProperty(LastMergedByPropertyMetadata)) skippedProperties.Add(LastMergedByPropertyMetadata);
            else SetLastMergedBy(op.LastMergedBy, SetReason.Merge);
            if (Match.SkipProperty(LastMergedDatePropertyMetadata)) skippedProperties.Add(LastMergedDatePropertyMetadata);
            else SetLastMergedDate(op.LastMergedDate, SetReason.Merge);
        }

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built lazily without a lock, as the five audit descriptors followed by a wrapper
                // descriptor for the Metadata children.
                if (specificProperties == null) { specificProperties = new List<IPropertyDescriptor>() { CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata") }; }
                return specificProperties;
            }
        }

        protected override  List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locks on the type object so that only one thread at a time builds the shared
                // list.
                lock (typeof(AbstractQueryOrderItem))
                {
                    // The inherited list is created empty, so the combined list holds only the
                    // specific descriptors, in the order CustomizePropertiesOrder leaves them.
                    if (inheritedProperties == null) { inheritedProperties = new List<IPropertyDescriptor>(); }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    // Returns the same shared list on every call once it has been built.
                    return propertyCollection;
                }
            }
        }

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            // Records a usage of the ElementsMetadata feature when at least one metadata child's
            // kind has no model feature or a different one. An empty Metadata collection adds no
            // usage.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)) addUsage(global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);

        }


    #region Scopes/Entries
        /// <summary>
        /// A cache that stores named references to objects in scope.
        /// This type must not be used directly. Use ScopeCache.&lt;NameOfCache&gt; instead.
        /// </summary>
        protected class AbstractQueryOrderItemScopeCache : AbstractObjectScopeCache
        {
            /// <summary>
            /// Casts the base owner back to this type.
            /// </summary>
            private AbstractQueryOrderItem Owner { get { return (AbstractQueryOrderItem)owner; } }

            public AbstractQueryOrderItemScopeCache(AbstractQueryOrderItem owner)
                : base(owner) { }
            
            /// <summary>
            /// Adds only the base class entries, so this level contributes no named scope entries
            /// of its own.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
            
        }

        /// <summary>
        /// A parent for other layers in the hierarchy of EntryLayers of one ScopeCache.
        /// This type must not be used directly. Use ScopeCache.&lt;NameOfCache&gt;.&lt;NameOfLayer&gt; instead.
        /// </summary>
        protected class AbstractQueryOrderItemScopeEntry : ServiceStudio.Scope.AbstractObjectScopeEntry
        {
            /// <summary>
            /// Casts the scope entry's owner object back to this type.
            /// </summary>
            private AbstractQueryOrderItem Owner { get { return (AbstractQueryOrderItem)OwnerObject; } }
 
            /// <summary>
            /// Passes the parent entry, context and owner straight to the base scope entry.
            /// </summary>
            public AbstractQueryOrderItemScopeEntry(ScopeEntry parent, AbstractObject context, AbstractQueryOrderItem owner)
                : base(parent, context, owner){ }
        }
        #endregion Scopes/Entries
    }
}
#pragma warning restore 1591, 169, 414
