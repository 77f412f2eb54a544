using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    /// <summary>
    /// A scope-free chain of nodes inside one web block that can be wrapped
    /// in an <see cref="Model.NRNodes.ScopePassthrough"/>.
    /// </summary>
    sealed class AggregatableRun
    {
        internal AggregatableRun(
            IReadOnlyList<AbstractNode> nodes,
            AbstractNode pivotTarget,
            IReadOnlyList<RelocatedTarget> relocatedTargets,
            IReadOnlyList<RelocatedTarget> mergeableTerminals)
        {
            // An empty run is rejected because OwnerESpace reads Nodes[0].
            if (nodes == null || nodes.Count == 0)
            {
                throw new ArgumentException("A run must contain at least one node.", nameof(nodes));
            }
            Nodes = nodes;
            // The other lists are stored as given and are not checked for null.
            PivotTarget = pivotTarget;
            RelocatedTargets = relocatedTargets;
            MergeableTerminals = mergeableTerminals;
        }

        /// <summary>Nodes moved into the Passthrough body.</summary>
        internal IReadOnlyList<AbstractNode> Nodes { get; }

        /// <summary>
        /// Node that follows the run in the main chain (or <c>null</c> if
        /// the run terminates at a Web Block End).
        /// </summary>
        internal AbstractNode PivotTarget { get; }

        /// <summary>
        /// Foreign targets of inner-node outgoing links: save-and-restore
        /// on <see cref="Model.NRNodes.ScopePassthrough"/>, because no extension child
        /// of <see cref="Model.NRNodes.ProcessNode"/> accepts them.
        /// </summary>
        internal IReadOnlyList<RelocatedTarget> RelocatedTargets { get; }

        /// <summary>
        /// Web Block End nodes that follow the run when the pivot is the Start
        /// (i.e. the original flow ended with the run). They are moved INTO
        /// the Passthrough body so the outer web block has no End left and
        /// must get a fresh one.
        /// </summary>
        internal IReadOnlyList<RelocatedTarget> MergeableTerminals { get; }

        /// <summary>Shortcut to the <see cref="Model.ESpace"/> that owns the run.</summary>
        internal ESpace OwnerESpace => Nodes[0].OwnerESpace;
    }
}
