/*
 * Keeps a process-wide registry of suggestion providers and picks predefined values for a
 * property. Providers register through Register, usually from the AutoRegistrySuggestionProvider
 * constructor. Each query filters the registered providers by AppliesTo and orders them by
 * descending priority. GetPredefinedValues returns the first non-empty list, or else the caller's
 * defaults, and logs to telemetry which source answered. Access to the shared set goes through a
 * lock on the class type.
 */
using System.Linq;
using static global::ServiceStudio.Model.ScriptNodes;
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Common;

namespace ServiceStudio.Model.PropertyDescriptors.SuggestionProviders {
    public static class SuggestionProvider {
        static readonly HashSet<ISuggestionProvider> SuggestionProviders = new();

        public static void Register(ISuggestionProvider suggestionProvider){
            // Outside unit tests, every provider must be an AutoRegistryType. This is why
            // ClearNonAutoRegistryProviders only has providers to remove in test runs.
            if (!Runtime.Instance.RunningUnitTests)
                suggestionProvider.MustBe<AutoRegistryType>();

            lock (typeof(SuggestionProvider)){
#pragma warning disable EVENPAMS
                // HashSet.Add returns false for a provider that is already registered, and that
                // result is passed to AndCheckResult.
                SuggestionProviders.Add(suggestionProvider).AndCheckResult();
#pragma warning restore EVENPAMS
            }
        }

        public static bool HasExtraPredefinedValues(IObject obj, PropertyDescriptor prop) {
            return GetApplicableProviders(obj, prop).Any(p => p.HasExtraPredefinedValues(obj, prop));
        }

        public static async System.Threading.Tasks.Task PreparePredefinedValues(IObject obj, PropertyDescriptor prop) {
            var applicableProviders = GetApplicableProviders(obj, prop);
            foreach (var provider in applicableProviders) {
                // Providers are prepared one at a time, in priority order. Each is awaited before
                // the next starts.
                await provider.PreparePredefinedValues(obj, prop);
            }
        }

        /// <summary>
        /// For example, if a High provider returns an empty list and a Low provider returns two
        /// values, the Low provider's values are returned and logged under its type name. If every
        /// provider returns null or empty, getDefaultSuggestions is called and the result is logged
        /// as Fallback.
        /// </summary>
        public static IEnumerable<PropertyDescriptor.PredefinedValue> GetPredefinedValues(IObject obj, PropertyDescriptor prop, Func<IEnumerable<PropertyDescriptor.PredefinedValue>> getDefaultSuggestions) {
            foreach (var provider in GetApplicableProviders(obj, prop)){
                var suggestions = provider.GetPredefinedValues(obj, prop, getDefaultSuggestions);
                if (!suggestions.IsNullOrEmpty()) {
                    LogPropertySuggestionsSourceInfoForTelemetry(obj, prop, provider, suggestions);
                    return suggestions;
                }
            }

            var defaultSuggestions = getDefaultSuggestions();
            LogPropertySuggestionsSourceInfoForTelemetry(obj, prop, null, defaultSuggestions);
            return defaultSuggestions;
        }

        private static IEnumerable<ISuggestionProvider> GetApplicableProviders(IObject obj, PropertyDescriptor prop) {
            lock (typeof(SuggestionProvider)){
                // OrderByDescending keeps the set's enumeration order for equal priorities, and
                // HashSet does not define that order. Providers with the same priority therefore
                // have no guaranteed order.
                return SuggestionProviders.Where(provider => provider.AppliesTo(obj, prop))
                                          .OrderByDescending(p => p.Priority);
            }
        }

        /// <summary>
        /// Removes all suggestion providers not automatically registered
        /// </summary>
        public static void ClearNonAutoRegistryProviders(){
            lock (typeof(SuggestionProvider)){
                SuggestionProviders.RemoveWhere(provider => provider is not AutoRegistryType);
            }
        }

        private static void LogPropertySuggestionsSourceInfoForTelemetry(
            IObject obj,
            PropertyDescriptor prop,
            ISuggestionProvider provider,
            IEnumerable<PropertyDescriptor.PredefinedValue> suggestions
        ) {
            // Failures while building or sending the telemetry event are handled silently. Logging
            // never affects the suggestions returned.
            Safe.Action(
                () => {
                    var providerName = provider?.GetType()?.ToString() ?? "Fallback";
                    // Suggestions are joined with commas. A null entry becomes an empty segment.
                    var suggestionValues = string.Join(",", suggestions.Select(p => p?.StringRepresentation));
                    Runtime.Instance.LogToTelemetry("SuggestionsRetrieved", new Dictionary<string, string> { { "targetObject", obj?.ToLogInfo() },
                                                                                                             { "targetProp", prop?.ToLogInfo() },
                                                                                                             { "provider", providerName },
                                                                                                             { "suggestions", suggestionValues } });
                }
            ).ExecuteWithSilentErrorHandling(
                "SuggestionProvider",
                ExceptionType.Telemetry,
                null,
                null
            );
        }
    }
}
