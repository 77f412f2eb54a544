/*
 * Models one attribute value inside a meta static record: it holds a reference to the entity
 * attribute it fills and a child sequence of metadata objects. Assigning the attribute goes
 * through SetAttribute, which works under the write lock, records the change, moves the referer
 * registration from the old attribute to the new one and raises a property update; a null
 * attribute deletes the value. The metadata sequence starts as an empty placeholder and is
 * replaced by a real sequence when children are loaded or added. Binary, XML, merge,
 * reference-replacement and refresh paths each read or write the same two members. The nested Kind
 * creates instances from a key and restricts the parent to the meta static record kind.
 */
namespace ServiceStudio.Model
{
	using ServiceStudio.Serialization;
	using System;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.Undo;
	using ServiceStudio.Scope;
	using BridaNia.ObjectKeys;
	using ServiceStudio.Import;
	using ServiceStudio.WeakReferences;
	using ServiceStudio.CrashAPI;
	using ServiceStudio.Model.PropertyDescriptors;
	using ServiceStudio.Verify;
	using System.Collections.Generic;
	using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
	using BridaNia.Model.Implementation;
	using BridaNia.Model;
	using System.Linq;
	using System.Reactive.Linq;
	using BridaNia.RuntimeCommon;
	using ServiceStudio.Properties;
	using static ServiceStudio.Common.FeatureManagement.FeaturesProvider;
	using BridaNia.Internal.Db;
	using BridaNia.MetaModel.Enumerations;
	using ServiceStudio.Merge;

	/// <summary>
	/// Represents an attribute value on a static record
	/// </summary>
	public sealed partial class MetaStaticRecordAttributeValue : AbstractStaticRecordAttributeValue, IReferer, IParent<AbstractMetadata>
	{
		/// <summary>
		/// The referenced entity attribute; SetAttribute assigns it with undo and referer
		/// bookkeeping, while the loader and CleanupReferences assign it directly and skip both.
		/// </summary>
		private MetaEntityAttribute _attribute;
		/// <summary>
		/// Starts as the empty placeholder so that readers never see null before the load or add
		/// paths install a real sequence.
		/// </summary>
		private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
		/// <summary>
		/// Per-instance cache for the Properties getter, filled on first read and then reused.
		/// </summary>
		private IEnumerable<PropertyDescriptor> properties;
		/// <summary>
		/// The static property lists below are shared by every instance and built once on first
		/// use.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;
		#region Properties

		/// <summary>
		/// Attribute value type.
		/// </summary>
		public sealed override AbstractStaticRecordAttributeValueKind AbstractStaticRecordAttributeValueKind
    {
			get
			{
				// Every instance reports the same singleton kind object.
				return MetaStaticRecordAttributeValue.Kind.Instance;
			}
		}

		#region Attribute
		/// <summary>
		/// The getter and setter delegates let CreateChangeField read and write the field directly,
		/// without going through SetAttribute.
		/// </summary>
		internal static readonly Func<MetaStaticRecordAttributeValue, MetaEntityAttribute> _attributeGetter = (obj) => obj._attribute;
		internal static readonly Action<MetaStaticRecordAttributeValue, MetaEntityAttribute> _attributeSetter = (obj, val) => obj._attribute = val;


