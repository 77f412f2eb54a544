/*
 * Builds JSON telemetry payloads for the data set smart assistant and sends them through
 * SSTelemetry. The suggestion-applied, suggestion-edited and edition-completed methods pass a
 * payload factory to SendTelemetry, which runs it inside a silent error guard. Errors in building
 * or sending are logged as failures, not thrown to the caller. Edit-style events compare a
 * previous and a current DataSetDefinition and report per-collection change counts. The
 * documentation and help-popover events build their smaller payloads in their own guarded lambdas.
 * Every payload carries the experiments array from the nested parameters class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.AI.Model.DataTypes;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using BridaNia.RuntimeCommon;
using ServiceStudio.View;
using JsonIgnoreAttribute = Newtonsoft.Json.JsonIgnoreAttribute;
using JsonPropertyAttribute = Newtonsoft.Json.JsonPropertyAttribute;
using JsonConverterAttribute = Newtonsoft.Json.JsonConverterAttribute;
using Newtonsoft.Json.Converters;
using ServiceStudio.AI.Model.Metadata;
using DataSetDefinition = ServiceStudio.AI.Model.DataTypes.DataSetSerializer.DataSetDefinition;

namespace ServiceStudio.Presenter.DataSetSmartAssistant.Telemetry
{
    /// <summary>
    /// Holds no instance state, so its instance and static send methods can be called in any order
    /// and as often as needed.
    /// </summary>
    public class DataSetSmartAssistantTelemetry : IDataSetSmartAssistantTelemetry
    {

        public class DataSetSmartAssistantTelemetryParameters : TelemetryParameters
        {
            /// <summary>
            /// Registers the experiments flags under "ExperimentsFeature", wrapped as a one-element
            /// array of dictionaries, the same shape the contexts expose as "experiments".
            /// </summary>
            public DataSetSmartAssistantTelemetryParameters()
                => Add("ExperimentsFeature",
                    new IDictionary<string, object>[] { ExperimentsFeatureFlags });

            /// <summary>
            /// Builds a new dictionary on every access, so one consumer's changes never leak into
            /// another payload.
            /// </summary>
            public static IDictionary<string, object> ExperimentsFeatureFlags => new Dictionary<string, object>
            {
            };
        }

        /* Events */
        private const string DataManipulationSmartAssistant = "DataManipulationSmartAssistant";
        /// <summary>
        /// Used as the payload EventName for the suggestion and help-popover events, but as the
        /// SSTelemetry event name for the documentation event.
        /// </summary>
        private const string DataManipulationSmartAssistantFunctionalTelemetry = "dataManipulationSmartAssistantFunctionalTelemetry";

        /// <summary>
        /// Passed to SendTelemetry as the event name, while the payload's own EventName stays the
        /// functional-telemetry constant.
        /// </summary>
        private const string SuggestionApplied = "SuggestionApplied";
        private const string SuggestionEdited = "SuggestionEdited";
        private const string EditionComplete = "EditionComplete";
        private const string OpenedDocumentation = "OpenedDocumentation";
        /// <summary>
        /// The help-popover sender picks one of these two names from its isOpen flag.
        /// </summary>
        private const string OpenedHelpPopover = "OpenedHelpPopover";
        private const string ClosedHelpPopover = "ClosedHelpPopover";

        /*
         * Aggregate Telemetry Context
         */
        [Serializable]
        public abstract class AbstractDataSetTelemetryContext : ITelemetryParameters
        {
            [JsonProperty("eventName")]
            public string EventName { get; set; }

            [JsonProperty("aggregateKey")]
            public string? AggregateKey { get; set; }

            [JsonProperty("moduleKey")]
            public string? ModuleKey { get; set; }

            /// <summary>
            /// Recomputed whenever it is read, so serialization always picks up the current flags
            /// dictionary.
            /// </summary>
            [JsonProperty("experiments")]
            public IDictionary<string, object>[] Experiments => new[] { DataSetSmartAssistantTelemetryParameters.ExperimentsFeatureFlags };
        }

        [Serializable]
        public abstract class AbstractDataSetSuggestionTelemetryContext : AbstractDataSetTelemetryContext
        {
            /// <summary>
            /// Serialized as "questionId"; the edit path writes an empty string when no session id
            /// is given.
            /// </summary>
            [JsonProperty("questionId")]
            public string NaturalLanguageRequestId { get; set; }

            /// <summary>
            /// Only the suggestion-applied path sets this; edit and edition-complete payloads leave
            /// it null.
            /// </summary>
            [JsonProperty("nlExample")]
            public string? NaturalLanguageExample { get; set; }

            [JsonProperty("nlQuery")]
            public string NaturalLanguageSentence { get; set; }

            /// <summary>
            /// Computed from TestQuery.IsValidForTestQuery, not from the VerifyErrors array, so the
            /// flag and the array can disagree.
            /// </summary>
            [JsonProperty("hasVerifyErrors")]
            public bool HasVerifyErrors { get; set; }

            [JsonProperty("verifyErrors")]
            public ValidationMessageSerializer.ValidationMessageInfo[] VerifyErrors { get; set; }

            /// <summary>
            /// Set to true exactly when VerifyWarnings is non-empty, including when the warnings
            /// lookup failed and fell back to an empty array.
            /// </summary>
            [JsonProperty("hasVerifyWarnings")]
            public bool HasVerifyWarnings { get; set; }

            [JsonProperty("verifyWarnings")]
            public ValidationMessageSerializer.ValidationMessageInfo[] VerifyWarnings { get; set; }

            /// <summary>
            /// Serialized as "agg" and always filled with a one-element array holding the current
            /// definition.
            /// </summary>
            [JsonProperty("agg")]
            public DataSetDefinition[] DataSetDefinition { get; set; }

            [JsonProperty("testValues")]
            public ImplicitParameterInfo[] ImplicitParameters { get; set; }
        }

        /*
         * Apply prompt Telemetry Context
         */
        [Serializable]
        public class SuggestionAppliedTelemetryContext : AbstractDataSetSuggestionTelemetryContext
        {
        }

        /*
         * Edit Complete Telemetry Context
         */
        [Serializable]
        public class SuggestionEditedTelemetryContext : AbstractDataSetSuggestionTelemetryContext
        {
            /// <summary>
            /// Taken unchanged from the caller's timeSpent argument, with no unit conversion here.
            /// </summary>
            [JsonProperty("timeSpent")]
            public double TimeSpent { get; set; }

            /// <summary>
            /// Produced by GatherDataSetChanges from the previous and current definitions.
            /// </summary>
            [JsonProperty("aggChanges")]
            public DataSetChanges DataSetChanges { get; set; }
        }

        /* Interactions telemetry */
        [Serializable]
        public abstract class AbstractDataSetInteractionTelemetryContext : AbstractDataSetTelemetryContext
        {
            /// <summary>
            /// StringEnumConverter writes the enum member's name instead of its numeric value.
            /// </summary>
            [JsonProperty("triggerSource")]
            [JsonConverter(typeof(StringEnumConverter))]
            public SmartAssistantInteractionSource TriggerSource { get; set; }
        }

        /// <summary>
        /// Adds no fields; the event name passed to SSTelemetry distinguishes it.
        /// </summary>
        [Serializable]
        public class OpenDocumentationTelemetryContext : AbstractDataSetInteractionTelemetryContext
        {
        }

        [Serializable]
        public class HelpPopoverTelemetryContext : AbstractDataSetInteractionTelemetryContext
        {
        }


        /// <summary>
        /// Holds two flags for the scalar settings and one ChangeCounters per definition
        /// collection.
        /// </summary>
        [Serializable]
        public class DataSetChanges
        {
            [JsonProperty("nameChanged")]
            public bool NameChanged { get; set; }
            [JsonProperty("maxRecordsChanged")]
            public bool MaxRecordsChanged { get; set; }

            [JsonProperty("sourcesChanges")]
            public ChangeCounters SourcesChanges { get; set; }
            [JsonProperty("joinsChanges")]
            public ChangeCounters JoinsChanges { get; set; }
            [JsonProperty("filtersChanges")]
            public ChangeCounters FiltersChanges { get; set; }
            [JsonProperty("calculatedAttributesChanges")]
            public ChangeCounters CalculatedAttributesChanges { get; set; }
            [JsonProperty("orderBysChanges")]
            public ChangeCounters OrderBysChanges { get; set; }

            [JsonProperty("groupedAttributesChanges")]
            public ChangeCounters GroupedAttributesChanges { get; set; }
            [JsonProperty("groupCalculatedAttributesChanges")]
            public ChangeCounters GroupCalculatedAttributesChanges { get; set; }
            [JsonProperty("groupFiltersChanges")]
            public ChangeCounters GroupFiltersChanges { get; set; }

            [JsonProperty("aggregatedAttributesChanges")]
            public ChangeCounters AggregatedAttributesChanges { get; set; }
            [JsonProperty("groupOrderBysChanges")]
            public ChangeCounters GroupOrderBysChanges { get; set; }

        }

        /// <summary>
        /// For initial [A,B,C] and final [B,C,D,E], the values are final 4, delta 2 and kept 2.
        /// </summary>
        [Serializable]
        public class ChangeCounters
        {
            [JsonProperty("final")]
            public int FinalTotal { get; set; }
            /// <summary>
            /// Negative when the final collection shrank, for example 3 items down to 1 gives -2.
            /// </summary>
            [JsonProperty("delta")]
            public int TotalDelta { get; set; }
            /// <summary>
            /// Counts distinct items present in both collections, compared with the element type's
            /// default equality.
            /// </summary>
            [JsonProperty("kept")]
            public int Kept { get; set; }
        }

        [Serializable]
        public class ImplicitParameterInfo
        {
            /// <summary>
            /// Holds the parameter value's text, or null when the parameter has no value.
            /// </summary>
            [JsonProperty("value")]
            public string? Expression { get; set; }

            [JsonProperty("hasDefaultValue")]
            public bool HasDefault { get; set; }
        }

        /*
         * Events definition
         */
        public void SendDataSetSuggestionApplied(
            string nlExample,
            string nlSentence,
            AbstractDataSet dataSet,
            DataSetSmartAssistantSessionId sessionId,
            DataSetDefinition currentDataSetDef) => SendTelemetry(SuggestionApplied, () => CreateSuggestionAppliedData(
                    nlExample,
                    nlSentence,
                    dataSet,
                    sessionId,
                    currentDataSetDef));

        /// <summary>
        /// Reports an edit by diffing previousDataSetDef against currentDataSetDef; the payload is
        /// only built once the guarded send runs.
        /// </summary>
        public void SendDataSetSuggestionEdited(
            string nlSentence,
            AbstractDataSet dataSet,
            DataSetSmartAssistantSessionId sessionId,
            DataSetDefinition previousDataSetDef,
            DataSetDefinition currentDataSetDef,
            double timeSpent) => SendTelemetry(SuggestionEdited, () => CreateSuggestionEditedData(
                    nlSentence,
                    dataSet,
                    sessionId,
                    previousDataSetDef,
                    currentDataSetDef,
                    timeSpent));


        /// <summary>
        /// Reuses the edited-payload builder under the EditionComplete name. The sentence is read
        /// from DataSetMetadataManager inside the lambda, so a failure there is also absorbed by
        /// the guard.
        /// </summary>
        public void SendDataSetEditionCompleted(
            AbstractDataSet dataSet,
            DataSetSmartAssistantSessionId sessionId,
            DataSetDefinition initialDataSetDef,
            DataSetDefinition currentDataSetDef,
            double timeSpent) => SendTelemetry(EditionComplete, () => CreateSuggestionEditedData(
                    DataSetMetadataManager.GetNLSentence(dataSet),
                    dataSet,
                    sessionId,
                    initialDataSetDef,
                    currentDataSetDef,
                    timeSpent));

        /*
         * Integrated telemetry
         */
        private static void SendTelemetry(string eventName, Func<AbstractDataSetSuggestionTelemetryContext> getTelemetryContext)
        {
            // Runs the local function under silent error handling, so neither building nor sending
            // the payload can throw into the UI flow; failures are logged with the event name.
            Safe.Action(Generic).ExecuteWithSilentErrorHandling(
                context: $"Failed to send {eventName} telemetry event: ");

            void Generic()
            {
                // The factory runs here, inside the guard, so expensive verification happens only
                // when the event is actually sent.
                var telemetryContext = getTelemetryContext();
                // Sends under the smart-assistant category with the context as payload; the two
                // nulls and false are passed through as given.
                SSTelemetry.SystemEvent.Generic(eventName, DataManipulationSmartAssistant, null, null, telemetryContext, false);
            }
        }

        /*
         * Content createion
         */
        private SuggestionAppliedTelemetryContext CreateSuggestionAppliedData(
            string nlExample,
            string nlSentence,
            AbstractDataSet dataSet,
            DataSetSmartAssistantSessionId sessionId,
            DataSetDefinition currentDataSetDef)
        {
            // Warnings are gathered once and reused for both the flag and the array. sessionId is
            // dereferenced directly below, so a null session makes the guard drop the event.
            var validationMessages = GetAllValidationMessages(dataSet);
            return new SuggestionAppliedTelemetryContext
            {
                EventName = DataManipulationSmartAssistantFunctionalTelemetry,
                ModuleKey = sessionId.ModuleKey,
                AggregateKey = sessionId.AggregateKey,
                NaturalLanguageRequestId = sessionId.NLRequestId,
                NaturalLanguageExample = nlExample,
                NaturalLanguageSentence = nlSentence,
                HasVerifyErrors = !TestQuery.IsValidForTestQuery(dataSet),
                VerifyErrors = GetVerifyErrors(dataSet),
                HasVerifyWarnings = !validationMessages.IsEmpty(),
                VerifyWarnings = validationMessages,
                DataSetDefinition = new[] { currentDataSetDef },
                ImplicitParameters = GatherImplicitParameters(dataSet)
            };
        }

        /// <summary>
        /// Unlike the applied builder, this tolerates a null session id by falling back to the data
        /// set's own keys and an empty request id.
        /// </summary>
        private static SuggestionEditedTelemetryContext CreateSuggestionEditedData(
            string nlSentence,
            AbstractDataSet dataSet,
            DataSetSmartAssistantSessionId sessionId,
            DataSetDefinition previousDataSetDef,
            DataSetDefinition currentDataSetDef,
            double timeSpent)
        {
            // Fetched once so HasVerifyWarnings and VerifyWarnings describe the same list.
            var validationMessages = GetAllValidationMessages(dataSet);
            return new SuggestionEditedTelemetryContext
            {
                EventName = DataManipulationSmartAssistantFunctionalTelemetry,
                ModuleKey = GetModuleKey(sessionId, dataSet),
                AggregateKey = GetAggregateKey(sessionId, dataSet),
                NaturalLanguageRequestId = sessionId?.NLRequestId ?? string.Empty,
                NaturalLanguageSentence = nlSentence,
                HasVerifyErrors = !TestQuery.IsValidForTestQuery(dataSet),
                VerifyErrors = GetVerifyErrors(dataSet),
                HasVerifyWarnings = !validationMessages.IsEmpty(),
                VerifyWarnings = validationMessages,
                DataSetDefinition = new[] { currentDataSetDef },
                DataSetChanges = GatherDataSetChanges(previousDataSetDef, currentDataSetDef),
                ImplicitParameters = GatherImplicitParameters(dataSet),
                TimeSpent = timeSpent
            };
        }

        /// <summary>
        /// Keeps only the errors TestQuery treats as relevant and serializes them. Any exception
        /// yields an empty array, so the payload is still built.
        /// </summary>
        private static ValidationMessageSerializer.ValidationMessageInfo[] GetVerifyErrors(AbstractDataSet dataSet) =>
            Safe.Function(() => dataSet.GetVerifyErrors()
                                            .Where(w => TestQuery.IsRelevantForTestQuery(dataSet, w))
                                            .Select(ValidationMessageSerializer.Serialize).ToArray())
                .OnError(_ => Array.Empty<ValidationMessageSerializer.ValidationMessageInfo>())
                .ExecuteWithSilentErrorHandling(context: "Failed to get verify errors for telemetry");

        /// <summary>
        /// Runs a full Verify() but keeps only Warning-type messages relevant to the test query.
        /// Errors come from GetVerifyErrors instead, and an exception yields an empty array.
        /// </summary>
        private static ValidationMessageSerializer.ValidationMessageInfo[] GetAllValidationMessages(AbstractDataSet dataSet) =>
            Safe.Function(() => dataSet.Verify()
                                            .Where(w => w.Type == MessageType.Warning && TestQuery.IsRelevantForTestQuery(dataSet, w))
                                            .Select(ValidationMessageSerializer.Serialize).ToArray())
                .OnError(_ => Array.Empty<ValidationMessageSerializer.ValidationMessageInfo>())
                .ExecuteWithSilentErrorHandling(context: "Failed to get verify messages for telemetry");


        /*
         * Gather data
         */
        public static DataSetChanges GatherDataSetChanges(
            DataSetDefinition initialDataSet,
            DataSetDefinition finalDataSet)
            => new()
            {
                NameChanged = initialDataSet.Name != finalDataSet.Name,
                MaxRecordsChanged = initialDataSet.MaxRecords != finalDataSet.MaxRecords,

                SourcesChanges = GatherChangeMetricsForSet(initialDataSet.Sources, finalDataSet.Sources),
                JoinsChanges = GatherChangeMetricsForSet(initialDataSet.Joins, finalDataSet.Joins),
                FiltersChanges = GatherChangeMetricsForSet(initialDataSet.Filters, finalDataSet.Filters),
                CalculatedAttributesChanges = GatherChangeMetricsForSet(initialDataSet.CalculatedAttributes, finalDataSet.CalculatedAttributes),
                GroupedAttributesChanges = GatherChangeMetricsForSet(initialDataSet.GroupedAttributes, finalDataSet.GroupedAttributes),
                OrderBysChanges = GatherChangeMetricsForSet(initialDataSet.OrderBys, finalDataSet.OrderBys),

                AggregatedAttributesChanges = GatherChangeMetricsForSet(initialDataSet.AggregatedAttributes, finalDataSet.AggregatedAttributes),
                GroupFiltersChanges = GatherChangeMetricsForSet(initialDataSet.GroupFilters, finalDataSet.GroupFilters),
                GroupOrderBysChanges = GatherChangeMetricsForSet(initialDataSet.GroupOrderBys, finalDataSet.GroupOrderBys),
                GroupCalculatedAttributesChanges = GatherChangeMetricsForSet(initialDataSet.GroupCalculatedAttributes, finalDataSet.GroupCalculatedAttributes),
            };

        /// <summary>
        /// Both arrays must be non-null because Length is read. Intersect yields distinct elements,
        /// so duplicates in the initial set count once toward Kept.
        /// </summary>
        private static ChangeCounters GatherChangeMetricsForSet<T>(
            T[] initialSet,
            T[] finalSet)
            => new ChangeCounters
            {
                FinalTotal = finalSet.Length,
                TotalDelta = finalSet.Length - initialSet.Length,
                Kept = initialSet.Intersect(finalSet).Count()
            };

        /// <summary>
        /// Produces one entry per implicit parameter, in the data set's order.
        /// </summary>
        private static ImplicitParameterInfo[] GatherImplicitParameters(AbstractDataSet dataSet)
            => dataSet.ImplicitParameters.Select(p => new ImplicitParameterInfo
            {
                Expression = p.Value?.GetText(),
                HasDefault = IsDefaultTestValue(p)
            }).ToArray();

        /// <summary>
        /// True when there is no test value, or when its text equals the type's default rendered as
        /// a string. A test value with a null Type compares against null and gives false.
        /// </summary>
        internal static bool IsDefaultTestValue(DataSetImplicitParameter creationSource)
            => creationSource.TestValue?.GetText().Equals(creationSource.Type?.GetDefaultValueAsString()) ?? true;

        /// <summary>
        /// With no session id the owning eSpace key is used, so interaction events opened outside a
        /// session still carry a module key.
        /// </summary>
        private static string? GetModuleKey(
            DataSetSmartAssistantSessionId? sessionId,
            AbstractDataSet dataSet)
            => sessionId?.ModuleKey ?? dataSet.OwnerESpace.Key.ToString();

        /// <summary>
        /// Falls back to the data set's own key when there is no session id, or when the session's
        /// AggregateKey is null.
        /// </summary>
        private static string? GetAggregateKey(
            DataSetSmartAssistantSessionId? sessionId,
            AbstractDataSet dataSet)
            => sessionId?.AggregateKey ?? dataSet.Key.ToString();


        /// <summary>
        /// Builds and sends in one guarded lambda, so a failure while reading the data set's keys
        /// is also logged silently.
        /// </summary>
        public static void SendOpenDocumentationTelemetry(AbstractDataSet dataSet, DataSetSmartAssistantSessionId sessionId, SmartAssistantInteractionSource triggerSource)
        {
            Safe.Action(() =>
            {
                var data = new OpenDocumentationTelemetryContext
                {
                    EventName = OpenedDocumentation,
                    ModuleKey = GetModuleKey(sessionId, dataSet),
                    AggregateKey = GetAggregateKey(sessionId, dataSet),
                    TriggerSource = triggerSource

                };
                // Here the functional-telemetry constant is the SSTelemetry event name, and
                // OpenedDocumentation is carried in the payload's EventName.
                SSTelemetry.SystemEvent.Generic(DataManipulationSmartAssistantFunctionalTelemetry,DataManipulationSmartAssistant, null, null, data, false);

            }).ExecuteWithSilentErrorHandling(context: "Failed to send 'OpenedDocumentation' telemetry event: ");
        }

        public static void SendHelpPopoverTelemetry(AbstractDataSet dataSet, DataSetSmartAssistantSessionId sessionId, SmartAssistantInteractionSource triggerSource, bool isOpen)
        {
            // Chosen before the guard so the same name is used for both the sent event and the
            // error context.
            var isOpenedStr = isOpen ? OpenedHelpPopover : ClosedHelpPopover;
            Safe.Action(() =>
            {

                var data = new HelpPopoverTelemetryContext
                {
                    EventName = DataManipulationSmartAssistantFunctionalTelemetry,
                    ModuleKey = GetModuleKey(sessionId, dataSet),
                    AggregateKey = GetAggregateKey(sessionId, dataSet),
                    TriggerSource = triggerSource

                };
                // Sends under the open or closed name chosen above, with the functional-telemetry
                // constant as the payload's EventName.
                SSTelemetry.SystemEvent.Generic(isOpenedStr, DataManipulationSmartAssistant, null, null, data, false);

            }).ExecuteWithSilentErrorHandling(context: $"Failed to send '{isOpenedStr}' telemetry event: ");
        }
    }
}
