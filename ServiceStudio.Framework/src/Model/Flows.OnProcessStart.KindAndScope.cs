/*
 * Describes the On Process Start process-callback flow to the surrounding model framework: its
 * kind metadata, its scope cache and its scope entry. Kind gives the tag and display names and the
 * documentation flags, and builds a new OnProcessStart from an object key both when loading and
 * when merging. It also lists the properties and child collections an instance carries, all taken
 * from shared flow base classes. The scope cache and scope entry only forward to their base
 * classes. The empty OnOpen declaration adds nothing to that partial class here.
 */
namespace ServiceStudio.Model {
	public static partial class Flows {
		public sealed partial class OnOpen : AbstractActivityCallback {
		}
		public sealed partial class OnProcessStart : AbstractProcessCallback {
			/// <summary>
			/// Adds no scope entries of its own: AddExtraEntries is empty and AddEntries only calls
			/// the base version.
			/// </summary>
			private class OnProcessStartScopeCache : AbstractProcessCallbackScopeCache {
				/// <exclude/>
				protected override void AddExtraEntries() {
					// no entries
				}

				/// <summary>
				/// The cast holds only while owner is the object passed to the constructor, which
				/// accepts nothing but an OnProcessStart.
				/// </summary>
				private OnProcessStart Owner {
					get { return (OnProcessStart)this.owner; }
				}

				/// <summary>Create a new <c>OnProcessStartScopeCache</c>.</summary>
				/// <param name="owner">The owner object.</param>
				public OnProcessStartScopeCache(OnProcessStart owner)
					: base(owner) {
				}

				/// <exclude/>
				protected override void AddEntries() {
					base.AddEntries();
				}
			}
			/// <exclude/>
			public new sealed partial class Kind : AbstractProcessCallbackKind<Kind> {

				/// <exclude/>
				public override string TagName {
					// Carries the Flows prefix, unlike DocName, which is the bare class name.
					get { return "Flows.OnProcessStart"; }
				}

				/// <exclude/>
				public override string DisplayName {
					get { return "On Process Start"; }
				}

				/// <exclude/>
				public override bool ExcludeFromAutoDoc {
					get { return true; }
				}

				/// <exclude/>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
					// Loading and merging build the same plain instance from the key, so neither
					// path copies any extra state here.
					return new OnProcessStart(key);
				}

				/// <exclude/>
				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
					return new OnProcessStart(key);
				}

				/// <exclude/>
				public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex {
					// The int literal is cast straight to the key value type and is not computed.
					get { return (BridaNia.ObjectKeys.LocalKeyValue)308; }
				}

				/// <exclude/>
				public override int HelpId {
					get { return 17178; }
				}

				/// <exclude/>
				public override string DocName {
					get { return "OnProcessStart"; }
				}

				/// <exclude/>
				public override bool DocSummary {
					get { return true; }
				}

				/// <exclude/>
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
					get { return BridaNia.Model.Implementation.SoftwareUnitClass.ProcessCallback; }
				}

				/// <exclude/>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
					// As an iterator it builds nothing until enumerated, and each enumeration
					// yields the same six pairs in this order. Each pair comes from AbstractFlow
					// or AbstractActionFlow, so any change to those members also changes this
					// kind.
					get {
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
					}
				}

				/// <exclude/>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
					// Returns an empty sequence rather than null, so callers can enumerate it
					// without a null check.
					get { return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); }
				}

				/// <exclude/>
				public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
					// Yields four collections: nodes shown in the tree, nodes not shown in it,
					// metadata, and the local variables defined on AbstractStandaloneActionFlow.
					get {
						yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.MetadataCollectionMetadata;
						yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					}
				}
			}
			/// <summary>
			/// Passes parent, context and owner straight to the base class, and its Owner property
			/// casts OwnerObject back to OnProcessStart.
			/// </summary>
			private class OnProcessStartScopeEntry : AbstractProcessCallbackScopeEntry {
				private OnProcessStart Owner {
					get { return (OnProcessStart)this.OwnerObject; }
				}

				/// <exclude/>
				public OnProcessStartScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, OnProcessStart owner)
					: base(parent, context, owner) {
				}
			}
		}
	}
}
