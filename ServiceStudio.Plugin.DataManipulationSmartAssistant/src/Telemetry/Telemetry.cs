/*
 * Sends the plugin's telemetry events through one PluginTelemetry instance tied to this assembly.
 * Two parameter classes tag each event with its operational or functional event name and an
 * experiments entry. The send methods fill a functional parameter set with module key, aggregate
 * key and sentence, plus, for predictions, the engine details and predicted results.
 */
using BridaNia.Model.Logic.Aggregates.Database;
using ServiceStudio.AI.Model.Metadata;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.AI;
using ServiceStudio.PluginAPI.AI.NaturalLanguage;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.Plugin.DataManipulationSmartAssistant.Engine;
using System.Collections.Generic;
using System.Linq;
using PluginTelemetry = ServiceStudio.PluginAPI.Telemetry.Telemetry;

namespace ServiceStudio.Plugin.DataManipulationSmartAssistant.Telemetry
{
    static class Telemetry
    {
        public class DataManipulationSmartAssistantOperationalTelemetryParameters : TelemetryParameters
        {
            public const string OperationalTelemetryEventName = "dataManipulationSmartAssistantOperationalTelemetry";
            public DataManipulationSmartAssistantOperationalTelemetryParameters()
            {
                Add("eventName", OperationalTelemetryEventName);
                // experiments is an array holding one dictionary, taken fresh from
                // RelevantFeatureFlags.
                Add("experiments", new[] { RelevantFeatureFlags });
            }
        }

        public class DataManipulationSmartAssistantFunctionalTelemetryParameters : TelemetryParameters
        {
            public const string FunctionalTelemetryEventName = "dataManipulationSmartAssistantFunctionalTelemetry";

            public DataManipulationSmartAssistantFunctionalTelemetryParameters() {
                Add("eventName", FunctionalTelemetryEventName);
                Add("experiments", new[] { RelevantFeatureFlags });
            }
        }

        public static IDictionary<string, object> RelevantFeatureFlags
        {
            get
            {
                // A new dictionary is built on every read, so no two parameter sets share one.
                var result = new Dictionary<string, object>();

                return result;
            }
        }

        public const string EventEmitter = "DataManipulationSmartAssistant";
        private const string PredictionsFetchedEventName = "PredictionsFetched";

        public static readonly PluginTelemetry TelemetryApi = new PluginTelemetry(typeof(Telemetry).Assembly);

        public static void SendAggregateDeletionTelemetry(IDatabaseAggregate aggregate)
        {
            // Null-conditional reads of the module and keys mean a missing module or key is sent
            // as a null value rather than stopping the event.
            var espace = (ServiceStudio.Model.ESpace)aggregate.GetESpace();
            var nlSentence = DataSetMetadataManager.GetNLSentence(aggregate);

            TelemetryApi.Event("AggregateDeleted", EventEmitter, new DataManipulationSmartAssistantFunctionalTelemetryParameters()
            {
                { "moduleKey", espace?.Key?.ToString() },
                { "aggregateKey", aggregate?.ObjectKey?.ToString() },
                { "nlQuery", nlSentence }
            });
        }

        /// <summary>
        /// LocalEngine calls this with engine "local", model version "unknown" and
        /// isServerPrediction false.
        /// </summary>
        public static void SendPredictionsTelemetry(INaturalLanguageRequest context, IEnumerable<RemoteEngine.Reply.Prediction> predictions, string engineName, string modelVersion, bool isServerPrediction, string error = null)
        {
            // A target that is not an IDatabaseAggregate yields null here, so both keys are sent
            // as null but the event still goes out.
            var aggregate = context.TargetObject as IDatabaseAggregate;
            var espace = (ServiceStudio.Model.ESpace)aggregate?.GetESpace();

            // The predictions are copied into an array; a null sequence stays null.
            // isUserTriggered is always true for this event.
            TelemetryApi.Event(PredictionsFetchedEventName, EventEmitter, new DataManipulationSmartAssistantFunctionalTelemetryParameters()
            {
                { "moduleKey", espace?.Key?.ToString() },
                { "aggregateKey", aggregate?.ObjectKey?.ToString() },
                { "questionId", context.Id },
                { "nlQuery", context.Sentence },
                { "engine", engineName },
                { "modelVersion", modelVersion },
                { "predicted", predictions?.ToArray() },
                { "error", error },
                { "isServerPrediction", isServerPrediction },
                { "isUserTriggered", true }
            });
        }
    }
}
