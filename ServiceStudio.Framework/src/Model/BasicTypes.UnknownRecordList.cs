/*
 * Models the system record-list type whose element type is unknown, and holds an ordered, undoable
 * Metadata child collection. Adding or removing a child wraps the change in the owning ESpace's
 * scope-cache update and then raises child and collection notifications. The same collection is
 * filled by binary undo deserialization, XML loading, or merge ordering, and each of these paths
 * routes through MetadataCollectionMetadata. Most type-identity members return fixed values, and
 * the members for parent-dependent actions or type replacement throw instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Linq.Expressions;
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using BridaNia.RuntimeCommon;
using C5;
using ServiceStudio;
using ServiceStudio.Common;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Commands;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
	public static partial class BasicTypes
	{
		public sealed partial class UnknownRecordList : AbstractSerializableType, IRecordListType, IAnonymousType, ISignatureVisibleReferenceElement, IParent<AbstractMetadata>, BridaNia.Model.Types.IType
		{
			private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
			private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
			private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// The sequence is built from a lambda, so each read sees whatever Metadata holds at
			/// that moment, not a snapshot. Elements pass through unchanged.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); } }
			/// <summary>
			/// The new metadata is created with this type as its owner and a null second argument,
			/// keeping the caller's name and managedBy.
			/// </summary>
			T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy) { return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy); }
			public IEnumerable<AbstractNamedRecord> NamedRecordsInUse { get { return Enumerable.Empty<AbstractNamedRecord>(); } }
			/// <summary>
			/// No element type is known, so callers of IRecordListType get null here and no named
			/// records above.
			/// </summary>
			AbstractType IRecordListType.ElementType { get { return null; } }
			BridaNia.Model.Implementation.Signatures.CompoundTypeKind IAnonymousType.Kind { get { return BridaNia.Model.Implementation.Signatures.CompoundTypeKind.RecordList; } }
			bool IAnonymousType.IsBeingReplaced { get { return false; } }
			/// <summary>
			/// The key can be read but not reassigned; any set throws.
			/// </summary>
			BridaNia.ObjectKeys.ObjectKey ISignatureVisibleReferenceElement.OriginalKey { get { return Key; } set { throw new InvalidOperationException(); } }
			void IAnonymousType.ReplaceBySimilarType(IAnonymousType similarType, bool duringCloneOrImport) { throw new InvalidOperationException(); }
			/// <summary>
			/// After the base checks, one InvalidAnonymousStructure_NoAttr message is always added
			/// for the object and property being validated, whatever the type's contents.
			/// </summary>
			public override void ValidateTypeDefinition(IObject obj, Model.PropertyDescriptors.PropertyDescriptor prop, Action<VerifyMessage> addMessage, bool recursive)
			{
				base.ValidateTypeDefinition(obj, prop, addMessage, recursive);
				var msg = new VerifyMessage(obj, prop, VerifyMessageId.InvalidAnonymousStructure_NoAttr);
				addMessage(msg);
			}
			#region PredefinedStructure
			public override sealed AbstractSerializableTypeKind AbstractSerializableTypeKind { get { return AbstractSerializableTypeKind<BasicTypes.UnknownRecordList.Kind>.Instance; } }
			public override BridaNia.RuntimeCommon.TypeKind UnderlyingType { get { return TypeKind.RecordList; } }
			public override sealed string Name { get { return "Record List"; } }
			public ESpace Parent { get { return (ESpace)GetParent(); } }

			public sealed override void Execute(ParentDependentAction action)
			{
				throw new InvalidOperationException("Parent dependent actions can not be used on system objects");
			}

			[DebuggerNonUserCode]
			public override sealed void Accept(Visitor visitor)	{ visitor.Visit(this); }
			[DebuggerNonUserCode]
			protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
			[DebuggerNonUserCode]
			protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor)			{ visitor.OnExit(this); }

			/// <summary>
			/// For IIntermediateObject, only the Metadata collection is yielded. For any other
			/// type, nothing is yielded after the check call. Because this is an iterator, that
			/// check runs only when the result is enumerated.
			/// </summary>
			[DebuggerNonUserCode]
			public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() { if (typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; } CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
			[DebuggerNonUserCode]
			public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() { if (typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; } CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
			#endregion // PredefinedStructure
			#region Structure loading and saving

			#region Attribute getters and setters
			/// <summary>
			/// Starts as the shared empty sequence. It becomes a real owned sequence only through
			/// AddChild or InitializeCollectionDuringLoad.
			/// </summary>
			private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
			public ISSSequence<AbstractMetadata> Metadata
			{
				get { return _metadata; }
				// An undo record is made only when the reference actually changes. It is created
				// while the field still holds the old sequence, using the static getter and setter
				// below.
				private set
				{
					if (_metadata != value)
					{
						Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
						_metadata = value;
					}
					
				}
			}

			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				// The match's foreign object must be an UnknownRecordList, or this cast throws.
				BasicTypes.UnknownRecordList foreignObj = (BasicTypes.UnknownRecordList)Match.ForeignObject;
				bool mergeOrder;
				if(!Match.SkipProperty(CollectionIndex.Metadata))
				{
					if(Metadata != null)
					{
						// ChildMoved is raised only when MergeOrderWith reports that the order
						// changed. It is not raised at all when the property is skipped.
						mergeOrder = Metadata.MergeOrderWith(foreignObj.Metadata);
						if(mergeOrder) OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
					}
				}
			}

			public sealed override IEnumerable<CollectionMetadata> ChildCollections { get { yield return MetadataCollectionMetadata; } }
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				switch (collectionIndex)
				{
					// A metadata slot accepts a kind only if it is a metadata kind and that kind
					// itself allows this type as a parent.
					case CollectionIndex.Metadata: return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
					default: return base.AcceptsKindInCollection(collectionIndex, childKind);
				}
			}
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.Metadata: return _metadata;
					default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
				}
			}
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.Metadata:
						// The assertion expects the empty read-only placeholder. When the feature
						// flag is on, a collection that may hold system objects is also allowed.
						if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
							DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
						else
							DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
						// An empty placeholder is simply replaced by a fresh sequence sized to the
						// expected child count.
						if (_metadata.IsEmpty()) _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
						else
						{
							// This can only happen when loading a system type with xloadparent= true
							// and only if (for some odd reason) the same business type is linked in another module.
							DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
							ISSSequence<AbstractMetadata> temp = _metadata;
							// Existing system entries are kept ahead of the loaded ones. For
							// example, 3 existing entries and a capacity of 5 give a sequence
							// sized 8, with the 3 copied in first.
							_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + temp.Count);
							_metadata.AddAll(temp);
						}
						break;
					default: base.InitializeCollectionDuringLoad(collectionIndex, capacity); break;
				}
			}
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.Metadata: return this.Metadata.IsEmpty();
					default: return base.ChildCollectionIsEmpty(collectionIndex);
				}
			}
			void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
			{
				// Initialize turns the placeholder into an owned sequence before Add. Assigning it
				// through the property records undo when the reference changes. Both steps run
				// inside the scope-cache update.
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
					Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
					this.Metadata.Add(child).AndCheckResult();
				});
				// Notifications fire only after the model change completes: the child hook first,
				// then the ChildCreated collection event.
				OnAfterChildAdded(child);
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
			}
			void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
			{
				// The index is taken before removal because OnAfterChildRemoved needs the child's
				// former position. AndCheckResult is applied to the lookup result.
				int indexInParent = Metadata.IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));
				// The order here is the reverse of AddChild: the collection event fires before the
				// child hook.
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
				OnAfterChildRemoved(child, indexInParent);
			}

			void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				// The original change metadata and owner are passed on so the collection update
				// can be traced to the child's change.
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) { return MetadataCollectionMetadata;	}
			ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
			{
				return Metadata;
			}
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
				return base.GetChildCollectionMetadataForKind(kind);
			}
			#endregion // Attribute getters and setters

			#region Internal, Public Nested Structures

			/// <summary>
			/// Shared by all instances. Each constructor takes the current value and increments it,
			/// so serial numbers rise in creation order.
			/// </summary>
			private static int NextSerialNumber = 0;
			internal int SerialNumber { get; private set; }

			/// <summary>
			/// Static accessors passed to the undo system so it can read and restore _metadata
			/// without going through the property setter.
			/// </summary>
			private static readonly Func<UnknownRecordList, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
			private static readonly Action<UnknownRecordList, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

			/// <summary>
			/// One descriptor shared by all instances. It identifies the Metadata collection in
			/// events, serialization, XML loading and saving, and merge ordering.
			/// </summary>
			public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);


			#endregion // Internal, Public Nested Structures

			#region Structure constructors and initializers

			/// <summary>
			/// Key-only construction sets the counter and the empty placeholder but, unlike the
			/// ESpace constructor, does not run OnAfterInit.
			/// </summary>
			private UnknownRecordList(BridaNia.ObjectKeys.ObjectKey key)
				: base(key)
			{
				SerialNumber = NextSerialNumber++;
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}

			internal UnknownRecordList(ESpace parent, BridaNia.ObjectKeys.ObjectKey key)
				: base(parent, key)
			{
				SerialNumber = NextSerialNumber++;
				_metadata = Collections.EmptySequence<AbstractMetadata>();
				// OnAfterInit runs under the write lock, and the finally block releases the lock
				// even if initialization throws.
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

			#endregion // Structure constructors and initializers

			#region Serialization

			public UnknownRecordList(IUndoDeserializer reader)
				: base(reader)
			{
				SerialNumber = NextSerialNumber++;
				_metadata = Collections.EmptySequence<AbstractMetadata>();
				// A null read is replaced by the empty placeholder, so Metadata is never null
				// after deserialization.
				reader.Read(out _metadata);
				if(_metadata == null)
					_metadata = Collections.EmptySequence<AbstractMetadata>();
			}

			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				// Metadata is written only when the writer asks for this collection.
				if (writer.ShouldSerialize(MetadataCollectionMetadata))
					writer.Write(Metadata);
			}

			#endregion // Serialization

			#region XML

			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				// Children are loaded straight into the Metadata index, which goes through
				// InitializeCollectionDuringLoad.
				if (loader.ShouldLoad(MetadataCollectionMetadata))
					{ loader.LoadChildren(this, CollectionIndex.Metadata); }

			}

			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, MetadataCollectionMetadata))
					{ saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, Metadata, Metadata.Count); }
			}

			#endregion // XML
			#endregion // Structure loading and saving

			#region Scopes

			/// <summary>
			/// Scope lookups for this type use list-specific entry and cache classes, created fresh
			/// on each call.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) { return new UnknownRecordListScopeEntry(parent, context, this); }
			protected override ScopeCache CreateTopLevelScopeEntriesCache() { return new UnknownRecordListScopeCache(this); }

			#endregion // Scopes
			#region Other

			protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					// Built lazily without its own lock. PropertyCollection calls it under the
					// type lock. It holds one descriptor that exposes the Metadata children under
					// the name "Metadata".
					if (specificProperties == null)
						specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
						{
							new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
						};
					return specificProperties;
				}
			}

			protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Same lazy, type-locked build as in UnknownRecord, but with this class's own
					// static lists. The result is the specific Metadata descriptor after
					// CustomizePropertiesOrder.
					lock (typeof(UnknownRecordList))
					{
						if (inheritedProperties == null)
							inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();

						if (propertyCollection == null)
						{
							propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}

			protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage)
			{
			base.InnerAddModelFeaturesUsages(addUsage);
				// Adds ElementsMetadata once, with no property, if any child's kind has a null
				// feature or a feature other than ElementsMetadata. An empty collection adds
				// nothing here.
				if ((Metadata as IEnumerable<AbstractMetadata>).Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
			}
			#endregion // Other

			#region CollectionInterfaces
			private IEnumerable<AbstractMetadata> GetMetadataChildren() => Metadata;
			#endregion // CollectionInterfaces
		}
	}
} // End Of Namespace ServiceStudio.Model
