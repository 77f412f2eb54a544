/*
 * Declares part of two model element classes nested in Flows: SMSFlow, an
 * AbstractServerScreenFlow, and SMSScreenAction, an AbstractScreenActionFlow that is also an
 * ISMSDestination. For a requested element type, SMSFlow reports which of its child collections
 * can hold such elements, either at any depth or as direct children, by comparing the type exactly
 * against fixed lists. It also lists its four child collections in a fixed order. Its constructors
 * that take a name run OnAfterInit under the object's write lock, while the key-only and
 * undo-deserialization constructors skip that step. SMSFlow builds its own scope entry and scope
 * cache objects, and SMSScreenAction hands parent-dependent actions and visitors back to overloads
 * typed for SMSScreenAction.
 */
#pragma warning disable 1591
#pragma warning disable CS0108, CS0114, CS0162, CS0169, CS0219, CS0618, CS0649, CS0693, CS0419
namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using ServiceStudio.Commands;
    using ServiceStudio.Import;
    using ServiceStudio.Model;
    using ServiceStudio.Serialization;
    using ServiceStudio.Telemetry;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Undo;
    using ServiceStudio.Model.Interfaces;
    using C5;
    using BridaNia.Communication.Identity;
    using BridaNia.FrameworkExtensions;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Scope;
    using ServiceStudio.Common;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.PluginAPI.Commands;

    public static partial class Flows {
        [SuppressMessageAttribute("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "type")]
        public sealed partial class SMSFlow : AbstractServerScreenFlow {
            /// <summary>
            /// Lazily yields the child collections of this flow in which an element of the
            /// requested type may appear at any depth. Each branch tests typeof(Type) for exact
            /// equality, so only the listed types match, and a subclass or implementer that is not
            /// listed gets no branch of its own. A matching branch yields its collections in the
            /// order written and ends with yield break, so at most one branch runs. Because this is
            /// an iterator, none of it runs until the caller starts enumerating, not even the final
            /// check call.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // AbstractNode can live in both node collections, with the shown-in-tree
                // collection first. For example, enumerating with Type = AbstractNode gives
                // exactly two items, shown and then not-shown, and never
                // MetadataCollectionMetadata.
                if (typeof(Type) == typeof(AbstractNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Most element types, such as AbstractQueryRecord here, are reachable only through
                // the collection of nodes shown in the eSpace tree, so their branch yields that
                // single entry.
                if (typeof(Type) == typeof(AbstractQueryRecord)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractVariable)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Argument)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Assignment)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeReference)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeSort)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSource)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Filter)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractPreparationFlow)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractScreenActionFlow)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Interfaces are matched the same way as classes: only when Type is exactly the
                // interface type, never when Type is a class that implements it.
                if (typeof(Type) == typeof(IAction)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICompositeWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IDestination)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IDownloadAndOpenTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ISMSDestination, which SMSScreenAction below implements, can be found in either
                // node collection, with the shown-in-tree collection first.
                if (typeof(Type) == typeof(ISMSDestination)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputOrOutputParameter)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParameter)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersConsumer)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject is the only type in this method whose answer includes
                // MetadataCollectionMetadata, and that collection comes before both node
                // collections, giving three items in all.
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(INodeWithPermissions)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Here and in the branches for IObjectWithDestinationProperty, IWatchable,
                // AbstractGoToDestinationNode, Comment and ErrorHandler, the not-shown collection
                // is yielded before the shown one. A caller reading only the first item therefore
                // gets the not-shown collection for these types, but the shown one for types such
                // as IDestination.
                if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDestinationProperty)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithLicensedCache)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeConversions)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableLabel)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IParameter)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordCompositeWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordListCompositeWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceableElement)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRefreshQueryTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ISMSDestinationWithUrl)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITableOperation)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITestableObject)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITypeSuggestionsProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(JoinCondition)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Links.Condition)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Links.Navigation)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Node classes from Nodes follow. Each one, including abstract bases such as
                // AbstractContentNode, needs its own branch because the exact-type test does not
                // walk the inheritance chain.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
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
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ApplicationPhone)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Assign)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.DataSet)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.End)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.InteractiveSMS)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RaiseError)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SMSDestination)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SMSScreen)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.WaitForMessage)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(SimpleQueryRecord)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(SMSPattern)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Query and input parameter types from Variables are likewise reached only through
                // the shown-in-tree node collection.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched. The method then yields nothing, and the
                // type is passed to CheckIfTypeIsInTypesForESpaceElementSelector, whose result is
                // not consumed here. Since this runs inside the iterator, the call happens when
                // the empty sequence is first enumerated, not when the method is called.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Narrower counterpart of the method above: it yields only the collections that may
            /// hold the requested type as immediate children of this flow. Every type listed here
            /// is also listed above, and each answer here is contained in the answer above for the
            /// same type. IIntermediateObject gives only MetadataCollectionMetadata here but three
            /// collections above, and IObjectWithCalculatedName gives only the not-shown collection
            /// here but both above. The same exact-type rule, ordering and deferred execution
            /// apply.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if (typeof(Type) == typeof(AbstractNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IDestination)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IDownloadAndOpenTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ISMSDestination)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Only the metadata collection holds intermediate objects directly. The node
                // collections appear for this type only in the at-any-depth answer above.
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(INodeWithPermissions)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Only the not-shown collection holds such objects directly, although the method
                // above lists both node collections for this type.
                if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDestinationProperty)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ISMSDestinationWithUrl)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithDestinationProperty, AbstractGoToDestinationNode, Comment and
                // ErrorHandler follow the same pattern as IWatchable: directly only in the
                // not-shown collection, but in both collections at any depth.
                if (typeof(Type) == typeof(IWatchable)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Content-node and SMS node types are direct children of the shown-in-tree
                // collection only. Types such as Nodes.If or Nodes.Assign are absent from this
                // list, so a direct query for them falls through to the check below and yields
                // nothing, while the method above yields the shown-in-tree collection for them.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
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
                if (typeof(Type) == typeof(Nodes.ApplicationPhone)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.InteractiveSMS)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SMSScreen)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.WaitForMessage)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Same fallback as in the method above: no collections are yielded, and the check
                // call is deferred until enumeration.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Lists all four child collections of the flow in a fixed order: text resources, nodes
            /// shown in the tree, nodes not shown, and metadata. TextResourcesCollectionMetadata
            /// appears only here, because neither type query above ever yields it. Each enumeration
            /// runs the getter again and yields the same four entries.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return TextResourcesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// An explicit static constructor, even an empty one, keeps the type from being marked
            /// beforefieldinit. Any static field initializers in this partial class therefore run
            /// when the type is first accessed, not at a time the runtime chooses.
            /// </summary>
            static SMSFlow() {
            }

            /// <summary>
            /// Convenience constructor for an ESpace parent. The ESpace is cast to
            /// IParent&lt;SMSFlow&gt; and passed to the next constructor, so an ESpace that does
            /// not implement that interface throws InvalidCastException before any base
            /// initialization runs.
            /// </summary>
            public SMSFlow(
                        ESpace parent, 
                        string name)
                        : this(
                            ((IParent<SMSFlow>)(parent)), 
                            name) {
            }

            /// <summary>
            /// Creates a new named flow under the given parent and passes the parent's
            /// AsAbstractObject to the base constructor. The parent is cast to IObject first, so a
            /// parent that is not an IObject throws InvalidCastException, and a null parent throws
            /// NullReferenceException when AsAbstractObject is read.
            /// </summary>
            public SMSFlow(IParent<SMSFlow> parent, string name) : 
                    base(((IObject)(parent)).AsAbstractObject, name) {
                // OnAfterInit runs while the write lock is held. The finally block releases the
                // lock even if OnAfterInit throws, so a failed initialization does not leave the
                // object locked.
                this.EnterWriteLock();
                try {
                    this.OnAfterInit();
                }
                finally {
                    this.ExitWriteLock();
                }
            }
            
            /// <summary>
            /// Key-only constructor: it just forwards the key to the base and neither takes the
            /// write lock nor calls OnAfterInit. Because it is private, only code inside SMSFlow
            /// can reach it.
            /// </summary>
            private SMSFlow(BridaNia.ObjectKeys.ObjectKey key) : 
                    base(key) {
            }
            
            /// <summary>
            /// Model API constructor that takes an explicit key along with the parent and name.
            /// Apart from forwarding the key, it works like the public named constructor, including
            /// running OnAfterInit under the write lock.
            /// </summary>
            [ServiceStudio.Model.ModelAPIConstructor()]
            internal SMSFlow(IParent<SMSFlow> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : 
                    base(((IObject)(parent)).AsAbstractObject, key, name) {
                this.EnterWriteLock();
                try {
                    this.OnAfterInit();
                }
                finally {
                    this.ExitWriteLock();
                }
            }
            
            /// <summary>
            /// Rebuilds the flow from an undo deserializer. Unlike the named constructors, it only
            /// forwards the reader to the base constructor, and it neither takes the write lock nor
            /// calls OnAfterInit here.
            /// </summary>
            public SMSFlow(ServiceStudio.Undo.IUndoDeserializer reader) : 
                    base(reader) {
            }

            /// <summary>
            /// Wraps this flow in a new SMSFlowScopeEntry under the given parent entry and context,
            /// so each call creates a separate entry object.
            /// </summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
                return new SMSFlowScopeEntry(parent, context, this);
            }
            
            /// <summary>
            /// Supplies the cache for this flow's top-level scope entries as a new
            /// SMSFlowScopeCache bound to this flow, creating a fresh cache on each call.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
                return new SMSFlowScopeCache(this);
            }
        }
        
        [SuppressMessageAttribute("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "type")]
        public sealed partial class SMSScreenAction : AbstractScreenActionFlow, ISMSDestination {
            /// <summary>
            /// Reports this screen action flow's kind as whatever
            /// AbstractScreenActionFlowKind&lt;Kind&gt;.Instance holds. The value does not depend
            /// on the state of this object.
            /// </summary>
            public sealed override AbstractScreenActionFlowKind AbstractScreenActionFlowKind {
                get {
                    return AbstractScreenActionFlowKind<Kind>.Instance;
                }
            }
            
            /// <summary>
            /// Typed view of the parent, made by casting base.GetParent() through object to
            /// IParent&lt;SMSScreenAction&gt;. A null parent reads as null, while a parent whose
            /// type does not implement that interface throws InvalidCastException when read.
            /// </summary>
            public ServiceStudio.Model.Interfaces.IParent<SMSScreenAction> Parent
            {
                get {
                    return ((ServiceStudio.Model.Interfaces.IParent<SMSScreenAction>)((object)(base.GetParent())));
                }
            }

            /// <summary>
            /// Double dispatch for parent-dependent actions: the action's generic Execute is called
            /// with SMSScreenAction as the type argument, along with the typed Parent and this
            /// element, so the action works with full static types. Because Parent is read here, a
            /// parent of the wrong type fails before the action runs.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) {
                action.Execute<SMSScreenAction>(this.Parent, this);
            }

            /// <summary>
            /// Visitor entry point. Because this is statically an SMSScreenAction, the compiler
            /// binds the call to the Visit overload on Visitor that best matches SMSScreenAction,
            /// not to one chosen at runtime.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed override void Accept(Visitor visitor) {
                visitor.Visit(this);
            }

            /// <summary>
            /// Hook RecursiveVisitor uses when it enters this element, with OnEnter bound to the
            /// SMSScreenAction overload; the VisitorResult it returns is passed back unchanged.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Matching exit hook, with OnExit bound the same way to the SMSScreenAction overload;
            /// nothing is returned.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }
        }
    }
}
