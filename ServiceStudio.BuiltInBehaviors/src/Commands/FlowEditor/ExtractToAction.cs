/*
 * Moves a selection of flow nodes into a newly created action and puts a call to that action where
 * the selection was. Execute runs the steps in a fixed order. First it resolves the output types
 * of values read outside the selection. Next, scope entries read by the selection become input
 * parameters, and dotted references inside the selection are rewritten to the new names. Then
 * values produced by selected nodes, and inputs the selection assigns, become output parameters.
 * The selection, a helper Assign and a placeholder ErrorHandler are cut and pasted into the new
 * action, Start and End are added, and outside references and modified inputs are redirected to
 * the call's outputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;

namespace ServiceStudio.Commands.FlowEditor
{
    public class ExtractToAction
    {

        /// <summary>
        /// Name requested for both the new action and its execute node; the execute node is then
        /// renamed to the action's SafeDisplayName.
        /// </summary>
        protected internal const string ExtractedActionName = "Action1";

        /// <summary>
        /// Label of the Assign that ends up inside the new action and copies each produced value
        /// into its Out_ parameter.
        /// </summary>
        const string AssignOutputName = "Output Variables";
        /// <summary>
        /// Label of the Assign placed after the execute node in the caller; it copies the Out_
        /// values of modified inputs back into the caller's variables.
        /// </summary>
        const string AssignExecutionOutput = "Action Output";

        // Prefix for new output variables to avoid name conflicts with local variables in the same scope.
        const string OutputVarPrefix = "Out_";

        /// <summary>
        /// Offset used in the new action's flow.
        /// </summary>
        protected const int NodeDisplacement = 1772;
        /// <summary>
        /// Largest horizontal distance at which a node below the execute node counts as being in
        /// the same column and is shifted when nodes are inserted.
        /// </summary>
        const int VerticalThreshold = 100;

        /// <summary>
        /// Entry node of the selection; the execute node takes its position and all incoming links
        /// that come from outside the selection.
        /// </summary>
        protected AbstractNode originalRootNode;
        /// <summary>
        /// Selected nodes with a link leaving the selection; each is expected to have exactly one
        /// such link, which is rerouted to the output Assign before the cut.
        /// </summary>
        private IEnumerable<AbstractNode> originalLeafNodes;
        private IEnumerable<AbstractObject> originalSelection;
        private IPresenter targetPresenter;
        /// <summary>
        /// Optional predicate; when it returns true for a record entry,
        /// CollapseRecordAttributesToRecord keeps that record's individual attributes instead of
        /// collapsing them into the record.
        /// </summary>
        private Func<ScopeEntry, bool> isMarkedForDeletionTempLocalsAction;

        public ExtractToAction(AbstractNode originalRootNode, IEnumerable<AbstractNode> originalLeafNodes, IEnumerable<AbstractObject> originalSelection, IPresenter targetPresenter, Func<ScopeEntry, bool> isMarkedForDeletionTempLocalsAction = null)
        {
            // Only stores the arguments; the selection is analysed when Execute runs.
            this.originalRootNode = originalRootNode;
            this.originalLeafNodes = originalLeafNodes;
            this.originalSelection = originalSelection;
            this.targetPresenter = targetPresenter;
            this.isMarkedForDeletionTempLocalsAction = isMarkedForDeletionTempLocalsAction;
        }

        /// <summary>
        /// Creates a new action with the selected nodes, with the necessary inputs and outputs. Out variables are created for all values that are
        ///  needed outside the action and come from within the selected nodes
        ///  Also removes the selected nodes from their original place.
        /// </summary>
        public CommandResult Execute(out int inputsGenerated, out int outputsGenerated)
        {
            IExecuteActionTarget newActionFlow = null;
            int totalInputs = 0;
            int totalOutputs = 0;
            ServiceStudio.Runtime.Instance.DoSlowOperation(targetPresenter.Aggregator, () =>
            {
                targetPresenter.Aggregator.DisableCommandCompleteIn(() =>
                {
                    // Only the nodes of the selection drive input and output analysis, though
                    // every selected object is cut.
                    var selectedNodes = originalSelection.OfType<AbstractNode>();
                    newActionFlow = CreateNewAction();
                    // Force type resolution of any external usages BEFORE inputs are created so that generic
                    // actions (e.g. ForEach), when called with TupleType (unresolved literals), return concrete types.
                    Dictionary<ScopeEntry, AbstractType> resolvedOutputTypes = ResolveOutputTypesBeforeInputRewrite(selectedNodes);

                    Dictionary<string, ScopeEntry> newActionInputs;
                    HashSet<string> extraVarsToOutput;
                    // Must run after the type resolution above, because it rewrites dotted
                    // references inside the selection, e.g. GetUser.Record becoming
                    // GetUser_Record.
                    CreateNeededInputsParameters(selectedNodes, newActionFlow, out newActionInputs, out extraVarsToOutput);
                    totalInputs = newActionInputs.Count;

                    Dictionary<string, GenericOutputParameter> newActionOutputs;
                    Dictionary<ReferenceExpressionElement, Pair<ReferenceExpressionElement, string>> expsToReplace;
                    // Outputs come from two sources: inputs that the selection assigns, keyed by
                    // input name, and values of selected nodes read outside the selection, keyed
                    // by full name. expsToReplace holds the outside references to redirect.
                    CreateNeededOutputParameters(selectedNodes, newActionFlow, newActionInputs, extraVarsToOutput, resolvedOutputTypes, out newActionOutputs, out expsToReplace);
                    totalOutputs = newActionOutputs.Count;

                    // Created while the leaf nodes still link to their original successor, so the
                    // execute node links to that successor rather than to the output Assign
                    // created below.
                    var newExecuteAction = CreateExecuteAction(originalSelection, originalRootNode.Parent as AbstractFlow, newActionFlow);

                    // Each input is passed by matching the generated argument's display name to
                    // the input name, e.g. input GetUser_Record receives GetUser.Record. An input
                    // without a matching argument is left unset.
                    foreach (KeyValuePair<string, ScopeEntry> entriesToPass in newActionInputs)
                    {
                        string inputName = entriesToPass.Key;
                        var matchingArgument = newExecuteAction.Arguments.FirstOrDefault(arg => arg.DisplayName == inputName);
                        if (matchingArgument != null)
                        {
                            ScopeEntry variable = entriesToPass.Value;
                            matchingArgument.SetValue(variable.FullName);
                        }
                    }

                    // Built in the original flow so that the cut below carries it, already linked
                    // from the leaf nodes, into the new action.
                    var newInnerAssign = new Assign(originalRootNode.Parent) { Label = AssignOutputName };

                    foreach (var complexIdentifiersToRepair in originalLeafNodes)
                    {
                        // Single throws unless the leaf has exactly one link whose target lies
                        // outside the selection.
                        complexIdentifiersToRepair.Links.Single(link => !originalSelection.Contains(link.TargetNode)).TargetNode = newInnerAssign;
                    }
                    newInnerAssign.X = originalRootNode.X;
                    // Placed one NodeDisplacement below the lowest leaf node, e.g. a lowest leaf
                    // at Y 3000 puts it at 4772.
                    newInnerAssign.Y = originalLeafNodes.Max(n => n.Y) + NodeDisplacement;

                    // Each assignment writes a produced value into its Out_ parameter, e.g.
                    // Out_Counter = Counter. The key is the input name for modified inputs and the
                    // full dotted name for node values.
                    foreach (var output in newActionOutputs)
                    {
                        var dimensionsToAdd = output.Value;
                        var varName = output.Key;
                        var currentAssign = new Assignment(newInnerAssign);
                        currentAssign.SetVariable(dimensionsToAdd.Name);
                        currentAssign.SetValue(varName);
                    }

                    // Placeholder linked to the root node so that, after the paste, its single
                    // link identifies the pasted copy of the root.
                    ErrorHandler dummyErrorHandlerNode = new ErrorHandler(originalRootNode.Parent, "to replace");
                    dummyErrorHandlerNode.LinkTo(originalRootNode);

                    // Cutting removes the selection, the output Assign and the placeholder from
                    // the original flow; the returned nodes are the pasted copies in the new
                    // action.
                    var copiedNodes = CopyNodesToNewActionFlow(targetPresenter, new MultipleSelectionCommandTarget(originalSelection.Concat(newInnerAssign).Concat(dummyErrorHandlerNode)), newActionFlow);
                    var firstActionNode = new Start(copiedNodes.First().Parent);
                    // The pasted placeholder replaces the local, and Start takes over its single
                    // link to the copied root before the placeholder is deleted.
                    dummyErrorHandlerNode = copiedNodes.OfType<ErrorHandler>().Single();
                    firstActionNode.LinkTo(dummyErrorHandlerNode.Links.Single().TargetNode);
                    dummyErrorHandlerNode.Delete();

                    // The deleted placeholder is excluded and Start is added, so the positioning
                    // below covers Start.
                    copiedNodes = copiedNodes.Where(n => !(n is ErrorHandler)).Concat(firstActionNode);
                    var lastActionNode = new End(copiedNodes.First().Parent);
                    // The pasted output Assign is recognised as the only Assign without outgoing
                    // links; Single throws if any other pasted Assign also has none.
                    var lastActionAssignNode = copiedNodes.OfType<Assign>().Single(node => node.Links.IsEmpty());
                    lastActionAssignNode.LinkTo(lastActionNode);

                    // With no outputs the Assign has no assignments, so it is removed after being
                    // linked to End.
                    if (newActionOutputs.IsEmpty())
                    {
                        lastActionAssignNode.Delete();
                    }

                    MoveNodesToFinalPosition(copiedNodes.Concat(lastActionNode));

                     Assign nodeWithOnlyOutAssigns = null;

                    // Only outputs whose key is also an input name come from modified inputs. Each
                    // gets an assignment back into the caller's variable, e.g. Counter =
                    // Action1.Out_Counter, all in one Assign created when first needed.
                    foreach (var dimensionsToAdd in newActionOutputs)
                    {
                        var output = dimensionsToAdd.Value;
                        var fullname = dimensionsToAdd.Key;
                        if (!newActionInputs.TryGetValue(fullname, out var variable))
                        {
                            continue;
                        }

                        if (nodeWithOnlyOutAssigns == null)
                        {
                             nodeWithOnlyOutAssigns = CreateOutAssign(originalSelection, originalRootNode.Parent as AbstractFlow, newExecuteAction);
                        }

                        var currentAssign = new Assignment(nodeWithOnlyOutAssigns);
                        currentAssign.SetVariable(variable.FullName);
                        currentAssign.SetValue(newExecuteAction.Name + '.' + output.Name);
                    }

                    // Outside references still point at the moved nodes. Each replacement is
                    // prefixed with the execute node name, e.g. Out_GetUser_Record becomes
                    // Action1.Out_GetUser_Record.
                    Func<Pair<ReferenceExpressionElement, string>, Pair<ReferenceExpressionElement, string>> nameFunction =
                        x => Pair.Create(x.First, newExecuteAction.Name + '.' + x.Second);
                    ReplaceAllExpressions(expsToReplace, nameFunction);

                    // nodeWithOnlyOutAssigns is null when no input was modified.
                    ShowStars(targetPresenter.Aggregator, newExecuteAction, newActionFlow.AsAbstractObject, nodeWithOnlyOutAssigns);
                });
            });

            // C# forbids assigning out parameters inside lambdas, so the counts travel through
            // locals captured above.
            inputsGenerated = totalInputs;
            outputsGenerated = totalOutputs;

            return CommandResult.SelectNew(newActionFlow.AsAbstractObject);
        }

        /// <summary>
        /// Any exception from the animation is swallowed so a visual effect cannot fail the
        /// command; an exception does stop the remaining animations.
        /// </summary>
        private static void ShowStars(IBaseAggregatorPresenter presenter, params AbstractObject[] objs)
        {
            try
            {
                foreach(AbstractObject o in objs)
                {
                    presenter.StartStarsAnimation(o);
                }
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// Creates a client action when the root node is in client-side logic and a server user
        /// action otherwise. It adds a comment at a fixed position naming the source flow; for a
        /// root inside an Activity, the name comes from the Activity's parent.
        /// </summary>
        protected internal virtual IExecuteActionTarget CreateNewAction()
        {
            IExecuteActionTarget newActionFlow = null;
            if (originalRootNode.IsInsideClientSide)
            {
                newActionFlow = new ClientActionFlow(originalRootNode.OwnerESpace, ExtractedActionName);
            }
            else
            {
                newActionFlow = new UserAction(originalRootNode.OwnerESpace, ExtractedActionName);
            }
            var comment = new Comment(newActionFlow as AbstractActionFlow)
            {
                X = 4968,
                Y = 800,
                Text = "This Action was automatically generated\n" + 
                    "from '" + ((originalRootNode.Parent is Activity) ? originalRootNode.Parent.GetParent().AsAbstractObject().Name : originalRootNode.Parent.AsAbstractObject.Name) + "',\n" + 
                    "using 'Extract To Action'.",
            };

            return newActionFlow;
        }

        /// <summary>
        /// Inserts the call node at the root node's position and takes over every incoming link
        /// from outside the selection. It shifts the column below so the next node sits exactly one
        /// NodeDisplacement lower, then links to the first leaf node's outside successor.
        /// </summary>
        internal AbstractExecuteAction CreateExecuteAction(IEnumerable<AbstractObject> selection, AbstractFlow parent, IExecuteActionTarget newAction)
        {
            // Lazy query; it is materialised with ToArray before any link target is changed.
            var existingIncomingLinks = originalRootNode.InLinks
                .Where(link => !selection.Contains(link.SourceNode));

            var executeAction = CreateExecuteActionNode(parent);
            executeAction.Action = newAction;
            executeAction.SetName(newAction.SafeDisplayName());
            executeAction.Y = originalRootNode.Y;
            executeAction.X = originalRootNode.X;
            
            // Candidates are unselected nodes lower than the execute node and within
            // VerticalThreshold of it horizontally.
            var nextNodes = parent.Nodes.Where(n => n != executeAction && n.Y > executeAction.Y && Math.Abs(n.X - executeAction.X) < VerticalThreshold && !selection.Contains(n));
            if (!nextNodes.IsEmpty())
            {
                // The offset can be negative. With the execute node at Y 1000 and the nearest node
                // below at 5000, it is 2772 - 5000 = -2228, so the column moves up to start at
                // 2772.
                var nextNodeOffset = executeAction.Y + NodeDisplacement - nextNodes.Min(n => n.Y);
                nextNodes.Apply(n => n.Y += nextNodeOffset);
            }

            existingIncomingLinks.ToArray().Apply(link =>
            {
                link.TargetNode = executeAction;
            });
            
            // Only the first leaf node is consulted; if it has no outside link, the execute node
            // is left without a successor.
            var oldSelectionOutLink = originalLeafNodes.First().Links.FirstOrDefault(link => !selection.Contains(link.TargetNode));
            if (oldSelectionOutLink != null && oldSelectionOutLink.TargetNode != null)
            {
                var target = oldSelectionOutLink.TargetNode;
                executeAction.LinkTo(target);
            }

            return executeAction;
        }

        /// <summary>
        /// Shifts the column below the execute node down by one NodeDisplacement and splices a new
        /// Assign between the execute node and its successor. Links.Single requires the execute
        /// node to have exactly one outgoing link.
        /// </summary>
        internal Assign CreateOutAssign(IEnumerable<AbstractObject> selection, AbstractFlow parent, AbstractExecuteAction executeAction)
        {
            var nextNodes = parent.Nodes.Where(n => n != executeAction && n.Y > executeAction.Y && Math.Abs(n.X - executeAction.X) < VerticalThreshold && !selection.Contains(n));
            if (!nextNodes.IsEmpty())
            {
                nextNodes.Apply(n => n.Y += NodeDisplacement);
            }

            // Assign after execute action that assigns all the Out_ variables
            var newAssignNode = new Assign(parent) { Label = AssignExecutionOutput };
            newAssignNode.X = executeAction.X;
            newAssignNode.Y = executeAction.Y + NodeDisplacement;
            // The Assign is linked to the successor before the execute node is redirected, since
            // the successor is read from that same link.
            newAssignNode.LinkTo(executeAction.Links.Single().TargetNode);
            executeAction.Links.Single().TargetNode = newAssignNode;

            return newAssignNode;
        }

        protected internal virtual AbstractExecuteAction CreateExecuteActionNode(AbstractFlow parent)
        {
            // Matches the call node to the flow's side: client-side flows get ExecuteClientAction,
            // all others ExecuteAction.
            return parent.IsInsideClientSide ? (AbstractExecuteAction)(new ExecuteClientAction(parent, ExtractedActionName)) : (AbstractExecuteAction)(new ExecuteAction(parent, ExtractedActionName));
        }

        /// <summary>
        /// Gathers every expression in a visited tree except those under a
        /// DataSetImplicitParameter, whose children are skipped; used on DataSet tables.
        /// </summary>
        private sealed class CollectDataSetExpressionsVisitor : RecursiveVisitor
        {
            public IEnumerable<AbstractExpression> Expressions => expressions;
            private readonly List<AbstractExpression> expressions = new List<AbstractExpression>();
            public override VisitorResult OnEnter(DataSetImplicitParameter obj)
            {
                return VisitorResult.SkipChildren;
            }
            public override VisitorResult OnEnter(AbstractExpression obj)
            {
                expressions.Add(obj);
                return VisitorResult.Continue;
            }
        }

        /// <summary>
        /// Returns how far nodes must move so the leftmost lands at X 3196 and the topmost at Y
        /// 2572, one NodeDisplacement below a Start at 800; Start and End are ignored. E.g. minimum
        /// X 10000 and Y 6000 give (6804, 3428).
        /// </summary>
        private static Pair<int, int> CalculateFirstNodeOffset(IEnumerable<AbstractNode> nodes)
        {
            int lowerX = int.MaxValue;
            int lowerY = int.MaxValue;
            nodes.Where(node => !(node is Start) && !(node is End)).Apply(node =>
            {
                if (node.X < lowerX)
                {
                    lowerX = node.X;
                }
                if (node.Y < lowerY)
                {
                    lowerY = node.Y;
                }
            });
            return new Pair<int, int>(lowerX - 2500 - 696, lowerY - 800 - NodeDisplacement);
        }

        /// <summary>
        /// Tests the entry's ancestors, not the entry itself, and stops before the scope root.
        /// </summary>
        private static bool HasAncestorMatching(ScopeEntry entry, Func<ScopeEntry, bool> predicate)
        {
            for (ScopeEntry parent = entry.Parent; parent != null && !(parent is ScopeEntryRoot); parent = parent.Parent)
            {
                if (predicate(parent))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Drops entries reachable through another entry in the set, or belonging to a value
        /// produced by a selected node, since those need no separate input. An entry two levels
        /// below a kept one is still removed, because every ancestor is tested.
        /// </summary>
        private void MinimizeScopeEntries(HashSet<ScopeEntry> entries, IEnumerable<AbstractNode> originallySelectedNodes)
        {
            Queue<ScopeEntry> todo = new Queue<ScopeEntry>(entries);
            while (!todo.IsEmpty())
            {
                var entry = todo.Dequeue();
                if (HasAncestorMatching(entry, parent => entries.Contains(parent) || originallySelectedNodes.Contains(parent.OwnerObject)))
                {
                    entries.Remove(entry);
                }
            }
        }

        /// <summary>
        /// Unlike MinimizeScopeEntries, every entry is tested against the full original set: given
        /// A and A.B, only A is returned.
        /// </summary>
        private static IEnumerable<ScopeEntry> KeepMostGeneralScopeEntries(IEnumerable<ScopeEntry> entries)
        {
            var entriesArr = entries.ToArray();
            var entrySet = new HashSet<ScopeEntry>(entriesArr);
            return entriesArr.Where(entry => !HasAncestorMatching(entry, entrySet.Contains)).ToArray();
        }

        /// <summary>
        /// Turns the scope entries read by the selection into input parameters of the new action,
        /// keyed by parameter name, and rewrites dotted references inside the selection to those
        /// names.
        /// </summary>
        internal void CreateNeededInputsParameters(IEnumerable<AbstractNode> originallySelectedNodes, IExecuteActionTarget newActionFlow, out Dictionary<string, ScopeEntry> newActionInputs, out HashSet<string> extraVarsToOutput)
        {
            newActionInputs = new Dictionary<string, ScopeEntry>();
            var collapsedEntryScopesToKeep = new HashSet<ScopeEntry>();
            extraVarsToOutput = new HashSet<string>();
            HashSet<ParsedExpression> exprs;
            var filteredEntries = CalculateCandidateInputObjects(originallySelectedNodes, out exprs);
            this.MinimizeScopeEntries(filteredEntries, originallySelectedNodes);

            // In client-side logic, list entries whose owner is passed as an argument to a
            // built-in client action are also put in extraVarsToOutput, which later makes them
            // outputs as well.
            if (originallySelectedNodes.First().IsInsideClientSide)
            {
                collapsedEntryScopesToKeep = filteredEntries.Where(v => v.Type is ListType && v.OwnerObject != null && v.OwnerObject.Referers.Any(r => (r.FindParentOrSelf<Argument>() is Argument arg) && FixedKeys.BuiltinActions.Contains(((arg.Parent as ExecuteClientAction)?.Action as ReferenceClientAction)?.OriginalKey))).LegacyToHashSet();
            }

            var expsToChange = new Dictionary<ReferenceExpressionElement, Pair<ReferenceExpressionElement, string>>();
            IInputParametersProvider inputProvider = (IInputParametersProvider)newActionFlow;

            // Display names of all candidates; a generated name that collides with one of them
            // gets a numeric suffix.
            var scopeNames = new HashSet<string>();
            filteredEntries.Apply(v => scopeNames.Add(v.DisplayName));

            foreach (var variable in filteredEntries)
            {
                string decimalSafeNameOrFullName = GetVariableNameFromScopeEntry(variable);
                // Only names built from a dotted full name are suffixed, starting at 2: if A_B
                // clashes, A_B2 and then A_B3 are tried.
                int count = 2;
                while (variable.FullName.CountOccurrences(".") > 0 && scopeNames.Contains(decimalSafeNameOrFullName))
                {
                    decimalSafeNameOrFullName = GetVariableNameFromScopeEntry(variable) + (count++).ToString();
                }

                // Climbs to the ancestor just below the scope root, e.g. the node owning A.B.C.
                // scope stays null for a top-level variable, which then matches no reference
                // below.
                ScopeEntry scope = null;
                ScopeEntry entry = variable;
                while (entry != null && !(entry.Parent is ScopeEntryRoot))
                {
                    entry = entry.Parent;
                    scope = entry;
                }

                var inputParameter = inputProvider.AddNewParameter(decimalSafeNameOrFullName, variable.Type);

                // To handle problems with repeated variable names with decimal points
                decimalSafeNameOrFullName = inputParameter.Name;

                newActionInputs.Add(decimalSafeNameOrFullName, variable);
                // Flagged list inputs are also returned as outputs by CreateModifiedInputsOutputs.
                if (collapsedEntryScopesToKeep.Contains(variable))
                {
                    extraVarsToOutput.Add(decimalSafeNameOrFullName);
                }

                // Only inputs whose name differs from the full name need their references
                // rewritten.
                if (decimalSafeNameOrFullName != variable.FullName)
                {
                    foreach (var expr in exprs)
                    {
                        // For each reference to the owning top-level object, the compound part
                        // naming this variable is found and mapped to the new input name.
                        expr.ExpressionElements.OfType<ReferenceExpressionElement>().Where(elemRef => scope != null && elemRef.ReferedObject == scope.OwnerObject).Select(elem => Pair.Create(elem, GetFinalCompoundPart(variable, elem))).Where(pair => pair.Second != null).ToArray().Apply(pair =>
                        {
                            expsToChange.Add(pair.First, Pair.Create(pair.Second, decimalSafeNameOrFullName));
                        });
                    }
                }
            }

            // Rewrites the selection's expressions immediately, so the pasted nodes already use
            // the input names.
            ReplaceAllExpressions(expsToChange, (x) => x);
        }

        /// <summary>
        /// Walks a compound identifier from its head towards its rest and returns the first part
        /// naming the variable. It matches by owner object when the entry has one, and otherwise by
        /// display text; it returns null if no part matches.
        /// </summary>
        private ReferenceExpressionElement GetFinalCompoundPart(ScopeEntry variable, ReferenceExpressionElement elem)
        {
            var currentPart = elem as IdentifierPart;
            while (currentPart != null)
            {
                if (variable.OwnerObject != null)
                {
                    if (currentPart.ReferedObject == variable.OwnerObject)
                    {
                        return currentPart;
                    }
                }
                else if (variable.DisplayName == currentPart.Reference.DisplayValue)
                {
                    return currentPart;
                }

                currentPart = (currentPart as CompoundIdentifier)?.Rest;
            }

            return null;
        }

        // replace variable names like 'A.B.C' to 'A_B_C' in the new action
        private string GetVariableNameFromScopeEntry(ScopeEntry entry)
        {
            return entry.FullName.Replace(".", "_");
        }

        // turns t.RuntimeProperty into t if t is a list
        private ScopeEntry CollapseRuntimePropertiesToList(ScopeEntry entry)
        {
            // Recursion continues upward, so nested cases collapse to the outermost list; an entry
            // without such a property is returned unchanged.
            for (ScopeEntry collapsedEntry = entry; collapsedEntry != null; collapsedEntry = collapsedEntry.Parent)
            {
                if (((collapsedEntry is RuntimeProperty) && collapsedEntry.Parent.Type is IRecordListType))
                {
                    return CollapseRuntimePropertiesToList(collapsedEntry.Parent);
                }
            }

            return entry;
        }

        /// <summary>
        /// Groups entries by parent. When two or more attributes of one record are used, the record
        /// replaces them, e.g. R.A and R.B become R, while a lone R.A stays;
        /// isMarkedForDeletionTempLocalsAction can veto the collapse.
        /// </summary>
        private IEnumerable<ScopeEntry> CollapseRecordAttributesToRecord(IEnumerable<ScopeEntry> entries)
        {
            var actualEntries = new List<ScopeEntry>();
            foreach (var typeGroup in entries.GroupBy(e => e.Parent))
            {
                if (typeGroup.Key?.Type is IRecordType && typeGroup.CountBiggerThan(1))
                {
                    // If it is a RecordType with multiple attributes being used,
                    // leave the RecordType to be generated and leave all other attributes out
                    if ((isMarkedForDeletionTempLocalsAction == null || !isMarkedForDeletionTempLocalsAction(typeGroup.Key)))
                    {
                        actualEntries.Add(typeGroup.Key);
                        continue;
                    }
                }
                actualEntries.AddRange(typeGroup);
            }
            return actualEntries;
        }

        /// <summary>
        /// Rewrites each owning expression once with all its replacements. The visitor rebuilds the
        /// text with the mapped names, and the result is written back to the property the
        /// expression belongs to; nameFunction lets callers adjust the replacement text.
        /// </summary>
        private void ReplaceAllExpressions<T>(Dictionary<ReferenceExpressionElement, T> expsToReplace, Func<T, Pair<ReferenceExpressionElement, string>> nameFunction)
        {
            foreach (var ownerExpression in expsToReplace.Select(exp => exp.Key.OwnerExpression).Distinct())
            {
                var expsToChangeFor = new Dictionary<ReferenceExpressionElement, Pair<ReferenceExpressionElement, string>>();
                expsToChangeFor.AddRange(expsToReplace.Where(exp => exp.Key.OwnerExpression == ownerExpression).Select(exp => new KeyValuePair<ReferenceExpressionElement, Pair<ReferenceExpressionElement, string>>(exp.Key, nameFunction(exp.Value))));

                var visitor = new ReplaceTextExpressionVisitor(ownerExpression.Scope, expsToChangeFor);
                ownerExpression.RootExpressionElement.Accept(visitor);
                AbstractExpression.SetExpression(ownerExpression.GetParent(), ownerExpression.AssociatedProperty, visitor.Text);
            }
        }

        /// <summary>
        /// Combines outputs for modified inputs with outputs for node values read outside the
        /// selection; only the node-value step yields references to replace.
        /// </summary>
        internal void CreateNeededOutputParameters(IEnumerable<AbstractNode> selectedNodes, IExecuteActionTarget newActionFlow, Dictionary<string, ScopeEntry> newActionInputs, IEnumerable<string> extraVarsToOutput, IReadOnlyDictionary<ScopeEntry, AbstractType> resolvedOutputTypes, out Dictionary<string, GenericOutputParameter> newActionOutputs, out Dictionary<ReferenceExpressionElement, Pair<ReferenceExpressionElement, string>> expsToReplace)
        {
            Dictionary<string, GenericOutputParameter> selectedNodesOutputs;
            Dictionary<ReferenceExpressionElement, Pair<ReferenceExpressionElement, string>> expsToReplaceForSelectedNodes;

            // Generate new action outputs for nodes selected
            CreateSelectedNodesOutputs(selectedNodes, newActionFlow, resolvedOutputTypes, out selectedNodesOutputs, out expsToReplaceForSelectedNodes);

            // Generate possible new action outputs for variables modified after leaf nodes
            var inputModifiedOutputs = CreateModifiedInputsOutputs(selectedNodes, newActionFlow, newActionInputs, extraVarsToOutput);

            inputModifiedOutputs.AddRange(selectedNodesOutputs);

            newActionOutputs = inputModifiedOutputs;
            expsToReplace = expsToReplaceForSelectedNodes;
        }

        /// <summary>
        /// Produces an Out_ output for every input that an Assign in the selection writes to, plus
        /// every flagged list; each output copies the input parameter's type.
        /// </summary>
        private Dictionary<string, GenericOutputParameter> CreateModifiedInputsOutputs(IEnumerable<AbstractNode> selectedNodes, IExecuteActionTarget newActionFlow, Dictionary<string, ScopeEntry> newActionInputs, IEnumerable<string> extraVarsToOutput)
        {
            var newActionOutputs = new Dictionary<string, GenericOutputParameter>();
            IAction newActionInputParametersProvider = newActionFlow;
            var newAtionInputsByScopeEntry = new Dictionary<ScopeEntry, string>();
            newActionInputs.Apply(kvp => newAtionInputsByScopeEntry.Add(kvp.Value, kvp.Key));

            // Resolves each assignment target to the name of the input covering it by walking up
            // its scope entry; targets that no input covers fall back to their expression text.
            var eachInputOfTheNewAction = selectedNodes.OfType<Assign>().SelectMany(node => node.Assignments).Select(assign =>
            {
                var variableAsExpr = assign.Variable;
                var variable = ScopeUtils.GetUsedVariablesScopeEntries(variableAsExpr, false).SingleOrDefault();
                var inputVariable = GetInputVariable(newAtionInputsByScopeEntry, variable);
                return inputVariable ?? variableAsExpr?.GetText();
            });

            // E.g. input Counter assigned inside the selection yields output Out_Counter keyed by
            // Counter.
            var variablesModifiedAfterNodes = newActionInputs.Keys.Intersect(eachInputOfTheNewAction).Concat(extraVarsToOutput).Distinct();

            foreach (var inputName in variablesModifiedAfterNodes)
            {
                var inputType = newActionInputParametersProvider.InputParameters.FirstOrDefault(inputVar => inputVar.Name == inputName).VariableType;
                var output = new GenericOutputParameter((IParent<GenericOutputParameter>)newActionFlow, inputName);
                if (output != null)
                {
                    output.SetName(OutputVarPrefix + inputName);
                    newActionOutputs.Add(inputName, output);
                    output.Type = inputType;
                }
            }

            return newActionOutputs;
        }

        /// <summary>
        /// Returns the distinct scope entries that an input could supply. Lambda-scope attributes,
        /// built-in functions, session variables, site properties, functions, constants and
        /// anything under a DataSource are excluded, and list runtime properties collapse to their
        /// list.
        /// </summary>
        internal IEnumerable<ScopeEntry> GetFilteredScopeEntries(IEnumerable<ParsedExpression> expressions)
        {
            return expressions.SelectMany(obj => ScopeUtils.GetUsedVariablesScopeEntries(obj, true)).
                Where(entry => !((ScopeEntry)entry.Context.Scope).OwnerObject.IsLambdaExpression() || entry.ScopeTreeFolder != "Attributes"). // filter lambda attributes
                Where((entry) => !(entry is BuiltinFunction) && !(entry.OwnerObject is SessionVariable) &&
                !(entry.OwnerObject is SiteProperty) && !entry.IsFunction && !entry.IsConstant && !IsChildOfDataSource(entry)).
                Select(CollapseRuntimePropertiesToList).Distinct();
        }

        /// <summary>
        /// Collects parsed expressions from selected nodes, their intermediate children and, for
        /// DataSets, the implicit parameters and table, then returns candidate input entries with
        /// record attributes collapsed. exprs is handed back so these expressions can be rewritten
        /// later.
        /// </summary>
        internal HashSet<ScopeEntry> CalculateCandidateInputObjects(IEnumerable<AbstractNode> originallySelectedNodes, out HashSet<ParsedExpression> exprs)
        {
            exprs = new HashSet<ParsedExpression>();
            var dataSetExprsInTable = new HashSet<ParsedExpression>();
            foreach (var node in originallySelectedNodes)
            {
                //Collect all expressions inside DataSets (Records, Columns) but not inside DataSetImplicitParameter
                if (node is DataSet ds)
                {
                    var visitor = new CollectDataSetExpressionsVisitor();
                    ds.Table?.Accept(visitor);
                    dataSetExprsInTable.AddRange(visitor.Expressions.OfType<ParsedExpression>());
                    exprs.AddRange(ds.ImplicitParameters.SelectMany(param => param.GetParsedExpressions()));
                }

                exprs.AddRange(node.GetParsedExpressions());
                // usages inside expressions within the node
                exprs.AddRange(node.GetAllChildrenOfType<IIntermediateObject>().SelectMany(obj => obj.AsAbstractObject.GetParsedExpressions()));
            }

            exprs.AddRange(dataSetExprsInTable);
            return CollapseRecordAttributesToRecord(GetFilteredScopeEntries(exprs)).LegacyToHashSet();
        }

        /// <summary>
        /// For a generic type, climbs to the nearest owner that consumes inputs with generic types
        /// and asks ScopeUtils for the type implied by its arguments. Non-generic types, and
        /// entries with no such owner, keep their own type.
        /// </summary>
        private static AbstractType GetConcreteTypeForNewOutput(ScopeEntry entry)
        {
            if (!(entry.Type is AbstractGenericType genericType))
            {
                return entry.Type;
            }

            for (var parentEntry = entry; parentEntry != null; parentEntry = parentEntry.Parent)
            {
                if (parentEntry.OwnerObject is IInputParametersConsumerSupportingGenericTypes consumer)
                {
                    return ScopeUtils.GetOutputTypeBasedOnArgumentTypes(parentEntry.OwnerObject, consumer, genericType);
                }
            }

            return entry.Type;
        }

        /// <summary>
        /// Returns the ParsedExpressions in the parent flow that reference scope entries
        /// produced by the selected nodes. Only expressions whose head reference is owned
        /// by a NODE (not an input parameter or other scope entry) are counted.
        /// This distinguishes external usages from internal ones. Expressions directly in
        /// a DataSet implicit parameter were moved to the extracted action so do not count.
        /// </summary>
        private static ParsedExpression[] GetExternalOutputUsages(IEnumerable<AbstractNode> selectedNodes)
        {
            // Gives constant-time membership checks for each referring expression.
            var selectedNodesLookup = new HashSet<AbstractNode>(selectedNodes);
            return selectedNodes
                .SelectMany(n => ((AbstractObject)n).Referers.OfType<ParsedExpression>().Select(r => Pair.Create(n, r)))
                .Where(pair =>
                {
                    // Expressions directly in DataSetImplicitParameters were moved with the node
                    if (pair.Second.GetParent() is DataSetImplicitParameter)
                        return false;
                    var originatingNode = pair.Second.FindParent<AbstractNode>();
                    // Only references from unselected nodes in the same flow as the referenced
                    // node count as external.
                    return !selectedNodesLookup.Contains(originatingNode) && originatingNode.Parent == pair.First.Parent;
                })
                .Select(pair => pair.Second)
                .Distinct()
                .ToArray();
        }

        /// <summary>
        /// Keeps only the top of each chain so one output covers a whole value, e.g. A rather than
        /// both A and A.B.
        /// </summary>
        private IEnumerable<ScopeEntry> GetUsedOutputScopeEntries(IEnumerable<ParsedExpression> outputUsages)
        {
            return KeepMostGeneralScopeEntries(GetFilteredScopeEntries(outputUsages));
        }

        /// <summary>
        /// Captured before inputs are created because CreateNeededInputsParameters rewrites
        /// expressions in the selection; keyed by scope entry so CreateSelectedNodesOutputs can
        /// look the types up.
        /// </summary>
        internal Dictionary<ScopeEntry, AbstractType> ResolveOutputTypesBeforeInputRewrite(IEnumerable<AbstractNode> selectedNodes)
        {
            var resolvedOutputTypes = new Dictionary<ScopeEntry, AbstractType>();
            var externalOutputUsages = GetExternalOutputUsages(selectedNodes);
            var usedOutputEntries = GetUsedOutputScopeEntries(externalOutputUsages);
            foreach (var entry in usedOutputEntries)
            {
                resolvedOutputTypes[entry] = GetConcreteTypeForNewOutput(entry);
            }

            return resolvedOutputTypes;
        }

        private static AbstractType GetResolvedOutputType(ScopeEntry entry, IReadOnlyDictionary<ScopeEntry, AbstractType> resolvedOutputTypes)
        {
            // Resolves the type now when the entry was not captured earlier.
            return resolvedOutputTypes.TryGetValue(entry, out var type) ? type : GetConcreteTypeForNewOutput(entry);
        }

        /// <summary>
        /// Creates an output for each selected node's value that an unselected node reads, named
        /// Out_ plus the underscored full name, e.g. GetUser.Record gives Out_GetUser_Record keyed
        /// by GetUser.Record. It also records which outside reference parts must be renamed to it.
        /// </summary>
        private void CreateSelectedNodesOutputs(IEnumerable<AbstractNode> selectedNodes, IExecuteActionTarget newActionFlow, IReadOnlyDictionary<ScopeEntry, AbstractType> resolvedOutputTypes, out Dictionary<string, GenericOutputParameter> nodeOutputs, out Dictionary<ReferenceExpressionElement, Pair<ReferenceExpressionElement, string>> expsToReplace)
        {
            var externalOutputUsages = GetExternalOutputUsages(selectedNodes);
            var usedOutputEntries = GetUsedOutputScopeEntries(externalOutputUsages);

            var newOutputs = new Dictionary<string, GenericOutputParameter>();
            var newExpsToReplace = new Dictionary<ReferenceExpressionElement, Pair<ReferenceExpressionElement, string>>();

            foreach (var variable in usedOutputEntries)
            {
                string name = GetVariableNameFromScopeEntry(variable);

                ScopeEntry scope = null;
                ScopeEntry entry = variable;
                while (entry != null && !(entry.Parent is ScopeEntryRoot))
                {
                    entry = entry.Parent;
                    scope = entry;
                }

                // Only values produced by the selected nodes become outputs of the new action
                if (entry != null && !selectedNodes.Contains(entry.OwnerObject))
                {
                    continue;
                }

                var newOutput = new GenericOutputParameter((IParent<GenericOutputParameter>)newActionFlow, OutputVarPrefix + name);
                newOutputs.Add(variable.FullName, newOutput);
                newOutput.Type = GetResolvedOutputType(variable, resolvedOutputTypes);

                // Replacements use the name the output actually holds.
                var newOutputName = newOutput.Name;

                foreach (var expr in externalOutputUsages)
                {
                    expr.ExpressionElements.OfType<ReferenceExpressionElement>().Where(elemRef => scope != null && elemRef.ReferedObject == scope.OwnerObject).Select(elem => Pair.Create(elem, GetFinalCompoundPart(variable, elem))).Where(pair => pair.Second != null).ToArray().Apply(pair =>
                    {
                        newExpsToReplace.Add(pair.First, Pair.Create(pair.Second, newOutputName));
                    });
                }
            }

            nodeOutputs = newOutputs;
            expsToReplace = newExpsToReplace;
        }

        /// <summary>
        /// Returns the input name mapped to the entry or its nearest mapped ancestor, stopping at
        /// the scope root; returns null for a null entry or when nothing is mapped.
        /// </summary>
        private string GetInputVariable(Dictionary<ScopeEntry, string> newActionInputsByScopeEntry, ScopeEntry variable)
        {
            for (var entry = variable; entry != null && !(entry is ScopeEntryRoot); entry = entry.Parent)
            {
                if (newActionInputsByScopeEntry.TryGetValue(entry, out var key))
                {
                    return key;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks the entry itself and every ancestor for a DataSource owner.
        /// </summary>
        private bool IsChildOfDataSource(ScopeEntry entry)
        {
            for (var parentEntry = entry; parentEntry != null; parentEntry = parentEntry.Parent)
            {
                if (parentEntry.OwnerObject is DataSource)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Extracted nodes could keep the same place as in the original flow.
        /// Due to this, we need to offset them to the new start node inside the new action.
        /// </summary>
        private void MoveNodesToFinalPosition(IEnumerable<AbstractNode> nodes)
        {
            var offset = CalculateFirstNodeOffset(nodes);

            AbstractNode startNode = null;

            // Minimum position for the moved nodes
            const int startX = 3196;
            const int startY = 800;
            
            // Every node is shifted by the same offset, clamped to at least (3196, 800). Start is
            // then put above the node it links to at Y 800, and End one NodeDisplacement below the
            // lowest loaded non-End node, both in that node's column.
            nodes.Apply(node =>
            {
                if (node is Start)
                {
                    startNode = node;
                }
                node.X = node.X - offset.First < startX ? startX : node.X - offset.First;
                node.Y = node.Y - offset.Second < startY ? startY : node.Y - offset.Second;
            });
            // Requires a Start in the set whose first link targets exactly one node of the set.
            var firstNode = nodes.Single(n => startNode.Links.First().TargetNode == n);
            var bottomY = nodes.Where(n => !(n is End) && n.IsLoaded).Max(n => n.Y);

            nodes.Apply(node =>
            {
                if (node is Start)
                {
                    node.X = firstNode.X;
                    node.Y = 800;
                }
                else if (node is End)
                {
                    node.X = firstNode.X;
                    node.Y = bottomY + NodeDisplacement;
                }
            });
        }

        /// <summary>
        /// Moves nodes by running the editor's Cut on the selection and Paste into the new action,
        /// saving and restoring the user's clipboard around it. It throws InvalidOperationException
        /// when either command is not allowed.
        /// </summary>
        private IEnumerable<AbstractNode> CopyNodesToNewActionFlow(IPresenter presenter, MultipleSelectionCommandTarget target, IExecuteActionTarget newAction)
        {
            byte[] clipboardOmlTextData = ServiceStudio.Runtime.Instance.GetClipboardOmlData();
            string clipboardTextData = ServiceStudio.Runtime.Instance.GetClipboardTextData();

            if (!EditCommand<EditCommands.Cut>.FromMultipleSelection.Instance.CanExecute(target, presenter))
            {
                throw new InvalidOperationException("CanExecute cut command failed");
            }
            EditCommand<EditCommands.Cut>.FromMultipleSelection.Instance.Execute(target, presenter);


            if (!EditCommands.Paste.FromSingleSelectionAlwaysShow.Instance.CanExecute(newAction, presenter))
            {
                throw new InvalidOperationException("CanExecute paste command failed");
            }

            var pasteResults = EditCommands.Paste.FromSingleSelectionAlwaysShow.Instance.Execute(newAction, presenter);

            var pastedObjects = pasteResults.Objects.OfType<AbstractNode>();
            
            ServiceStudio.Runtime.Instance.CopyToClipboard(clipboardOmlTextData, clipboardTextData, null);

            return pastedObjects;
        }
    }
}
