/*
 * Name constants shared by the debugger client: route segments for the REST API and names used
 * with the events hub. RestDebuggerService passes the segment constants to BuildEndpointUrl, one
 * per call. The hub constants pair a method name and two message identifiers with parameter and
 * header names.
 */
namespace BridaNia.DebuggerClient
{
    public static class DebuggerApiRoutes
    {
        /// <summary>
        /// This is the same text as the base route literal that RestDebuggerService hands its base
        /// class. That constructor uses its own literal, so editing this constant does not change
        /// the client's route.
        /// </summary>
        public const string BaseRoute = "moduleservices/debugger";
        public const string AddBreakpoints = "addbreakpoints";
        public const string ClearBreakpoints = "clearbreakpoints";
        public const string ContinueThread = "continuethread";
        public const string Evaluate = "evaluate";
        public const string Running = "running";
        public const string Execute = "execute";
        public const string KillSession = "killsession";
        public const string OnBeforeDeploy = "onbeforedeploy";
        public const string RemoveBreakpoint = "removebreakpoint";
        public const string RunTo = "runto";
        public const string SetHandleExceptionMode = "sethandleexceptionmode";
        public const string StartSession = "startsession";
        public const string StepInto = "stepinto";
        public const string StepOut = "stepout";
        public const string StepOver = "stepover";
        public const string Stop = "stop";
        public const string StopSession = "stopsession";
        public const string SuspendAllThreads = "suspendallthreads";
        public const string EventsHub = "eventshub";
    }

    public static class DebuggerEventsHubInfo
    {
        public const string ReceiveEventMethodName = "ReceiveEvent";
        public const string DebuggerCannotJoinSessionMsg = "Debugger_CannotJoinSession";
        public const string DebuggerSessionEndedMsg = "Debugger_SessionEnded";

        /// <summary>
        /// Each piece of state has both a parameter name and a header name: one pair for the last
        /// event received, one for whether the connection is a reconnect.
        /// </summary>
        public const string LastEventReceivedParamName = "lastEventReceived";
        public const string LastEventReceivedHeaderName = "BridaNia-Debugger-LastEventReceived";

        public const string IsReconnectParamName = "isReconnect";
        public const string IsReconnectHeaderName = "BridaNia-Debugger-IsReconnect";
    }
}
