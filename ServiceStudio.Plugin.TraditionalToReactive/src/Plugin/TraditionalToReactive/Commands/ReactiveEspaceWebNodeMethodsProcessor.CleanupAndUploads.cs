/*
 * Post-processes a screen after it has been converted from a traditional web node to a reactive
 * one, editing the new node's model in place and in some steps reading the original node. Table
 * start-index variables get refresh-flow fixes, and unreferenced client actions and marked local
 * variables are removed. Upload-file variables are retyped to a referenced structure and their
 * file type is initialised in the preparation. Web destinations are re-imported by pairing nodes
 * on coordinates, and role-check action calls become client action calls.
 */
using C5;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Plugin.NRWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using WebScreen = ServiceStudio.Model.NRNodes.WebScreen;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    internal static partial class ReactiveEspaceWebNodeMethodsProcessor
    {
        /// <summary>
        /// Handles TableRecords widgets whose data set start index is a variable while the
        /// same-named original widget did not use a variable. For each refresh query referring to
        /// that data set, it inserts one of two nodes. If an Assign feeding the refresh already
        /// sets that variable, it may add a reset-start-index client action call. Otherwise it adds
        /// a new Assign that sets the variable to the original start index text.
        /// </summary>
        internal static void AssignTableRecordStartIndexVariable(Model.Nodes.AbstractWebInteractiveContentNode originalWebNode, Model.NRNodes.AbstractWebInteractiveContentNode newWebNode)
        {
            TableRecords[] tableRecords = newWebNode.AllWidgets.OfType<TableRecords>().ToArray();
            for (int i = 0; i < tableRecords.Length; i++)
            {
                TableRecords tableRecord = tableRecords[i];

                var dataSet = tableRecord.GetDataSource()?.TryGetDataSet();

                AbstractExpression variableToAssign = dataSet?.StartIndex;

                // Skips widgets with no data source, no data set, or a start index that is not a
                // plain variable.
                if (variableToAssign is not { IsAVariable: true })
                {
                    continue;
                }

                // Pairs widgets by name; the first original with that name is used, and null if
                // none matches.
                Model.WebWidgets.TableRecords tableRecordOriginal = originalWebNode.AllWidgets.OfType<Model.WebWidgets.TableRecords>().FirstOrDefault(t => t.Name == tableRecord.Name);
                // The original already bound the start index to a variable, so the conversion kept
                // it and nothing needs adding.
                if (tableRecordOriginal is { StartIndex.IsAVariable: true })
                {
                    continue;
                }

                Model.Nodes.RefreshQuery[] clientListQuery = dataSet?.Referers.OfType<Model.Nodes.RefreshQuery>().ToArray();
                for (int j = 0; clientListQuery != null && j < clientListQuery.Length; j++)
                {
                    Model.Nodes.RefreshQuery refreshQuery = clientListQuery[j];
                    // An in-link counts when its source is an Assign with at least one assignment
                    // whose variable display name equals the start index variable's.
                    var correspondentAssigns = refreshQuery.InLinks.Where(n => n.SourceNode is Model.Nodes.Assign assignNode && assignNode.GetDirectChildrenOfType<Model.Assignment>().Where(a => a.Variable.DisplayName == variableToAssign.DisplayName).ToList().Count > 0);
                    if (!correspondentAssigns.IsEmpty())
                    {
                        Model.Nodes.Assign assign = correspondentAssigns.First().SourceNode as Model.Nodes.Assign;
                        // Reads the value assigned to a variable displayed as "StartIndex", which
                        // may differ from the matched variable; null when there is no such
                        // assignment.
                        AbstractExpression assignValue = assign.Assignments.FirstOrDefault(assignments => assignments.Variable.DisplayName == "StartIndex")?.Value;
                        var startIndexExpression = tableRecordOriginal?.StartIndex?.DisplayName;
                        // The reset call only replaces a pattern where the original start index
                        // came from List_Navigation_GetStartIndex.
                        if (startIndexExpression == null || !startIndexExpression.Contains("List_Navigation_GetStartIndex",
                                StringComparison.Ordinal))
                        {
                            continue;
                        }
                        // The Assign must reset the start index to the literal 0; any other value
                        // leaves the flow as it is.
                        if (assignValue?.DisplayName != "0")
                        {
                            continue;
                        }
                        // Takes the first argument of the call, for example
                        // "List_Navigation_GetStartIndex(MyList, 10)" splits on '(' to "MyList,
                        // 10)", trims to "MyList, 10" and splits on ',' to "MyList".
                        var listDataSourceName =
                            startIndexExpression.Split('(').ElementAtOrDefault(1)?.Trim(')')
                                ?.Split(',').ElementAtOrDefault(0);
                        // Looks up the reset action among the client actions of the migration
                        // reference; without it no reset node is created.
                        var resetStartIndexAction = newWebNode.OwnerESpace.References.FirstIfSingleOrDefault(rf => rf.Name == "BridaNiaReactiveMigration")?.ReferenceClientActions
                            .FirstIfSingleOrDefault(ac =>
                                ac.Name == PipeConstants.List_Navigation_ResetStartIndex);
                        if (resetStartIndexAction != null)
                        {
                            // The new call is created in the same flow as the matched Assign.
                            var resetStartIndex =
                                new ExecuteClientAction(assign.Parent, PipeConstants.List_Navigation_ResetStartIndex)
                                {
                                    Action = resetStartIndexAction
                                };
                            // The first input parameter gets the parsed data source name.
                            if (resetStartIndex.Action.InputParameters.Any())
                            {
                                resetStartIndex.SetArgumentValue(resetStartIndex.Action.InputParameters?.First(),
                                    listDataSourceName);
                            }
                            var inLink = refreshQuery.InLinks.FirstIfSingleOrDefault();
                            if (inLink != null)
                            {
                                // The call is inserted on the refresh query's incoming link, so it
                                // runs just before the refresh.
                                FlowArrange.PlaceNodeInLink(inLink, resetStartIndex, false);
                            }
                        }
                    }
                    else
                    {
                        Assign newNodeAssign = new Assign(refreshQuery.Parent) { Label = variableToAssign.DisplayName + " Assign" };
                        newNodeAssign.SetPropertyValue(Model.ModelFrameworkConstants.PropertyNames.Label, $"{variableToAssign.DisplayName} Assign");
                        Assignment assignment = new Assignment(newNodeAssign);
                        assignment.SetVariable(variableToAssign.DisplayName);
                        // Copies the original start index expression text as the value, so the
                        // variable starts where the traditional table did.
                        assignment.SetValue(tableRecordOriginal.StartIndex.GetText());
                        // The new Assign takes the refresh query's position before the refresh
                        // query's incoming links are moved to it.
                        EspaceUtils.CopyNodeCoordinates(refreshQuery, newNodeAssign, true);

                        ExtensionMethods.ReplaceIncomingLinksWithNewNode(refreshQuery, newNodeAssign);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes client actions with zero referers, except the one named as the preparation,
        /// which is kept by name. The ToList snapshot lets actions be deleted while iterating.
        /// </summary>
        internal static void RemoveUnusedClientActions(Model.NRNodes.AbstractWebInteractiveContentNode target)
        {
            foreach (ClientScreenActionFlow action in target.ClientActions.Where(a => a.Name != PreparationActionName).ToList())
            {
                if (action.Referers.CountEquals(0))
                {
                    action.Delete();
                }
            }
        }

        /// <summary>
        /// Works only when the eSpace has a local structure named UploadedFile and some reference
        /// exposes a structure with the same name; otherwise returns without changes. Each local
        /// variable typed with the local structure is retyped to the first referenced one and gets
        /// a file-type assignment in the preparation.
        /// </summary>
        internal static void ReplaceUploadedFileStructureWithReference(Model.NRNodes.AbstractWebInteractiveContentNode newWebNode)
        {
            ESpace oSpace = newWebNode.OwnerESpace;

            var tempStructure = oSpace.Structures.FirstOrDefault(st => st.Name == WebUploadConstants.StructureName);

            if (tempStructure == null)
            {
                return;
            }

            var structureRef = oSpace.References.SelectMany(t => t.ReferenceStructures).FirstOrDefault(st => st.Name == WebUploadConstants.StructureName);

            if (structureRef == null)
            {
                return;
            }

            var uploadWidgetVariables = newWebNode.LocalVariables.Where(v => v.Type == tempStructure).ToList();
            foreach (LocalVariable localVariable in uploadWidgetVariables)
            {
                localVariable.Type = structureRef;
                CreateUploadWidgetPreparationAssignment(newWebNode, localVariable);
            }
        }

        static void CreateUploadWidgetPreparationAssignment(Model.NRNodes.AbstractWebInteractiveContentNode newWebNode, LocalVariable localVariable)
        {
            // Uses the existing preparation or creates one when the screen has none.
            ClientScreenActionFlow preparation = newWebNode.ClientActions.FirstOrDefault(a => a.Name == PreparationActionName) ??
                                                 CreatePreparationForReactiveScreen(newWebNode);
            // Inserts one Assign before every End of the preparation, so each path that finishes
            // the preparation sets Filetype to "application/octet-stream". With two End nodes and
            // two upload variables, each End ends up preceded by a chain of two Assigns.
            foreach (End end in preparation.Nodes.OfType<End>().ToList())
            {
                Assign assign = new Assign(preparation) { Label = $"{localVariable.Name}_Assign" };
                EspaceUtils.CopyNodeCoordinates(end, assign, true);
                Assignment assignment = new Assignment(assign);
                assignment.SetVariable($"{localVariable.Name}.{WebUploadConstants.FileType}");
                assignment.SetValue("\"application/octet-stream\"");

                //relink nodes
                foreach (AbstractLink inLink in end.InLinks.ToList())
                {
                    inLink.TargetNode = assign;
                }

                assign.LinkTo(end);
            }
        }

        /// <summary>
        /// Names used for the upload structure and its fields.
        /// </summary>
        static class WebUploadConstants
        {
            public const string StructureName = "UploadedFile";
            public const string FileContentType = "FileContentType";
            public const string FileName = "FileName";
            public const string FileSize = "FileSize";
            public const string FileType = "Filetype";
            public const string Content = "Content";
        }

        /// <summary>
        /// Runs two passes. It deletes local variables whose description is exactly "#DeleteAfter",
        /// then deletes IsLoadingScreen variables whose name appears in no parsed expression of the
        /// screen or its descendants.
        /// </summary>
        internal static void RemoveUnnecessaryLocalVariables(Model.NRNodes.AbstractWebInteractiveContentNode target)
        {
            target.LocalVariables.Where(a => string.Equals(a.Description, "#DeleteAfter", StringComparison.Ordinal)).ToList().ForEach(variable =>
            {
                variable.Delete();
            });

            foreach (var variable in target.LocalVariables.Where(v => v.Name == PipeConstants.IsLoadingScreen).ToList())
            {
                var isUsed = false;
                target.DoForSelfAndAllChildren(obj =>
                {
                    foreach (ParsedExpression expression in obj.GetParsedExpressions())
                    {
                        // A plain substring test, so an expression containing a longer name that
                        // includes this one also counts as a use and keeps the variable.
                        if (expression.GetText()?.Contains(variable.Name, StringComparison.Ordinal) == true)
                        {
                            isUsed = true;
                            // Leaves only the callback for the current object; the traversal
                            // continues but isUsed stays true.
                            return;
                        }
                    }
                });
                if (!isUsed)
                {
                    variable.Delete();
                }
            }
        }

        /// <summary>
        /// For each client action of the new screen, it finds the original flow. That is the screen
        /// action of the same name when exactly one matches, or the original preparation when the
        /// name equals its display name. Each WebDestination is paired with an original one at the
        /// same X and Y, and its destination is re-imported through callbacks that set it, map
        /// arguments and delete it. Unpaired nodes are left as they are.
        /// </summary>
        internal static void RefreshWebDestinationNodesInClientActions(Model.Nodes.AbstractWebInteractiveContentNode originalWebNode, Model.NRNodes.AbstractWebInteractiveContentNode newWebNode, TraditionalEspacePreparer preProcess)
        {
            ClientScreenActionFlow[] screenActions = newWebNode.ClientActions.ToArray();
            for (int i = 0; i < screenActions.Length; i++)
            {
                ClientScreenActionFlow action = screenActions[i];

                IEnumerable<WebDestination> webDestinationsNode = action.Nodes.OfType<WebDestination>();
                IEnumerable<AbstractNode> nodes = originalWebNode.ScreenActions.Where(a => a.Name == action.Name).FirstIfSingleOrDefault()?.Nodes;

                // The preparation check runs after the name lookup, so it overrides any screen
                // action result.
                if (action.Name == originalWebNode?.Preparation?.DisplayName)
                {
                    nodes = originalWebNode.Preparation.Nodes;
                }

                WebDestination[] webDestinations = webDestinationsNode.ToArray();
                for (int j = 0; j < webDestinations.Length; j++)
                {
                    WebDestination webDestinationNode = webDestinations[j];

                    // Coordinates act as the node identity; when several originals share a
                    // position, the first one wins.
                    WebDestination correspondentOriginalWebDestinationNode = nodes?.OfType<WebDestination>().Where(a => a.X == webDestinationNode.X && a.Y == webDestinationNode.Y).FirstOrDefault();
                    if (correspondentOriginalWebDestinationNode != null)
                    {
                        ConvertWebDestination.Import(webDestinationNode, newDestination => webDestinationNode.Destination = (IWebDestination)newDestination, () => ConvertWebDestination.MapDestinationArguments(webDestinationNode.Arguments, correspondentOriginalWebDestinationNode.Arguments), () => webDestinationNode.Destination?.Delete(),
                            correspondentOriginalWebDestinationNode.Destination, preProcess);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same coordinate pairing and destination re-import to the nodes of an
        /// exception handler flow.
        /// </summary>
        internal static void RefreshWebDestinationNodesInOnException(ServerFlowExceptionHandlingFlow originalOnException, FlowExceptionHandlingFlow newOnException, TraditionalEspacePreparer preProcess)
        {
            IEnumerable<AbstractNode> nodes = originalOnException.Nodes;

            WebDestination[] webDestinations = newOnException.Nodes.OfType<WebDestination>().ToArray();
            for (int j = 0; j < webDestinations.Length; j++)
            {
                WebDestination webDestinationNode = webDestinations[j];

                WebDestination correspondentOriginalWebDestinationNode = nodes.OfType<WebDestination>().Where(a => a.X == webDestinationNode.X && a.Y == webDestinationNode.Y).FirstOrDefault();
                if (correspondentOriginalWebDestinationNode != null)
                {
                    ConvertWebDestination.Import(webDestinationNode, newDestination => webDestinationNode.Destination = (IWebDestination)newDestination, () => ConvertWebDestination.MapDestinationArguments(webDestinationNode.Arguments, correspondentOriginalWebDestinationNode.Arguments), () => webDestinationNode.Destination?.Delete(),
                        correspondentOriginalWebDestinationNode.Destination, preProcess);
                }
            }
        }

        /// <summary>
        /// Replaces ExecuteAction nodes that call a Check...Role action with an ExecuteClientAction
        /// calling the eSpace client action of that name. For example, previous name
        /// "CheckAdminRole" and current name "CheckAdminRole2" looks up CheckAdminRole and keeps
        /// the node named CheckAdminRole2.
        /// </summary>
        internal static void ReplaceUsageOfRoles(Model.Nodes.AbstractWebInteractiveContentNode originalWebNode, Model.NRNodes.AbstractWebInteractiveContentNode newWebNode)
        {
            ESpace espace = newWebNode.OwnerESpace;

            foreach (ClientScreenActionFlow screenAction in newWebNode.ClientActions.ToArray())
            {
                foreach (ExecuteAction executeAction in screenAction.Nodes.OfType<ExecuteAction>().ToArray())
                {
                    string actualActionName = executeAction.Name;
                    string previousActionName = executeAction.PreviousActionValue?.PreviousName;

                    // The previous name, when recorded, identifies the role check; the current
                    // name may have been changed.
                    string targetActionName = string.IsNullOrEmpty(previousActionName) ? actualActionName : previousActionName;
                    if (targetActionName.StartsWith("Check", StringComparison.Ordinal) && targetActionName.EndsWith("Role", StringComparison.Ordinal))
                    {
                        ClientActionFlow correspondentClientActionFlow = espace.ClientActionFlows.FirstOrDefault(ca => ca.Name == targetActionName);
                        if (correspondentClientActionFlow != null)
                        {
                            ExecuteClientAction newExecuteClientAction = new ExecuteClientAction(executeAction.Parent, actualActionName)
                            {
                                Action = correspondentClientActionFlow
                            };

                            // Nodes without a matching client action flow are left unchanged.
                            executeAction.ReplaceNode(newExecuteClientAction, true);

                            // The name is set again after the replacement so the new node ends up
                            // with the current action name.
                            newExecuteClientAction.SetName(actualActionName);
                        }
                    }
                }
            }
        }
    }
}
