/*
 * Sends data set assistant telemetry about suggestions and edits. Each event names the data set
 * and the session and carries DataSetDefinition snapshots of the state before and after.
 */
using static ServiceStudio.Model.Nodes;
using DataSetDefinition = ServiceStudio.AI.Model.DataTypes.DataSetSerializer.DataSetDefinition;

namespace ServiceStudio.Presenter.DataSetSmartAssistant.Telemetry
{
    public interface IDataSetSmartAssistantTelemetry
    {
        // data set suggestion
        void SendDataSetSuggestionApplied(string nlExample, string nlSentence, AbstractDataSet dataSet, DataSetSmartAssistantSessionId sessionId, DataSetDefinition currentDataSetDef);
        /// <summary>
        /// Unlike the applied event, this one takes no nlExample but adds the previous definition
        /// and the time spent.
        /// </summary>
        void SendDataSetSuggestionEdited(string nlSentence, AbstractDataSet dataSet, DataSetSmartAssistantSessionId sessionId, DataSetDefinition previousDataSetDef, DataSetDefinition currentDataSetDef, double timeSpent);

        // data set edition
        void SendDataSetEditionCompleted(AbstractDataSet dataSet, DataSetSmartAssistantSessionId sessionId, DataSetDefinition initialDataSetDef, DataSetDefinition currentDataSetDef, double timeSpent);
    }
}
