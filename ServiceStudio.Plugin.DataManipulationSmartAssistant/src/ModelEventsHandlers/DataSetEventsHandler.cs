/*
 * Reports deletion of database aggregates to telemetry, but only for aggregates that the base
 * handler accepts, while the plugin's feature flag is enabled and when the aggregate's metadata
 * holds a non-empty natural-language sentence.
 */
namespace ServiceStudio.Plugin.DataManipulationSmartAssistant.ModelEventsHandlers
{
	using BridaNia.Model.Events;
	using ServiceStudio.PluginAPI;
	using BridaNia.RuntimeCommon;
	using BridaNia.Model;
	using ServiceStudio.Model;
	using static ServiceStudio.Model.Nodes;
	using ServiceStudio.Plugin.DataManipulationSmartAssistant.Telemetry;
	using BridaNia.Model.Logic.Aggregates.Database;

    public class DataSetEventsHandler : ModelEventsHandler<IDatabaseAggregate>
    {
        protected override bool AppliesTo(IDatabaseAggregate obj)
        {
            return base.AppliesTo(obj)
                   && (ServiceStudio.PluginAPI.WorkspaceProvider.Features.IsFeatureEnabled("98d6f699-fd51-53c7-a825-bf4ec6aab72d"))
                   && !AI.Model.Metadata.DataSetMetadataManager.GetNLSentence(obj).IsNullOrEmpty()
                   ;
        }

        protected override void DeletedObject(IDatabaseAggregate obj)
        {
            // Base handling runs first; the telemetry then reads the aggregate's module and
            // sentence.
            base.DeletedObject(obj);
            DataManipulationSmartAssistant.Telemetry.Telemetry.SendAggregateDeletionTelemetry(obj);
        }
    }
}
