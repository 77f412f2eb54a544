/*
 * Sends one telemetry event per block instantiation. The event carries the block's name, key and
 * owning module name, the time spent in each instantiation phase, and how many objects were
 * created. The caller records the phase durations in an InstantiationStatistics while
 * instantiating, then passes it to SendInstantiationTelemetry. All events go through a single
 * static Telemetry instance bound to this assembly.
 */
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using ServiceStudio.PluginAPI.Telemetry;

using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugin.SampleBlocks
{
    class SampleBlockTelemetry
    {
        /// <summary>
        /// Telemetry instance.
        /// </summary>
        private static readonly ServiceStudio.PluginAPI.Telemetry.Telemetry Telemetry = new ServiceStudio.PluginAPI.Telemetry.Telemetry(typeof(SampleBlockTelemetry).Assembly);

        /// <summary>
        /// This value is used twice, as the event name passed to Telemetry.Event and as the
        /// "eventName" parameter inside the payload.
        /// </summary>
        private const string InstantiationEventName = "Accelerator_Instantiation";
        private const string EventEmitter = "SampleBlocks";

        /// <summary>
        /// Sends the total block instantiation duration to Telemetry.
        /// </summary>
        /// <param name="statistics">The statistics captured during the instantiation of this block.</param>
        internal static void SendInstantiationTelemetry(IMobileBlock block, IEnumerable<IObjectSignature> newObjects, InstantiationStatistics statistics)
        {
            // Durations are sent as fractional seconds through TimeSpan.TotalSeconds, so 1500 ms
            // becomes 1.5. newObjects is enumerated once, by Count(), to get the created-object
            // count.
            TelemetryParameters parameters = new TelemetryParameters
            {
                { "eventName", InstantiationEventName },
                { "accelerator_name", block.Name },
                { "accelerator_key", block.ObjectKey.ToString() },
                { "owner_module_name", block.GetESpace().Name },

                { "total_instantiate_duration_seconds", statistics.TotalDuration.TotalSeconds },
                { "get_original_block_duration_seconds", statistics.GetOriginalBlockDuration.TotalSeconds },
                { "copy_duration_seconds", statistics.CopyDuration.TotalSeconds },
                { "merge_events_duration_seconds", statistics.MergeLifeCycleEventsDuration.TotalSeconds },
                { "copy_css_duration_seconds", statistics.CopyCSSDuration.TotalSeconds },
                { "move_to_parent_duration_seconds", statistics.MoveToParentDuration.TotalSeconds },

                { "new_objects_count", newObjects.Count() },
            };

            Telemetry.Event(InstantiationEventName, EventEmitter, parameters);
        }
        /// <summary>
        /// Plain holder of phase timings filled by the caller; any phase left unset stays
        /// TimeSpan.Zero and is reported as 0 seconds.
        /// </summary>
        internal class InstantiationStatistics
        {
            public TimeSpan TotalDuration { get; set; }
            public TimeSpan GetOriginalBlockDuration { get; set; }
            public TimeSpan CopyDuration { get; set; }
            public TimeSpan MergeLifeCycleEventsDuration { get; set; }
            public TimeSpan CopyCSSDuration { get; set; }
            public TimeSpan MoveToParentDuration { get; set; }
        }
    }
}
