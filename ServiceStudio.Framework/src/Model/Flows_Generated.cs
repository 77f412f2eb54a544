/*
 * Describes the web preparation flow to the model framework. The nested Kind supplies its tag and
 * display names and builds a new instance from an object key on both load and merge. It also
 * limits where the flow may be placed, marks it as a preparation software unit, and lists its
 * properties and child collections. The private scope cache and scope entry only narrow their
 * owner to WebPreparation and otherwise defer to their base classes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;


namespace ServiceStudio.Model {
  #region Interface
  public static partial class Flows {
    #region WebPreparation
    public sealed partial class WebPreparation: AbstractScreenPreparationFlow, BridaNia.Model.UI.Web.IPreparation {
      #region Kind
      public sealed partial class Kind: AbstractScreenPreparationFlowKind<Kind> {
        public override string TagName {
          get {
            return "Flows.WebPreparation";
          }
        }

        public override string DisplayName {
          get {
            return "Preparation";
          }
        }

        /// <summary>
        /// Loading and merging build the same object from the key alone, so the two creation paths
        /// give interchangeable results.
        /// </summary>
        protected override AbstractObject CreateInstanceFromLoader(
         BridaNia.ObjectKeys.ObjectKey key) {
          return new Flows.WebPreparation(key);
        }

        protected override AbstractObject CreateInstanceOnMerge(
         BridaNia.ObjectKeys.ObjectKey key) {
          return new Flows.WebPreparation(key);
        }

        /// <summary>
        /// Both conditions must hold: the base check and a parent kind that is an
        /// AbstractWebInteractiveContentNodeKind or a subclass of it. The is test is false for a
        /// null parentKind, so the result is false then.
        /// </summary>
        public override bool IsAllowedInKind(
         AbstractObjectKind parentKind) {
          return base.BaseIsAllowedInKind(parentKind) 
             &&  (parentKind is Nodes.AbstractWebInteractiveContentNodeKind);
        }

        /// <summary>
        /// Being a software unit ties this kind to the Preparation class returned just below.
        /// </summary>
        public override bool IsSoftwareUnit {
          get {
            return true;
          }
        }

        public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
          get {
            return BridaNia.Model.Implementation.SoftwareUnitClass.Preparation;
          }
        }

        /// <summary>
        /// Yields six descriptor and metadata pairs in this fixed order: one from AbstractFlow and
        /// five created, modified and merged fields from AbstractActionFlow. The iterator is lazy,
        /// so each enumeration yields them again.
        /// </summary>
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
          get {
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
          }
        }

        /// <summary>
        /// Returns an empty sequence rather than null, so callers can enumerate it without a check.
        /// </summary>
        public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
          get {
            return Enumerable.Empty<Triplet<string, bool, string>>();
          }
        }

        /// <summary>
        /// Yields three child collections: nodes shown in the eSpace tree, nodes not shown there,
        /// and metadata.
        /// </summary>
        public override IEnumerable<CollectionMetadata> Children {
          get {
            yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
            yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
            yield return AbstractFlow.MetadataCollectionMetadata;
          }
        }
      }
      #endregion

      #region ScopeCache
      private class WebPreparationScopeCache: AbstractScreenPreparationFlowScopeCache {
        /// <summary>
        /// Hides the base Owner with a typed view, and the cast throws if base.owner holds another
        /// type.
        /// </summary>
        private new WebPreparation Owner {
          get {
            return (WebPreparation)base.owner;
          }
        }

        public WebPreparationScopeCache(
         WebPreparation owner):
        base(owner) { }

        /// <summary>
        /// Adds no entries of its own, so the cache holds exactly what the base class adds.
        /// </summary>
        protected override void AddEntries() {
          base.AddEntries();
        }
      }
      #endregion

      #region ScopeEntry
      private class WebPreparationScopeEntry: AbstractScreenPreparationFlowScopeEntry {
        /// <summary>
        /// Uses the same narrowing as the cache, but reads base.OwnerObject instead of base.owner.
        /// </summary>
        private new WebPreparation Owner {
          get {
            return (WebPreparation)base.OwnerObject;
          }
        }

        /// <summary>
        /// Passes parent, context and owner straight to the base and keeps no extra state.
        /// </summary>
        public WebPreparationScopeEntry(
         ScopeEntry parent,
         AbstractObject context,
         WebPreparation owner):
        base(parent, context, owner) {}
      }
      #endregion
    }
    #endregion
  }
  #endregion
}
