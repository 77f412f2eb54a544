/*
 * Answers, for a type argument, which collection metadata entries of a custom action flow may hold
 * elements of that type, and returns them as a lazily produced sequence. The single method is a
 * sealed override of the base flow's member. It runs a chain of exact type-equality tests, and the
 * first branch that matches yields its entries in a fixed order and then ends the sequence.
 * Entries come from static members of Model.AbstractFlow and AbstractStandaloneActionFlow, or from
 * members this class reaches unqualified, and the method itself writes no state. A type with no
 * branch falls through to CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing.
 */
namespace ServiceStudio.Model
{
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Internal;
using BridaNia.Model.Logic;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
public static partial class Flows
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Sam: Generated Code")]
    public partial class CustomActionFlow : AbstractCustomActionFlow
    {
        #region Methods related to Collections and its descendants
        #pragma warning disable processedForBridaNiaNamespace, volatileDoesNotExist, clsCompliant
        /// <summary>
        /// The SuppressMessage attributes only silence code-analysis rules, and DebuggerNonUserCode
        /// makes the debugger step over this method by default. None of them changes which entries
        /// the method returns.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Dana: Following BridaNia interfaces")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Sam: Generated Code")]
        [System.Diagnostics.DebuggerNonUserCode]
        public
            sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            #pragma warning restore processedForBridaNiaNamespace, volatileDoesNotExist, clsCompliant
            // Each test compares the exact type argument with one listed type using ==, not
            // IsAssignableFrom. A subclass or an implementing class is therefore not caught by its
            // base's branch: asking for a concrete node class that is not listed skips the
            // AbstractNode branch and reaches the final check. Here `Type` is the generic
            // parameter, so typeof(Type) is the closed argument and not System.Type.
            if (typeof(Type) == typeof(AbstractNode))
            {
                // For AbstractNode both node collections are reported with NodesShownInESpaceTree
                // first. A caller that stops after the first item only ever sees that one.
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                // yield break ends the sequence, so the later tests and the final check never run
                // for a matched type. Without it, enumeration would go on through every remaining
                // test and call the final check for a type that was already handled.
                yield break;
            }
            if (typeof(Type) == typeof(AbstractQueryRecord))
            {
                // Gives the same two entries as AbstractNode, but NodesNotShownInESpaceTree comes
                // first. The set is equal and only the order differs, which matters to callers
                // that stop early or depend on position.
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractVariable))
            {
                // Trace for AbstractVariable: five items, namely LocalVariables from
                // AbstractStandaloneActionFlow, then this flow's input and output parameter
                // entries, then both node collections.
                yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractWidget))
            {
                // AbstractWidget is reported only under NodesShownInESpaceTree, so the not-shown
                // node collection is never offered for widgets.
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Argument))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Assignment))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AttributeReference))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AttributeSort))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(CustomProperty))
            {
                // CustomProperty yields custom properties plus both parameter entries but neither
                // node collection. A lookup for this type never reaches flow nodes through this
                // method.
                yield return CustomPropertiesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(DataSetOperations.AddSource))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(DataSource))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ExtendedProperty))
            {
                // ExtendedProperty maps to a single-item sequence containing only the extended
                // properties entry.
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Filter))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
            {
                // A single-item sequence, like the widget branches.
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
            {
                // From here the interface branches match only when the interface itself is the
                // type argument, as in GetCollectionsThatMayHaveChildrenOfType<IAction>(). A class
                // that implements the interface does not match.
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
            {
                // ICustomObject yields only the two parameter entries and no node collection.
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
            {
                // Shown-in-tree comes first here, while the IDestination branch just above lists
                // the same two entries the other way round.
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
            {
                // Gives input, output, then both node collections. IParameter below repeats this
                // exact list in the same order, and IInputParameter drops the output entry.
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
            {
                // Three items. The IInputParameter alias among the usings names this same
                // interface, so both spellings reach this branch.
                yield return InputParametersCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                // IIntermediateObject has the widest list, eight items, covering every entry named
                // in this method. It is the only branch that yields MetadataCollectionMetadata.
                yield return MetadataCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
            {
                // This branch gives a single item, the extended properties entry, the same as the
                // ExtendedProperty branch.
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
            {
                // Five items: the node collections first, then local variables, input and output.
                // The set is the same as for AbstractVariable, but the order differs.
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
            {
                // Four items. Shown-in-tree is included but not NodesNotShownInESpaceTree, unlike
                // the five-item lists around it.
                yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                // Seven items: every entry except MetadataCollectionMetadata itself, which only
                // the IIntermediateObject branch yields.
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                // Six items, the IObjectWithMetadata list without the extended properties entry.
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
            {
                // Five items, starting with NodesNotShownInESpaceTree and ending with
                // NodesShownInESpaceTree, with the variable and parameter entries between them.
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
            {
                // The same five items in the same order as IObjectWithChangeTracking,
                // IReferedByName, ITreeElementWithTypeHierarchyRoot and IWatchable. Each branch
                // lists its items separately, so changing one list does not change the others.
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
            {
                // Six items: every entry except MetadataCollectionMetadata and the local variables
                // entry.
                yield return CustomPropertiesCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
            {
                // IWidget gets only the shown-in-tree collection, like AbstractWidget and the
                // composite, HTML element, if, inline-expression and record widget interfaces
                // above.
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(JoinCondition))
            {
                // From here on the branches test concrete or abstract classes rather than
                // interfaces. Most of them list NodesNotShownInESpaceTree first.
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Links.Condition))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractContentNode))
            {
                // This content node type and the SMS, web and web interactive content node types
                // below each yield only the shown-in-tree collection.
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractDataSet))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractQuery))
            {
                // Nodes.AbstractQuery lists shown-in-tree first, while the Nodes.AdvancedQuery and
                // Nodes.SimpleQuery branches below list NodesNotShownInESpaceTree first.
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
            {
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AdvancedQuery))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.Assign))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.Comment))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.DataSet))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.End))
            {
                // Nodes.End, like Start, ErrorHandler, RaiseError and the other plain node classes
                // here, yields both node collections with not-shown first.
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.ErrorHandler))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.ForEach))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.If))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.JSONDeserialize))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.JSONSerialize))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
            {
                // Nodes.QueueBulkSMS yields only shown-in-tree, while Nodes.QueueInteractiveSMS
                // just below yields both node collections. Each type is answered by its own
                // branch, and branches share nothing.
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.RaiseError))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.RecordListToExcel))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.SimpleQuery))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.Start))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.Switch))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(SimpleQueryRecord))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                // Two items, input and shown-in-tree. This is one fewer than the IInputParameter
                // branch, which also gives NodesNotShownInESpaceTree.
                yield return InputParametersCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
                // A single item, the output parameter entry. A caller asking for
                // Variables.AbstractOutputParameter searches no node collection at all.
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
            {
                // The query parameter types use only the two node collections and never the input
                // or output parameter entries.
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
            {
                yield return Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            // Reached only when no test matched. typeof(Type) is passed to
            // CheckIfTypeIsInTypesForESpaceElementSelector, and any value it returns is discarded;
            // if it returns normally, the sequence ends having yielded nothing. Because the method
            // is an iterator, this call runs on the first MoveNext rather than when the method is
            // invoked, and again on each new enumeration. An exception from it surfaces inside the
            // caller's loop.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        #endregion
    }
}
}
