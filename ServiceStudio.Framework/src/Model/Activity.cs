/*
 * Defines an activity flow in the model. It reports one shared kind object, exposes its parent as
 * a process activity node, and routes actions and visitors to the overloads for its own type, so
 * callers get handling specific to that type without casting. Its largest part answers a question
 * about element types: for a given type, which of this flow's child collections may contain such
 * elements, and in what order a search should visit them. That answer is a lazy sequence chosen by
 * exact matches against the generic argument. The only state it reads is the parent link and the
 * collection metadata members named in each branch.
 */
namespace ServiceStudio.Model
{
    using System;using System.Collections;
    using System.Collections.Generic;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.WeakReferences;
    using BridaNia.Model.Implementation;
    using ServiceStudio.ExpressionParser;
	using static ServiceStudio.Model.Variables;

    using static Model.Flows;

    public static partial class Flows
    {
        public sealed partial class Activity : AbstractActivityNodeAction
        {
            /// <summary>
            /// Always returns the shared singleton for Activity.Kind, so all instances of this
            /// sealed class report the same kind object.
            /// </summary>
            public sealed override AbstractActivityNodeActionKind AbstractActivityNodeActionKind { get { return Flows.AbstractActivityNodeActionKind<Flows.Activity.Kind>.Instance; } }
            
            /// <summary>
            /// Hides the base Parent with a typed view. The cast throws InvalidCastException if the
            /// parent is not a ProcessNodes.Activity, and a null parent passes through as null.
            /// </summary>
            public new ProcessNodes.Activity Parent { get { return (ProcessNodes.Activity)GetParent(); } }

            /// <summary>
            /// Passes the typed parent and this flow to the action, so the action runs with both in
            /// scope.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                // Parent is read through GetParent and the cast each time Execute runs, so a flow
                // whose parent is not a ProcessNodes.Activity throws before the action sees
                // anything. The explicit type argument makes the action's generic code run with
                // Flows.Activity rather than a base type, even when the caller holds this flow
                // through a base reference.
                action.Execute<Flows.Activity>(this.Parent, this);
            }

            /// <summary>
            /// Exposes a self that allows callers to work with indentity
            /// It exploits the compiler for type verificatiton.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

            /// <summary>
            /// The recursive visitor gets the OnEnter overload for this exact type, and its result
            /// controls how the traversal goes on.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

            /// <summary>
            /// Pairs with CallOnEnterOfVisitor and calls the OnExit overload for this type.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            /// <summary>
            /// Lists which child collections of this flow may hold elements whose static type is
            /// exactly Type. The generic parameter is named Type, so typeof(Type) here means that
            /// parameter and not System.Type. Each test is an exact type comparison, so a subtype
            /// or interface that is not listed matches nothing, even when its base is listed.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Each branch yields its collections in a fixed order and then stops. Callers that
                // search in sequence see the first collection named first.
                if (typeof(Type) == typeof(AbstractNode)) 
                {
                    // Worked example: enumerating
                    // GetCollectionsThatMayHaveChildrenOfType<AbstractNode>() gives two items,
                    // shown nodes and then hidden nodes. A caller that takes only the first item
                    // never causes the second yield to run.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    // Every branch ends with yield break. Without it, control would fall through
                    // the remaining tests, none of which match, and reach the trailing type check
                    // at the end of the method, which otherwise runs only for unmatched types.
                    yield break;
                }

