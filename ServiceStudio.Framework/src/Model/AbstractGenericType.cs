/*
 * Defines an abstract model type that carries an integer generic index and an ordered collection
 * of metadata children, and wires both into the model's change tracking, binary and XML
 * persistence, merge, and property-descriptor machinery. Writes to the index go through
 * SetGenericIndex, which records a change field under the write lock and then raises a property
 * update. Metadata children arrive through the IParent implementation: it turns the shared empty
 * sequence into an owned one on first add, changes it inside a scope-cache-affecting call and then
 * raises collection events. Load paths either rebuild the sequence or assign fields directly,
 * while the save paths write the index before the collection. The property-descriptor lists are
 * static caches built on first access and shared by every instance.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

using System.Linq;



using System;


using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;

using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.WeakReferences;

using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;


using ServiceStudio.Scope;


using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Serialization;


using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Types;

using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model {

	/// <summary>
	/// The concrete kind comes from subclasses through AbstractGenericTypeKind, which
	/// AbstractTypeKind returns; the class is also the parent of its metadata children and exposes
	/// them through the BridaNia IType interface.
	/// </summary>
	public abstract class AbstractGenericType: AbstractType, ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>, BridaNia.Model.Types.IType {
        public abstract global::ServiceStudio.Model.AbstractGenericTypeKind AbstractGenericTypeKind { get; }
		private int _genericIndex;
		/// <summary>
		/// Holds the shared empty sequence until a child is added or a load initializes the
		/// collection, so code here must not assume this sequence is owned by the object or
		/// writable.
		/// </summary>
		private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
		/// <summary>
		/// These static caches are filled on first access and are then reused by every instance of
		/// this class and its subclasses.
		/// </summary>
		private static PropertyDescriptor[] properties;
		private static List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> specificProperties;
		private static List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
		private static List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> propertyCollection;

		/// <summary>
		/// Passes a delegate rather than the current sequence, so the wrapper reads whatever the
		/// field holds when evaluated, even after AddChild or a load has replaced it.
		/// </summary>
		BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata {
			get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, _ => _); }
		}

		/// <summary>
		/// Delegates creation to ModelFactory, with this object as the parent and null as the
		/// second argument.
		/// </summary>
		T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy) {
			return ModelFactory.Create<T>(this, null, name, managedBy);
		}

		/// <summary>
		/// When the last referer goes away, a non-system instance with a nonzero generic index
		/// deletes itself. For example, index 2 with its only referer removed leads to Delete,
		/// while an instance with index 0 stays in place with no referers.
		/// </summary>
		internal override void OnAfterRefererRemoved(ServiceStudio.Model.Interfaces.IReferer referer) {
			base.OnAfterRefererRemoved(referer);
			if(!HasReferers && !AbstractObjectKind.IsSystemObject && GenericIndex != 0) {
				Delete();
			}
		}

		public sealed override AbstractTypeKind AbstractTypeKind {
			get {
				return this.AbstractGenericTypeKind;
			}
		}

		/// <summary>
		/// This getter/setter pair lets Operations.CreateChangeField capture and restore the field
		/// value without reflection.
		/// </summary>
		static readonly Func<AbstractGenericType, int> _genericIndexGetter = obj => obj._genericIndex;
		static readonly Action<AbstractGenericType, int> _genericIndexSetter = (obj, val) => obj._genericIndex = val;
		public static readonly PropertyMetadata GenericIndexPropertyMetadata = new PropertyMetadata("GenericIndex", "",
			false, string.Empty, true, false, false, false, false, false, false, false,
			false, false, false, false, false, false, null);
		/// <summary>
		/// An unchanged value returns at once, so no change record or update event is produced. The
		/// change field is created before the assignment so the getter still sees the old value.
		/// </summary>
		private void SetGenericIndex(int value, SetReason reason) {
			if(_genericIndex != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField<AbstractGenericType, int>(this, _genericIndexGetter, _genericIndexSetter, GenericIndexPropertyDescriptor.PropertyCSharpType);
					_genericIndex = value;
					OnPropertyUpdate(GenericIndexPropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}
		public int GenericIndex {
			get { return _genericIndex;}
			// The setter is protected, so outside code cannot assign the index; merge assigns it
			// through SetGenericIndex directly.
			protected set {
				SetGenericIndex(value, SetReason.PropertyChanged);
			}
		}


		public override bool IsUserVisible {
			get {
				return false;
			}
		}


		/// <summary>
		/// Built once from the base properties plus GenericIndex and stored statically, so the
		/// first caller fixes the array for every instance.
		/// </summary>
		public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties {
			get {
				if(properties == null) {
					properties = base.Properties.Concat(new PropertyDescriptor[] {
							GenericIndexPropertyDescriptor,
						}).ToArray();
				}
				return properties;
			}
		}

		/// <summary>
		/// GenericIndex is resolved here and every other name falls through to the base chain.
		/// </summary>
		public override PropertyDescriptor GetPropertyByName(string name) {
			if(name == GenericIndexPropertyDescriptor.Name) { return GenericIndexPropertyDescriptor; }
			return base.GetPropertyByName(name);
		}


		protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
			base.ValidateProperties(addMessage);
		}
		static readonly Func<AbstractGenericType, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
		static readonly Action<AbstractGenericType, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
		/// <summary>
		/// Identifies the Metadata collection to collection events, serialization, XML save and
		/// load, and the IParent lookups, all of which use this single instance.
		/// </summary>
		public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata,
			null, false, false, true, false,
			false, false, false, null, "All", false,
			typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
		/// <summary>
		/// Binds GenericIndex to an integer descriptor whose metadata is
		/// GenericIndexPropertyMetadata and whose value is read through the public getter.
		/// </summary>
		public static readonly IntegerPropertyDescriptor<AbstractGenericType> GenericIndexPropertyDescriptor = new IntegerPropertyDescriptor<AbstractGenericType>(
			new PropertyDescriptorInfo(PropertyType.Integer, "GenericIndex", "GenericIndex", (string)null, (string)null, true, false, false, true, true, false, false,
				obj => 0, (ModelFeature)null),
			o => GenericIndexPropertyMetadata, obj => obj.GenericIndex, null);
	


	
	#region ChildrenGetter and ChildrenSetter

	public ISSSequence<AbstractMetadata> Metadata {
		get {
			return _metadata;
		}
		// The change is recorded only when the reference differs, so AddChild reassigning an
		// already-initialized sequence records nothing.
		private set {
			if(_metadata != value) {
				Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
				_metadata = value;
			}
		}
	}

	#endregion
		


		
		/// <summary>
		/// Reorders the local metadata to follow the matched foreign object unless merge skips this
		/// collection. ChildMoved is raised only when MergeOrderWith reports a change.
		/// </summary>
		internal override void MergeSequencesOrder() {
			base.MergeSequencesOrder();
			var match = (AbstractGenericType)Match.ForeignObject;
			if(!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(match.Metadata)) {
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
			}
		}

		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
			switch(collectionIndex) {
				case CollectionIndex.Metadata:
					// A child is accepted only when it is a metadata kind and that kind allows
					// this object as its container.
					return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
			}
			return base.AcceptsKindInCollection(collectionIndex, childKind);
		}

		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
			switch(collectionIndex) {
				case CollectionIndex.Metadata:
					// Returns the raw field, which may still be the shared empty sequence.
					return _metadata;
			}
			return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
		}

		/// <summary>
		/// Load-time entry point that requires the current sequence to be read-only, or, under the
		/// feature flag, allows a collection that may contain system objects instead.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
			switch(collectionIndex) {
				case CollectionIndex.Metadata:
					if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						_metadata.IsReadOnly.MustBeTrue();
					} else {
						(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
					}

					// An empty sequence is replaced by a fresh one sized to capacity. A non-empty
					// sequence must hold only system-structure objects, which are carried over in
					// front of the loaded ones: two existing plus capacity 5 gives capacity 7.
					if(_metadata.IsEmpty()) {
						_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
					} else {
						_metadata.All(x => x.FromSystemStructure).MustBeTrue();

						var reuse = _metadata;
						_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + reuse.Count());
						_metadata.AddAll(reuse);
					}

					// Returning here keeps the base class from handling the Metadata index.
					return;
			}
			 base.InitializeCollectionDuringLoad(collectionIndex, capacity);
		}

		public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
			switch(collectionIndex) {
				case CollectionIndex.Metadata:
					return Metadata.IsEmpty();
			}
			return base.ChildCollectionIsEmpty(collectionIndex);
		}

		

		void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
			// The sequence is initialized and the child added inside the scope-cache-affecting
			// call; the events follow afterwards, with OnAfterChildAdded before the collection
			// update.
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => { Metadata = Metadata.Initialize(this, MetadataCollectionMetadata); Metadata.Add(child).AndCheckResult(); });
			OnAfterChildAdded(child);
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
		}

		void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
			// The index is captured before removal so OnAfterChildRemoved still receives the
			// child's former position. The events run in the reverse order of AddChild.
			int indexInParent = Metadata.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, indexInParent);
		}

		void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			// Forwards a child's change as a ChildUpdated collection event that carries the
			// original change metadata and owner.
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
			return MetadataCollectionMetadata;
		}

		ISSCollection<AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
			return Metadata;
		}

		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
			if(kind is AbstractMetadataKind) return MetadataCollectionMetadata;
			return  base.GetChildCollectionMetadataForKind(kind);
		}

		/// <summary>
		/// The index is assigned through the property, so a nonzero value is recorded as a change
		/// and raises an update; for 0 the field already equals the value and SetGenericIndex does
		/// nothing.
		/// </summary>
		protected AbstractGenericType(AbstractObject parent, int genericIndex)
			: base(parent) {
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			EnterWriteLock();
			try {
				this.GenericIndex = genericIndex;
			}
			finally {
				ExitWriteLock();
			}
		}

		/// <summary>
		/// This constructor leaves the generic index at 0.
		/// </summary>
		protected AbstractGenericType(ObjectKey key)
			: base(key) {
			_metadata = Collections.EmptySequence<AbstractMetadata>();
		}

		protected internal AbstractGenericType(AbstractObject parent, ObjectKey key, int genericIndex)
			: base(parent, key) {
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			EnterWriteLock();
			try {
				this.GenericIndex = genericIndex;
			}
			finally {
				ExitWriteLock();
			}
		}

		/// <summary>
		/// Reads the index and then the metadata, in the order Serialize writes them. A null
		/// sequence is replaced by the empty one so Metadata is never null afterwards.
		/// </summary>
		protected AbstractGenericType(IUndoDeserializer reader)
		 : base(reader) {
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			 reader.Read(out _genericIndex);
			 reader.Read<ISSSequence<AbstractMetadata>>(out _metadata);
			 if(_metadata == null) _metadata = Collections.EmptySequence<AbstractMetadata>();
		}

		/// <summary>
		/// Each part is written only if the writer asks for it, with the index first and then the
		/// metadata, matching the reader constructor.
		/// </summary>
		public override void Serialize(IBinarySerializer writer) {
			base.Serialize(writer);


			if(writer.ShouldSerialize(GenericIndexPropertyMetadata)) { writer.Write(_genericIndex); }
			if(writer.ShouldSerialize(MetadataCollectionMetadata)) {
				writer.Write(Metadata);
			}
		}

		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
			base.LoadPropertyAttributes(loader);

			// Assigns the field directly rather than calling SetGenericIndex, so loading records
			// no change and raises no update event.
			this._genericIndex = loader.GetInteger(GenericIndexPropertyMetadata);
		}
		public override void SavePropertyAttributes(IXmlSerializer saver)
		{
			base.SavePropertyAttributes(saver);


			if (saver.ShouldSave(this, GenericIndexPropertyMetadata)) {
				saver.AddAttribute(GenericIndexPropertyMetadata, _genericIndex);
			}
		}


		protected override void InnerLoadChildren(IXmlDeserializer loader) {
			base.InnerLoadChildren(loader);
			// Metadata children are loaded only when the loader accepts this collection.
			if(loader.ShouldLoad(MetadataCollectionMetadata)) {
				loader.LoadChildren(this, CollectionIndex.Metadata);
			}
		}

		public override void SaveChildren(IXmlSerializer saver) {
			base.SaveChildren(saver);
			if(saver.ShouldSave(this, MetadataCollectionMetadata)) {
				// The child count is passed alongside the sequence.
				saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count());
			}
		}

		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
			base.CallEventsForMergedProperties(wasSet);

			// The update event is raised only if the merge actually set the index.
			if(wasSet(GenericIndexPropertyMetadata)) {
				OnPropertyUpdate(GenericIndexPropertyMetadata);
			}
		}

		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
			base.MergeRegularProperties(skippedProperties);
			var match = (AbstractGenericType)Match.ForeignObject;

			// A skipped index is reported to the caller through skippedProperties; otherwise the
			// foreign value is copied, and SetGenericIndex ignores it when it is equal.
			if(Match.SkipProperty(GenericIndexPropertyMetadata)) { skippedProperties.Add(GenericIndexPropertyMetadata); } else {
				SetGenericIndex(match.GenericIndex, SetReason.Merge);

			}
		}


		/// <summary>
		/// Lists GenericIndex followed by a wrapper descriptor for the Metadata children; the list
		/// is built once and shared statically.
		/// </summary>
		protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
			get {
				if(specificProperties == null)
					specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> {
						GenericIndexPropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),

					};
				return specificProperties;
			}
		}


		protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
			get {
				// Guarded by a lock on the type. Because inheritedProperties starts empty, the
				// combined list holds the specific properties reordered by
				// CustomizePropertiesOrder, and it is built only once.
				lock(typeof(AbstractGenericType)) {
					if(inheritedProperties == null) {
						inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
					}
					if(propertyCollection == null) {
						propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
						propertyCollection.AddRange(inheritedProperties);
						propertyCollection.AddRange(SpecificPropertyCollection);

						CustomizePropertiesOrder(propertyCollection);
					}
					return propertyCollection;
				}
			}
		}

		protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage) {
			base.InnerAddModelFeaturesUsages(addUsage);
			// addUsage is called once, however many children match, whenever any metadata child's
			// kind has no model feature or a feature other than ElementsMetadata.
			if (this.Metadata.Any(c => (c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature !=  global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))) {
				addUsage(global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, (PropertyDescriptor)null);
			}
	

		}

		/// <summary>
		/// This scope cache adds no entries beyond those of its base class.
		/// </summary>
		protected class AbstractGenericTypeScopeCache : AbstractTypeScopeCache {
			AbstractGenericType Owner { get {return (AbstractGenericType)owner;}}

			public AbstractGenericTypeScopeCache(AbstractGenericType owner)
				: base(owner) {
			}
			protected override void AddEntries() {
				base.AddEntries();
			}
		}

		/// <summary>
		/// This scope entry adds only an Owner accessor typed as AbstractGenericType.
		/// </summary>
		protected class AbstractGenericTypeScopeEntry : AbstractTypeScopeEntry {
			AbstractGenericType Owner { get {return (AbstractGenericType)OwnerObject;}}
			public AbstractGenericTypeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractGenericType owner)
				: base(parent, context, owner) {
			}
		}
	}
}
