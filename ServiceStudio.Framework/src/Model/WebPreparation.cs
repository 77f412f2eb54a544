/*
 * Defines the web form of a preparation flow, whose parent must be an
 * AbstractWebInteractiveContentNode. Parent-dependent actions and visitors are sent to overloads
 * typed for WebPreparation, so callers get this concrete class rather than a base type. The
 * generic query answers which of the flow's child collections may hold nodes of a given type. It
 * compares the type argument to a fixed list and yields one to three collection metadata values in
 * a set order. A type not on the list falls through to
 * CheckIfTypeIsInTypesForESpaceElementSelector. The class adds no fields, so any state it works
 * with is inherited.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.Model.UI.Web;

namespace ServiceStudio.Model {
    public static partial class Flows {
        #region PreparationFlowForWeb

        public sealed partial class WebPreparation : AbstractScreenPreparationFlow, IPreparation {

            /// <summary>
            /// Hides the inherited Parent with a narrower type so callers get the web interactive
            /// content node without casting. The cast runs on every read: a parent of another type
            /// throws InvalidCastException, and a null parent comes back as null.
            /// </summary>
            public new AbstractWebInteractiveContentNode Parent {
                // DebuggerStepThrough makes the debugger step over this getter, so stepping into a
                // call that reads Parent goes straight to the caller's code.
                [DebuggerStepThrough]get {return (AbstractWebInteractiveContentNode)GetParent();}
            }

            /// <summary>
            /// Reads Parent before the action runs, so a parent of the wrong type raises the cast
            /// exception here and the action never starts. The action gets both the typed parent
            /// and this flow, and can act on the pair without looking the parent up itself.
            /// </summary>
            public override sealed void Execute(ParentDependentAction action) {
                action.Execute(Parent, this);
            }

            /// <summary>
            /// Double dispatch: because this has the static type WebPreparation, the compiler binds
            /// Visit to the most specific overload that takes this class. A visitor can therefore
            /// handle web preparations apart from other flows. DebuggerNonUserCode keeps the
            /// debugger from stopping in this plumbing.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) {
                visitor.Visit(this);
            }

            /// <summary>
            /// Hook for the recursive visitor when the walk enters this node. The VisitorResult
            /// from OnEnter is passed back to the caller unchanged, so the visitor decides what
            /// happens next, not this class. As with Accept, the typed call picks the OnEnter
            /// overload for WebPreparation.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Exit hook that pairs with CallOnEnterOfVisitor. OnExit returns nothing, so the
            /// visitor can only react here and cannot steer the walk. The call binds to the OnExit
            /// overload for WebPreparation, matching the one chosen on entry.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Lists the child collections where objects of type Type may be found, so a search can
            /// skip collections that cannot hold them. Each branch tests exact equality of
            /// typeof(Type), not assignability, so a subclass or interface missing from the list
            /// does not match its base's branch and reaches the final check. Each branch ends in
            /// yield break, so at most one branch yields. Being an iterator, the body runs only
            /// when the result is enumerated, not when the method is called.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // Example: enumerating GetCollectionsThatMayHaveChildrenOfType<AbstractNode>()
                // gives two items, NodesShownInESpaceTreeCollectionMetadata and then
                // NodesNotShownInESpaceTreeCollectionMetadata, and never reaches the final check.
                if (typeof(Type) == typeof(AbstractNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Same two collections as AbstractNode but in the opposite order: the not-shown
                // collection comes first. A caller that stops at its first hit will look there
                // first, so the order in each branch matters, not only which collections it names.
                if (typeof(Type) == typeof(AbstractQueryRecord)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractVariable)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Widgets are reported only in the collection of nodes shown in the tree. A search
                // for AbstractWidget never visits the not-shown collection, so a widget placed
                // there would not be found through this path.
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Arguments may be in either collection, shown collection first.
                if (typeof(Type) == typeof(Argument)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Assignment)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeReference)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeSort)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSource)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Filter)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Nested preparation flows are reported only in the shown collection, so a lookup
                // for this type yields a single item.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Actions, composite widgets and HTML element widgets each yield just the shown
                // collection, as the widget types above do.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Destinations are looked for in the not-shown collection first, then the shown
                // one.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Parameter-related interfaces, consumers and providers yield both collections,
                // shown first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The only branch with three items and the only one that yields
                // MetadataCollectionMetadata. For IIntermediateObject the enumeration gives
                // MetadataCollectionMetadata, then the shown collection, then the not-shown
                // collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Yields only the shown collection, so a node matching this interface is reported
                // there alone.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Objects with a calculated name are looked for in the not-shown collection first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Objects with a default value yield only the shown collection, while most other
                // IObjectWith interfaces in this list yield both.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Type-property, writable-label and destination-property objects start with the
                // not-shown collection. Writable-name objects, below, start with the shown one.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Record and record-list composite widgets yield only the shown collection, as the
                // other widget types do.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Table operations are looked for in the not-shown collection first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IWidget is matched on its own exact type. A concrete widget class used as Type
                // does not match this branch unless it is listed elsewhere.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Join conditions and link conditions yield not-shown first, like the
                // query-building types above them.
                if (typeof(Type) == typeof(JoinCondition)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Links.Condition)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Content node types (generic, SMS, web and web interactive) yield only the shown
                // collection.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Abstract data sets start with the shown collection, while the concrete
                // Nodes.DataSet below starts with the not-shown one. Because matching is exact,
                // the two types give the same collections in opposite orders.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Abstract queries put the shown collection first, while AdvancedQuery and
                // SimpleQuery put the not-shown collection first.
                if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Flow statement nodes such as Assign, Comment, End, If, ForEach and Switch yield
                // both collections, not-shown first.
                if (typeof(Type) == typeof(Nodes.Assign)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.DataSet)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // One of only two branches that yield just the not-shown collection, the other
                // being WebDestination. A Download is never looked for in the shown collection.
                if (typeof(Type) == typeof(Nodes.Download)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.End)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The Excel and JSON conversion nodes follow the same not-shown-then-shown order.
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // QueueBulkSMS yields only the shown collection, while QueueInteractiveSMS just
                // below yields both, not-shown first.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Raise-error and error-handler nodes are looked for in the not-shown collection
                // first.
                if (typeof(Type) == typeof(Nodes.RaiseError)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Start nodes, like End, yield both collections, not-shown first.
                if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The other branch that yields only the not-shown collection. Web destinations are
                // never reported in the shown collection.
                if (typeof(Type) == typeof(Nodes.WebDestination)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Simple query records start with the not-shown collection, like
                // AbstractQueryRecord.
                if (typeof(Type) == typeof(SimpleQueryRecord)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractInputParameter yields only the shown collection, while the
                // IInputParameter interface above yields both. The answer depends on whether the
                // abstract class or the interface is passed as Type.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The query parameter types (abstract, advanced and simple) yield not-shown first,
                // then shown.
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Reached only when no branch matched, since every matching branch ends in yield
                // break. At that point nothing has been yielded, so the sequence is empty unless
                // this call throws. The call runs only when a caller enumerates to the end, for
                // example through Any or a foreach, and not when the method itself is invoked.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        #endregion
    }
}
