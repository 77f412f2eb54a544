/*
 * Filters scope entries for a context. One method turns objects into scope entries, skipping any
 * that exclude themselves or that the context rejects. Another drops entries owned by queries that
 * are not visible at the context's node. The visible queries come from the flow's visible node
 * list for that node, from the targets of refresh nodes, and from data sets of an enclosing web
 * interactive content node.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Scope {

    public static partial class ScopeExtensions
    {
        /// <summary>
        /// A null context skips the context check. The query is deferred and runs only when the
        /// result is enumerated.
        /// </summary>
        public static IEnumerable<ScopeEntry> VisibleScopeEntries<Type>(this IEnumerable<Type> list, ScopeEntry parent,
            AbstractObject context) where Type : AbstractObject =>
            from obj in list
            where !obj.ExcludeFromScope(parent, context, null) && (context == null || context.IncludeInMyScope(parent, obj))
            select obj.AsScopeEntry(parent, context);

        public static IEnumerable<ScopeEntry> WithoutInvisibleQueryEntries(this IEnumerable<ScopeEntry> entries, AbstractObject context)
        {
            // The node may be the context itself, while the flow must be found above it.
            AbstractNode node = context.FindParentOrSelf<AbstractNode>();
            AbstractFlowWithScope flow = context.FindParent<AbstractFlowWithScope>();
            // Outside a node or a flow with scope nothing is filtered, and the entries come back
            // unchanged.
            if (node == null || flow == null) return entries;

            // The set is built once, when this method is called, and each entry then needs only a
            // hash lookup.
            var visibleQueries = GetVisibleQueryNodesIn(node, flow);
            // Entries not owned by a query always pass.
            return from entry in entries
                   let q = entry.OwnerObject as AbstractQuery
                   where q == null || visibleQueries.Contains(q)
                   select entry;
        }

        public static HashSet<AbstractQuery> GetVisibleQueryNodesIn(this AbstractNode node, AbstractFlowWithScope flow)
        {
            var visibleQueryNodes = new HashSet<AbstractQuery>();

            foreach (var visibleNode in flow.GetVisibleNodeListForNode(node))
            {
                if (visibleNode is AbstractQuery)
                {
                    visibleQueryNodes.Add((AbstractQuery)visibleNode);
                }
                else if (visibleNode is RefreshQuery && ((RefreshQuery)visibleNode).Target is AbstractQuery)
                {
                    // A refresh node makes its target visible, but only when that target is a
                    // query.
                    visibleQueryNodes.Add((AbstractQuery)((RefreshQuery)visibleNode).Target);
                }
            }

            var aWIWC = flow.FindParent<NRNodes.AbstractWebInteractiveContentNode>();
            if (aWIWC != null)
            {
                // Data sets of the enclosing web content node count as visible unless they exclude
                // themselves for this node.
                aWIWC.DataSets.Where(d => !d.ExcludeFromScope(node, null)).Apply(
                    ds => visibleQueryNodes.Add(ds));
            }

            return visibleQueryNodes;
        }
    }
}
