/*
 * Two sealed nested types of BasicTypes, UnknownList and UnknownRecord, are model types that each
 * own one child collection of AbstractMetadata and route all parent-child work through their
 * Metadata property. The private setter of Metadata records a field change through
 * Operations.CreateChangeField, using static getter and setter delegates, before it swaps the
 * sequence reference. Children arrive through IParent.AddChild, which binds the sequence to its
 * owner on first use, through InitializeCollectionDuringLoad while loading, or through the binary
 * deserialization constructor, and they are written out by Serialize and SaveChildren.
 * UnknownRecord also acts as an anonymous record type with no attributes or named records, always
 * adds a verification message when its definition is validated, and rejects parent dependent
 * actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Collections;
using System.IO;
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using System.Collections.Concurrent;
using BridaNia.Model.Implementation;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Types;
using BridaNia.Model.Expressions;
using ServiceStudio.Model.API;
using IRecordType = ServiceStudio.Model.Interfaces.IRecordType;

using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using BridaNia.RuntimeCommon;
#pragma warning disable CA1040
namespace ServiceStudio.Model
{    
	public static partial class BasicTypes
	{
		/// <summary>
		/// <b>Unknown List</b>: Unknown that is known to be a list.
		/// </summary>
		public sealed partial class UnknownList: AbstractURLSerializableType, IAnonymousType, IRecordListType, IParent<AbstractMetadata>
		{
			/// <summary>
			/// Starts as the shared empty sequence, and only AddChild or
			/// InitializeCollectionDuringLoad replace it with a sequence created for this object,
			/// so code that reads the field must not assume this instance owns it.
			/// </summary>
			private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
			/// <summary>
			/// Static accessors handed to Operations.CreateChangeField so that a recorded change
			/// can read and later write back _metadata on the affected instance.
			/// </summary>
			private static readonly Func<UnknownList, ISSSequence<AbstractMetadata>> _metadataGetter;
			private static readonly Action<UnknownList, ISSSequence<AbstractMetadata>> _metadataSetter;
			/// <summary>
			/// One descriptor shared by every UnknownList; every lookup in this class that maps the
			/// Metadata index, a metadata kind or a metadata child to collection metadata returns
			/// it.
			/// </summary>
			public static readonly CollectionMetadata MetadataCollectionMetadata;
			/// <summary>
			/// Lazily built descriptor lists shared by all instances; see
			/// SpecificPropertyCollection and PropertyCollection.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// Double dispatch: calls the visitor overload for UnknownList.
			/// </summary>
			[DebuggerNonUserCode] public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			[DebuggerNonUserCode] protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
			[DebuggerNonUserCode] protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
			
			/// <summary>
			/// Only IIntermediateObject is answered, with the Metadata collection; for any other
			/// type nothing is yielded and the type is passed to
			/// CheckIfTypeIsInTypesForESpaceElementSelector. Because this is an iterator, that
			/// check runs only when the result is enumerated.
			/// </summary>
			[DebuggerNonUserCode] public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof (IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; }
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Applies the same rule as GetCollectionsThatMayHaveChildrenOfType to direct children.
			/// </summary>
			[DebuggerNonUserCode] public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof (IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; }
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Children collection 'Metadata'.
			/// </summary>
			public ISSSequence<AbstractMetadata> Metadata
			{
				get { return _metadata; }
				// Assigning the same instance does nothing. Assigning a new one first records the
				// old value as a field change, so the swap can be reverted.
				private set { if (!ReferenceEquals(_metadata, value)) { Operations.CreateChangeField(this, _metadataGetter, _metadataSetter); _metadata = value; } }
			}

			/// <summary>
			/// The base class merges its own orders first; then Metadata is reordered to match the
			/// counterpart's order. Match.ForeignObject must be an UnknownList or the cast throws.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				UnknownList match = (UnknownList)Match.ForeignObject;

				// Skipped when the merge excludes Metadata; ChildMoved is raised only when
				// MergeOrderWith reports that something moved.
				if (!Match.SkipProperty(CollectionIndex.Metadata) && (!ReferenceEquals(null, Metadata)))
					if (Metadata.MergeOrderWith(match.Metadata))
						OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
			}

			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return MetadataCollectionMetadata;
				}
			}

			/// <summary>
			/// A kind is accepted in Metadata only if it is a metadata kind and that kind itself
			/// allows this parent; other indexes defer to the base class.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				if (collectionIndex == CollectionIndex.Metadata)
					return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);

				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}

			/// <summary>
			/// Returns the raw field, which may still be the shared empty sequence;
			/// skipUnloadedObjects only matters for other indexes.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				if (collectionIndex == CollectionIndex.Metadata)
					return _metadata;

				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}

			/// <summary>
			/// Prepares Metadata before loaded children are added. The current sequence is asserted
			/// read-only, or, when the feature flag is on, the index may also hold system objects.
			/// An empty sequence becomes a new owned one of the given capacity. Otherwise all
			/// existing children must come from the system structure, and they are copied first
			/// into a sequence sized capacity plus their count: two system items with capacity 3
			/// give a sequence sized 5 that starts with those two.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				if (collectionIndex == CollectionIndex.Metadata)
				{
					if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
						_metadata.IsReadOnly.MustBeTrue();
					else
						(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();

					if (_metadata.IsEmpty())
						_metadata = ServiceStudio.Model.Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
					else
					{
						_metadata.All(x => x.FromSystemStructure).MustBeTrue();
						var baseCollection = _metadata;
						_metadata = ServiceStudio.Model.Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + baseCollection.Count);
						_metadata.AddAll(baseCollection);
					}
				}
				else
					base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}

			/// <summary>
			/// Goes through the property, so the shared empty sequence counts as empty.
			/// </summary>
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				if (collectionIndex == CollectionIndex.Metadata)
					return Metadata.IsEmpty();

				return base.ChildCollectionIsEmpty(collectionIndex);
			}
			
			/// <summary>
			/// Inside DoModelChangeAffectingScopeCaches, Initialize yields a sequence bound to this
			/// object and its collection metadata. Assigning it through the property records any
			/// swap. The child is then appended and the result of Add is checked. The after-add
			/// hook runs before the ChildCreated collection update.
			/// </summary>
			void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
					( (C5.IList<AbstractMetadata>)Metadata).Add(child).AndCheckResult();
				});
				OnAfterChildAdded(child);

				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
			}

			/// <summary>
			/// The index is taken before removal because OnAfterChildRemoved needs the former
			/// position, and the checked IndexOf requires the child to be present. ChildDeleted is
			/// raised before the after-remove hook, the reverse of the order in AddChild.
			/// </summary>
			void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
			{
				var indexInParent =  ( (C5.IList<AbstractMetadata>)Metadata).IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
				{
					 ( (C5.IList<AbstractMetadata>)Metadata).RemoveAt(indexInParent);
				});

				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}

			/// <summary>
			/// Passes a child's change up as a ChildUpdated update on Metadata, with the original
			/// change details and tracking flag unchanged, then runs the child-updated hook.
			/// </summary>
			void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			/// <summary>
			/// Every metadata child lives in the single Metadata collection, so the argument is not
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
			/// Metadata kinds map to the Metadata collection; other kinds go to the base class.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;

				return base.GetChildCollectionMetadataForKind(kind);
			}
			/// <summary>
			/// Gives each UnknownList a SerialNumber in creation order starting at 0; every
			/// constructor takes the next value, so the third instance created gets 2.
			/// </summary>
			private static int NextSerialNumber;
			internal int SerialNumber { get; private set; }
			/// <summary>
			/// Builds the delegates and descriptor before any instance exists, so they are ready
			/// for the Metadata setter and the lookups.
			/// </summary>
			static UnknownList()
			{
				NextSerialNumber = 0;
				_metadataGetter = (UnknownList obj) => obj._metadata;
				_metadataSetter = (UnknownList obj, ISSSequence<AbstractMetadata> val) => obj._metadata = val;
				MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false);
				
			}

			/// <summary>
			/// Key-only constructor: leaves Metadata empty and runs no initialization hook.
			/// </summary>
			UnknownList(ObjectKey key) : base(key) 
			{
				SerialNumber = NextSerialNumber++;
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}

            /// <summary>
            /// For an object placed in an ESpace: OnAfterInit runs under the write lock, and the
            /// finally block releases the lock even if it throws.
            /// </summary>
            internal UnknownList(ESpace parent, ObjectKey key) : base(parent, key)
            {
                SerialNumber = NextSerialNumber++;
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
			/// Constructor for binary deserialization.
			/// </summary>
			public UnknownList(IUndoDeserializer reader) : base(reader)
			{
				// After the base state is read, the metadata sequence is read; a null result falls
				// back to the shared empty sequence, so Metadata is never null afterwards.
				SerialNumber = NextSerialNumber++;
				_metadata = Collections.EmptySequence<AbstractMetadata>();
				reader.Read(out _metadata);
				if (_metadata==null) _metadata = Collections.EmptySequence<AbstractMetadata>();
			}

			/// <summary>
			/// Writes the base state first, then Metadata only when the writer selects its
			/// collection metadata.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				if (writer.ShouldSerialize(MetadataCollectionMetadata))
					writer.Write(Metadata);
			}

			/// <summary>
			/// Base children load first; Metadata children load afterwards only when the loader
			/// selects that collection.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);

				if (loader.ShouldLoad(MetadataCollectionMetadata))
					loader.LoadChildren(this, CollectionIndex.Metadata);
			}

			/// <summary>
			/// Saves Metadata with its count after the base children, and only when the saver
			/// selects it for this object.
			/// </summary>
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, MetadataCollectionMetadata))
					saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
			}

			#region Scope-related code

			/// <summary>
			/// Wraps this type as a scope entry under the given parent and context.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new UnknownList.UnknownListScopeEntry(parent, context, this);
			}

			/// <summary>
			/// Top-level scope entries come from a cache specific to this type.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new UnknownList.UnknownListScopeCache(this);
			}

			#endregion
			#region PropertyDescriptors

			/// <summary>
			/// Built on first access and then shared: one descriptor that exposes the Metadata
			/// children.
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
						specificProperties =
							new List<IPropertyDescriptor>()
							{
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
							};
					return specificProperties;
				}
			}

			/// <summary>
			/// Built once under a lock on the type: inherited descriptors, which stay an empty list
			/// here, are followed by the specific ones and then reordered by
			/// CustomizePropertiesOrder. Later calls return the same list.
			/// </summary>
			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					lock (typeof(BasicTypes.UnknownList))
					{
						if (inheritedProperties == null)
							inheritedProperties = new List<IPropertyDescriptor>(); 
					  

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
			#endregion
			#region Model Features (feature flags)

			/// <summary>
			/// After the base usages, adds ElementsMetadata once, with no property descriptor, if
			/// any metadata child's kind has no model feature or has one other than
			/// ElementsMetadata. An empty Metadata adds nothing.
			/// </summary>
			protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature,  PropertyDescriptor> addUsage)
			{
				base.InnerAddModelFeaturesUsages(addUsage);
				if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null
					|| c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
				{
					addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
				}
			}

			#endregion
			#region Children.Linq

			/// <summary>
			/// Enumerates the Metadata children as a plain sequence.
			/// </summary>
			private IEnumerable<AbstractMetadata> MetadataChildren() { return Metadata; }

			#endregion
		}

		/// <summary>
		/// <b>Unknown Record</b>: Unknown that is an Anonymous Record.
		/// </summary>
		public sealed partial class UnknownRecord: AbstractURLSerializableType, IRecordType, IParent<AbstractMetadata>, BridaNia.Model.Types.IType
		{
			/// <summary>
			/// Has the same role and lifecycle as the field in UnknownList: shared empty sequence
			/// until AddChild or load replaces it.
			/// </summary>
			private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
			private static readonly Func<UnknownRecord, ISSSequence<AbstractMetadata>> _metadataGetter;
			private static readonly Action<UnknownRecord, ISSSequence<AbstractMetadata>> _metadataSetter;
			public static readonly CollectionMetadata MetadataCollectionMetadata;
			private static List<IPropertyDescriptor> specificProperties;
			/// <summary>
			/// Model API view of Metadata: wraps a delegate to the property and presents each child
			/// as IMetadata.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, (AbstractMetadata c) => c); } }

			/// <summary>
			/// Creates metadata of type T under this record through ModelFactory, with a null
			/// second argument.
			/// </summary>
			T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy) { return ModelFactory.Create<T>(this, null, name, managedBy); }

			/// <summary>
			/// The anonymous record reports no named records and no attributes.
			/// </summary>
			public IEnumerable<AbstractNamedRecord> NamedRecordsInUse { get { return Enumerable.Empty<AbstractNamedRecord>(); } }
			public IEnumerable<AbstractAttribute> GetAttributes() { return Enumerable.Empty<AbstractAttribute>(); }

			/// <summary>
			/// The short display name is the full DisplayName.
			/// </summary>
			string global::ServiceStudio.Model.Interfaces.IRecordType.ShortDisplayName { get { return DisplayName; } }

			/// <summary>
			/// After the base checks, always adds InvalidAnonymousStructure_NoAttr for obj and
			/// prop, which matches GetAttributes being empty.
			/// </summary>
			public override void ValidateTypeDefinition(Interfaces.IObject obj, PropertyDescriptor prop, Action<VerifyMessage> addMessage, bool recursive)
			{
				base.ValidateTypeDefinition(obj, prop, addMessage, recursive);
				VerifyMessage m = new VerifyMessage(obj, prop, VerifyMessageId.InvalidAnonymousStructure_NoAttr);
				addMessage(m);
			}

			#region Binary Serialization

			/// <summary>
			/// Kind that identifies this type in binary serialization.
			/// </summary>
			public sealed override AbstractURLSerializableTypeKind AbstractURLSerializableTypeKind { get { return AbstractURLSerializableTypeKind<UnknownRecord.Kind>.Instance; } }

			#endregion
			#region Properties

			/// <summary>
			/// Maps to the runtime kind RecordAny.
			/// </summary>
			public override BridaNia.RuntimeCommon.TypeKind UnderlyingType { get { return BridaNia.RuntimeCommon.TypeKind.RecordAny; } }

			
			/// <summary>
			/// Fixed name shared by every instance.
			/// </summary>
			public sealed override string Name { get { return "Record"; } }
			/// <summary>
			/// The cast fails if the parent is not an ESpace.
			/// </summary>
			public ESpace Parent { get { return (ESpace)GetParent(); } }

			#endregion
			#region Actions

			/// <summary>
			/// Always throws, so parent dependent actions can never run on this type.
			/// </summary>
			public sealed override void Execute(ParentDependentAction action) { throw new InvalidOperationException("Parent dependent actions can not be used on system objects"); }

			#endregion
			#region Visit

			/// <summary>
			/// Double dispatch: calls the visitor overload for UnknownRecord.
			/// </summary>
			[DebuggerNonUserCode] public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			[DebuggerNonUserCode] protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
			[DebuggerNonUserCode] protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
			
			/// <summary>
			/// Only IIntermediateObject is answered, with Metadata; other types are checked lazily
			/// on enumeration.
			/// </summary>
			[DebuggerNonUserCode] public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof (IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; }
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			[DebuggerNonUserCode] public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof (IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; }
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			#endregion
			#region Children Collections

			/// <summary>
			/// Children collection 'Metadata'.
			/// </summary>
			public ISSSequence<AbstractMetadata> Metadata
			{
				get { return _metadata; }
				// Records the old sequence as a field change before a swap; the same instance is
				// ignored.
				private set { if (!ReferenceEquals(_metadata, value)) { Operations.CreateChangeField(this, _metadataGetter, _metadataSetter); _metadata = value; } }
			}

			#endregion
			#region Merge

			/// <summary>
			/// Reorders Metadata after the base merge; the foreign object must be an UnknownRecord,
			/// and ChildMoved is raised only on an actual move.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				UnknownRecord match = (UnknownRecord)Match.ForeignObject;

				if (!Match.SkipProperty(CollectionIndex.Metadata) && (!ReferenceEquals(null, Metadata)))
					if (Metadata.MergeOrderWith(match.Metadata))
						OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
			}

			#endregion
			#region Parent-Child Utilities

			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return MetadataCollectionMetadata;
				}
			}

			/// <summary>
			/// Accepts a kind in Metadata only if it is a metadata kind that allows this parent.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				if (collectionIndex == CollectionIndex.Metadata)
					return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);

				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}

			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				if (collectionIndex == CollectionIndex.Metadata)
					return _metadata;

				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}

			/// <summary>
			/// Prepares Metadata for loading in the same way as UnknownList: system children, if
			/// present, are copied into a sequence sized capacity plus their count.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				if (collectionIndex == CollectionIndex.Metadata)
				{
					if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
						_metadata.IsReadOnly.MustBeTrue();
					else
						(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();

					if (_metadata.IsEmpty())
						_metadata = ServiceStudio.Model.Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
					else
					{
						_metadata.All(x => x.FromSystemStructure).MustBeTrue();
						var baseCollection = _metadata;
						_metadata = ServiceStudio.Model.Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + baseCollection.Count);
						_metadata.AddAll(baseCollection);
					}
				}
				else
					base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}

			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				if (collectionIndex == CollectionIndex.Metadata)
					return Metadata.IsEmpty();

				return base.ChildCollectionIsEmpty(collectionIndex);
			}
			
			/// <summary>
			/// Binds the sequence and appends the child inside the scope-cache change, then runs
			/// the after-add hook before ChildCreated.
			/// </summary>
			void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
					( (C5.IList<AbstractMetadata>)Metadata).Add(child).AndCheckResult();
				});
				OnAfterChildAdded(child);

				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
			}

			/// <summary>
			/// The checked index is taken before removal so the after-remove hook gets the former
			/// position; ChildDeleted comes first.
			/// </summary>
			void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
			{
				var indexInParent =  ( (C5.IList<AbstractMetadata>)Metadata).IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
				{
					 ( (C5.IList<AbstractMetadata>)Metadata).RemoveAt(indexInParent);
				});

				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}

			/// <summary>
			/// Forwards a child change as ChildUpdated on Metadata, then runs the child hook.
			/// </summary>
			void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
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
				if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;

				return base.GetChildCollectionMetadataForKind(kind);
			}
			#endregion
			#region Constructors

			/// <summary>
			/// Prepares the accessors and descriptor; unlike UnknownList, no serial number is kept.
			/// </summary>
			static UnknownRecord()
			{
				_metadataGetter = (UnknownRecord obj) => obj._metadata;
				_metadataSetter = (UnknownRecord obj, ISSSequence<AbstractMetadata> val) => obj._metadata = val;
				MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false);
			}

			/// <summary>
			/// Key-only constructor: Metadata stays empty and no hook runs.
			/// </summary>
			UnknownRecord(ObjectKey key) : base(key) 
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}

            /// <summary>
            /// OnAfterInit runs under the write lock, which is released in finally.
            /// </summary>
            internal UnknownRecord(ESpace parent, ObjectKey key) : base(parent, key)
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
			/// Constructor for binary deserialization.
			/// </summary>
			public UnknownRecord(IUndoDeserializer reader) : base(reader)
			{
				// A null read result falls back to the shared empty sequence.
				_metadata = Collections.EmptySequence<AbstractMetadata>();
				reader.Read(out _metadata);
				if (_metadata==null) _metadata = Collections.EmptySequence<AbstractMetadata>();
			}

			/// <summary>
			/// Base state first, then Metadata when the writer selects it.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				if (writer.ShouldSerialize(MetadataCollectionMetadata))
					writer.Write(Metadata);
			}

			/// <summary>
			/// Loads Metadata children after the base children when the loader selects them.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);

				if (loader.ShouldLoad(MetadataCollectionMetadata))
					loader.LoadChildren(this, CollectionIndex.Metadata);
			}

			/// <summary>
			/// Saves Metadata with its count after the base children when selected.
			/// </summary>
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, MetadataCollectionMetadata))
					saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
			}

			#endregion
			#region Scope-related code

			/// <summary>
			/// Wraps this record as a scope entry under the given parent and context.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new UnknownRecord.UnknownRecordScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new UnknownRecord.UnknownRecordScopeCache(this);
			}

			#endregion
			#region PropertyDescriptors

			/// <summary>
			/// Built on first access and shared: one descriptor exposing the Metadata children.
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
						specificProperties =
							new List<IPropertyDescriptor>()
							{
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
							};
					return specificProperties;
				}
			}
			#endregion
		}
	}
}
