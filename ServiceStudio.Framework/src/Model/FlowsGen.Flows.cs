/*
 * Describes the On Start activity callback to the model layer. Its nested Kind class returns fixed
 * names, a help id and a signature index. It builds OnStart objects from a key, and lists the
 * properties and child collections the callback carries. IsAllowedInKind limits where the callback
 * may be placed. The scope cache and scope entry classes only narrow Owner to OnStart, and OnSkip
 * is declared here with no members.
 */
#pragma warning disable 1591
namespace ServiceStudio.Model {
	
	
	public static partial class Flows {
		
		public sealed partial class OnSkip : Flows.AbstractActivityCallback {

		}
		
		public sealed partial class OnStart : Flows.AbstractActivityCallback {

			public new sealed partial class Kind : Flows.AbstractActivityCallbackKind<Kind> {

				/// <summary>
				/// TagName and DocName differ ("Flows.OnStart" against "OnStart"), so keep each
				/// value where its own override returns it rather than deriving one from the other.
				/// </summary>
				public override string TagName {
					[global::System.Diagnostics.DebuggerStepThrough]
					get { return "Flows.OnStart"; }
				}

				public override string DisplayName {
					[global::System.Diagnostics.DebuggerStepThrough]
					get { return "On Start"; }
				}

				public override bool ExcludeFromAutoDoc {
					[global::System.Diagnostics.DebuggerStepThrough]
					get { return true; }
				}

				/// <summary>
				/// The loader path and the merge path below both build the same OnStart from the
				/// given key, so there is no difference in how the object starts out.
				/// </summary>
				[global::System.Diagnostics.DebuggerStepThrough]
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
					return new OnStart(key);
				}

				[global::System.Diagnostics.DebuggerStepThrough]
				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
					return new OnStart(key);
				}

				/// <summary>
				/// Both checks must pass. The casts to object force a reference comparison with the
				/// ConditionalStart kind instance, bypassing any overloaded == operator. For
				/// example, a parent kind that passes the base check but is any other kind still
				/// yields false.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
					return
						BaseIsAllowedInKind(parentKind) && 
						(System.Object)parentKind == (System.Object)ProcessNodes.ConditionalStart.Kind.Instance;
				}

				public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex {
					[global::System.Diagnostics.DebuggerStepThrough]
					get { return (BridaNia.ObjectKeys.LocalKeyValue)305U; }
				}

				public override int HelpId {
					[global::System.Diagnostics.DebuggerStepThrough]
					get { return 17181; }
				}

				/// <summary>
				/// IsSoftwareUnit being true goes together with the Callback SoftwareUnitClass
				/// returned below.
				/// </summary>
				public override bool IsSoftwareUnit {
					[global::System.Diagnostics.DebuggerStepThrough]
					get { return true; }
				}

				public override string DocName {
					[global::System.Diagnostics.DebuggerStepThrough]
					get { return "OnStart"; }
				}

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
					[global::System.Diagnostics.DebuggerStepThrough]
					get { return BridaNia.Model.Implementation.SoftwareUnitClass.Callback; }
				}

				public override global::System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
					[global::System.Diagnostics.DebuggerStepThrough]
					get {
						// The base properties come first, then six flow-level descriptor and
						// metadata pairs in fixed order. Because this is an iterator, the base
						// sequence is walked again on every enumeration.
						foreach (var element in base.Properties) { yield return element; }
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
					}
				}

				/// <summary>
				/// This returns an empty sequence, never null, so callers can enumerate it without
				/// a check.
				/// </summary>
				public override global::System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
					[global::System.Diagnostics.DebuggerStepThrough]
					get { return global::System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); }
				}

				public override global::System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
					[global::System.Diagnostics.DebuggerStepThrough]
					get {
						// The base child collections come first, followed by the four flow
						// collections in the order shown.
						foreach (var element in base.Children) { yield return element; }
						yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.MetadataCollectionMetadata;
						yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					}
				}

			}

			/// <summary>
			/// AddEntries only calls the base, so OnStart adds no scope entries beyond those of the
			/// activity callback.
			/// </summary>
			private class OnStartScopeCache : Flows.AbstractActivityCallback.AbstractActivityCallbackScopeCache {

				[global::System.Diagnostics.DebuggerStepThrough]
				public OnStartScopeCache(ServiceStudio.Model.Flows.OnStart owner) : 
						base(owner) {
				}

				/// <summary>
				/// This hides the base Owner with a typed view. The cast throws if the stored owner
				/// is not an OnStart.
				/// </summary>
				private new ServiceStudio.Model.Flows.OnStart Owner {
					[global::System.Diagnostics.DebuggerStepThrough]
					get { return ((ServiceStudio.Model.Flows.OnStart)(base.owner)); }
				}

				[global::System.Diagnostics.DebuggerStepThrough]
				protected override void AddEntries() {
					base.AddEntries();
				}

			}

			private partial class OnStartScopeEntry : Flows.AbstractActivityCallback.AbstractActivityCallbackScopeEntry {

				/// <summary>
				/// Like the cache's Owner, this casts OwnerObject to OnStart and throws if it is
				/// some other type.
				/// </summary>
				private new ServiceStudio.Model.Flows.OnStart Owner {
					[global::System.Diagnostics.DebuggerStepThrough]
					get { return ((ServiceStudio.Model.Flows.OnStart)(base.OwnerObject)); }
				}

			}

		}

	}
	
}
#pragma warning restore 1591
