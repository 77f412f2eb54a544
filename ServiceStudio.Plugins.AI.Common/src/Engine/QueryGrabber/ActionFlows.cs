/*
 * GetFlowInfo turns one action flow into a FlowData snapshot for AI processing. It records the
 * flow's key, name, tag and the variables it owns directly, then fills graph with one
 * GraphNodeData per node, keyed by the node's key string. A node's entry holds its position, its
 * links that have a target, and, for Assign nodes only, its assignments. The two flags, fixed at
 * construction, control whether disabled nodes and half-filled assignments are kept. The nested
 * classes only carry data; the JsonProperty setting on assignments tells Json.NET to leave the
 * field out when it is null.
 */
using BridaNia.RuntimeCommon;
using Newtonsoft.Json;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Plugins.AI.Common.Engine.QueryGrabber;

/// <summary>
/// Extracts an action flow (its nodes, links, assignments and variables) for AI processing, the
/// counterpart of <see cref="DataModelProcessor"/> for logic. Nodes are keyed by their model key.
/// </summary>
public class ActionFlows
{
    /// <summary>
    /// Set only by the constructor. When false, GetFlowInfo leaves disabled nodes out of graph, so
    /// a flow whose nodes are all disabled yields an empty graph.
    /// </summary>
    public readonly bool CollectBothInferenceAndTrainingObjects;
    /// <summary>
    /// Set only by the constructor. When false, GetNodeInfo drops any assignment whose variable or
    /// value text fails the IsNullOrEmpty check.
    /// </summary>
    public readonly bool CollectIncompleteAssignments;

    /// <param name="collectBothInferenceAndTrainingObjects">
    /// Also collect the disabled nodes, which take no part in running the flow but show how it is built.
    /// </param>
    /// <param name="collectIncompleteAssignments">Keep assignments whose variable or value is still empty.</param>
    public ActionFlows(bool collectBothInferenceAndTrainingObjects = false, bool collectIncompleteAssignments = true)
    {
        CollectBothInferenceAndTrainingObjects = collectBothInferenceAndTrainingObjects;
        CollectIncompleteAssignments = collectIncompleteAssignments;
    }

    /// <summary>
    /// The direct cast throws InvalidCastException for any IActionFlow that is not an AbstractFlow.
    /// </summary>
    public IFlowData GetFlowInfo(string omlPath, IActionFlow actionFlow)
    {
        var flow = (AbstractFlow)actionFlow;
        var data = new FlowData
        {
            omlPath = omlPath,
            flowKey = flow.Key.ToString(),
            flowName = flow.Name,
            flowKind = flow.TagName,
            variables = flow.DirectChildren.OfType<AbstractVariable>().Select(GetVariableInfo).ToArray(),
        };
        foreach (AbstractNode node in flow.Nodes.Where(n => CollectBothInferenceAndTrainingObjects || !n.IsDisabled))
        {
            // Writing through the indexer means two nodes with the same key string leave only the
            // last one, with no exception.
            data.graph[node.Key.ToString()] = GetNodeInfo(node);
        }
        return data;
    }

    private static VariableData GetVariableInfo(AbstractVariable variable) => new()
    {
        key = variable.Key.ToString(),
        name = variable.Name,
        kind = variable.TagName,
        dataType = variable.VariableType?.UnderlyingType.ToString(),
    };

    /// <summary>
    /// Links with no target node are dropped. assignments stays null for every node that is not an
    /// Assign, and the JsonProperty setting on GraphNodeData then leaves it out of the JSON.
    /// </summary>
    private GraphNodeData GetNodeInfo(AbstractNode node) => new()
    {
        displayName = node.DisplayName,
        pos = [node.X, node.Y],
        kind = node.TagName,
        isDisabled = node.IsDisabled,
        links = node.Links.Where(l => l.TargetNode != null)
            .Select(l => new LinkData { kind = l.AbstractLinkKind.TagName, target = l.TargetNode.Key.ToString() }).ToArray(),
        assignments = (node as Nodes.Assign)?.Assignments
            .Select(GetAssignmentInfo)
            .Where(a => CollectIncompleteAssignments || (!a.variable.IsNullOrEmpty() && !a.value.IsNullOrEmpty()))
            .ToArray(),
    };

    /// <summary>
    /// A missing variable or value gives a null text. variableKey is the key of the variable's
    /// top-level scope object, or null when that object is not an AbstractObject or has no key.
    /// </summary>
    private static AssignmentData GetAssignmentInfo(Assignment assignment) => new()
    {
        variable = assignment.Variable?.GetText(),
        variableKey = (assignment.Variable.TryGetTopLevelScopeObject() as AbstractObject)?.Key?.ToString(),
        value = assignment.Value?.GetText(),
    };

    public class FlowData : IFlowData
    {
        public string omlPath { get; set; }
        public string flowKey { get; set; }
        public string flowName { get; set; }
        public string flowKind { get; set; }
        public VariableData[] variables { get; set; }
        public IDictionary<string, IFlowData.IGraphNodeData> graph { get; } = new Dictionary<string, IFlowData.IGraphNodeData>();
    }

    public class GraphNodeData : IFlowData.IGraphNodeData
    {
        public string displayName { get; set; }
        public int[] pos { get; set; }
        public string kind { get; set; }
        public bool isDisabled { get; set; }
        public LinkData[] links { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public AssignmentData[] assignments { get; set; }
    }

    public class LinkData
    {
        public string kind { get; set; }
        public string target { get; set; }
    }

    public class AssignmentData
    {
        public string variable { get; set; }
        public string variableKey { get; set; }
        public string value { get; set; }
    }

    public class VariableData
    {
        public string key { get; set; }
        public string name { get; set; }
        public string kind { get; set; }
        public string dataType { get; set; }
    }
}
