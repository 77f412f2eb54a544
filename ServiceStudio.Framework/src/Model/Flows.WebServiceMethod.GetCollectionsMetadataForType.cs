/*
 * Yields, for the element type given as the generic argument, an ordered sequence of collection
 * metadata. The entries come from AbstractFlow's node and metadata collections,
 * AbstractStandaloneActionFlow's local variable collection, and the input and output parameter
 * collections. A single chain of exact type comparisons picks the branch, and the first match
 * decides both which entries are yielded and in what order. A type the chain does not list yields
 * nothing. For such a type, AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector is called
 * with that type. All of this runs lazily, when the result is enumerated.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		/// <summary>
		///		Implements a Web Service Method node for a Flow implementation.
		/// </summary>
		public sealed partial class WebServiceMethod : AbstractStandaloneActionFlow, IInputParametersProvider
		{
			/// <summary>
			/// The type parameter is named Type, so inside this method it hides System.Type, and
			/// every typeof(Type) gives the runtime type of the argument. No constraint limits the
			/// argument. Because this is an iterator, the body does not run at the call. It runs on
			/// each enumeration of the result, and every enumeration walks the comparison chain
			/// from the top. Example: for Nodes.If every test fails until the Nodes.If branch. That
			/// branch yields NodesNotShownInESpaceTreeCollectionMetadata and then
			/// NodesShownInESpaceTreeCollectionMetadata, so the sequence has two items.
			/// </summary>
			private static IEnumerable<CollectionMetadata> GetCollectionsMetadataForType<Type>()
			{
				// Each test uses ==, an exact Type comparison. A type argument that only derives
				// from or implements a listed type does not match that entry; it falls through to
				// its own branch or to the final else. AbstractNode itself matches here, while a
				// concrete node such as Nodes.Start matches only its own branch further down.
				// Several branches, such as AbstractWidget and the widget interfaces, yield only
				// the shown-in-tree collection.
				if (typeof(Type) == typeof(AbstractNode))
				{
					// Here the shown-in-tree collection comes before the not-shown one, and many
					// other branches use the reverse order. Sequence order is enumeration order,
					// so swapping two yields changes which collection is reached first, even
					// though the set of collections stays the same.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractQueryRecord))
				{
					// AbstractQueryRecord yields the same two collections as AbstractNode, but in
					// reverse order, with not-shown first.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractVariable))
				{
					// AbstractVariable yields five entries: the local, input and output variable
					// collections first, then both node collections. Enumeration therefore reaches
					// local variables before parameters and nodes.
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					// InputParametersCollectionMetadata and OutputParametersCollectionMetadata are
					// unqualified, so they resolve through WebServiceMethod's own members or its
					// base classes. The node and local variable metadata, by contrast, are named
					// through AbstractFlow and AbstractStandaloneActionFlow.
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractWidget))
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				else if (typeof(Type) == typeof(Argument))
				{
					// Argument yields both node collections with shown first. The AbstractWidget
					// branch just above yields only the shown-in-tree collection.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Assignment))
				{
					// Assignment, like AttributeReference, AttributeSort, DataSource and Filter
					// after it, yields the not-shown collection first.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AttributeReference))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AttributeSort))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(DataSetOperations.AddSource))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(DataSource))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Filter))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
				{
					// IDestination yields not-shown first, while IDownloadAndOpenTarget in the
					// next branch yields the same pair with shown first.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
				{
					// IInputOrOutputParameter yields four entries: both parameter collections,
					// then both node collections, and no local variable collection. IParameter and
					// IReferenceableElement further down yield the same four entries in the same
					// order.
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
				{
					// IInputParameter yields three entries. Among the variable collections it
					// yields only the input parameter collection, followed by both node
					// collections.
					yield return InputParametersCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// Only IIntermediateObject yields AbstractFlow.MetadataCollectionMetadata.
					// With six entries it is the longest sequence in the chain: the metadata
					// collection first, then the three variable collections, then both node
					// collections.
					yield return AbstractFlow.MetadataCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					// IObjectWithChangeTracking yields the node collections before the three
					// variable collections, the reverse grouping of AbstractVariable.
					// IObjectWithMetadata, IObjectWithPropertiesReferedByName,
					// IObjectWithWritableName, IReferedByName, ITreeElementWithTypeHierarchyRoot
					// and IWatchable use this same five-entry order.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					// IObjectWithDefaultValue yields four entries and leaves out
					// NodesNotShownInESpaceTreeCollectionMetadata. It yields the three variable
					// collections, then only the shown-in-tree node collection.
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					// IObjectWithTypeProperty splits the node collections, five entries in all.
					// The not-shown collection comes first, the three variable collections sit in
					// the middle, and the shown-in-tree collection comes last.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
				{
					// ITableOperation yields not-shown first, unlike the neighbouring
					// ITestableObject and IRefreshQueryTarget branches, which yield shown first.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				else if (typeof(Type) == typeof(JoinCondition))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Links.Condition))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
				{
					// Nodes.AbstractDataSet yields shown first, while the concrete Nodes.DataSet
					// further down yields not-shown first. Because matching is exact, each type
					// keeps its own order and none is inherited from the abstract entry.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractQuery))
				{
					// Nodes.AbstractQuery yields shown first, whereas Nodes.AdvancedQuery and
					// Nodes.SimpleQuery yield not-shown first.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Assign))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Comment))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.DataSet))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.End))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.ErrorHandler))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.ForEach))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.If))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.JSONSerialize))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
				{
					// Nodes.QueueInteractiveSMS yields both node collections, while
					// Nodes.QueueBulkSMS just above yields only the shown-in-tree one.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.RaiseError))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.SimpleQuery))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Start))
				{
					// Nodes.Start, like Nodes.End and most of the concrete Nodes types in this
					// stretch, yields the not-shown collection before the shown-in-tree one.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Switch))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(SimpleQueryRecord))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
				{
					// Variables.AbstractInputParameter yields two entries: input parameters, then
					// shown-in-tree nodes, with no not-shown collection. The next branch,
					// Variables.AbstractOutputParameter, yields only the output parameter
					// collection and is the one branch that yields no node collection.
					yield return InputParametersCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
					yield return OutputParametersCollectionMetadata;
				else if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
				{
					// Variables.SimpleQueryParameter is the last listed type. Any type argument
					// not named in the chain reaches the final else, which yields nothing.
					// Instead, during enumeration, it passes typeof(Type) to
					// AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and when that
					// call returns the sequence ends empty. Giving a new type its collections
					// therefore needs its own branch before that else.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}
	}
}
