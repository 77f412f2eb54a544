/*
 * Adds to a database view model element three audit name fields (created by, last modified by,
 * last merged by), two audit dates, a Public flag and a child collection of metadata elements. It
 * connects each of them to the model's editing, change recording, binary and XML serialization,
 * and merge code. Each writable field goes through a private Set method that normalizes strings,
 * takes the write lock, records the change with Operations using a static getter and setter pair,
 * and then raises a property update. The static constructor builds those accessor pairs and the
 * PropertyMetadata and descriptor objects, which the serializers and the merge code use as keys to
 * decide what to read, write or skip. The Metadata collection starts as a shared empty sequence
 * and is replaced by a real one when a child is added or the loader initializes it. The IParent
 * methods route adds, removes and child updates through that collection and raise collection
 * events.
 */
#region Using Directives

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;

using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Common;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Merge;
using ServiceStudio.Import;
using ServiceStudio.DragDrop;
using ServiceStudio.CopyPaste;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation;
using Metadata = ServiceStudio.Model.Metadata;

using ServiceStudio.ModelFeatures;
using BridaNia.MetaModel.Enumerations;

#endregion

namespace ServiceStudio.Model
{
	public abstract partial class AbstractReferenceableDatabaseView : AbstractDatabaseView, ITopLevelReferenceableElement, IParent<AbstractMetadata>
	{
		/// <summary>
		/// Audit fields and the Public flag. Edits go through the Set methods below, but the
		/// deserializing constructor and LoadPropertyAttributes assign these fields directly.
		/// </summary>
		private string _createdBy;
		private string _lastModifiedBy;
		private DateTime _lastModifiedDate;
		private string _lastMergedBy;
		private DateTime _lastMergedDate;
		private bool _public;
		/// <summary>
		/// Starts as a shared empty sequence, so no collection object of its own exists until a
		/// child is added or the loader initializes the collection. AddChild and
		/// InitializeCollectionDuringLoad both swap in a real sequence before items go in.
		/// </summary>
		private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
		/// <summary>
		/// Static field accessors, built once in the static constructor. The change-recording calls
		/// receive these so the recorded change can read and write the field on the instance it was
		/// made on.
		/// </summary>
		private static readonly Func<AbstractReferenceableDatabaseView, string> _createdByGetter;
		private static readonly Func<AbstractReferenceableDatabaseView, string> _lastModifiedByGetter;
		private static readonly Func<AbstractReferenceableDatabaseView, DateTime> _lastModifiedDateGetter;
		private static readonly Func<AbstractReferenceableDatabaseView, string> _lastMergedByGetter;
		private static readonly Func<AbstractReferenceableDatabaseView, DateTime> _lastMergedDateGetter;
		private static readonly Func<AbstractReferenceableDatabaseView, bool> _publicGetter;
		private static readonly Func<AbstractReferenceableDatabaseView, ISSSequence<AbstractMetadata>> _metadataGetter;
		private static readonly Action<AbstractReferenceableDatabaseView, string> _createdBySetter;
		private static readonly Action<AbstractReferenceableDatabaseView, string> _lastModifiedBySetter;
		private static readonly Action<AbstractReferenceableDatabaseView, DateTime> _lastModifiedDateSetter;
		private static readonly Action<AbstractReferenceableDatabaseView, string> _lastMergedBySetter;
		private static readonly Action<AbstractReferenceableDatabaseView, DateTime> _lastMergedDateSetter;
		private static readonly Action<AbstractReferenceableDatabaseView, bool> _publicSetter;
		private static readonly Action<AbstractReferenceableDatabaseView, ISSSequence<AbstractMetadata>> _metadataSetter;
		/// <summary>
		/// Describe each field to the serializers, the merge matcher and the notification calls.
		/// These objects are the keys passed to ShouldSerialize, ShouldSave, SkipProperty, wasSet
		/// and OnPropertyUpdate.
		/// </summary>
		public static readonly PropertyMetadata CreatedByPropertyMetadata;
		public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
		public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
		public static readonly PropertyMetadata LastMergedByPropertyMetadata;
		public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
		public static readonly PropertyMetadata PublicPropertyMetadata;
		public static readonly CollectionMetadata MetadataCollectionMetadata;
		/// <summary>
		/// Editor-facing descriptors. Their setters go through the public properties, so edits made
		/// through them get the same normalization, lock and change recording as direct
		/// assignments.
		/// </summary>
		public static readonly StringPropertyDescriptor<AbstractReferenceableDatabaseView> CreatedByPropertyDescriptor;
		public static readonly StringPropertyDescriptor<AbstractReferenceableDatabaseView> LastModifiedByPropertyDescriptor;
		public static readonly DateTimePropertyDescriptor<AbstractReferenceableDatabaseView> LastModifiedDatePropertyDescriptor;
		public static readonly StringPropertyDescriptor<AbstractReferenceableDatabaseView> LastMergedByPropertyDescriptor;
		public static readonly DateTimePropertyDescriptor<AbstractReferenceableDatabaseView> LastMergedDatePropertyDescriptor;
		public static readonly BooleanPropertyDescriptor<AbstractReferenceableDatabaseView> PublicPropertyDescriptor;
		/// <summary>
		/// Per-instance cache of the combined descriptor list, filled on the first read of
		/// Properties.
		/// </summary>
		private IEnumerable<PropertyDescriptor> properties;
		/// <summary>
		/// Shared by all instances and built lazily. PropertyCollection fills the combined list
		/// under a lock on the type.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;		
		#region Properties
		/// <summary>
		/// Indirect references to this element never hide it.
		/// </summary>
		bool ITopLevelReferenceableElement.HiddenWhenIndirectlyReferenced => false;
		
