/*
 * Represents one attribute value inside a sample record: a reference to an EntityAttribute plus a
 * child sequence of metadata objects. Every change to the reference made through the property, the
 * constructor, ReplaceReferences or merge goes through SetAttribute. SetAttribute takes the write
 * lock, records an undo field change, moves the referer registration from the old attribute to the
 * new one and raises a property update. A null reference deletes the element. The metadata
 * sequence starts as an empty placeholder and is replaced by an owned sequence when children are
 * added or loaded. Binary, XML, undo and merge paths each read or write these same two members,
 * and the nested Kind supplies the tag, the factory and the allowed parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
	public sealed partial class SampleRecordAttributeValue : AbstractSampleRecordAttributeValue, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>
	{
		/// <summary>
		/// Per-instance cache filled on first read of Properties, then reused for the object's
		/// lifetime.
		/// </summary>
		private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
		/// <summary>
		/// These three lists are static, so every instance shares them once they are built; they
		/// are filled lazily by SpecificPropertyCollection and PropertyCollection.
		/// </summary>
		private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
		private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
		private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
		private EntityAttribute _attribute;
		/// <summary>
		/// Placeholder until AddChild or InitializeCollectionDuringLoad swaps in a sequence bound
		/// to this owner and MetadataCollectionMetadata.
		/// </summary>
		private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
		public sealed override AbstractSampleRecordAttributeValueKind AbstractSampleRecordAttributeValueKind
		{
			[global::System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return ServiceStudio.Model.AbstractSampleRecordAttributeValueKind<SampleRecordAttributeValue.Kind>.Instance;
			}
		}

		/// <summary>
		/// These delegates read and write the field directly, so anything restoring the value
		/// through them skips the referer bookkeeping and the null-delete in SetAttribute.
		/// </summary>
		private static readonly global::System.Func<SampleRecordAttributeValue, EntityAttribute> _attributeGetter = obj => obj._attribute;
		private static readonly global::System.Action<SampleRecordAttributeValue, EntityAttribute> _attributeSetter = (obj, val) => obj._attribute = val;
		public static readonly PropertyMetadata AttributePropertyMetadata = new PropertyMetadata(nameof(Attribute), "Attribute", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		/// <summary>
		/// Single path for changing the reference, used by the Attribute setter, ReplaceReferences
		/// and MergeRegularProperties.
		/// </summary>
		private void SetAttribute(EntityAttribute value, SetReason reason)
		{
			// An unchanged value records no undo entry and raises no event, but the null check
			// below still runs.
			if (_attribute != value)
			{
				EnterWriteLock();
				try
				{
					EntityAttribute oldValue = _attribute;
					// Called before the assignment, while _attributeGetter still returns the old
					// reference.
					ServiceStudio.Undo.Operations.CreateChangeField<SampleRecordAttributeValue, EntityAttribute>(this, _attributeGetter, _attributeSetter, AttributePropertyDescriptor.PropertyCSharpType);
					_attribute = value;
					// The new target learns about this referer before the old one forgets it;
					// either side may be null, for example when the element is first created.
					if (_attribute != null)
					{
						_attribute.AddReferer(this);
					}
					if (oldValue != null)
					{
						oldValue.RemoveReferer(this);
					}
					OnPropertyUpdate(AttributePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
			// This sits outside the change check, so assigning null deletes the element even if
			// the attribute was already null.
			if (value == null)
			{
				Delete();
			}
		}

		public EntityAttribute Attribute
		{
			[global::System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _attribute;
			}
			set
			{
				SetAttribute(value, SetReason.PropertyChanged);
			}
		}

		/// <summary>
		/// Takes its text from the referenced attribute, as seen from this element, and falls back
		/// to the base name only while no attribute is set.
		/// </summary>
		public sealed override string DisplayName
		{
			[global::System.Diagnostics.DebuggerNonUserCode]
			get
			{
				if (Attribute != null)
				{
					return Attribute.GetDisplayNameUsedInReference(this);
				}
				return base.DisplayName;
			}
		}

		public SampleRecord Parent
		{
			[global::System.Diagnostics.DebuggerHidden]
			get
			{
				// The object returned by GetParent is cast through object to SampleRecord;
				// Kind.IsAllowedInKind restricts parents to the SampleRecord kind.
				return (SampleRecord)(object)GetParent();
			}
		}

		[global::System.Diagnostics.DebuggerNonUserCode]
		public sealed override void Execute(ParentDependentAction action)
		{
			// The action receives both the parent record and this value, so it can act on the
			// element in its owning context.
			action.Execute(Parent, this);
		}

		[global::System.Diagnostics.DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor)
		{
			visitor.Visit(this);
		}


		[global::System.Diagnostics.DebuggerNonUserCode]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
		{
			return visitor.OnEnter(this);
		}

		[global::System.Diagnostics.DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
		{
			visitor.OnExit(this);
		}


		/// <summary>
		/// Only the Attribute reference changes what DisplayName returns, which matches its getter
		/// above.
		/// </summary>
		public sealed override global::System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> PropertiesThatAffectDisplayName
		{
			get
			{
				yield return AttributePropertyDescriptor;
			}
		}

		public override global::System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
		{
			get
			{
				if (properties == null)
				{
					// Attribute is appended after the base descriptors and the result is stored as
					// an array, so later reads do not re-run the Concat.
					properties = base.Properties.Concat(AttributePropertyDescriptor).ToArray();
				}
				return properties;
			}
		}

		public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(String name)
		{
			// Only the Attribute name is resolved here; every other name, including Value, goes to
			// the base lookup.
			if (name == AttributePropertyDescriptor.Name)
			{
				return AttributePropertyDescriptor;
			}
			return base.GetPropertyByName(name);
		}

		protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
		{
			base.ValidateProperties(addMessage);
			// Adds a verification message when the mandatory Attribute reference is missing, after
			// the base checks.
			AttributePropertyDescriptor.ValidateMandatory(this, addMessage);
		}

		[global::System.Diagnostics.DebuggerNonUserCode]
		public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
		{
			// For IIntermediateObject the metadata collection is the only answer. For any other
			// type the method only runs the selector check and yields nothing; being an iterator,
			// that check runs only when the result is enumerated.
			if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
			{
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}


		[global::System.Diagnostics.DebuggerNonUserCode]
		public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{
			// Same answer as the method above: metadata children are direct children, so the
			// direct and indirect queries agree.
			if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
			{
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}


		private static readonly global::System.Func<SampleRecordAttributeValue, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
		private static readonly global::System.Action<SampleRecordAttributeValue, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
		public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
		/// <summary>
		/// The accessor lambdas go through the public Attribute property, so edits made via the
		/// descriptor also register referers, record undo and delete on null.
		/// </summary>
		public static readonly ServiceStudio.Model.PropertyDescriptors.AbstractAttributeValueAttributePropertyDescriptor<SampleRecordAttributeValue, EntityAttribute> AttributePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.AbstractAttributeValueAttributePropertyDescriptor<SampleRecordAttributeValue, EntityAttribute>(
			new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference, "Attribute", "Attribute", (string)null, (string)null, false, false, false, true, true, false, true, obj => null, (BridaNia.MetaModel.ModelFeatures.ModelFeature)null),
			o => AttributePropertyMetadata,
			obj => obj.Attribute,
			(obj, val) => obj.Attribute = val);
		public ISSSequence<AbstractMetadata> Metadata
		{
			[global::System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _metadata;
			}
			// Private so that only AddChild reassigns the sequence; an undo field change is
			// recorded only when the reference really differs.
			private set
			{
				if (_metadata != value)
				{
					ServiceStudio.Undo.Operations.CreateChangeField<SampleRecordAttributeValue, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
					_metadata = value;
				}
			}
		}

		/// <summary>
		/// Reorders the local metadata to match the foreign object's order. The cast requires
		/// Match.ForeignObject to be a SampleRecordAttributeValue. ChildMoved is raised only when
		/// MergeOrderWith reports that something moved.
		/// </summary>
		internal override void MergeSequencesOrder()
		{
			base.MergeSequencesOrder();
			SampleRecordAttributeValue other = (SampleRecordAttributeValue)Match.ForeignObject;
			if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.Metadata))
			{
				if (Metadata != null)
				{
					if (Metadata.MergeOrderWith(other.Metadata))
					{
						OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
					}
				}
			}
		}

		public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
		{
			get
			{
				// Text resources come from the abstract base; this element adds only the metadata
				// collection.
				yield return TextResourcesCollectionMetadata;
				yield return MetadataCollectionMetadata;
			}
		}

		public override Boolean AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
		{
			if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
			{
				// The metadata slot accepts a child only if its kind is a metadata kind and that
				// kind also allows this object as its owner.
				return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
			}
			return base.AcceptsKindInCollection(collectionIndex, childKind);
		}

		protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, Boolean skipUnloadedObjects)
		{
			if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
			{
				// The field is returned as it is, placeholder included; skipUnloadedObjects only
				// matters for collections handled by the base.
				return _metadata;
			}
			return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
		}

		/// <summary>
		/// Prepares the metadata slot before the loader fills it with capacity children.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, Int32 capacity)
		{
			if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
			{
				// The field is still expected to be the read-only placeholder; when the feature
				// flag is on, a collection that may hold system objects is also accepted.
				if (!global::ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
				{
					_metadata.IsReadOnly.MustBeTrue();
				}
				else
				{
					(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
				}
				// An empty placeholder is replaced by a fresh sequence sized for the incoming
				// children.
				if (_metadata.IsEmpty())
				{
					_metadata = global::ServiceStudio.Model.Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
				}
				else
				{
					// Items already present must all come from the system structure. They are
					// carried into a larger sequence: for example, capacity 3 with 2 existing
					// items gives room for 5.
					_metadata.All(x => x.FromSystemStructure).MustBeTrue();
					ISSSequence<AbstractMetadata> oldCollection = _metadata;
					_metadata = global::ServiceStudio.Model.Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldCollection.Count);
					_metadata.AddAll(oldCollection);
				}
			}
			else
			{
				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}
		}

		public override Boolean ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
		{
			if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
			{
				return this.Metadata.IsEmpty();
			}
			return base.ChildCollectionIsEmpty(collectionIndex);
		}

		/// <summary>
		/// The sequence is initialised and the child added inside
		/// DoModelChangeAffectingScopeCaches, so scope caches see the change. AndCheckResult
		/// asserts that the add succeeded, and the notifications only fire afterwards.
		/// </summary>
		void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, Boolean isLazyLoading)
		{
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				this.Metadata = this.Metadata.Initialize(this, MetadataCollectionMetadata);
				this.Metadata.Add(child).AndCheckResult();
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
		}

		void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
		{
			// The index is taken before removal because it is still needed for OnAfterChildRemoved
			// after the item has gone; AndCheckResult asserts the child was found.
			Int32 indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
				this.Metadata.RemoveAt(indexInParent)
			);
			// In removal the collection update fires before the after-child hook, the reverse of
			// the order used in AddChild.
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
			OnAfterChildRemoved(child, indexInParent);
		}

		void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
		{
			// Changes inside a metadata child are surfaced as a ChildUpdated event on this
			// element's metadata collection.
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
		{
			return MetadataCollectionMetadata;
		}

		ISSCollection<AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
		{
			return Metadata;
		}

		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
		{
			// Any metadata kind maps to the metadata collection; other kinds, such as text
			// resources, are resolved by the base.
			if (kind is AbstractMetadataKind)
			{
				return MetadataCollectionMetadata;
			}
			return base.GetChildCollectionMetadataForKind(kind);
		}

		public SampleRecordAttributeValue(SampleRecord parent, EntityAttribute attribute) : this((ServiceStudio.Model.Interfaces.IParent<SampleRecordAttributeValue>)parent, attribute)
		{
		}

		/// <summary>
		/// The attribute is assigned through the property inside the write lock, so referer
		/// registration and undo apply from creation. Passing null deletes the new element at once.
		/// </summary>
		public SampleRecordAttributeValue(ServiceStudio.Model.Interfaces.IParent<SampleRecordAttributeValue> parent, EntityAttribute attribute) : base(parent.AsAbstractObject)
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
		/// Used by Kind for loading and merging; the attribute stays null until
		/// LoadPropertyAttributes or the merge assigns it.
		/// </summary>
		private SampleRecordAttributeValue(BridaNia.ObjectKeys.ObjectKey key) : base(key)
		{
			_metadata = Collections.EmptySequence<AbstractMetadata>();
		}

		public SampleRecordAttributeValue(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
		{
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			// Reads in the same order that Serialize writes: the attribute first, then the
			// metadata sequence.
			reader.Read(out _attribute);
			reader.Read(out _metadata);
			// A null sequence from the stream is turned back into an empty placeholder, so
			// Metadata is never null.
			if (_metadata == null)
				_metadata = Collections.EmptySequence<AbstractMetadata>();
		}

		public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
		{
			base.Serialize(writer);
			// Each member is written only if the writer accepts its metadata; the order must stay
			// in step with the undo constructor.
			if (writer.ShouldSerialize(AttributePropertyMetadata)) writer.Write(_attribute);
			if (writer.ShouldSerialize(MetadataCollectionMetadata)) writer.Write(Metadata);
		}

		public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
		{
			base.LoadPropertyAttributes(loader);
			// Assigns the field directly, so no undo record, referer registration or null-delete
			// happens during load.
			_attribute = loader.LoadReference<EntityAttribute>(this, AttributePropertyMetadata);
		}

		public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
		{
			base.SavePropertyAttributes(saver);
			if (saver.ShouldSave(this, AttributePropertyMetadata))
			{
				// Saved with a null third argument; a null attribute is passed through as null.
				saver.SaveReference(this, AttributePropertyMetadata, null, _attribute == null ? null : _attribute);
			}
		}

		protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
		{
			base.InnerLoadChildren(loader);
			if (loader.ShouldLoad(MetadataCollectionMetadata))
			{
				// Metadata children are loaded only when the loader asks for that collection.
				loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
			}
		}

		public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
		{
			base.SaveChildren(saver);
			if (saver.ShouldSave(this, MetadataCollectionMetadata))
			{
				// The current count is passed along with the sequence itself.
				saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
			}
		}

		public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
		{
			base.ReplaceReferences(previousObject, newObject);
			// Only a match by reference triggers replacement. If newObject is not an
			// EntityAttribute, the as-cast gives null and SetAttribute deletes this element.
			if (_attribute != null && ReferenceEquals(previousObject, _attribute))
			{
				EntityAttribute newReference = newObject as EntityAttribute;
				SetAttribute(newReference, SetReason.ReferenceReplaced);
			}
		}

		public override void CleanupReferences(AbstractObject previousObject)
		{
			base.CleanupReferences(previousObject);
			// Requires change tracking to be off, because the field is cleared with no undo
			// record, referer update, event or delete.
			OwnerESpace.TrackChanges.MustBeFalse();
			if (_attribute != null && ReferenceEquals(previousObject, _attribute))
			{
				_attribute = null;
			}
		}

		public override global::System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
		{
			get
			{
				// Base references come first, then the attribute, which is included only when set.
				foreach (var referedObject in base.ReferedObjects)
				{
					yield return referedObject;
				}
				if (_attribute != null)
				{
					yield return _attribute;
				}
			}
		}

		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, Boolean> wasSet)
		{
			base.CallEventsForMergedProperties(wasSet);
			// After a merge, the Attribute update event fires only if the merge actually set that
			// property.
			if (wasSet(AttributePropertyMetadata))
			{
				OnPropertyUpdate(AttributePropertyMetadata);
			}
		}

		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
		{
			base.MergeRegularProperties(skippedProperties);
			// The foreign object must be a SampleRecordAttributeValue or the cast throws.
			SampleRecordAttributeValue other = (SampleRecordAttributeValue)Match.ForeignObject;
			if (Match.SkipProperty(AttributePropertyMetadata))
			{
				// A skipped property is recorded so the caller knows it was not merged.
				skippedProperties.Add(AttributePropertyMetadata);
			}
			else
			{
				EntityAttribute remoteReference = other.Attribute;
				// The foreign attribute is mapped to its local match, and a local match that is a
				// zombie counts as missing. In either case SetAttribute receives null and the
				// element deletes itself.
				EntityAttribute localReference = remoteReference == null ? null : (EntityAttribute)MatchTree.ForeignToLocal(remoteReference);
				if (localReference != null && localReference.IsZombie)
				{
					localReference = null;
				}
				SetAttribute(localReference, SetReason.Merge);
			}
		}

		/// <summary>
		/// Adds no scope entries beyond those of the abstract base.
		/// </summary>
		private class SampleRecordAttributeValueScopeCache : AbstractSampleRecordAttributeValue.AbstractSampleRecordAttributeValueScopeCache
		{
			private SampleRecordAttributeValue Owner
			{
				get
				{
					return (SampleRecordAttributeValue)owner;
				}
			}

			public SampleRecordAttributeValueScopeCache(SampleRecordAttributeValue owner) : base(owner)
			{
			}

			protected override void AddEntries()
			{
				base.AddEntries();
			}
		}

		private class SampleRecordAttributeValueScopeEntry : AbstractSampleRecordAttributeValue.AbstractSampleRecordAttributeValueScopeEntry
		{
			private SampleRecordAttributeValue Owner
			{
				get
				{
					return (SampleRecordAttributeValue)OwnerObject;
				}
			}

			public SampleRecordAttributeValueScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, SampleRecordAttributeValue owner) : base(parent, context, owner)
			{
			}
		}

		/// <summary>
		/// Each call builds a new entry bound to the given parent entry and context.
		/// </summary>
		public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
		{
			return new SampleRecordAttributeValueScopeEntry(parent, context, this);
		}

		protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
		{
			return new SampleRecordAttributeValueScopeCache(this);
		}

		protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, Boolean> wasSet, Func<String, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
		{
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);
			// After an import or merge, a value whose attribute could not be resolved is deleted,
			// and refreshing stops there.
			if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
			{
				if (Attribute == null)
				{
					Delete();
					return;
				}
			}
			if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
			{
				// Only reached when an attribute exists; the descriptor coerces the value while
				// keeping the previous one.
				AttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
			}
		}

		protected override global::System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
		{
			get
			{
				// Built once and shared; the descriptors are Attribute followed by a wrapper over
				// the metadata children.
				if (specificProperties == null)
				{
					specificProperties = new global::System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
					{
						AttributePropertyDescriptor,
						new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata"),
					};
				}
				return specificProperties;
			}
		}

		protected override global::System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
		{
			get
			{
				// The lock on the type object serialises the first build of the shared lists
				// across threads.
				lock (typeof(SampleRecordAttributeValue))
				{
					if (inheritedProperties == null)
					{
						inheritedProperties = new global::System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
						{
							ValuePropertyDescriptor,
						};
					}
					if (propertyCollection == null)
					{
						propertyCollection = new global::System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
						// Order is the inherited Value descriptor, then Attribute and Metadata,
						// after which CustomizePropertiesOrder may rearrange them.
						propertyCollection.AddRange(inheritedProperties);
						propertyCollection.AddRange(SpecificPropertyCollection);
						CustomizePropertiesOrder(propertyCollection);
					}
					return propertyCollection;
				}
			}
		}

		protected override void InnerAddModelFeaturesUsages(global::System.Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> addUsage)
		{
			base.InnerAddModelFeaturesUsages(addUsage);
			// Reports ElementsMetadata once when at least one metadata child's kind has no feature
			// or a feature other than ElementsMetadata; an empty sequence reports nothing.
			if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
			{
				addUsage(global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
			}
		}

		public override AbstractAttribute GetAttribute() => Attribute;
		public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetAttributePropertyDescriptor() => AttributePropertyDescriptor;
		public override PropertyMetadata GetAttributePropertyMetadata() => AttributePropertyMetadata;
		/// <summary>
		/// Attribute is dereferenced here, so it must be set. The attribute's Length as an integer
		/// literal is used, with 0 when it gives none; for example, a literal length of 50 yields
		/// 50.
		/// </summary>
		public override int TextResourcesMaxLength => Attribute.Length.AsIntegerLiteral() ?? 0;

		/// <summary>
		/// Describes this element type: XML tag, display name, factories, allowed parent and
		/// property/child layout.
		/// </summary>
		public sealed class Kind : AbstractSampleRecordAttributeValueKind<Kind>
		{
			public override string TagName => "SampleRecordAttributeValue";
			public override string DisplayName => "SampleRecordAttributeValue";
			public override bool ExcludeFromAutoDoc { get => true; }
			protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
			{
				// Loader and merge both create an empty instance from the key; the attribute and
				// children are filled in afterwards.
				return new SampleRecordAttributeValue(key);
			}
			protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
			{
				return new SampleRecordAttributeValue(key);
			}
			public override bool IsAllowedInKind(AbstractObjectKind parentKind)
			{
				// Placement is limited to the SampleRecord kind, on top of the base checks.
				return BaseIsAllowedInKind(parentKind) && parentKind == AbstractSampleRecordKind<SampleRecord.Kind>.Instance;
			}
			public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.ServiceSpaces;
			public override global::System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
			{
				get
				{
					// The pairs are listed as the inherited Value property first, then Attribute.
					yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSampleRecordAttributeValue.ValuePropertyDescriptor, AbstractSampleRecordAttributeValue.ValuePropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(SampleRecordAttributeValue.AttributePropertyDescriptor, SampleRecordAttributeValue.AttributePropertyMetadata);
				}
			}
			public override global::System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<String, Boolean, String>> RuntimeProperties
			{
				get
				{
					return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<String, Boolean, String>>();
				}
			}
			public override global::System.Collections.Generic.IEnumerable<CollectionMetadata> Children
			{
				get
				{
					// Metadata is the only child collection declared by the kind.
					yield return SampleRecordAttributeValue.MetadataCollectionMetadata;
				}
			}

			public Kind() : base()
			{
			}

		}

		/// <summary>
		/// Import conversion mapping this element's kind to the ReferenceSampleRecordAttributeValue
		/// kind.
		/// </summary>
		public sealed class FromSampleRecordAttributeValueToReferenceSampleRecordAttributeValueConversion : ServiceStudio.Import.FromReferenceableElementToReferenceElementConversion<FromSampleRecordAttributeValueToReferenceSampleRecordAttributeValueConversion>
		{
			public override AbstractObjectKind SourceKind => AbstractSampleRecordAttributeValueKind<SampleRecordAttributeValue.Kind>.Instance;
			public override AbstractObjectKind TargetKind => AbstractSampleRecordAttributeValueKind<ReferenceSampleRecordAttributeValue.Kind>.Instance;
		}
	}
}
