/*
 * Makes a reference entity the parent of four kinds of child: attributes, indices, one optional
 * sample record and static records. Every add or remove runs its change inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then raises two notifications, whose order
 * differs: an add calls OnAfterChildAdded before OnCollectionUpdate, and a remove calls
 * OnCollectionUpdate before OnAfterChildRemoved. The sample record sits in a single property but
 * is handled like a collection of at most one item. During loading, InitializeCollectionDuringLoad
 * swaps each collection for one sized to the expected count while keeping system-structure items
 * at the front. Lookups by collection index or by kind map to the matching collection and fall
 * back to the base class.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;

using BridaNia.Model.Data;
using BridaNia.Model.Implementation;

using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Common;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Commands;


namespace ServiceStudio.Model
{
  public sealed partial class ReferenceEntity : AbstractEntity, IParent<ReferenceEntityAttribute>, IParent<ReferenceEntityIndex>, IParent<ReferenceSampleRecord>, IParent<ReferenceStaticRecord>
  {
    #region IParent Methods

    // Attributes
    void IParent<ReferenceEntityAttribute>.AddChild(ReferenceEntityAttribute child, bool isLazyLoading)
    {
      // The caller's isLazyLoading flag is passed on here, while every RemoveChild in this class
      // passes false.
      OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
      {
        Attributes = Collections.Initialize(Attributes, this, AttributesCollectionMetadata); //lazily initialize collection
        // Attributes is a sequence, so the add keeps insertion order; the Add result goes to
        // AndCheckResult rather than being dropped.
        global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(Attributes.Add(child));
      });

      //child added to parent
      OnAfterChildAdded(child);

      // Both original-change arguments are null because the change starts at this parent, not
      // inside a child.
      OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildCreated, null, null);
    }

    void IParent<ReferenceEntityAttribute>.RemoveChild(ReferenceEntityAttribute child)
    {
      // The index is read before the removal, because after RemoveAt the child no longer has a
      // position; for attributes [A, B, C], removing B gives 1, which is passed to
      // OnAfterChildRemoved.
      int child_index = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(Attributes.IndexOf(child));

      // Removal is never treated as lazy loading, so false is passed in place of a caller flag.
      OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
      {
        Attributes.RemoveAt(child_index);
      });

      // The collection update is raised before OnAfterChildRemoved, the reverse of the order used
      // when adding.
      OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildDeleted, null, null);

      //child removed from parent
      OnAfterChildRemoved(child, child_index);
    }

    /// <summary>
    /// Passes a child's own change up as a ChildUpdated collection update, carrying the original
    /// metadata, its owner and the change-tracking flag unchanged.
    /// </summary>
    void IParent<ReferenceEntityAttribute>.OnChildUpdate(ReferenceEntityAttribute child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
      OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

      //child updated
      OnAfterChildUpdated(child);
    }

    /// <summary>
    /// The child argument is not used; every attribute maps to the same collection metadata.
    /// </summary>
    CollectionMetadata IParent<ReferenceEntityAttribute>.GetChildCollectionMetadata(ReferenceEntityAttribute child)
    {
      return AttributesCollectionMetadata;
    }

    /// <summary>
    /// Returns the live collection, which is a sequence and so supports IndexOf and RemoveAt.
    /// </summary>
    ISSCollection<ReferenceEntityAttribute> IParent<ReferenceEntityAttribute>.GetChildCollection(ReferenceEntityAttribute child)
    {
      return Attributes;
    }

    // Indices
    void IParent<ReferenceEntityIndex>.AddChild(ReferenceEntityIndex child, bool isLazyLoading)
    {
      OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
      {
        EntityIndices = Collections.Initialize(EntityIndices, this, EntityIndicesCollectionMetadata); //lazily initialize collection
        global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(EntityIndices.Add(child));
      });

      //child added to parent
      OnAfterChildAdded(child);

      OnCollectionUpdate(EntityIndicesCollectionMetadata, UpdateReason.ChildCreated, null, null);
    }

    void IParent<ReferenceEntityIndex>.RemoveChild(ReferenceEntityIndex child)
    {
      // Indices are removed by value with Remove, so no position is known and -1 is reported to
      // OnAfterChildRemoved.
      int child_index = -1;

      OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
      {
        // EntityIndices is an unordered collection, unlike Attributes, so there is no index to
        // look up first.
        global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(EntityIndices.Remove(child));
      });

      OnCollectionUpdate(EntityIndicesCollectionMetadata, UpdateReason.ChildDeleted, null, null);

      //child removed from parent
      OnAfterChildRemoved(child, child_index);
    }

    void IParent<ReferenceEntityIndex>.OnChildUpdate(ReferenceEntityIndex child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
      OnCollectionUpdate(EntityIndicesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

      //child updated
      OnAfterChildUpdated(child);
    }

    CollectionMetadata IParent<ReferenceEntityIndex>.GetChildCollectionMetadata(ReferenceEntityIndex child)
    {
      return EntityIndicesCollectionMetadata;
    }

    ISSCollection<ReferenceEntityIndex> IParent<ReferenceEntityIndex>.GetChildCollection(ReferenceEntityIndex child)
    {
      return EntityIndices;
    }

    // SampleRecords
    void IParent<ReferenceSampleRecord>.AddChild(ReferenceSampleRecord child, bool isLazyLoading)
    {
      OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
      {
        // The sample record is a single slot, so adding is a checked assignment: the slot is
        // asserted empty before the child is stored.
        global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(this.SampleRecord);
        this.SampleRecord = child;
      });

      //child added to parent
      OnAfterChildAdded(child);

      OnCollectionUpdate(SampleRecordCollectionMetadata, UpdateReason.ChildCreated, null, null);
    }

    void IParent<ReferenceSampleRecord>.RemoveChild(ReferenceSampleRecord child)
    {
      // A single slot has no position, so -1 is reported as the removed index.
      int child_index = -1;

      OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
      {
        // The slot is asserted set and then cleared; the child argument is not compared with the
        // stored record.
        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(this.SampleRecord);
        this.SampleRecord = null;
      });

      // The sample record has its own collection metadata even though it is stored in a plain
      // property.
      OnCollectionUpdate(SampleRecordCollectionMetadata, UpdateReason.ChildDeleted, null, null);

      //child removed from parent
      OnAfterChildRemoved(child, child_index);
    }

    void IParent<ReferenceSampleRecord>.OnChildUpdate(ReferenceSampleRecord child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
      OnCollectionUpdate(SampleRecordCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

      //child updated
      OnAfterChildUpdated(child);
    }

    CollectionMetadata IParent<ReferenceSampleRecord>.GetChildCollectionMetadata(ReferenceSampleRecord child)
    {
      return SampleRecordCollectionMetadata;
    }

    ISSCollection<ReferenceSampleRecord> IParent<ReferenceSampleRecord>.GetChildCollection(ReferenceSampleRecord child)
    {
      // The single record is wrapped by ToSSSequence so callers can treat it like the other child
      // collections.
      return SampleRecord.ToSSSequence();
    }

    // Static Records
    void IParent<ReferenceStaticRecord>.AddChild(ReferenceStaticRecord child, bool isLazyLoading)
    {
      OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
      {
        // Static records follow the same pattern as indices: lazy initialization, then an
        // unordered Add.
        StaticRecords = Collections.Initialize(StaticRecords, this, StaticRecordsCollectionMetadata); //lazily initialize collection
        global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(StaticRecords.Add(child));
      });

      //child added to parent
      OnAfterChildAdded(child);

      OnCollectionUpdate(StaticRecordsCollectionMetadata, UpdateReason.ChildCreated, null, null);
    }

    void IParent<ReferenceStaticRecord>.RemoveChild(ReferenceStaticRecord child)
    {
      // Like indices, static records are removed by value, so the reported index stays -1.
      int child_index = -1;

      OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
      {
        global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(StaticRecords.Remove(child));
      });

      OnCollectionUpdate(StaticRecordsCollectionMetadata, UpdateReason.ChildDeleted, null, null);

      //child removed from parent
      OnAfterChildRemoved(child, child_index);
    }

    void IParent<ReferenceStaticRecord>.OnChildUpdate(ReferenceStaticRecord child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
      OnCollectionUpdate(StaticRecordsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

      //child updated
      OnAfterChildUpdated(child);
    }

    CollectionMetadata IParent<ReferenceStaticRecord>.GetChildCollectionMetadata(ReferenceStaticRecord child)
    {
      return StaticRecordsCollectionMetadata;
    }

    ISSCollection<ReferenceStaticRecord> IParent<ReferenceStaticRecord>.GetChildCollection(ReferenceStaticRecord child)
    {
      return StaticRecords;
    }

    #endregion // IParent

    #region General Children Methods

    /// <summary>
    /// Replaces a child collection with one sized for the number of children about to be loaded.
    /// The sample record has no case here and goes to the base class.
    /// </summary>
    internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
    {
      switch (collectionIndex)
      {
        case CollectionIndex.Attributes:

          // When this feature flag is on, a collection that may contain system objects is allowed
          // to be writable; otherwise it must be read-only at this point.
          if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
          {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_attributes.IsReadOnly || collectionIndex.MayContainSystemObjects());
          }
          else
          {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_attributes.IsReadOnly);
          }

          // With no items present, a fresh collection with exactly the requested capacity is
          // created.
          if (_attributes.IsEmpty())
          {
            _attributes = Collections.CreateSSSequence<ReferenceEntityAttribute>(this, AttributesCollectionMetadata, capacity);
          }
          else
          {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_attributes.All(x => x.FromSystemStructure)); // The collection should be "readonly" and the system specific elements should already be loaded.

            // The old collection is kept in a local before the field is replaced, so its items can
            // be copied across.
            ISSSequence<ReferenceEntityAttribute> originals = _attributes;
            // Capacity covers both groups: with 2 system attributes already loaded and capacity 5,
            // the new sequence is sized for 7, and the system items take positions 0 and 1.
            _attributes = Collections.CreateSSSequence<ReferenceEntityAttribute>(this, AttributesCollectionMetadata, capacity + originals.Count);

            _attributes.AddAll(originals); // The originals should go first.
          }
          break;
        case CollectionIndex.EntityIndices:
          if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
          {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_entityIndices.IsReadOnly || collectionIndex.MayContainSystemObjects());
          }
          else
          {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_entityIndices.IsReadOnly);
          }

          if (_entityIndices.IsEmpty())
          {
            // Indices use CreateSSCollection rather than CreateSSSequence, matching the by-value
            // Remove used in RemoveChild.
            _entityIndices = Collections.CreateSSCollection<ReferenceEntityIndex>(this, EntityIndicesCollectionMetadata, capacity);
          }
          else
          {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_entityIndices.All(x => x.FromSystemStructure)); // The collection should be "readonly" and the system specific elements should already be loaded.

            ISSCollection<ReferenceEntityIndex> originals = _entityIndices;
            // The same sizing applies here: capacity plus the count of system indices already
            // present.
            _entityIndices = Collections.CreateSSCollection<ReferenceEntityIndex>(this, EntityIndicesCollectionMetadata, capacity + originals.Count);

            _entityIndices.AddAll(originals); // The originals should go first.
          }
          break;
        case CollectionIndex.StaticRecords:
          if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
          {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_staticRecords.IsReadOnly || collectionIndex.MayContainSystemObjects());
          }
          else
          {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_staticRecords.IsReadOnly);
          }

          if (_staticRecords.IsEmpty())
          {
            // Static records are handled exactly like indices, unordered and sized to the
            // requested capacity.
            _staticRecords = Collections.CreateSSCollection<ReferenceStaticRecord>(this, StaticRecordsCollectionMetadata, capacity);
          }
          else
          {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_staticRecords.All(x => x.FromSystemStructure)); // The collection should be "readonly" and the system specific elements should already be loaded.

            ISSCollection<ReferenceStaticRecord> originals = _staticRecords;
            // The system static records already loaded are copied in first, so they come before
            // the loaded ones.
            _staticRecords = Collections.CreateSSCollection<ReferenceStaticRecord>(this, StaticRecordsCollectionMetadata, capacity + originals.Count);

            _staticRecords.AddAll(originals); // The originals should go first.
          }
          break;
        default:
          // Any other collection index belongs to the base entity.
          base.InitializeCollectionDuringLoad(collectionIndex, capacity);
          break;
      }
    }

    /// <summary>
    /// Reports whether the child collection for the given index has no items.
    /// </summary>
    public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
    {
      switch (collectionIndex)
      {
        case CollectionIndex.Attributes:
          return Attributes.IsEmpty();
        case CollectionIndex.EntityIndices:
          return EntityIndices.IsEmpty();
        case CollectionIndex.SampleRecord:
          // For the single-slot sample record, empty means the property is null.
          return SampleRecord == null;
        case CollectionIndex.StaticRecords:
          return StaticRecords.IsEmpty();
        default:
          return base.ChildCollectionIsEmpty(collectionIndex);
      }
    }

    public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
    {
      // Kinds are matched by reference against each child type's singleton Kind instance; the
      // first match returns, and a kind that is not listed falls through to the base class.
      if (kind == AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance) return AttributesCollectionMetadata;
      if (kind == AbstractEntityIndexKind<ReferenceEntityIndex.Kind>.Instance) return EntityIndicesCollectionMetadata;
      if (kind == AbstractSampleRecordKind<ReferenceSampleRecord.Kind>.Instance) return SampleRecordCollectionMetadata;
      if (kind == AbstractStaticRecordKind<ReferenceStaticRecord.Kind>.Instance) return StaticRecordsCollectionMetadata;

      return base.GetChildCollectionMetadataForKind(kind);
    }
    #endregion // General Children Methods
  }
}
