namespace ServiceStudio.Plugins.AI.Common.Telemetry;

/// <summary>
/// Telemetry event kinds for the suggestion pipeline, from provider setup through fetching
/// predictions to building suggestions.
/// </summary>
public enum Events
{
    ProviderInitialized,
    PredictionsFetched,
    SuggestionsCreated,
    ErrorCreatingSuggestions,
    ErrorFetchingPredictions,
    // Sent by the properties assistant (ServiceStudio.Plugin.PropertiesSmartAssistant) for each engine run and each rules-engine response.
    EngineExecution,
    Response
}
