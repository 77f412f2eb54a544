/*
 * Answers, for one type argument, which child collections of an OnDeliveryReport action can hold
 * elements of that type, and returns them as a lazily produced sequence of collection metadata. A
 * single generic iterator compares typeof(Type) against a fixed list of classes and interfaces by
 * exact equality. It yields the metadata listed in the matching branch, in that branch's order,
 * and then stops. A type not in the list yields nothing and is passed to
 * CheckIfTypeIsInTypesForESpaceElementSelector. The using static directive lets members and nested
 * types of Flows be named here without qualification.
 */
using static global::ServiceStudio.Model.Flows;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model {
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public static partial class SystemActions {
        #region ESpaceElementSelector -> Action Definitions
        public sealed partial class OnDeliveryReport : AbstractSystemServerAction {
            /// <summary>
            /// Maps the type argument to the collections to search for children of that type.
            /// Because the body uses yield, nothing runs when the method is called. Each
            /// comparison, and the fallback check, runs only when the caller first calls MoveNext
            /// on the returned enumerator. Matching is by type identity, not assignability. For
            /// example, a subclass of AbstractNode that is not itself listed does not hit the
            /// AbstractNode branch and reaches the final else. The attribute makes the debugger
            /// step over this body.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // For GetCollectionsThatMayHaveChildrenOfType<AbstractAttribute>() this first test
                // is true, so the sequence holds exactly one item, the structures metadata, and no
                // other comparison is evaluated.
                if (typeof(Type) == typeof(AbstractAttribute)) {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    // Ends the sequence at once, so this branch always yields exactly one item
                    // however far the caller enumerates.
                    yield break;
                } else if (typeof(Type) == typeof(AbstractNamedRecord)) {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(AbstractNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(AbstractQueryRecord)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(AbstractRecord)) {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(AbstractSerializableType)) {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(AbstractStructure)) {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(AbstractStructureAttribute)) {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(AbstractType)) {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(AbstractURLSerializableType)) {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(AbstractVariable)) {
                    // The local variables metadata is reached through AbstractStandaloneActionFlow
                    // instead of being named from this class's own hierarchy.
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Argument)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Assignment)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(AttributeReference)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(AttributeSort)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(DataSource)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Filter)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(AbstractPreparationFlow)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IDataSource)) {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IDestination)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IDownloadAndOpenTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IIfWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IInlineExpressionWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IInputOrOutputParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IInputParametersConsumer)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IInputParametersProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    // StructuresCollectionMetadata is named here without the AbstractSystemAction
                    // qualifier used elsewhere and resolves through ordinary member lookup from
                    // this nested class.
                    yield return StructuresCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return StructuresCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return StructuresCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IObjectWithDestinationProperty)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IObjectWithLicensedCache)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return StructuresCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return StructuresCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IObjectWithTypeConversions)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return StructuresCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IObjectWithWritableLabel)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IObjectWithWritableName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return StructuresCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IRecordCompositeWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType)) {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return StructuresCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IReferenceableElement)) {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IRefreshQueryTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(ITableOperation)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(ITestableObject)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(ITypeSuggestionsProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(IWatchable)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Model.JoinCondition)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Links.Condition)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                    // From here to Nodes.Switch, each concrete node kind yields both node
                    // collections, not-shown first, except QueueBulkSMS.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.Assign)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.DataSet)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.End)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.If)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.RaiseError)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Nodes.Switch)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(SimpleQueryRecord)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                } else {
                    // Receives the runtime Type of the type argument and runs during the first
                    // MoveNext. Because nothing is yielded here, an unlisted type gives an empty
                    // sequence unless this call ends enumeration with an exception.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
        #endregion
    }
}
