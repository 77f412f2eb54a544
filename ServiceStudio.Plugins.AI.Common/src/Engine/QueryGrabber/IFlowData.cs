/*
 * Describes a flow as a graph of named nodes keyed by string, each holding a position array.
 */
using System.Collections.Generic;

namespace ServiceStudio.Plugins.AI.Common.Engine.QueryGrabber;

public interface IFlowData
{
    IDictionary<string, IGraphNodeData> graph { get; }

    public interface IGraphNodeData
    {
        string displayName { get; set; }
        int[] pos { get; set; }
    }
}
