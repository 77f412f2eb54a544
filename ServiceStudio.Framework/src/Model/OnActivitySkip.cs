/*
 * Defines the scope helpers of the OnActivitySkip process callback and its Kind, the static
 * description the model uses to create, name, document and list the properties and child
 * collections of such objects. The scope cache and scope entry classes only narrow their owner to
 * OnActivitySkip and otherwise rely on the AbstractProcessCallback base classes. The Kind gives
 * the loader and merge paths a fresh instance built from the given key, and it returns fixed
 * metadata.
 */
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
  public static partial class Flows
  {
    public sealed partial class OnActivitySkip : AbstractProcessCallback
    {
      private class OnActivitySkipScopeCache : AbstractProcessCallbackScopeCache
      {
        /// <summary>
        /// Hides the base Owner with a typed view. The cast succeeds only while the base owner
        /// field holds an OnActivitySkip; otherwise it throws InvalidCastException.
        /// </summary>
        private new OnActivitySkip Owner { get { return (OnActivitySkip) owner; } }

        public OnActivitySkipScopeCache(OnActivitySkip owner)
          : base(owner)
        {}

        /// <summary>
        /// Adds no entries beyond those contributed by AbstractProcessCallbackScopeCache.
        /// </summary>
        protected override void AddEntries()
        {
          base.AddEntries();
        }
      }

      private class OnActivitySkipScopeEntry : AbstractProcessCallbackScopeEntry
      {
        /// <summary>
        /// Typed view of OwnerObject; the constructor receives the owner as an OnActivitySkip and
        /// passes it to the base.
        /// </summary>
        private new OnActivitySkip Owner { get { return (OnActivitySkip) OwnerObject; } }

        public OnActivitySkipScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, OnActivitySkip owner) : base(parent, context, owner) { }
      }
      /// <summary>
      /// Fixed metadata for OnActivitySkip: tag name, display name, documentation flags, software
      /// unit class, properties and child collections.
      /// </summary>
      public sealed class Kind : AbstractProcessCallbackKind<Kind>
      {
        #region Metadata
        public override sealed string TagName
        {
          get { return "Flows.OnActivitySkip"; }
        }

        public override sealed string DisplayName
        {
          get { return "On Activity Skip"; }
        }

        public override sealed bool ExcludeFromAutoDoc
        {
          get { return true; }
        }

        /// <summary>
        /// Loading and merging both build a new instance from the supplied key with no further
        /// setup, so the two paths give equivalent objects for the same key.
        /// </summary>
        protected sealed override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
        {
          return new OnActivitySkip(key);
        }

        protected sealed override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
        {
          return new OnActivitySkip(key);
        }

        public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex
        {
          // A constant signature element index, cast to LocalKeyValue.
          get { return (BridaNia.ObjectKeys.LocalKeyValue) 313; }
        }

        public override bool IsSoftwareUnit
        {
          get { return true; }
        }

        public override string DocName
        {
          get { return "OnActivitySkip"; }
        }

        public override bool DocSummary
        {
          get { return true; }
        }

        public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
        {
          // Marks this software unit as flow connection logic.
          get { return BridaNia.Model.Implementation.SoftwareUnitClass.FlowConnectionLogic; }
        }

        /// <summary>
        /// Returns six descriptor and metadata pairs, all taken from AbstractFlow and
        /// AbstractActionFlow; OnActivitySkip declares no property of its own here. The as
        /// conversion gives each descriptor the PropertyDescriptor element type the pairs require.
        /// </summary>
        public override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
        {
          get
          {
            yield return BridaNia.RuntimeCommon.Pair.Create(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor as PropertyDescriptors.PropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
            yield return BridaNia.RuntimeCommon.Pair.Create(AbstractActionFlow.CreatedByPropertyDescriptor as PropertyDescriptors.PropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
            yield return BridaNia.RuntimeCommon.Pair.Create(AbstractActionFlow.LastModifiedByPropertyDescriptor as PropertyDescriptors.PropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
            yield return BridaNia.RuntimeCommon.Pair.Create(AbstractActionFlow.LastModifiedDatePropertyDescriptor as PropertyDescriptors.PropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
            yield return BridaNia.RuntimeCommon.Pair.Create(AbstractActionFlow.LastMergedByPropertyDescriptor as PropertyDescriptors.PropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
            yield return BridaNia.RuntimeCommon.Pair.Create(AbstractActionFlow.LastMergedDatePropertyDescriptor as PropertyDescriptors.PropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
          }
        }

        public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
        {
          // There are no runtime properties; callers get an empty sequence, not null.
          get { return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); }
        }

        /// <summary>
        /// Four child collections, in this order: nodes shown in the tree, other nodes, metadata,
        /// then local variables.
        /// </summary>
        public override IEnumerable<CollectionMetadata> Children
        {
          get
          {
            yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
            yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
            yield return AbstractFlow.MetadataCollectionMetadata;
            yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          }
        }
        #endregion
      }
    }
  }
}
