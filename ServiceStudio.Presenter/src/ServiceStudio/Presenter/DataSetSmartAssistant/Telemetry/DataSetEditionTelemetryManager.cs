/*
 * Tracks one user edition of a data set and reports it through the assistant telemetry.
 * StartEdition snapshots the serialized definition and starts the timers. ReportLatestEditionStep
 * reports changes made since the last snapshot, then takes a new snapshot. EndEdition reports the
 * whole edition if the definition changed. Serialization is cached by the data set's
 * ViewGeneration, so repeated calls on an unchanged data set reuse one definition. Every public
 * entry point runs inside Safe.Action, so errors are swallowed silently rather than thrown to
 * callers.
 */
using ServiceStudio.AI.Model.DataTypes;
using DataSetDefinition = ServiceStudio.AI.Model.DataTypes.DataSetSerializer.DataSetDefinition;
using ServiceStudio.AI.Model.Metadata;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using System;
using System.Diagnostics;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;

namespace ServiceStudio.Presenter.DataSetSmartAssistant.Telemetry
{
    public class DataSetEditionTelemetryManager : IDataSetEditionTelemetryManager
    {
        /// <summary>
        /// The snapshot taken when the current edition began. It is the baseline for the
        /// completed-edition report.
        /// </summary>
        private DataSetDefinition startDataSetDefinition;
        /// <summary>
        /// The snapshot from the latest StartEdition or ReportLatestEditionStep. It is the baseline
        /// for each suggestion-edited report.
        /// </summary>
        private DataSetDefinition initialDataSetDefinition;
        /// <summary>
        /// The cached result of the last serialization. It is returned again while ViewGeneration
        /// is unchanged.
        /// </summary>
        private DataSetDefinition endDataSetDefinition;
        /// <summary>
        /// False until StartEdition succeeds. While false, EndEdition and ReportLatestEditionStep
        /// return without doing anything.
        /// </summary>
        private bool isWatching;
        private Stopwatch watchEdition;
        /// <summary>
        /// Restarted at every snapshot, so it measures only the time since the previous step.
        /// </summary>
        private Stopwatch watchTimeSinceEdition;
        private readonly AbstractDataSet dataSet;
        private readonly IPresenter parentPresenter;
        private readonly IDataSetSmartAssistantTelemetry assistantTelemetry;
        private readonly IDataSetSerializer dataSetSerializer;
        /// <summary>
        /// -1 means nothing has been serialized yet, so the first lookup always serializes.
        /// </summary>
        private long lastSeenViewGeneration = -1;

        public DataSetEditionTelemetryManager(AbstractDataSet dataSet, IPresenter parentPresenter)
            : this(dataSet, parentPresenter, new DataSetSmartAssistantTelemetry(), new DataSetSerializer())
        {
        }

        public DataSetEditionTelemetryManager(AbstractDataSet dataSet, IPresenter parentPresenter, IDataSetSmartAssistantTelemetry assistantTelemetry,
            IDataSetSerializer dataSetSerializer)
        {
            this.dataSet = dataSet;
            this.parentPresenter = parentPresenter;
            this.assistantTelemetry = assistantTelemetry;
            this.dataSetSerializer = dataSetSerializer;
        }

        /// <summary>
        /// A null baseline counts as completed, so a report is still sent when no start snapshot
        /// exists.
        /// </summary>
        private bool IsEditionCompleted(DataSetDefinition def1, DataSetDefinition def2)
        {
            return def1 == null || !def1.Equals(def2, false, false);
        }

        /// <summary>
        /// Needs a session and a non-blank sentence. Edits with no assistant sentence are not
        /// reported as suggestion edits.
        /// </summary>
        private bool IsEditingWithAssistant(DataSetSmartAssistantSessionId sessionId, string sentence, DataSetDefinition def1, DataSetDefinition def2)
        {
            return sessionId != null && !string.IsNullOrWhiteSpace(sentence) && IsEditionCompleted(def1, def2);
        }

        /// <summary>
        /// Fetches the AbstractDataSet in it's current state, returns a DataSetDefinition if there are changes otherwise the last known DataSetDefinition
        /// </summary>
        /// <returns>The current Abstract State</returns>
        private DataSetDefinition GetAbstractDataSetDefinitionForEnd()
        {
            // Example: if the last serialization saw generation 7 and the data set is still at 7,
            // the cached definition is returned without serializing again.
            if (lastSeenViewGeneration != -1 && lastSeenViewGeneration == dataSet.ViewGeneration)
            {
                return endDataSetDefinition;
            }

            // Both branches fill endDataSetDefinition. This one uses the return value; the other
            // branch has GetCurrentDataSetDefinition assign the field inside the command.
            if (FeaturesProvider.Values.NewModelConcurrencyMechanism)
            {
                endDataSetDefinition = dataSet.OwnerESpace.DoReadOperation(GetCurrentDataSetDefinitionDesignTime);
            }
            else
            {
                Command.ExecuteReadOnly(parentPresenter.GetPresenterContext(), "Analyzing edition",
                    GetCurrentDataSetDefinition, false, true);
            }
            // The generation is recorded after serializing, so the next call with the same
            // generation hits the cache.
            lastSeenViewGeneration = dataSet.ViewGeneration;

            return endDataSetDefinition;
        }

