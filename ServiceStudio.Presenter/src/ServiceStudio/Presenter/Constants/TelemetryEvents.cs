/*
 * Gathers names of presenter telemetry events and parameters as string constants whose values
 * equal their identifiers. It shares the BridaNia.Telemetry namespace with Constants, so code that
 * imports that namespace reaches both classes.
 */
namespace BridaNia.Telemetry
{
    /// <summary>
    /// Names of the telemetry events and parameters the presenters send.
    /// </summary>
    public static class TelemetryEvents
    {
        // chosen: the tree holds no value for this
        public const string ControllerInteractedEvent = "ControllerInteractedEvent";
        public const string DialogShowPageMeetANearestOfficeViewId = "DialogShowPageMeetANearestOfficeViewId";
        public const string KEY_EXCEPTION_MESSAGE = "KEY_EXCEPTION_MESSAGE";
        public const string KEY_RESPONSE_STRING = "KEY_RESPONSE_STRING";
        public const string LogCurrentESpaceDependencyGid = "LogCurrentESpaceDependencyGid";
        public const string OpenServiceStudioWhenWindowAlreadyExisted = "OpenServiceStudioWhenWindowAlreadyExisted";
        public const string ResultsCount = "ResultsCount";
        public const string SocketCrashesMonitoringException = "SocketCrashesMonitoringException";
        public const string TotalTime = "TotalTime";
        /// <summary>
        /// Nesting scopes a name without prefixing its value.
        /// TelemetryEvents.FirstTime.NumberFirstTime is still sent as "NumberFirstTime", and the
        /// same holds for Search and SearchExp.
        /// </summary>
        public static class FirstTime
        {
            public const string NumberFirstTime = "NumberFirstTime";
        }
        public static class Search
        {
            public const string SearchInOtherModulesEvent = "SearchInOtherModulesEvent";
        }
        public static class SearchExp
        {
            public const string SearchTokenChange = "SearchTokenChange";
        }
    }
}