		/// <summary>
		/// Metadata for MetaStaticRecordAttributeValue's Attribute property.
		/// </summary>
		public static readonly new PropertyMetadata AttributePropertyMetadata = new PropertyMetadata("Attribute", "Attribute", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

		/// <summary>
		/// Property descriptor for MetaStaticRecordAttributeValue's Attribute property.
		/// </summary>
		public static readonly AbstractAttributeValueAttributePropertyDescriptor<MetaStaticRecordAttributeValue, MetaEntityAttribute> AttributePropertyDescriptor =
			new AbstractAttributeValueAttributePropertyDescriptor<MetaStaticRecordAttributeValue, MetaEntityAttribute>(
				new PropertyDescriptorInfo(PropertyType.Reference, "Attribute", "Attribute", null, null, false, false, false, true, true, false, true, obj => null, null),
				o => AttributePropertyMetadata,
				obj => obj.Attribute,
				(obj, val) => obj.Attribute = val);

		#pragma warning disable CS0160
		/// <summary>
		/// Every write of Attribute goes through here, whether from the property setter, reference
		/// replacement or merge; the reason argument is not read in the body.
		/// </summary>
		private void SetAttribute(MetaEntityAttribute value, SetReason reason)
		#pragma warning restore CS0160
		{
			// Setting the same object again skips the change record, the referer bookkeeping and
			// the update event.
			if (!ReferenceEquals(_attribute, value))
			{
				EnterWriteLock();
				try
				{
					var oldValue = _attribute;
					// This is called before the assignment, so the getter it receives still
					// returns the old attribute at that point.
					Operations.CreateChangeField(this, _attributeGetter, _attributeSetter, AttributePropertyDescriptor.PropertyCSharpType);
					_attribute = value;
					if (_attribute != null)
					{
						// The new attribute is registered as a referer target before the old one
						// is released, so for a moment both hold this object.
						_attribute.AddReferer(this);
					}

					if (oldValue != null)
					{
						oldValue.RemoveReferer(this);
					}

					// The update event is raised while the write lock is still held.
					OnPropertyUpdate(AttributePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}

			// This check sits outside the equality test, so assigning null deletes the value even
			// when the attribute was already null, as happens in the constructor when a null
			// attribute is passed.
			if (value == null)
			{
				Delete();
			}
		}

		/// <summary>
		/// Gets or sets the value of the Attribute property.
		/// </summary>
		public MetaEntityAttribute Attribute
		{
			get
			{
				return _attribute;
			}
			set
			{
				SetAttribute(value, SetReason.PropertyChanged);
			}
		}
		#endregion

		/// <summary>
		/// Returns true if this is a meta object.
		/// </summary>
		public override bool IsMetaObject
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Display name.
		/// </summary>
		public sealed override string DisplayName
		{
			get
			{
				if (Attribute != null)
				{
					// The attribute builds the name as seen from this referring object; the base
					// name is used only when no attribute is set.
					return Attribute.GetDisplayNameUsedInReference(this);
				}

				return base.DisplayName;
			}
		}

		/// <summary>
		/// The MetaStaticRecord this MetaStaticRecordAttributeValue is contained in.
		/// </summary>
		public MetaStaticRecord Parent
		{
			get
			{
				// The explicit cast throws when the parent is of another type; a null parent gives
				// null.
				return (MetaStaticRecord)GetParent();
			}
		}
		#endregion

		#region Operations

		/// <summary>
		/// Performs a action and triggers any side effects required..
		/// </summary>
		public sealed override void Execute(ParentDependentAction action)
		{
			// The action receives the parent record together with this value.
			action.Execute(Parent, this);
		}

		#endregion

		#region Visitor
		/// <summary>
		/// Accepts a visitor.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode] // Not our code, do not try to debug it
		public sealed override void Accept(Visitor visitor)
		{
			visitor.Visit(this);
		}

		[System.Diagnostics.DebuggerNonUserCode] // Not our code, do not try to debug it
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
		{
			return visitor.OnEnter(this);
		}

		[System.Diagnostics.DebuggerNonUserCode] // Not our code, do not try to debug it
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
		{
			visitor.OnExit(this);
		}
		#endregion

		#region Properties Populated On First Read
		public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
		{
			get
			{
				// Only the Attribute descriptor is listed, matching DisplayName, which reads
				// nothing else from this object.
				yield return AttributePropertyDescriptor;
			}
		}

		/// <summary>
		/// The collection of properties.
		/// </summary>
		public override IEnumerable<PropertyDescriptor> Properties
		{
			get
			{
				if (properties == null)
				{
					// The base descriptors are followed by Attribute, and ToArray materializes the
					// sequence once so that later reads return the same array.
					properties =
						base.Properties.Concat(new PropertyDescriptor[]
						{
							AttributePropertyDescriptor
						})
						.ToArray();
				}

				return properties;
			}
		}

		/// <summary>
		/// Get a property descriptor for the given property name.
		/// </summary>
		public override PropertyDescriptor GetPropertyByName(string name)
		{
			// The match uses ordinal string equality; any other name is resolved by the base
			// class.
			if (name == AttributePropertyDescriptor.Name) 
      { 
				return AttributePropertyDescriptor; 
      }

			return base.GetPropertyByName(name);
		}
		#endregion

		#region Verify

		/// <summary>
		/// Validates the properties of this instance and it's children
		/// </summary>
		protected override void ValidateProperties(Action<VerifyMessage> addMessage)
		{
			base.ValidateProperties(addMessage);

			// The mandatory check on Attribute adds its message after those produced by the base
			// class.
			AttributePropertyDescriptor.ValidateMandatory(this, addMessage);
		}
		#endregion

		#region Children Collections
		[System.Diagnostics.DebuggerNonUserCode] // Not our code, do not try to debug it
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
		{
			// Type is the generic parameter here, not System.Type, so this compares the requested
			// child type itself; only IIntermediateObject yields the Metadata collection.
			if (typeof(Type) == typeof(IIntermediateObject))
			{
				yield return MetadataCollectionMetadata;

				yield break;
			}

			// Any other type yields nothing; the call runs when the enumeration is first advanced.
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}

		[System.Diagnostics.DebuggerNonUserCode] // Not our code, do not try to debug it
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{
			// Mirrors the method above, giving the same answer for direct children.
			if (typeof(Type) == typeof(IIntermediateObject))
			{
				yield return MetadataCollectionMetadata;

				yield break;
			}

			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		#endregion

		#region Collections

		/// <summary>
		/// Metadata for MetaStaticRecordAttributeValue.Metadata collection.
		/// </summary>
		public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

		/// <summary>
		/// These delegates give CreateChangeField field access to the metadata sequence in the
		/// Metadata setter.
		/// </summary>
		internal static readonly Func<MetaStaticRecordAttributeValue, ISSSequence<AbstractMetadata>> _metadataGetter = (obj) => obj._metadata;
		internal static readonly Action<MetaStaticRecordAttributeValue, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
		/// <summary>
		/// Gets the child Metadata collection.
		/// Only use this if you are you absolutely certain where all instances are located in the tree and already have a reference to the parent. e.g. searching in Solution.Modules 
		/// </summary>
		public ISSSequence<AbstractMetadata> Metadata
		{
			get
			{
				return _metadata;
			}
			private set
			{
				// A change is recorded only when a different sequence object is installed, so
				// reassigning the current one costs nothing.
				if (!ReferenceEquals(_metadata, value))
				{
					Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
					_metadata = value;
				}
			}
		}
		
		internal override void MergeSequencesOrder()
		{
			base.MergeSequencesOrder();

			// The match is expected to pair this object with another
			// MetaStaticRecordAttributeValue; a different type makes the cast throw.
			var matchAsType = (MetaStaticRecordAttributeValue)Match.ForeignObject;

			if (!Match.SkipProperty(CollectionIndex.Metadata))
			{
				// MergeOrderWith reorders the local sequence to match the foreign one, and a true
				// result leads to a ChildMoved update.
				if (Metadata != null && Metadata.MergeOrderWith(matchAsType.Metadata))
				{
					OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
				}
			}
		}

		/// <summary>
		/// The list of child collections.
		/// </summary>
		public sealed override IEnumerable<CollectionMetadata> ChildCollections
		{
			get
			{
				// Metadata comes first, followed by the Value collection inherited from the base
				// class.
				yield return MetadataCollectionMetadata;
				yield return ValueCollectionMetadata;
			}
		}

		/// <summary>
		/// Returns true if the collection at the given position is allowed to have children of the given kind.
		/// </summary>
		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
		{
			if (collectionIndex == CollectionIndex.Metadata)
			{
				// A metadata child is accepted only when its kind also agrees to be placed under
				// this object.
				return (childKind is AbstractMetadataKind && childKind.IsAllowedIn(this));
			}

			return base.AcceptsKindInCollection(collectionIndex, childKind);
		}

		/// <summary>
		/// Return the child collection at the specified index, throwing an exception if the given type of child is not supported.
		/// </summary>
		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
		{
			if (collectionIndex == CollectionIndex.Metadata)
			{
				// Returns the field as it is, which can still be the empty placeholder.
				return _metadata;
			}

			return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
		}

		/// <summary>
		/// Initializes the collection during load
		/// </summary>
		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
		{
			if (collectionIndex == CollectionIndex.Metadata)
			{
				// Before load the field must be the read-only placeholder; when the option is on,
				// a writable collection is also allowed if the index may hold system objects.
				if (Values.CollectionsContainingSystemObjectAreNotReadOnly)
				{
					(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
				}
				else
				{
					_metadata.IsReadOnly.MustBeTrue();
				}

				// With nothing loaded yet, a fresh sequence sized to the announced capacity
				// replaces the placeholder.
				if (_metadata.IsEmpty())
				{
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
				}
				else
				{
					// There are contents in the collection because we deserialized system ones.
					// We need to move those to the new collections.
					_metadata.All(x => x.FromSystemStructure).MustBeTrue();
					// System objects already deserialized are carried over, and the capacity
					// covers both sets; for example, 3 announced children and 2 system entries
					// give a capacity of 5.
					var previousCollection = _metadata;
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + previousCollection.Count);
					_metadata.AddAll(previousCollection);
				}
				// The Metadata index is handled fully here, so the base class never sees it.
				return;
			}

			base.InitializeCollectionDuringLoad(collectionIndex, capacity);
		}

		/// <summary>
		/// Returns true if the collection at the specified position contains no items.
		/// </summary>
		public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
		{
			if (collectionIndex == CollectionIndex.Metadata)
			{
				// Reads through the property, so the empty placeholder also counts as empty.
				return this.Metadata.IsEmpty();
			}

			return base.ChildCollectionIsEmpty(collectionIndex);
		}
		#endregion

		#region IParent<Children>
		void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
		{
			// The collection change runs inside DoModelChangeAffectingScopeCaches, with the
			// lazy-loading flag passed through.
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
			{
				// Collections.Initialize receives the current sequence and its result is assigned
				// back through the private setter, which records a change only when a different
				// sequence is returned.
				Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata, null);
				Metadata.Add(child).AndCheckResult();
			});

			// The child-added hook runs before the ChildCreated update event, the reverse of the
			// order used by RemoveChild.
			OnAfterChildAdded(child);

			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
		}

		void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
		{
			// The index is taken before removal because the hook called afterwards still needs the
			// child's old position.
			var indexInParent = Metadata.IndexOf(child).AndCheckResult();

			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));

			// The ChildDeleted update is raised before the removal hook runs.
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);

