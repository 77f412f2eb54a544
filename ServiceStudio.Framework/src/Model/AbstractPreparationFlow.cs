/*
 * Keeps a lazily built cache of the nodes in a preparation flow that other objects can refer to by
 * name, and refreshes what depends on it when the flow's graph changes. GetNodesVisibleFromOutside
 * fills the cache on first use. OnGraphChanged snapshots the old cache and clears it. When that
 * snapshot had nodes, it invalidates the parent's scope caches and the expressions that referred
 * to the old nodes, then reports each new visible node to the owning eSpace.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.API;
using JetBrains.Annotations;
using BridaNia.ObjectKeys;
using BridaNia.Model.UI.Web;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.Expressions;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public abstract partial class AbstractPreparationFlow : AbstractContentNodeActionFlow, IPreparationFlow
        {
            /// <summary>
            /// Null means not yet computed; it is filled by GetNodesVisibleFromOutside and reset by
            /// InvalidateNodesVisibleFromOutsideCache.
            /// </summary>
            private IEnumerable<IReferedInScope> nodesVisibleFromOutside;
            #region Private Methods

            internal override void OnGraphChanged()
            {
                base.OnGraphChanged();

                // The snapshot is copied to an array before the cache is cleared, so the old node
                // list can still be used after invalidation.
                IReferedInScope[] prevNodesVisibleFromOutside = nodesVisibleFromOutside == null ? null : nodesVisibleFromOutside.ToArray();

                // A zombie flow returns here without clearing its cache or notifying anything.
                if (IsZombie)
                    return;

                InvalidateNodesVisibleFromOutsideCache();
                // Dependents are refreshed only if the cache had been built and held nodes; an
                // empty or never-built cache skips all the work below.
                if (!prevNodesVisibleFromOutside.IsNullOrEmpty())
                {
                    GetParent().InvalidateTopLevelScopeEntriesCaches();

                    //Invalidade the expressions of the objects thtat refer the nodes
                    prevNodesVisibleFromOutside!
                    .SelectMany(node => node.AsAbstractObject.ReferersOfType<ParsedExpression>().ToArray())
                    .Where(exp => exp != null)
                    .Select(exp => exp.GetParent())
                    .Distinct()
                    .Apply(obj => obj.InvalidateExpressions());

                    // This call rebuilds the cache from the new graph, and only nodes that are not
                    // zombies are reported to the owning eSpace.
                    GetNodesVisibleFromOutside().Apply(nodeReferedInScope =>
                    {
                        if (!nodeReferedInScope.AsAbstractObject.IsZombie)
                        {
                            OwnerESpace.OnReferedByNameNameChange(nodeReferedInScope);
                        }
                    });
                }
            }

            public IEnumerable<IReferedInScope> GetNodesVisibleFromOutside()
            {
                // The array is computed once and reused until OnGraphChanged clears the field.
                if (nodesVisibleFromOutside == null)
                {
                    nodesVisibleFromOutside = this.CalculateNodesVisibleFromOutside().ToArray();
                }

                return nodesVisibleFromOutside;
            }

            AbstractFlowWithScope IPreparationFlow.AsAbstractFlowWithScope
            { get { return this; } }

            public abstract AbstractPreparationFlowKind AbstractPreparationFlowKind { get; }

            public sealed override AbstractContentNodeActionFlowKind AbstractContentNodeActionFlowKind
            { get { return AbstractPreparationFlowKind; } }

            #endregion

            #region Constructors

            protected AbstractPreparationFlow(AbstractObject parent) : base(parent)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            protected AbstractPreparationFlow(ObjectKey key) : base(key)
            {
            }

            protected internal AbstractPreparationFlow(AbstractObject parent, ObjectKey key) : base(parent, key)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            // Needed for UndoSystem
            protected AbstractPreparationFlow(IUndoDeserializer reader) : base(reader)
            {
            }

            #endregion
        }
    }
}
