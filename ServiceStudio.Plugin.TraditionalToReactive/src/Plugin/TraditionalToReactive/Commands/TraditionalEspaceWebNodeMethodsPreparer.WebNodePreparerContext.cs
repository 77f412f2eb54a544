/*
 * Holds one web screen and a mock aggregator presenter so later preparation steps can share them.
 * It also exposes a flat list of the screen's flows, with the preparation first and then the
 * screen actions, and finds nodes of a given type in them. The flow list is built on the first
 * read of Flows and then kept, so screen actions added or removed afterwards are not in it. Node
 * queries still read each flow's current Nodes.
 */
#nullable disable
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.ServerCommunications;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    internal static partial class TraditionalEspaceWebNodeMethodsPreparer
    {
    }

    /// <summary>
    /// Pre-computed view of a web screen that per-preparer routines query instead
    /// of re-walking <c>Target.ScreenActions</c> and <c>Preparation.Actions</c>
    /// every time. Immutable after construction except for the internal
    /// <see cref="Flows"/> cache.
    /// </summary>
    internal sealed class WebNodePreparerContext
    {
        /// <summary>
        /// Stays null until Flows is first read and is never cleared afterwards.
        /// </summary>
        private IReadOnlyList<AbstractFlow> cachedFlows;

        public WebNodePreparerContext(AbstractWebInteractiveContentNode target, MockAggregatorPresenter mockAggregator)
        {
            Target = target;
            MockAggregator = mockAggregator;
        }

        public AbstractWebInteractiveContentNode Target { get; }
        public MockAggregatorPresenter MockAggregator { get; }

        public WebPreparation Preparation => Target.Preparation;

        /// <summary>
        /// Copies Target.ScreenActions into a new array on every read, so each caller gets a
        /// snapshot that does not follow later changes.
        /// </summary>
        public IReadOnlyList<WebScreenAction> ScreenActions => Target.ScreenActions.ToArray();

        /// <summary>
        /// Preparation + all screen actions in document order. Built once and
        /// reused.
        /// </summary>
        public IReadOnlyList<AbstractFlow> Flows =>
            cachedFlows ?? (cachedFlows = BuildFlows());

        private IReadOnlyList<AbstractFlow> BuildFlows()
        {
            List<AbstractFlow> flows = new List<AbstractFlow>();
            // A screen without a preparation yields a list of its screen actions only.
            if (Preparation != null)
            {
                flows.Add(Preparation);
            }

            flows.AddRange(Target.ScreenActions);
            return flows;
        }

        public IEnumerable<T> GetNodesOfType<T>() where T : AbstractNode
        {
            // The query is deferred: SelectMany runs only when the result is enumerated, reading
            // each flow's nodes as they are at that moment, in flow order.
            return Flows.SelectMany(flow => flow.Nodes.OfType<T>());
        }

        public IEnumerable<T> GetNodesOfType<T>(AbstractFlow flow) where T : AbstractNode
        {
            // Does not use the cached flow list, so it works on any flow passed in.
            return flow.Nodes.OfType<T>();
        }
    }

    internal enum SessionVariableDisposition
    {
        ClientParameter = 0,
        ClientSerialized = 1,
        ServerDbBacked = 2,
    }
}
