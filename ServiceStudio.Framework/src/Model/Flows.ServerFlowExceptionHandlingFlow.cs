/*
 * Answers, for one model type given as a type argument, which child collections of a server
 * exception-handling flow may contain objects of that type, as a sequence of collection metadata
 * entries. The one method is an iterator that compares the type argument against a fixed chain of
 * classes and interfaces. For the first match it yields one to four entries, in an order set
 * separately by each branch. Comparisons are by exact type identity, so subclasses and
 * implementers of a listed type do not match its branch. Any unmatched type yields nothing and is
 * passed to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and no branch runs until
 * the caller enumerates the result.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.Model.UI;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model {

    public static partial class Flows {

        public sealed partial class ServerFlowExceptionHandlingFlow : AbstractServerExceptionHandlingFlow {

            /// <summary>
            /// The type parameter is named Type, which shadows System.Type inside this method, so
            /// every typeof(Type) below means the caller's type argument. As a yield iterator the
            /// method returns at once and walks the chain only when enumerated, and enumerating the
            /// same result twice walks it twice.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2301:EmbeddableTypesInContainersRule", Justification = "Does not make sense in a pseudo-reflection interface. The problem in the code (argument passing) is addressed.")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2302:FlagServiceProvidersInContainerRule", Justification = "Does not make sense in a pseudo-reflection interface. The problem in the code (argument passing) is addressed.")]
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // Each condition tests typeof equality, not assignability.
                // GetCollectionsThatMayHaveChildrenOfType<AbstractNode>() yields the shown-in-tree
                // metadata and then the not-shown metadata, but a type derived from AbstractNode
                // that is not listed falls through to the final else. Because matching is by
                // identity, branch order does not change the result as long as no type is listed
                // twice.
                if (typeof(Type) == typeof(AbstractNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractQueryRecord)) {
                    // These are the same two collections as the AbstractNode branch, but the
                    // not-shown collection comes first, and many branches below use this reversed
                    // order. A caller that takes only the first element, for example via First(),
                    // gets a different collection here than for AbstractNode, so keep each
                    // branch's order when editing.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable)) {
                    // AbstractVariable is the first branch to include the local-variables
                    // collection, yielding three entries: local variables, then shown, then not
                    // shown. Types matched here are therefore reported as possible children of the
                    // flow locals as well as of either node collection.
                    yield return LocalVariablesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWidget)) {
                    // Widget-related types in this chain, such as AbstractWidget, IWidget and the
                    // composite, if, inline-expression and HTML element widget interfaces, yield
                    // only the shown-in-tree collection. Enumeration produces one element, and the
                    // not-shown and local-variable collections are never offered for them.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Assignment)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeReference)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeSort)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.DataSetOperations.AddSource)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSource)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Filter)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractPreparationFlow)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IAction)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ICompositeWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDestination)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDownloadAndOpenTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IHtmlElementWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIfWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInlineExpressionWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputOrOutputParameter)) {
                    // The parameter interfaces, meaning IInputOrOutputParameter, IInputParameter,
                    // IParameter and the input-parameter consumer and provider interfaces, each
                    // yield shown then not shown, two elements apiece.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParameter)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersConsumer)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject)) {
                    // IIntermediateObject is the widest branch and the only one that yields
                    // MetadataCollectionMetadata. It yields four entries in the order metadata,
                    // local variables, shown, not shown. Enumerating
                    // GetCollectionsThatMayHaveChildrenOfType<IIntermediateObject>() thus returns
                    // a sequence of length 4, the most any branch returns.
                    yield return MetadataCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                    // Here local variables come last, after both node collections, unlike the
                    // AbstractVariable branch where they come first. The metadata,
                    // referred-by-name, writable-name, type-hierarchy-root and watchable branches
                    // below follow this same shown, not shown, local order.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
                    // IObjectWithDefaultValue yields local variables and the shown collection
                    // only. The not-shown collection is not offered, so for this type the sequence
                    // has two elements.
                    yield return LocalVariablesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithLicensedCache)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }

                else if (typeof(Type) == typeof(IObjectWithTypeConversions)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
                    // IObjectWithTypeProperty uses a third ordering: not shown, local variables,
                    // shown. It is the only branch that places local variables between the two
                    // node collections.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableLabel)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IParameter)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRecordCompositeWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRecordListCompositeWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;


                }
                else if (typeof(Type) == typeof(IRefreshQueryTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITableOperation)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITestableObject)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }

                else if (typeof(Type) == typeof(ITypeSuggestionsProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWatchable)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWidget)) {
                    // IWidget here is the file's using alias for
                    // ServiceStudio.Model.Interfaces.IWidget, so this branch compares against
                    // exactly that interface regardless of what other imported namespaces contain.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(JoinCondition)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Links.Condition)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractDataSet)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractExecuteAction)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractGoToDestinationNode)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractQuery)) {
                    // AbstractQuery yields shown first, while the concrete AdvancedQuery and
                    // SimpleQuery branches below yield not shown first. Asking by the abstract
                    // type and by a concrete type therefore gives the same two collections in
                    // opposite orders.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractSMSContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWebContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWebInteractiveContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AdvancedQuery)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Assign)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Comment)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSet)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(End)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ErrorHandler)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ExcelToRecordList)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ForEach)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(JSONDeserialize)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(JSONSerialize)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(QueueBulkSMS)) {
                    // QueueBulkSMS yields just the shown collection, while QueueInteractiveSMS in
                    // the next branch yields both node collections. A bulk SMS type is therefore
                    // never reported as possibly living in the not-shown collection.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(QueueInteractiveSMS)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(RaiseError)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(RecordListToExcel)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(SimpleQuery)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Start)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(WebDestination)) {
                    // WebDestination is the only branch that yields solely the not-shown
                    // collection. For this type the shown-in-tree collection is never reported,
                    // and enumeration returns one element.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(SimpleQueryRecord)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractInputParameter)) {
                    // AbstractInputParameter yields only the shown collection, whereas
                    // IInputParameter above and the query parameter types that follow yield both
                    // node collections.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractQueryParameter)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AdvancedQueryParameter)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(SimpleQueryParameter)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else {
              
                    // This is reached for any type argument with no exact branch above, including
                    // subclasses of listed classes and implementers of listed interfaces. Nothing
                    // is yielded before or after this call, so if the check returns normally the
                    // caller receives an empty sequence. Whatever the check does happens only when
                    // the result is enumerated, not when the method is called.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
    }
}