                // The same two node collections as for AbstractNode, but with the hidden
                // collection named first. The order differs from branch to branch, so keep each
                // branch as written.
                if (typeof(Type) == typeof(AbstractQueryRecord)) 
                {
                    // Because hidden nodes come first here, a first-match search over these
                    // collections finds an element in the hidden collection before one in the
                    // shown collection.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Variables may also sit in LocalVariables, which is listed ahead of both node
                // collections.
                if (typeof(Type) == typeof(AbstractVariable)) 
                {
                    // Worked example: with Type set to AbstractVariable, the sequence has three
                    // items in this order: LocalVariables, shown nodes, hidden nodes. A lookup
                    // that stops at its first hit never reads the later items.
                    yield return LocalVariablesCollectionMetadata; 
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Widgets are looked for only in the nodes shown in the tree.
                if (typeof(Type) == typeof(AbstractWidget)) 
                {
                    // A single yield means the hidden node collection and LocalVariables are never
                    // offered for AbstractWidget. Adding a line here widens where such widgets are
                    // searched.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Argument is matched only when it is the exact generic argument. A type derived
                // from Argument falls through every branch and yields an empty sequence.
                if (typeof(Type) == typeof(Argument)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Assignment, AttributeReference, AttributeSort, AddSource, DataSource and Filter
                // all share the order hidden nodes then shown nodes, so the hidden collection is
                // offered first for each of them.
                if (typeof(Type) == typeof(Assignment)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AttributeReference)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AttributeSort)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // AddSource is qualified by DataSetOperations, so this test compares against that
                // nested type only.
                if (typeof(Type) == typeof(DataSetOperations.AddSource)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(DataSource)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Filter)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Preparation flows are looked for only in the nodes shown in the tree.
                if (typeof(Type) == typeof(AbstractPreparationFlow)) 
                {
                    // As with widgets, the hidden node collection and LocalVariables are not
                    // offered for AbstractPreparationFlow, so elements of that exact type are
                    // searched for in the shown nodes alone.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IAction and the widget interfaces tested below are compared as interface types.
                // A class that implements IAction does not select this branch; only a call whose
                // Type is written as IAction does.
                if (typeof(Type) == typeof(IAction)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ICompositeWidget)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IDestination uses hidden then shown, while the IDownloadAndOpenTarget branch
                // just below uses shown then hidden. The two look alike but are ordered
                // differently.
                if (typeof(Type) == typeof(IDestination)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IDownloadAndOpenTarget)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IHtmlElementWidget, IIfWidget and IInlineExpressionWidget each yield the shown
                // nodes alone, one item per sequence.
                if (typeof(Type) == typeof(IHtmlElementWidget)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IIfWidget)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInlineExpressionWidget)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IInputOrOutputParameter, IInputParameter, IInputParametersConsumer and
                // IInputParametersProvider all give shown nodes first, then hidden nodes, with no
                // LocalVariables entry.
                if (typeof(Type) == typeof(IInputOrOutputParameter)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParameter)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParametersConsumer)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParametersProvider)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // This is the only branch that includes MetadataCollectionMetadata. It also
                // includes LocalVariables, so these four collections are the widest set any branch
                // returns.
                if (typeof(Type) == typeof(IIntermediateObject)) 
                {
                    // Worked example: with Type set to IIntermediateObject, the metadata
                    // collection is yielded first. A search that stops at its first hit looks
                    // there before any local variable or node.
                    yield return MetadataCollectionMetadata; 
                    yield return LocalVariablesCollectionMetadata; 
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // INodeWithFlowInNameUsedInReference yields only the shown nodes, so a caller
                // iterating for this type gets a sequence of exactly one item.
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IObjectWithCalculatedName uses hidden then shown, the same order as
                // IObjectWithDestinationProperty and IObjectWithWritableLabel further down.
                if (typeof(Type) == typeof(IObjectWithCalculatedName)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // LocalVariables comes last here, after both node collections. In the
                // IAbstractVariable-style branches above it comes first.
                if (typeof(Type) == typeof(IObjectWithChangeTracking)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }

                // Only LocalVariables and the shown nodes are listed. The hidden node collection
                // is not included for this type.
                if (typeof(Type) == typeof(IObjectWithDefaultValue)) 
                {
                    // For IObjectWithDefaultValue, LocalVariables is offered before any node
                    // collection, so an element in LocalVariables is reached before any node is
                    // visited.
                    yield return LocalVariablesCollectionMetadata; 
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithDestinationProperty)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IObjectWithLicensedCache and IObjectWithTypeConversions give two items, shown
                // then hidden, and never LocalVariables.
                if (typeof(Type) == typeof(IObjectWithLicensedCache)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IObjectWithMetadata lists three collections ending with LocalVariables. It does
                // not include the metadata collection, despite the similar name.
                if (typeof(Type) == typeof(IObjectWithMetadata)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata; 
                    yield break;
                }

                // IObjectWithPropertiesReferedByName shares its three-item order with
                // IObjectWithWritableName, IReferedByName, ITreeElementWithTypeHierarchyRoot and
                // IWatchable below: shown nodes, hidden nodes, LocalVariables.
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithTypeConversions)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // For this type, LocalVariables is placed between the two node collections.
                if (typeof(Type) == typeof(IObjectWithTypeProperty)) 
                {
                    // Worked example: with Type set to IObjectWithTypeProperty, the sequence is
                    // hidden nodes, LocalVariables, shown nodes, three items. Reordering these
                    // lines changes which collection a first-match search reaches first.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata; 
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableLabel)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableName)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata; 
                    yield break;
                }

                // IParameter, IReferenceableElement, IRefreshQueryTarget, ITestableObject and
                // ITypeSuggestionsProvider all give shown nodes first and then hidden nodes.
                if (typeof(Type) == typeof(IParameter)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IRecordCompositeWidget and IRecordListCompositeWidget are separate branches with
                // the same single item. Because each test is exact, neither covers the other, and
                // ICompositeWidget does not cover either.
                if (typeof(Type) == typeof(IRecordCompositeWidget)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IRecordListCompositeWidget)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferedByName)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata; 
                    yield break;
                }

