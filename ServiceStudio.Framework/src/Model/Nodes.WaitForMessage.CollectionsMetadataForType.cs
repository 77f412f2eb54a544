/*
 * Returns, for a compile-time element type, the WaitForMessage node's collection metadata entries
 * tied to that type, as a lazily evaluated sequence. The one method compares the type argument
 * with a fixed list of model classes and interfaces by exact type equality. On a match it yields
 * some of the static metadata fields in a set order, then stops. Those fields are declared
 * elsewhere on this partial class and are only read here. If no listed type matches, the type is
 * passed to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector and nothing is yielded.
 */
using System.Collections.Generic;

using ServiceStudio.Model.Interfaces;


namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class WaitForMessage : AbstractNode, IServerScreenFlowNode, ISMSDestinationWithUrl
        {
            /// <summary>
            /// This is an iterator method, so calling it runs none of the checks below. They run on
            /// the first MoveNext of the returned enumerator, and again each time a new enumeration
            /// starts, including the fallback call at the end. The type parameter is named Type, so
            /// inside this method typeof(Type) means the caller's type argument, not System.Type.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetCollectionsMetadataForType<Type>()
            {
                // Every test uses == on Type objects, so matching is by exact type. A class
                // deriving from AbstractNode, or a type that merely implements one of the listed
                // interfaces, does not match unless that exact type has its own branch. The first
                // matching branch decides the output. Each branch ends in yield break, so the
                // final fallback call is reached only when nothing matched.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // Callers see entries in the order of the yields within a branch. Most
                    // branches yield Preparation before ScreenActions, but several put
                    // ScreenActions first (AbstractVariable, IDestination,
                    // IInputParametersProvider, IParameter, among others), so position in the
                    // result is not the same across types.
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                // AbstractQueryRecord is tested apart from SimpleQueryRecord, which is listed in
                // the grouped node condition further down; both yield the same two entries in the
                // same order.
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                // Worked example: enumerating GetCollectionsMetadataForType<AbstractVariable>()
                // fails the AbstractNode and AbstractQueryRecord tests, matches here, and yields
                // four entries in the order below before yield break ends the sequence.
                // IObjectWithDefaultValue, IObjectWithWritableName and IReferedByName yield these
                // same four in this same order.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                // Argument yields the same three entries in the same order as
                // IInputParametersConsumer, IObjectWithDestinationProperty and
                // IObjectWithTypeConversions. These are the three-entry branches that begin with
                // the SMS patterns collection.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return SMSPatternsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Assignment))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(DataSource))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Filter))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                // The preparation-flow type yields both flow collections, while the
                // screen-action-flow type just below yields only one.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                // Only the ScreenActions entry is yielded here, with no Preparation entry, unlike
                // the AbstractPreparationFlow branch above.
                if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IAction))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                // IDestination and IDownloadAndOpenTarget yield ScreenActions before Preparation,
                // the reverse of the order used by the AbstractNode branch for the same two
                // collections.
                if (typeof(Type) == typeof(IDestination))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                // IInputOrOutputParameter, IInputParameter, IParameter and
                // Variables.AbstractInputParameter all yield the same three entries:
                // InputParameters, ScreenActions, Preparation. Unlike the four-entry variable
                // branches, none of them yields a LocalVariables entry.
                if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return SMSPatternsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }

                // IIntermediateObject yields the longest sequence, eight entries, and is the only
                // branch that yields MetadataCollectionMetadata.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return SMSPatternsCollectionMetadata;
                    yield return PermissionsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                // IObjectWithChangeTracking yields the same four collections as AbstractVariable,
                // but with Preparation before ScreenActions. IObjectWithTypeProperty,
                // ITreeElementWithTypeHierarchyRoot and IWatchable use this exact order too.
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return SMSPatternsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                // IObjectWithMetadata yields seven entries. Compared with IIntermediateObject, it
                // leaves out MetadataCollectionMetadata, starts with Links and ends with
                // SMSPatterns and Permissions, so the two results hold mostly the same collections
                // in a different order.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return SMSPatternsCollectionMetadata;
                    yield return PermissionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return SMSPatternsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return SMSPatternsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }

                // IReferenceableElement yields four entries. It includes InputParameters and
                // SMSPatterns but no LocalVariables entry, a combination no other branch yields.
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return SMSPatternsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                // Matching is on the requested type only. ISMSDestination yields just the
                // ScreenActions entry, whatever interfaces WaitForMessage itself implements.
                if (typeof(Type) == typeof(ISMSDestination))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ITableOperation))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWidget))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                // Links.Navigation is the only branch that yields the links collection alone.
                // Links.Condition, just above, yields Preparation and ScreenActions instead.
                if (typeof(Type) == typeof(Links.Navigation))
                {
                    yield return LinksCollectionMetadata;
                    yield break;
                }

                // This single condition groups node classes, abstract and concrete, plus
                // SimpleQueryRecord, all of which yield Preparation then ScreenActions. Since base
                // classes are not checked, a node type not named here reaches the fallback at the
                // end, even one deriving from a listed class, and yields nothing.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode) || typeof(Type) == typeof(Nodes.AbstractDataSet)
                    || typeof(Type) == typeof(Nodes.AbstractExecuteAction) || typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)
                    || typeof(Type) == typeof(Nodes.AbstractQuery) || typeof(Type) == typeof(Nodes.AbstractSMSContentNode)
                    || typeof(Type) == typeof(Nodes.AbstractWebContentNode) || typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)
                    || typeof(Type) == typeof(Nodes.AdvancedQuery) || typeof(Type) == typeof(Nodes.Assign) || typeof(Type) == typeof(Nodes.Comment)
                    || typeof(Type) == typeof(Nodes.DataSet) || typeof(Type) == typeof(Nodes.End) || typeof(Type) == typeof(Nodes.ErrorHandler)
                    || typeof(Type) == typeof(Nodes.ExcelToRecordList) || typeof(Type) == typeof(Nodes.ForEach) || typeof(Type) == typeof(Nodes.If)
                    || typeof(Type) == typeof(Nodes.JSONDeserialize) || typeof(Type) == typeof(Nodes.JSONSerialize) || typeof(Type) == typeof(Nodes.QueueBulkSMS)
                    || typeof(Type) == typeof(Nodes.QueueInteractiveSMS) || typeof(Type) == typeof(Nodes.RaiseError) || typeof(Type) == typeof(Nodes.RecordListToExcel)
                    || typeof(Type) == typeof(Nodes.SimpleQuery) || typeof(Type) == typeof(Nodes.SMSDestination) || typeof(Type) == typeof(Nodes.Start)
                    || typeof(Type) == typeof(Nodes.Switch) || typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                // SMSPattern yields exactly one entry, the SMS patterns collection.
                if (typeof(Type) == typeof(SMSPattern))
                {
                    yield return SMSPatternsCollectionMetadata;
                    yield break;
                }

                // This branch matches only the exact abstract class
                // Variables.AbstractInputParameter. A concrete subclass not listed elsewhere goes
                // to the fallback rather than yielding these three entries.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }

                // Unlike the input-parameter types above, the query-parameter types yield no
                // InputParameters entry, only Preparation then ScreenActions.
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter) || typeof(Type) == typeof(Variables.AdvancedQueryParameter)
                    || typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }

                // Reached only when no branch matched. The unmatched type is handed to this check.
                // If the call returns normally, the iterator then ends, so the caller gets an
                // empty sequence.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
