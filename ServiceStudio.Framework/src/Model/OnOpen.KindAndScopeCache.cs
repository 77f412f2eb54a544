/*
 * Describes the screen OnOpen flow to the model framework. The nested Kind supplies its tag and
 * display names and builds a new OnOpen from a key, both when loading and when merging. It allows
 * the flow only under a human activity, marks it as a screen-flow software unit, and lists its
 * properties and child collections. The private scope cache adds no entries beyond those of the
 * activity-callback base cache.
 */
namespace ServiceStudio.Model
{
	using BridaNia.Model;
	using System.Collections.Generic;
	using BridaNia.ObjectKeys;
	using BridaNia.Model.Logic;
	using ServiceStudio.Model.Interfaces;
	using static ProcessNodes;
	using System.Linq;
	using IObject = ServiceStudio.Model.Interfaces.IObject;
		
	public static partial class Flows
	{
		#region OnOpen class

		/// <summary>
		/// Screen OnOpen flow.
		/// </summary>
		public sealed partial class OnOpen : AbstractActivityCallback, IObject
		{
			#region Kind

			/// <exclude/>
			public sealed partial class Kind : AbstractActivityCallbackKind<Kind>
			{

				#region Abstract implementation

				public override string TagName
				{
					get
					{
						return "Flows.OnOpen";
					}
				}

				public override string DisplayName
				{
					get
					{
						return "On Open";
					}
				}

				public override bool ExcludeFromAutoDoc
				{
					get
					{
						return true;
					}
				}

				/// <summary>
				/// The loader and merge factories behave the same, so an OnOpen comes out as the
				/// same type whether it is read from storage or produced by a merge.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new OnOpen(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new OnOpen(key);
				}

				/// <summary>
				/// Both conditions must hold. ReferenceEquals matches only the exact singleton
				/// HumanActivity kind instance, so an equal but distinct kind object is rejected,
				/// as is any other activity kind.
				/// </summary>
				public override bool IsAllowedInKind (AbstractObjectKind parentKind)
				{
					return BaseIsAllowedInKind(parentKind) 
						&& ReferenceEquals(parentKind, ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.HumanActivity.Kind>.Instance);
				}

				#endregion

				#region AbstractFlow implementation

				public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex
				{
					get
					{
						return (BridaNia.ObjectKeys.LocalKeyValue) 304;
					}
				}

				public override int HelpId
				{
					get
					{
						return 17177;
					}
				}

				#endregion

				#region AbstractSoftwareUnitKind implementation

				public override bool IsSoftwareUnit
				{
					get
					{
						return true; 
					}
				}

				public override string DocName 
				{ 
					get 
					{ 
						return "OnOpen"; 
					} 
				}

				public override bool DocSummary
				{
					get
					{
						return true;
					}
				}

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					get
					{
						return  BridaNia.Model.Implementation.SoftwareUnitClass.ScreenFlow;
					}
				}

				#endregion

				/// <summary>
				/// The iterator yields six descriptor and metadata pairs in a fixed order, and each
				/// enumeration runs it again. The first pair belongs to this type, and the other
				/// five reuse the created, modified and merged audit descriptors from
				/// AbstractActionFlow.
				/// </summary>
				public override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor) UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor) Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor) Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor) Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor) Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor) Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
					}
				}

				public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						// Returns an empty sequence rather than null, so callers can enumerate it
						// without a null check.
						return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
					}
				}
	
				/// <summary>
				/// Yields four collections. Three are node and metadata collections taken from
				/// AbstractFlow, and the last holds local variables, taken from
				/// AbstractStandaloneActionFlow.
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

			}
		
			#endregion
		
			#region OnOpenScopeCache Cache
			
			/// <exclude/>
			private class OnOpenScopeCache : AbstractActivityCallbackScopeCache
			{
				/// <summary>
				/// Hides the base Owner with a typed view by casting the inherited owner field. The
				/// explicit cast throws if that field holds anything other than an OnOpen.
				/// </summary>
				private new OnOpen Owner
				{
					get
					{
						return (OnOpen) this.owner;
					}
				}
			
				public OnOpenScopeCache(OnOpen owner) : base(owner)
				{
				}
			
				/// <summary>
				/// Only the base entries are added, so OnOpen's scope contains exactly what the
				/// activity-callback base cache provides.
				/// </summary>
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}
			#endregion
			
		}
		
		#endregion

	}	
}
