/*
 * Converts the nodes of traditional screen actions and exception handlers into nodes of reactive
 * flows, and rebuilds the links between them. Each conversion pass fills a dictionary that maps
 * every kept original node to its new counterpart; nodes that are skipped get no entry.
 * ReCreateLinks then uses that dictionary to rebuild links between the new nodes. Next, the
 * recorded execute-action pairs get their arguments and mappings copied. Last, switch conditions
 * are re-pointed at the rebuilt Condition links, so the order of these three calls matters.
 * Separate helpers place exception-handler local variables and reconnect web destination nodes by
 * matching their coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Clone;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using NRFlows = ServiceStudio.Model.NRFlows;
using NRNodes = ServiceStudio.Model.NRNodes;
using Comment = ServiceStudio.Model.Links.Comment;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    internal static partial class ReactiveEspaceWebNodeMethodsProcessor
    {
        /// <summary>
        /// Clones each local variable of the original handler. A variable that is referenced by any
        /// node inside a dataset goes to the new handler's parent; every other variable goes to the
        /// new handler itself.
        /// </summary>
        internal static void CreateExceptionVariables(ServerFlowExceptionHandlingFlow originalOnException, NRFlows.FlowExceptionHandlingFlow newOnException)
        {
            foreach (var localVariable in originalOnException.LocalVariables)
            {
                // A variable with no referers makes Any return false, so it lands in the handler.
                if (localVariable.Referers.Any(n => n.IsInsideDataSet))
                {
                    ObjectCloner.CloneObject(localVariable, newOnException.Parent);
                }
                else
                {
                    ObjectCloner.CloneObject(localVariable, newOnException);
                }
            }
        }

        /// <summary>
        /// For every client action of the new node, finds the original node collection: the screen
        /// action with the same name, or the preparation when the action's name equals the
        /// preparation's display name. It then pairs each WebDestination in the new action with an
        /// original WebDestination at the same X and Y. New destinations with no match are left
        /// untouched.
        /// </summary>
        internal static void RefreshWebDestinationNodesInOnException(AbstractWebInteractiveContentNode originalWebNode, NRNodes.AbstractWebInteractiveContentNode newWebNode, TraditionalEspacePreparer preProcess)
        {
            // Both loops walk array snapshots rather than the live collections.
            var clientScreenActionFlows = newWebNode.ClientActions.ToArray();
            for (var i = 0; i < clientScreenActionFlows.Length; i++)
            {
                var action = clientScreenActionFlows[i];
                var newWebNodeDestinationNodes = action.Nodes.OfType<WebDestination>(); 
                var originalWebScreenAction = originalWebNode.ScreenActions
                    .Where(a => a.Name == action.Name)
                    .FirstIfSingleOrDefault();
                var originalNodes = originalWebScreenAction?.Nodes;

                // A name that equals the preparation's display name takes precedence, even when a
                // screen action with that name was also found.
                if (action.Name == originalWebNode?.Preparation?.DisplayName)
                {
                    originalNodes = originalWebNode.Preparation.Nodes;
                }

                var webDestinationNodes = newWebNodeDestinationNodes.ToArray();
                for (int j = 0; j < webDestinationNodes.Length; j++)
                {
                    var webDestinationNode = webDestinationNodes[j];
                    // Exact coordinate equality pairs the nodes, and the first match wins. For
                    // example, a new destination at (120, 340) pairs only with an original at
                    // exactly (120, 340). When originalNodes is null, the result is null and the
                    // node is skipped.
                    var correspondentOriginalWebDestinationNode = originalNodes?.OfType<WebDestination>()
                                                                                     .Where(a => a.X == webDestinationNode.X && a.Y == webDestinationNode.Y)
                                                                                     .FirstOrDefault();
                    if (correspondentOriginalWebDestinationNode != null)
                    {
                        // Passes three callbacks to Import: one stores the converted destination
                        // on the new node, one maps arguments from the matched original, and one
                        // deletes the new node's current destination. The original destination and
                        // the preparer are passed as well.
                        ConvertWebDestination.Import(
                            webDestinationNode,
                            (newDestination) => webDestinationNode.Destination = (IWebDestination)newDestination,
                            () =>
                            {
                                ConvertWebDestination.MapDestinationArguments(webDestinationNode.Arguments, correspondentOriginalWebDestinationNode.Arguments);
                            },
                            () =>
                            {
                                webDestinationNode.Destination?.Delete();
                            },
                            correspondentOriginalWebDestinationNode.Destination,
                            preProcess);
                    }
                }
            }
        }

        /// <summary>
        /// Converts the enabled nodes of one screen action type by type, recording each conversion
        /// in clones. Nodes that produce no entry lose all their links, because ReCreateLinks only
        /// joins nodes that both appear in the dictionary.
        /// </summary>
        private static void CloneAndLinkActionNodes(AbstractWebInteractiveContentNode originalWebNode, NRNodes.AbstractWebInteractiveContentNode newWebNode, AbstractContentNodeActionFlow originalScreenAction, AbstractScreenActionFlow newScreenAction)
        {
            var clones = new Dictionary<AbstractNode, AbstractNode>();
            var executeActions = new List<(ExecuteAction originalNode, AbstractExecuteAction cloneNode)>();
            foreach (var node in originalScreenAction.Nodes.ToArray())
            {
                if (node.IsDisabled)
                {
                    continue;
                }

                if (node is DataSet)
                {
                    // The dataset itself is cloned onto the screen rather than into the action. A
                    // RefreshQuery placed at the original coordinates takes its place in the
                    // action's flow, so its links attach to the refresh.
                    var clonedWebScreenDataSet = ObjectCloner.CloneObject(node.AsAbstractObject(), newWebNode) as NRNodes.WebScreenDataSet;
                    foreach (var ListType in node.ReferedObjects.OfType<ListType>().ToArray())
                    {
                        foreach (var widget in ListType.Referers.OfType<ListRecords>().ToArray())
                        {
                            // Paging comes only from list and table widgets inside this screen. If
                            // several qualify, each call overwrites the last, so the last widget
                            // visited sets the values.
                            if (originalWebNode.GetChildWidgets().Contains(widget))
                            {
                                clonedWebScreenDataSet.SetMaxRecords(widget.LineCount.GetText());
                                clonedWebScreenDataSet.SetStartIndex(widget.StartIndex.GetText());
                            }
                        }

                        foreach (var widget in ListType.Referers.OfType<TableRecords>().ToArray())
                        {
                            if (originalWebNode.GetChildWidgets().Contains(widget))
                            {
                                clonedWebScreenDataSet.SetMaxRecords(widget.LineCount.GetText());
                                clonedWebScreenDataSet.SetStartIndex(widget.StartIndex.GetText());
                            }
                        }
                    }

                    // Falls back to DefaultMaxRecords when no widget on the screen supplied a line
                    // count.
                    if (clonedWebScreenDataSet.MaxRecords == null)
                    {
                        clonedWebScreenDataSet.SetMaxRecords(DefaultMaxRecords);
                    }
                    clonedWebScreenDataSet.Fetch = DataSourceFetch.OnDemand;

                    var refreshQuery = new RefreshQuery(newScreenAction);

                    refreshQuery.Target = clonedWebScreenDataSet;
                    EspaceUtils.CopyNodeCoordinates(node, refreshQuery);

                    clones[node] = refreshQuery;
                }
                else if (node is AdvancedQuery)
                {
                    // An advanced query becomes a data action plus a refresh node. Only the
                    // refresh node stands in for the original in the flow.
                    var advancedSQLDataAction = CreateDataActionForAdvancedSQL(originalWebNode, newWebNode, node);
                    var dataActionRefreshNode = CreateDataActionRefreshNodeForAdvancedSQL(newScreenAction, node, advancedSQLDataAction);

                    clones[node] = dataActionRefreshNode;
                }
                else if (node is AjaxRefresh)
                {
                    // AjaxRefresh, SendEmail and the Excel nodes are dropped here, together with
                    // every link touching them.
                    continue;
                }
                else if (node is Download)
                {
                    var download = node as Download;
                    var downloadClone = new NRNodes.Download(newScreenAction);

                    EspaceUtils.CopyNodeCoordinates(node, downloadClone);

                    downloadClone.SetFilename(download.Filename?.GetText());
                    downloadClone.SetContent(download.Content?.GetText());

                    clones[node] = downloadClone;
                }
                else if (node is SendEmail)
                {
                    continue;
                }
                else if (node is ExecuteAction executeAction)
                {
                    // A call is replaced with a client action only when two conditions hold: the
                    // referenced action's key appears in the server-to-client mapping, and its
                    // reference belongs to one of the convertible modules. The new node is named
                    // by the mapped name. Its Action is the client action of that name in the
                    // migration reference, or null if the reference or the action is not found.
                    var knownConvertedServerAction = FindKnownConvertedServerActions(executeAction);
                    var executeActionReference = executeAction.Action?.Parent as Reference;

                    if (knownConvertedServerAction != null && 
                        MigrationConstants.ConvertibleServerActionReferenceModuleKeys.Any(key => executeActionReference.IsParentEspaceReferenceOf(key)))
                    {
                        var srvModule = newWebNode.OwnerESpace.References.Where(rf => (rf.Name == "BridaNiaReactiveMigration")).FirstIfSingleOrDefault();
                        var clientAction = srvModule?.ReferenceClientActions.Where(ac => (ac.Name == knownConvertedServerAction)).FirstIfSingleOrDefault();
                        var actionReferenceClone = new NRNodes.ExecuteClientAction(newScreenAction, knownConvertedServerAction)
                        {
                            Action = clientAction
                        };

                        clones[node] = actionReferenceClone;
                        // The pair is recorded so that arguments and mappings can be copied after
                        // the links exist.
                        executeActions.Add((executeAction, actionReferenceClone));
                    }
                    else
                    {
                        // Any other call is cloned as it is into the new screen action.
                        var actionCopy = (AbstractExecuteAction)ObjectCloner.CloneObject(node, newScreenAction);
                        executeActions.Add((executeAction, actionCopy));
                        clones[node] = actionCopy;
                    }
                }
                else if (node is ExcelToRecordList || node is RecordListToExcel)
                {
                    continue;
                }
                else
                {
                    var clonedAction = (AbstractNode)ObjectCloner.CloneObject(node, newScreenAction);
                    clones[node] = clonedAction;
                }
            }

            // Switch conditions are handled after ReCreateLinks because they search the new
            // switch's Condition links, which only exist once links are rebuilt.
            ReCreateLinks(clones);
            CopyExecuteActionArgumentsAndMappings(executeActions);
            AddLinkRefToSwitchNodesConditions(clones);
        }

        /// <summary>
        /// Returns the client action name mapped to the call's original key. Returns null when the
        /// action is not a ReferenceAction, when it has no original key, or when the key is absent
        /// from the mapping.
        /// </summary>
        private static string FindKnownConvertedServerActions(ExecuteAction executeAction)
        {
            BridaNia.ObjectKeys.ObjectKey referencedActionKeyOfAction = ((executeAction.Action as ReferenceAction)?.OriginalKey);
            if (referencedActionKeyOfAction == null)
            {
                return null;
            }

            if (!MigrationConstants.ServerToClientActionMapping.TryGetValue(referencedActionKeyOfAction, out string convertedName))
            {
                return null;
            }

            return convertedName;
        }

        /// <summary>
        /// Same clone-link-map sequence as for screen actions, but dataset, advanced query,
        /// AjaxRefresh, Download, SendEmail and Excel nodes are all dropped. Calls to two specific
        /// referenced server actions become client action calls, but only when their reference
        /// belongs to the given module. Every other node is cloned into the new handler.
        /// </summary>
        internal static void CloneAndLinkExceptionNodes(NRFlows.WebFlow newWebFlow, ServerFlowExceptionHandlingFlow originalOnException, NRFlows.FlowExceptionHandlingFlow newOnException)
        {
            var clones = new Dictionary<AbstractNode, AbstractNode>();
            var executeActions = new List<(ExecuteAction originalNode, AbstractExecuteAction cloneNode)>();

            foreach (var node in originalOnException.Nodes.ToArray())
            {
                if (node.IsDisabled)
                {
                    continue;
                }

                if (!(
                    node is DataSet ||
                    node is AdvancedQuery ||
                    node is AjaxRefresh ||
                    node is Download ||
                    node is SendEmail))
                {
                    if (node is ExecuteAction executeAction)
                    {
                        var actionKey = (string)null;
                        // Each matched key selects the client action name that is looked up and
                        // used below.
                        if ((executeAction.Action as ReferenceAction).IsServerActionReferenceOf("2YCuqrXUrWhaUTY0YqmFDg"))
                        {
                            actionKey = "Feedback_Message";
                        }
                        else if ((executeAction.Action as ReferenceAction).IsServerActionReferenceOf("ryxptVmioyYKEw_QWLeQpA"))
                        {
                            actionKey = "List_Navigation_ResetStartIndex";
                        }

                        if (actionKey != null)
                        {
                            // A matched action whose reference is in another module falls through
                            // to the plain clone below.
                            if ((executeAction.Action?.Parent as Reference).IsParentEspaceReferenceOf("sxSgg9oQRkKKlyKvezqjKg"))
                            {
                                //no novo web flow usar o clientmodule migracao
                                var srvModuleClone = newWebFlow.OwnerESpace.References.Where(rf => (rf.Name == "BridaNiaReactiveMigration")).FirstIfSingleOrDefault();
                                var actionReferenceClone = srvModuleClone?.ReferenceClientActions.Where(ac => (ac.Name == actionKey)).FirstIfSingleOrDefault();
                                var executeAct = new NRNodes.ExecuteClientAction(newOnException, actionKey);

                                executeAct.Action = actionReferenceClone;
                                clones[node] = executeAct;
                                executeActions.Add((executeAction, (AbstractExecuteAction)executeAct));
                                // The continue skips the generic clone, so the node is not added
                                // twice.
                                continue;
                            }
                        }

                        var actionCopy = (AbstractExecuteAction)ObjectCloner.CloneObject(node, newOnException);

                        executeActions.Add((executeAction, actionCopy));
                        clones[node] = actionCopy;
                    }
                    else if (node is ExcelToRecordList || node is RecordListToExcel)
                    {
                        // Skip Excel conversion nodes
                        continue;
                    }
                    else
                    {
                        var clonedAction = (AbstractNode)ObjectCloner.CloneObject(node, newOnException);
                        clones[node] = clonedAction;
                    }
                }
            }

            ReCreateLinks(clones);
            CopyExecuteActionArgumentsAndMappings(executeActions);
            AddLinkRefToSwitchNodesConditions(clones);
        }

        /// <summary>
        /// Rebuilds one incoming link between the clones of its source and target, keeping the link
        /// type and its payload: the Condition index, the Named name and the Relationship
        /// attribute. Both ends must be keys in clones. Callers check the source, and the target is
        /// the key being visited. Any unlisted link type throws NotImplementedException.
        /// </summary>
        private static void CreateNewLinkBasedOnLinkType(Dictionary<AbstractNode, AbstractNode> clones, AbstractNode key, AbstractLink inLink)
        {
            if (inLink is Sequence)
            {
                new Sequence(clones[inLink.SourceNode], clones[key]);
            }
            else if (inLink is True)
            {
                new True(clones[inLink.SourceNode], clones[key]);
            }
            else if (inLink is False)
            {
                new False(clones[inLink.SourceNode], clones[key]);
            }
            else if (inLink is Condition condition)
            {
                new Condition(clones[inLink.SourceNode], condition.Index, clones[key]);
            }
            else if (inLink is Named named)
            {
                new Named(clones[inLink.SourceNode], inLink.Name, clones[key]);
            }
            else if (inLink is Otherwise otherwise)
            {
                new Otherwise(clones[inLink.SourceNode], clones[key]);
            }
            else if (inLink is Cycle cycle)
            {
                new Cycle(clones[inLink.SourceNode], clones[key]);
            }
            else if (inLink is Navigation navigation)
            {
                new Navigation(clones[inLink.SourceNode], clones[key]);
            }
            else if (inLink is Relationship relationship)
            {
                new Relationship(clones[inLink.SourceNode], relationship.Attribute, clones[key]);
            }
            else if (inLink is Comment comment)
            {
                new Comment(clones[inLink.SourceNode], clones[key]);
            }
            else
            {
                throw new NotImplementedException($"Link of type '{inLink.GetType()}' was not implemented.");
            }
        }

        /// <summary>
        /// For each cloned Switch, points every new condition at the rebuilt Condition link whose
        /// target matches the original target. The flag starts true and becomes false once any
        /// original condition has a null Value. The flag is declared outside the switch loop, so it
        /// is not reset between switches.
        /// </summary>
        internal static void AddLinkRefToSwitchNodesConditions(Dictionary<AbstractNode, AbstractNode> clones)
        {
            var hasDefaultSwitchConditions = true;
            foreach (var switchCloneNode in clones.Where(x => x.Key is Switch))
            {
                var originalSwitchNode = switchCloneNode.Key as Switch;
                var newSwitchNode = switchCloneNode.Value as Switch;
                foreach (var originalSwitchCondition in originalSwitchNode.Conditions.ToList())
                {
                    if ((originalSwitchCondition.Value != null) && (originalSwitchCondition.Link != null))
                    {
                        // Conditions are paired by the text of their Value, and the first new
                        // condition with equal text is used.
                        var newSwitchCondition = newSwitchNode.Conditions.Where(x => x.Value?.GetText() == originalSwitchCondition.Value.GetText()).FirstOrDefault();

                        if (newSwitchCondition != null)
                        {
                            if (clones.TryGetValue(originalSwitchCondition.Link.TargetNode, out AbstractNode mappedTargetNode))
                            {
                                // Matches on the target's Key, not on object identity. The first
                                // outgoing Condition link of the new switch that points at the
                                // mapped target wins.
                                var linkSource = newSwitchNode.Links.OfType<Condition>().Where(x => x.TargetNode.Key == mappedTargetNode.Key).FirstOrDefault();

                                if (linkSource != null)
                                {
                                    newSwitchCondition.Link = (Condition)linkSource;
                                }
                            }
                        }
                    }
                    else
                    {
                        // This branch runs when Value or Link is null. Only a null Value clears
                        // the flag; a valued condition without a link leaves it as it was.
                        hasDefaultSwitchConditions = hasDefaultSwitchConditions && (originalSwitchCondition.Value != null);
                    }
                }

                // While the flag holds, new conditions with a null or empty value are unlinked and
                // deleted. For example, if the original switch had only the valued conditions "x >
                // 1" and "x > 2", an empty condition on the clone is removed.
                if (hasDefaultSwitchConditions)
                {
                    foreach (var emptyNewSwitchCondition in newSwitchNode.Conditions.ToList())
                    {
                        if ((emptyNewSwitchCondition.Value == null) ||
                            (emptyNewSwitchCondition.Value.GetText().IsNullOrEmpty()))
                        {
                            emptyNewSwitchCondition.Link = null;
                            emptyNewSwitchCondition.Delete();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks each original node's incoming links and recreates only those whose source was also
        /// cloned. Each link is visited once, through its target, so no link is created twice. For
        /// example, a Sequence from A to B yields a Sequence between their clones, but if A was an
        /// AjaxRefresh, nothing is created.
        /// </summary>
        internal static void ReCreateLinks(Dictionary<AbstractNode, AbstractNode> clones)
        {
            foreach (AbstractNode key in clones.Keys.ToArray())
            {
                foreach (AbstractLink inLink in key.InLinks.ToArray())
                {
                    if (clones.ContainsKey(inLink.SourceNode))
                    {
                        CreateNewLinkBasedOnLinkType(clones, key, inLink);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the RefreshQuery that runs the advanced query's data action, placed at the
        /// original node's coordinates so the flow's layout is kept.
        /// </summary>
        private static RefreshQuery CreateDataActionRefreshNodeForAdvancedSQL(AbstractScreenActionFlow clientPreparationAction, AbstractNode node, NRFlows.DataScreenActionFlow advancedSQLDataAction)
        {
            var refreshQuery = new RefreshQuery(clientPreparationAction)
            {
                Target = advancedSQLDataAction
            };

            EspaceUtils.CopyNodeCoordinates(node, refreshQuery);

            return refreshQuery;
        }
    }
}
