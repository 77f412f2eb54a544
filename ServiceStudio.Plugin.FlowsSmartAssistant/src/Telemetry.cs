/*
 * Shared telemetry names, with a parameter set that stamps every event with a fixed event name and
 * an experiments list.
 */
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Plugin.FlowsSmartAssistant;

internal static class Telemetry
{
    public const string EventEmitter = "NextNodeSuggestions";

    public enum EventName
    {
        Result, 
        PickSuggestion, 
        ArgumentsAutoFilling
    }

    public class FlowsSmartAssistantTelemetryParameters : TelemetryParameters
    {
        public FlowsSmartAssistantTelemetryParameters()
        {
            Add("eventName", "aiLogicSuggestionsPlugin");
            Add("experiments", new []{AIFeatureFlags});
        }
        
        /// <summary>
        /// Builds a new empty dictionary on each access, so "experiments" holds one empty
        /// dictionary.
        /// </summary>
        public static IDictionary<string, object?> AIFeatureFlags =>
            new Dictionary<string, object?>();
    }
}
