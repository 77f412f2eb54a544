/*
 * Maps a requested element type to the child collections of a skip callback that a search for that
 * type should walk, and returns them as a lazily produced sequence of CollectionMetadata. The
 * generic type argument is compared for identity against a fixed list of model classes and
 * interfaces. The first match yields its collections in a set order and stops. The collections
 * come from static metadata members on AbstractFlow and AbstractStandaloneActionFlow, and no
 * instance state is read, so the result depends only on the type argument. A type argument that
 * matches nothing yields an empty sequence after it is handed to
 * CheckIfTypeIsInTypesForESpaceElementSelector.
 */
namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		/// <summary>
		/// Tells callers which of a skip callback's child collections can hold elements of a
		/// requested kind, so a search for that kind can skip the collections that never hold it.
		/// </summary>
		public sealed partial class OnSkip : Flows.AbstractActivityCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
		{
			/// <summary>
			/// The method only lazily yields static collection metadata, so stepping into it while
			/// debugging adds nothing.
			/// </summary>
			[global::System.Diagnostics.DebuggerNonUserCode]
			public sealed override global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				// Each test is an exact type comparison, not an assignability check. A request for
				// a subtype or implementer gets only its own branch, or the fallback at the end,
				// and never the branch of its base type or interface.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.AbstractNode))) {
					// The order of the yielded collections differs from branch to branch. A caller
					// that stops at the first match depends on this order, so reordering a branch
					// can change which element it finds first.
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					// The shown-node metadata is yielded before this line runs. The iterator
					// resumes here only when the consumer asks for a second item, so a consumer
					// that stops after one item never reads the hidden-node metadata.
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					// Every branch ends with yield break, so at most one branch contributes to a
					// single enumeration.
					yield break;
				}
				// Query records may be in either node collection, and never in local variables or
				// metadata.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.AbstractQueryRecord))) {
					// Most concrete node and flow-element types list the hidden nodes first and
					// the shown nodes second. This is the reverse of the order used for
					// AbstractNode.
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					// With hidden nodes first, Enumerable.First on the sequence for
					// AbstractQueryRecord returns the hidden collection. The same call for
					// AbstractNode returns the shown one.
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					// Without this yield break, execution would fall into the next if. No later
					// test could match, because each typeof on the right names a different type,
					// but the fallback call at the end would still run after this successful
					// lookup.
					yield break;
				}
				// Example: GetCollectionsThatMayHaveChildrenOfType<AbstractVariable>() yields
				// three items in this order: LocalVariablesCollectionMetadata,
				// NodesShownInESpaceTreeCollectionMetadata,
				// NodesNotShownInESpaceTreeCollectionMetadata.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.AbstractVariable))) {
					// Variables are the one concrete kind here whose first collection is the local
					// variables. Node collections follow it because variables can also be nested
					// under nodes.
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					// Every branch yields a given collection at most once, so a caller that walks
					// each yielded collection never visits one of them twice.
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Widgets are listed only under nodes shown in the eSpace tree, so a search for
				// them never walks the hidden node collection.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.AbstractWidget))) {
					// AbstractWidget and IWidget both map to the shown nodes alone, but they are
					// separate branches. A request with one of them never returns the entry of the
					// other.
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Argument lists shown nodes before hidden nodes. The neighbouring Assignment,
				// AttributeReference and AttributeSort entries list hidden nodes first. Both
				// orders cover the same two collections and differ only in which one a caller
				// reaches first.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Argument))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Assignment))) {
					// Assignment here and Nodes.Assign further down are different types, so they
					// are tested separately, although both give hidden nodes and then shown nodes.
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.AttributeReference))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.AttributeSort))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// AddSource is matched by its full name in ServiceStudio.Model.DataSetOperations.
				// A type called AddSource in any other namespace is a different Type object and
				// does not match here.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.DataSetOperations.AddSource))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// DataSource and Filter repeat the hidden-then-shown pair, so a lookup for either
				// returns exactly two items.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.DataSource))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Filter))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Preparation flows, like the widget kinds, are looked for only among the shown
				// nodes.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Flows.AbstractPreparationFlow))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Actions, like the widget kinds, are looked for only among the shown nodes.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IAction))) {
					// Example: <IAction>() yields one item, the shown-node metadata. It yields
					// neither local variables nor the hidden collection.
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// ICompositeWidget, IHtmlElementWidget, IIfWidget, IInlineExpressionWidget and the
				// two record composite widget interfaces further down each yield only the
				// shown-node metadata, one item per lookup.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICompositeWidget))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// IDestination lists hidden nodes first. IDownloadAndOpenTarget just below lists
				// shown nodes first.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IDestination))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IHtmlElementWidget))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIfWidget))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInlineExpressionWidget))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Parameter-related interfaces list both node collections. They skip local
				// variables even though variables come back for other interfaces below.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputOrOutputParameter))) {
					// The four input-parameter interfaces here and IParameter further down all
					// return the same two-item sequence: shown nodes, then hidden nodes.
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Compare AbstractInputParameter near the end, which yields only the shown-node
				// metadata. The interface and the abstract class do not share an answer, and a
				// request for one never reaches the branch of the other.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParameter))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersConsumer))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersProvider))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// This is the only branch that yields the metadata collection. It lists all four
				// collections, so intermediate objects are searched everywhere a skip callback
				// holds children.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))) {
					// The metadata collection comes first here. A caller that takes the first
					// collection for IIntermediateObject gets MetadataCollectionMetadata rather
					// than a node collection.
					yield return global::ServiceStudio.Model.AbstractFlow.MetadataCollectionMetadata;
					// Local variables come second, ahead of both node collections. This is the
					// only four-item sequence, so this lookup does the most work for a caller that
					// walks every collection.
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Only the shown nodes come back here, so a search driven by this answer never
				// walks the hidden node collection for this interface.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Change tracking, metadata, name-related and watchable interfaces add local
				// variables after the two node collections, because variables implement these
				// interfaces as well as nodes.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))) {
					// Example: <IObjectWithChangeTracking>() yields shown nodes, hidden nodes,
					// then local variables. That is the reverse of the AbstractVariable order,
					// where local variables come first.
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				// Objects with a default value are looked for in local variables and shown nodes
				// only, never in the hidden node collection.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))) {
					// Two items only: LocalVariablesCollectionMetadata first, then the shown-node
					// metadata.
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// IObjectWithLicensedCache lists both node collections but no local variables,
				// unlike the IObjectWithMetadata entry right after it.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// IObjectWithMetadata, IObjectWithPropertiesReferedByName,
				// IObjectWithWritableName, IReferedByName, ITreeElementWithTypeHierarchyRoot and
				// IWatchable share this three-item order with IObjectWithChangeTracking: shown
				// nodes, hidden nodes, local variables.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				// IObjectWithTypeConversions stops after the two node collections and does not add
				// local variables.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Here local variables sit between the two node collections. Every other branch
				// that includes them puts them first or last.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))) {
					// Example: <IObjectWithTypeProperty>() yields hidden nodes, local variables,
					// then shown nodes. A caller that walks the collections in the order they are
					// yielded searches local variables before the shown nodes.
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// IObjectWithWritableLabel lists only the two node collections.
				// IObjectWithWritableName just below adds local variables as well.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IParameter))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// The record and record-list composite widget interfaces match only the shown-node
				// metadata.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordCompositeWidget))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// For names that others refer to, the search covers both node collections and the
				// local variables. A renaming lookup that relies on this would otherwise miss
				// variables.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				// IReferenceableElement gets no local variables, in contrast to IReferedByName
				// just above it.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRefreshQueryTarget))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// ITableOperation lists hidden nodes first. Its neighbours IRefreshQueryTarget and
				// ITestableObject list shown nodes first.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITableOperation))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITestableObject))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				// IWidget matches only when it is the exact type argument. Concrete widget types
				// that are not listed fall through to the check at the end.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// JoinCondition and Links.Condition, like most entries from here to the end, list
				// hidden nodes before shown nodes.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.JoinCondition))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Links.Condition))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Content nodes, including the web and SMS variants below, are listed only under
				// shown nodes.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractContentNode))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// AbstractDataSet lists shown nodes first, while the DataSet entry further down
				// lists hidden nodes first. The two names get opposite orders.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractDataSet))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractExecuteAction))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractGoToDestinationNode))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// AbstractQuery lists shown nodes before hidden nodes. AdvancedQuery and
				// SimpleQuery below list hidden nodes before shown nodes.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractQuery))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractSMSContentNode))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractWebContentNode))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// From AdvancedQuery through Switch, every node class yields the same
				// hidden-then-shown pair except QueueBulkSMS.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AdvancedQuery))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Assign))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Comment))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.DataSet))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.End))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.ErrorHandler))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.ExcelToRecordList))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.ForEach))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Example: <Nodes.If>() yields NodesNotShownInESpaceTreeCollectionMetadata and
				// then NodesShownInESpaceTreeCollectionMetadata. The earlier <IIfWidget>() lookup
				// yields only the shown one.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.If))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.JSONDeserialize))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.JSONSerialize))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Bulk SMS is looked for only among shown nodes, while interactive SMS below is
				// looked for in both node collections.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.QueueBulkSMS))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.QueueInteractiveSMS))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.RaiseError))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.RecordListToExcel))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.SimpleQuery))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Start))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Switch))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// SimpleQueryRecord matches here and not in the AbstractQueryRecord branch at the
				// top. Both happen to give hidden nodes and then shown nodes.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.SimpleQueryRecord))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// The abstract input parameter is looked for only among shown nodes. The query
				// parameter types that follow are looked for in both node collections.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractInputParameter))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractQueryParameter))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AdvancedQueryParameter))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// AdvancedQueryParameter and SimpleQueryParameter share the AbstractQueryParameter
				// answer, but each needs its own branch because the test compares types for
				// equality.
				if ((typeof(Type) == typeof(global::ServiceStudio.Model.Variables.SimpleQueryParameter))) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					// Because this method is an iterator, the checks and the fallback call after
					// this branch run only once enumeration starts, and they run again for each
					// new enumeration. Calling the method without enumerating the result never
					// reaches CheckIfTypeIsInTypesForESpaceElementSelector.
					yield break;
				}
				// Reached only when the type argument matches none of the branches above. The
				// result is then an empty sequence, and the type is passed to
				// CheckIfTypeIsInTypesForESpaceElementSelector. A type added to the model but not
				// to this list takes this path, so its elements here would not be found through
				// this method.
				global::ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}
	}
}