			OnAfterChildRemoved(child, indexInParent);
		}

		void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			// A child's update is raised as an update of the Metadata collection, carrying the
			// original change details and tracking flag.
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
		{
			return MetadataCollectionMetadata;
		}

		ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
		{
			return Metadata;
		}

		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
		{
			// Every metadata kind maps to the single Metadata collection; any other kind is
			// resolved by the base class.
			if (kind is AbstractMetadataKind)
			{
				return MetadataCollectionMetadata;
			}

			return base.GetChildCollectionMetadataForKind(kind);
		}
		#endregion

		#region Creation

		/// <summary>
		/// Construction assigns Attribute through the setter under the write lock, so the referer
		/// is registered and a null attribute deletes the new object straight away.
		/// </summary>
		public MetaStaticRecordAttributeValue(IParent<MetaStaticRecordAttributeValue> parent, MetaEntityAttribute attribute) : base(parent.AsAbstractObject)
		{
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			EnterWriteLock();
			try
			{
				Attribute = attribute;
				OnAfterInit();
			}
			finally
			{
				ExitWriteLock();
			}
		}

		/// <summary>
		/// Used by Kind when loading or merging; the attribute stays null until
		/// LoadPropertyAttributes or the merge fills it.
		/// </summary>
		private MetaStaticRecordAttributeValue(ObjectKey key)
		    : base(key)
		{
			_metadata = Collections.EmptySequence<AbstractMetadata>();
		}

