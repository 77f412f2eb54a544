/*
 * Decides whether a client action is asynchronous by walking the call graph downward from it, and
 * spreads invalidation of that cached answer upward to the actions that call it. Both walks move
 * between actions through AbstractExecuteAction nodes: downward via the action such a node runs,
 * upward via the parent holding a node that refers to the action. Each walk carries a HashSet of
 * visited actions, created by the two-argument overloads, so recursive or mutually calling actions
 * do not loop forever.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static class AsyncActionExtensions
    {
        /// <summary>
        /// An action counts as async if it, or any action reachable through its execute-action
        /// nodes, directly holds an enabled trigger event, refresh query, async data set or async
        /// JavaScript node, or has an enabled call to an action other than itself whose
        /// IsAsyncByDefinition is true. For example, if A calls B and B holds an enabled
        /// RefreshQuery, the check fails on A, recursion reaches B, and A's result is true.
        /// </summary>
        public static bool RecalculateIsAsyncAction(this IAsyncAction action) =>
            FindInClientActionAndLocalChildren(action, a =>
            {
                var actionObj = a.AsAbstractObject;

                return
                    (actionObj.GetDirectChildrenOfType<global::ServiceStudio.Model.NRNodes.TriggerEvent>().NotDisabled().Any()
                        || actionObj.GetDirectChildrenOfType<global::ServiceStudio.Model.Nodes.RefreshQuery>().NotDisabled().Any()
                        || actionObj.GetDirectChildrenOfType<global::ServiceStudio.Model.Nodes.DataSet>().NotDisabled().Any(ds => ds.IsAsync)
                        || actionObj.GetDirectChildrenOfType<global::ServiceStudio.Model.NRNodes.JavascriptNode>().NotDisabled().Any(jsNode => jsNode.IsAsyncJS)
                    )
                    ||
                    (actionObj
                        .GetDirectChildrenOfType<global::ServiceStudio.Model.Nodes.AbstractExecuteAction>()
                        .NotDisabled()
                        .Select(n => n.Action)
                        .OfType<IAsyncAction>()
                        .Any(x => x.IsAsyncByDefinition && x != actionObj)
                    );
            });

        /// <summary>
        /// Calls InvalidateIsAsync on this action and then on its callers; the callers of an action
        /// are visited only when its InvalidateIsAsync returned true, so a false result ends that
        /// branch of the upward walk.
        /// </summary>
        public static void RecursivelyInvalidateIsAsync(this IAsyncAction action) =>
            ApplyInClientActionAndLocalConsumers(action, a => a.InvalidateIsAsync());

        #region Helper Methods

        private static bool FindInClientActionAndLocalChildren(
            this IAsyncAction action,
            Func<IAsyncAction, bool> evaluate) =>
            FindInClientActionAndLocalChildren(action, evaluate, new HashSet<IAsyncAction>());

        private static bool FindInClientActionAndLocalChildren(
            IAsyncAction action,
            Func<IAsyncAction, bool> evaluate,
            HashSet<IAsyncAction> visited)
        {
            // The action is marked before it is evaluated, so a call chain that loops back here is
            // skipped instead of recursing without end.
            visited.Add(action);

            if (evaluate(action))
            {
                return true;
            }

            // Any stops at the first child subtree that yields true; a child already visited on
            // another branch is not evaluated again and counts as false here.
            return action.AsAbstractObject
                .GetDirectChildrenOfType<global::ServiceStudio.Model.Nodes.AbstractExecuteAction>()
                .Select(n => n.Action)
                .OfType<IAsyncAction>()
                .Any(a => !visited.Contains(a) && FindInClientActionAndLocalChildren(a, evaluate, visited));
        }

        private static bool FindInClientActionAndLocalConsumers(
            IAsyncAction action,
            Func<IAsyncAction, bool> evaluate,
            HashSet<IAsyncAction> visited)
        {
            visited.Add(action);

            if (evaluate(action))
            {
                return true;
            }

            return action.AsAbstractObject
                .ReferersOfType<global::ServiceStudio.Model.Nodes.AbstractExecuteAction>()
                .Select(n => n.Parent)
                .OfType<IAsyncAction>()
                .Any(a => !visited.Contains(a) && FindInClientActionAndLocalConsumers(a, evaluate, visited));
        }

        private static void ApplyInClientActionAndLocalConsumers(
            this IAsyncAction action,
            Func<IAsyncAction, bool> applyAndEvaluateRecursion) =>
            ApplyInClientActionAndLocalConsumers(action, applyAndEvaluateRecursion, new HashSet<IAsyncAction>());

        private static void ApplyInClientActionAndLocalConsumers(
            IAsyncAction action,
            Func<IAsyncAction, bool> applyAndEvaluateRecursion,
            HashSet<IAsyncAction> visited)
        {
            visited.Add(action);

            if (applyAndEvaluateRecursion(action))
            {
                // Callers are the parents of execute-action nodes that refer to this action, kept
                // only when the parent is itself an IAsyncAction; those already visited are
                // dropped before recursing.
                action.AsAbstractObject
                    .ReferersOfType<global::ServiceStudio.Model.Nodes.AbstractExecuteAction>()
                    .Select(n => n.Parent)
                    .OfType<IAsyncAction>()
                    .Where(a => !visited.Contains(a))
                    .Apply(a => ApplyInClientActionAndLocalConsumers(a, applyAndEvaluateRecursion, visited));
            }
        }

        #endregion
    }
}
