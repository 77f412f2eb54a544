/*
 * Answers questions about the variables, outputs, screens and refresh targets visible from a flow
 * node, by reading the node's scope entry tree. Small private filters narrow a node's scope
 * children by owner and data type, and the public lookups build on them, usually reducing a
 * candidate set through FirstIfSingleOrDefault. Two depth-first walks over the "Preparation",
 * "Locals" and "Screen Data" folders search deeper, starting from the node's own scope entry and
 * its direct children. Most lookups cast the node's Parent to IActionFlow or its Scope to
 * ScopeEntry, so they expect a node placed inside an action flow.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.BasicTypes;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Scope;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugin.FlowsSmartAssistant.Utils
{
    internal static class NodeScopeInspector
    {
        static IEnumerable<ScopeEntry> GetScopeEntries<TOwnerType>(AbstractNode contextNode)
        {
            // Children is copied with ToArray before the lazy owner-type filter runs, so the
            // result enumerates a fixed snapshot of the children.
            return ((ScopeEntry)contextNode.Scope).Children.ToArray().Where(scopeChild => scopeChild.OwnerObject is TOwnerType);
        }

        static IEnumerable<ScopeEntry> GetScopeVariablesForType<T1, T2>(AbstractNode contextNode)
            where T1 : AbstractVariable
            where T2 : AbstractType
        {
            return GetScopeEntries<T1>(contextNode).Where(scopeChild => scopeChild.Type is T2);
        }

        public static ScopeEntry GetSingleScopeListTypeInputVariable(AbstractNode contextNode)
        {
            return GetScopeVariablesForType<AbstractInputParameter, ListType>(contextNode).FirstIfSingleOrDefault();
        }

        public static ScopeEntry GetSingleScopeEntityIdentifierTypeInputVariable(this AbstractEntity entity, AbstractNode contextNode)
        {
            // Of the entity identifier inputs, only those whose type is this entity's identifier
            // type are kept, so an identifier input of another entity is not a candidate.
            return GetScopeVariablesForType<AbstractInputParameter, EntityIdentifierType>(contextNode).FirstIfSingleOrDefault(input => input.Type == entity.IdentifierType);
        }

        public static ScopeEntry GetFirstTextTypeVariableThatMatchesEntityAttribute(this AbstractEntity entity, AbstractNode contextNode)
        {
            IEnumerable<ScopeEntry> textTypeScopeInputVariables = GetScopeVariablesForType<AbstractInputParameter, Text>(contextNode);
            IEnumerable<ScopeEntry> textTypeScopeLocalVariables = GetScopeVariablesForType<LocalVariable, Text>(contextNode);
            // Inputs are concatenated before locals, so when an input and a local both match an
            // attribute name, the input is returned.
            IEnumerable<ScopeEntry> textTypeScopeVariables = textTypeScopeInputVariables.Concat(textTypeScopeLocalVariables);

            IEnumerable<string> namesOfEntityAttributesOfTypeText = entity.EntityAttributes.Where(attr => attr.AttributeType is Text).Select(attr => attr.Name);
            // Names are compared with default, case-sensitive string equality, and the lazy
            // attribute-name query runs again for each scope entry checked.
            return textTypeScopeVariables.FirstOrDefault(entry => namesOfEntityAttributesOfTypeText.Contains(entry.Name));
        }

        static bool IsVariableUsedInFlow(AbstractVariable var, IActionFlow flow)
        {
            // A variable counts as used only through referrers that are not disabled, lie inside
            // the given flow, and pass IsBeingUsed.
            return var.ReferersNotDisabled().Any(r => r.IsChildOf((IImportTarget)flow) && var.IsBeingUsed(r, var));
        }

        public static bool TryGetSingleScopeBooleanVarForIf(AbstractNode contextNode, out AbstractScopedVariable variable)
        {
            // The parent is cast, not tested, so a context node outside an IActionFlow throws
            // InvalidCastException.
            IActionFlow flow = (IActionFlow)contextNode.Parent;
            var unusedBooleanVars = GetScopeVariablesForType<AbstractScopedVariable, BasicTypes.Boolean>(contextNode)
                .Select(se => (AbstractScopedVariable)se.OwnerObject)
                .Where(v => !IsVariableUsedInFlow(v, flow))
                .ToList();
            // In a screen action, a variable whose parent is the screen action itself wins over
            // scope-wide candidates; for example, with one unused local Boolean and one unused
            // screen-level Boolean, the local is chosen here rather than giving up on two.
            if (flow is AbstractScreenActionFlow screenAction)
            {
                var exactScopeVars = unusedBooleanVars.Where(v => v.GetParent() == screenAction);
                if (exactScopeVars.Count() == 1)
                {
                    variable = exactScopeVars.Single();
                    return true;
                }
            }
            // Reached outside screen actions, or when the screen action has zero or several direct
            // candidates; the whole unused list is then passed to FirstIfSingleOrDefault.
            variable = unusedBooleanVars.FirstIfSingleOrDefault();
            return variable != null;
        }

        static bool IsNewRefreshQuery(IActionFlow flow, IRefreshQueryTarget refreshTarget)
        {
            // True when no enabled RefreshQuery node in the flow already targets refreshTarget;
            // disabled RefreshQuery nodes are ignored.
            return !flow.Nodes.Any(n =>
            {
                if (!n.IsDisabled)
                {
                    if (n is RefreshQuery node)
                    {
                        return node.Target == refreshTarget;
                    }
                }
                return false;
            });
        }

        public static ScopeEntry GetRefreshQueryTarget(AbstractNode contextNode)
        {
            return GetScopeEntries<IRefreshQueryTarget>(contextNode).FirstIfSingleOrDefault(se => IsNewRefreshQuery((IActionFlow)contextNode.Parent, (IRefreshQueryTarget)se.OwnerObject));
        }

        static IEnumerable<ScopeEntry> GetScopeEntriesIncludingSelf(AbstractObject contextNode)
        {
            // The node's own scope entry comes first, so it can itself serve as a search root when
            // its folder is of interest.
            IEnumerable<ScopeEntry> selfScopeEntry = contextNode.AsScopeEntry((ScopeEntry)contextNode.Scope, contextNode).ToEnumerable();
            return selfScopeEntry.Concat(((ScopeEntry)contextNode.Scope).Children.ToArray());
        }

        /// <summary>
        /// Declared as IEnumerable, but LINQ Contains uses the HashSet lookup, with exact,
        /// case-sensitive folder names.
        /// </summary>
        static readonly IEnumerable<string> ScopeTreeFoldersOfInterest = new HashSet<string>()
        {
            "Preparation",
            "Locals",
            "Screen Data"
        };

        public static ScopeEntry TryGetScopeEntryInSelfOrChildrenByKey(AbstractNode context, string key)
        {
            // Roots are the self entry and its direct scope children whose ScopeTreeFolder is one
            // of the three folders of interest.
            var foldersOfInterest = GetScopeEntriesIncludingSelf(context).Where(entry => ScopeTreeFoldersOfInterest.Contains(entry.ScopeTreeFolder));
            var stack = new Stack<ScopeEntry>();
            var visited = new HashSet<ScopeEntry>();

            foreach (var root in foldersOfInterest)
            {
                stack.Push(root);
                while (!stack.IsEmpty())
                {
                    var current = stack.Pop();
                    // The key is tested before the visited check, so an entry reached twice is
                    // still matched; a null owner or key gives null, which matches only a null
                    // key.
                    if (current.OwnerObject?.Key?.ToString() == key)
                    {
                        return current;
                    }
                    // The visited set is shared by all roots, so a subtree reachable from several
                    // roots is expanded once; children are pushed in order, so the last child is
                    // explored first.
                    if (!visited.Contains(current))
                    {
                        visited.Add(current);
                        foreach (var child in current.Children.ToArray())
                        {
                            stack.Push(child);
                        }
                    }
                }
            }
            // Null when no entry in any searched subtree has the key.
            return null;
        }

        public static HashSet<ScopeEntry> GetFirstMatchingScopeEntries(AbstractNode context, Predicate<ScopeEntry> matches)
        {
            var foldersOfInterest = GetScopeEntriesIncludingSelf(context).Where(entry => ScopeTreeFoldersOfInterest.Contains(entry.ScopeTreeFolder));
            var stack = new Stack<ScopeEntry>();
            var visited = new HashSet<ScopeEntry>();

            var found = new HashSet<ScopeEntry>();

            foreach (var root in foldersOfInterest)
            {
                stack.Push(root);
                while (!stack.IsEmpty())
                {
                    var current = stack.Pop();
                    // Unlike the key search, matching continues after a hit, but a matched entry's
                    // children are not pushed, so only the topmost match on each path is
                    // collected.
                    if (matches(current))
                    {
                        // Matched entries are not marked visited, so the predicate may run again
                        // on them; the HashSet keeps each only once.
                        found.Add(current);
                    }
                    else if (!visited.Contains(current))
                    {
                        visited.Add(current);
                        foreach (var child in current.Children.ToArray())
                        {
                            stack.Push(child);
                        }
                    }
                }
            }
            return found;
        }

        public static ScopeEntry GetSinglePreviousNodeListOutput(AbstractNode contextNode)
        {
            return GetPreviousNodeScopeEntries<ListType>(contextNode).FirstIfSingleOrDefault();
        }

        static IEnumerable<ScopeEntry> GetPreviousNodeScopeEntries<T>(AbstractNode contextNode) where T : AbstractType
        {
            ScopeEntry scopeEntryForParent = contextNode.AsScopeEntry((ScopeEntry)contextNode.Scope, contextNode);
            // When the node's own scope entry has type T, only that entry is returned; otherwise
            // its children whose parent owner is this node and whose type is T.
            if (scopeEntryForParent.Type is T)
            {
                return scopeEntryForParent.ToEnumerable();
            }
            else
            {
                return scopeEntryForParent.Children.ToArray().Where(se => se.Parent.OwnerObject == contextNode && se.Type is T);
            }
        }

        public static bool TryGetSinglePreviousNodesBooleanOutParameterForIf(AbstractNode contextNode, out ScopeEntry nodeOutput)
        {
            // Collects the scope entries of variables used in the conditions of the If nodes in
            // the set, so an output already tested by an If can be excluded.
            static bool UsedOnIfCondition(HashSet<AbstractNode> nodes, ScopeEntry entry)
            {
                return nodes
                    .OfType<If>()
                    .Select(i => i.Condition)
                    .SelectMany(e => e.GetUsedVariablesScopeEntries(false))
                    .Contains(entry);
            }

            return TryGetSinglePreviousNodesBooleanOutParameter(contextNode, UsedOnIfCondition, out nodeOutput);
        }

        static bool TryGetSinglePreviousNodesBooleanOutParameter(AbstractNode contextNode, Func<HashSet<AbstractNode>, ScopeEntry, bool> useFilter, out ScopeEntry nodeOutput)
        {
            var boolType = BasicTypes.GetBooleanType(contextNode.OwnerESpace);
            HashSet<AbstractNode> previousNodes = contextNode.GetSelfAndPreviousOrNextNodes(null);
            // A null filter is replaced with one that excludes nothing.
            useFilter ??= (prevNodes, entry) => false;
            nodeOutput = GetFirstMatchingScopeEntries(contextNode,
                e => e.Type == boolType &&
                previousNodes.Any(n => e.IsChildOf(n.AsScopeEntry((ScopeEntry)n.Scope, n))) && !useFilter(previousNodes, e))
                .FirstIfSingleOrDefault();
            return nodeOutput != null;
        }

        public static ScopeEntry GetSingleFlowSiblingScreen(AbstractNode contextNode)
        {
            var screen = contextNode.FindParent<IWebScreen>();
            if (screen == null)
            {
                return null;
            }
            // The screen's parent is cast to AbstractScreenFlow, and the enclosing screen itself
            // is excluded from the sibling candidates.
            var flowSiblingScreen = ((AbstractScreenFlow)screen.Parent).DirectChildren.OfType<IWebScreen>().FirstIfSingleOrDefault(s => s != screen);
            // Also null when the sibling is not an AbstractObject, since a scope entry can only be
            // built from one.
            if (flowSiblingScreen is not AbstractObject flowSiblingScreenObject)
            {
                return null;
            }
            return flowSiblingScreenObject.AsScopeEntry((ScopeEntry)flowSiblingScreenObject.Scope, flowSiblingScreenObject);
        }

        public static bool IsExpressionUsed(ScopeEntry entry)
        {
            // Usage is checked through the owner of the entry's scope entry ancestor; without one
            // there is nothing to search and the answer is false.
            AbstractObject owner = entry.GetScopeEntryAncestor().OwnerObject;
            if (owner == null)
            {
                return false;
            }
            string expressionFullName = entry.FullName;
            foreach (ParsedExpression parsedExpression in owner.ReferersNotDisabled().OfType<ParsedExpression>())
            {
                foreach (IdentifierPart idPart in parsedExpression.ExpressionElements.OfType<IdentifierPart>().Where(id => id.ReferedObject == owner))
                {
                    string expIdPartText = idPart.GetText();
                    // An identifier counts when its text is the entry's full name or a
                    // dot-separated prefix of it: for entry "GetUsers.List", "GetUsers" matches,
                    // while "GetUser" does not, because "GetUsers.List" does not start with
                    // "GetUser.".
                    if (expressionFullName == expIdPartText || expressionFullName.StartsWith(expIdPartText + "."))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
