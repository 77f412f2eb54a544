/*
 * Provides the event emitter name and the parameter sets for the plugin's operational and
 * functional telemetry events. Both parameter classes add the event name and an experiments entry
 * that holds a one-element array with the feature-flag dictionary.
 */
using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Plugin.PropertiesSmartAssistant.Telemetry
{
    internal static class Telemetry
    {
        public const string EventEmitter = "PropertySuggestions";
        
        public class PropertiesSmartAssistantOperationalTelemetryParameters : TelemetryParameters
        {
            /// <summary>
            /// Same text as OperationalTelemetryEventName in PropertySuggestionsProvider.
            /// </summary>
            public const string OperationalTelemetryEventName = "propertiesSmartAssistantOperationalTelemetry";

            public PropertiesSmartAssistantOperationalTelemetryParameters()
            {
                this.Add("eventName", OperationalTelemetryEventName);

                this.Add("experiments", new [] { RelevantFeatureFlags });
            }
        }
        
        public class PropertiesSmartAssistantFunctionalTelemetryParameters : TelemetryParameters
        {
            public const string FunctionalTelemetryEventName = "propertiesSmartAssistantFunctionalTelemetry";

            public PropertiesSmartAssistantFunctionalTelemetryParameters()
            {
                this.Add("eventName", FunctionalTelemetryEventName);

                this.Add("experiments", new [] { RelevantFeatureFlags });
            }
        }
        
        /// <summary>
        /// A new empty dictionary is built on each access, so the experiments entry carries one
        /// empty map.
        /// </summary>
        public static IDictionary<string, object> RelevantFeatureFlags =>
            new Dictionary<string, object>();
    }
}
