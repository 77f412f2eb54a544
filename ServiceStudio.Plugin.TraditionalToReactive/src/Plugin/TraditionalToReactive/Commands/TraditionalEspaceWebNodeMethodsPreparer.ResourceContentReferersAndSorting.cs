/*
 * Rewrites traditional web content so it no longer reads resource content or the sort-column
 * order-by helper directly. For each resource with a scoped name, expressions in screen actions or
 * preparations that mention Resources.<name>.Content are grouped by flow. A function server action
 * per resource assigns that content to a binary Content output, and an execute node calling it is
 * spliced in after each flow's Start. The matched text is then rewritten to read that node's
 * output. A second pass finds table records whose source list comes from a query in the same node,
 * directly or through a local variable, and creates an on-sort action when that query uses
 * List_SortColumn_GetOrderBy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using static ServiceStudio.Model.ActivityElementActions;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.ProcessActions;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    internal static partial class TraditionalEspaceWebNodeMethodsPreparer
    {
        /// <summary>
        /// Yields null for any target other than the three handled kinds, and AddInputParameters
        /// iterates its source with foreach, so a null result must not be passed on to it.
        /// </summary>
        private static IEnumerable<IInputParameter>? GetInputParametersByAction(IExecuteActionTarget originalAction) => originalAction switch
        {
            LaunchProcess launchProcess => launchProcess.SyntheticInputParameters,
            StartActivity startActivity => startActivity.InputParameters,
            CloseActivity closeActivity => closeActivity.InputParameters,
            _ => null
        };

        private static IEnumerable<GenericOutputParameter>? GetOutputParametersByAction(IExecuteActionTarget originalAction) => originalAction switch
        {
            LaunchProcess launchProcess => launchProcess.OutputParameters,
            StartActivity startActivity => startActivity.OutputParameters,
            CloseActivity closeActivity => closeActivity.OutputParameters,
            _ => null
        };

        /// <summary>
        /// Only name, type and mandatory flag are carried over. The new parameters are owned by
        /// wrapperAction and appended to the caller's list, which may already hold entries.
        /// </summary>
        private static void AddInputParameters(IEnumerable<IInputParameter> sourceParameters, UserAction wrapperAction, List<GenericInputParameter> inputParameters)
        {
            foreach (var source in sourceParameters)
            {
                var newInput = new GenericInputParameter(wrapperAction, source.Name)
                {
                    Type = source.Type,
                    IsMandatory = source.IsMandatory
                };
                inputParameters.Add(newInput);
            }
        }

        /// <summary>
        /// Output counterpart of AddInputParameters; only name and type are copied.
        /// </summary>
        private static void AddOutputParameters(IEnumerable<GenericOutputParameter> sourceParameters, UserAction wrapperAction, List<GenericOutputParameter> outputParameters)
        {
            foreach (var source in sourceParameters)
            {
                var newOutput = new GenericOutputParameter(wrapperAction, source.Name)
                {
                    Type = source.Type
                };
                outputParameters.Add(newOutput);
            }
        }

        internal static void PrepareResourceContentReferers(ESpace eSpace)
        {
            // Shared across the loop, so a resource key seen again reuses the action already built
            // instead of creating a second one.
            var createdServerActions = new Dictionary<string, UserAction>();

            foreach (var resource in eSpace.Resources)
            {
                PrepareSingleResourceContentReferers(eSpace, resource, createdServerActions);
            }
        }

        private static void PrepareSingleResourceContentReferers(ESpace eSpace, Resource resource, Dictionary<string, UserAction> createdServerActions)
        {
            // An empty scoped name would give the pattern Resources..Content, so such resources
            // are skipped.
            if (string.IsNullOrEmpty(resource.NameForScope))
            {
                return;
            }

            var refererGroups = FindAndGroupResourceContentReferersByFlow(resource);
            // Checked before the server action is created, so a resource with no live referer gets
            // no action added to the module.
            if (refererGroups.Count == 0)
            {
                return;
            }

            var serverAction = GetOrCreateResourceContentServerAction(eSpace, resource, createdServerActions);
            // Null when the resource has no Name, or when the new action lacks a Start linked to a
            // next node; the referers are then left unchanged.
            if (serverAction == null)
            {
                return;
            }

            // Must match the pattern in FindAndGroupResourceContentReferersByFlow, since the
            // grouped expressions were selected by it. For example, the scoped name Logo gives
            // Resources.Logo.Content.
            var contentPattern = $"Resources.{resource.NameForScope}.Content";
            
            foreach (var flowGroup in refererGroups)
            {
                PrepareFlowGroupExpressions(flowGroup, serverAction, contentPattern);
            }
        }

        /// <summary>
        /// Matching is an ordinal, case-sensitive substring test. Each expression is assigned to
        /// the WebScreenAction found by FindParent, or else to a WebPreparation. Expressions under
        /// neither, or in zombie flows, are dropped. Grouping by flow yields one execute node per
        /// flow, however many expressions in it refer to the resource.
        /// </summary>
        private static List<IGrouping<AbstractFlow, (AbstractExpression Expr, AbstractFlow Flow)>> FindAndGroupResourceContentReferersByFlow(Resource resource)
        {
            var contentPattern = $"Resources.{resource.NameForScope}.Content";

            return resource.Referers
                .OfType<AbstractExpression>()
                .Where(expr => expr.GetText()?.Contains(contentPattern, StringComparison.Ordinal) == true)
                .Select(expr =>
                {
                    var parent = expr.GetParent();
                    // The cast gives both sides of ?? the same nullable AbstractFlow type.
                    return (Expr: expr, Flow: (AbstractFlow?)parent?.FindParent<WebScreenAction>() ?? parent?.FindParent<WebPreparation>());
                })
                .Where(x => x.Flow != null && !x.Flow.IsZombie)
                .Select(x => (Expr: x.Expr, Flow: x.Flow!))
                .GroupBy(x => x.Flow)
                .ToList();
        }

        private static void PrepareFlowGroupExpressions(IGrouping<AbstractFlow, (AbstractExpression Expr, AbstractFlow Flow)> flowGroup, UserAction serverAction, string contentPattern)
        {
            var flow = flowGroup.Key;
            // Runs once per group, so a flow with three matching expressions gets a single execute
            // node whose output all three read.
            var executeAction = InsertExecuteActionAfterStart(flow, serverAction);
            if (executeAction == null)
            {
                return;
            }

            var expressions = flowGroup.Select(x => x.Expr);
            ReplaceExpressionsWithExecuteActionOutput(expressions, executeAction, contentPattern);
        }

        private static ExecuteAction? InsertExecuteActionAfterStart(AbstractFlow flow, UserAction serverAction)
        {
            // SingleOrDefault throws if a flow has more than one Start. A flow whose Start is
            // missing, zombie or unlinked gets no node, and its expressions keep their original
            // text.
            var startNode = flow.Nodes.OfType<Start>().SingleOrDefault();
            if (startNode == null || startNode.IsZombie || startNode.Links.IsEmpty())
            {
                return null;
            }

            // Only the first link's target is used. The new node takes that node's coordinates and
            // its incoming links, which places it between Start and that node.
            var nextNode = startNode.Links.First().TargetNode;
            var executeAction = new ExecuteAction(flow, serverAction.Name)
            {
                Action = serverAction
            };

            EspaceUtils.CopyNodeCoordinates(nextNode, executeAction, true);
            nextNode.ReplaceIncomingLinksWithNewNode(executeAction);

            return executeAction;
        }

        private static void ReplaceExpressionsWithExecuteActionOutput(IEnumerable<AbstractExpression> expressions, ExecuteAction executeAction, string contentPattern)
        {
            // For example, an execute node named GetLogo_Content gives GetLogo_Content.Content as
            // the replacement text.
            var newContentReference = executeAction.Name + ".Content";

            foreach (var expression in expressions)
            {
                var expressionText = expression.GetText();
                // The text is read again per expression, and any that no longer contains the
                // pattern is skipped.
                if (string.IsNullOrEmpty(expressionText) || !expressionText.Contains(contentPattern, StringComparison.Ordinal))
                {
                    continue;
                }

                ReplaceTextOccurrencesFromExpression(expression, contentPattern, newContentReference);
            }
        }

        private static UserAction? GetOrCreateResourceContentServerAction(ESpace eSpace, Resource resource, Dictionary<string, UserAction> createdServerActions)
        {
            // The cache is keyed by the string form of the resource key.
            var resourceKey = resource.Key.ToString()!;
            if (createdServerActions.TryGetValue(resourceKey, out var existing))
            {
                return existing;
            }

            // Checked after the cache lookup. Name builds the action name (Logo gives
            // GetLogo_Content), while the assigned value uses NameForScope.
            if (string.IsNullOrEmpty(resource.Name))
            {
                return null;
            }

            var actionName = $"Get{resource.Name}_Content";
            var serverAction = new UserAction(eSpace, actionName)
            {
                IsFunction = true
            };

            // Start must end up linked to exactly one node; SingleOrDefault on its links gives
            // null for none and throws for more than one.
            serverAction.CreateStandardNodes();

            var startNode = serverAction.Nodes.OfType<Start>().SingleOrDefault();
            var nextNode = startNode?.Links.SingleOrDefault()?.TargetNode;

            // Nothing is cached on this path, so a later request for the same key attempts
            // creation again.
            if (startNode == null || nextNode == null)
            {
                return null;
            }

            // This Binary Data output is what the rewritten expressions read as <execute
            // node>.Content.
            var outputParameter = new GenericOutputParameter(serverAction, "Content")
            {
                Type = BasicTypes.GetBinaryDataType(eSpace)
            };

            var assignNode = new Assign(serverAction);
            EspaceUtils.CopyNodeCoordinates(nextNode, assignNode, false);

            var assignment = new Assignment(assignNode);
            assignment.SetVariable(outputParameter.Name);
            assignment.SetValue($"Resources.{resource.NameForScope}.Content");

            // Inserts the assign after Start, so the function sets Content before reaching its
            // next node.
            nextNode.ReplaceIncomingLinksWithNewNode(assignNode);

            // Cached only once the action is fully built.
            createdServerActions[resourceKey] = serverAction;

            return serverAction;
        }

        internal static void PrepareTableRecordsSortingActions(AbstractWebInteractiveContentNode target)
        {
            var tableRecords = target.GetAllChildrenOfType<TableRecords>().ToArray();

            foreach (var tableRecord in tableRecords)
            {
                var referencedQuery = GetReferencedAbstractQueryForTable(tableRecord, target);

                // Tables with no identified query, or whose query does not use the order-by
                // helper, are left unchanged.
                if (referencedQuery != null && AbstractQueryUsesListSortColumnGetOrderBy(referencedQuery))
                {
                    string onSortActionName = CreateOnSortAction(tableRecord, target, referencedQuery);

                    // Only replace after the onSort action is successfully created
                    ReplaceListSortColumnGetOrderByUsages(referencedQuery, onSortActionName);
                }
            }
        }

        private static AbstractQuery? GetReferencedAbstractQueryForTable(TableRecords tableRecord, AbstractWebInteractiveContentNode? webNode)
        {
            // A table with no source list text, or no web node, has nothing to trace.
            if (tableRecord.SourceRecordList?.GetText() == null || webNode is null)
            {
                return null;
            }

            AbstractQuery[] abstractQueries = GetAbstractQueriesInWebNode(webNode).ToArray();

            if (abstractQueries.Length == 0)
            {
                return null;
            }

            // A direct reference to a query in the source list is tried first; otherwise a local
            // variable assigned from one of the queries is used. Queries are tried in
            // preparation-then-screen-action order, and the first match wins.
            return abstractQueries.FirstOrDefault(query => tableRecord.SourceRecordList.ReferedObjects.Contains(query))
                ?? GetReferencedAbstractQueryFromLocalVariableAssignment(tableRecord, abstractQueries);
        }

        private static IEnumerable<AbstractQuery> GetAbstractQueriesInWebNode(AbstractWebInteractiveContentNode? webNode)
        {
            if (webNode is null)
            {
                yield break;
            }

            // Preparation may be null. Only nodes listed directly in each flow's Nodes are
            // searched, and results are produced lazily.
            var preparationQueries = webNode.Preparation?.Nodes.OfType<AbstractQuery>() ?? Enumerable.Empty<AbstractQuery>();
            var screenActionQueries = webNode.ScreenActions.SelectMany(action => action.Nodes.OfType<AbstractQuery>());
            
            foreach (var q in preparationQueries.Concat(screenActionQueries))
                yield return q;
        }

        private static AbstractQuery? GetReferencedAbstractQueryFromLocalVariableAssignment(TableRecords tableRecord, AbstractQuery[] candidateQueries)
        {
            var localVariables = tableRecord.SourceRecordList?.ReferedObjects.OfType<LocalVariable>().ToArray();

            if (localVariables is null || localVariables.Length == 0)
            {
                return null;
            }

            foreach (var localVariable in localVariables)
            {
                foreach (var referer in localVariable.Referers.OfType<AbstractExpression>().ToArray())
                {
                    var assignment = referer.FindParent<Assignment>();
                    // Only expressions that are the assignment's target count; reads of the
                    // variable elsewhere are skipped. For example, MyList = GetOrders.List links
                    // MyList to GetOrders through Value.ReferedObjects.
                    if (assignment?.Value is null || assignment.Variable != referer)
                    {
                        continue;
                    }

                    var referencedQuery = candidateQueries.FirstOrDefault(query => assignment.Value.ReferedObjects.Contains(query));
                    if (referencedQuery != null)
                    {
                        return referencedQuery;
                    }
                }
            }

            return null;
        }

        private static bool AbstractQueryUsesListSortColumnGetOrderBy(AbstractQuery query)
        {
            // A data set with a table is judged only by its sort attributes, and false is returned
            // if none match. This match is case-insensitive, unlike the resource pattern. Other
            // queries, and data sets without a table, are judged by their argument values.
            if (query is DataSet dataSet && dataSet.Table != null)
            {
                return dataSet.Table.GetAllChildrenOfType<AttributeSort>()
                    .Any(sort => sort.OriginalAttribute?.GetText()?.Contains("List_SortColumn_GetOrderBy", StringComparison.OrdinalIgnoreCase) == true);
            }

            foreach (var arg in query.GetArguments())
            {
                if (arg.Value.GetText()?.Contains("List_SortColumn_GetOrderBy", StringComparison.OrdinalIgnoreCase) == true)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
