/*
 * Models a constant database input parameter node that owns an ordered collection of metadata
 * children and five audit values: created by, last modified by and date, and last merged by and
 * date. The audit values are exposed to editors through static property descriptors. They are
 * persisted by binary undo serialization and XML attributes, and copied from a matched foreign
 * object during merge. Metadata children enter and leave only through the
 * IParent<AbstractMetadata> members, which wrap the change in the owner eSpace's scope-cache
 * handling and then raise collection events. The binary constructor must read fields in the same
 * order that Serialize writes them.
 */
using C5;
using BridaNia.Internal.Db;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public static partial class Variables
	{
		public sealed partial class ConstantDBInputParameter :
			AbstractConstantDBInputParameter,
			IParent<AbstractMetadata>, BridaNia.Model.IInputParameter
		{
			/// <summary>
			/// Starts as an empty sequence from Collections.EmptySequence and is replaced by an
			/// owned sequence when the first child is added or the collection is initialized during
			/// load.
			/// </summary>
			private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
			/// <summary>
			/// Static cache shared by every instance of this class, filled on the first read of
			/// SpecificPropertyCollection.
			/// </summary>
			private static System.Collections.Generic.List<IPropertyDescriptor> specificProperties;
			/// <summary>
			/// Per-instance cache for Properties, materialized with ToArray so later reads do not
			/// re-enumerate the Concat over base.Properties.
			/// </summary>
			private System.Collections.Generic.IEnumerable<PropertyDescriptor> properties;
			private const CollectionIndex MetadataCollectionIndex = CollectionIndex.Metadata;

			/// <summary>
			/// Lists the five audit descriptors plus a wrapper descriptor for the metadata children
			/// collection. Properties below leaves that wrapper out.
			/// </summary>
			protected override System.Collections.Generic.List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new System.Collections.Generic.List<IPropertyDescriptor>
						{
							CreatedByPropertyDescriptor,
							LastModifiedByPropertyDescriptor,
							LastModifiedDatePropertyDescriptor,
							LastMergedByPropertyDescriptor,
							LastMergedDatePropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor(MetadataCollectionIndex, "Metadata")
						};
					}

					return specificProperties;
				}
			}

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}
			/// <summary>
			/// Appends the five audit descriptors after whatever the base class exposes, then
			/// caches the result for this instance.
			/// </summary>
			public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					if (properties == null)
					{
						properties = base.Properties.Concat(new PropertyDescriptor[] {
							CreatedByPropertyDescriptor,
							LastModifiedByPropertyDescriptor,
							LastModifiedDatePropertyDescriptor,
							LastMergedByPropertyDescriptor,
							LastMergedDatePropertyDescriptor
						}).ToArray();
					}

					return properties;
				}
			}

			/// <summary>
			/// The five audit names are checked before the base lookup, so these class-level
			/// descriptors, declared with new, win over any base descriptor with the same name.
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

			/// <summary>
			/// Accepts any type unchanged; no filtering is applied here.
			/// </summary>
			public AbstractType FilterValidType(AbstractType type)
			{
				return type;
			}

			/// <summary>
			/// Iterator: the type check only runs when the result is enumerated.
			/// IIntermediateObject yields just the metadata collection and stops; any other type
			/// yields nothing after the check.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; }
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Same rule as the indirect variant, since metadata is the only collection this class
			/// adds for IIntermediateObject.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; }
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// The setter records an undo field change through the static getter and setter before
			/// assigning, and only when the reference differs. Assigning the same sequence instance
			/// records nothing.
			/// </summary>
			public ISSSequence<AbstractMetadata> Metadata { get => _metadata; private set { if (!ReferenceEquals(_metadata, value)) { Operations.CreateChangeField<ConstantDBInputParameter, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter); _metadata = value; } } }
			/// <summary>
			/// After the base merge, reorders metadata to follow the foreign object's order unless
			/// the match skips this collection. ChildMoved is raised only when MergeOrderWith
			/// reports that it changed something.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();

				var foreignObject = (ConstantDBInputParameter)Match.ForeignObject;
				if (!Match.SkipProperty(MetadataCollectionIndex) && Metadata != null && Metadata.MergeOrderWith(foreignObject.Metadata))
					OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
			}

			#region ChildObjects

			/// <summary>
			/// Enumeration order is text resources, then metadata, then default value.
			/// </summary>
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return TextResourcesCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield return DefaultValueCollectionMetadata;
				}
			}

			/// <summary>
			/// The metadata collection accepts only metadata kinds that also allow themselves under
			/// this object. Every other index goes to the base rule.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				switch (collectionIndex)
				{
					case MetadataCollectionIndex: return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
					default: return base.AcceptsKindInCollection(collectionIndex, childKind);
				}
			}

			/// <summary>
			/// Returns the raw field, even when it is still the empty placeholder.
			/// skipUnloadedObjects plays no part for metadata.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				switch (collectionIndex)
				{
					case MetadataCollectionIndex: return _metadata;
					default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
				}
			}

			/// <summary>
			/// Before loading, the current metadata collection must be read-only, or, with the
			/// feature flag on, read-only or at an index that may contain system objects. An empty
			/// collection is simply replaced.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				switch (collectionIndex)
				{
					case MetadataCollectionIndex:
						{
							var fieldCollection = _metadata;

							// The feature flag loosens the assertion so that a writable collection
							// passes when its index may hold system objects.
							if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
								fieldCollection.IsReadOnly.MustBeTrue();
							else
								(fieldCollection.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();

							// With nothing already present, a fresh owned sequence sized to the
							// expected child count replaces the placeholder.
							if (fieldCollection.IsEmpty())
							{
								_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
							}
							else
							{
								//we are recreating it due to readonly collections
								_metadata.All(x => x.FromSystemStructure).MustBeTrue();
								// Existing items must all come from the system structure. They are
								// copied into a new sequence ahead of the loaded children; for
								// example, capacity 3 with 2 system items gives a sequence sized
								// 5.
								ISSSequence<AbstractMetadata> fromSystemMetadata = _metadata;
								_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + fromSystemMetadata.Count);
								_metadata.AddAll(fromSystemMetadata);
							}
						}
						break;
					default: base.InitializeCollectionDuringLoad(collectionIndex, capacity); break;
				}
			}

			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				switch (collectionIndex)
				{
					// Reads through the property, which is never null after construction because
					// every constructor assigns an empty sequence.
					case MetadataCollectionIndex: return Metadata.IsEmpty();
					default: return base.ChildCollectionIsEmpty(collectionIndex);
				}
			}

			/// <summary>
			/// Inside the scope-cache wrapper, Collections.Initialize swaps in an owned sequence if
			/// needed; that swap goes through the Metadata setter and so is undo-tracked. The child
			/// is then appended, and AndCheckResult asserts the add succeeded. The after-add hook
			/// and the ChildCreated event run outside the wrapper.
			/// </summary>
			void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
					Metadata.Add(child).AndCheckResult();
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
			}

			void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
			{
				// The index is looked up and checked before any change, so removing a child that
				// is not present fails with the collection untouched. The same index is later
				// handed to OnAfterChildRemoved.
				var indexInParent = Metadata.IndexOf(child).AndCheckResult();
				// Removal never runs as lazy loading, so false is passed to the scope-cache
				// wrapper.
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}

			void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				// Forwards the original change metadata, its owner and the change-tracking flag so
				// the update is reported as coming from the child.
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
			{
				// All metadata children live in the single metadata collection, so the child
				// argument is not consulted.
				return MetadataCollectionMetadata;
			}

			ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
			{
				// Same single-collection rule: the collection is returned whatever child is
				// passed.
				return Metadata;
			}

			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				// Any metadata kind maps to the metadata collection; other kinds fall back to the
				// base mapping.
				if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
				return base.GetChildCollectionMetadataForKind(kind);
			}

			#endregion

			/// <summary>
			/// Each typed-parent constructor casts its parent to
			/// IParent&lt;ConstantDBInputParameter&gt; and delegates to the general constructor
			/// below.
			/// </summary>
			public ConstantDBInputParameter(Nodes.WebExternalSite parent, string name)
				: this((IParent<ConstantDBInputParameter>)parent, name)
			{
			}

			public ConstantDBInputParameter(Nodes.EmailScreen parent, string name)
				: this((IParent<ConstantDBInputParameter>)parent, name)
			{
			}

			public ConstantDBInputParameter(NRNodes.WebExternalSite parent, string name)
				: this((IParent<ConstantDBInputParameter>)parent, name)
			{
			}

			#region Ctors

			/// <summary>
			/// The base constructor runs first with the parent's abstract object. OnAfterInit then
			/// runs under the write lock, which the finally block releases even if OnAfterInit
			/// throws.
			/// </summary>
			public ConstantDBInputParameter(IParent<ConstantDBInputParameter> parent, string name) : base(parent.AsAbstractObject, name)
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
			/// Same setup as the constructor above but with a supplied key, used by the model API.
			/// </summary>
			internal ConstantDBInputParameter(IParent<ConstantDBInputParameter> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
			{
			    // Same setup as the public constructor: empty metadata, then OnAfterInit under the
			    // write lock.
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
			/// Key-only construction sets just the empty metadata; it neither takes the write lock
			/// nor calls OnAfterInit.
			/// </summary>
			private ConstantDBInputParameter(BridaNia.ObjectKeys.ObjectKey key)
				: base(key)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}

			/// <summary>
			/// Deserializer ctor
			/// </summary>
			public ConstantDBInputParameter(IUndoDeserializer reader)
				: base(reader)
			{
				// Metadata is set before reading so the field holds a valid sequence even if a
				// read throws.
				_metadata = Collections.EmptySequence<AbstractMetadata>();

				// Read order must mirror Serialize: the five audit fields, then metadata.
				reader.Read(out _createdBy);
				reader.Read(out _lastModifiedBy);
				reader.Read(out _lastModifiedDate);
				reader.Read(out _lastMergedBy);
				reader.Read(out _lastMergedDate);
				reader.Read(out _metadata);

				// A null metadata read becomes an empty sequence, so later IsEmpty and Count calls
				// need no null check.
				if (_metadata == null)
				{
					_metadata = Collections.EmptySequence<AbstractMetadata>();
				}
			}

			#endregion

			#region Serializtion

			/// <summary>
			/// Base state is written first. Each audit field and the metadata collection are
			/// written only when the writer asks for that property, in the order the deserializer
			/// constructor reads them.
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

			#region XmlSerializtion

			/// <summary>
			/// Loads the property attributes from an xml.
			/// </summary>
			/// <param name="loader">The loader.</param>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				// Only the five audit values are read as attributes; metadata children are loaded
				// separately in InnerLoadChildren.
				base.LoadPropertyAttributes(loader);

				_createdBy = loader.GetString(CreatedByPropertyMetadata);
				_lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
				_lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
				_lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
				_lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
			}

			/// <summary>
			/// Saves the property attributes to a xml.
			/// </summary>
			/// <param name="saver">The saver.</param>
			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);

				// Each attribute is emitted only when the saver decides it should be saved for
				// this object.
				if (saver.ShouldSave(this, CreatedByPropertyMetadata)) saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
				if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
				if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
				if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
				if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
			}

			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);

				// Metadata children load after the base children, and only when the loader wants
				// that collection.
				if (loader.ShouldLoad(MetadataCollectionMetadata)) loader.LoadChildren(this, MetadataCollectionIndex);
			}

			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);

				// The current count is passed along with the sequence itself.
				if (saver.ShouldSave(this, MetadataCollectionMetadata)) saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
			}

			#endregion

			#region Merge

			/// <summary>
			/// After base events, raises a property update for each audit value the merge actually
			/// set.
			/// </summary>
			protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);

				if (wasSet(CreatedByPropertyMetadata)) OnPropertyUpdate(CreatedByPropertyMetadata);
				if (wasSet(LastModifiedByPropertyMetadata)) OnPropertyUpdate(LastModifiedByPropertyMetadata);
				if (wasSet(LastModifiedDatePropertyMetadata)) OnPropertyUpdate(LastModifiedDatePropertyMetadata);
				if (wasSet(LastMergedByPropertyMetadata)) OnPropertyUpdate(LastMergedByPropertyMetadata);
				if (wasSet(LastMergedDatePropertyMetadata)) OnPropertyUpdate(LastMergedDatePropertyMetadata);
			}

			/// <summary>
			/// The foreign object is cast to this class. Each audit value is either recorded as
			/// skipped or copied from it with SetReason.Merge, so skipped names reach the caller
			/// through skippedProperties.
			/// </summary>
			internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);

				var foreignObject = (ConstantDBInputParameter)Match.ForeignObject;

				if (Match.SkipProperty(CreatedByPropertyMetadata)) skippedProperties.Add(CreatedByPropertyMetadata);
				else SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);

				if (Match.SkipProperty(LastModifiedByPropertyMetadata)) skippedProperties.Add(LastModifiedByPropertyMetadata);
				else SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);

				if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) skippedProperties.Add(LastModifiedDatePropertyMetadata);
				else SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);

				if (Match.SkipProperty(LastMergedByPropertyMetadata)) skippedProperties.Add(LastMergedByPropertyMetadata);
				else SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);

				if (Match.SkipProperty(LastMergedDatePropertyMetadata)) skippedProperties.Add(LastMergedDatePropertyMetadata);
				else SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);
			}

			#endregion

			/// <summary>
			/// The variable type is this object's Type property, and its metadata is
			/// TypePropertyMetadata.
			/// </summary>
			public sealed override AbstractType VariableType { get { return Type; } }
			public sealed override PropertyMetadata VariableTypePropertyMetadata { get { return TypePropertyMetadata; } }

			/// <summary>
			/// Never excluded from scope, whatever the context or the property being edited.
			/// </summary>
			protected sealed override global::System.Boolean InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
			{
				return false;
			}

			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				// Each scope lookup builds a new entry bound to the given parent, context and this
				// object.
				return new ConstantDBInputParameterScopeEntry(parent, context, this);
			}

			/// <summary>
			/// The top-level scope cache is specific to this class.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache() { return new ConstantDBInputParameterScopeCache(this); }

			#region createdBy

			/// <summary>
			/// Static field accessors that bypass the public properties, in the same style as the
			/// metadata pair used by the Metadata setter's change record.
			/// </summary>
			private static readonly Func<ConstantDBInputParameter,string> _createdByGetter = (ConstantDBInputParameter obj) => obj._createdBy;
			private static readonly Action<ConstantDBInputParameter,string> _createdBySetter = (ConstantDBInputParameter obj, string val) => obj._createdBy = val;

			/// <summary>
			/// Identity metadata for CreatedBy with an empty-string default. The third argument is
			/// false here and true for the four other audit values.
			/// </summary>
			private static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			/// <summary>
			/// Reads and writes go through the public CreatedBy property, not the field. The
			/// descriptor is declared new so it hides any base descriptor, and GetPropertyByName
			/// returns it.
			/// </summary>
			public new static readonly StringPropertyDescriptor<ConstantDBInputParameter> CreatedByPropertyDescriptor = new StringPropertyDescriptor<ConstantDBInputParameter>(new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null), o => CreatedByPropertyMetadata, obj => obj.CreatedBy, (obj, val) => obj.CreatedBy = val, false);

			#endregion

			#region lastModifiedBy

			private static readonly Func<ConstantDBInputParameter,string> _lastModifiedByGetter = (ConstantDBInputParameter obj) => obj._lastModifiedBy;
			private static readonly Action<ConstantDBInputParameter,string> _lastModifiedBySetter = (ConstantDBInputParameter obj, string val) => obj._lastModifiedBy = val;

			private static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			/// <summary>
			/// Same descriptor shape as CreatedBy, bound to LastModifiedBy and its metadata.
			/// </summary>
			public new static readonly StringPropertyDescriptor<ConstantDBInputParameter> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<ConstantDBInputParameter>(new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null), o => LastModifiedByPropertyMetadata, obj => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val, false);

			#endregion

			#region lastModifiedDate

			private static readonly Func<ConstantDBInputParameter,System.DateTime> _lastModifiedDateGetter = (ConstantDBInputParameter obj) => obj._lastModifiedDate;
			private static readonly Action<ConstantDBInputParameter,System.DateTime> _lastModifiedDateSetter = (ConstantDBInputParameter obj, System.DateTime val) => obj._lastModifiedDate = val;

			private static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			/// <summary>
			/// The DateTime descriptor's default value function returns default(DateTime).
			/// </summary>
			public new static readonly Model.PropertyDescriptors.DateTimePropertyDescriptor<ConstantDBInputParameter> LastModifiedDatePropertyDescriptor = new Model.PropertyDescriptors.DateTimePropertyDescriptor<ConstantDBInputParameter>(new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(System.DateTime), null), o => LastModifiedDatePropertyMetadata, obj => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);

			#endregion

			#region lastMergedBy

			private static readonly Func<ConstantDBInputParameter,string> _lastMergedByGetter = (ConstantDBInputParameter obj) => obj._lastMergedBy;
			private static readonly Action<ConstantDBInputParameter,string> _lastMergedBySetter = (ConstantDBInputParameter obj, string val) => obj._lastMergedBy = val;

			private static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			/// <summary>
			/// Mirrors the LastModifiedBy descriptor but targets LastMergedBy.
			/// </summary>
			public new static readonly StringPropertyDescriptor<ConstantDBInputParameter> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<ConstantDBInputParameter>(new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null), o => LastMergedByPropertyMetadata, obj => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val, false);

			#endregion

			#region lastMergedDate

			private static readonly Func<ConstantDBInputParameter,System.DateTime> _lastMergedDateGetter = (ConstantDBInputParameter obj) => obj._lastMergedDate;
			private static readonly Action<ConstantDBInputParameter,System.DateTime> _lastMergedDateSetter = (ConstantDBInputParameter obj, System.DateTime val) => obj._lastMergedDate = val;

			private static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			/// <summary>
			/// Same DateTime shape as LastModifiedDate, bound to LastMergedDate.
			/// </summary>
			public new static readonly Model.PropertyDescriptors.DateTimePropertyDescriptor<ConstantDBInputParameter> LastMergedDatePropertyDescriptor = new Model.PropertyDescriptors.DateTimePropertyDescriptor<ConstantDBInputParameter>(new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(System.DateTime), null), o => LastMergedDatePropertyMetadata, obj => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);

			#endregion

			#region metadata

			/// <summary>
			/// Used by the Metadata setter to record an undo field change with direct access to the
			/// field.
			/// </summary>
			private static readonly Func<ConstantDBInputParameter, ISSSequence<AbstractMetadata>> _metadataGetter = (ConstantDBInputParameter obj) => obj._metadata;
			private static readonly Action<ConstantDBInputParameter, ISSSequence<AbstractMetadata>> _metadataSetter = (ConstantDBInputParameter obj, ISSSequence<AbstractMetadata> val) => obj._metadata = val;

			/// <summary>
			/// Binds the metadata collection index to AbstractMetadataKind children. It is the
			/// single value returned by the collection lookups above.
			/// </summary>
			public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(MetadataCollectionIndex, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

			#endregion

		}
	}
}
