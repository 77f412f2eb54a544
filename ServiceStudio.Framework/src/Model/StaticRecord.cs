/*
 * Models one record of a static entity as a model object whose children are
 * StaticRecordAttributeValue objects kept in a single attribute-values collection, alongside the
 * inherited metadata and text-resource collections. The explicit IRecord and IRecordSignature
 * members map the public record API onto this class's own properties. CollectionMetadata and the
 * getter/setter delegates built in the static constructor tie the collection into loading, XML
 * saving, undo serialization, child-kind checks and undo change tracking. The attribute-values
 * field starts as an empty placeholder and is swapped for a real collection on the first added
 * child or when the loader sizes it. After a merge, the record can get a new integer identifier if
 * the matched foreign entity already has a different record with the same id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Structure;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using Enumerable = System.Linq.Enumerable;

namespace ServiceStudio.Model
{
	public sealed partial class StaticRecord : AbstractReferenceableStaticRecord, IRecord, IParent<StaticRecordAttributeValue>
	{
		/// <summary>
		/// Holds the empty placeholder until AddChild initializes a real collection or
		/// InitializeCollectionDuringLoad replaces it with a sized one.
		/// </summary>
		private ISSCollection<StaticRecordAttributeValue> _attributeValues = Collections.EmptyCollection<StaticRecordAttributeValue>();
		/// <summary>
		/// Passed with the setter below to Operations.CreateChangeField whenever the
		/// AttributeValues property replaces the collection; both are assigned in the static
		/// constructor.
		/// </summary>
		private static readonly Func<StaticRecord, ISSCollection<StaticRecordAttributeValue>> _attributeValuesGetter;
		private static readonly Action<StaticRecord, ISSCollection<StaticRecordAttributeValue>> _attributeValuesSetter;
		/// <summary>
		/// Identifies the attribute-values collection to loaders, savers, serializers, child-kind
		/// checks and collection-update notifications.
		/// </summary>
		public static readonly CollectionMetadata AttributeValuesCollectionMetadata;
		/// <summary>
		/// Static, so every StaticRecord shares these descriptor lists once they are built.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;

		#region IRecord
		/// <summary>
		/// Each IRecord member forwards to a property of this class; Icon maps to Image and
		/// Identifier to Name.
		/// </summary>
		string IRecord.CreatedBy
		{
			get { return this.CreatedBy; }
			set { this.CreatedBy = value; }
		}

		byte[] IRecord.Icon
		{
			get { return this.Image; }
			set { this.Image = value; }
		}

		string IRecord.Identifier
		{
			get { return this.Name; }
			// Writes go through SetName instead of assigning Name directly.
			set { this.SetName(value); }
		}

		string IRecord.LastMergedBy
		{
			get { return this.LastMergedBy; }
			set { this.LastMergedBy = value; }
		}

		DateTime IRecord.LastMergedDate
		{
			get { return this.LastMergedDate; }
			set { this.LastMergedDate = value; }
		}

		string IRecord.LastModifiedBy
		{
			get { return this.LastModifiedBy; }
			set { this.LastModifiedBy = value; }
		}

		DateTime IRecord.LastModifiedDate
		{
			get { return this.LastModifiedDate; }
			set { this.LastModifiedDate = value; }
		}

		IEnumerable<string> IRecord.TextResourcesIds
		{
			get { return this.GetTextResourcesIds(); }
		}

		IEnumerable<IRecordAttributeValue> IRecord.AttributeValues
		{
			// OfType silently drops any attribute value that does not implement
			// IRecordAttributeValue.
			get { return AttributeValues.OfType<IRecordAttributeValue>(); }
		}

        BridaNia.Model.ISequence<IMetadata> IRecord.Metadata
        {
            get
            {
                // Each read builds a new sequence over a delegate, so it reads the Metadata
                // collection current at the time the delegate is invoked.
                return new ServiceStudio.Model.API.SequenceOfModelObjects<
                    BridaNia.Model.IMetadata,
                    AbstractMetadata>(
                    () => Metadata,
                    (c) => c
                );
            }
        }

		IEnumerable<ITextResource> IRecord.TextResources
		{
			// Returns an empty sequence instead of null when the record has no text resources.
			get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
		}

		T IRecord.CreateMetadata<T>(string name, string managedBy)
		{
			return (T)Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
		}

		void IRecord.CreateOrUpdateTranslation(Culture culture, string id, string value)
		{
			// Converts the API Culture to a CultureInfo before calling the class's own translation
			// method.
			CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
		}

		void IRecord.SetTranslationBehavior(string id, TranslationBehavior behavior)
		{
			CreateOrUpdateTranslationBehavior(id, behavior);
		}
		#endregion

		#region IRecordSignature
		/// <summary>
		/// Read-only signature view, mapped the same way as the IRecord members above.
		/// </summary>
		byte[] IRecordSignature.Icon
		{
			get { return this.Image; }
		}

		string IRecordSignature.Identifier
		{
			get { return this.Name; }
		}

		IEnumerable<IRecordAttributeValueSignature> IRecordSignature.AttributeValues
		{
			get { return AttributeValues.OfType<IRecordAttributeValueSignature>(); }
		}
		#endregion

		public sealed override AbstractReferenceableStaticRecordKind AbstractReferenceableStaticRecordKind
		{
			get { return StaticRecord.Kind.Instance; }
		}

		public AbstractCoreEntity Parent
		{
			// The cast throws if the parent is not an AbstractCoreEntity; Kind.IsAllowedInKind
			// only admits core-entity parent kinds.
			get { return (AbstractCoreEntity)GetParent(); }
		}

		public sealed override void Execute(ParentDependentAction action)
		{
			// Hands both the parent entity and this record to the action.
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

		[global::System.Diagnostics.DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
		{
			// The type parameter named Type shadows System.Type here; for an IIntermediateObject
			// request both collections are yielded, for IObjectWithMetadata or
			// IReferenceableElement only AttributeValues, and any other type is passed to the
			// selector check and yields nothing, which only happens once the iterator is
			// enumerated.
			if (typeof(Type) == typeof(IIntermediateObject))
			{
				yield return StaticRecord.MetadataCollectionMetadata;
				yield return StaticRecord.AttributeValuesCollectionMetadata;
			}
			else if (typeof(Type) == typeof(IObjectWithMetadata))
			{
				yield return StaticRecord.AttributeValuesCollectionMetadata;
			}
			else if (typeof(Type) == typeof(IReferenceableElement))
			{
				yield return StaticRecord.AttributeValuesCollectionMetadata;
			}
			else
			{
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}

		[global::System.Diagnostics.DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{
			// Returns the same collections per type as the method above.
			if (typeof(Type) == typeof(IIntermediateObject))
			{
				yield return StaticRecord.MetadataCollectionMetadata;
				yield return StaticRecord.AttributeValuesCollectionMetadata;
			}
			else if (typeof(Type) == typeof(IObjectWithMetadata))
			{
				yield return StaticRecord.AttributeValuesCollectionMetadata;
			}
			else if (typeof(Type) == typeof(IReferenceableElement))
			{
				yield return StaticRecord.AttributeValuesCollectionMetadata;
			}
			else
			{
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}

		public ISSCollection<StaticRecordAttributeValue> AttributeValues
		{
			get { return _attributeValues; }
			private set
			{
				// A reference comparison skips the change record when the same collection is
				// assigned again; otherwise the change is registered before the field is replaced.
				if (_attributeValues != value)
				{
					Operations.CreateChangeField(this, _attributeValuesGetter, _attributeValuesSetter);
					_attributeValues = value;
				}
			}
		}

		public sealed override IEnumerable<CollectionMetadata> ChildCollections
		{
			get
			{
				// Order in which child collections are listed: text resources, attribute values,
				// metadata.
				yield return AbstractObject.TextResourcesCollectionMetadata;
				yield return AttributeValuesCollectionMetadata;
				yield return AbstractReferenceableStaticRecord.MetadataCollectionMetadata;
			}
		}

		public override bool AcceptsKindInCollection(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
		{
			// The attribute-values collection accepts only the StaticRecordAttributeValue kind,
			// and only if that kind also allows this record as its parent.
			if (collectionIndex == AttributeValuesCollectionMetadata.CollectionIndex)
			{
				return childKind == AbstractStaticRecordAttributeValueKind<StaticRecordAttributeValue.Kind>.Instance &&
					childKind.IsAllowedIn(this);
			}
			else
			{
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
		}

		protected override ISSCollection TryGetChildCollection(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
		{
			if (collectionIndex == AttributeValuesCollectionMetadata.CollectionIndex)
			{
				// Returns the field as it stands, possibly still the empty placeholder;
				// skipUnloadedObjects is not consulted for this collection.
				return this._attributeValues;
			}
			else
			{
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
		}

		internal override void InitializeCollectionDuringLoad(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
		{
			if (collectionIndex == AttributeValuesCollectionMetadata.CollectionIndex)
			{
				// Asserts that the collection is still the read-only placeholder; with the feature
				// flag on, a collection index that may contain system objects also passes.
				if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
				{
					(collectionIndex.MayContainSystemObjects() || this._attributeValues.IsReadOnly).MustBeTrue();
				}
				else
				{
					this._attributeValues.IsReadOnly.MustBeTrue();
				}

				// Normal case: nothing is present yet, so a collection sized to the loader's
				// capacity replaces the placeholder.
				if (this._attributeValues.IsEmpty())
				{
					this._attributeValues = Collections.CreateSSCollection<StaticRecordAttributeValue>(this, AttributeValuesCollectionMetadata, capacity);
				}
				else
				{
					// Triggers may add system functions to the static entity record list.
					// In this case, we are already initializing the static record values and we have 2 arrays for the StaticRecordAttributeValue objects:
					// this._attributeValues and the old collection.
					// We need to expand the current structure by creating a new, bigger one and copying everything from the previously created to this bigger
					// one to be able to add more data

					(this._attributeValues.All(x => x.FromSystemStructure)).MustBeTrue();

					// Example: with 2 system values already present and a capacity of 5, the new
					// collection is sized for 7 and the 2 existing values are copied in first.
					var old = this._attributeValues;

					this._attributeValues = Collections.CreateSSCollection<StaticRecordAttributeValue>(this, AttributeValuesCollectionMetadata, capacity + old.Count);
					this._attributeValues.AddAll(old);
				}
			}
			else
			{
				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}
		}

		public override bool ChildCollectionIsEmpty(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex)
		{
			if (collectionIndex == AttributeValuesCollectionMetadata.CollectionIndex)
			{
				return AttributeValues.IsEmpty();
			}
			else
			{
				return base.ChildCollectionIsEmpty(collectionIndex);
			}
		}

		void IParent<StaticRecordAttributeValue>.AddChild(StaticRecordAttributeValue child, bool isLazyLoading)
		{
			// Initialize turns the placeholder into a real collection on the first child; both
			// steps run inside DoModelChangeAffectingScopeCaches, and AndCheckResult asserts that
			// the add succeeded.
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					this.AttributeValues = this.AttributeValues.Initialize(this, AttributeValuesCollectionMetadata);
					this.AttributeValues.Add(child).AndCheckResult();
				});
			// The child-added hook runs before the collection-update notification here, while
			// RemoveChild sends the collection update before its hook.
			OnAfterChildAdded(child);
			OnCollectionUpdate(AttributeValuesCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<StaticRecordAttributeValue>.RemoveChild(StaticRecordAttributeValue child)
		{
			// Passed unchanged as -1 to OnAfterChildRemoved.
			int positionOfOldChild = -1;
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
				{
					this.AttributeValues.Remove(child).AndCheckResult();
				});
			OnCollectionUpdate(AttributeValuesCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, positionOfOldChild);
		}

		void IParent<StaticRecordAttributeValue>.OnChildUpdate(StaticRecordAttributeValue child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			// A change in one attribute value is reported as an update of the whole collection,
			// carrying the original change's metadata and owner.
			OnCollectionUpdate(AttributeValuesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<StaticRecordAttributeValue>.GetChildCollectionMetadata(StaticRecordAttributeValue child)
		{
			// Every attribute-value child lives in the one collection, so the child argument is
			// not inspected.
			return AttributeValuesCollectionMetadata;
		}

		ISSCollection<StaticRecordAttributeValue> IParent<StaticRecordAttributeValue>.GetChildCollection(StaticRecordAttributeValue child)
		{
			return AttributeValues;
		}

		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
		{
			// Maps the attribute-value kind to its collection; other kinds are resolved by the
			// base class.
			if (kind == AbstractStaticRecordAttributeValueKind<StaticRecordAttributeValue.Kind>.Instance)
			{
				return AttributeValuesCollectionMetadata;
			}
			else
			{
				return base.GetChildCollectionMetadataForKind(kind);
			}
		}

		static StaticRecord()
		{
			// These lambdas read and write the field directly, never through the AttributeValues
			// setter, which itself calls CreateChangeField.
			StaticRecord._attributeValuesGetter = obj => obj._attributeValues;
			StaticRecord._attributeValuesSetter = (obj, val) => obj._attributeValues = val;

			// The name "AttributeValues" and the child kind type here match the descriptor in
			// SpecificPropertyCollection and the kind check in AcceptsKindInCollection.
			StaticRecord.AttributeValuesCollectionMetadata = new CollectionMetadata(
				collectionIndex: CollectionIndex.AttributeValues,
				"AttributeValues",
				true,
				false,
				false,
				false,
				false,
				false,
				false,
				null,
				"All",
				false,
				typeof(StaticRecordAttributeValue.Kind));
		}

		/// <summary>
		/// The cast throws if the entity does not implement IParent&lt;StaticRecord&gt;.
		/// </summary>
		public StaticRecord(AbstractCoreEntity parent, string name)
			: this((IParent<StaticRecord>)parent, name)
		{ }

		// Constructor for the loader kind
		public StaticRecord(IParent<StaticRecord> parent, string name) : base(parent.AsAbstractObject, name)
		{
		    // OnAfterInit runs under the write lock, and finally releases the lock even if
		    // initialization throws.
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
		/// Same as the loader constructor but with a caller-supplied object key.
		/// </summary>
		[ModelAPIConstructor]
		public StaticRecord(IParent<StaticRecord> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
		{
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
		/// Used by Kind for loading and merging: OnAfterInit is not called, and the collection
		/// stays the placeholder until the loader initializes it.
		/// </summary>
		private StaticRecord(ObjectKey key)
			: base(key)
		{
			_attributeValues = Collections.EmptyCollection<StaticRecordAttributeValue>();
		}

		public StaticRecord(IUndoDeserializer reader)
			: base(reader)
		{
			// The reader writes the field through an out parameter; if it yields null, the
			// placeholder is restored so the field is never null.
			_attributeValues = Collections.EmptyCollection<StaticRecordAttributeValue>();
			reader.Read(out _attributeValues);
			_attributeValues ??= Collections.EmptyCollection<StaticRecordAttributeValue>();
		}

		public override void Serialize(IBinarySerializer writer)
		{
			base.Serialize(writer);
			// The collection is written only when the writer accepts this collection's metadata.
			if (writer.ShouldSerialize(StaticRecord.AttributeValuesCollectionMetadata))
			{
				writer.Write(AttributeValues);
			}
		}

		protected override void InnerLoadChildren(IXmlDeserializer loader)
		{
			base.InnerLoadChildren(loader);
			if (loader.ShouldLoad(StaticRecord.AttributeValuesCollectionMetadata))
			{
				// Children are loaded into the attribute-values collection by index, and each
				// child is added through IParent.AddChild.
				loader.LoadChildren(this, (global::BridaNia.Model.Implementation.CollectionIndex)CollectionIndex.AttributeValues);
			}
		}

		public override void SaveChildren(IXmlSerializer saver)
		{
			base.SaveChildren(saver);
			if (saver.ShouldSave(this, AttributeValuesCollectionMetadata))
			{
				// Saved ordered by AttributeIndex, so XML order does not depend on in-memory
				// insertion order; the count is passed separately.
				saver.SaveChildren(this, AttributeValuesCollectionMetadata, AttributeValues.OrderBy((o) => o.AttributeIndex), AttributeValues.Count);
			}
		}

		protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
		{
			// Records are never excluded from scope, whatever the context or edited property.
			return false;
		}

		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
		{
			return new StaticRecordScopeEntry(parent, context, this);
		}

		protected override ScopeCache CreateTopLevelScopeEntriesCache()
		{
			return new StaticRecordScopeCache(this);
		}

		protected override List<IPropertyDescriptor> SpecificPropertyCollection
		{
			get
			{
				// Built on first use and shared by all instances; it holds only the
				// attribute-values children wrapper.
				if (specificProperties == null)
				{
					specificProperties = new List<IPropertyDescriptor>
					{
						new ChildrenWrapperPropertyDescriptor((global::BridaNia.Model.Implementation.CollectionIndex)CollectionIndex.AttributeValues, "AttributeValues")
					};
				}

				return specificProperties;
			}
		}

		protected override List<IPropertyDescriptor> PropertyCollection
		{
			get
			{
				// Locks on the type object so the shared lists are built once: Name and Image
				// first, then the specific descriptors, then CustomizePropertiesOrder reorders the
				// combined list, and later calls return that same list.
				lock (typeof(StaticRecord))
				{
					if (inheritedProperties == null)
					{
						inheritedProperties = new List<IPropertyDescriptor>
						{
							NamePropertyDescriptor,
							ImagePropertyDescriptor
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

		public override IEnumerable<AbstractAttributeValue> GetAttributeValues()
		{
			// Exposes the attribute values as their base type for code that works across record
			// kinds.
			return AttributeValues.Cast<AbstractAttributeValue>();
		}

		public override void OnAfterMerge()
		{
			// Base merge handling runs first, so the identifier check sees the merged values.
			base.OnAfterMerge();
			RecalculateIdToPreventPublishConflicts();
		}

		private void RecalculateIdToPreventPublishConflicts()
		{
			var entity = GetParent() as Entity;
			// Acts only when the parent is a static Entity whose identifier is integer or long and
			// whose IsAutoNumber equals the enum's default value; any other case returns with no
			// change.
			if (entity == null || !entity.IsStaticEntity || entity.Identifier == null ||
				!ModelExtensions.IsIntegerOrLong(entity.Identifier.AttributeType) ||
				entity.Identifier.IsAutoNumber != default(BridaNia.Model.Implementation.Enumerations.AutoNumber))
			{
				return;
			}

			// The record must hold an identifier value that converts to a long literal.
			var localIdentifierValue = TryToGetValueForAttribute(entity.Identifier);
			if (localIdentifierValue == null || !ModelExtensions.AsLongLiteral(localIdentifierValue).HasValue)
			{
				return;
			}

			// Continues only if the entity was matched to a foreign entity during the merge.
			var foreignEntity = entity.Match?.ForeignObject as AbstractEntity;
			if (foreignEntity == null)
			{
				return;
			}

			var foreignRecords = foreignEntity.GetStaticRecords()?.OfType<StaticRecord>();
			var foreignIdentifier = foreignEntity.GetIdentifier();
			if (foreignRecords == null || foreignIdentifier == null)
			{
				return;
			}

			// Identifier values on both sides are compared as integer literals; the first foreign
			// record whose value matches is taken.
			var matchingRecord = foreignRecords.FirstOrDefault(r =>
			{
				var foreignValue = r.TryToGetValueForAttribute(foreignIdentifier);
				int? foreignId = foreignValue == null ? (int?)null : ModelExtensions.AsIntegerLiteral(foreignValue);
				return foreignId == ModelExtensions.AsIntegerLiteral(localIdentifierValue);
			});

			// Example: local id 3 and a foreign record with id 3 but another key gets
			// FillIdAutoNumber; if the key is equal, it is the same record and nothing changes.
			if (matchingRecord != null && !matchingRecord.Key.Equals(Key))
			{
				FillIdAutoNumber();
			}
		}


		/// <summary>
		/// Kind descriptor for StaticRecord: tag name, display name, allowed parents, properties,
		/// child collections and sibling creation.
		/// </summary>
		public sealed class Kind : AbstractReferenceableStaticRecordKind<Kind>, IHasSiblingCreationCommandKind
		{
			public override string TagName
			{
				get { return "StaticRecord"; }
			}
			public override string DisplayName
			{
				get { return "Record"; }
			}
			public override bool ExcludeFromAutoDoc
			{
				get { return true; }
			}
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
			{
				return new StaticRecord(key);
			}
			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
			{
				return new StaticRecord(key);
			}

			public override bool IsAllowedInKind(AbstractObjectKind parentKind)
			{
				// Besides the base rules, the parent kind must be a core-entity kind.
				return BaseIsAllowedInKind(parentKind) && parentKind is AbstractCoreEntityKind;
			}

			public override bool IsSoftwareUnit { get { return true; } }
			public override bool DocSummary { get { return true; } }
			public override bool HasSiblingCreationCommand { get { return true; } }
			public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.StaticData; } }

			public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
			{
				get
				{
					// Property order as listed for this kind: name, folder, image, then created,
					// modified and merged audit fields.
					yield return Pair.Create((PropertyDescriptor)AbstractStaticRecord.NamePropertyDescriptor, AbstractStaticRecord.NamePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractStaticRecord.FolderPropertyDescriptor, AbstractStaticRecord.FolderPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractReferenceableStaticRecord.ImagePropertyDescriptor, AbstractReferenceableStaticRecord.ImagePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractReferenceableStaticRecord.CreatedByPropertyDescriptor, AbstractReferenceableStaticRecord.CreatedByPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractReferenceableStaticRecord.LastModifiedByPropertyDescriptor, AbstractReferenceableStaticRecord.LastModifiedByPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractReferenceableStaticRecord.LastModifiedDatePropertyDescriptor, AbstractReferenceableStaticRecord.LastModifiedDatePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractReferenceableStaticRecord.LastMergedByPropertyDescriptor, AbstractReferenceableStaticRecord.LastMergedByPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractReferenceableStaticRecord.LastMergedDatePropertyDescriptor, AbstractReferenceableStaticRecord.LastMergedDatePropertyMetadata);
				}
			}

			public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
			{
				// No runtime properties are declared for records.
				get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
			}

			public override IEnumerable<CollectionMetadata> Children
			{
				get
				{
					yield return AbstractReferenceableStaticRecord.MetadataCollectionMetadata;
					yield return StaticRecord.AttributeValuesCollectionMetadata;
				}
			}

			/// <summary>
			/// Creates a new record under the same entity as the given one, as the other sibling-creating kinds do.
			/// </summary>
			public AbstractObject CreateSibling(AbstractObject obj)
			{
				// MustBe asserts that the given object is a StaticRecord; the sibling is created
				// with a null name under the same parent.
				obj.AbstractObjectKind.MustBe(this);
				StaticRecord sibling = new StaticRecord((IParent<StaticRecord>)obj.GetParent(), null);
				OnAfterCreateSibling(sibling);
				return sibling;
			}

			public override void OnAfterCreateSibling(AbstractObject newObject)
			{
				// After the base handling, the new record gets its label, order and IsActive
				// filled in.
				base.OnAfterCreateSibling(newObject);
				((StaticRecord)newObject).FillLabelOrderAndIsActive();
			}
		}

		public sealed class FromStaticRecordToReferenceStaticRecordConversion : FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<FromStaticRecordToReferenceStaticRecordConversion>
		{
			public override AbstractObjectKind SourceKind
			{
				// Converts a StaticRecord into a ReferenceStaticRecord.
				get { return AbstractReferenceableStaticRecordKind<StaticRecord.Kind>.Instance; }
			}
			public override AbstractObjectKind TargetKind
			{
				get { return AbstractStaticRecordKind<ReferenceStaticRecord.Kind>.Instance; }
			}
		}

		class StaticRecordScopeCache : AbstractReferenceableStaticRecordScopeCache
		{
			/// <summary>
			/// Hides the base Owner with a typed cast of the same owner object.
			/// </summary>
			private new StaticRecord Owner
			{
				get { return (StaticRecord)owner; }
			}

			public StaticRecordScopeCache(StaticRecord owner)
				: base(owner)
			{
			}

			protected override void AddEntries()
			{
				// Adds only the entries the base cache adds.
				base.AddEntries();
			}
		}

		class StaticRecordScopeEntry : AbstractReferenceableStaticRecordScopeEntry
		{
			private StaticRecord Owner
			{
				// Typed access to the owning record; the cast throws if the owner is not a
				// StaticRecord.
				get { return (StaticRecord)OwnerObject; }
			}

			public StaticRecordScopeEntry(ScopeEntry parent, AbstractObject context, StaticRecord owner) : base(parent, context, owner) { }
		}

	}

}
