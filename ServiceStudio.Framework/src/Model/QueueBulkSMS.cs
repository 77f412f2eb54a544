/*
 * Answers structural questions for the QueueBulkSMS node: which of its child collections can hold
 * objects of a requested type, either anywhere beneath the node or as immediate members, which
 * collections the node has, and which kinds its MSISDN list accepts. Collections are identified by
 * shared static CollectionMetadata descriptors inherited from the node base classes. The two type
 * lookups match the requested type exactly against long if/else chains. Any type with no branch is
 * handed to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector and yields no collections.
 * AcceptsKindInCollection limits the MSISDN list to expression kinds and defers every other
 * collection to the base class.
 */
namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class QueueBulkSMS : Nodes.AbstractQueueSMSContentNode, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature
        {
            ///<inheritdoc/>
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Inside this method the identifier Type is the generic parameter, not
                // System.Type, so typeof(Type) is the requested type argument. Each test uses ==,
                // which is exact type identity, not assignability, so a subclass or implementer
                // that has no branch of its own falls through to the final else. Because the body
                // is an iterator, no test runs until the caller enumerates the result, and each
                // enumeration runs the chain again. For every type it also accepts, this method
                // yields a superset of what the Directly variant yields, adding the collections
                // where the type appears only at deeper levels.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // AbstractNode has no branch in the Directly variant, so nodes are reported
                    // only as living somewhere below the preparation collection, never as its
                    // immediate members.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    // Query records are likewise reported only inside the preparation collection.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // The Directly variant yields only local variables and input parameters for
                    // AbstractVariable, so the preparation entry here covers variables found at
                    // deeper levels under that collection.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                {
                    // Widgets sit directly in the widgets collection. Preparation is added because
                    // the Directly variant does not list it for this type, so widgets under
                    // preparation are nested ones.
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    // Arguments are immediate members of the arguments collection. The extra
                    // preparation entry reports arguments nested deeper, as the Directly variant
                    // yields only the arguments collection for this type.
                    yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Assignment))
                {
                    // This branch and the single-entry branches after it report the type only
                    // under preparation. None of these types has a branch in the Directly variant,
                    // so each is found at a nested level only.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    // The qualified DataSetOperations.AddSource type needs its own branch, because
                    // the exact-type test does not match it through any base type listed
                    // elsewhere.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSource))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Filter))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    // Preparation flows are the one case where the preparation collection holds
                    // the type directly. The Directly variant yields the same single collection
                    // for this type.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    // IAction maps to preparation in both variants, so objects of that interface
                    // can sit immediately inside the preparation collection.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    // Composite widgets are reported in the same two collections as
                    // AbstractWidget. Each widget interface needs its own branch because the match
                    // is exact: asking for IIfWidget never reaches the AbstractWidget branch.
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    // Input-or-output parameters resolve to the input parameters collection plus
                    // preparation. The Directly variant drops preparation for this type.
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    // Same pair as the broader parameter interface above. Both branches must be
                    // kept in step when a parameter collection is added.
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    // Consumers and providers of input parameters are reported only below
                    // preparation, with no direct entry.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // This is the widest answer, with seven collections. Every child collection in
                    // ChildCollections except text resources and the MSISDN list is listed. By
                    // contrast, the Directly variant yields only metadata and arguments for
                    // IIntermediateObject, so the other five entries report intermediate objects
                    // found at deeper levels.
                    yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    // The Directly variant yields the same three collections here, so
                    // change-tracked objects appear at the top level of each one, including the
                    // preparation collection itself.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    // Default-valued objects are direct members of local variables and input
                    // parameters. Preparation is added only for deeper occurrences.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // Six collections are yielded, in an order unlike most other branches, and the
                    // Directly variant yields the identical six in the same order. Any caller that
                    // depends on ordering should therefore not assume local variables come first.
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    // Arguments join the variable collections for this interface. Only the
                    // preparation entry is absent from the Directly variant.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    // Type conversions are reported in the arguments collection directly and in
                    // preparation at nested levels only.
                    yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    // Same three-collection pattern as AbstractVariable. Changing one of these
                    // variable-related branches usually means checking the others for the same
                    // type family.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    // Writable labels are reported only under preparation.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    // Writable names cover local variables, input parameters and widgets directly.
                    // Preparation is added for nested objects, and is the one entry the Directly
                    // variant does not repeat.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    // Parameters resolve to the input parameters collection plus preparation,
                    // mirroring the two parameter branches above.
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    // Record and record-list composite widgets each get an explicit branch with
                    // the usual widget pair of collections.
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    // Objects referred to by name match the writable-name branch: three direct
                    // collections plus preparation for nested ones.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    // Referenceable elements include arguments as well as input parameters. Unlike
                    // the name-based branches, local variables and widgets are not listed.
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    // Refresh-query targets, table operations and testable objects are each
                    // reported only below preparation.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    // Tree elements with a type hierarchy root follow the variable pattern, with
                    // preparation as the only entry missing from the Directly variant.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    // Type suggestion providers are reported only in preparation.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    // Watchable objects are reported in local variables, input parameters and
                    // widgets directly, plus preparation for deeper ones.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    // IWidget gives the same pair as AbstractWidget. Both branches are required
                    // because the comparison is exact.
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(JoinCondition))
                {
                    // Join conditions and link conditions occur only under preparation, inside its
                    // flows.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    // Asking for AbstractContentNode reports only preparation. The node on which
                    // this is called is not part of any of its own collections, so it never counts
                    // itself.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    // The concrete and abstract node types from here on each yield preparation
                    // alone, because nodes are reported only as nested in preparation flows.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    // Another QueueBulkSMS can be reported inside this node's preparation
                    // collection. For example, asking this node for Nodes.QueueBulkSMS yields
                    // exactly one descriptor, the preparation collection metadata.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    // The sibling queue node type gets the same single answer as this one.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    // Simple query records are listed separately from AbstractQueryRecord because
                    // the exact-type test does not relate the two.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // Abstract input parameters are the only Variables type that yields the input
                    // parameters collection. The Directly variant keeps only that first entry.
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    // The query parameter types are reported only below preparation, and none of
                    // them has a branch in the Directly variant.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else
                {
                    // Reached for any requested type without a branch. The method yields no
                    // collections of its own here and hands the type to the shared AbstractObject
                    // check. Since this sits inside an iterator, the check runs only when the
                    // result is enumerated.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            ///<inheritdoc/>
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Same exact-type dispatch and deferred iterator behaviour as the method above,
                // but each branch yields only collections that hold the type as immediate members.
                // Types found only at deeper levels, such as AbstractNode, Assign or
                // JoinCondition, have no branch here and reach the final else. Every branch here
                // names collections that the non-direct method also yields for the same type.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    // Variables sit directly in local variables or input parameters. Preparation
                    // is omitted because its immediate members are flows and actions, not
                    // variables.
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                {
                    // Direct widget children live only in the widgets collection.
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    // Arguments are immediate members of the arguments collection only.
                    yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    // Preparation flows are the immediate members of the preparation collection,
                    // which is why nodes inside them are reported only by the non-direct method.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    // IAction objects are also immediate members of preparation, the same answer
                    // as the non-direct method.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    // Each widget interface branch repeats the widgets collection, because the
                    // exact-type test cannot reach the AbstractWidget branch from an interface.
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    // The parameter interface branches each yield only the input parameters
                    // collection at the top level.
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // Only metadata and arguments hold intermediate objects directly. The five
                    // other collections the non-direct method adds for this type hold them only
                    // deeper down.
                    yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    // Preparation is included here even in the direct variant, so change-tracked
                    // objects can be immediate members of that collection.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    // Default-valued objects are immediate members of the two variable collections
                    // only.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // Identical collections and order to the non-direct method for this interface,
                    // so objects with metadata occur at the top level of all six.
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    // Arguments are included alongside the variable collections for objects with
                    // properties referred to by name.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    // Type conversions are direct members of arguments only.
                    yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    // The type-property branch yields the same two variable collections as
                    // AbstractVariable.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    // Writable names occur directly in local variables, input parameters and
                    // widgets.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    // Plain parameters are immediate members of input parameters only.
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    // Record and record-list composite widgets sit directly in the widgets
                    // collection.
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    // Same three collections as the writable-name branch.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    // Referenceable elements occur directly in input parameters and arguments.
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    // Type-hierarchy tree elements are direct members of the two variable
                    // collections.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    // Watchable objects are direct members of the same three collections as
                    // objects referred to by name.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    // IWidget yields the widgets collection, as AbstractWidget does.
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // Abstract input parameters are direct members of input parameters only.
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                }
                else
                {
                    // Any type without a branch, including every type that the non-direct method
                    // reports only under preparation, yields nothing here and is passed to the
                    // shared AbstractObject check.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            ///<inheritdoc/>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                // Yields all nine child collection descriptors of this node, inherited ones and
                // the MSISDN list, in a fixed order. A fresh iterator runs on each read of the
                // property, so callers can enumerate it repeatedly.
                [System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    // Text resources come first and are never returned by either type lookup
                    // above.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    // The MSISDN list comes last. Its contents are governed by
                    // AcceptsKindInCollection below rather than by the type lookups.
                    yield return MSISDNListCollectionMetadata;
                }
            }

            ///<inheritdoc/>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // The MSISDN list is matched by the collection index of its property descriptor.
                // Every other index, including the inherited collections, goes to the base
                // implementation.
                if (collectionIndex == MSISDNListPropertyDescriptor.CollectionIndex)
                {
                    // The is test runs first, so IsAllowedIn is called only on expression kinds. A
                    // null kind fails the is test and returns false without reaching IsAllowedIn.
                    // An expression kind is accepted only if it also reports itself allowed in
                    // this node.
                    return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                else
                {
                    // All other collections keep the acceptance rules of the base node class
                    // unchanged.
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
        }
    }
}
