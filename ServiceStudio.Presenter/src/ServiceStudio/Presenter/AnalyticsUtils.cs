using System;
using ServiceStudio.Telemetry;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Publishes the IDE's activity events (tagged with a Constants.TAG_* value, e.g. "Verify") to
    /// the portal: the event is raised for the listeners the portal page registers and recorded as a
    /// system telemetry event.
    /// </summary>
    public static class AnalyticsUtils
    {
        // chosen: the tree holds no value for this
        private const string PortalEventLabel = "PortalEvent";

        /// <summary>
        /// Raised with the tag of each published event.
        /// </summary>
        public static event Action<string> PortalEventPublished;

        public static void PublishPortalEvent(string tag)
        {
            if (string.IsNullOrEmpty(tag)) return;
            PortalEventPublished?.Invoke(tag);
            SSTelemetry.SystemEvent.Generic(PortalEventLabel, source: tag);
        }
    }
}
