/*
 * Builds JSON telemetry payloads for two natural-language dropdown interactions, the suggestions
 * list opening and a suggestion being picked, and sends them as generic system events. Both public
 * methods go through one sender, which is passed a factory rather than a built payload. Building
 * the payload, including reading the module and object keys, therefore happens inside the guarded
 * block, and any failure there or in sending is logged silently.
 */
using ServiceStudio.Model;
using ServiceStudio.CrashAPI;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Presenter.DataSetSmartAssistant.Telemetry
{
    public class NaturalLanguageDropdownTelemetry
    {
        private const string DATA_MANIP_SMART_ASSISTANT = "DataManipulationSmartAssistant";
        private const string DROPDOWN_SUGGESTIONS_OPENED = "DropdownSuggestionsOpened";
        private const string DROPDOWN_SUGGESTION_SELECTED = "DropdownSuggestionSelected";
        
        /// <summary>
        /// Every payload carries the same fixed eventName plus an experiments array. That array
        /// holds a single entry: the feature-flag dictionary shared with the data-set assistant
        /// telemetry.
        /// </summary>
        [Serializable]
        private class AbstractDropdownInteractionContext : ITelemetryParameters
        {
            [JsonProperty("eventName")]
            public string EventName => DATA_MANIP_SMART_ASSISTANT;

            [JsonProperty("moduleKey")]
            public string ModuleKey { get; set; }

            [JsonProperty("objectKey")]
            public string ObjectKey { get; set; }
            
            [JsonProperty("experiments")]
            public IDictionary<string, object>[] Experiments
                => new[] { DataSetSmartAssistantTelemetry.DataSetSmartAssistantTelemetryParameters.ExperimentsFeatureFlags };
        }
        
        /// <summary>
        /// Sent for the opened event, with the count of suggestions shown and the word being typed.
        /// </summary>
        private class SuggestionsOpenedContext : AbstractDropdownInteractionContext
        {
            [JsonProperty("visibleSuggestionsCount")]
            public int VisibleSuggestionsCount { get; set; }
            
            [JsonProperty("currentWord")]
            public string CurrentWord { get; set; }
        } 

        /// <summary>
        /// Repeats the count and word fields from the opened context, and adds the chosen
        /// suggestion and its position.
        /// </summary>
        private class SuggestionSelectedContext : AbstractDropdownInteractionContext
        {
            [JsonProperty("visibleSuggestionsCount")]
            public int VisibleSuggestionsCount { get; set; }
            
            [JsonProperty("currentWord")]
            public string CurrentWord { get; set; }

            [JsonProperty("suggestion")] 
            public SuggestionItem2 Suggestion {  get; set; }
            
            [JsonProperty("suggestionIndex")] 
            public int SuggestionIndex {  get; set; }
        }
        
        /// <summary>
        /// Copies the fields of a SelectedSuggestion so that they serialize under stable lowercase
        /// JSON names.
        /// </summary>
        private class SuggestionItem2
        {
            [JsonProperty("label")]
            public string Label { get; set; }
            [JsonProperty("value")]
            public string Value { get; set; }
            [JsonProperty("category")]
            public string Category { get; set; }
            /// <summary>
            /// The property is named ObjectKey2 but serializes as "objectKey", so inside the
            /// suggestion object it does not clash with the outer context's objectKey.
            /// </summary>
            [JsonProperty("objectKey")]
            public string ObjectKey2 { get; set; }
        }
        
        public static void SendSuggestionsMenuOpened(AbstractObject targetObject, int numVisibleSuggestions, string currentWord)
        {
            SendEvent(DROPDOWN_SUGGESTIONS_OPENED, () => new SuggestionsOpenedContext 
            { 
                ModuleKey = targetObject.OwnerESpace.Key.ToString(),
                ObjectKey = targetObject.Key.ToString(),
                VisibleSuggestionsCount = numVisibleSuggestions,
                CurrentWord = currentWord
            }); 
        }
        /// <summary>
        /// The target object identifies the module and object. The selected suggestion's four
        /// fields are copied into the nested item, and the index is recorded next to the visible
        /// count.
        /// </summary>
        public static void SendSuggestionSelected(AbstractObject targetObject, SelectedSuggestion selectedSuggestion, int suggestionIndex, int numVisibleSuggestions, string currentWord)
        {
            SendEvent(DROPDOWN_SUGGESTION_SELECTED, () => new SuggestionSelectedContext 
            { 
                ModuleKey = targetObject.OwnerESpace.Key.ToString(),
                ObjectKey = targetObject.Key.ToString(),
                VisibleSuggestionsCount = numVisibleSuggestions,
                CurrentWord = currentWord,
                Suggestion = new SuggestionItem2()
                    {Label = selectedSuggestion.label, Value = selectedSuggestion.value, Category = selectedSuggestion.category, ObjectKey2 = selectedSuggestion.objectKey},
                SuggestionIndex = suggestionIndex
            }); 
        }
        
        /// <summary>
        /// The fixed assistant name is passed as the second argument to the generic event. The
        /// specific event name also goes into the silent error message, so failures show which
        /// event was lost.
        /// </summary>
        private static void SendEvent(string eventName, Func<AbstractDropdownInteractionContext> createParameters)
        {
            Safe.Action(() =>
            {
                var context = createParameters();
                SSTelemetry.SystemEvent.Generic(eventName, DATA_MANIP_SMART_ASSISTANT, parameters: context);
            })
            .ExecuteWithSilentErrorHandling("Unable to send NaturalLanguageDropdownTelemetry event: " + eventName, ExceptionType.SILENT_ERROR);
        }
    }
}
