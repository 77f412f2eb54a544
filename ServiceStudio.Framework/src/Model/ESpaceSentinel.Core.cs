/*
 * Defines the sentinel's Metadata child collection and how it behaves in the model. The Kind class
 * says where the sentinel may live, under an ESpace kind only. It also keeps the sentinel out of
 * the ESpace tree and auto-docs, and gives its kind no properties of its own. The instance side
 * routes every Metadata operation to the `_metadata` field: load, merge order, add, remove, update
 * and lookup. Changes to that field go through the `Metadata` setter so undo can record them. Add
 * and remove run inside the owner ESpace's scope-cache change wrapper, and the update
 * notifications fire afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using C5;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ObjectKeys;
using ServiceStudio.Scope;
using ServiceStudio.Common;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;

namespace ServiceStudio.Model {
	public sealed partial class ESpaceSentinel : AbstractObject , IReferedInScope, IParent<AbstractMetadata>
	{
		#region ModelFeatures
		/// <summary>
		/// Reports the ElementsMetadata feature as used when at least one Metadata child's kind has
		/// no model feature or has a different one. With no children, or only ElementsMetadata-kind
		/// children, only the base usages are reported.
		/// </summary>
		protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
			base.InnerAddModelFeaturesUsages(addUsage);
			if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) {
				addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
			}
		}
		#endregion ModelFeatures

		#region ESpaceSentinel Kind
		public sealed class Kind : AbstractObjectKind<ESpaceSentinel.Kind> {
			public override string TagName {
				get {
					return "ESpaceSentinel";
				}
			}
			public override String DisplayName {
				get {
					return "ESpaceSentinel";
				}
			}
			public override bool ExcludeFromAutoDoc {
        get {return true;}
      }
			protected sealed override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
				return new ESpaceSentinel(key);
			}
			protected sealed override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
				return new ESpaceSentinel(key);
			}

			/// <summary>
			/// Both the base rules and an exact match with the ESpace kind instance must hold, so
			/// any other parent kind is rejected.
			/// </summary>
			public sealed override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && (parentKind == AbstractObjectKind<ESpace.Kind>.Instance);
			}
						
			public override bool IsShownInESpaceTree {
				get
				{
					return false;
				}
			}

			public override bool NameDependsOnParent {
				get { return true; }
			}
			
			public override SoftwareUnitClass SoftwareUnitClass {
				get {
					return SoftwareUnitClass.ESpace;
				}
			}

			public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
				get {
					return Enumerable.Empty<Pair<PropertyDescriptor, PropertyMetadata>>();
				}
			}

			public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
				get {
					return Enumerable.Empty<Triplet<string, bool, string>>();
				}
			}

			/// <summary>
			/// The kind lists only the Metadata collection, while the instance's ChildCollections
			/// also yields TextResources.
			/// </summary>
			public override IEnumerable<CollectionMetadata> Children {
				get {
                    yield return MetadataCollectionMetadata;
				}
			}
		}
		#endregion ModelFeatures
		
		#region Children
		public sealed override IEnumerable<CollectionMetadata> ChildCollections {
			get {
				yield return TextResourcesCollectionMetadata;
				yield return MetadataCollectionMetadata;
			}
		}

		/// <summary>
		/// The Metadata slot takes only kinds derived from AbstractMetadataKind that also accept
		/// this sentinel as their parent. Every other slot is left to the base class.
		/// </summary>
		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            if (collectionIndex == (CollectionIndex)CollectionIndex.Metadata) {
				return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
			}
			return base.AcceptsKindInCollection(collectionIndex, childKind);
		}
		#endregion ModelFeatures

		#region Collections
		// Set before the base constructor runs: it walks the child collections once the sentinel is attached.
		private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
		/// <summary>
		/// These static accessors let the undo system read and restore `_metadata` on any sentinel
		/// without holding a reference to the field.
		/// </summary>
		private static readonly Func<ESpaceSentinel, ISSSequence<AbstractMetadata>> _metadataGetter;
		private static readonly Action<ESpaceSentinel, ISSSequence<AbstractMetadata>> _metadataSetter;
		public static readonly CollectionMetadata MetadataCollectionMetadata;

		static ESpaceSentinel() {
			_metadataGetter = obj => obj._metadata;
			_metadataSetter = (obj, val) => obj._metadata = val;
			// Registers the Metadata slot once per type and restricts its children to
			// AbstractMetadataKind, which the instance methods compare against by index.
			MetadataCollectionMetadata = new CollectionMetadata((CollectionIndex)CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
		}

		public ISSSequence<AbstractMetadata> Metadata {
			get {
				return _metadata;
			}
			// The undo operation is created only when the reference actually changes, and before
			// the assignment, so it captures the old sequence.
			private set {
				if (_metadata != value) {
					Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
					_metadata = value;
				}
			}
		}

		/// <summary>
		/// Reorders the local Metadata to match the foreign object's order. ChildMoved is raised
		/// only when MergeOrderWith reports that something moved and the slot is not skipped by the
		/// match.
		/// </summary>
		internal override void MergeSequencesOrder() {
			base.MergeSequencesOrder();
			ESpaceSentinel foreignObject = (ESpaceSentinel)Match.ForeignObject;
            if (!Match.SkipProperty((CollectionIndex)CollectionIndex.Metadata)
				&& Metadata != null
				&& Metadata.MergeOrderWith(foreignObject.Metadata)) {
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
			}
			
			
		}

		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            if (collectionIndex == (CollectionIndex)CollectionIndex.Metadata) {
				return _metadata;
			}
			return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
		}

		/// <summary>
		/// Prepares the Metadata sequence before the loader fills it. A sentinel with no items gets
		/// a fresh sequence of the requested capacity. One that already holds items from system
		/// structure creation keeps them in a larger sequence.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            if (collectionIndex == (CollectionIndex)CollectionIndex.Metadata) {
				if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
					// collection that should only be loaded during system structure creation
					_metadata.IsReadOnly.MustBeTrue();
				}
				else {
					// collection that should only be loaded during system structure creation or
					// subclasses that do not belong to system structure should not be readonly
					(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
				}
				if (_metadata.IsEmpty()) {
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
				}
				else {
					// add current items (they should've been added when creating the sentinel)
					// but avoid doing a merge when receiving the correct list from the source file
					// if I created <capacity> slots and added my current <_Metadata.Count> items, it might waste memory if more items are actually loaded
					// if I created <capacity - _Metadata.Count> slots and added the remaining <Metadata.Capacity - _Metadata.Count> items, it would just be a bad idea and would waste CPU cycles
					(_metadata.All(x => x.FromSystemStructure)).MustBeTrue();
					ISSSequence<AbstractMetadata> systemMetadata = _metadata;
					// Worked example: if the file announces 10 items and 2 system items already
					// exist, the new sequence is sized 12. The 2 system items are copied in first,
					// so the loaded items follow them.
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + systemMetadata.Count);
					_metadata.AddAll(systemMetadata);
				}
            } else
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
		}

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            if (collectionIndex == (CollectionIndex)CollectionIndex.Metadata) {
				return Metadata.IsEmpty();
			}
			return base.ChildCollectionIsEmpty(collectionIndex);
		}

		/// <summary>
		/// The sequence is replaced through the property so undo records the swap when Initialize
		/// returns a new sequence. The add result is asserted, and the added and updated
		/// notifications follow once the scope-cache wrapper finishes.
		/// </summary>
		void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
			() => {
				Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
				Metadata.Add(child).AndCheckResult();
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
			// The index is taken before removal because it is passed to OnAfterChildRemoved after
			// the item is gone. A child that is not in the collection fails the result check.
			int indexInParent = Metadata.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(
			() => {
				Metadata.RemoveAt(indexInParent);
			});
			// Unlike AddChild, the collection-update event fires before the per-child callback
			// here.
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, indexInParent);
		}

		/// <summary>
		/// A child change is forwarded as a collection-level ChildUpdated event, together with the
		/// change metadata, its owner and the tracking flag.
		/// </summary>
		void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}
		
		CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
			return MetadataCollectionMetadata;
		}
		
		ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
			return this.Metadata;
		}

        /// <summary>
        /// Any metadata kind maps to the single Metadata slot, and every other kind falls back to
        /// the base lookup.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if (kind is AbstractMetadataKind) {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
		}
		#endregion Collections
    }
}
