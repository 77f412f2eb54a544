/*
 * Caches next-node action suggestions for a flow node and an optional link, with room for 10
 * entries. The key ties each entry to the node, the link and the parent's ViewGeneration, so an
 * entry is reused only while that generation is unchanged. Troubleshooting context reports the
 * module and the target, and whole eSpaces can be discarded at once.
 */
using System;
using ServiceStudio.Model;
using ServiceStudio.Plugins.AI.Common.Cache;
using ServiceStudio.PluginAPI.Suggestions;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Plugin.FlowsSmartAssistant.Cache;

internal class RandomSuggestionCache(
    PluginAPI.Telemetry.Telemetry telemetry,
    string eventEmitterNameForTelemetry,
    TelemetryParameters? engineSpecificTelemetryParameters = null)
    
    : AbstractSuggestionsCache<Tuple<AbstractNode, AbstractLink?>,
        Tuple<AbstractObjectIdentifier, AbstractObjectIdentifier, long>,
        ActionSuggestion<AbstractNode>>
    (telemetry, eventEmitterNameForTelemetry, engineSpecificTelemetryParameters)
{
    protected override int CacheSize => 10;

    /// <summary>
    /// A missing link becomes a null second key part. GetParent() must not return null, or this
    /// throws.
    /// </summary>
    protected override Tuple<AbstractObjectIdentifier, AbstractObjectIdentifier, long> GetKey(
        Tuple<AbstractNode, AbstractLink?> applicableType) =>
        Tuple.Create(
            applicableType.Item1.Id,
            applicableType.Item2?.Id,
            applicableType.Item1.GetParent()!.ViewGeneration);

    /// <summary>
    /// Returns null for a null context. Otherwise any of the five values may be null when the owner
    /// eSpace, kind or link is absent.
    /// </summary>
    protected override TelemetryParameters? GetContextForTroubleshooting(Tuple<AbstractNode, AbstractLink?>? context)
    {
        if (context == null)
        {
            return null;
        }

        TelemetryParameters contextForTroubleshooting = new();
        contextForTroubleshooting.Add("moduleName", context.Item1.OwnerESpace?.Name);
        contextForTroubleshooting.Add("moduleType", context.Item1.OwnerESpace?.ESpaceType);
        contextForTroubleshooting.Add("targetObjectName", context.Item1.DisplayName);
        contextForTroubleshooting.Add("targetObjectKind", context.Item1.AbstractObjectKind?.DisplayName);
        contextForTroubleshooting.Add("targetLinkKind", context.Item2?.AbstractLinkKind?.DisplayName);

        return contextForTroubleshooting;
    }

    /// <summary>
    /// Removes every entry whose node's OwnerESpace equals the given eSpace.
    /// </summary>
    public void DiscardESpaceCachedSuggestions(ESpace eSpace)
    {
        Cleanup(
            context => context.Item1?.OwnerESpace == eSpace);
    }
}