		/// <summary>
		/// The cast selects the interface-based constructor above.
		/// </summary>
		public MetaStaticRecordAttributeValue(MetaStaticRecord parent, MetaEntityAttribute attribute)
		    : this((IParent<MetaStaticRecordAttributeValue>)parent, attribute)
		{
		}

		/// <summary>
		/// Loads a MetaStaticRecordAttributeValue from a Reader.
		/// </summary>
		public MetaStaticRecordAttributeValue(IUndoDeserializer reader)
		    : base(reader)
		{
			_metadata = Collections.EmptySequence<AbstractMetadata>();

			// Attribute and then metadata are read in the same order that Serialize writes them.
			reader.Read(out _attribute);
			reader.Read(out _metadata);

			// A null sequence read from the stream is replaced with the empty placeholder so the
			// field is never null.
			if (_metadata == null)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}
		}
		#endregion

		#region Serialization/deserialization
		public override void Serialize(IBinarySerializer writer)
		{
			base.Serialize(writer);

			if (writer.ShouldSerialize(AttributePropertyMetadata))
			{
				// Each member is written only when the writer asks for its metadata, attribute
				// before children.
				writer.Write(_attribute);
			}

			if (writer.ShouldSerialize(MetadataCollectionMetadata))
			{
				writer.Write(Metadata);
			}
		}

		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
			base.LoadPropertyAttributes(loader);

			// The attribute is assigned directly, skipping SetAttribute, so loading records no
			// undo change, registers no referer and deletes nothing.
			_attribute = loader.LoadReference<MetaEntityAttribute>(this, AttributePropertyMetadata);
		}

		public override void SavePropertyAttributes(IXmlSerializer saver)
		{
			base.SavePropertyAttributes(saver);

			if (saver.ShouldSave(this, AttributePropertyMetadata))
			{
				saver.SaveReference(this, AttributePropertyMetadata, null,
					(_attribute == null) ? (MetaEntityAttribute)null : _attribute
				);
			}
		}

		protected override void InnerLoadChildren(IXmlDeserializer loader)
		{
			base.InnerLoadChildren(loader);

			if (loader.ShouldLoad(MetadataCollectionMetadata))
			{
				loader.LoadChildren(this, CollectionIndex.Metadata);
			}
		}

		public override void SaveChildren(IXmlSerializer saver)
		{
			base.SaveChildren(saver);

			if (saver.ShouldSave(this, MetadataCollectionMetadata))
			{
				// The current count is passed along with the sequence.
				saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
			}
		}
		#endregion

		#region ReferenceMethods
		public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
		{
			base.ReplaceReferences(previousObject, newObject);

			// Only a replacement of the current attribute matters; the as cast turns a new object
			// of any other type into null, which makes SetAttribute delete this value.
			if (_attribute != null && ReferenceEquals(previousObject, _attribute))
			{
				var newObjectAsCorrectType = newObject as MetaEntityAttribute;
				SetAttribute(newObjectAsCorrectType, SetReason.ReferenceReplaced);
			}
		}


		public override void CleanupReferences(AbstractObject previousObject)
		{
			base.CleanupReferences(previousObject);

			// Requires change tracking to be off, because the field is cleared here without an
			// undo record.
			OwnerESpace.TrackChanges.MustBeFalse();

			if (_attribute != null && ReferenceEquals(previousObject, _attribute))
			{
				// Clearing here does not delete this value, unlike passing null to SetAttribute.
				_attribute = null;
			}
		}

		public override IEnumerable<AbstractObject> ReferedObjects
		{
			get
			{
				// Base references come first, then the attribute when one is set.
				foreach (var obj in base.ReferedObjects)
				{
					yield return obj;
				}

				if (_attribute != null)
				{
					yield return _attribute;
				}
			}
		}
		#endregion

		#region Merge

		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
		{
			base.CallEventsForMergedProperties(wasSet);

			// The Attribute update is raised only when the merge actually set that property.
			if (wasSet(AttributePropertyMetadata))
			{
				OnPropertyUpdate(AttributePropertyMetadata);
			}
		}

		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
		{
			base.MergeRegularProperties(skippedProperties);

			// The foreign object from the match is expected to be of this same type.
			var matchAsType = (MetaStaticRecordAttributeValue)Match.ForeignObject;


			if (Match.SkipProperty(AttributePropertyMetadata))
			{
				// A skipped property is added to the shared set so that the caller knows it was
				// not merged.
				skippedProperties.Add(AttributePropertyMetadata);
			}
			else
			{
				var foreignValue = matchAsType.Attribute;
				// The foreign attribute is translated to its local counterpart through the match
				// tree; a null foreign value stays null.
				var mappedValue = foreignValue == null ? null : (MetaEntityAttribute)MatchTree.ForeignToLocal(foreignValue);
				// A mapped attribute that is a zombie is dropped, and the null then passed to
				// SetAttribute deletes this value.
				if (mappedValue != null && mappedValue.IsZombie) 
				{
					mappedValue = null;
				}
				SetAttribute(mappedValue, SetReason.Merge);
			}
		}
		#endregion

		#region Scope
		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
		{
			// Each call builds a new scope entry for this object in the given parent and context.
			return new MetaStaticRecordAttributeValueScopeEntry(parent, context, this);
		}

		protected override ScopeCache CreateTopLevelScopeEntriesCache()
		{
			return new MetaStaticRecordAttributeValueScopeCache(this);
		}

		private sealed class MetaStaticRecordAttributeValueScopeCache : AbstractStaticRecordAttributeValueScopeCache
		{
			private MetaStaticRecordAttributeValue Owner { get { return (MetaStaticRecordAttributeValue)owner; } }


			public MetaStaticRecordAttributeValueScopeCache(MetaStaticRecordAttributeValue owner) :
					base(owner)
			{
			}

			protected override void AddEntries()
			{
				// Adds no entries beyond those the base cache adds.
				base.AddEntries();
			}
		}

		private sealed class MetaStaticRecordAttributeValueScopeEntry : AbstractStaticRecordAttributeValueScopeEntry
		{
			private MetaStaticRecordAttributeValue Owner { get { return (MetaStaticRecordAttributeValue)OwnerObject; } }

			public MetaStaticRecordAttributeValueScopeEntry(ScopeEntry parent, AbstractObject context, MetaStaticRecordAttributeValue owner) :
					base(parent, context, owner)
			{
			}
		}
		#endregion

    #region Refresh
    protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
    {
      base.InnerRefreshState(reason, wasSet, additionalDataGetter);

      // After an import or merge, a value left with no attribute is deleted and no further refresh
      // is done.
      if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
      {
        if (this.Attribute == null)
        {
          Delete();
          return; // nothing to fix
        }
      }

      if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
      {
        // Reached only when an attribute is set after an import or merge; the descriptor coerces
        // the value, keeping the previous one as its name states.
        AttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
      }
    }
    #endregion //Refresh

    #region Properties

    /// <summary>
    /// This object's specific Properties.
    /// </summary>
    protected override List<IPropertyDescriptor> SpecificPropertyCollection
		{
			get
			{
				// Built once and shared by all instances; the only shown caller reads it inside
				// the type lock in PropertyCollection.
				if (specificProperties == null)
				{
          specificProperties = new List<IPropertyDescriptor>
							{
								AttributePropertyDescriptor,
								new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
							};
				}
				return specificProperties;
			}
		}

    /// <summary>
    /// This object's Property Collection, which includes Inherited and Specific Properties.
    /// </summary>
    protected override List<IPropertyDescriptor> PropertyCollection
		{
			get
			{
				// Both static lists are built under a lock on the type object, so concurrent first
				// readers see a single build.
				lock (typeof(MetaStaticRecordAttributeValue))
				{
					if (inheritedProperties == null)
					{
            inheritedProperties = new List<IPropertyDescriptor>
							{
								AbstractStaticRecordAttributeValue.ValuePropertyDescriptor,
							};
					}

					if (propertyCollection == null)
					{
            propertyCollection = new List<IPropertyDescriptor>();
						// The inherited Value descriptor comes first, then the specific ones, and
						// CustomizePropertiesOrder may then reorder the combined list.
						propertyCollection.AddRange(inheritedProperties);
						propertyCollection.AddRange(SpecificPropertyCollection);
						CustomizePropertiesOrder(propertyCollection);
					}

					return propertyCollection;
				}
			}
		}
    #endregion //Properties

    #region InnerAddModelFeaturesUsages

    protected override void InnerAddModelFeaturesUsages(Action<global::BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
    {
      base.InnerAddModelFeaturesUsages(addUsage);
      // The predicate is true when any metadata child's kind has no model feature or one other
      // than ElementsMetadata; an empty sequence gives false.
      var containsElementsMetadata = this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata);
      if (containsElementsMetadata)
        addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
    }

    #endregion

    public override AbstractAttribute GetAttribute()
    {
      return Attribute;
    }
    public override PropertyDescriptor GetAttributePropertyDescriptor()
    {
      return AttributePropertyDescriptor;
    }
    public override PropertyMetadata GetAttributePropertyMetadata()
    {
      return AttributePropertyMetadata;
    }

    public sealed class Kind : AbstractStaticRecordAttributeValueKind<Kind>
    {
      public override string TagName
      {
        get
        {
                    #pragma warning disable CS0162 // Unreachable code detected
          return @"MetaStaticRecordAttributeValue";
                    #pragma warning restore CS0162 // Unreachable code detected
        }
      }

      public override string DisplayName
      {
        get
        {
                    #pragma warning disable CS0162 // Unreachable code detected
          return @"MetaStaticRecordAttributeValue";
                    #pragma warning restore CS0162 // Unreachable code detected
        }
      }

      public override bool ExcludeFromAutoDoc => true;

      protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
      {
        // Both the loader and the merge create instances through the key-only constructor, which
        // leaves the attribute unset.
        return new MetaStaticRecordAttributeValue(key);
      }

      protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
      {
        return new MetaStaticRecordAttributeValue(key);
      }

      public override bool IsAllowedInKind(AbstractObjectKind parentKind)
      {
        // The parent kind must pass the base check and be exactly the singleton kind of
        // MetaStaticRecord.
        return base.BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, AbstractStaticRecordKind<MetaStaticRecord.Kind>.Instance);
      }

      public override bool StoresTextResources
      {
        get
        {
                    #pragma warning disable CS0162 // Unreachable code detected
          return false;
                    #pragma warning restore CS0162 // Unreachable code detected
        }
      }

      public override bool GenerateScriptingMetadata
      {
        get
        {
                    #pragma warning disable CS0162 // Unreachable code detected
          return false;
                    #pragma warning restore CS0162 // Unreachable code detected
        }
      }

      public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.EntityStructures;

      public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
      {
        get
        {
                    #pragma warning disable CS0162 // Unreachable code detected
                    // Value is listed before Attribute, the same order PropertyCollection uses
                    // before any customization.
                    yield return Pair.Create((PropertyDescriptor)AbstractStaticRecordAttributeValue.ValuePropertyDescriptor, AbstractStaticRecordAttributeValue.ValuePropertyMetadata);
                    #pragma warning restore CS0162 // Unreachable code detected
                    yield return Pair.Create((PropertyDescriptor)AttributePropertyDescriptor, AttributePropertyMetadata);
        }
      }

      public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
      {
        get
        {
          // No runtime properties are exposed for this kind.
          return Enumerable.Empty<Triplet<string, bool, string>>();
        }
      }

      public override IEnumerable<CollectionMetadata> Children
      {
        get
        {
          // Only the Metadata collection is listed here, while the instance ChildCollections also
          // includes the Value collection.
          yield return MetadataCollectionMetadata;
        }
      }
    }
  }
}
