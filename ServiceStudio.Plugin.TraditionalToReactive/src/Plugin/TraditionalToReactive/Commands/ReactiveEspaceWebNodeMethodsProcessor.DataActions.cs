/*
 * Converts data-fetching parts of a traditional web screen into reactive-screen equivalents, then
 * patches widget wiring on the new screen. Advanced SQL nodes become data actions fetched at
 * start, with one output "List" typed as a list of an anonymous structure that mirrors the query's
 * output records. A "SiteProperties" local variable becomes a data action with one output per
 * attribute, and the Preparation action refreshes it. Pagination widgets lose legacy sorting and
 * get their LineCount argument rebound, and OnSort handlers without a destination are bound to a
 * matching screen action. The methods keep no shared state and work on the new web node they are
 * given; the original node is read only to resolve types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Clone;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NREvents;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using AnonymousStructureAttribute = ServiceStudio.Model.AnonymousStructureAttribute;
using ClientWidgetInstance = ServiceStudio.Model.NRWebWidgets.WebBlockInstance;
using NRAbstractWebInteractiveContentNode = ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode;
using TableRecords = ServiceStudio.Plugin.NRWidgets.TableRecords;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    internal static partial class ReactiveEspaceWebNodeMethodsProcessor
    {
        /// <summary>
        /// Builds a data action flow of Start, a clone of the original query node, an Assign and
        /// End, laid out top to bottom. Its output holds one attribute per record in the query's
        /// output structure.
        /// </summary>
        private static DataScreenActionFlow CreateDataActionForAdvancedSQL(AbstractWebInteractiveContentNode originalWebNode, NRAbstractWebInteractiveContentNode newWebNode,
            AbstractNode node)
        {
            var name = node.Name;
            var advancedQuery = node as AdvancedQuery;
            var newAdvancedQuery = new DataScreenActionFlow(newWebNode, null);
            newAdvancedQuery.SetName(name);
            newAdvancedQuery.Fetch = DataSourceFetch.AtStart;
            // The first output parameter, if any, is renamed "List" and retyped. Without one, the
            // flow is still built but gets no typed output.
            var advancedQueryOutputPar = newAdvancedQuery.OutputParameters.FirstOrDefault();
            if (advancedQueryOutputPar != null)
            {
                advancedQueryOutputPar.SetName("List");
                var outputStructure = new AnonymousStructure(newWebNode.OwnerESpace);
                var outputList = new ListType(newWebNode.OwnerESpace, outputStructure);
                foreach (var advancedQueryOutputStructure in advancedQuery.OutputStructure.ToArray())
                {
                    AbstractType abstractType;
                    // Each record type is looked up by name in the new eSpace, according to its
                    // kind: entities, structures, or the entities or structures of any reference,
                    // taking the first name match.
                    switch (advancedQueryOutputStructure.Record)
                    {
                        case Entity _:
                            abstractType = newWebNode.OwnerESpace.Entities.Where(x => x.Name == advancedQueryOutputStructure.Record.Name).FirstOrDefault();
                            break;
                        case Structure _:
                            abstractType = newWebNode.OwnerESpace.Structures.Where(h => h.Name == advancedQueryOutputStructure.Record.Name).FirstOrDefault();
                            break;
                        case ReferenceEntity _:
                            abstractType = newWebNode.OwnerESpace.References.SelectMany(xr => xr.ReferenceEntities).FirstOrDefault(xt => xt.Name == advancedQueryOutputStructure.Record.Name);
                            break;
                        case ReferenceStructure _:
                            abstractType = newWebNode.OwnerESpace.References.SelectMany(xr => xr.ReferenceStructures).FirstOrDefault(xt => xt.Name == advancedQueryOutputStructure.Record.Name);
                            break;
                        
                        default:
                            abstractType = null;
                            break;
                    }
                    // When no lookup matched, or the record kind is none of the four, it falls
                    // back to resolving the entity as a reference through the original web node.
                    if (abstractType == null)
                    {
                        abstractType = newWebNode.GetEntityAsReferenceIfAvailable(originalWebNode, advancedQueryOutputStructure.Record.Name);
                    }
                    // The attribute is created on outputStructure, named after the record and
                    // given the resolved type, which can still be null if the fallback found
                    // nothing.
                    var structureAttribute = new AnonymousStructureAttribute(outputStructure, advancedQueryOutputStructure.Record.Name)
                    {
                        Type = abstractType
                    };
                }
                advancedQueryOutputPar.Type = outputList;
            }

            var advancedQueryStart = new Start(newAdvancedQuery);
            // The original query node is cloned into the new flow. Its name is used below to read
            // its result.
            var advancedQueryAssign = ObjectCloner.CloneObject(node, newAdvancedQuery) as AbstractNode;
            var assignNode = new Assign(newAdvancedQuery);
            var newAssign = new Assignment(assignNode);
            var advancedQueryEnd = new End(newAdvancedQuery);

            // Only Y is set on the assign and end nodes (2200, 3400, 4800), which stacks the nodes
            // vertically below Start.
            advancedQueryAssign.SetPropertyValue("Y", 2200);
            advancedQueryAssign.SetPropertyValue("X", 1000);
            assignNode.SetPropertyValue("Y", 3400);
            advancedQueryEnd.SetPropertyValue("Y", 4800);
            advancedQueryStart.LinkTo(advancedQueryAssign);
            advancedQueryAssign.LinkTo(assignNode);
            assignNode.LinkTo(advancedQueryEnd);

            // Copies the cloned query's result into the data action output. For example, a clone
            // named GetUsers gives List = GetUsers.List.
            newAssign.SetVariable("List");
            newAssign.SetValue($"{advancedQueryAssign.Name}.List");

            return newAdvancedQuery;
        }

        /// <summary>
        /// For every End node in the flow, adds an Assign at the End's coordinates that sets
        /// "&lt;data action name&gt;.&lt;ready name&gt;" to True, for example GetData.IsReady =
        /// True. The End's incoming links are moved onto that Assign.
        /// </summary>
        private static void CreateOnStartReadyAssignment(AbstractScreenActionFlow preparation, GenericOutputParameter ready)
        {
            // The End nodes are collected into a list before new nodes are added to
            // preparation.Nodes.
            var originalEnds = preparation.Nodes.OfType<End>().ToList();
            foreach (var originalEnd in originalEnds)
            {
                var readyNode = new Assign(preparation);
                var _ = new Assignment(readyNode, $"{(ready.Parent as DataScreenActionFlow).Name}.{ready.Name}", "True");
                EspaceUtils.CopyNodeCoordinates(originalEnd, readyNode, false);
                
                //Change original links
                foreach (var link in originalEnd.InLinks.ToList())
                {
                    // Each incoming link is retargeted so flows that ended here now reach the
                    // ready assignment first.
                    link.TargetNode = readyNode;
                }
                originalEnd.ReplaceIncomingLinksWithNewNode(readyNode);
            }

        }

        /// <summary>
        /// Replaces the "SiteProperties" screen variable with a data action of the same name. Each
        /// of its outputs is filled from the matching Site.&lt;attribute&gt;, and Preparation
        /// refreshes the action.
        /// </summary>
        internal static void CreateDataActionForSiteProperties(AbstractWebInteractiveContentNode originalWebNode, NRAbstractWebInteractiveContentNode newWebNode)
        {
            var sitePropertiesVar = newWebNode.LocalVariables.Where(lv => lv.Name == "SiteProperties").FirstIfSingleOrDefault();
            // Nothing is converted when the lookup yields no variable.
            if (sitePropertiesVar == null)
            {
                return;
            }
            var newSiteProperties = new DataScreenActionFlow(newWebNode, null)
            {
                Fetch = DataSourceFetch.AtStart
            };
            // The default output parameter is deleted; outputs are instead created one per site
            // attribute below.
            newSiteProperties.OutputParameters.FirstOrDefault()?.Delete();
            var start = new Start(newSiteProperties);
            var end = new End(newSiteProperties) { Y = 3200 };
            var assign = new Assign(newSiteProperties) { Y = 2000 };
            start.LinkTo(assign);
            assign.LinkTo(end);
            // Original attribute names are captured before renaming, because the loops below need
            // them after the attributes are renamed.
            var siteAttributes = sitePropertiesVar.GetElementAttributes().Cast<AnonymousStructureAttribute>().Select(attribute => (attribute, attribute.Name)).ToArray();
            // Each attribute first gets a temporary unique name, such as "Title" at index 0
            // becoming "TitleTemp0". This keeps the originals from clashing with the new output
            // parameters that take those names.
            for (var i = 0; i < siteAttributes.Length; i++)
            {
                siteAttributes[i].attribute.SetName($"{siteAttributes[i].Name}Temp{i}");
            }
            foreach (var (attribute, originalName) in siteAttributes)
            {
                var newOutputParameter = new GenericOutputParameter(newSiteProperties, null);
                newOutputParameter.SetName(originalName);
                newOutputParameter.Type = attribute.Type;
                // The attribute takes the output parameter's final name so the two stay in step.
                attribute.SetName(newOutputParameter.Name);
                var newAssignment = new Assignment(assign);
                newAssignment.SetVariable(newOutputParameter.Name);
                // For example, an attribute named Title gives output Title = Site.Title.
                newAssignment.SetValue("Site." + originalName);
            }

            // The variable is deleted only after every attribute has been read and renamed.
            sitePropertiesVar.Delete();

            newSiteProperties.SetName("SiteProperties");
            var preparation = newWebNode.ClientActions
                .Where(x => x.Name == "Preparation")
                .FirstOrDefault();
            
            // Screens without a Preparation client action get one created, so the refresh always
            // has a host.
            if (preparation == null)
            {
                preparation = CreatePreparationForReactiveScreen(newWebNode);
            }

            // The refresh targets the new data action and is inserted before the first node after
            // Preparation's Start, shifting later nodes by 2000. Links that pointed to that node
            // are then moved onto the refresh.
            var refreshQuery = new RefreshQuery(preparation)
            {
                Target = newSiteProperties
            };
            var siteStart = preparation.Nodes.OfType<Start>().FirstIfSingleOrDefault();
            var siteFirstNode = siteStart?.Links.FirstOrDefault()?.TargetNode;
            EspaceUtils.InsertNodeWithShift(refreshQuery, preparation, siteFirstNode, 2000);
            siteFirstNode.ReplaceIncomingLinksWithNewNode(refreshQuery);
        }
        
        /// <summary>
        /// Runs two passes over client widget instances. Widgets whose argument set equals the four
        /// pagination names have legacy table sorting removed. Widgets whose argument set equals
        /// StartIndex, LineCount and TotalRowCount get their LineCount argument rebound.
        /// </summary>
        internal static void ProcessRichWidgetNavigation(NRAbstractWebInteractiveContentNode target)
        {
            //First remove the legacy sorting from the pagination widgets
            var expectedPaginationArgs = new List<string> { "ListWidgetId", "LineCount", "TotalRowCount", "MaxPageNumbers" };
            var pagWidgets =
                target.AllWidgets.OfType<ClientWidgetInstance>().Where(wi => wi.DoesArgumentSetEquals(expectedPaginationArgs))
                    .ToArray();
            foreach (var clientWidget in pagWidgets)
            {
                ConvertPagination.RemoveLegacySortFromTable(clientWidget);
            }
            
            //Now we handle any "rows per page" selection that might be necessary
            var expectedLineCountArgs = new List<string> { "StartIndex", "LineCount", "TotalRowCount" };
            var lineCountWidgets =
                target.AllWidgets.OfType<ClientWidgetInstance>().Where(wi => wi.DoesArgumentSetEquals(expectedLineCountArgs))
                    .ToArray();
            foreach (var clientWidget in lineCountWidgets)
            {
                // Widgets without a LineCount input parameter are skipped.
                var linesPerPageArgObject = clientWidget.Arguments.Select(arg => arg.Parameter)
                    .Where(param => param?.Name == "LineCount")
                    .OfType<IInputParameterSignature>()
                    .FirstOrDefault();
                if (linesPerPageArgObject == null)
                {
                    continue;
                }
                //We need to try and find the parent record list widget with the appropriate start index, otherwise use the default
                var recordsWidget = FindTableRecordsInParentHierarchy(clientWidget);
                // The prefix defaults to "StartIndex" when no enclosing TableRecords or data
                // source is found.
                var queryLocalVarName = "StartIndex";
                if (recordsWidget != null)
                {
                    var dataSource = recordsWidget.GetDataSource();
                    if (dataSource != null)
                    {
                        // A data source shown as "GetUsers.List" yields the prefix "GetUsers". The
                        // code then looks for a local variable named "GetUsersStartIndex" and, if
                        // found, sets the argument to "GetUsersStartIndex.StartIndex"; otherwise
                        // it sets it to plain "StartIndex".
                        queryLocalVarName = StringUtils.RemoveIfEndsWith(dataSource.DisplayName, ".List");
                    }
                }
                //try and find the right local variable
                var localVar = target.LocalVariables.FirstOrDefault(lv => lv.Name == $"{queryLocalVarName}StartIndex");
                if (localVar != null)
                {
                    clientWidget.Arguments.SetArgumentValue(linesPerPageArgObject, $"{localVar.Name}.StartIndex");
                }
                else
                {
                    clientWidget.Arguments.SetArgumentValue(linesPerPageArgObject, "StartIndex");
                }
            }
        }

        /// <summary>
        /// For each TableRecords widget, an OnSort handler with no destination is bound to the
        /// screen action named "&lt;table name&gt;OnSort", matched by exact ordinal comparison. For
        /// example, UsersTable is bound to UsersTableOnSort. Its custom event arguments are then
        /// synced. Handlers that already have a destination are left untouched.
        /// </summary>
        internal static void AssignTableRecordsOnSortActions(NRAbstractWebInteractiveContentNode newWebNode)
        {
            var tableRecords = newWebNode.AllWidgets.OfType<TableRecords>().ToArray();
            for (var i = 0; i < tableRecords.Length; i++)
            {
                var tableRecord = tableRecords[i];
                var onSortHandler = tableRecord.EventHandlers.FirstOrDefault(eventHandler =>
                    string.Equals(eventHandler.Name, "OnSort", StringComparison.Ordinal));
                if (onSortHandler is {Destination: null})
                {
                    var onSortAction = newWebNode.ScreenActions.FirstOrDefault(action =>
                        string.Equals(action.Name, $"{tableRecord.Name}OnSort",
                            StringComparison.Ordinal));
                    if (onSortAction != null)
                    {
                        onSortHandler.SetPropertyValue(AbstractClientSideEvent.DestinationPropertyDescriptor.Name,
                            onSortAction);
                        onSortHandler.SyncCustomEventArgumentsIfNeeded();
                    }
                }
            }
        }

        /// <summary>
        /// Walks up from the widget's parent toward the root. At each ancestor that is an
        /// AbstractWidget, it returns the first TableRecords among that ancestor's child widgets,
        /// so the nearest level wins. It returns null when no ancestor has one.
        /// </summary>
        private static TableRecords FindTableRecordsInParentHierarchy(IWidget widget)
        {
            for (var childWidgetParent = widget.Parent;
                 childWidgetParent != null;
                 childWidgetParent = childWidgetParent.Parent)
            {
                var widgetCandidate =
                    childWidgetParent as AbstractWidget;
                var possibleTableRecordsWidget = widgetCandidate
                    ?.GetChildWidgets()?.OfType<TableRecords>().FirstOrDefault();
                if (possibleTableRecordsWidget != null)
                {
                    return possibleTableRecordsWidget;
                }
            }

            return null;
        }
    }
}
