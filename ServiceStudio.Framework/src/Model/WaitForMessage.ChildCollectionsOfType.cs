/*
 * Tells callers which child collections of a WaitForMessage node can hold elements of a given
 * model type, and exposes those collections through undo-aware properties. Both generic methods
 * compare typeof(Type) against a fixed list of exact types and lazily yield CollectionMetadata
 * entries. GetCollectionsThatMayHaveChildrenOfType also counts elements nested inside the flows.
 * GetCollectionsThatMayHaveChildrenOfTypeDirectly counts only immediate members. Each of the seven
 * private property setters builds an undo operation from getter and setter delegates before it
 * overwrites the backing field. The SMSPatterns getter also loads its collection on demand.
 */
namespace ServiceStudio.Model
{
	using BridaNia.Model;
	using BridaNia.Model.Concurrency;
	using BridaNia.Model.Implementation;
	using BridaNia.Model.Implementation.Keys;
	using ServiceStudio.Import;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.Serialization;
	using static ServiceStudio.Undo.Operations;
	using ServiceStudio.WeakReferences;
	using System;
	using System.Collections.Generic;

	public static partial class Nodes
	{
		public sealed partial class WaitForMessage
		: AbstractNode, ISMSDestinationWithUrl, IServerScreenFlowNode, INodeWithPermissions
		{
			/// <summary>
			/// Yields every collection whose subtree may contain an element of Type. The test is
			/// exact type equality, so a subclass or an interface that is not listed falls to the
			/// final else and yields nothing. For example, Type = AbstractVariable yields
			/// InputParameters, LocalVariables, ScreenActions and then Preparation, while Type =
			/// Nodes.If yields only Preparation and ScreenActions. Because this is an iterator, no
			/// branch runs, including the else-branch check, until the caller starts enumerating.
			/// The order of entries differs from branch to branch, so a caller should not rely on
			/// one fixed order.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				// Nodes are reported only under the two flow collections, Preparation and
				// ScreenActions, and not under the Links collection.
				if (typeof(Type) == typeof(AbstractNode))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractQueryRecord))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractVariable))
				{
					// Variables can sit directly in InputParameters and LocalVariables, as the
					// Directly method also reports. They can also appear nested inside the screen
					// action and preparation flows, which is why four collections are yielded
					// here.
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return PreparationCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Argument))
				{
					// Argument is the first branch to add SMSPatterns alongside the two flow
					// collections. The same three collections, in the same order, come back for
					// IInputParametersConsumer, IObjectWithDestinationProperty and
					// IObjectWithTypeConversions.
					yield return SMSPatternsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Assignment))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AttributeReference))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AttributeSort))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(DataSetOperations.AddSource))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(DataSource))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Filter))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow))
				{
					// Unlike AbstractPreparationFlow just above, a screen action flow is looked
					// for only in ScreenActions, not in Preparation.
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
				{
					yield return ScreenActionsCollectionMetadata;
					yield return PreparationCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
				{
					yield return ScreenActionsCollectionMetadata;
					yield return PreparationCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return PreparationCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return PreparationCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
				{
					yield return SMSPatternsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
				{
					yield return ScreenActionsCollectionMetadata;
					yield return PreparationCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// This is the widest list in the method, with eight entries. It is the only
					// branch here that yields MetadataCollectionMetadata, besides reaching Links,
					// Permissions, SMSPatterns, both variable collections and both flow
					// collections.
					yield return SMSPatternsCollectionMetadata;
					yield return PermissionsCollectionMetadata;
					yield return MetadataCollectionMetadata;
					// Links is read through AbstractNode rather than through an unqualified name,
					// unlike the other metadata in this file.
					yield return AbstractNode.LinksCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return PreparationCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
				{
					yield return SMSPatternsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					// IObjectWithMetadata yields seven collections. MetadataCollectionMetadata is
					// not among them, even though Links and Permissions are.
					yield return AbstractNode.LinksCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return SMSPatternsCollectionMetadata;
					yield return PermissionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return SMSPatternsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
				{
					yield return SMSPatternsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return PreparationCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return PreparationCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return PreparationCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					yield return InputParametersCollectionMetadata;
					yield return SMSPatternsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISMSDestination))
				{
					// Only ScreenActions is searched for ISMSDestination, even though
					// WaitForMessage itself implements ISMSDestinationWithUrl. The node's own type
					// has no bearing on which children are looked up.
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(JoinCondition))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Links.Condition))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Links.Navigation))
				{
					// Navigation links are looked for only in the Links collection. Neither flow
					// is listed, so navigation elements nested in flows are not reported through
					// this node.
					yield return AbstractNode.LinksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractQuery))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Assign))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Comment))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.DataSet))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.End))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.ErrorHandler))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.ForEach))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.If))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.JSONSerialize))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.RaiseError))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.SimpleQuery))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.SMSDestination))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Start))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Switch))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(SimpleQueryRecord))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(SMSPattern))
				{
					// SMS patterns live only in SMSPatterns, and the Directly method gives the
					// same single answer.
					yield return SMSPatternsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return PreparationCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else
				{
					// Any type without a branch reaches this point, and the enumeration then ends
					// without yielding anything. The type is handed to the shared AbstractObject
					// check first.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}

			/// <summary>
			/// Yields only the collections whose immediate elements may be of Type, so nested flow
			/// contents are not counted. In every branch, the list is a subset of what
			/// GetCollectionsThatMayHaveChildrenOfType returns for the same type. For example,
			/// AbstractVariable yields InputParameters and LocalVariables here but four collections
			/// there. Node and widget types such as AbstractNode or Nodes.If have no branch here,
			/// so they fall through to the else and yield nothing. When a type is added to either
			/// method, this subset relation should still hold.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(AbstractVariable))
				{
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
				{
					// The preparation flow is a direct member only of Preparation. The broader
					// method also lists ScreenActions for this type, but that entry is not a
					// direct one.
					yield return PreparationCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow))
				{
					// Screen action flows are the direct members of ScreenActions, matching the
					// element type of that property.
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
				{
					// For IDestination, only ScreenActions counts as holding such elements
					// directly. The broader method also lists Preparation for this type.
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
				{
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
				{
					// For IInputParametersConsumer, only SMSPatterns is a direct holder. The two
					// flow collections from the broader method drop out here.
					yield return SMSPatternsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
				{
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// Three of the eight collections from the broader method remain as direct
					// holders here: SMSPatterns, Permissions and Metadata.
					yield return SMSPatternsCollectionMetadata;
					yield return PermissionsCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					// Change-tracked objects are direct members of all four listed collections.
					// This list is identical to the broader method's list for the same type.
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
				{
					yield return SMSPatternsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					// This list matches the broader method's IObjectWithMetadata branch in both
					// content and order, so every one of those seven collections holds such
					// elements directly.
					yield return AbstractNode.LinksCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return SMSPatternsCollectionMetadata;
					yield return PermissionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return SMSPatternsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					// Writable-name objects are direct members of both variable collections and of
					// ScreenActions. Preparation appears only in the broader method.
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					// For IReferenceableElement, InputParameters is the only direct holder,
					// although the broader method also lists SMSPatterns and the two flows.
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISMSDestination))
				{
					yield return ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Links.Navigation))
				{
					// Navigation links are direct members of Links. Both methods agree on this
					// single entry.
					yield return AbstractNode.LinksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(SMSPattern))
				{
					yield return SMSPatternsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
				{
					yield return InputParametersCollectionMetadata;
				}
				else
				{
					// Types without a branch yield nothing, after the same AbstractObject check
					// that ends the broader method.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}

			#region Generated Properties

			/// <summary>
			/// The getter returns the backing field as it is. Only code inside the class can
			/// replace the sequence, through the private setter.
			/// </summary>
			public ISSSequence<Variables.SerializableInputParameter> InputParameters
			{
				get
				{
					return this._inputParameters;
				}

				private set
				{
					// When the new value is equal to the current one under !=, no undo operation
					// is created and the field is left unchanged. Assigning the current collection
					// again is therefore a no-op.
					if (this._inputParameters != value)
					{
						//Operation Factory
						new global::ServiceStudio.Undo.OperationClasses.ChangeField<Nodes.WaitForMessage, ISSSequence<Variables.SerializableInputParameter>>(this, _inputParametersGetter, _inputParametersSetter);

						// The undo operation above is built before this assignment. Anything it
						// reads through the getter delegate at construction therefore still sees
						// the old sequence.
						this._inputParameters = value;
					}
				}
			}

			/// <summary>
			/// Follows the same get-and-guarded-set pattern as InputParameters, with its own getter
			/// and setter delegates passed to the undo operation.
			/// </summary>
			public ISSSequence<Variables.LocalVariable> LocalVariables
			{
				get
				{
					return this._localVariables;
				}

				private set
				{
					if (this._localVariables != value)
					{
						//Operation Factory
						new global::ServiceStudio.Undo.OperationClasses.ChangeField<Nodes.WaitForMessage, ISSSequence<Variables.LocalVariable>>(this, _localVariablesGetter, _localVariablesSetter);

						this._localVariables = value;
					}
				}
			}

			/// <summary>
			/// Preparation holds a single flow object, not a collection. The
			/// PreparationCollectionMetadata entries yielded by both methods above stand for this
			/// property.
			/// </summary>
			public Flows.NonQueueSMSPreparation Preparation
			{
				get
				{
					return this._preparation;
				}

				private set
				{
					if (this._preparation != value)
					{
						//Operation Factory
						new global::ServiceStudio.Undo.OperationClasses.ChangeField<Nodes.WaitForMessage, Flows.NonQueueSMSPreparation>(this, _preparationGetter, _preparationSetter);

						this._preparation = value;
					}
				}
			}

			/// <summary>
			/// The type is ISSCollection rather than the ISSSequence used by InputParameters,
			/// LocalVariables, SMSPatterns and Metadata.
			/// </summary>
			public ISSCollection<Flows.SMSScreenAction> ScreenActions
			{
				get
				{
					return this._screenActions;
				}

				private set
				{
					if (this._screenActions != value)
					{
						//Operation Factory
						new global::ServiceStudio.Undo.OperationClasses.ChangeField<Nodes.WaitForMessage, ISSCollection<Flows.SMSScreenAction>>(this, _screenActionsGetter, _screenActionsSetter);

						this._screenActions = value;
					}
				}
			}

			/// <summary>
			/// SMSPatterns is the only one of the seven properties whose getter loads its
			/// collection on demand, and whose setter records a cacheable-collection operation.
			/// </summary>
			public ISSSequence<SMSPattern> SMSPatterns
			{
				get
				{
					// The lambda, the collection index and the loaded flag, passed by ref so the
					// helper can update it, let the helper decide whether to load. This happens
					// before the field is read on the next line.
					this.EnsureCacheableCollectionIsLoaded(() => this._smsPatterns, CollectionIndex.SMSPatterns, ref this._smsPatternsIsLoaded);

					return this._smsPatterns;
				}

				private set
				{
					// The change operation receives CollectionIndex.SMSPatterns, the same index
					// the getter passes to the loader. Getter and setter therefore refer to the
					// same cached collection slot.
					if (this._smsPatterns != value)
					{
						//Operation Factory
						new global::ServiceStudio.Undo.OperationClasses.ChangeCacheableCollectionField<Nodes.WaitForMessage, ISSSequence<SMSPattern>>(this, _smsPatternsGetter, _smsPatternsSetter, CollectionIndex.SMSPatterns);

						this._smsPatterns = value;
					}
				}
			}

			/// <summary>
			/// Follows the same guarded-set pattern. The ChangeField operation is created before
			/// the permissions collection is replaced.
			/// </summary>
			public ISSCollection<Permission> Permissions
			{
				get
				{
					return this._permissions;
				}

				private set
				{
					if (this._permissions != value)
					{
						//Operation Factory
						new global::ServiceStudio.Undo.OperationClasses.ChangeField<Nodes.WaitForMessage, ISSCollection<Permission>>(this, _permissionsGetter, _permissionsSetter);

						this._permissions = value;
					}
				}
			}

			/// <summary>
			/// Metadata uses the same undo-aware setter. It is the collection that
			/// GetCollectionsThatMayHaveChildrenOfType names only for IIntermediateObject.
			/// </summary>
			public ISSSequence<AbstractMetadata> Metadata
			{
				get
				{
					return this._metadata;
				}

				private set
				{
					if (this._metadata != value)
					{
						//Operation Factory
						new global::ServiceStudio.Undo.OperationClasses.ChangeField<Nodes.WaitForMessage, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);

						this._metadata = value;
					}
				}
			}

			#endregion
		}
	}
}
