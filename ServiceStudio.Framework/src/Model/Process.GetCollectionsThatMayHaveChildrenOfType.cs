/*
 * Given an element type as a generic argument, this code answers which of a Process's child
 * collections may hold elements of that type. The single method compares the type argument against
 * a fixed list of types by exact equality. On the first match it yields that case's collection
 * metadata objects in a fixed order, then stops. When no listed type matches, it yields nothing
 * and instead passes the type to CheckIfTypeIsInTypesForESpaceElementSelector. Because the method
 * is an iterator, it does no work until it is enumerated, and each enumeration repeats the tests
 * and reads the metadata properties again.
 */
#region auto-generated

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Security.Cryptography;
using System.Xml.Serialization;
using ServiceStudio.Model.API.V1;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Processes;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        #region Process

        public sealed partial class Process :
                                            AbstractFlowWithScope,
                                            ServiceStudio.Model.API.V1.ITriggerOwner,
                                            BridaNia.Model.Processes.IProcess
        {
            /// <summary>
            /// This overrides the base declaration, and because it is sealed, no class derived from
            /// Process can override it again. The generic parameter is named Type, so inside this
            /// method it hides System.Type, and every typeof(Type) gives the runtime type argument:
            /// a call made with Nodes.If compares typeof(Nodes.If). The attribute makes debuggers
            /// treat the body as non-user code, so stepping passes over it by default. Callers get
            /// a lazily evaluated sequence, and none of the tests below runs until the first
            /// MoveNext.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Matching is by exact Type equality, not by assignability. A class derived from
                // AbstractActionSignature, or a class that merely implements one of the interfaces
                // tested below, reaches a case only if it is named in its own test. Each test
                // names a different type, so at most one case can match. The order of the tests
                // therefore changes only how many comparisons run, never the result.
                if (typeof(Type) == typeof(AbstractActionSignature))
                {
                    // This case yields three items in this order: process actions, process
                    // entities, then the nodes shown in the tree. AbstractElementActionSignature,
                    // IExecuteActionTarget and IGlobalExecuteActionTarget yield the same three in
                    // the same order.
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    // yield break ends the sequence at this point. Every case below ends the same
                    // way, so the call at the end of the method is reached only when no case
                    // matched.
                    yield break;
                }
                // This yields a one-item sequence holding only the shown-nodes collection, the
                // same as Flows.AbstractActivityAction further down.
                if (typeof(Type) == typeof(AbstractActivityElementAction))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractAttribute, like AbstractConstantDBType and AbstractDatabaseType just
                // below, yields only ProcessEntitiesCollectionMetadata.
                if (typeof(Type) == typeof(AbstractAttribute))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractConstantDBType))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractDatabaseType))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                // This yields the same three collections, in the same order, as
                // AbstractActionSignature. The shared result comes from two separate tests, not
                // from one type deriving from the other.
                if (typeof(Type) == typeof(AbstractElementActionSignature))
                {
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractEntity and the entity attribute, index and index-attribute types that
                // follow each yield a single item, ProcessEntitiesCollectionMetadata.
                if (typeof(Type) == typeof(AbstractEntity))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractEntityAttribute))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractEntityIndex))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractEntityIndexAttribute))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                // AbstractNamedRecord also yields only the process entities collection.
                if (typeof(Type) == typeof(AbstractNamedRecord))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                // AbstractNode yields four items: shown nodes, not-shown nodes, process entities
                // and process callbacks. A concrete node class such as Nodes.If does not match
                // here through inheritance. It has its own case further down, with a shorter
                // two-item list.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // Shown nodes come before not-shown nodes here. In the IDestination and
                    // IObjectWithCalculatedName cases the not-shown collection comes first, so
                    // callers that take the first match get a different collection depending on
                    // the case.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // AbstractProcessAction is the only case whose sole result is
                // ProcessActionsCollectionMetadata.
                if (typeof(Type) == typeof(AbstractProcessAction))
                {
                    yield return ProcessActionsCollectionMetadata;
                    yield break;
                }
                // AbstractQueryRecord yields the shown nodes and the callbacks. SimpleQueryRecord,
                // tested near the end, yields the same pair in the same order.
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // AbstractRecord and the next four abstract types (referenceable entity,
                // serializable type, type and URL-serializable type) each yield only the process
                // entities collection.
                if (typeof(Type) == typeof(AbstractRecord))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractReferenceableEntity))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSerializableType))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractType))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractURLSerializableType))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                // AbstractVariable yields six items, every referenced collection except the
                // not-shown nodes and MetadataCollectionMetadata. Input and output parameters come
                // first, then shown nodes, callbacks, actions and entities. Its order differs from
                // IInputOrOutputParameter, which puts actions and entities before callbacks.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                // AbstractWidget yields the shown nodes and the callbacks. The widget interfaces
                // tested below (composite, HTML element, if, inline expression, record composite,
                // record list composite and IWidget) yield the same pair in the same order.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // Argument yields three items: shown nodes, not-shown nodes and callbacks.
                // IInputParametersConsumer, IObjectWithTypeConversions and
                // IObjectWithWritableLabel yield the same three in the same order.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // Assignment yields the shown nodes and the callbacks, but not the entities
                // collection that AttributeReference and the data-source types below include.
                if (typeof(Type) == typeof(Assignment))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // AttributeReference yields entities, shown nodes and callbacks. AttributeSort,
                // DataSetOperations.AddSource, DataSource, Filter and JoinCondition each yield the
                // same three in this order.
                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSource))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // EntityAttribute and EntityIdentifierType each yield only the process entities
                // collection.
                if (typeof(Type) == typeof(EntityAttribute))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(EntityIdentifierType))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Filter))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // The Flows-qualified AbstractActivityAction and AbstractActivityCallback each
                // yield only the shown-nodes collection.
                if (typeof(Type) == typeof(Flows.AbstractActivityAction))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Flows.AbstractActivityCallback))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractPreparationFlow yields the shown nodes and the callbacks.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // AbstractProcessCallback is the only case whose sole result is
                // ProcessCallbacksCollectionMetadata.
                if (typeof(Type) == typeof(Flows.AbstractProcessCallback))
                {
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // OnSkip yields only the shown-nodes collection.
                if (typeof(Type) == typeof(Flows.OnSkip))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IAction yields four items with callbacks first, then actions, entities and shown
                // nodes. These are IExecuteActionTarget's three collections with callbacks added
                // at the front.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // IDataSource and IDataSourceAttribute each yield only the process entities
                // collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSourceAttribute))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                // IDestination yields not-shown nodes first, then entities, shown nodes and
                // callbacks. IObjectWithDestinationProperty and Nodes.AbstractGoToDestinationNode
                // yield the same four in the same order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // IDownloadAndOpenTarget yields five items: shown nodes, not-shown nodes, actions,
                // entities and callbacks. IInputParametersProvider yields the same list in the
                // same order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // IExecuteActionTarget yields actions, entities and shown nodes, the same as
                // AbstractActionSignature. It omits the callbacks collection that IAction adds.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
                {
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IExecuteScriptActionTarget yields only the process entities collection, unlike
                // the two other execute-action target interfaces.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget))
                {
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // IInputOrOutputParameter yields six items: input, output, shown nodes, actions,
                // entities, callbacks. IParameter yields the same six in the same order. With
                // IInputOrOutputParameter as the type argument, the caller gets six items,
                // starting with InputParametersCollectionMetadata.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // IInputParameter yields IInputOrOutputParameter's list without the output
                // parameters, in the same order. Variables.AbstractInputParameter yields exactly
                // these five.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // IInputParametersConsumer yields shown nodes, not-shown nodes and callbacks. It
                // has no parameter or entity collections, unlike IInputParametersProvider just
                // below.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject yields all eight collections referenced in this method. It
                // is the only case that yields MetadataCollectionMetadata, and that item comes
                // first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield break;
                }
                // IIntermediateObjectWithCommands yields only the shown-nodes collection. Because
                // matching is exact, it does not inherit IIntermediateObject's eight-item list.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // INodeWithFlowInNameUsedInReference yields shown nodes, entities and callbacks.
                // The content-node cases under Nodes use the same order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // INodeWithPermissions yields only the shown-nodes collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithPermissions))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithCalculatedName yields four items with the not-shown nodes first,
                // followed by shown nodes, callbacks and entities.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                // IObjectWithChangeTracking yields seven items, every referenced collection except
                // MetadataCollectionMetadata. IObjectWithMetadata,
                // IObjectWithPropertiesReferedByName, IObjectWithWritableName, IReferedByName,
                // IReferenceableElement and IWatchable yield the same seven, though not all in
                // this order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield break;
                }
                // IObjectWithDefaultValue yields six items: input, output, entities, shown nodes,
                // callbacks, actions. IObjectWithTypeProperty and
                // ITreeElementWithTypeHierarchyRoot yield the same six in the same order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // IObjectWithInheritedIsMultitenant yields only the process entities collection,
                // as does IRecordType.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithInheritedIsMultitenant))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                // IObjectWithLicensedCache yields entities, shown nodes and callbacks.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // IObjectWithMetadata yields the same seven items as IObjectWithChangeTracking,
                // but with actions placed before entities. It does not yield
                // MetadataCollectionMetadata, which only IIntermediateObject does.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                // IObjectWithPropertiesReferedByName yields seven items ending with entities,
                // callbacks and actions. IObjectWithWritableName and IWatchable yield the same
                // order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield break;
                }
                // IObjectWithTypeConversions yields shown nodes, not-shown nodes and callbacks.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield break;
                }
                // IObjectWithWritableLabel yields three items. IObjectWithWritableName, the next
                // case, yields seven.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield break;
                }
                // IParameter yields exactly IInputOrOutputParameter's six items in the same order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // IRecordType yields only the process entities collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                // IReferedByName yields the same seven as IObjectWithChangeTracking, but in a
                // different order: actions come before entities, and callbacks come last.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // IReferenceableElement also yields the seven, with the not-shown nodes fifth,
                // after the parameter and entity collections. A caller reading only the first item
                // gets the shown-nodes collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // IRefreshQueryTarget yields entities, shown nodes and callbacks. ITableOperation,
                // ITestableObject and ITypeSuggestionsProvider yield the same three in the same
                // order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // ITopLevelReferenceableElement yields two items, shown nodes then entities. No
                // other case yields exactly this pair.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // JoinCondition yields the same three as the other query-building types: entities,
                // shown nodes and callbacks.
                if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // Links.Condition yields shown nodes and callbacks, while Links.Named, the next
                // case, yields shown nodes only.
                if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Links.Named))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractContentNode yields shown nodes, entities and callbacks. The SMS,
                // web and web interactive content nodes below yield the same three in this order.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractDataSet and Nodes.AbstractQuery yield entities first, then shown
                // nodes and callbacks. The concrete Nodes.DataSet and Nodes.SimpleQuery cases drop
                // the entities collection.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractExecuteAction yields shown nodes and callbacks.
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractGoToDestinationNode yields the same four items, in the same order,
                // as IDestination.
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // From Nodes.AdvancedQuery through Nodes.Switch, each concrete Nodes type yields
                // shown nodes then callbacks. There are two exceptions: Comment puts the not-shown
                // nodes first, and Outcome yields shown nodes only. For example, a call with
                // Nodes.If yields two items and then ends.
                if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // Nodes.Comment is the only concrete Nodes type whose list includes
                // NodesNotShownInESpaceTreeCollectionMetadata.
                if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // Nodes.Outcome yields a single item, the shown-nodes collection, with no
                // callbacks.
                if (typeof(Type) == typeof(Nodes.Outcome))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // Nodes.Start is a different type from ProcessNodes.Start below. This case yields
                // shown nodes and callbacks, while ProcessNodes.Start yields only the not-shown
                // nodes.
                if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // ProcessNodes.AbstractNamedProcessActivity and
                // ProcessNodes.AbstractProcessActivity each yield shown nodes then not-shown
                // nodes.
                if (typeof(Type) == typeof(ProcessNodes.AbstractNamedProcessActivity))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ProcessNodes.AbstractProcessActivity))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ConditionalStart, HumanActivity and WaitActivity under ProcessNodes each yield
                // only the shown-nodes collection.
                if (typeof(Type) == typeof(ProcessNodes.ConditionalStart))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ProcessNodes.HumanActivity))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ProcessNodes.Start is the only case whose sole result is
                // NodesNotShownInESpaceTreeCollectionMetadata.
                if (typeof(Type) == typeof(ProcessNodes.Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ProcessNodes.WaitActivity))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // SimpleQueryRecord yields the same pair as AbstractQueryRecord.
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // Variables.AbstractInputParameter yields the same five items, in the same order,
                // as IInputParameter.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // Variables.AbstractOutputParameter yields four items: output parameters, shown
                // nodes, actions, entities. Unlike AbstractInputParameter above, its list has no
                // callbacks collection.
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                // Variables.AbstractQueryParameter yields shown nodes and callbacks.
                // AdvancedQueryParameter and SimpleQueryParameter yield the same pair.
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // Variables.ActivityOutput yields only the shown-nodes collection.
                if (typeof(Type) == typeof(Variables.ActivityOutput))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // Variables.ProcessInput is the only case whose sole result is
                // InputParametersCollectionMetadata.
                if (typeof(Type) == typeof(Variables.ProcessInput))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // Variables.SyntheticInputParameter yields shown nodes and actions. Unlike
                // AbstractInputParameter, it does not yield the InputParameters collection.
                if (typeof(Type) == typeof(Variables.SyntheticInputParameter))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield break;
                }
                // Control reaches this call only when the type argument equals none of the listed
                // types. Whatever the call does with the type, the iterator ends here with no
                // items, so such a type gets an empty sequence. The call sits at the end of the
                // iterator, so it runs only when the caller enumerates the result, not when the
                // method itself is called.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
        #endregion
    }
}

#endregion
