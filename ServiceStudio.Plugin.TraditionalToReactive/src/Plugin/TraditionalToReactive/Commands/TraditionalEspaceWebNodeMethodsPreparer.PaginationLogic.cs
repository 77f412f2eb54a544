using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BridaNia.Model.Implementation;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using If = ServiceStudio.Model.Nodes.If;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    internal static partial class TraditionalEspaceWebNodeMethodsPreparer
    {
        /// <summary>
        /// Creates a parallel Assign node that captures the current StartIndex before the refresh executes.
        /// This is needed when rewiring the RefreshQuery to the modified Query.
        /// </summary>
        private static Assign CreateStartIndexAssignmentForRefreshQuery(
            AbstractNode originalRefreshQuery,
            ExecuteAction executeAction,
            AbstractFlow parentFlow,
            AbstractQuery targetQuery,
            LocalVariable queryLocalVariable)
        {
            if (originalRefreshQuery is not RefreshQuery)
            {
                return null;
            }

            // Check if this RefreshQuery is in the context of a table with pagination
            AbstractWebInteractiveContentNode webNode = originalRefreshQuery.FindParent<AbstractWebInteractiveContentNode>();
            if (webNode == null)
            {
                return null;
            }

            UserAction extractedAction = executeAction.Action as UserAction;
            bool hasPaginationParams = extractedAction?.InputParameters?.Any(p => p.Name == "StartIndex") == true;
            if (!hasPaginationParams)
            {
                return null;
            }

            // Only create if there are actually tables referencing the query
            // This check must happen BEFORE creating the node
            if (queryLocalVariable == null)
            {
                return null;
            }

            TableRecords[] tablesReferencingQuery = GetTablesReferencedInAction(
                originalRefreshQuery.Parent as AbstractFlow,
                targetQuery,
                webNode);

            if (!tablesReferencingQuery.Any())
            {
                return null;
            }

            Assign startIndexAssignNode = new(parentFlow)
            {
                Label = StartIndexBeforeRefreshAssignLabel,
            };

            foreach (TableRecords tr in tablesReferencingQuery)
            {
                var assignment = new Assignment(startIndexAssignNode);
                assignment.SetVariable($"{queryLocalVariable.Name}.StartIndex");
                assignment.SetValue($"List_Navigation_GetStartIndex({tr.Name}.Id, True)");
            }

            // Double-check that we actually have assignments (defensive check)
            if (!startIndexAssignNode.Assignments.Any())
            {
                return null;
            }

            return startIndexAssignNode;
        }

        private static TableRecords[] GetTablesReferencedInAction(
            AbstractFlow action,
            AbstractQuery targetQuery,
            AbstractWebInteractiveContentNode webNode)
        {
            if (action == null || targetQuery == null || webNode == null)
            {
                return Array.Empty<TableRecords>();
            }

            var candidates = webNode
                .GetAllChildrenOfType<TableRecords>()
                .Where(tr => IsTableRecordsUsingQuery(tr, targetQuery.DisplayName))
                .ToArray();

            if (!candidates.Any())
            {
                return Array.Empty<TableRecords>();
            }

            var result = new List<TableRecords>();
            foreach (TableRecords tableRecord in candidates)
            {
                bool hasReference = tableRecord
                    .LoadedReferersOfType<AbstractExpression>()
                    .Any(expr => expr.FindParent<AbstractFlow>() == action);

                if (hasReference)
                {
                    result.Add(tableRecord);
                }
            }

            return result.ToArray();
        }

        private static bool IsTableRecordsUsingQuery(TableRecords tableRecord, string originalName)
        {
            string sourceRecordListText = tableRecord.SourceRecordList?.GetText();
            if (string.IsNullOrEmpty(sourceRecordListText))
            {
                return false;
            }

            return Regex.IsMatch(sourceRecordListText, @"\b" + Regex.Escape(originalName) + @"\b", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Adds pagination logic to the Server Action.
        /// This logic:
        /// 1. Adds StartIndex and MaxRecords input parameters
        /// 2. Modifies Query MaxRecords to StartIndex + MaxRecords
        /// 3. Adds If node to check if StartIndex > 0
        /// 4. If true: remove the first record of the list, decrement StartIndex and check again
        /// 5. If false: continue with normal flow
        /// </summary>
        private static void AddPaginationLogicToServerAction(UserAction extractedAction, string originalMaxRecordsValue)
        {
            // Add input parameters to server action
            var startIndexParam = new GenericInputParameter(extractedAction, "StartIndex")
            {
                Type = BasicTypes.GetIntegerType(extractedAction.OwnerESpace),
                Description = "Starting index for pagination",
                IsMandatory = true,
            };
            startIndexParam.SetDefaultValue("0");

            var maxRecordsParam = new GenericInputParameter(extractedAction, "MaxRecords")
            {
                Type = BasicTypes.GetIntegerType(extractedAction.OwnerESpace),
                Description = "Maximum number of records to return",
                IsMandatory = false,
            };
            if (!string.IsNullOrEmpty(originalMaxRecordsValue))
            {
                maxRecordsParam.SetDefaultValue(originalMaxRecordsValue);
            }

            // Find the Query node in the extracted action
            AbstractQuery queryNode = extractedAction.Nodes
                .OfType<AbstractQuery>()
                .FirstOrDefault();

            if (queryNode == null)
            {
                return;
            }

            // Modify Query MaxRecords to "StartIndex + MaxRecords"
            AbstractExpression.SetExpression(queryNode, AbstractQuery.MaxRecordsPropertyDescriptor, "StartIndex + MaxRecords");

            // Add the pagination logic nodes
            AddStartIndexPaginationLogic(extractedAction, queryNode);
        }

        private static void AddStartIndexPaginationLogic(UserAction extractedAction, AbstractQuery queryNode)
        {
            // Find the "Output Variables" assign that's linked to the query
            Assign outputAssignNode = extractedAction.Nodes
                .OfType<Assign>()
                .FirstOrDefault(assign => assign.Label?.Contains("Output Variables") == true);

            if (outputAssignNode == null)
            {
                return;
            }

            // Create If node to check "StartIndex > 0" while the list still has records
            var ifNode = new If(extractedAction)
            {
                X = queryNode.X,
                Y = queryNode.Y + 1330
            };
            ifNode.SetCondition($"StartIndex > 0 and not {queryNode.Name}.List.Empty");

            // Add ListRemove system action with ListT and 0 parameters
            var listRemoveAction = new ExecuteAction(extractedAction, "ListRemove")
            {
                X = ifNode.X + 1772,
                Y = ifNode.Y
            };
            listRemoveAction.Action = EspaceUtils.CreateListRemoveSystemReference(extractedAction.OwnerESpace);

            // Configure ListRemove parameters: ListT = List, Position = 0
            Argument listTArg = listRemoveAction.Arguments.FirstOrDefault(arg =>
                (arg.Parameter as ReferenceGenericInputParameter)?.OriginalKey == FixedKeys.ListRemove_RecordList);

            Argument positionArg = listRemoveAction.Arguments.FirstOrDefault(arg =>
                (arg.Parameter as ReferenceGenericInputParameter)?.OriginalKey == FixedKeys.ListRemove_Position);

            listTArg?.SetValue(queryNode.Name + ".List");
            positionArg?.SetValue("0");

            // Create Assign node for StartIndex decrement
            var decrementAssign = new Assign(extractedAction)
            {
                X = listRemoveAction.X,
                Y = listRemoveAction.Y + 1330,
                Label = "Decrement StartIndex"
            };

            var decrementAssignment = new Assignment(decrementAssign);
            decrementAssignment.SetVariable("StartIndex");
            decrementAssignment.SetValue("StartIndex - 1");

            // Store reference to existing output assignment target node (if any)
            AbstractNode existingOutputTarget = outputAssignNode.Links.FirstOrDefault()?.TargetNode;
            AbstractLink existingLinkToOutput = queryNode.Links.FirstOrDefault(link => link.TargetNode == outputAssignNode);
            existingLinkToOutput?.Delete();

            // Link the nodes: Query -> If -> [True: ListRemove -> Assign(decrement) -> back to If | False: Output Variables -> existing links]
            queryNode.LinkTo(ifNode);
            ifNode.LinkTo(listRemoveAction);
            listRemoveAction.LinkTo(decrementAssign);
            decrementAssign.LinkTo(ifNode);
            ifNode.LinkTo(outputAssignNode);

            // Move the output assign node down to make room
            outputAssignNode.X = ifNode.X;
            outputAssignNode.Y = ifNode.Y + 2660;

            if (existingOutputTarget != null)
            {
                existingOutputTarget.X = outputAssignNode.X;
                existingOutputTarget.Y = outputAssignNode.Y + 1330;
            }
        }

        /// <summary>
        /// Updates the ExecuteAction's arguments to pass values from the calling procedure
        /// </summary>
        private static void UpdateExecuteActionArguments(
            ExecuteAction executeAction,
            UserAction extractedAction,
            string originalName,
            string originalMaxRecords,
            AbstractWebInteractiveContentNode target,
            LocalVariable queryLocalVariable)
        {
            // Find the StartIndex and MaxRecords parameters
            GenericInputParameter startIndexParam = extractedAction.InputParameters
                .FirstOrDefault(p => p.Name == "StartIndex");
            GenericInputParameter maxRecordsParam = extractedAction.InputParameters
                .FirstOrDefault(p => p.Name == "MaxRecords");

            if (startIndexParam == null || maxRecordsParam == null)
            {
                return;
            }

            // Update the ExecuteAction arguments to pass values from the current context
            Argument startIndexArg = executeAction.Arguments
                .FirstOrDefault(arg => arg.Parameter == startIndexParam);
            Argument maxRecordsArg = executeAction.Arguments
                .FirstOrDefault(arg => arg.Parameter == maxRecordsParam);

            if (startIndexArg != null)
            {
                // Pass the StartIndex value from the LocalVariable
                startIndexArg.SetValue($"{queryLocalVariable.Name}.StartIndex");
            }

            if (maxRecordsArg != null)
            {
                // Pass the LineCount from the original table/list widget, or the original MaxRecords value if available
                string maxRecordsValue = null;
                TableRecords associatedTable = target
                    .GetAllChildrenOfType<TableRecords>()
                    .Where(tr => IsTableRecordsUsingQuery(tr, originalName) && tr.LineCount != null)
                    .FirstOrDefault();
                if (associatedTable != null)
                {
                    string candidate = associatedTable.LineCount.GetText();
                    if (!string.IsNullOrEmpty(candidate))
                    {
                        maxRecordsValue = candidate;
                    }
                }

                if (string.IsNullOrEmpty(maxRecordsValue) && originalMaxRecords != null)
                {
                    string candidate = originalMaxRecords;
                    if (!string.IsNullOrEmpty(candidate))
                    {
                        maxRecordsValue = candidate;
                    }
                }

                if (!string.IsNullOrEmpty(maxRecordsValue))
                {
                    maxRecordsArg.SetValue(maxRecordsValue);
                }
            }
        }
    }
}
