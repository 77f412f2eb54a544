/*
 * Tells a caller which child collections of a web flow may hold objects of a given model type or
 * interface, so a search for that type can skip collections that never hold it. The single
 * override compares the generic type argument against a fixed list of types, one after another. On
 * the first exact match it yields one to four collection metadata entries, drawn from the
 * shown-node, not-shown-node, exception-handler and metadata collections. Results come from an
 * iterator, so no comparison runs until the returned sequence is enumerated. A type argument that
 * matches nothing yields no entries and is passed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector.
 */
using ServiceStudio.Common;
using System;
using System.Collections.Generic;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.DragDrop;
using System.Drawing;
using BridaNia.Model.Plugins;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio.Model
{
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1312:CamelCase Variable Names", Justification = "This is generated code and is based on the data stored in the dataset")]
    public static partial class Flows
    {
        /// <summary>
        /// A web flow
        /// </summary>
        public sealed partial class WebFlow : Flows.AbstractServerScreenFlow, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlow, BridaNia.Model.UI.IUIFlowSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.IUIFlow, BridaNia.Model.UI.IUIFlowSignature>, BridaNia.Model.IShareable, BridaNia.Model.UI.Web.IWebFlow, BridaNia.Model.UI.Web.IWebFlowSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.Web.IWebFlow, BridaNia.Model.UI.Web.IWebFlowSignature>, ServiceStudio.PluginAPI.Model.UI.IWebFlow, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithCustomToolOrder, ServiceStudio.Model.Interfaces.IPassiveTopLevelReferenceableElement, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IWebFlow, ServiceStudio.Model.Interfaces.IScreenFlow, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer
        {
            #region Methods

            //! Methods regions use the following strings:
            //!     Sould be used to :
            //!             1. Override or New implementations of granted virtual methods in this class or it's base classes
            //!             2. Implement interfaces in this class
            //!     1. "Virtual Methods Overrides" 
            //!     2. "Interfaces Implementations"
            //!
            //! Other keywords are free.

            #region ObjectsFirstLevelEnumerators

            /// <summary>
            /// Get which collections of objects inside the current object may contain objects of a specified type.
            /// Everytime the DB Adapter is altered, this method must be verified.
            /// It exists to allow the Framework to fast react to  checks like "this.Properties is the only collection of Property's".
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Inside this method, Type names the generic parameter and not System.Type, so
                // typeof(Type) is the caller's type argument;
                // GetCollectionsThatMayHaveChildrenOfType<Nodes.If>() compares typeof(Nodes.If)
                // with each listed type in turn. Each test is exact equality and not
                // assignability. A subclass or implementer that is not listed falls through every
                // branch to the final check even when its base type or interface is listed. An
                // action signature is looked for in the shown-node collection only.
                if (typeof(Type) == typeof(AbstractActionSignature))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // Every branch ends this way so that enumeration stops after the matched
                    // type's entries. Without it, control would run on into the later comparisons
                    // and finally into the fallback check, which would then be called for a type
                    // that was in fact listed.
                    yield break;
                }
                // AbstractNode is one of the types that may sit in all three node-related
                // collections: shown nodes, not-shown nodes and the flow's exception handlers.
                // Enumerating this case gives three entries, in the order below.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Many branches from here on yield the same pair, exception handler and shown
                // nodes, but the order of the pair differs between branches: here the
                // exception-handler collection comes first, while for AbstractWidget the
                // shown-node collection comes first. Only the order differs; the pair itself is
                // the same.
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // A style sheet is looked for only among shown nodes; the exception-handler and
                // not-shown collections are skipped for this type.
                if (typeof(Type) == typeof(AbstractStyleSheet))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Variables may be found under exception handlers as well as shown nodes, but the
                // not-shown-node collection is never offered for them.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Same two collections as the variable case above, listed in the opposite order:
                // shown nodes first, then exception handlers.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Arguments share the variable case's two collections and its order, exception
                // handlers first.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Assignments are routed exactly like arguments: two entries, exception handlers
                // first.
                if (typeof(Type) == typeof(Assignment))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // An attribute reference may appear under exception handlers or shown nodes; the
                // not-shown-node collection is left out.
                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Attribute sorts get the same two collections, in the same order, as attribute
                // references.
                if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // A custom event handler is offered only the shown-node collection, so a search
                // for it never walks the exception-handler collection.
                if (typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Custom properties, like custom event handlers, are looked for only among shown
                // nodes.
                if (typeof(Type) == typeof(CustomProperty))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The nested DataSetOperations type is matched by its qualified name; it gets the
                // two-entry answer, exception handlers first.
                if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // A data source gets the same two-entry answer as the AddSource case just above.
                if (typeof(Type) == typeof(DataSource))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Extended properties are looked for only among shown nodes.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Filters may sit under exception handlers or shown nodes, in that order.
                if (typeof(Type) == typeof(Filter))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Nested flow types get different answers. A preparation flow may appear among
                // shown nodes or exception handlers, a screen action flow only among shown nodes,
                // and a server exception-handling flow only under exception handlers.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Only one collection is offered here, so a query for screen action flows inside a
                // web flow never touches the exception-handler collection.
                if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // One of only two branches, with IExceptionHandler further down, whose answer is
                // the exception-handler collection alone; a search for these types never walks the
                // node lists.
                if (typeof(Type) == typeof(Flows.ServerFlowExceptionHandlingFlow))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // A web screen action is looked for among shown nodes only.
                if (typeof(Type) == typeof(Flows.WebScreenAction))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IAction is matched only when it is itself the type argument. A concrete action
                // class passed instead falls to its own branch, or to the fallback check if it has
                // none.
                if (typeof(Type) == typeof(IAction))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Several interfaces from here to ICustomObject yield the shown-node collection
                // alone; none of them also yields the exception-handler collection.
                if (typeof(Type) == typeof(IAjaxRefreshTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Client-side destinations get one entry, the shown-node collection, unlike
                // IDestination below, which gets three.
                if (typeof(Type) == typeof(IClientSideDestination))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // A composite widget may be found among shown nodes or exception handlers, unlike
                // the single-entry interfaces around it.
                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Custom events, their consumers and their providers in the next two branches all
                // yield only the shown-node collection.
                if (typeof(Type) == typeof(ICustomEvent))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomEventsConsumer))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomEventsProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ICustomObject closes the run of interfaces that are looked for among shown nodes
                // only.
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IDestination is one of the broad interfaces that yields all three node-related
                // collections. Enumerating it gives shown nodes, then not-shown nodes, then
                // exception handlers.
                if (typeof(Type) == typeof(IDestination))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Download-and-open targets, which this class itself implements, may appear among
                // shown nodes or exception handlers.
                if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // The second exception-handler-only branch. Exception handlers are never offered
                // the shown or not-shown node collections here.
                if (typeof(Type) == typeof(IExceptionHandler))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Executable web destinations, with or without outputs in the next branch, yield
                // only the shown-node collection.
                if (typeof(Type) == typeof(IExecutableWebDestination))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IExecutableWebDestinationWithNoOutputs))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // From here to IInputParameter, each widget or parameter interface yields shown
                // nodes first and exception handlers second.
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Combined input-or-output parameters get the same two collections as
                // IInputParameter below.
                if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // The consumer interface gets two collections, but the matching provider interface
                // in the next branch also gets the not-shown-node collection, three in all.
                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Providers of input parameters may be found in all three node-related
                // collections, in the order shown nodes, not-shown nodes, exception handlers.
                if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // The only branch that yields the metadata collection and the only one with four
                // entries. A search for IIntermediateObject therefore walks metadata, exception
                // handlers, shown nodes and not-shown nodes, in that order.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // In contrast to IIntermediateObject above, the with-commands interface yields
                // only the shown-node collection, because each type is matched on its own and not
                // through its relation to other listed types.
                if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Two entries, shown nodes then exception handlers.
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Nodes with permissions are looked for only among shown nodes.
                if (typeof(Type) == typeof(INodeWithPermissions))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Objects that may contain JavaScript are likewise looked for only among shown
                // nodes.
                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Three entries, starting with the not-shown-node collection; the same order
                // recurs for several later interfaces and for Comment and ErrorHandler.
                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Change-tracked objects, an interface this class also implements, may be in any
                // of the three node-related collections.
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Objects with a default value get two entries, exception handlers first.
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Three entries in the not-shown, exception-handler, shown order, as for objects
                // with a calculated name.
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Two entries, exception handlers first.
                if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Objects with metadata get the three node-related collections but not the
                // metadata collection itself; only IIntermediateObject is offered that one.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Three entries, the not-shown-node collection first.
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Objects with type conversions and, in the next branch, objects with a type
                // property both get exception handlers then shown nodes.
                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Three entries: exception handlers, shown nodes, then not-shown nodes. No other
                // three-entry branch uses this order.
                if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Objects with a writable name may be in all three node-related collections, shown
                // nodes first.
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Parameters get shown nodes then exception handlers, matching IInputParameter.
                if (typeof(Type) == typeof(IParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Placeholder widgets are looked for only among shown nodes, while the record
                // composite widgets in the next two branches also get exception handlers.
                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Referable widgets get only the shown-node collection, unlike IWidget further
                // down.
                if (typeof(Type) == typeof(IReferableWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Things referred to by name may be in all three node-related collections.
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Referenceable elements get two entries, while ITopLevelReferenceableElement
                // further down is also answered separately.
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Reference parameters, their consumers and their providers in the next two
                // branches all yield the shown-node collection alone.
                if (typeof(Type) == typeof(IReferenceParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceParametersConsumer))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Two entries, exception handlers first.
                if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Server placeholders, server web blocks and server web block instances each yield
                // the shown-node collection only.
                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerWebBlock))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Table operations, testable objects and the next few interfaces yield the
                // two-entry pair, exception handlers first.
                if (typeof(Type) == typeof(ITableOperation))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Top-level referenceable elements get shown nodes then exception handlers; the
                // reversed order is used by the neighbouring branches.
                if (typeof(Type) == typeof(ITopLevelReferenceableElement))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Two entries, exception handlers first.
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Type suggestion providers get the same two entries as the branch above.
                if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Validation widgets are offered only the shown-node collection.
                if (typeof(Type) == typeof(IValidationWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Watchable objects may be in all three node-related collections, with the
                // not-shown-node collection first.
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Web blocks and web block instance widgets in the next branch get the shown-node
                // collection only.
                if (typeof(Type) == typeof(IWebBlock))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The only branch that yields both node lists without the exception-handler
                // collection: shown nodes, then not-shown nodes, and nothing else.
                if (typeof(Type) == typeof(IWebDestination))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Web destinations with a URL are narrower than IWebDestination above: only shown
                // nodes are offered.
                if (typeof(Type) == typeof(IWebDestinationWithUrl))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Web screens, matched here through the interface, yield only shown nodes; the
                // concrete Nodes.WebScreen class has its own branch with the same answer.
                if (typeof(Type) == typeof(IWebScreen))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IWidget gets two entries, while several concrete widget classes later get only
                // the shown-node collection, because each type is answered by its own branch.
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Widgets with variables are looked for only among shown nodes.
                if (typeof(Type) == typeof(IWidgetWithVariables))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Join conditions and link conditions in the next branch both yield the pair,
                // exception handlers first.
                if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Navigation links, unlike condition links above, get only the shown-node
                // collection.
                if (typeof(Type) == typeof(Links.Navigation))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // From here to AbstractWebInteractiveContentNode, each content node base type gets
                // shown nodes then exception handlers.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Data set and action-execution base types get the pair in the opposite order,
                // exception handlers first.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Go-to-destination nodes may be in all three node-related collections, not-shown
                // nodes first.
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Queries get the pair, exception handlers first.
                if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // SMS content nodes and web content nodes in the next branch get shown nodes then
                // exception handlers.
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Advanced queries follow the same routing as AbstractQuery.
                if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // An Ajax refresh node is offered only the shown-node collection.
                if (typeof(Type) == typeof(Nodes.AjaxRefresh))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Assign nodes get the pair, exception handlers first.
                if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Comment nodes may be in all three node-related collections, the not-shown-node
                // collection first.
                if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Data sets get the same pair as AbstractDataSet.
                if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Downloads and email screens in the next branch are looked for only among shown
                // nodes.
                if (typeof(Type) == typeof(Nodes.Download))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.EmailScreen))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // End nodes get the pair, exception handlers first.
                if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Error handler nodes may be in any of the three node-related collections;
                // ServerFlowExceptionHandlingFlow, by contrast, is offered only the
                // exception-handler collection.
                if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The flow-logic nodes from here to Switch, apart from RefreshQuery, all yield the
                // same pair, exception handlers first.
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // A refresh query node is offered only the shown-node collection, unlike the other
                // logic nodes around it.
                if (typeof(Type) == typeof(Nodes.RefreshQuery))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Start nodes get the same pair as End nodes.
                if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Web blocks, web entries, external sites and web screen nodes in the nearby
                // branches yield only shown nodes.
                if (typeof(Type) == typeof(Nodes.WebBlock))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The concrete web destination node also gets the exception-handler collection,
                // unlike its neighbours.
                if (typeof(Type) == typeof(Nodes.WebDestination))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.WebEntry))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.WebExternalSite))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.WebScreen))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The trigger event node type is matched by its qualified name and yields only
                // shown nodes.
                if (typeof(Type) == typeof(NRNodes.TriggerEvent))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Reference parameter arguments get only the shown-node collection.
                if (typeof(Type) == typeof(ReferenceParameterArgument))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Simple query records get the pair, exception handlers first.
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Abstract input parameters get shown nodes then exception handlers, while output
                // parameters in the next branch get shown nodes only.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The query parameter types, abstract, advanced and simple, all get the pair,
                // exception handlers first.
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Web block custom events and web style sheets in the next branch yield only shown
                // nodes.
                if (typeof(Type) == typeof(WebBlockCustomEvent))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebStyleSheet))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // From here to the end of the list, every branch yields the shown-node collection
                // alone. The widget events and web widget classes that follow are never looked for
                // under exception handlers or not-shown nodes.
                if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The table interface is written with its full namespace and, like the widget
                // classes after it, yields only shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Exact matching applies here too: WebWidgets.Button has its own branch below, so
                // a query for it does not depend on the AbstractSubmitWidget branch.
                if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Button))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ComboBox))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Container))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.CustomWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Record-editing and record-display widgets, here and further down, yield only the
                // shown-node collection.
                if (typeof(Type) == typeof(WebWidgets.EditRecord))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Image))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.InlineExpression))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Input))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.InputFilename))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Link))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ListBox))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ListRecords))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Placeholder))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ShowRecord))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.TableRecords))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The last listed type. A type argument that reaches this test has been compared
                // with every branch above.
                if (typeof(Type) == typeof(WebWidgets.WebBlockInstance))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Reached only when the type argument matched no branch, so the sequence then ends
                // with no entries. Because the method is an iterator, this call runs when the
                // caller first advances the enumerator, not when the method is invoked, and it
                // runs again for each fresh enumeration. For example,
                // GetCollectionsThatMayHaveChildrenOfType<string>() yields nothing and passes
                // typeof(string) to this check.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            #endregion

            #region Interfaces Implementations

            #endregion
            #endregion
        }
        #region Base Classes
        #endregion
    }
}
