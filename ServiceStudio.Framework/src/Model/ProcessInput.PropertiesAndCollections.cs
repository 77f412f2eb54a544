/*
 * Gives the process input model object five audit properties (creator, last modifier and date,
 * last merger and date) and one child collection of AbstractMetadata objects, and wires them into
 * copy, persistence and merge. The static constructor builds the field accessor delegates, the
 * PropertyMetadata keys and the property descriptors. Those keys drive binary undo serialization,
 * XML load and save, merge and update events. The IParent<AbstractMetadata> members add and remove
 * children inside a scope-cache-aware change, then raise collection events. The property
 * descriptor lists are built lazily and cached in static fields shared by all instances.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Undo;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Merge;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Scope;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Metadata;

namespace ServiceStudio.Model
{
	public static partial class Variables
	{
		public sealed partial class ProcessInput : ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>
		{
			/// <summary>
			/// These delegates read and write the backing fields directly, bypassing the public
			/// setters; the Metadata pair is handed to Operations.CreateChangeField before the
			/// collection reference is replaced.
			/// </summary>
			private static readonly Func<ProcessInput, string> _createdByGetter;
			private static readonly Func<ProcessInput, string> _lastModifiedByGetter;
			private static readonly Func<ProcessInput, DateTime> _lastModifiedDateGetter;
			private static readonly Func<ProcessInput, string> _lastMergedByGetter;
			private static readonly Func<ProcessInput, DateTime> _lastMergedDateGetter;
			private static readonly Func<ProcessInput, ISSSequence<AbstractMetadata>> _metadataGetter;
			private static readonly Action<ProcessInput, string> _createdBySetter;
			private static readonly Action<ProcessInput, string> _lastModifiedBySetter;
			private static readonly Action<ProcessInput, DateTime> _lastModifiedDateSetter;
			private static readonly Action<ProcessInput, string> _lastMergedBySetter;
			private static readonly Action<ProcessInput, DateTime> _lastMergedDateSetter;
			private static readonly Action<ProcessInput, ISSSequence<AbstractMetadata>> _metadataSetter;
			/// <summary>
			/// These metadata objects are the keys that serializers, the XML saver and loader,
			/// Match.SkipProperty and the merge wasSet predicate use to identify each property.
			/// </summary>
			public static readonly PropertyMetadata CreatedByPropertyMetadata;
			public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
			public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
			public static readonly PropertyMetadata LastMergedByPropertyMetadata;
			public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
			public static readonly CollectionMetadata MetadataCollectionMetadata;
			/// <summary>
			/// Unlike the private delegates, these descriptors read and write through the public
			/// properties such as CreatedBy, not the backing fields.
			/// </summary>
			public static readonly StringPropertyDescriptor<ProcessInput> CreatedByPropertyDescriptor;
			public static readonly StringPropertyDescriptor<ProcessInput> LastModifiedByPropertyDescriptor;
			public static readonly DateTimePropertyDescriptor<ProcessInput> LastModifiedDatePropertyDescriptor;
			public static readonly StringPropertyDescriptor<ProcessInput> LastMergedByPropertyDescriptor;
			public static readonly DateTimePropertyDescriptor<ProcessInput> LastMergedDatePropertyDescriptor;
			/// <summary>
			/// These static caches are shared by every instance and filled on first use by
			/// SpecificPropertyCollection and PropertyCollection.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// Accessors and metadata are assigned before the descriptors, and each descriptor's
			/// metadata lambda reads the static field only when it is invoked.
			/// </summary>
			static ProcessInput()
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

				// The five metadata objects are identical apart from their names and the third
				// flag, which is false for CreatedBy alone.
				CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
				LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
				LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
				LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
				LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

				_metadataGetter = obj => obj._metadata;
				_metadataSetter = (obj, val) => obj._metadata = val;
				// The collection is typed with AbstractMetadataKind, the same kind that
				// AcceptsKindInCollection and GetChildCollectionMetadataForKind test for.
				MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

				// The string descriptors supply a default-value function returning null and pass a
				// trailing false that the DateTime descriptors do not take.
				CreatedByPropertyDescriptor = new StringPropertyDescriptor<ProcessInput>(
					new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
					o => CreatedByPropertyMetadata,
					obj => obj.CreatedBy,
					(obj, val) => obj.CreatedBy = val,
					false);
				LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<ProcessInput>(
					new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
					o => LastModifiedByPropertyMetadata,
					obj => obj.LastModifiedBy,
					(obj, val) => obj.LastModifiedBy = val,
					false);
				// The default-value function here returns default(DateTime), that is
				// DateTime.MinValue, rather than null.
				LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<ProcessInput>(
					new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
					o => LastModifiedDatePropertyMetadata,
					obj => obj.LastModifiedDate,
					(obj, val) => obj.LastModifiedDate = val);
				LastMergedByPropertyDescriptor = new StringPropertyDescriptor<ProcessInput>(
					new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
					o => LastMergedByPropertyMetadata,
					obj => obj.LastMergedBy,
					(obj, val) => obj.LastMergedBy = val,
					false);
				LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<ProcessInput>(
					new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
					o => LastMergedDatePropertyMetadata,
					obj => obj.LastMergedDate,
					(obj, val) => obj.LastMergedDate = val);
			}

			/// <summary>
			/// The cast selects the IParent&lt;ProcessInput&gt; overload below, so a Process goes
			/// through the same write-locked initialization.
			/// </summary>
			public ProcessInput(Flows.Process parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<ProcessInput>)parent, name)
			{
			}

			/// <summary>
			/// OnAfterInit runs under the object's write lock, and the finally block releases the
			/// lock even when OnAfterInit throws.
			/// </summary>
			public ProcessInput(ServiceStudio.Model.Interfaces.IParent<ProcessInput> parent, string name) : base(parent.AsAbstractObject, name)
			{
			    _metadata = Collections.EmptySequence<AbstractMetadata>();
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
			/// This constructor matches the one above but passes an existing object key to the base
			/// constructor instead of letting the base assign one.
			/// </summary>
			internal ProcessInput(ServiceStudio.Model.Interfaces.IParent<ProcessInput> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
			{
			    _metadata = Collections.EmptySequence<AbstractMetadata>();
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
			/// The key-only constructor skips OnAfterInit and the write lock entirely; it only
			/// resets the collection.
			/// </summary>
			private ProcessInput(BridaNia.ObjectKeys.ObjectKey key) : base(key)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}

			/// <summary>
			/// Fields are read in exactly the order Serialize writes them, so reordering one method
			/// without the other would misalign every later value.
			/// </summary>
			public ProcessInput(IUndoDeserializer reader) : base(reader)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();
				reader.Read(out _createdBy);
				reader.Read(out _lastModifiedBy);
				reader.Read(out _lastModifiedDate);
				reader.Read(out _lastMergedBy);
				reader.Read(out _lastMergedDate);
				reader.Read(out _metadata);
				// A null sequence from the reader becomes the empty sequence, so members such as
				// ChildCollectionIsEmpty and SaveChildren can call methods on Metadata without a
				// null check.
				if (_metadata == null)
					_metadata = Collections.EmptySequence<AbstractMetadata>();
			}

			/// <summary>
			/// Each descriptor's Name is compared in turn, and an unmatched name falls through to
			/// the base class lookup.
			/// </summary>
			public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
			{
				if (name == CreatedByPropertyDescriptor.Name)
					return CreatedByPropertyDescriptor;
				if (name == LastModifiedByPropertyDescriptor.Name)
					return LastModifiedByPropertyDescriptor;
				if (name == LastModifiedDatePropertyDescriptor.Name)
					return LastModifiedDatePropertyDescriptor;
				if (name == LastMergedByPropertyDescriptor.Name)
					return LastMergedByPropertyDescriptor;
				if (name == LastMergedDatePropertyDescriptor.Name)
					return LastMergedDatePropertyDescriptor;
				return base.GetPropertyByName(name);
			}

			/// <summary>
			/// The type passed in is returned unchanged; no filtering happens here.
			/// </summary>
			public AbstractType FilterValidType(AbstractType type)
			{
				return type;
			}

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
					yield break;
				}

				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
					yield break;
				}

				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// The field initializer guarantees a non-null empty sequence even before any
			/// constructor body runs.
			/// </summary>
			private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
			public ISSSequence<AbstractMetadata> Metadata
			{
				get
				{
					return _metadata;
				}

				// The setter does nothing when the same reference is assigned. Otherwise
				// CreateChangeField is called before the assignment, so at that moment the getter
				// it receives still returns the old sequence.
				private set
				{
					if (_metadata != value)
					{
						Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
						_metadata = value;
					}
				}
			}

			/// <summary>
			/// After the base merge, the foreign object's Metadata order is merged into this one,
			/// and ChildMoved is raised only when MergeOrderWith reports a change. The cast throws
			/// if the matched foreign object is not a ProcessInput.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();

				ProcessInput other = (ProcessInput)Match.ForeignObject;
				if (!Match.SkipProperty(MetadataCollectionMetadata.CollectionIndex) && this.Metadata != null && this.Metadata.MergeOrderWith(other.Metadata))
					OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null);
			}

			/// <summary>
			/// Three collections are yielded in a fixed order: the text resources, this object's
			/// Metadata, and the default value collection declared on
			/// AbstractScopedVariableWithDefaultValue.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return TextResourcesCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield return ServiceStudio.Model.Variables.AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
				}
			}

			/// <summary>
			/// The &amp;&amp; short-circuits, so a kind that is not an AbstractMetadataKind returns
			/// false before IsAllowedIn is consulted.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				if (collectionIndex == CollectionIndex.Metadata)
					return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
				else
					return base.AcceptsKindInCollection(collectionIndex, childKind);
			}

			/// <summary>
			/// For Metadata the backing field is returned as is, and skipUnloadedObjects has no
			/// effect.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				if (collectionIndex == CollectionIndex.Metadata)
					return _metadata;

				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}

			/// <summary>
			/// Called before children are loaded into a collection. For Metadata it first asserts
			/// that the current sequence is read-only, or, when the feature flag is on, that it is
			/// read-only or may hold system objects. It then returns without calling the base
			/// class.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				if (collectionIndex == CollectionIndex.Metadata)
				{
					if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
						_metadata.IsReadOnly.MustBeTrue();
					else
						(_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();

					// An empty sequence is replaced by a fresh one sized to capacity. Otherwise
					// every existing item must be FromSystemStructure and is copied to the front
					// of a larger sequence. For example, two system items and capacity 3 give a
					// sequence of capacity 5 that starts with those two items.
					if (_metadata.IsEmpty())
						_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
					else
					{
						_metadata.All(x => x.FromSystemStructure).MustBeTrue();

						var fatherChildren = _metadata;
						_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + fatherChildren.Count);
						_metadata.AddAll(fatherChildren);
					}

					return;
				}

				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}

			/// <summary>
			/// The check goes through the Metadata property, which after construction holds a
			/// sequence, never null.
			/// </summary>
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				if (collectionIndex == CollectionIndex.Metadata)
					return this.Metadata.IsEmpty();

				return base.ChildCollectionIsEmpty(collectionIndex);
			}

			/// <summary>
			/// Initialize and Add both run inside DoModelChangeAffectingScopeCaches. The result of
			/// Initialize is assigned through the Metadata setter, so a replaced sequence is
			/// recorded as a field change. After that, OnAfterChildAdded runs before the
			/// ChildCreated collection event.
			/// </summary>
			void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					this.Metadata = Collections.Initialize(this.Metadata, this, MetadataCollectionMetadata);
					this.Metadata.Add(child).AndCheckResult();
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null);
			}

			/// <summary>
			/// The index is captured before removal because OnAfterChildRemoved needs it once the
			/// child has left the sequence. Unlike AddChild, the collection event fires before the
			/// after-hook, and the scope-cache change is never flagged as lazy loading.
			/// </summary>
			void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
			{
				var indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
				{
					this.Metadata.RemoveAt(indexInParent);
				});
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null);
				OnAfterChildRemoved(child, indexInParent);
			}

			/// <summary>
			/// A child change is forwarded as a ChildUpdated collection event that carries the
			/// original change metadata, its owner and the ignoreChangeTracking flag;
			/// OnAfterChildUpdated runs afterwards.
			/// </summary>
			void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			/// <summary>
			/// Every AbstractMetadata child maps to the one Metadata collection, so the child
			/// argument is not inspected here or in GetChildCollection.
			/// </summary>
			CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
			{
				return MetadataCollectionMetadata;
			}

			ISSCollection<AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
			{
				return this.Metadata;
			}

			/// <summary>
			/// Any kind derived from AbstractMetadataKind maps to the Metadata collection, and all
			/// other kinds are resolved by the base class.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				if (kind is AbstractMetadataKind)
				{
					return MetadataCollectionMetadata;
				}

				return base.GetChildCollectionMetadataForKind(kind);
			}

			/// <summary>
			/// Base data is written first, then each field only if the writer accepts its metadata.
			/// The write order mirrors the reads in the IUndoDeserializer constructor.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				if (writer.ShouldSerialize(CreatedByPropertyMetadata))
					writer.Write(_createdBy);
				if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
					writer.Write(_lastModifiedBy);
				if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
					writer.Write(_lastModifiedDate);
				if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
					writer.Write(_lastMergedBy);
				if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
					writer.Write(_lastMergedDate);
				if (writer.ShouldSerialize(MetadataCollectionMetadata))
					writer.Write<AbstractMetadata>(this.Metadata);
			}

			/// <summary>
			/// All five attributes are read with no per-property check and assigned to the backing
			/// fields directly, so no change is recorded and no update event is raised.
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

			/// <summary>
			/// Each attribute is added only when the saver's ShouldSave approves its metadata for
			/// this object.
			/// </summary>
			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, CreatedByPropertyMetadata))
					saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
				if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
					saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
				if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
					saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
				if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
					saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
				if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
					saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
			}

			/// <summary>
			/// Base children load first; the Metadata collection loads only when the loader accepts
			/// its metadata.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if (loader.ShouldLoad(MetadataCollectionMetadata))
					loader.LoadChildren(this, CollectionIndex.Metadata);
			}

			/// <summary>
			/// Metadata.Count is passed along with the sequence so the saver knows how many
			/// children to write.
			/// </summary>
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, MetadataCollectionMetadata))
					saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
			}

			/// <summary>
			/// After the base events, one property update event is raised for each audit property
			/// that the wasSet predicate reports as set by the merge.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(CreatedByPropertyMetadata))
					OnPropertyUpdate(CreatedByPropertyMetadata);
				if (wasSet(LastModifiedByPropertyMetadata))
					OnPropertyUpdate(LastModifiedByPropertyMetadata);
				if (wasSet(LastModifiedDatePropertyMetadata))
					OnPropertyUpdate(LastModifiedDatePropertyMetadata);
				if (wasSet(LastMergedByPropertyMetadata))
					OnPropertyUpdate(LastMergedByPropertyMetadata);
				if (wasSet(LastMergedDatePropertyMetadata))
					OnPropertyUpdate(LastMergedDatePropertyMetadata);
			}

			/// <summary>
			/// For each audit property, a skipped one is added to skippedProperties. Any other
			/// takes the foreign object's value through its Set method with SetReason.Merge.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);

				ProcessInput other = (ProcessInput)Match.ForeignObject;
				if (Match.SkipProperty(CreatedByPropertyMetadata))
					skippedProperties.Add(CreatedByPropertyMetadata);
				else
					SetCreatedBy(other.CreatedBy, SetReason.Merge);

				if (Match.SkipProperty(LastModifiedByPropertyMetadata))
					skippedProperties.Add(LastModifiedByPropertyMetadata);
				else
					SetLastModifiedBy(other.LastModifiedBy, SetReason.Merge);

				if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
					skippedProperties.Add(LastModifiedDatePropertyMetadata);
				else
					SetLastModifiedDate(other.LastModifiedDate, SetReason.Merge);

				if (Match.SkipProperty(LastMergedByPropertyMetadata))
					skippedProperties.Add(LastMergedByPropertyMetadata);
				else
					SetLastMergedBy(other.LastMergedBy, SetReason.Merge);

				if (Match.SkipProperty(LastMergedDatePropertyMetadata))
					skippedProperties.Add(LastMergedDatePropertyMetadata);
				else
					SetLastMergedDate(other.LastMergedDate, SetReason.Merge);
			}

			/// <summary>
			/// The variable type is the inherited Type property, and its metadata is the Type
			/// metadata declared on AbstractConstantDBInputParameter.
			/// </summary>
			public sealed override AbstractType VariableType
			{
				get
				{
					return Type;
				}
			}

			public sealed override PropertyMetadata VariableTypePropertyMetadata
			{
				get
				{
					return AbstractConstantDBInputParameter.TypePropertyMetadata;
				}
			}

			/// <summary>
			/// A process input is never excluded from scope, whatever the context or the property
			/// being edited.
			/// </summary>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition)
			{
				return false;
			}

			/// <summary>
			/// Scope lookups see this input through a ProcessInputScopeEntry bound to the given
			/// parent entry and context.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new ProcessInputScopeEntry(parent, context, this);
			}

			/// <summary>
			/// The top-level scope cache for this object is a ProcessInputScopeCache.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new ProcessInputScopeCache(this);
			}

			/// <summary>
			/// The list holds the five audit descriptors followed by a wrapper for the Metadata
			/// collection. This getter takes no lock itself, but PropertyCollection calls it while
			/// holding the lock on typeof(ProcessInput).
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor>
						{
							CreatedByPropertyDescriptor,
							LastModifiedByPropertyDescriptor,
							LastModifiedDatePropertyDescriptor,
							LastMergedByPropertyDescriptor,
							LastMergedDatePropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
						};
					}
					return specificProperties;
				}
			}

			/// <summary>
			/// Under a lock on typeof(ProcessInput), the inherited descriptors are placed first,
			/// then the specific ones, and CustomizePropertiesOrder reorders the combined list
			/// once. Every later call returns that same cached list instance.
			/// </summary>
			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					lock (typeof(ProcessInput))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor>
							{
								AbstractVariable.NamePropertyDescriptor,
								AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor,
								AbstractInputParameter.IsMandatoryPropertyDescriptor,
								AbstractConstantDBInputParameter.DescriptionPropertyDescriptor,
								AbstractConstantDBInputParameter.TypePropertyDescriptor
							};
						}
						if (propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}
		}
	}
}
