using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;

/// <summary>
/// Service studio event NREvents
/// 
/// ATENTION!!! This is a auto-generated code! 
/// This means that any change made to this file will be lost when the file is regenerated. 
/// This source code is automatically compiled in Service Studio.
/// </summary>
namespace ServiceStudio.Model 
{
	/// <summary>
	/// This class serves as an ouline for all the Not Refreshable Events.
	/// </summary>
	public static partial class NREvents 
	{

	/// <summary>
	/// OnAfterFetch
	/// </summary>
	sealed public partial class OnAfterFetch
		: AbstractClientSideEvent
	{
		public sealed partial class Kind
			: AbstractClientSideEventKind <Kind>
		{
			public override string TagName
			{ get { return "NREvents.OnAfterFetch"; } }
			public override string DisplayName
			{ get { return "On After Fetch"; } }
			public override bool ExcludeFromAutoDoc { get { return true; } }
			
			protected sealed override AbstractObject CreateInstanceFromLoader(ObjectKey key)
			{
				return new OnAfterFetch(key);
			}
			
			protected sealed override AbstractObject CreateInstanceOnMerge(ObjectKey key)
			{
				return new OnAfterFetch(key);
			}
			
			public sealed override bool IsAllowedInKind(Model.AbstractObjectKind parentKind)
			{
				// Both checks must pass: the base rule and a parent kind that is exactly one of
				// the two singleton kinds. Reference equality means subclasses of those kinds are
				// refused.
				return BaseIsAllowedInKind(parentKind) &&
					(ReferenceEquals(parentKind, NRFlows.AbstractServerScreenActionFlowKind<NRFlows.DataScreenActionFlow.Kind>.Instance) ||
						ReferenceEquals(parentKind, Nodes.AbstractDataSetKind<NRNodes.WebScreenDataSet.Kind>.Instance));
			}
			
			public override string DocName
			{
				get { return "OnAfterFetch"; }
			}
			
			public override SoftwareUnitClass SoftwareUnitClass
			{ get { return SoftwareUnitClass.ServerUI; } }

			#region Properties

			public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string,bool,string>> RuntimeProperties
			{
				get
				{
					// No runtime properties: always an empty sequence, never null.
					return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string,bool,string>>();
				}
			}
			
			#endregion
			
			#region Children

			/// <summary>
			/// Children follow this order: Arguments first, then Metadata.
			/// </summary>
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
			{
				get
                {
					yield return ArgumentsCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
			}
				
			#endregion 
			
		}
		
		private class OnAfterFetchScopeCache
			: AbstractClientSideEventScopeCache
		{
			private OnAfterFetch Owner
			{ get { return (OnAfterFetch) owner; } }
			
			public OnAfterFetchScopeCache(OnAfterFetch owner)
				: base(owner)
			{}
			
			/// <summary>
			/// Adds no entries of its own, so scope lookups see only the entries the base classes
			/// add.
			/// </summary>
			protected override void AddEntries()
			{
				base.AddEntries();
			
			}
		}
	}
		
	/// <summary>
	/// Both AbstractClientSideEvent and AbstractLifecycleEvent are abstract classes that intervene in code comming from multiple places.
	/// </summary>
	public abstract partial class AbstractClientSideEvent
		: AbstractObject, BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName, IReferer
	{
        public abstract global::ServiceStudio.Model.NREvents.AbstractClientSideEventKind AbstractClientSideEventKind { get; }
		protected partial class AbstractClientSideEventScopeCache
			: AbstractObjectScopeCache
		{
			/// <summary>
			/// Cast is valid because the only constructor takes an AbstractClientSideEvent owner.
			/// </summary>
			private AbstractClientSideEvent Owner
			{ get { return (AbstractClientSideEvent)owner; } }

			public AbstractClientSideEventScopeCache(AbstractClientSideEvent owner)
				: base(owner)
			{}
			
			protected override void AddEntries()
			{
				base.AddEntries();
			}
		}

		protected partial class AbstractClientSideEventScopeEntry
			: AbstractObjectScopeEntry
		{
			private AbstractClientSideEvent Owner
			{
				// Assumes OwnerObject is the AbstractClientSideEvent passed to the constructor.
				get { return (AbstractClientSideEvent)OwnerObject; }
			}

			public AbstractClientSideEventScopeEntry(ScopeEntry parent, AbstractObject context, AbstractClientSideEvent owner)
				: base(parent, context, owner)
			{
			}
		}
	}

	/// <summary>
	/// LifecycleEvent is a discriminated union with every possible LifecycleEvent that may happen while ServiceStudio Renders a screen, and the reaction is defined on the Flow it contains.
	/// </summary>
	public abstract partial class AbstractLifecycleEvent
		: AbstractClientSideEvent
	{
		protected partial class AbstractLifecycleEventScopeCache
			: AbstractClientSideEventScopeCache
		{
			/// <summary>
			/// Cast is valid because the only constructor takes an AbstractLifecycleEvent owner.
			/// </summary>
			private AbstractLifecycleEvent Owner
			{ get { return (AbstractLifecycleEvent)owner; } }

			public AbstractLifecycleEventScopeCache(AbstractLifecycleEvent owner)
				: base(owner)
			{}
			
			/// <summary>
			/// Adds nothing beyond the client-side event entries.
			/// </summary>
			protected override void AddEntries()
			{
				base.AddEntries();
			}
		}

		protected partial class AbstractLifecycleEventScopeEntry
			: AbstractClientSideEventScopeEntry
		{
			private AbstractLifecycleEvent Owner
			{
				get { return (AbstractLifecycleEvent)OwnerObject; }
			}

			public AbstractLifecycleEventScopeEntry(ScopeEntry parent, AbstractObject context, AbstractLifecycleEvent owner)
				: base(parent, context, owner)
			{
			}
		}
	}

	}
}
