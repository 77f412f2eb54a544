/*
 * Suggestion engine contract for next-node context, plus a telemetry report for opening with an
 * error.
 */
using ServiceStudio.Plugins.AI.Common.Engine;
using ServiceStudio.PluginAPI.Suggestions;

namespace ServiceStudio.Plugin.FlowsSmartAssistant.Engine;

public interface INextNodeEngine : IEngine<NextNodeContext, ActionSuggestion<Model.AbstractNode>>
{
    public void ReportOpenWithErrorToTelemetry(NextNodeContext context, string reason);
}