	    /// <summary>
	    /// Each concrete subclass supplies this kind. The sealed base kind below returns it, so
	    /// only one kind has to be provided.
	    /// </summary>
	    public abstract AbstractReferenceableDatabaseViewKind AbstractReferenceableDatabaseViewKind { get; }

	    public sealed override AbstractDatabaseViewKind AbstractDatabaseViewKind => AbstractReferenceableDatabaseViewKind;

		#region CreatedBy
        /// <summary>
        /// Strings are normalized before the comparison. A value that becomes equal after
        /// normalization therefore causes no lock, no recorded change and no notification.
        /// Otherwise recording, writing and notifying all happen under the write lock, which the
        /// finally releases even if recording or notification throws.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);    
            if (_createdBy != value)
            {
                // Listeners called by OnPropertyUpdate run while this lock is still held.
                EnterWriteLock();
                try
                {
					// The record call comes before the assignment, so the getter it receives still
					// sees the old value. The descriptor's C# type is passed along with the
					// accessors.
					Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
					_createdBy = value;
					OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion

		#region LastModifiedBy
        /// <summary>
        /// Same steps as SetCreatedBy, applied to the last-modified author.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);    
            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
					Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
					_lastModifiedBy = value;
					OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion

		#region LastModifiedDate
        /// <summary>
        /// Dates are compared as given, with no normalization. An equal DateTime leaves the object
        /// untouched and raises nothing.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
					Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
					_lastModifiedDate = value;
					OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion

		#region LastMergedBy
        /// <summary>
        /// Same steps as SetCreatedBy, applied to the last-merged author.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);    
            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
					Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
					_lastMergedBy = value;
					OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion

		#region LastMergedDate
        /// <summary>
        /// Same steps as SetLastModifiedDate, applied to the merge date.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
					Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
					_lastMergedDate = value;
					OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion

		#region Public
        /// <summary>
        /// Only a real change of the flag records a change and raises PublicPropertyMetadata.
        /// </summary>
        private void SetPublic(bool value, SetReason reason)
        {
            if (_public != value)
            {
                EnterWriteLock();
                try
                {
					Operations.CreateChangeField(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);
					_public = value;
					OnPropertyUpdate(PublicPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion
		//-----------------------------
        public string CreatedBy
        {
            get => _createdBy;
            // Ordinary edits pass PropertyChanged. MergeRegularProperties calls the Set methods
            // directly with Merge instead.
            set => SetCreatedBy(value, SetReason.PropertyChanged);
        }

        public string LastModifiedBy
        {
            get => _lastModifiedBy;
            set => SetLastModifiedBy(value, SetReason.PropertyChanged);
        }

        public DateTime LastModifiedDate
        {
            get => _lastModifiedDate;
            set => SetLastModifiedDate(value, SetReason.PropertyChanged);
        }

        public string LastMergedBy
        {
            get => _lastMergedBy;
            set => SetLastMergedBy(value, SetReason.PropertyChanged);
        }

        public DateTime LastMergedDate
        {
            get => _lastMergedDate;
            set => SetLastMergedDate(value, SetReason.PropertyChanged);
        }

        public bool Public
        {
            get => _public;
            set => SetPublic(value, SetReason.PropertyChanged);
        }
		
		/// <summary>
		/// The direct cast throws InvalidCastException if the parent is not an ESpace, and yields
		/// null when there is no parent.
		/// </summary>
		public new ESpace Parent =>
			(ESpace) base.GetParent();
		
		/// <summary>
		/// Sealed, so every subclass dispatches parent-dependent actions with its ESpace parent and
		/// itself.
		/// </summary>
		public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built once per instance as the base list followed by this class's six
                // descriptors. ToArray materializes it so later reads do not re-run Concat.
                if (properties == null)
                {
					properties = base.Properties.Concat(new PropertyDescriptor[]{CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor, PublicPropertyDescriptor}).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// The name is checked against this class's six descriptors first. Any other name,
        /// including null, falls through to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == CreatedByPropertyDescriptor.Name)
            {
                return CreatedByPropertyDescriptor;
            }
            else if (name == LastModifiedByPropertyDescriptor.Name)
            {
                return LastModifiedByPropertyDescriptor;
            }
            else if (name == LastModifiedDatePropertyDescriptor.Name)
            {
                return LastModifiedDatePropertyDescriptor;
            }
            else if (name == LastMergedByPropertyDescriptor.Name)
            {
                return LastMergedByPropertyDescriptor;
            }
            else if (name == LastMergedDatePropertyDescriptor.Name)
            {
                return LastMergedDatePropertyDescriptor;
            }
            else if (name == PublicPropertyDescriptor.Name)
            {
                return PublicPropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
		}
             
        #endregion

        #region Collections properties
 
		/// <summary>
		/// The private setter records a swap of the sequence object itself, not changes to its
		/// items. It compares references, so assigning the same instance records nothing.
		/// </summary>
		public ISSSequence<AbstractMetadata> Metadata {
			get {
				return _metadata;
			}
			private set {
				if (_metadata != value){
					Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
					_metadata = value;
				}
			}
		}

		/// <summary>
		/// After the base sequences are reordered, the Metadata items are put in the order of the
		/// matched foreign object's Metadata, unless the match skips that collection. A ChildMoved
		/// event is raised only when MergeOrderWith reports a change.
		/// </summary>
		internal override void MergeSequencesOrder()
		{
			base.MergeSequencesOrder();
			// The cast throws InvalidCastException if the matched foreign object is not an
			// AbstractReferenceableDatabaseView.
			var other = (AbstractReferenceableDatabaseView) Match.ForeignObject;

			if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(other.Metadata))
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
		}

		/// <summary>
		/// Metadata accepts only metadata kinds whose own rule allows this object as a parent.
		/// Other collection indexes are left to the base class.
		/// </summary>
		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
			if (collectionIndex == CollectionIndex.Metadata)
				return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);

            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Returns the field itself, which may still be the shared empty sequence.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Metadata)
                return _metadata;

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Prepares Metadata to receive loaded children. An empty sequence is replaced by a new one
        /// sized to capacity. A non-empty one must hold only system-structure items, which are
        /// copied first into a sequence sized for both.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
			if (collectionIndex == CollectionIndex.Metadata) {
				if (!Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
					// Asserts that the sequence has not been swapped yet. Under the feature flag,
					// a collection index that may contain system objects is also accepted.
					_metadata.IsReadOnly.MustBeTrue();
				} else {
					(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
				}
				if (_metadata.IsEmpty()) {
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
				} else {
					// it is readonly but it is not something added on startup, this happens when there are OML errors (and there are inactive systemobjects)
					_metadata.All(x => x.FromSystemStructure).MustBeTrue();
					var oldMetadata = _metadata;
					// Example: capacity 4 with 2 items already present gives room for 6, and the
					// two existing items keep positions 0 and 1, ahead of the loaded children.
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldMetadata.Count);
					_metadata.AddAll(oldMetadata);
				}
				return;
			}
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        /// <summary>
        /// Reads through the property, so a collection that has not been initialized reports empty.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
			if (collectionIndex == CollectionIndex.Metadata)
				return Metadata.IsEmpty();

			return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// The sequence is initialized and the child added inside the scope-cache change wrapper,
        /// and the lazy-loading flag is passed on. The add result is checked before any event.
        /// After the wrapper, the after-added hook runs first, then the ChildCreated collection
        /// event.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
				// Initialize is assigned back through the private setter, which records the swap
				// only when a different sequence object comes back.
				Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
				Metadata.Add(child).AndCheckResult();
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
		}

		/// <summary>
		/// The index is taken before removal because OnAfterChildRemoved receives the child's
		/// former position. The IndexOf result is checked before anything is removed. Unlike
		/// AddChild, the collection event here comes before the after-removed hook.
		/// </summary>
		void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
		{
			var indexInParent = Metadata.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, indexInParent);
		}

		/// <summary>
		/// A change inside a metadata child is reported as a ChildUpdated event on this collection.
		/// The event carries the original change metadata, its owner and the change-tracking flag.
		/// </summary>
		void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        	OnAfterChildUpdated(child);
        }

		/// <summary>
		/// Every metadata child lives in the one Metadata collection, so the child argument is not
		/// consulted.
		/// </summary>
		CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
		{
			return MetadataCollectionMetadata;
		}

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
			return Metadata;
		}		
		
