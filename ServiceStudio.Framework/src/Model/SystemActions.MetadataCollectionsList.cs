/*
 * Static members on several system server actions list which collection metadata and which
 * property descriptor and metadata pairs belong to each action. Every list is a static iterator
 * property, so nothing is cached. Each enumeration walks the yield statements again and reads the
 * referenced static members of the base flow types at that moment. OnMobileTerminatedMessage
 * exposes its collection list on the action class itself. OnBeginWebRequest, OnSessionStart and
 * OnDeliveryReport expose theirs on a nested Kind class, together with a private OwnedProperties
 * list, and OnDeliveryReport also links the action to its Kind through an override.
 */
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.RuntimeCommon;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ServiceStudio.Model {
	public static partial class SystemActions {

		public sealed partial class OnMobileTerminatedMessage : ServiceStudio.Model.Flows.AbstractSystemServerAction {
			/// <summary>
			/// Yields eight collection metadata entries in the order written. Text resources from
			/// AbstractObject come first, then inputs, outputs, structures and local variables,
			/// then the three AbstractFlow collections. Unlike the Kind lists below, it includes
			/// text resources and uses a different order.
			/// </summary>
			public static IEnumerable<CollectionMetadata> MetadataCollectionsList {
				get {
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					// The two node collections are yielded as separate entries, one for nodes
					// shown in the eSpace tree and one for nodes not shown, followed by the flow's
					// metadata collection.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.MetadataCollectionMetadata;
				}
			}
		}
			
		public sealed partial class OnBeginWebRequest : ServiceStudio.Model.Flows.AbstractSystemServerAction, IFlow, ISystemEvent, IFlowSignature, IObjectSignature, IObject {
		
			public sealed partial class Kind : ServiceStudio.Model.Flows.AbstractSystemServerActionKind<OnBeginWebRequest.Kind> {
				/// <summary>
				/// Yields seven entries: the three AbstractFlow collections first, then local
				/// variables, inputs, outputs and structures. The same seven appear in the same
				/// order in OnSessionStart.Kind and OnDeliveryReport.Kind, but as separate copies,
				/// so editing one list leaves the others unchanged.
				/// </summary>
				public static IEnumerable<CollectionMetadata> MetadataCollectionsList {
					get {
						yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.MetadataCollectionMetadata;
						yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
						yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
						yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
						yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
					}
				}
				
				/// <summary>
				/// Pairs each property descriptor with its metadata and yields eight pairs, drawn
				/// from AbstractFlow, AbstractActionFlow, AbstractSystemAction and
				/// AbstractSystemServerAction. Being private, it can be enumerated only from inside
				/// this Kind class, including its other partial parts.
				/// </summary>
				private static IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> OwnedProperties {
					get {
						// The cast to the base PropertyDescriptor makes Pair.Create infer that
						// type as its first type argument, so the pair matches the element type
						// the property declares. Without the cast, inference would use the field's
						// own declared type.
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.CreatedByPropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.CreatedByPropertyMetadata);
						// The created-by, last-modified and last-merged entries all come from
						// AbstractActionFlow and are yielded in that fixed sequence.
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractSystemAction.DescriptionPropertyDescriptor, ServiceStudio.Model.Flows.AbstractSystemAction.DescriptionPropertyMetadata);
						// Folder comes from AbstractSystemServerAction, the direct base of the
						// action, and is the last pair yielded. A caller taking the first N pairs
						// gets it only when N is eight.
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractSystemServerAction.FolderPropertyDescriptor, ServiceStudio.Model.Flows.AbstractSystemServerAction.FolderPropertyMetadata);
					}
				}
			}
		}

		public sealed partial class OnSessionStart : ServiceStudio.Model.Flows.AbstractSystemServerAction, IFlow, ISystemEvent, IFlowSignature, IObjectSignature, IObject {
		
			public sealed partial class Kind : ServiceStudio.Model.Flows.AbstractSystemServerActionKind<OnSessionStart.Kind> {
				/// <summary>
				/// Same seven collections, in the same order, as OnBeginWebRequest.Kind. This is a
				/// separate copy, so the two can drift apart if only one is edited.
				/// </summary>
				public static IEnumerable<CollectionMetadata> MetadataCollectionsList {
					get {
						yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.MetadataCollectionMetadata;
						yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
						yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
						yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
						yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
					}
				}
				
				/// <summary>
				/// Holds the same eight pairs as OnBeginWebRequest.Kind. The getter does no
				/// checking, so a static field that is null when enumeration reaches it is yielded
				/// as a null member of the pair.
				/// </summary>
				private static IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> OwnedProperties {
					get {
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.CreatedByPropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.CreatedByPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractSystemAction.DescriptionPropertyDescriptor, ServiceStudio.Model.Flows.AbstractSystemAction.DescriptionPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractSystemServerAction.FolderPropertyDescriptor, ServiceStudio.Model.Flows.AbstractSystemServerAction.FolderPropertyMetadata);
					}
				}
			}
		}
			
		public sealed partial class OnDeliveryReport : ServiceStudio.Model.Flows.AbstractSystemServerAction {
			/// <summary>
			/// Returns the Instance exposed by AbstractSystemServerActionKind closed over
			/// OnDeliveryReport.Kind, the same generic base that the nested Kind class derives
			/// from. The expression body runs on every read, so it returns whatever Instance holds
			/// at that moment.
			/// </summary>
			public sealed override ServiceStudio.Model.Flows.AbstractSystemServerActionKind AbstractSystemServerActionKind => ServiceStudio.Model.Flows.AbstractSystemServerActionKind<OnDeliveryReport.Kind>.Instance;
			
			public sealed partial class Kind : ServiceStudio.Model.Flows.AbstractSystemServerActionKind<OnDeliveryReport.Kind> {
				/// <summary>
				/// Seven collections, with the same list and order as the other two Kind classes;
				/// the AbstractFlow collections come before the parameter and variable collections.
				/// </summary>
				public static IEnumerable<CollectionMetadata> MetadataCollectionsList {
					get {
						yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.MetadataCollectionMetadata;
						yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
						yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
						yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
						yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
					}
				}
				
				/// <summary>
				/// Holds the same eight pairs as the other Kind classes. The created-by,
				/// last-modified and last-merged entries come from AbstractActionFlow, while
				/// description and folder come from AbstractSystemAction and
				/// AbstractSystemServerAction.
				/// </summary>
				private static IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> OwnedProperties {
					get {
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.CreatedByPropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.CreatedByPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractSystemAction.DescriptionPropertyDescriptor, ServiceStudio.Model.Flows.AbstractSystemAction.DescriptionPropertyMetadata);
						// The folder pair closes the sequence here as in the other two Kind
						// classes, so all three OwnedProperties lists stay aligned position by
						// position.
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractSystemServerAction.FolderPropertyDescriptor, ServiceStudio.Model.Flows.AbstractSystemServerAction.FolderPropertyMetadata);
					}
				}
			}
		}
	}
}
