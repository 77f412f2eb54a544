/*
 * Declares which of the OnDeliveryReport action's element collections can hold a model element of
 * a requested type. A single generic iterator compares its type argument against a fixed list of
 * model classes and interfaces. For a match it yields collection metadata objects taken from
 * AbstractFlow, AbstractStandaloneActionFlow and AbstractSystemAction, in a fixed order per type.
 * No state is kept between calls, so each enumeration runs the comparisons again from the top. A
 * type argument not in the list is passed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, after which the sequence ends
 * without having yielded anything. The static import of Flows lets its nested types and static
 * members be named here without qualification.
 */
using static ServiceStudio.Model.Flows;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    static public partial class SystemActions
    {
        [SystemServerActionModel("OnDeliveryReport", ViewIconType.ProvidedExternalActionBlock, MetaDescription = SystemActionsModel.OnDeliveryReportDescription)]
        public sealed partial class OnDeliveryReport : AbstractSystemServerAction
        {
            /// <summary>
            /// Returns the collections of this action where an element of type Type may be found.
            /// Inside this method Type is the generic parameter and not System.Type, so
            /// typeof(Type) gives whatever type argument the caller supplied. The attribute links
            /// this selector to the Option property and to
            /// OptionParameterConditionalElementSelectorType, as written in its arguments. Because
            /// the body uses yield, none of it runs when the method is called. It runs only when
            /// the result is enumerated, and each new enumeration repeats every check.
            /// </summary>
            [ESpaceElementSelector(PropertyWhenInUse = nameof(Option) , ValueWhenTrue = ConditionalElementSelectorType.OptionParameterConditionalElementSelectorType)]
            public static IEnumerable<CollectionMetadata> OptionParameterProperty<Type>()
            {
                // Matching is by exact type identity, not assignability. A subclass of
                // AbstractAttribute that is not listed itself skips this branch and falls through
                // to the end. Every branch finishes with yield break so that only its own
                // collections are produced. Without it, enumeration would go on into the later
                // checks and finally reach the fallback call at the bottom.
                if (typeof(Type) == typeof(AbstractAttribute)) { yield return AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                // AbstractNamedRecord, like AbstractAttribute above, gives a one-item sequence
                // holding only the Structures collection.
                if (typeof(Type) == typeof(AbstractNamedRecord)) { yield return AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                // AbstractNode yields both node collections, with the ones shown in the tree
                // first. AbstractQueryRecord on the next line yields the same two in reverse
                // order, so a consumer that reads only the first item gets a different collection
                // for each of the two types.
                if (typeof(Type) == typeof(AbstractNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractQueryRecord)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // AbstractRecord and the serializable, structure and type cases that follow all
                // map to Structures alone, one item each.
                if (typeof(Type) == typeof(AbstractRecord)) { yield return AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractSerializableType)) { yield return AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractStructure)) { yield return AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractStructureAttribute)) { yield return AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractType)) { yield return AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractURLSerializableType)) { yield return AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                // AbstractVariable yields five items in this order: local variables, input
                // parameters, output parameters, shown nodes, not-shown nodes. It is the only case
                // outside the Interfaces namespace that includes LocalVariablesCollectionMetadata.
                if (typeof(Type) == typeof(AbstractVariable)) { yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return AbstractSystemAction.InputParametersCollectionMetadata; yield return AbstractSystemAction.OutputParametersCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // AbstractWidget maps only to the shown-in-tree node collection, as do the
                // widget-related interface cases further down.
                if (typeof(Type) == typeof(AbstractWidget)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // Argument yields both node collections with the shown one first. Assignment and
                // the data-source and filter cases that follow yield the not-shown one first. The
                // order given here is the order consumers enumerate.
                if (typeof(Type) == typeof(Argument)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Assignment)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AttributeReference)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AttributeSort)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(DataSetOperations.AddSource)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // The DataSource class yields both node collections. This stays separate from the
                // IDataSource interface below, which yields Structures, because matching is by
                // exact type.
                if (typeof(Type) == typeof(DataSource)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Filter)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // AbstractPreparationFlow gives a single item, the shown-in-tree node collection.
                if (typeof(Type) == typeof(AbstractPreparationFlow)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // Interfaces are compared the same way: typeof(Type) must be the interface itself.
                // A class that implements IAction therefore does not match this line unless that
                // class is listed in its own right.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // IDataSource maps to Structures only, unlike the DataSource class above.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource)) { yield return AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // IDownloadAndOpenTarget yields shown then not-shown nodes, the reverse of
                // IDestination on the line above.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // IInputOrOutputParameter yields four items: input parameters, output parameters,
                // shown nodes, then not-shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) { yield return AbstractSystemAction.InputParametersCollectionMetadata; yield return AbstractSystemAction.OutputParametersCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // IInputParameter omits output parameters and yields three items. Compare
                // Variables.AbstractInputParameter near the end, which yields two and leaves out
                // the not-shown node collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) { yield return AbstractSystemAction.InputParametersCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // IIntermediateObject gives the longest result, seven items, and is the only case
                // that yields MetadataCollectionMetadata. Enumerating the result for this type and
                // counting gives 7, starting with the Metadata collection and ending with the
                // not-shown node collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) { yield return AbstractFlow.MetadataCollectionMetadata; yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return AbstractSystemAction.InputParametersCollectionMetadata; yield return AbstractSystemAction.OutputParametersCollectionMetadata; yield return AbstractSystemAction.StructuresCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // IObjectWithChangeTracking yields six items: both node collections, shown first,
                // then local variables, input parameters, output parameters and structures.
                // IObjectWithMetadata, IObjectWithPropertiesReferedByName, IObjectWithWritableName
                // and IReferedByName use exactly this six-item order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return AbstractSystemAction.InputParametersCollectionMetadata; yield return AbstractSystemAction.OutputParametersCollectionMetadata; yield return AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                // IObjectWithDefaultValue yields five items. It starts with local variables and
                // leaves out the not-shown node collection entirely.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) { yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return AbstractSystemAction.InputParametersCollectionMetadata; yield return AbstractSystemAction.OutputParametersCollectionMetadata; yield return AbstractSystemAction.StructuresCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // IObjectWithLicensedCache yields the two node collections with the shown one
                // first, the opposite of IObjectWithDestinationProperty on the line above.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return AbstractSystemAction.InputParametersCollectionMetadata; yield return AbstractSystemAction.OutputParametersCollectionMetadata; yield return AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return AbstractSystemAction.InputParametersCollectionMetadata; yield return AbstractSystemAction.OutputParametersCollectionMetadata; yield return AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // IObjectWithTypeProperty also yields six items, but it begins with the not-shown
                // node collection and puts the shown one last, after structures.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return AbstractSystemAction.InputParametersCollectionMetadata; yield return AbstractSystemAction.OutputParametersCollectionMetadata; yield return AbstractSystemAction.StructuresCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return AbstractSystemAction.InputParametersCollectionMetadata; yield return AbstractSystemAction.OutputParametersCollectionMetadata; yield return AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                // IParameter yields the same four items in the same order as
                // IInputOrOutputParameter. IReferenceableElement below does too.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) { yield return AbstractSystemAction.InputParametersCollectionMetadata; yield return AbstractSystemAction.OutputParametersCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // IRecordType maps to Structures only, like the record and structure classes at
                // the top.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType)) { yield return AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return AbstractSystemAction.InputParametersCollectionMetadata; yield return AbstractSystemAction.OutputParametersCollectionMetadata; yield return AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) { yield return AbstractSystemAction.InputParametersCollectionMetadata; yield return AbstractSystemAction.OutputParametersCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // ITableOperation yields not-shown nodes first, while ITestableObject on the next
                // line yields shown nodes first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // ITreeElementWithTypeHierarchyRoot yields five items: both node collections,
                // local variables, input parameters and output parameters, without structures.
                // IWatchable below yields the same five in the same order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return AbstractSystemAction.InputParametersCollectionMetadata; yield return AbstractSystemAction.OutputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return AbstractSystemAction.InputParametersCollectionMetadata; yield return AbstractSystemAction.OutputParametersCollectionMetadata; yield break; }
                // IWidget, like the other widget interfaces, maps only to the shown-in-tree node
                // collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // JoinCondition and Links.Condition both yield the not-shown node collection
                // before the shown one.
                if (typeof(Type) == typeof(JoinCondition)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Links.Condition)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // The content-node base types in Nodes yield only the shown-in-tree node
                // collection. These are AbstractContentNode, AbstractSMSContentNode,
                // AbstractWebContentNode and AbstractWebInteractiveContentNode.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // AbstractDataSet and AbstractQuery yield the shown node collection first.
                // Nodes.DataSet, further down, yields the same two the other way round.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // AbstractExecuteAction and AbstractGoToDestinationNode yield not-shown nodes
                // first.
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractQuery)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // Every concrete node type from AdvancedQuery through Switch yields the not-shown
                // collection first and the shown one second, with QueueBulkSMS as the only
                // exception.
                if (typeof(Type) == typeof(Nodes.AdvancedQuery)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.Assign)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.Comment)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.DataSet)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.End)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.ErrorHandler)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.ForEach)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.If)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.JSONSerialize)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // QueueBulkSMS yields only the shown node collection, one item.
                // QueueInteractiveSMS on the next line yields two.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.RaiseError)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.SimpleQuery)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.Start)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.Switch)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // SimpleQueryRecord yields not-shown then shown nodes, which reverses the order
                // used for AbstractQueryRecord near the top.
                if (typeof(Type) == typeof(SimpleQueryRecord)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // Variables.AbstractInputParameter yields two items, input parameters and then
                // shown nodes, with no not-shown node collection.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter)) { yield return AbstractSystemAction.InputParametersCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // Variables.AbstractOutputParameter yields one item. Enumerating
                // OptionParameterProperty<Variables.AbstractOutputParameter>() gives just
                // OutputParametersCollectionMetadata.
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) { yield return AbstractSystemAction.OutputParametersCollectionMetadata; yield break; }
                // The query parameter types, abstract and concrete, all yield not-shown nodes
                // followed by shown nodes.
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // Reached only when no branch above matched, because every branch ends in yield
                // break. The unmatched type is handed to
                // CheckIfTypeIsInTypesForESpaceElementSelector. If that call returns, the iterator
                // finishes having yielded nothing, so a type argument such as string enumerates as
                // empty. Since the method is lazy, this call happens during the caller's
                // enumeration, not at the moment the method is called.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
