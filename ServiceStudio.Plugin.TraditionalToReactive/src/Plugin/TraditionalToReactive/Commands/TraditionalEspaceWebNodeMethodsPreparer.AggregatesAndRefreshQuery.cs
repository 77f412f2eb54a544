/*
 * Turns the aggregate and SQL query nodes of a traditional web screen or block into extracted
 * actions, and rewires the logic that used them. PrepareAggregatesAndSQLNodes hands each enabled
 * query to PrepareSingleAbstractQueryNode. That method first records the query's name, type,
 * MaxRecords text and the RefreshQuery nodes that target it, then extracts the query and makes
 * sure the extracted action has List and Count outputs. For a query in the preparation flow, it
 * adds a local variable holding List, Count and StartIndex, points preparation expressions at that
 * variable and places an Assign after the execute node. It then replaces each matching
 * RefreshQuery with a cloned execute-and-assign pair. For a query in a screen action, RefreshQuery
 * nodes in other screen actions are replaced using an Assign template found in that screen action.
 * PrepareIsLoadingScreenBuiltIn separately turns IsLoadingScreen() calls into reads of a new
 * Boolean local variable.
 */
using ServiceStudio.Model;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using ServiceStudio.Expressions;
using System;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Clone;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.Flows;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    internal static partial class TraditionalEspaceWebNodeMethodsPreparer
    {
        /// <summary>
        /// Makes the extracted action expose outputs named exactly List and Count. New outputs get
        /// their values in an Assign that runs just before the End node. An existing output whose
        /// name contains "List" or "Count" (case-sensitive substring) is only renamed, with no
        /// assignment added; for example, "OrdersList" becomes "List". If the action has no End
        /// node, nothing is changed.
        /// </summary>
        private static void CreateMissingDataSetOutputParameters(UserAction extractedAction, AbstractQuery abstractQuery, AbstractType listType)
        {
            // Only the first End node is used; without one there is no place to attach the output
            // assignments.
            if (!(extractedAction.Nodes.OfType<End>().FirstOrDefault() is End endNode))
            {
                return;
            }

            // Reuses an Assign whose label contains "Output Variables", so a second run adds no
            // duplicate node; a null label counts as no match.
            Assign outputVarsAssign = extractedAction.Nodes.OfType<Assign>().FirstOrDefault(assign => assign.Label?.Contains("Output Variables") ?? false);
            if (outputVarsAssign == null)
            {
                outputVarsAssign = new Assign(extractedAction);
                outputVarsAssign.Label = "Output Variables";

                // Sources are snapshotted with ToArray because retargeting their links changes
                // endNode.InLinks during the loop. In each source, the first link that reaches End
                // now points to the new Assign instead.
                foreach (AbstractNode node in endNode.InLinks.Select(link => link.SourceNode).ToArray())
                {
                    node.Links.First(link => link.TargetNode == endNode).TargetNode = outputVarsAssign;
                }

                // Restores the path to End, so every former predecessor now reaches End through
                // the Assign.
                outputVarsAssign.LinkTo(endNode);
            }

            // The first output whose name contains "List" is taken, in declaration order.
            GenericOutputParameter listOutputParameter = (from p in extractedAction.OutputParameters
                                                          where p.Name.Contains("List")
                                                          select p).FirstOrDefault();

            if (listOutputParameter == null)
            {
                // The new List output takes the original query type; for a query displayed as
                // "GetOrders", its value becomes "GetOrders.List".
                new GenericOutputParameter(extractedAction, "List").Type = listType;

                Assignment assignment = new Assignment(outputVarsAssign);
                assignment.SetVariable("List");
                assignment.SetValue(abstractQuery.DisplayName + ".List");

            }
            else
            {
                listOutputParameter.SetName("List");
            }

            GenericOutputParameter countOutputParameter = (from p in extractedAction.OutputParameters
                                                           where p.Name.Contains("Count")
                                                           select p).FirstOrDefault();

            if (countOutputParameter == null)
            {
                // Count is always typed Long Integer from the action's own eSpace.
                new GenericOutputParameter(extractedAction, "Count").Type = BasicTypes.GetLongIntegerType(extractedAction.OwnerESpace);

                Assignment assignment = new Assignment(outputVarsAssign);
                assignment.SetVariable("Count");
                assignment.SetValue(abstractQuery.DisplayName + ".Count");
            }
            else
            {
                countOutputParameter.SetName("Count");
            }

            //copy all end coordinates
            EspaceUtils.CopyNodeCoordinates(endNode, outputVarsAssign);

            // Places the Assign 1772 units above End and clamps the result to a minimum of 800. An
            // End at Y=3000 puts the Assign at 1228, while an End at Y=2000 gives 228, which is
            // raised to 800.
            outputVarsAssign.Y = endNode.Y - 1772;
            if (outputVarsAssign.Y < 800)
            {
                outputVarsAssign.Y = 800;
            }
        }

        /// <summary>
        /// Walks the target and all its children. Every parsed expression that calls a function
        /// displayed as IsLoadingScreen is rewritten to read a plain value, and a Boolean local
        /// variable of that name, defaulting to True, is added to the target. For example,
        /// "If(IsLoadingScreen(), 0, 1)" becomes "If(IsLoadingScreen, 0, 1)".
        /// </summary>
        internal static void PrepareIsLoadingScreenBuiltIn(AbstractWebInteractiveContentNode target)
        {
            target.DoForSelfAndAllChildren((obj) =>
                {
                    // The expressions are snapshotted because SetExpression replaces expressions
                    // on the object while it is being enumerated.
                    foreach (ParsedExpression parsedExpression in obj.GetParsedExpressions().ToArray())
                    {
                        IEnumerable<CallFunction> allCallFunctions = parsedExpression.ExpressionElements
                                                                     .OfType<ReferenceExpressionElement>()
                                                                     .OfType<CallFunction>();

                        if (allCallFunctions.Any(callFunction => callFunction.Reference as ExpressionElementReferenceByName is { } er && er.DisplayValue == "IsLoadingScreen"))
                        {
                            string exp = parsedExpression.GetText();

                            // An expression with no parent object has no owner whose property
                            // could be set, so it is skipped.
                            if (parsedExpression.GetParent() is not { } parentObject)
                            {
                                continue;
                            }

                            // Only the exact text "IsLoadingScreen()" with empty parentheses is
                            // rewritten, in any letter case; a call written with spaces inside the
                            // parentheses stays unchanged.
                            string modExp = exp.Replace("IsLoadingScreen()", "IsLoadingScreen", StringComparison.InvariantCultureIgnoreCase);
                            AbstractExpression.SetExpression(parentObject, parsedExpression.AssociatedProperty, modExp);
                        }
                    }
                });

            LocalVariable isLoadingScreen = new LocalVariable(target, "IsLoadingScreen");
            target.LocalVariables.Add(isLoadingScreen);
            isLoadingScreen.Type = BasicTypes.GetBooleanType(target.OwnerESpace);
            isLoadingScreen.SetDefaultValue("True");
        }

        /// <summary>
        /// Builds a local variable, named as the caller chooses, whose type is an anonymous
        /// structure. The structure has List (the original query type), Count (Long Integer) and
        /// StartIndex (Integer), which mirror the query's outputs plus a paging position.
        /// </summary>
        private static LocalVariable CreateAbstractQueryLocalVariable(
            AbstractWebInteractiveContentNode target, 
            string name, 
            AbstractType originalType)
        {
            LocalVariable localVariable = new LocalVariable(target, name);
            
            AnonymousStructure anonymousStructure = new AnonymousStructure(target.OwnerESpace);
            localVariable.Type = anonymousStructure;
            
            AnonymousStructureAttribute listAttribute = new AnonymousStructureAttribute(anonymousStructure, "List");
            listAttribute.Type = originalType;
            anonymousStructure.Attributes.Add(listAttribute);
            
            AnonymousStructureAttribute countAttribute = new AnonymousStructureAttribute(anonymousStructure, "Count");
            countAttribute.Type = BasicTypes.GetLongIntegerType(target.OwnerESpace);
            anonymousStructure.Attributes.Add(countAttribute);
            
            AnonymousStructureAttribute startIndexAttribute = new AnonymousStructureAttribute(anonymousStructure, "StartIndex");
            startIndexAttribute.Type = BasicTypes.GetIntegerType(target.OwnerESpace);
            anonymousStructure.Attributes.Add(startIndexAttribute);

            return localVariable;
        }

        /// <summary>
        /// Creates an Assign in the preparation flow with a label such as "Assign
        /// GetOrdersServerAction to GetOrders". Assignments are added only when the extracted
        /// action has exactly two outputs; otherwise the Assign is returned empty. For an execute
        /// node named GetOrdersServerAction and a variable GetOrders, the result is GetOrders.List
        /// = GetOrdersServerAction.List and GetOrders.Count = GetOrdersServerAction.Count.
        /// </summary>
        private static Assign CreateAbstractQueryAssignment(
            WebPreparation preparation, 
            string actionName,
            LocalVariable localVariable, 
            ExecuteAction executeAction, 
            UserAction extractedAction)
        {
            Assign assignNodeToSetList = new Assign(preparation);
            assignNodeToSetList.Label = "Assign " + actionName + " to " + localVariable.DisplayName;
            
            var outputParams = extractedAction.OutputParameters.ToArray();
            if (outputParams.Length == 2)
            {
                GenericOutputParameter listParam, countParam;
                
                // The list output is chosen by whether the first output's type text contains
                // "List". With outputs (Count: Long Integer, List: a list type), the first type
                // lacks "List", so the second output is treated as the list.
                if (!outputParams[0].Type.ToString().Contains("List"))
                {
                    listParam = outputParams[1];
                    countParam = outputParams[0];
                }
                else
                {
                    listParam = outputParams[0];
                    countParam = outputParams[1];
                }

                Assignment assignListToExecute = new Assignment(assignNodeToSetList);
                assignListToExecute.SetVariable(localVariable.Name + ".List");
                assignListToExecute.SetValue(executeAction.DisplayName + "." + listParam.DisplayName);

                Assignment assignCountToExecute = new Assignment(assignNodeToSetList);
                assignCountToExecute.SetVariable(localVariable.Name + ".Count");
                assignCountToExecute.SetValue(executeAction.DisplayName + "." + countParam.DisplayName);
            }
            return assignNodeToSetList;
        }

        /// <summary>
        /// Finds an assign node in a flow that references the given execute action output
        /// This assign node serves as a template for creating similar patterns
        /// </summary>
        private static Assign? FindExecuteActionAssignmentTemplate(AbstractFlow? flow, ExecuteAction? executeAction)
        {
            if (flow == null || executeAction == null)
            {
                return null;
            }

            // Returns the first Assign with any assignment whose value contains the execute name
            // followed by a dot, using an ordinal match, for example "GetOrdersServerAction.List".
            // Returns null when no assignment reads it.
            return flow.Nodes.OfType<Assign>()
                .FirstOrDefault(assignNode => 
                    assignNode.Assignments.Any(assignment => 
                        assignment.Value?.GetText()?.Contains(executeAction.DisplayName + ".", StringComparison.Ordinal) ?? false));
        }

        /// <summary>
        /// Connects an assign node from an existing pattern to the execute action
        /// Removes any existing direct connection and creates Execute -> Assign -> NextNode
        /// </summary>
        private static void ConnectAssignToExecuteAction(ExecuteAction executeAction, Assign assignment)
        {
            // Disconnect from existing target if any
            var existingTargetNode = executeAction.Links.FirstOrDefault()?.TargetNode;
            // Single expects exactly one outgoing link here. That link is removed, and the Assign
            // is spliced in, so the flow becomes Execute -> Assign -> former target.
            if (existingTargetNode != null)
            {
                executeAction.Links.Single().Delete();
                executeAction.LinkTo(assignment);
                assignment.LinkTo(existingTargetNode);
            }
            else
            {
                executeAction.LinkTo(assignment);
            }

            // Position the assign node to the right of execute action
            EspaceUtils.CopyNodeCoordinates(executeAction, assignment);
            // Puts the Assign 2000 units to the right of the execute node, at the same Y.
            assignment.X += 2000;
        }
        /// <summary>
        /// Replaces a RefreshQuery-style node with clones of a template execute node and template
        /// Assign, placed in the same parent. Incoming nodes, the first outgoing target and the
        /// parent are captured first, because the original node and its links are deleted before
        /// the new nodes are linked. An optional StartIndex Assign is put in front. The result is
        /// predecessors -&gt; [StartIndex -&gt;] Execute -&gt; Assign -&gt; next node.
        /// </summary>
        private static void ReplaceRefreshQueryWithExecuteActionPair(
            AbstractNode originalNode,
            ExecuteAction executeTemplate,
            Assign assignTemplate,
            string newExecuteName,
            string newAssignLabel,
            AbstractQuery targetQuery,
            LocalVariable? queryLocalVariable)
        {
            AbstractNode[] incomingNodes = originalNode.InLinks.Select(link => link.SourceNode).ToArray();
            // Only the first outgoing link's target is kept as the continuation.
            AbstractNode? nextNode = originalNode.Links.FirstOrDefault()?.TargetNode;
            IParent<AbstractNode> parent = originalNode.Parent;

            // Clone template nodes
            ExecuteAction executeNode = ObjectCloner.CloneObject(executeTemplate, parent) as ExecuteAction;
            // With newExecuteName "RefreshGetOrders", the clone is named that and labelled
            // "RefreshGetOrders Data".
            executeNode.SetName(newExecuteName);

            // Set the Label property explicitly
            executeNode.SetPropertyValue("Label", newExecuteName + " Data");

            Assign assignNode = ObjectCloner.CloneObject(assignTemplate, parent) as Assign;
            assignNode.SetPropertyValue("Label", newAssignLabel);

            // Update assign assignments to reference new execute node
            foreach (var assignment in assignNode.Assignments)
            {
                string? valueText = assignment.Value?.GetText();
                // Repoints cloned values from the template execute to the clone. For example,
                // "GetOrdersServerAction.List" becomes "RefreshGetOrders.List"; every occurrence
                // of the template name in the text is replaced.
                if (valueText != null && valueText.Contains(executeTemplate.DisplayName, StringComparison.Ordinal))
                {
                    assignment.SetValue(valueText.Replace(executeTemplate.DisplayName, executeNode.DisplayName, StringComparison.Ordinal));
                }
            }

            // Find or create startIndex assignment for RefreshQuery
            Assign? startIndexNode = CreateStartIndexAssignmentForRefreshQuery(originalNode, executeNode, parent as AbstractFlow, targetQuery, queryLocalVariable);

            // Position nodes
            if (startIndexNode != null)
            {
                // Layout: StartIndex goes 1000 units left of the original spot, Execute 1000 units
                // right and Assign 2000 units right of Execute. Without StartIndex, Execute takes
                // the original spot and Assign sits 2000 units to its right.
                EspaceUtils.CopyNodeCoordinates(originalNode, startIndexNode);
                startIndexNode.X -= 1000;
                EspaceUtils.CopyNodeCoordinates(originalNode, executeNode);
                executeNode.X += 1000;
                EspaceUtils.CopyNodeCoordinates(executeNode, assignNode);
                assignNode.X += 2000;
            }
            else
            {
                EspaceUtils.CopyNodeCoordinates(originalNode, executeNode);
                EspaceUtils.CopyNodeCoordinates(executeNode, assignNode);
                assignNode.X += 2000;
            }

            // Disconnect original node
            foreach (var link in originalNode.Links.ToArray())
            {
                link.Delete();
            }

            foreach (var link in originalNode.InLinks.ToArray())
            {
                link.Delete();
            }

            originalNode.Delete();

            // Link new nodes: StartIndex -> Execute -> Assign -> NextNode
            if (startIndexNode != null)
            {
                // Every former predecessor now enters at the first new node.
                foreach (var node in incomingNodes)
                {
                    node.LinkTo(startIndexNode);
                }
                startIndexNode.LinkTo(executeNode);
                executeNode.LinkTo(assignNode);
                if (nextNode != null)
                {
                    assignNode.LinkTo(nextNode);
                }
            }
            else
            {
                foreach (var node in incomingNodes)
                {
                    node.LinkTo(executeNode);
                }
                executeNode.LinkTo(assignNode);
                if (nextNode != null)
                {
                    assignNode.LinkTo(nextNode);
                }
            }
        }

        /// <summary>
        /// Replaces a RefreshQuery node from a screen action with proper screen action logic
        /// Similar to ReplaceRefreshQueryWithExecuteActionPair but for screen actions
        /// </summary>
        private static void ReplaceRefreshQueryWithScreenActionLogic(
            RefreshQuery originalNode,
            WebScreenAction originalScreenAction,
            ExecuteAction executeTemplate,
            AbstractQuery targetQuery)
        {
            // Any null argument ends the method with nothing changed.
            if (originalNode == null || originalScreenAction == null || executeTemplate == null || targetQuery == null)
            {
                return;
            }

            // Find the template assign node for this execute action
            Assign? templateAssignForScreen = FindExecuteActionAssignmentTemplate(originalScreenAction, executeTemplate);
            if (templateAssignForScreen == null)
            {
                // No assign template found, skip replacement
                return;
            }

            // Determine the execute name
            string newExecuteName = (executeTemplate.Action as AbstractObject)?.DisplayName ?? "Refresh" + targetQuery.DisplayName;

            // Determine assign label
            string newAssignLabel = string.IsNullOrEmpty(templateAssignForScreen.Label) ? "Update " + targetQuery.DisplayName + " from Refresh" : templateAssignForScreen.Label;

            // Use the general replacement method
            ReplaceRefreshQueryWithExecuteActionPair(
                originalNode,
                executeTemplate,
                templateAssignForScreen,
                newExecuteName,
                newAssignLabel,
                targetQuery,
                null); // Screen actions don't use LocalVariable StartIndex
        }

        /// <summary>
        /// Replaces every occurrence of oldValue, case-sensitive and culture-invariant, and stores
        /// the result through the owning object's property. Zombie expressions and null arguments
        /// leave the expression unchanged.
        /// </summary>
        private static void ReplaceTextOccurencesFromExpression(AbstractExpression expression, string oldValue, string newValue)
        {
            if (expression.IsZombie)
            {
                return;
            }

            var strValue = expression.GetText();
            if (strValue != null && oldValue != null && newValue != null)
            {
                strValue = strValue.Replace(oldValue, newValue, StringComparison.InvariantCulture);
                AbstractExpression.SetExpression(expression.GetParent(), expression.AssociatedProperty, strValue);
            }
        }

        /// <summary>
        /// Centralized method to prepare all aggregate and SqlStatement nodes for extraction
        /// Converts aggregate/SQL nodes to server actions, extracts them,
        /// and connects them to widget preparation flow with outputs set via assignments
        /// </summary>
        /// <param name="context">The widget node preparer context containing all necessary entities and metadata</param>
        internal static void PrepareAggregatesAndSQLNodes(WebNodePreparerContext context)
        {
            // The queries are copied to a list first because extracting each one changes the node
            // collections being read.
            var aggregateNodes = context.GetNodesOfType<AbstractQuery>().ToList();

            // Process AbstractQuery nodes
            foreach (var abstractQuery in aggregateNodes)
            {
                if (!abstractQuery.IsDisabled)
                {
                    PrepareSingleAbstractQueryNode(abstractQuery, context.Target, context.MockAggregator);
                }
            }
        }

        /// <summary>
        /// Prepares a single AbstractQuery node (aggregate or SQL) for extraction:
        /// - Captures aggregate metadata (MaxRecords, DisplayName, Type)
        /// - Extracts into ServerAction
        /// - Connects ServerAction to WebPreparation flow
        /// - Replaces RefreshQuery nodes that reference the query
        /// </summary>
        private static void PrepareSingleAbstractQueryNode(
            AbstractQuery abstractQuery,
            AbstractWebInteractiveContentNode target,
            MockAggregatorPresenter mockAggregator)
        {
            // Capture metadata BEFORE extraction
            string originalNodeName = abstractQuery.DisplayName;
            AbstractType originalNodeType = abstractQuery.Type;
            // For example, a query "GetOrders" gives "GetOrdersServerAction" as both the extracted
            // action's name and the execute node's name.
            string actionName = originalNodeName + "ServerAction";

            // Capture MaxRecords value before extraction
            string? maxRecordsExpression = abstractQuery.MaxRecords?.GetText();

            // Check if the aggregate is already in a ScreenAction
            AbstractFlow? flowContainer = abstractQuery.Parent as AbstractFlow;
            // flowContainer is null when the query is not inside a flow; originalScreenAction is
            // set only when that flow is a WebScreenAction.
            WebScreenAction? originalScreenAction = flowContainer as WebScreenAction;

            // Find RefreshQuery nodes in all screen actions that reference this aggregate
            // These will need template-based replacement after extraction
            RefreshQuery[] refreshQueriesToReplace = target.ScreenActions
                .SelectMany(action => action.Nodes.OfType<RefreshQuery>())
                .Where(rq => rq.Target == abstractQuery)
                .Where(node => !node.IsDisabled)
                .ToArray();

            // Extract the node
            var extractionResult = ExtractNodeToServerAction(abstractQuery, mockAggregator, actionName);

            // When extraction returns null, no outputs, variables, assignments or RefreshQuery
            // replacements are made for this query.
            if (extractionResult == null)
            {
                // Extraction failed, skip this node
                return;
            }

            (UserAction extractedAction, ExecuteAction? executeAction) = extractionResult.Value;

            // List and Count outputs must exist before the output lookups and assignments below.
            CreateMissingDataSetOutputParameters(extractedAction, abstractQuery, originalNodeType);

            // Set execute action name
            if (executeAction is not null)
            {
                // The label follows the original name, for example "Get GetOrders Data".
                executeAction.SetName(actionName);

                // Set the Label property explicitly
                executeAction.SetPropertyValue("Label", "Get " + originalNodeName + " Data");
            }

            // Handle WebPreparation context
            if (flowContainer is WebPreparation && executeAction is not null)
            {
                // The variable takes the query's own name, so preparation expressions that read
                // "GetOrders.List" can keep that text.
                LocalVariable localVariable = CreateAbstractQueryLocalVariable(target, originalNodeName, originalNodeType);

                // Both the pagination step and the argument update receive the MaxRecords text
                // captured before extraction, which may be null.
                AddPaginationLogicToServerAction(extractedAction, maxRecordsExpression);

                UpdateExecuteActionArguments(executeAction, extractedAction,
                    originalNodeName, maxRecordsExpression,
                    target, localVariable);

                GenericOutputParameter[] outputParams = extractedAction.OutputParameters.ToArray();
                // Exact name matches here, unlike the substring matches used when the outputs were
                // created.
                GenericOutputParameter? listParam = outputParams.FirstOrDefault(p => p.Name.Equals("List"));
                GenericOutputParameter? countParam = outputParams.FirstOrDefault(p => p.Name.Equals("Count"));

                foreach (var outputParam in outputParams)
                {
                    // Referers are snapshotted because rewriting an expression changes the set of
                    // referers.
                    var optionalExpressions = outputParam.Referers.OfType<AbstractExpression>().ToArray();
                    foreach (var referer in optionalExpressions)
                    {
                        if (!referer.IsZombie)
                        {
                            var refererNode = referer.FindParent<AbstractNode>();
                            // Only expressions in nodes placed directly in the target's
                            // preparation flow are rewritten.
                            if (refererNode != null && refererNode.Parent == target.Preparation)
                            {
                                string newValue;
                                if (outputParam == listParam)
                                {
                                    newValue = localVariable.Name + ".List";
                                }
                                else if (outputParam == countParam)
                                {
                                    newValue = localVariable.Name + ".Count";
                                }
                                else
                                {
                                    // Any output that is neither List nor Count is also mapped to
                                    // the variable's List.
                                    newValue = localVariable.Name + ".List";
                                }

                                //  Replacing all possibilities cause can be used after in delete or condition
                                ReplaceTextOccurencesFromExpression(referer, executeAction.Name + "." + outputParam.Name, newValue);
                            }
                        }
                    }
                }

                // Created after the rewrite loop, which only sees expressions that already exist,
                // so this Assign's values keep reading the execute node's outputs.
                Assign assignNode = CreateAbstractQueryAssignment(target.Preparation, actionName, localVariable, executeAction, extractedAction);

                ConnectAssignToExecuteAction(executeAction, assignNode);

                // Replace all RefreshQuery nodes that reference this aggregate in screen actions
                foreach (var refreshQuery in refreshQueriesToReplace)
                {
                    // The preparation Assign serves as the template, so each refresh gets its own
                    // clone copying the clone execute's outputs into the local variable. The
                    // variable is passed on for the StartIndex step.
                    ReplaceRefreshQueryWithExecuteActionPair(
                        refreshQuery,
                        executeAction,
                        assignNode,
                        "Refresh" + originalNodeName,
                        "Update " + originalNodeName + " from Refresh",
                        abstractQuery,
                        localVariable);
                }
            }
            // Handle ScreenAction context
            else if (originalScreenAction is not null && executeAction is not null)
            {
                // Replace all RefreshQuery nodes from screen actions with properly configured logic
                foreach (var refreshQuery in refreshQueriesToReplace.Where(rq => rq.Parent != originalScreenAction))
                {
                    ReplaceRefreshQueryWithScreenActionLogic(
                        refreshQuery,
                        originalScreenAction,
                        executeAction,
                        abstractQuery);
                }
            }
        }
    }
}
