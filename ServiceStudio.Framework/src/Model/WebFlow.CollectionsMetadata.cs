/*
 * Static, type-driven lookup of which WebFlow child collections hold elements of a given kind,
 * plus a property that exposes the previous theme name. CollectionsMetadata lists all five
 * collection metadata objects, and GetMetadataForESpaceElementSelector<Type> returns the subset to
 * search for one requested element type. All three members are iterators, so their bodies run only
 * when a caller enumerates the result. That includes the fallback check for unlisted types and the
 * PreviousThemeValue null test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Collections = global::C5;
using C5;
using ServiceStudio.CopyPaste;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Import;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        #region NESTED CLASSES
        public sealed partial class WebFlow : AbstractServerScreenFlow, BridaNia.Model.UI.Web.IWebFlow, ServiceStudio.PluginAPI.Model.UI.IWebFlow, ServiceStudio.Model.Interfaces.IWebFlow
        {
            #region STATICS
            /// <summary>
            /// Yields all five collections in a fixed order, one at a time. A consumer that stops
            /// early never reaches the later entries.
            /// </summary>
            private static IEnumerable<CollectionMetadata> CollectionsMetadata
            {
                get
                {
                    // Text resources appear only in this full list; no branch of the element
                    // selector yields them.
                    yield return TextResourcesCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            #region ESpace Element Selector

            /// <summary>
            /// The type parameter is named Type, so typeof(Type) here is the requested type
            /// argument, not System.Type. The new modifier hides the inherited selector of the same
            /// name.
            /// </summary>
            internal new static IEnumerable<CollectionMetadata> GetMetadataForESpaceElementSelector<Type>()
            {
                // Matching uses exact type equality, not assignability. A class derived from a
                // listed type falls through to the final else unless it has its own branch.
                // Example: passing AbstractNode yields the two node collections, in-tree first.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Flows.ServerFlowExceptionHandlingFlow))
                {
                    // Exception-handling flows, IAction and IExceptionHandler are looked up only
                    // among the flow exception handlers.
                    yield return FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IAction))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IAjaxRefreshTarget))
                {
                    // Several interfaces map to the in-tree node collection alone, so nodes kept
                    // outside the tree are never searched for them.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.ICustomEventsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IDestination))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IExceptionHandler))
                {
                    yield return FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    // Intermediate objects are searched only in the metadata collection. No other
                    // branch yields MetadataCollectionMetadata.
                    yield return MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.INodeWithPermissions))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName))
                {
                    // Calculated-name objects are looked for only among nodes not shown in the
                    // tree.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
                {
                    // Broad capabilities (change tracking, metadata, writable names, being
                    // referred to by name) span both node collections and the exception handlers,
                    // yielding three items in that order.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IReferableWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IReferenceParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IServerWebBlock))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.ITopLevelReferenceableElement))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IValidationWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IWatchable))
                {
                    // Watchables, like destination-property and name-referring objects, come only
                    // from nodes kept outside the tree.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IWebBlock))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IWebDestination))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IWebDestinationWithUrl))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IWebScreen))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    // Go-to-destination nodes live outside the tree, unlike the content node types
                    // above.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    // Comments and error handlers likewise map only to the collection of nodes not
                    // shown in the tree.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.EmailScreen))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.WebBlock))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.WebEntry))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.WebExternalSite))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.WebScreen))
                {
                    // Concrete screen, block, entry and external-site nodes all resolve to the
                    // in-tree node collection alone.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else
                {
                    // Any unlisted type reaches this check and then yields nothing, so the caller
                    // gets an empty sequence once the call returns. Because this is an iterator,
                    // the check runs only when enumeration starts, not when the method is called.
                    Model.Flows.AbstractScreenFlow.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            #endregion
            #endregion STATICS

            #region PROPERTIES
            #region themes

            /// <summary>
            /// Yields zero or one name: the previous theme's PreviousName when a previous theme
            /// value is set.
            /// </summary>
            private IEnumerable<string> Theme_MasterPagesNames
            {
                get
                {
                    // Evaluated at enumeration time, so a PreviousThemeValue set after the
                    // property is read but before it is enumerated is still seen.
                    if (PreviousThemeValue != null)
                    {
                        yield return PreviousThemeValue.PreviousName;
                    }
                }
            }

            #endregion
            #endregion

            #region METHODS


            #endregion
        }
        #endregion
    }
}
