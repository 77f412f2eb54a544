namespace ServiceStudio.Presenter.GuidedDataIntegration
{
    /// <summary>
    /// Keys of the data integration journey telemetry.
    /// </summary>
    internal static class ParameterName
    {
        // chosen: the tree holds no value for this (each key is its own name)
        public const string EventOrigin = "EventOrigin";
        public const string IntegrationName = "IntegrationName";
        public const string JourneyId = "JourneyId";
        public const string NewIntegration = "NewIntegration";
        public const string ProviderUrl = "ProviderUrl";
        public const string TutorialJourneyId = "TutorialJourneyId";
    }
}
