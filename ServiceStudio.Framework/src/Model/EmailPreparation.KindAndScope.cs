/*
 * Defines how EmailPreparation flows are described and created, along with their scope helpers.
 * The nested Kind supplies fixed tag and display names and builds an EmailPreparation from a key
 * for both loading and merging. It only allows an EmailScreen as the parent, and it lists the
 * properties and child collections the flow exposes. GetMetadata returns the Metadata collection
 * as IMetadata values. The two private scope classes only narrow Owner to EmailPreparation over
 * their screen-preparation base classes.
 */
using System.Linq;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Web;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Scope;

namespace ServiceStudio.Model {
	public static partial class Flows {
		public sealed partial class EmailPreparation : AbstractScreenPreparationFlow, IPreparation {
			public sealed partial class Kind : AbstractScreenPreparationFlowKind<EmailPreparation.Kind> {
				public override string TagName {  get {
                    return "Flows.EmailPreparation";
				} }
				public override string DisplayName {  get {
                    return "Preparation";
				} }
				/// <summary>
				/// Loading and merging take the same path here, and neither adds setup beyond the
				/// constructor.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
					return new EmailPreparation(key);
				}
				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
					return new EmailPreparation(key);
				}
				/// <summary>
				/// Both the base check and an identity comparison with the EmailScreen kind
				/// singleton must pass, so any other parent kind is rejected even if the base
				/// accepts it.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
					return BaseIsAllowedInKind(parentKind) && parentKind == ServiceStudio.Model.Nodes.AbstractWebContentNodeKind<ServiceStudio.Model.Nodes.EmailScreen.Kind>.Instance;
				}
				public override SoftwareUnitClass SoftwareUnitClass {  get {
                    return SoftwareUnitClass.WebApplication;
				} }
				/// <summary>
				/// Yields six descriptor/metadata pairs: the read-only sessions flag, then the
				/// created-by, last-modified and last-merged audit fields inherited from the action
				/// flow base.
				/// </summary>
				public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties { get {
					yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
				} }
				/// <summary>
				/// Returns an empty sequence rather than null, so callers can enumerate it without
				/// a check.
				/// </summary>
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
				} }
				/// <summary>
				/// Only the node and metadata collections are children, with no parameter, local
				/// variable or text resource collections.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children {  get {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.MetadataCollectionMetadata;
				} }
			}
			/// <summary>
			/// Each element is cast lazily as the result is enumerated, so an element that is not
			/// an IMetadata throws InvalidCastException at that point, not here.
			/// </summary>
			IEnumerable<BridaNia.Model.IMetadata> GetMetadata() {
				return Metadata.AsEnumerable().Select(c => (BridaNia.Model.IMetadata)c);
			}
			private class EmailPreparationScopeCache : AbstractScreenPreparationFlowScopeCache {
				/// <summary>
				/// Hides the base Owner with a typed view of the owner field. The cast relies on
				/// the object passed to the constructor being an EmailPreparation.
				/// </summary>
				new private EmailPreparation Owner {  get {
                    return (EmailPreparation)owner;
				} }
				public EmailPreparationScopeCache(EmailPreparation owner) : base(owner) {
				}
				/// <summary>
				/// Adds no entries of its own, so this scope matches the base screen-preparation
				/// scope.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
				}
			}
			private class EmailPreparationScopeEntry : AbstractScreenPreparationFlowScopeEntry {
				/// <summary>
				/// Reads OwnerObject from the base entry and casts it, so the owner passed to the
				/// constructor must be an EmailPreparation.
				/// </summary>
				new private EmailPreparation Owner {  get {
                    return (EmailPreparation)OwnerObject;
				} }
				public EmailPreparationScopeEntry(ScopeEntry parent, AbstractObject context, EmailPreparation owner) : base(parent, context, owner) {
				}
			}
		}
	}
}
