/*
 * Declares, for three SMS-related system server actions, the metadata lists each action's Kind
 * reports: PropertiesDefinition pairs a property descriptor with its metadata, and
 * CollectionsDefinition names the child collections an action of that kind holds. All three kinds
 * yield the same eight property pairs in the same order, and the two message kinds yield the same
 * seven collections in the same order. The Kind for OnDeliveryReport defines only properties here.
 * Every entry is a static member of a flow or action base class, so the lists share those objects
 * rather than building new ones.
 */
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model
{
	
	public static partial class SystemActions
	{
		/// <summary>
		/// Invoke this action to process the **Delivery Report** sent by **SMSC** (**Short Message Service Centre**).
		/// </summary>
		public sealed partial class OnDeliveryReport : AbstractSystemServerAction
		{
			
			public sealed partial class Kind : AbstractSystemServerActionKind<SystemActions.OnDeliveryReport.Kind>
			{
				
				
				/// <summary>
				/// Overrides the base list with an iterator, so nothing is built until a caller
				/// enumerates it; each enumeration restarts from the first pair and yields the same
				/// static objects again.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesDefinition
				{
					get
					{
						// The explicit type arguments fix each pair to Pair<PropertyDescriptor,
						// PropertyMetadata>, the element type this property promises, whatever the
						// declared types of the static members are.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
						// The pairs run from the most general base class to the most specific:
						// flow, then action flow (creation, modification and merge tracking), then
						// system action description, then server action folder. A caller gets
						// exactly this order, so inserting or moving a line changes what it sees.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
						// Description is the only entry here taken from the system action level.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSystemAction.DescriptionPropertyDescriptor, AbstractSystemAction.DescriptionPropertyMetadata);
						// Folder is the only property taken from the server action level, and it
						// comes last in every list in this file.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSystemServerAction.FolderPropertyDescriptor, AbstractSystemServerAction.FolderPropertyMetadata);
					}
				}
			}
		}
		
		/// <summary>
		/// Invoke this action to process an incoming SMS (Short Message Service) message.
		/// </summary>
		public sealed partial class OnMobileOriginatedMessage : AbstractSystemServerAction
		{
			
			public sealed partial class Kind : AbstractSystemServerActionKind<SystemActions.OnMobileOriginatedMessage.Kind>
			{
				
				
				/// <summary>
				/// Yields seven collection metadata entries, also lazily and in a fixed order, each
				/// time the sequence is enumerated.
				/// </summary>
				public override IEnumerable<CollectionMetadata> CollectionsDefinition
				{
					get
					{
						// Tree-visible nodes, hidden nodes and metadata come from the flow level,
						// so they lead the list.
						yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.MetadataCollectionMetadata;
						// Local variables come from the standalone action flow level, between the
						// flow-level and system-action-level entries.
						yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
						// Input parameters, output parameters and structures come from the system
						// action level and close the list.
						yield return AbstractSystemAction.InputParametersCollectionMetadata;
						yield return AbstractSystemAction.OutputParametersCollectionMetadata;
						yield return AbstractSystemAction.StructuresCollectionMetadata;
					}
				}
				
				
				/// <summary>
				/// Yields the same eight pairs as the delivery report kind; each list is written
				/// out on its own, so a change to one must be repeated in the others to keep the
				/// three kinds alike.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesDefinition
				{
					get
					{
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSystemAction.DescriptionPropertyDescriptor, AbstractSystemAction.DescriptionPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSystemServerAction.FolderPropertyDescriptor, AbstractSystemServerAction.FolderPropertyMetadata);
					}
				}
			}
		}
		
		/// <summary>
		/// Invoke this action to send an SMS (Short Message Service) message.
		/// </summary>
		public sealed partial class OnMobileTerminatedMessage : AbstractSystemServerAction
		{
			
			public sealed partial class Kind : AbstractSystemServerActionKind<SystemActions.OnMobileTerminatedMessage.Kind>
			{
				
				
				/// <summary>
				/// Matches the incoming message kind's collection list entry for entry and in the
				/// same order.
				/// </summary>
				public override IEnumerable<CollectionMetadata> CollectionsDefinition
				{
					get
					{
						yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.MetadataCollectionMetadata;
						yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
						yield return AbstractSystemAction.InputParametersCollectionMetadata;
						yield return AbstractSystemAction.OutputParametersCollectionMetadata;
						yield return AbstractSystemAction.StructuresCollectionMetadata;
					}
				}
				
				
				/// <summary>
				/// Matches both other kinds' property lists; these three copies are independent, so
				/// editing one leaves the others unchanged.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesDefinition
				{
					get
					{
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSystemAction.DescriptionPropertyDescriptor, AbstractSystemAction.DescriptionPropertyMetadata);
						// Last of the eight pairs, as in the other two kinds.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSystemServerAction.FolderPropertyDescriptor, AbstractSystemServerAction.FolderPropertyMetadata);
					}
				}
			}
		}
	}
}
