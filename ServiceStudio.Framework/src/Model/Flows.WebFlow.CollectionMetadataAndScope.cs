/*
 * Declares, for web flows, which collections of model objects belong to the eSpace tree, which
 * don't, and which objects a flow puts in scope. Each property getter builds a new
 * CollectionMetadata array on every read. An entry either couples a collection taken from the data
 * factories with a label from ESpaceInfoStrings and an icon from Resources, or wraps an array from
 * AbstractFlow or from FlowExceptionHandlerCollectionMetadata. Most filters keep objects whose
 * Flow, query, owner or server action is null. The scope enumeration yields children and then the
 * theme field.
 */
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Serialization;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgetEvents;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Properties;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI;
using ServiceStudio.Common;
using ServiceStudio.Import;
using System.Xml.XPath;
using ServiceStudio.UserSettings;
using ControlLayout = ServiceStudio.Model.WebWidgets.ControlLayout;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Commands;
using System.Linq;
using System;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.Model {
    public static partial class Flows
    {
        public sealed partial class WebFlow : AbstractServerScreenFlow,
            ServiceStudio.PluginAPI.Model.UI.IWebFlow,
            ServiceStudio.Model.Interfaces.IWebFlow
        {
            /// <summary>
            /// Shown-in-tree entries are actions, AbstractFlow's own shown list, Ajax refreshes,
            /// trigger events and links, in that order. The link filter reads the Flow of each
            /// link's owner through a cast to AbstractNode, so it relies on links being owned by
            /// nodes.
            /// </summary>
            static CollectionMetadata[] NodesShownInESpaceTreeCollectionMetadata
            {
                get
                {
                    return new CollectionMetadata[]
                    {
                        new CollectionMetadata(DataFactory.GetCollection<AbstractAction>(x => x.Flow == null), ESpaceInfoStrings.ActionNodes, Resources.Action),
                        new CollectionMetadata(AbstractFlow.NodesShownInESpaceTreeCollectionMetadata),
                        new CollectionMetadata(DataFactory.GetCollection<AjaxRefresh>(x => x.Flow == null), ESpaceInfoStrings.AjaxRefresh, Resources.Refresh_action),
                        new CollectionMetadata(NRDataFactory.GetCollection<NRNodes.TriggerEvent>(x => x.Owner == null), ESpaceInfoStrings.ObjectEvent_TitleCase, Resources.On_expandablegroup),
                        new CollectionMetadata(NRDataFactory.GetCollection<Link>(l => ((AbstractNode)l.Owner).Flow == null), ESpaceInfoStrings.Links, Resources.Link),
                    };
                }
            }

            /// <summary>
            /// Not-shown entries nest AbstractFlow's not-shown list and the flow exception handler
            /// list, then add server action exception handlers, query output records, assignments
            /// whose node has no flow, and data sets.
            /// </summary>
            static CollectionMetadata[] NodesNotShownInESpaceTreeCollectionMetadata
            {
                get
                {
                    return new CollectionMetadata[]
                    {
                        new CollectionMetadata(AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata),
                        new CollectionMetadata(FlowExceptionHandlerCollectionMetadata),
                        new CollectionMetadata(DataFactory.GetCollection<NRModel.ServerActions.ServerActionExceptionHandler>(x => x.OwnerServerAction == null), ESpaceInfoStrings.ExceptionHandlerForServerAction, Resources.Error_handler),
                        new CollectionMetadata(DataFactory.GetCollection<AbstractQueryRecord>(x => x.Query == null), ESpaceInfoStrings.OutputStructureAttributes, Resources.Attribute_out),
                        new CollectionMetadata(DataFactory.GetCollection<Assignment>(a => a.Node.Flow == null), ESpaceInfoStrings.Assignments, Resources.Assign),
                        new CollectionMetadata(DataFactory.GetCollection<DataSet>(a => a.Flow == null), ESpaceInfoStrings.ImportedWebServices, Resources.WebService),
                    };
                }
            }

            private static CollectionMetadata[] FlowExceptionHandlerCollectionMetadata
            {
                get
                {
                    // Fetched once per read and captured by the filter below, so the handler entry
                    // keeps handlers whose Flow is one of the WebFlow objects this collection
                    // holds.
                    var associatedFlows = DataFactory.GetCollection<Flows.WebFlow>();
                    // A one-entry array, so it can be wrapped by a CollectionMetadata the same way
                    // the AbstractFlow arrays are.
                    return new CollectionMetadata[]
                    {
                        new CollectionMetadata(DataFactory.GetFilteredCollection<Flows.ServerFlowExceptionHandlingFlow>(h => associatedFlows.Contains(h.Flow)), ESpaceInfoStrings.ExceptionHandlerForFlow, Resources.Error_handler),
                    };
                }
            }

            // moved from WebFlow.CollectionsMetadata.cs: a GetAllChildrenInScope override no base declares and nothing calls
            /// <summary>
            /// Children come first, then the theme. The theme is held in a field, not among the
            /// children, so it has to be appended here to be visible to scope lookups.
            /// includeAncestors is not read.
            /// </summary>
            public override IEnumerable<AbstractObject> GetAllChildrenInScope(bool includeAncestors)
            {
                // Yields lazily, in GetChildren order; the theme follows only after the caller has
                // consumed every child.
                foreach (AbstractObject child in GetChildren())
                {
                    yield return child;
                }

                if (_theme != null)
                {
                    yield return _theme;
                }
            }
        }
    }
}
