/*
 * Maps a model type, given as a generic argument, to a fixed set of collection metadata
 * descriptors for the OnApplicationResume system client action. The descriptors cover the
 * NodesShownInESpaceTree and NodesNotShownInESpaceTree node collections, local variables, input
 * and output parameters, structures and flow metadata. The single iterator method tests the
 * argument against a chain of exact type identities. It lazily yields the static descriptors of
 * the first matching branch, in that branch's own order. A type with no branch yields nothing and
 * is handed to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector instead. No state is
 * kept between calls, and every descriptor is read from static members of AbstractFlow,
 * AbstractStandaloneActionFlow or AbstractSystemAction.
 */
using static global::ServiceStudio.Model.NRFlows;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using System.Data;
using BridaNia.Internal.Db;
using BridaNia.Model.Concurrency;
using BridaNia.Model;
using BridaNia.Model.Logic;

namespace ServiceStudio.Model
{
	public static partial class SystemClientActions
	{
		
		public sealed partial class OnApplicationResume : AbstractSystemClientAction,
			BridaNia.Model.IFlow,
			BridaNia.Model.IFlowSignature,
			BridaNia.Model.IObjectSignature,
			BridaNia.Model.IObject,
			BridaNia.Model.Logic.ISystemEvent
		{
			/// <summary>
			/// Iterator method: calling it only creates the sequence, and no type test or fallback
			/// check runs until a caller enumerates it. Each new enumeration replays the chain from
			/// the top. A result holds zero to seven descriptors, and no branch yields the same
			/// descriptor twice. Order follows the branch rather than any shared ranking, so a
			/// consumer must not assume node collections come first. Inside the body, typeof(Type)
			/// is the caller's type argument, not System.Type.
			/// </summary>
			internal static System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsMetadataForType<Type>()
			{
				// Each test is exact identity, not assignability, so a class that derives from a
				// listed class or implements a listed interface falls through unless it has its
				// own branch. Example:
				// GetCollectionsMetadataForType<ServiceStudio.Model.Nodes.If>() does not match the
				// AbstractNode branch even if If derives from AbstractNode; it reaches only the If
				// branch. Every type is tested once, so branch order never changes which branch
				// matches. Listing a type twice would leave the later branch unreachable.
				if (typeof(Type) == typeof(ServiceStudio.Model.AbstractAttribute)
				)
				{
					// AbstractAttribute maps only to the system-action structures collection; no
					// node or parameter collection is yielded for it.
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNamedRecord)
				)
				{
					// AbstractNamedRecord, like the record, structure and type abstractions around
					// it, yields the single structures descriptor, so a one-element sequence is
					// the expected result for this group.
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode)
				)
				{
					// For AbstractNode both node collections are yielded, shown first. Each yield
					// return hands its item to the consumer as soon as it is reached, so a
					// consumer that stops after one item never reads the second field.
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractQueryRecord)
				)
				{
					// AbstractQueryRecord yields the same two node descriptors as AbstractNode but
					// in reverse order, not-shown first. Many later branches use this order as
					// well, so both orders are in use and a consumer that relies on position sees
					// different results per type.
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractRecord)
				)
				{
					// This branch matches only when the argument is exactly AbstractRecord.
					// AbstractQueryRecord above has its own branch and gets node collections, not
					// structures.
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractSerializableType)
				)
				{
					// AbstractSerializableType and AbstractURLSerializableType each have their own
					// branch, and each yields only the structures descriptor.
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractStructure)
				)
				{
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractStructureAttribute)
				)
				{
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractType)
				)
				{
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractURLSerializableType)
				)
				{
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable)
				)
				{
					// AbstractVariable yields five collections in this order: standalone-flow
					// local variables, input parameters, output parameters, then both node
					// collections with shown first. Structures is left out, unlike several wider
					// interface branches further down.
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget)
				)
				{
					// AbstractWidget yields only the shown node collection. The widget-related
					// branches below return the same single descriptor: ICompositeWidget,
					// IHtmlElementWidget, IIfWidget, IWidget and the record composite widgets.
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Argument)
				)
				{
					// Argument gets both node collections with shown first. Assignment,
					// AttributeReference and the query-building types that follow list the
					// not-shown collection first.
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Assignment)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.AttributeReference)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.AttributeSort)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.DataSetOperations.AddSource)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.DataSource)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Filter)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractPreparationFlow)
				)
				{
					// AbstractPreparationFlow is tested by exact identity like the rest, so this
					// branch fires only when the argument is that class itself. It yields just the
					// shown node collection.
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)
				)
				{
					// IAction yields a single descriptor, the shown node collection. An interface
					// branch matches only a call whose type argument is the interface itself, not
					// a class that implements it.
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource)
				)
				{
					// IDataSource maps to the structures descriptor, while the DataSource class
					// above maps to both node collections. The two are independent branches
					// because matching is by exact type.
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)
				)
				{
					// IInputOrOutputParameter yields four items in this order: input parameters,
					// output parameters, shown nodes, not-shown nodes. IParameter and
					// IReferenceableElement further down produce the identical sequence.
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)
				)
				{
					// IInputParameter leaves out the output collection and yields three items:
					// input parameters, then shown and not-shown nodes. AbstractInputParameter
					// near the end yields exactly the same three.
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)
				)
				{
					// IInputParametersConsumer, and IInputParametersProvider after it, yield no
					// parameter collection at all. They yield only the two node collections, shown
					// first.
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)
				)
				{
					// IIntermediateObject is the widest branch with seven descriptors, and it is
					// the only branch that yields AbstractFlow.MetadataCollectionMetadata. That
					// descriptor comes first, followed by local variables, input, output,
					// structures and the two node collections.
					yield return ServiceStudio.Model.AbstractFlow.MetadataCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)
				)
				{
					// IObjectThatMayContainJavaScript yields only the not-shown node collection.
					// JavascriptNode and the JS parameter classes near the end yield the same
					// single item.
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)
				)
				{
					// IObjectWithChangeTracking yields six descriptors, everything except flow
					// metadata, with the node collections first. IObjectWithMetadata,
					// IObjectWithPropertiesReferedByName, IObjectWithWritableName and
					// IReferedByName repeat this exact order.
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)
				)
				{
					// IObjectWithDefaultValue yields the same six descriptors as
					// IObjectWithChangeTracking, but it starts with local variables and puts the
					// node collections last. The two branches share the set, not the order.
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)
				)
				{
					// IObjectWithTypeProperty yields the same six in yet another order. Not-shown
					// nodes come first and shown nodes last, with local variables, input, output
					// and structures in between.
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)
				)
				{
					// IParameter yields input and then output parameters before the two node
					// collections. Local variables are not among these four items, though
					// AbstractVariable's branch includes them.
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType)
				)
				{
					// IRecordType, like the record and structure classes at the top, yields only
					// the structures descriptor.
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)
				)
				{
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)
				)
				{
					// ITreeElementWithTypeHierarchyRoot yields five descriptors: the node
					// collections first, then local variables and the two parameter collections,
					// with no structures. IWatchable below has the same five in the same order.
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)
				)
				{
					// IWidget, the last interface branch, yields only the shown node collection.
					// The branches after it test classes rather than interfaces.
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.JoinCondition)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Links.Condition)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode)
				)
				{
					// AbstractContentNode yields one descriptor, the shown node collection.
					// AbstractSMSContentNode, AbstractWebContentNode and
					// AbstractWebInteractiveContentNode below do the same.
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractDataSet)
				)
				{
					// AbstractDataSet lists the shown collection first, while the DataSet class
					// further down lists not-shown first. Each has its own branch because neither
					// type matches the other's test.
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractExecuteAction)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractQuery)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AdvancedQuery)
				)
				{
					// AdvancedQuery yields both node collections with not-shown first. The same
					// holds for every node class from here through Switch, such as Assign,
					// Comment, End, ForEach, If and Start, except QueueBulkSMS.
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.DataSet)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONDeserialize)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONSerialize)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueBulkSMS)
				)
				{
					// QueueBulkSMS is the exception in this run of node classes: it yields only
					// the shown node collection. QueueInteractiveSMS right after it yields both.
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RaiseError)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RecordListToExcel)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.SimpleQuery)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.JavascriptNode)
				)
				{
					// JavascriptNode yields one item, the not-shown node collection, unlike the
					// other node classes above, which also yield the shown one.
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.SimpleQueryRecord)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter)
				)
				{
					// AbstractInputParameter yields three items: its input parameter collection,
					// then both node collections with shown first.
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractOutputParameter)
				)
				{
					// AbstractOutputParameter does not mirror AbstractInputParameter. It yields
					// two items, output parameters and then the not-shown node collection, with no
					// shown node collection.
					yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractQueryParameter)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AdvancedQueryParameter)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.JSInputParameter)
				)
				{
					// JSInputParameter, and JSOutputParameter below, each yield just the not-shown
					// node collection and no parameter collection. The abstract input and output
					// parameter classes above each yield one.
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.JSOutputParameter)
				)
				{
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.SimpleQueryParameter)
				)
				{
					// SimpleQueryParameter is the last explicit branch. Like
					// AbstractQueryParameter and AdvancedQueryParameter, it yields both node
					// collections with not-shown first.
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else
				{
					// Fallback for any type argument without a branch. The type is passed to
					// AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and if that
					// call returns, the iterator ends with zero items. Because the call sits
					// inside the iterator, it runs only when the result is enumerated, and again
					// on every enumeration; calling the method alone does not trigger it. Example:
					// for a class that implements IWidget but is not itself listed, the sequence
					// is empty once this call returns.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}
		}
	}
}
