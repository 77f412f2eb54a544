/*
 * Describes, for one node kind in the model tree, which child collections it owns and which of
 * them may hold objects of a given type, either directly or at any depth below. Two generic
 * lookups compare the requested type against a fixed list of exact types and yield collection
 * descriptors in a fixed order. A type that is not listed yields nothing and is handed to
 * CheckIfTypeIsInTypesForESpaceElementSelector. ChildCollections enumerates the nine collections
 * the node exposes. The MSISDN collection, which holds a single expression, is handled here for
 * acceptance, retrieval and emptiness, and every other collection index is passed to the base
 * class.
 */
using ServiceStudio;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;

using DebuggerNonUserCodeAttributeNS = System.Diagnostics.DebuggerNonUserCodeAttribute;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public sealed partial class QueueSMS : AbstractQueueSMSContentNode
		{
			/// <summary>
			/// Lists every collection of this node under which an object of the requested type
			/// could appear at any depth. Matching uses exact type equality, not assignability, so
			/// a subtype of AbstractWidget that has no branch of its own falls through to the final
			/// check instead of taking the AbstractWidget branch. Because this is an iterator,
			/// nothing runs until the caller enumerates, and each branch ends in yield break, so at
			/// most one branch's descriptors are produced. Every branch includes the Preparation
			/// collection, and none of them ever returns TextResources or MSISDN.
			/// </summary>
			[DebuggerNonUserCodeAttributeNS]
			public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				// Many branches have this shape: the type appears only somewhere beneath
				// Preparation, so a single descriptor is yielded. The direct lookup below has no
				// branch for AbstractNode, so for this type it reaches the fall-through check and
				// yields nothing.
				if (typeof(Type) == typeof(AbstractNode))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractQueryRecord))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				// Variables can live in LocalVariables or InputParameters and also somewhere
				// inside Preparation. Enumerating for AbstractVariable yields LocalVariables,
				// InputParameters, then Preparation. The direct lookup at 480 keeps only the first
				// two.
				if (typeof(Type) == typeof(AbstractVariable))
				{
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				// Widgets can sit in the Widgets collection or further down inside Preparation.
				// The direct branch for the same type returns only Widgets.
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				// Arguments are reached through the Arguments collection and also beneath
				// Preparation. The direct lookup returns only Arguments for this type.
				if (typeof(Type) == typeof(Argument))
				{
					yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Assignment))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AttributeReference))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AttributeSort))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(DataSetOperations.AddSource))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(DataSource))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Filter))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				// IAction maps to Preparation here and also in the direct lookup, so actions are
				// held as immediate children of Preparation, not only deeper down.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
				{
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
				{
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
				{
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
				{
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				// Input and output parameters are looked up in InputParameters first and then in
				// Preparation. This collection has no output-parameter counterpart, so no separate
				// output collection appears.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
				{
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
				{
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				// This is the widest branch, with seven descriptors. It covers every entry of
				// ChildCollections except TextResources and MSISDN, in its own order: Metadata,
				// Arguments, Links, LocalVariables, InputParameters, Preparation, Widgets. The
				// direct lookup for the same interface yields only Metadata and Arguments.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
					yield return AbstractNode.LinksCollectionMetadata;
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				// For IObjectWithChangeTracking the same three collections are returned here and
				// in the direct lookup. That makes it one of the few interfaces whose direct
				// answer still includes Preparation.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				// Six collections are returned, and the direct lookup returns the same six in the
				// same order. The Metadata collection itself is not among them.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return AbstractNode.LinksCollectionMetadata;
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
					yield break;
				}
				// Here Arguments comes before Preparation, while the IObjectWithTypeConversions
				// branch below has the same two entries in the same order. Callers that depend on
				// order see the sequence exactly as written in each branch.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
				{
					yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
				{
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
				{
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
				{
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				// Named elements can be variables, parameters or widgets, so all three of those
				// collections are listed before Preparation. The direct branch drops only
				// Preparation.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				// Referenceable elements reach this node through InputParameters and Arguments as
				// well as Preparation. Widgets and LocalVariables are not listed for this
				// interface.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
				{
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(JoinCondition))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				// Links.Condition is mapped only to Preparation. The Links collection of this node
				// is not returned for it.
				if (typeof(Type) == typeof(Links.Condition))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractDataSet))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractExecuteAction))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractQuery))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AdvancedQuery))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.DataSet))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONDeserialize))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONSerialize))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				// The sibling queue nodes QueueBulkSMS and QueueInteractiveSMS can appear under
				// Preparation. QueueSMS itself has no branch, so asking for it reaches the
				// fall-through check and yields an empty sequence.
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueBulkSMS))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RaiseError))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RecordListToExcel))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.SimpleQuery))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(SimpleQueryRecord))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				// The concrete base class of input parameters gets the same pair as
				// IInputParameter: InputParameters then Preparation.
				if (typeof(Type) == typeof(Variables.AbstractInputParameter))
				{
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractQueryParameter))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AdvancedQueryParameter))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Variables.SimpleQueryParameter))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				// This is reached only when no branch matched and the caller keeps enumerating
				// past the last test. The type is passed to
				// CheckIfTypeIsInTypesForESpaceElementSelector, and the sequence then ends with no
				// descriptors. A caller that never enumerates the result never triggers this
				// check.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// Lists only the collections that hold objects of the requested type as immediate
			/// children. It uses the same exact-type comparisons and fall-through as the transitive
			/// lookup, but covers fewer types. Node types such as If, Assign or Start, and
			/// interfaces such as IDestination, have no branch here. For example, asking for
			/// ServiceStudio.Model.Nodes.If yields Preparation from the method above but nothing
			/// from this one. Every type listed here also has a branch above, and each collection
			/// yielded here also appears in that branch.
			/// </summary>
			[DebuggerNonUserCodeAttributeNS]
			public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(AbstractVariable))
				{
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Argument))
				{
					yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
					yield break;
				}
				// Preparation flows are the immediate children of the Preparation collection. They
				// are the one flow type that this direct lookup maps to Preparation.
				if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				// Actions are also accepted as direct Preparation children. The other
				// Preparation-only types from the transitive lookup are absent here.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
				{
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
				{
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
				{
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
				{
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
				{
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				// Parameter-like interfaces all map directly to InputParameters alone. This holds
				// for IInputOrOutputParameter, IInputParameter, IParameter and the concrete
				// AbstractInputParameter.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
				{
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
				{
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield break;
				}
				// Only Metadata and Arguments hold intermediate objects as immediate children. The
				// transitive lookup lists seven collections for this same interface.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
					yield break;
				}
				// This branch keeps Preparation in the direct answer. IObjectWithDefaultValue,
				// just below, has the same first two collections but not Preparation.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield break;
				}
				// This answer matches the transitive branch for IObjectWithMetadata entry for
				// entry and in the same order.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return AbstractNode.LinksCollectionMetadata;
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
				{
					yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield break;
				}
				// Writable-name objects are direct children of the three collections that hold
				// named items: LocalVariables, InputParameters and Widgets. Preparation is not
				// among them here, though the transitive lookup adds it.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
				{
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
				{
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
				{
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
				{
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractInputParameter))
				{
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield break;
				}
				// This is the same fall-through as the transitive lookup. With no match, the check
				// runs and the sequence ends empty.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// Returns all nine child collections of this node in a fixed order. TextResources
			/// comes from AbstractObject and MSISDN from this class, and this is the only member
			/// here that yields either of them. Each call to the getter starts a new iteration.
			/// </summary>
			public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
					yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
					yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
					yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
					yield return AbstractNode.LinksCollectionMetadata;
					// The MSISDN descriptor is listed last. Its collection index is the one the
					// three overrides below test against MSISDNPropertyDescriptor.CollectionIndex.
					yield return MSISDNCollectionMetadata;
				}
			}
			/// <summary>
			/// Decides whether a child of the given kind may be placed in the collection at the
			/// given index. Only the MSISDN index gets its own rule here.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				// The same index comparison appears in TryGetChildCollection and
				// ChildCollectionIsEmpty. All three must agree for the MSISDN collection to behave
				// consistently.
				if ( collectionIndex == MSISDNPropertyDescriptor.CollectionIndex )
				{
					// Both tests must hold: the kind must be an AbstractExpressionKind, and its
					// IsAllowedIn must accept this node. Casting to object makes the is a plain
					// runtime type test on the instance. Because && short-circuits, a kind that is
					// not an expression returns false without IsAllowedIn being called.
					return ( (object)childKind is AbstractExpressionKind ) && childKind.IsAllowedIn(this);
				}
				else
				{
					// Every other collection index follows the base class rules unchanged.
					return base.AcceptsKindInCollection(collectionIndex, childKind);
				}
			}
			/// <summary>
			/// For the MSISDN index, the single expression is wrapped as a sequence with
			/// Collections.ToSSSequence, typed as AbstractExpression. The skipUnloadedObjects flag
			/// is not consulted for this index.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				if (collectionIndex == MSISDNPropertyDescriptor.CollectionIndex)
					return Collections.ToSSSequence<AbstractExpression>(MSISDN);
				// Every other index is resolved by the base class, which receives
				// skipUnloadedObjects as passed.
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
			/// <summary>
			/// Reports whether the collection at the given index has no items. For MSISDN this
			/// depends only on whether the property is null.
			/// </summary>
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				if ( collectionIndex == MSISDNPropertyDescriptor.CollectionIndex )
				{
					// The MSISDN collection holds at most one expression. It counts as empty
					// exactly when MSISDN is null, so once an expression is set the method returns
					// false.
					return MSISDN == null;
				}
				else
				{
					return base.ChildCollectionIsEmpty(collectionIndex);
				}
			}
			/// <summary>
			/// Exposes the expression read by the MSISDN collection members above, taken directly
			/// from _msisdn. There is no setter in this code, so the value changes only through
			/// whatever writes that field.
			/// </summary>
			public AbstractExpression MSISDN
			{
				get
				{
					return _msisdn;
				}
			}
		}
	}
}