        public void StartEdition()
        {
            Safe.Action(StartDataSetDefinition).ExecuteWithSilentErrorHandling(ExceptionType.ExternalLogic);
        }

        private void CacheCurrentDataSetEdition()
        {
            Safe.Action(CacheDataSetDefinition).ExecuteWithSilentErrorHandling(ExceptionType.ExternalLogic);
        }

        public void EndEdition(DataSetSmartAssistantSessionId sessionId)
        {
            Safe.Action(() => {
                if (!isWatching)
                {
                    return;
                }
                watchEdition.Stop();
                // This local shadows the field but holds the same value, because
                // GetAbstractDataSetDefinitionForEnd returns the field.
                var endDataSetDefinition = GetAbstractDataSetDefinitionForEnd();
                if (IsEditionCompleted(startDataSetDefinition, endDataSetDefinition))
                {
                    assistantTelemetry.SendDataSetEditionCompleted(this.dataSet, sessionId, startDataSetDefinition, endDataSetDefinition,
                        watchEdition.Elapsed.TotalSeconds);
                }
            }).ExecuteWithSilentErrorHandling(ExceptionType.ExternalLogic);
        }

        public void RestartEdition(DataSetSmartAssistantSessionId sessionId)
        {
            // Closes and reports the previous edition before starting a new one from the current
            // state.
            EndEdition(sessionId);
            StartEdition();
        }

        public void ReportLatestEditionStep(DataSetSmartAssistantSessionId sessionId)
        {
            Safe.Action(() => {
                if (!isWatching)
                {
                    return;
                }
                string lastExecutedSentence = DataSetMetadataManager.GetNLSentence(dataSet);
                var afterEditionCompletedDataModel = GetAbstractDataSetDefinitionForEnd();
                if (IsEditingWithAssistant(sessionId, lastExecutedSentence, initialDataSetDefinition, afterEditionCompletedDataModel))
                {
                    assistantTelemetry.SendDataSetSuggestionEdited(lastExecutedSentence, dataSet, sessionId, initialDataSetDefinition,
                        afterEditionCompletedDataModel, watchTimeSinceEdition.Elapsed.TotalSeconds);
                }
                // Takes a new snapshot and restarts the step timer, so the next report covers only
                // later changes.
                CacheCurrentDataSetEdition();
            }).ExecuteWithSilentErrorHandling(ExceptionType.ExternalLogic);
        }

        public void ReportCreationFromNaturalLanguage(string nlExample, string nlSentence, DataSetSmartAssistantSessionId sessionId)
        {
            Safe.Action(() =>
            {
                // The state just after creation is reported as applied, then becomes the baseline
                // for the edition that StartEdition begins.
                var argument = GetAbstractDataSetDefinitionForEnd();
                assistantTelemetry.SendDataSetSuggestionApplied(nlExample, nlSentence, dataSet, sessionId, argument);
                StartEdition();
            }).ExecuteWithSilentErrorHandling(ExceptionType.ExternalLogic);
        }

        private DataSetDefinition GetCurrentDataSetDefinitionDesignTime()
        {
            return dataSetSerializer.Serialize(dataSet);
        }

        private void GetCurrentDataSetDefinition()
        {
            Safe.Action(() =>
            {
                // The field is assigned directly because Command.ExecuteReadOnly takes a delegate
                // with no return value.
                endDataSetDefinition = dataSetSerializer.Serialize(dataSet);
            }).ExecuteWithSilentErrorHandling(ExceptionType.ExternalLogic);
        }

        private void StartDataSetDefinition()
        {
            // The snapshot is cached first so that the start and the initial baselines are the
            // same definition.
            CacheCurrentDataSetEdition();
            startDataSetDefinition = initialDataSetDefinition;
            watchEdition = Stopwatch.StartNew();
            isWatching = true;
        }

        private void CacheDataSetDefinition()
        {
            initialDataSetDefinition = GetAbstractDataSetDefinitionForEnd();
            watchTimeSinceEdition = Stopwatch.StartNew();
        }
    }
}