		/// <summary>
		/// Any metadata kind maps to the Metadata collection; every other kind goes to the base.
		/// </summary>
		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
			if (kind is AbstractMetadataKind)
				return MetadataCollectionMetadata;
			return base.GetChildCollectionMetadataForKind(kind);
		}
		
		/// <summary>
		/// Scope cache for this level. It adds no entries of its own beyond those of the base.
		/// </summary>
		protected class AbstractReferenceableDatabaseViewScopeCache : AbstractDatabaseViewScopeCache
		{
			private AbstractReferenceableDatabaseView Owner => (AbstractReferenceableDatabaseView) owner;
		
			public AbstractReferenceableDatabaseViewScopeCache(AbstractReferenceableDatabaseView owner) : base(owner) {}
			
			protected override void AddEntries()
			{
				base.AddEntries();
			}
		}

		/// <summary>
		/// Scope entry for this level, whose only addition is the typed owner.
		/// </summary>
		protected class AbstractReferenceableDatabaseViewScopeEntry : AbstractDatabaseViewScopeEntry
		{
			private AbstractReferenceableDatabaseView Owner => (AbstractReferenceableDatabaseView) OwnerObject;
		
			public AbstractReferenceableDatabaseViewScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceableDatabaseView owner) : base(parent, context, owner) { }
		}
		#endregion

        /// <summary>
        /// Static and lazily built, so every instance returns the same list. Public comes first,
        /// then the five audit fields, then a wrapper for the Metadata children.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
					specificProperties = new()
					{
						PublicPropertyDescriptor, 
						CreatedByPropertyDescriptor, 
						LastModifiedByPropertyDescriptor, 
						LastModifiedDatePropertyDescriptor, 
						LastMergedByPropertyDescriptor, 
						LastMergedDatePropertyDescriptor, 
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
					};
                }
                return specificProperties;
            }
        }
		
		/// <summary>
		/// The lock on the type lets only one thread at a time build or read the shared lists. Name
		/// and Description come first, then the specific list, and the result is passed to
		/// CustomizePropertiesOrder. The finished list is shared by every instance.
		/// </summary>
		protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
				lock (typeof(AbstractReferenceableDatabaseView)){
					if (inheritedProperties == null)
					{
						inheritedProperties = new() { 
							NamePropertyDescriptor, 
							DescriptionPropertyDescriptor };
					}

                    if (propertyCollection == null)
                    {
                        propertyCollection = new();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
						CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
		
        /// <summary>
        /// Reports ReferenceDatabaseView, through the Public descriptor, when BaseXmlSerializer
        /// says the Public value is saved in OML. Reports ElementsMetadata, with no descriptor,
        /// when any metadata child's kind has a missing or different model feature.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<global::BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            if (BaseXmlSerializer.ValueIsSavedInOml(_public))
            {
                addUsage(ModelFeatures.ModelFeatures.ReferenceDatabaseView, PublicPropertyDescriptor);
            }
            // Example: children whose kinds all carry ElementsMetadata add nothing here. A single
            // child whose kind has a null feature, or another feature, triggers the
            // ElementsMetadata usage.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

	    #region Public constructors
        /// <summary>
        /// The cast requires ESpace to implement IParent of this type; otherwise it throws
        /// InvalidCastException at construction.
        /// </summary>
        protected AbstractReferenceableDatabaseView(ESpace parent, string name) : this((IParent<AbstractReferenceableDatabaseView>)parent, name) {}
            
        /// <summary>
        /// Metadata is reset to the shared empty sequence. The audit fields keep their type
        /// defaults: null strings, default DateTime and false.
        /// </summary>
        protected AbstractReferenceableDatabaseView(IParent<AbstractReferenceableDatabaseView> parent, string name) : base(parent.AsAbstractObject, name)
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
        /// Key-only construction, with no parent passed and empty Metadata.
        /// </summary>
        protected AbstractReferenceableDatabaseView(ObjectKey key) : base(key)
        {
			_metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Used when both the key and the name are known. Metadata starts empty, as in the other
        /// constructors.
        /// </summary>
        protected internal AbstractReferenceableDatabaseView(IParent<AbstractReferenceableDatabaseView> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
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
        #endregion

        #region Constructor for deserialization
        /// <summary>
        /// Reads the six fields and then the Metadata sequence in the same order that Serialize
        /// writes them, so the two methods must change together. A null sequence read back is
        /// replaced by the shared empty one, so Metadata is never null afterwards.
        /// </summary>
        protected AbstractReferenceableDatabaseView(IUndoDeserializer reader) : base(reader)
        {
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			reader.Read(out _createdBy);
			reader.Read(out _lastModifiedBy);
			reader.Read(out _lastModifiedDate);
			reader.Read(out _lastMergedBy);
			reader.Read(out _lastMergedDate);
			reader.Read(out _public);
			reader.Read(out _metadata);
			if (_metadata == null)
				_metadata = Collections.EmptySequence<AbstractMetadata>();
        }
		#endregion

        #region Serialization
        /// <summary>
        /// Each field is written only if the writer asks for its metadata, in a fixed order that
        /// the deserializing constructor follows.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
			base.Serialize(writer);
            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
            {
				writer.Write(_createdBy);
            }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
            {
				writer.Write(_lastModifiedBy);
            }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
            {
				writer.Write(_lastModifiedDate);
            }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
            {
				writer.Write(_lastMergedBy);
            }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
            {
				writer.Write(_lastMergedDate);
            }
            if (writer.ShouldSerialize(PublicPropertyMetadata))
            {
				writer.Write(_public);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
				writer.Write(Metadata);
            }
        }
        #endregion

        #region XML deserialization

        /// <summary>
        /// Fields are assigned directly, bypassing the Set methods. Loading therefore records no
        /// change, raises no event and does no string normalization.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _public = loader.GetBoolean(PublicPropertyMetadata);
        }
        #endregion
		
        #region XML serialization

        /// <summary>
        /// Each attribute is written only when the saver decides its metadata should be saved for
        /// this object.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
            {
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
            {
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
            {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
            {
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
            {
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
            if (saver.ShouldSave(this, PublicPropertyMetadata))
            {
                saver.AddAttribute(PublicPropertyMetadata, _public);
            }
        }
        #endregion
        #region XML children serialization
        /// <summary>
        /// Metadata children are loaded into CollectionIndex.Metadata only when the loader wants
        /// that collection, after the base children.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        
        /// <summary>
        /// Writes the Metadata children and their count after the base children, if the saver wants
        /// that collection.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }
        #endregion

        /// <summary>
        /// Raises a property update for each of this class's properties that the merge reports as
        /// set, after the base class has done the same for its own.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
			base.CallEventsForMergedProperties(wasSet);
			if (wasSet(CreatedByPropertyMetadata))
            {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }
			if (wasSet(LastModifiedByPropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }
			if (wasSet(LastModifiedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }
			if (wasSet(LastMergedByPropertyMetadata))
            {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }
			if (wasSet(LastMergedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
			if (wasSet(PublicPropertyMetadata))
            {
                OnPropertyUpdate(PublicPropertyMetadata);
            }
		}
		
		/// <summary>
		/// For each property, either lists it as skipped by the match or copies the foreign value
		/// through its Set method with SetReason.Merge, so the usual normalization, change
		/// recording and update event apply. Example: if the match skips Public,
		/// PublicPropertyMetadata goes into skippedProperties and this object's Public stays
		/// unchanged.
		/// </summary>
		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
		{
			base.MergeRegularProperties(skippedProperties);
			var other = (AbstractReferenceableDatabaseView) Match.ForeignObject;

			if (Match.SkipProperty(CreatedByPropertyMetadata))
            {
				skippedProperties.Add(CreatedByPropertyMetadata);
			}
            else
            {
				SetCreatedBy(other.CreatedBy, SetReason.Merge);
			}
			
			if (Match.SkipProperty(LastModifiedByPropertyMetadata))
            {
				skippedProperties.Add(LastModifiedByPropertyMetadata);
			}
            else
            {
				SetLastModifiedBy(other.LastModifiedBy, SetReason.Merge);
			}
			
			if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
            {
				skippedProperties.Add(LastModifiedDatePropertyMetadata);
			}
            else
            {
				SetLastModifiedDate(other.LastModifiedDate, SetReason.Merge);
			}
			
			if (Match.SkipProperty(LastMergedByPropertyMetadata))
            {
				skippedProperties.Add(LastMergedByPropertyMetadata);
			}
            else
            {
				SetLastMergedBy(other.LastMergedBy, SetReason.Merge);
			}
			
			if (Match.SkipProperty(LastMergedDatePropertyMetadata))
            {
				skippedProperties.Add(LastMergedDatePropertyMetadata);
			}
            else
            {
				SetLastMergedDate(other.LastMergedDate, SetReason.Merge);
			}
			if (Match.SkipProperty(PublicPropertyMetadata))
            {
				skippedProperties.Add(PublicPropertyMetadata);
			}
            else
            {
				SetPublic(other.Public, SetReason.Merge);
			}
	    }
    #region Default meta-data
    #pragma warning disable 162 // Unreachable code
    #pragma warning disable 429 // Unreachable code
    #pragma warning disable 109 // The new keyword is not required
    #pragma warning disable 108 // The new keyword is required
    #pragma warning disable 219 // Variable assigned but never used
    #pragma warning disable 612 // Type or member is obsolete
    #pragma warning disable 618 // Type or member is obsolete
    #pragma warning disable 114 // The new keyword is required
    #pragma warning disable 414 // Private field assigned but not used
    #pragma warning disable 67  // Event not used

        /// <summary>
        /// Builds the field accessor pairs, the property and collection metadata, and the
        /// descriptors once per type. Descriptor defaults are null for the author strings,
        /// default(DateTime) for the dates and false for Public, the only descriptor tied to the
        /// ReferenceDatabaseView model feature.
        /// </summary>
        static AbstractReferenceableDatabaseView()
        {
            _createdByGetter = obj => obj._createdBy;
            _createdBySetter = (obj, val) => obj._createdBy = val;
            _lastModifiedByGetter = obj => obj._lastModifiedBy;
            _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
            _lastModifiedDateGetter = obj => obj._lastModifiedDate;
            _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
            _lastMergedByGetter = obj => obj._lastMergedBy;
            _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
            _lastMergedDateGetter = obj => obj._lastMergedDate;
            _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
            _publicGetter = obj => obj._public;
            _publicSetter = (obj, val) => obj._public = val;

            CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            PublicPropertyMetadata = new PropertyMetadata("Public", "Public", true, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);

            // These accessors serve the private Metadata setter's change record.
            _metadataGetter = obj => obj._metadata;
            _metadataSetter = (obj, val) => obj._metadata = val;
            // The collection metadata names AbstractMetadataKind as its child kind type.
            MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

            // Each descriptor links a PropertyType, an internal name and a display label to its
            // metadata and to the public property, so writes through a descriptor go through the
            // Set methods.
            CreatedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceableDatabaseView>(
                new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => CreatedByPropertyMetadata,
                obj => obj.CreatedBy,
                (obj, val) => obj.CreatedBy = val,
                false);
            LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceableDatabaseView>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastModifiedByPropertyMetadata,
                obj => obj.LastModifiedBy,
                (obj, val) => obj.LastModifiedBy = val,
                false);
            LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractReferenceableDatabaseView>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastModifiedDatePropertyMetadata,
                obj => obj.LastModifiedDate,
                (obj, val) => obj.LastModifiedDate = val);
            LastMergedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceableDatabaseView>(
                new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastMergedByPropertyMetadata,
                obj => obj.LastMergedBy,
                (obj, val) => obj.LastMergedBy = val,
                false);
            LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractReferenceableDatabaseView>(
                new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastMergedDatePropertyMetadata,
                obj => obj.LastMergedDate,
                (obj, val) => obj.LastMergedDate = val);
            PublicPropertyDescriptor = new BooleanPropertyDescriptor<AbstractReferenceableDatabaseView>(
                new PropertyDescriptorInfo(PropertyType.Public, "Public", "Public", null, null, false, false, false, true, true, false, false, obj => false, ModelFeatures.ModelFeatures.ReferenceDatabaseView),
                o => PublicPropertyMetadata,
                obj => obj.Public,
                (obj, val) => obj.Public = val);
        }
    #endregion
    }
}
#pragma warning restore 67  // Event not used
#pragma warning restore 414 // Private field assigned but not used
#pragma warning restore 114 // The new keyword is required
#pragma warning restore 618 // Type or member is obsolete
#pragma warning restore 612 // Type or member is obsolete
#pragma warning restore 219 // Variable assigned but never used
#pragma warning restore 108 // The new keyword is required
#pragma warning restore 109 // The new keyword is not required
#pragma warning restore 429 // Unreachable code
#pragma warning restore 162 // Unreachable code
