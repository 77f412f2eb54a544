/*
 * Reports the life cycle of a data set editing session for telemetry. Only StartEdition takes no
 * session id; the end, restart, step and natural-language creation reports each name one.
 */
namespace ServiceStudio.Presenter.DataSetSmartAssistant.Telemetry
{
    public interface IDataSetEditionTelemetryManager
    {
        void StartEdition();
        void EndEdition(DataSetSmartAssistantSessionId sessionId);
        void RestartEdition(DataSetSmartAssistantSessionId sessionId);
        void ReportLatestEditionStep(DataSetSmartAssistantSessionId sessionId);
        void ReportCreationFromNaturalLanguage(string nlExample, string nlSentence, DataSetSmartAssistantSessionId sessionId);
    }
}
