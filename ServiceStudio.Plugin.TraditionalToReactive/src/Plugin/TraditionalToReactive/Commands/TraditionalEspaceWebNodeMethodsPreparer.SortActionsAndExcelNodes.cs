using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter.Commands;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions;
using System.Linq;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Plugin.TraditionalToReactive.Commands;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using System;
using ServiceStudio.Commands;
using ServiceStudio.Presenter;
using Comment = ServiceStudio.Model.Nodes.Comment;
using If = ServiceStudio.Model.Nodes.If;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    /// <summary>
    /// Internal helper class containing the complex method creation logic for traditional eSpace web nodes
    /// </summary>
    internal static partial class TraditionalEspaceWebNodeMethodsPreparer
    {
        /// <summary>
        /// Creates an OnSort action for a table to handle sorting queries based on table column clicks.
        /// Implements List_SortColumn_GetOrderBy sorting logic that:
        /// - Toggles ASC/DESC when clicking the same column
        /// - Sets new sort column when clicking a different column
        /// - Resets pagination to first page
        /// - Refreshes data with new sort
        /// Returns the name of the local variable that stores the current sort.
        /// </summary>
        private static string CreateOnSortAction(TableRecords tableRecord, AbstractWebInteractiveContentNode webNode, AbstractQuery referencedQuery)
        {
            // Create action name: {TableName}OnSort
            string actionName = $"{tableRecord.Name}OnSort";
            string sortVariableName = $"{tableRecord.Name}Sort";
            
            // Create flow for the action
            WebScreenAction action = new WebScreenAction(webNode, actionName);
            
            // Create input parameter: SortBy
            URLSerializableInputParameter sortParam = new URLSerializableInputParameter(action, "SortBy");
            sortParam.Type = BasicTypes.GetTextType(webNode.OwnerESpace);
            sortParam.Description = "Table column by which the aggregate will be sorted.";
            
            // Create local variable: {TableName}Sort
            LocalVariable sortByVariable = new LocalVariable(webNode, sortVariableName);
            sortByVariable.Type = BasicTypes.GetTextType(webNode.OwnerESpace);
            sortByVariable.Description = "Local variable that stores the current sort query";
            
            // Extract default sorting from the referenced query (List_SortColumn_GetOrderBy)
            AdvancedQuery advQuery = referencedQuery as AdvancedQuery;
            if (advQuery != null)
            {
                // FirstIfSingleOrDefault yields null when several arguments are named OrderBy, so
                // no default sort is taken in that case.
                AbstractExpression orderByArgument = advQuery.Arguments?.Where(x => x.DisplayName == "OrderBy")?.FirstIfSingleOrDefault()?.Value;
                if (orderByArgument != null && orderByArgument.GetText().Contains("List_SortColumn_GetOrderBy", StringComparison.OrdinalIgnoreCase))
                {
                    ParsedExpression parsedExpression = orderByArgument as ParsedExpression;
                    // Only the first function call in the OrderBy expression is read; its second
                    // argument is taken as the default sort text, as written in source form.
                    CallFunction callFunction = parsedExpression?.ExpressionElements.OfType<CallFunction>()?.FirstOrDefault();
                    if (callFunction != null)
                    {
                        var param2 = callFunction.Arguments.ElementAtOrDefault(1);
                        if (param2 != null)
                        {
                            string defaultString = param2.ArgumentExpressionElement?.GetText();
                            // An empty or missing second argument leaves the sort variable with no
                            // default value.
                            if (!string.IsNullOrEmpty(defaultString))
                            {
                                sortByVariable.SetDefaultValue(defaultString);
                            }
                        }
                    }
                }
            }
            
            action.CreateStandardNodes();
            Start actionStart = action.Nodes.OfType<Start>().First();
            AbstractNode startToEnd = actionStart.Links.Single().TargetNode;
            // The default Start-to-End link is removed so the new nodes can be chained in;
            // startToEnd is kept and reused as the final End node.
            actionStart.Links.ToArray().Apply(link => { link.Delete(); });

            // Add If node to check whether the same column was clicked again
            If if1 = new If(action) { X = actionStart.X, Y = actionStart.Y + 1330 };
            // The non-empty check keeps an empty SortBy from matching an empty current sort and
            // producing a bare " DESC" order.
            if1.SetCondition($"{sortByVariable.DisplayName} = {sortParam.DisplayName} and {sortParam.DisplayName} <> \"\"");

            // Assign {TableName}Sort = SortBy + " DESC"
            Assign assign1 = new Assign(action) { X = if1.X + 1772, Y = if1.Y, Label = $"{sortByVariable.DisplayName} = {sortParam.DisplayName} + \" DESC\"" };
            Assignment descAssignment = new Assignment(assign1);
            descAssignment.SetVariable(sortByVariable.DisplayName);
            descAssignment.SetValue($"{sortParam.DisplayName} + \" DESC\"");

            // Assign {TableName}Sort = SortBy
            Assign assign2 = new Assign(action) { X = if1.X, Y = if1.Y + 1330, Label = $"{sortByVariable.DisplayName} = {sortParam.DisplayName}" };
            Assignment ascAssignment = new Assignment(assign2);
            ascAssignment.SetVariable(sortByVariable.DisplayName);
            ascAssignment.SetValue(sortParam.DisplayName);

            // Execute List_Navigation_ResetStartIndex
            ExecuteAction execAction1 = new ExecuteAction(action, "List_Navigation_ResetStartIndex") { X = assign2.X, Y = assign2.Y + 1330 };
            ReferenceAction actionReference = null;
            // The first reference that exposes List_Navigation_ResetStartIndex wins; if none does,
            // the node stays in the flow with no action bound.
            foreach (Reference reference in webNode.OwnerESpace.References)
            {
                actionReference = reference.ReferenceActions.FirstOrDefault(action => action.Name == "List_Navigation_ResetStartIndex");
                if (actionReference != null) break;
            }
            if (actionReference != null)
            {
                execAction1.Action = actionReference;
                
                // Set ListWidgetId argument to the table's Id
                var listWidgetIdArg = execAction1.Arguments.FirstOrDefault(arg => arg.Parameter?.Name == "ListWidgetId");
                if (listWidgetIdArg != null)
                {
                    // The argument is set as expression text, so it relies on the table widget
                    // name resolving in the screen's scope.
                    listWidgetIdArg.SetValue($"{tableRecord.Name}.Id");
                }
            }

            // Execute RefreshQuery
            RefreshQuery refreshQuery = new RefreshQuery(action) { X = execAction1.X, Y = execAction1.Y + 1330, Target = referencedQuery };

            // Link End and fix position
            startToEnd.X = refreshQuery.X;
            startToEnd.Y = refreshQuery.Y + 1330;

            // Both branches of the If join at the reset node, so pagination reset and refresh run
            // whichever sort was chosen.
            actionStart.LinkTo(if1);
            if1.LinkTo(assign1);
            if1.LinkTo(assign2);
            assign1.LinkTo(execAction1);
            assign2.LinkTo(execAction1);
            execAction1.LinkTo(refreshQuery);
            refreshQuery.LinkTo(startToEnd);
            
            // Add comment explaining the sorting logic of the action
            Comment comment = new Comment(action);
            comment.X = 6196;
            comment.Y = 800;
            comment.Text = $"OnSort action for {tableRecord.Name} table.\n" +
                          $"Implements List_SortColumn_GetOrderBy sorting logic.\n\n" +
                          $"Logic:\n" +
                          $"- If current sort matches new sort, toggle DESC\n" +
                          $"- Otherwise, use new sort (ASC)\n" +
                          $"- Reset pagination to first page\n" +
                          $"- Reset table navigation state (RichWidgets)\n" +
                          $"- Refresh data";
            
            // Callers use this name to rewrite the query's sort expressions to point at the new
            // local variable.
            return sortVariableName;
        }

        private static void ReplaceListSortColumnGetOrderByUsages(AbstractQuery referencedQuery, string tableSortLocalVarName)
        {
            if (referencedQuery == null)
            {
                return;
            }

            if (referencedQuery is DataSet dataSet && dataSet.Table != null)
            {
                // The matches are copied to an array before rewriting, since SetExpression changes
                // the tree being enumerated.
                var sortsToReplace = dataSet.Table.GetAllChildrenOfType<AttributeSort>()
                                          .Where(sort => sort.OriginalAttribute?.GetText()?.Contains("List_SortColumn_GetOrderBy", StringComparison.OrdinalIgnoreCase) == true)
                                          .ToArray();

                foreach (var sort in sortsToReplace)
                {
                    AbstractExpression.SetExpression(sort, AttributeSort.OriginalAttributePropertyDescriptor, tableSortLocalVarName);
                }
            }
            else if (referencedQuery is AdvancedQuery advQueryToSort)
            {
                // Every argument whose text mentions List_SortColumn_GetOrderBy is replaced, not
                // only the one named OrderBy.
                var sortArgs = advQueryToSort.GetArguments().Where(x => x.Value.GetText().Contains("List_SortColumn_GetOrderBy", StringComparison.OrdinalIgnoreCase)).ToList();
                // For SQL queries the sort text is wrapped in SanitizeSQLOrderBy because it is
                // inserted into the ORDER BY clause as raw text.
                string sortByExpression = $"SanitizeSQLOrderBy({tableSortLocalVarName})";
                foreach (var arg in sortArgs)
                {
                    AbstractExpression.SetExpression(arg, arg.Value.AssociatedProperty, sortByExpression);
                }
            }
        }
        /// <summary>
        /// Prepares excel nodes (ExcelToRecordList, RecordListToExcel) by:
        /// 1. Extracting the node to a Server Action
        /// 2. Creating a local variable to hold the Action's output
        /// 3. Adding an Assign node in the preparation flow to set the local variable
        /// 
        /// How it works:
        /// - The node is extracted to a Server Action on the eSpace
        /// - Local variables are created in eSpace flows that use the same name as the node
        /// - So existing references (e.g., ExcelList.Current) continue to work
        /// - But now they reference local variables populated from the Action output
        /// 
        /// This preserves backwards compatibility while moving logic to server side.
        /// </summary>
        /// <param name="context">The preparer context holding the target web element, its nodes and the mock aggregator</param>
        internal static void PrepareExcelNodes(WebNodePreparerContext context)
        {
            var excelNodes = context.GetNodesOfType<ExcelToRecordList>().Cast<AbstractNode>()
                .Concat(context.GetNodesOfType<RecordListToExcel>().Cast<AbstractNode>())
                .ToList();
            
            foreach (AbstractNode excelNode in excelNodes)
            {
                // Disabled excel nodes are left in place and not extracted.
                if (!excelNode.IsDisabled)
                {
                    PrepareSingleExcelNode(context.Target, excelNode, context.MockAggregator);
                }
            }
        }
        
        /// <summary>
        /// Prepares a single excel node by extracting it to a Server Action.
        /// </summary>
        private static void PrepareSingleExcelNode(AbstractWebInteractiveContentNode target, AbstractNode excelNode, MockAggregatorPresenter mockAggregator)
        {
            string originalName = excelNode.DisplayName;
            // Referers are captured before extraction, because extraction moves the node and its
            // name is reused by the local variable created afterwards.
            var localVarWrappers = excelNode.Referers.OfType<AbstractExpression>().ToArray();
            string excelServerActionName = $"{excelNode.DisplayName}ServerAction";
            
            // 1. Extract the node to a Server Action
            var extractionResult = ExtractNodeToServerAction(excelNode, mockAggregator, excelServerActionName);
            // A failed or empty extraction leaves the node and its references untouched.
            if (extractionResult == null)
            {
                return;
            }
            
            var (extractedAction, executeAction) = extractionResult.Value;
            
            // 2. Get the original node type and its output type
            AbstractType originalExcelNodeType = GetExcelNodeOutputType(excelNode);
            
            // Ensure the Action has at least one output parameter (required by Server Actions)
            if (extractedAction.OutputParameters.Count == 0)
            {
                CreateMissingExcelOutputParameter(extractedAction, excelNode, originalExcelNodeType);
            }
            
            var outputParameter = extractedAction.OutputParameters.FirstOrDefault();
            if (outputParameter != null)
            {
                string outputParameterWrapper = extractedAction.Name + "." + outputParameter.DisplayName;
                foreach (var localVarWrapper in localVarWrappers)
                {
                    // References such as ExcelList.Current are rewritten by plain text replacement
                    // of the node name with Action.Output.
                    ReplaceTextOccurencesFromExpression(localVarWrapper, excelNode.DisplayName, outputParameterWrapper);
                }
            }
            
            // 3. Create local variable in the local screen/block which would reference the output from the server action
            if (excelNode.Parent is WebPreparation preparation)
            {
                LocalVariable localVariable = CreateExcelLocalVariable(target, originalName, outputParameter.Type);
                Assign assignNode = CreateExcelAssignment(target.Preparation, excelServerActionName, localVariable, executeAction, extractedAction);
                ConnectAssignToExecuteAction(executeAction, assignNode);
            }
            
        }
        
        private static LocalVariable CreateExcelLocalVariable(AbstractWebInteractiveContentNode target, string name, AbstractType originalType)
        {
            LocalVariable localVariable = new LocalVariable(target, name);
            // Not the best approach to copy the type over, we could do something like GetPlatformType/SetPlaftormType
            // But would be a lot of work for a very niche scenario
            localVariable.Type = originalType;

            return localVariable;
        }
        
        private static Assign CreateExcelAssignment(WebPreparation preparation, string actionName, LocalVariable localVariable, ExecuteAction executeAction, UserAction extractedAction)
        {
            Assign assignNode = new Assign(preparation)
            {
                Label = "Assign " + actionName + " to " + localVariable.DisplayName
            };
            var outputParam = extractedAction.OutputParameters.FirstOrDefault();
            Assignment assignment = new Assignment(assignNode);
            assignment.SetVariable(localVariable.Name);
            // The value reads through the ExecuteAction node's name, not the action name passed
            // in, which only feeds the label.
            assignment.SetValue(executeAction.DisplayName + "." + outputParam.DisplayName);
            
            return assignNode;
        }

        private static (UserAction extractedAction, ExecuteAction executeAction)? ExtractNodeToServerAction(AbstractNode node, MockAggregatorPresenter mockAggregator, string actionName)
        {
            var result = new ExtractToActionConversionSingleNode().InnerExecute(node, mockAggregator);
            
            // Null result, null object list and empty list all count as failure.
            if (result?.Objects?.Any() != true)
            {
                return null;
            }

            // Get the extracted Action
            var extractedAction = result.Objects.OfType<UserAction>().FirstOrDefault();
            if (extractedAction == null)
            {
                return null;
            }

            extractedAction.SetName(actionName);

            // The generic comment added by Extract To Action is removed; only comments containing
            // both phrases are deleted.
            extractedAction.Nodes.OfType<Comment>().Where(comment => comment.Text.ContainsIgnoreCase("This Action was automatically generated") && comment.Text.ContainsIgnoreCase("'Extract To Action'")).ToList().ForEach(comment => comment.Delete());
            
            // Create folder structure if it doesn't exist
            ModelFolder folder = node.FindParent<AbstractWebInteractiveContentNode>().CreateFolderForServerAction();
            extractedAction.Folder = folder;

            // Get the ExecuteAction node that was created in the preparation flow
            var executeAction = (node.Parent as AbstractFlow)?.Nodes.OfType<ExecuteAction>().FirstOrDefault(ea => ea.Action == extractedAction);

            return (extractedAction, executeAction);
        }

        private static AbstractType GetExcelNodeOutputType(AbstractNode node)
        {
            return node is ExcelToRecordList excelToList 
                ? excelToList.Type
                : node is RecordListToExcel ? BasicTypes.GetBinaryDataType(node.OwnerESpace) : null;
        }

        private static void CreateMissingExcelOutputParameter(UserAction extractedAction, AbstractNode node, AbstractType originalType)
        {
            GenericOutputParameter outputParameter = new GenericOutputParameter(extractedAction, "Out_" + node.DisplayName)
            {
                Type = originalType
            };

            // If there's an End node, add additional logic to the End Node
            var endNode = extractedAction.Nodes.OfType<End>().FirstOrDefault();
            if (endNode != null)
            {
                Assign assign = new Assign(extractedAction)
                {
                    Label = "Output Variables"
                };

                Assignment assignment = new Assignment(assign);
                assignment.SetVariable(outputParameter.Name);
                // The output is assigned from the node's name, which inside the extracted action
                // refers to the moved excel node.
                assignment.SetValue(node.DisplayName);

                //Reconnect the node (which will now be linked to the new Assign node) to the End node
                var nodesPreviouslyLinkedToEndNode = endNode.InLinks.Select(link => link.SourceNode).ToArray();
                foreach (AbstractNode nodePreviouslyLinkedToEndNode in nodesPreviouslyLinkedToEndNode)
                {
                    // Only the first link from each source to End is redirected; that source then
                    // flows through the new Assign.
                    nodePreviouslyLinkedToEndNode.Links.First(link => link.TargetNode == endNode).TargetNode = assign;
                }
                assign.LinkTo(endNode);
                EspaceUtils.CopyNodeCoordinates(endNode, assign, false);
                // The Assign is placed 1772 above End, but never above Y = 800, so it stays within
                // the visible canvas area.
                assign.Y = endNode.Y - 1772;
                if (assign.Y < 800)
                {
                    assign.Y = 800;
                }
            }
        }
    }
}
