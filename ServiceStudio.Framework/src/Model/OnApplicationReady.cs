/*
 * Describes one system client action to the model. The nested Kind class reports fixed metadata
 * for the action: its runtime kind, a signature index, its tag, display and doc names, and its
 * software unit class. Kind also lists which inherited property descriptors and child collections
 * the action exposes. Its two factory methods build the action object from a key, whether it is
 * being loaded or merged. Two private scope classes link the action into scope lookup by casting
 * the owner back to this type, and add nothing beyond their base classes.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Model {
	public static partial class SystemClientActions {

		
		public sealed partial class OnApplicationReady : NRFlows.AbstractSystemClientAction, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.ISystemEvent {
		
			public sealed partial class Kind : NRFlows.AbstractSystemClientActionKind<OnApplicationReady.Kind> {
	
	
	
	
				/// <summary>
				/// A constant that does not depend on any object state, so every instance of this
				/// kind reports the same runtime kind.
				/// </summary>
				public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind {
					get {
						return BridaNia.MetaModel.Enumerations.RuntimeKind.ESPACE_INTERNAL;
					}
				}
	
				/// <summary>
				/// A constant integer cast into a local key; changing it changes the key this kind
				/// reports for the signature element.
				/// </summary>
				public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex {
					get {
						return (BridaNia.ObjectKeys.LocalKeyValue)345;
					}
				}
	
	
				/// <summary>
				/// The tag joins the enclosing static class name and the action name with a dot,
				/// DisplayName spaces the words, and DocName keeps only the bare name.
				/// </summary>
				public override string TagName {
					get {
						return "SystemClientActions.OnApplicationReady";
						
					}
				}
				public override string DisplayName {
					get {
						return "On Application Ready";
						
					}
				}
				public override string DocName {
					get {
						return "OnApplicationReady";
						
					}
				}
				public override bool DocSummary {
					get {
						return true;
						
					}
				}
				/// <summary>
				/// The loader path and the merge path build the same object from the given key, so
				/// an action loaded from storage and one created by a merge start out alike.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
					return new OnApplicationReady(key);
				}
				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
					return new OnApplicationReady(key);
				}
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
					get {
						return BridaNia.Model.Implementation.SoftwareUnitClass.AbstractActionSignature;
					}
				}
				/// <summary>
				/// An iterator: each enumeration yields eight descriptor/metadata pairs in a fixed
				/// order, taken from the flow, action-flow, system-action and system-client-action
				/// base types. Nothing is cached, so reordering these lines changes the order
				/// callers see.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractSystemAction.DescriptionPropertyDescriptor, Flows.AbstractSystemAction.DescriptionPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRFlows.AbstractSystemClientAction.FolderPropertyDescriptor, NRFlows.AbstractSystemClientAction.FolderPropertyMetadata);
					}
				}
				/// <summary>
				/// This kind has no runtime properties, so callers iterating this sequence get no
				/// items.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
					get {
						return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
					}
				}
				/// <summary>
				/// Like Properties, it is yielded lazily in a fixed order: seven collections
				/// covering tree nodes, metadata, local variables, input and output parameters, and
				/// structures.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
					get {
						yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.MetadataCollectionMetadata;
						yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
						yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
						yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
						yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					}
				}
				public Kind()
					: base()
				{
				}
	
			}

			/// <summary>
			/// A scope cache for a single action. Owner casts the base owner field back, and the
			/// constructor only accepts an OnApplicationReady to pass to the base.
			/// </summary>
			private class OnApplicationReadyScopeCache : AbstractSystemClientActionScopeCache
			{
	
				private OnApplicationReady Owner
				{
					get
					{
						return (OnApplicationReady)owner;
					}
				}
	
				public OnApplicationReadyScopeCache(OnApplicationReady owner) : base(owner)
				{
				}
	
				/// <summary>
				/// Only the base entries are added; any scope entries specific to this action would
				/// follow the base call.
				/// </summary>
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}
	
			/// <summary>
			/// A scope entry for this action. Its constructor hands the parent entry, the context
			/// object and the owning action to the base, and Owner casts OwnerObject back to this
			/// action type.
			/// </summary>
			private class OnApplicationReadyScopeEntry : AbstractSystemClientActionScopeEntry
			{
	
				private OnApplicationReady Owner
				{
					get
					{
						return (OnApplicationReady)OwnerObject;
					}
				}
	
				public OnApplicationReadyScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, OnApplicationReady owner) : base(parent, context, owner)
				{
				}
			}
		}
	}
}
