/*
 * Maps a requested element type to the flow collections where an OnActivityOpen callback may hold
 * elements of that type, so that a search of the model tree only descends into those collections.
 * The single iterator method compares the type argument against a fixed list of model classes and
 * interfaces, using exact type identity. Each match yields a fixed, ordered set of static
 * collection metadata values taken from AbstractFlow and AbstractStandaloneActionFlow, and then
 * ends. The results draw on four collections: the nodes shown in the ESpace tree, the nodes not
 * shown there, the local variables and, for one interface only, the metadata collection. A type
 * with no branch reaches a final call to CheckIfTypeIsInTypesForESpaceElementSelector, and no
 * state is kept between calls.
 */
namespace ServiceStudio.Model {
	public static partial class Flows {
		#region global::ServiceStudio.Model.Flows.OnActivityOpen
		public sealed partial class OnActivityOpen : global::ServiceStudio.Model.Flows.AbstractProcessCallback {
			#region Region: GetCollectionsThatMayHaveChildrenOfType<Type>
			/// <summary>
			/// This method is used to obtain the list of collections that can have children of the type passed as parameter. The method will return the metadata of those collections. This helpful to recursive
			/// functions that are used to find objects in a model tree.
			/// For instance, assuming that there is a method that is trying to find all the attributes used in a particular Entity, as parameter of type Entity. If the method iterates every element in each node
			/// of the model tree, it would be highly inefficient and inoperable.
			/// To solve this issue, there is the GetCollectionsThatMayHaveChildrenOfType<Type> method.
			/// Through this method, it is possible to know beforehand the list of collections that can have children of a particular type.
			/// 
			/// This method accepts as parameter the type of elements we are looking for. As return value it will provide the metadata of the collections that may have children of the type passed as parameter.
			/// </summary>
			/// <typeparam name="Type">The type of elements we are looking for.</typeparam>
			/// <returns>The metadata of the collections.</returns>
			[global::System.Diagnostics.DebuggerNonUserCode]
			public sealed override global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
				// Because the body is an iterator, none of these comparisons run when the method
				// is called. They run on the first MoveNext of the returned enumerator, so
				// anything raised by the fallback at the end also surfaces during enumeration, not
				// at the call site. The test is == on System.Type, which matches only the exact
				// type named. A class deriving from AbstractNode does not enter this branch unless
				// it has its own branch below.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.AbstractNode)) {
					// This branch yields the two node collections shown-first, and many later
					// branches yield them in the opposite order. A caller that takes only the
					// first result therefore gets a different collection depending on the type
					// asked for.
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					// The yield break ends the sequence right after this branch's items. No later
					// comparison runs, and the fallback at the end is never reached for a matched
					// type. Every branch below ends the same way.
					yield break;
				}
				// This branch yields the same pair as for AbstractNode, but with the not-shown
				// collection first. For example, enumerating for AbstractQueryRecord yields
				// NodesNotShownInESpaceTreeCollectionMetadata, then
				// NodesShownInESpaceTreeCollectionMetadata, then stops. First() on that result
				// returns the not-shown collection.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.AbstractQueryRecord)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// This is the first branch whose result includes the local variables collection,
				// which is defined on AbstractStandaloneActionFlow rather than AbstractFlow. Here
				// it comes before both node collections, giving three items in all.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.AbstractVariable)) {
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Widgets get the shown-nodes collection alone, so a search for AbstractWidget
				// never looks into the not-shown nodes or the local variables. The same
				// single-collection answer is given below for the widget interfaces, the content
				// node classes and a few others.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.AbstractWidget)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// From here down to the query-related classes, most branches return both node
				// collections and differ only in which comes first.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Argument)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Assignment)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.AttributeReference)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.AttributeSort)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// The nested namespace is part of the type identity. Only this exact AddSource
				// type matches, not a type with the same simple name in another namespace.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.DataSetOperations.AddSource)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.DataSource)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Filter)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Even this flow type is sought only among the shown nodes, not in any flow-level
				// collection.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Flows.AbstractPreparationFlow)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Interfaces are compared the same way as classes. Type must be the interface
				// itself, such as IAction, for this branch to match. Passing a concrete class that
				// implements IAction goes to that class's own branch, or to the fallback if it has
				// none.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IAction)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICompositeWidget)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// IDestination and IObjectWithDestinationProperty further down both return the two
				// node collections, not-shown first.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IDestination)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// This branch returns the same two collections as IDestination above, but
				// shown-first. Two interfaces with equal collection sets can still differ in
				// order.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIfWidget)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// IInputOrOutputParameter, IInputParameter and the consumer and provider
				// interfaces just below all return the shown collection first, then the not-shown
				// one.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// IInputParameter yields both node collections, whereas AbstractInputParameter
				// further down yields only the shown one. Asking by the interface or by the
				// abstract class therefore changes which collections a search visits.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParameter)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// IIntermediateObject has the widest answer, four items, and is the only type
				// whose result includes MetadataCollectionMetadata. That collection is yielded
				// first, followed by the local variables and then the two node collections.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject)) {
					yield return global::ServiceStudio.Model.AbstractFlow.MetadataCollectionMetadata;
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// This branch and several interface branches after it return shown nodes,
				// not-shown nodes and local variables, with local variables last. AbstractVariable
				// and IObjectWithTypeProperty put local variables first or in the middle instead.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				// IObjectWithDefaultValue yields the local variables and the shown nodes only, two
				// items. The not-shown nodes collection is left out, so a search driven by this
				// result never visits it for this interface.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// IObjectWithMetadata still omits MetadataCollectionMetadata; only
				// IIntermediateObject above includes that collection.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// The order here is not-shown nodes, local variables, shown nodes. This is the
				// only branch that places the local variables between the two node collections.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				// IParameter, like the other parameter interfaces above, returns both node
				// collections shown-first and does not include the local variables.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IParameter)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				// IReferenceableElement has no local variables in its result, while IReferedByName
				// just above has them.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITableOperation)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITestableObject)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// ITreeElementWithTypeHierarchyRoot and IWatchable below both return three
				// collections, shown nodes, not-shown nodes, then local variables.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				// IWidget gives the same single shown-nodes result as AbstractWidget above, so
				// asking by the interface or by the abstract class reaches the same collection.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Query-building pieces, such as join conditions here and the link condition next,
				// are sought in both node collections, not-shown first. The filters and sorts
				// above follow the same pattern.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.JoinCondition)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Links.Condition)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// The content node classes here, and the SMS and web content variants below,
				// return only the shown collection. Most other node classes return both.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractContentNode)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractDataSet)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractExecuteAction)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractGoToDestinationNode)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// AbstractQuery and AbstractDataSet above are the abstract node classes answered
				// shown-first. The concrete query and data set classes below are answered
				// not-shown-first.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractQuery)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractSMSContentNode)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractWebContentNode)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// From here on, concrete node classes are listed one by one. Each returns both
				// node collections, not-shown first, except QueueBulkSMS, which returns only the
				// shown one.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AdvancedQuery)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Assign)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Comment)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.DataSet)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// As a worked example, take Type = Nodes.End. Enumeration fails every comparison
				// above, enters this branch, yields the not-shown collection and then the shown
				// one, and stops. A caller that counts the results gets 2.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.End)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.ErrorHandler)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.ExcelToRecordList)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.ForEach)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.If)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.JSONDeserialize)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.JSONSerialize)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// QueueBulkSMS is the one concrete node class in this run answered by the shown
				// collection alone, unlike QueueInteractiveSMS just after it.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.QueueBulkSMS)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.QueueInteractiveSMS)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.RaiseError)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.RecordListToExcel)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.SimpleQuery)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Start)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Switch)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Because the test is exact, this class needs its own branch even though
				// AbstractQueryRecord above gives the same two collections in the same order.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.SimpleQueryRecord)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// This branch returns only the shown collection, unlike IInputParameter above,
				// which returns both node collections.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractInputParameter)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// The three query parameter types close the list, each returning both node
				// collections with the not-shown one first.
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractQueryParameter)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AdvancedQueryParameter)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(global::ServiceStudio.Model.Variables.SimpleQueryParameter)) {
					yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// This line is reached only when no branch above matched. The type is passed to
				// CheckIfTypeIsInTypesForESpaceElementSelector, and nothing is yielded after it.
				// If that call returns normally, the caller receives an empty sequence, which a
				// recursive search would read as no collection of this flow holding the type. A
				// type gets collections back from this method only by having its own branch above.
				global::ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			#endregion
		}
		#endregion
	}
}