                if (typeof(Type) == typeof(IReferenceableElement)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IRefreshQueryTarget)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // ITableOperation uses hidden then shown, unlike the surrounding interface
                // branches, which mostly put shown nodes first.
                if (typeof(Type) == typeof(ITableOperation)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ITestableObject)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata; 
                    yield break;
                }

                if (typeof(Type) == typeof(ITypeSuggestionsProvider)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWatchable)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata; 
                    yield break;
                }

                // IWidget yields only shown nodes. Asking with the exact type AbstractWidget gives
                // the same one-item answer from its own branch.
                if (typeof(Type) == typeof(IWidget)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(JoinCondition)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Condition is qualified by Links, so only that nested type is matched here. It
                // shares the hidden-then-shown order with JoinCondition above.
                if (typeof(Type) == typeof(Links.Condition)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Nodes.AbstractContentNode and the SMS, web and interactive web content node
                // types below list only shown nodes. Nodes.AbstractDataSet and Nodes.AbstractQuery
                // list both, with shown first.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractDataSet)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Nodes.AbstractExecuteAction and Nodes.AbstractGoToDestinationNode put hidden
                // nodes first. That is the opposite of Nodes.AbstractDataSet and
                // Nodes.AbstractQuery next to them.
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractQuery)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Every concrete node type from Nodes.AdvancedQuery through Nodes.Switch puts
                // hidden nodes first, except Nodes.QueueBulkSMS, which yields only shown nodes.
                if (typeof(Type) == typeof(Nodes.AdvancedQuery)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.Assign)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.Comment)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.DataSet)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Worked example: a call with Type set to Nodes.End yields hidden then shown, but
                // a call with Type set to AbstractNode yields shown then hidden. The same element
                // can therefore be reached in a different order depending on whether the caller
                // asks by its exact class or by the base node type.
                if (typeof(Type) == typeof(Nodes.End)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.ErrorHandler)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.ForEach)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Nodes.If and the IIfWidget interface are matched by different branches. This one
                // yields two collections, while IIfWidget yields only shown nodes.
                if (typeof(Type) == typeof(Nodes.If)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.JSONDeserialize)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.JSONSerialize)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // The bulk variant lists only the shown nodes, while QueueInteractiveSMS below
                // lists both node collections.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.RaiseError)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.RecordListToExcel)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Nodes.SimpleQuery and Nodes.AdvancedQuery are separate branches with the same
                // order. Neither is reached by asking for Nodes.AbstractQuery, whose branch puts
                // shown nodes first.
                if (typeof(Type) == typeof(Nodes.SimpleQuery)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Nodes.Start and Nodes.Switch follow the same two-item, hidden-first order as End
                // and the other flow control nodes above.
                if (typeof(Type) == typeof(Nodes.Start)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.Switch)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // SimpleQueryRecord uses the same order as AbstractQueryRecord at the top, but the
                // two are matched separately, so removing one branch does not let the other cover
                // its type.
                if (typeof(Type) == typeof(SimpleQueryRecord)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Only the shown nodes are listed, although the query parameter variants below
                // include both node collections.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter)) 
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // The abstract, advanced and simple query parameter types each have their own
                // branch with identical contents. Because the abstract branch does not match the
                // concrete types, all three must be kept in step if the order changes.
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // After this last branch, any unmatched Type reaches the trailing check with
                // nothing yielded. That check runs on the first MoveNext of the enumerator. A
                // caller that never enumerates never triggers it, and a caller that enumerates the
                // same result twice triggers it twice.
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) 
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // When no branch matches, nothing is yielded. This call is left to handle types
                // outside the list, and it runs only when the caller enumerates the results,
                // because the method is an iterator and runs lazily.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
