using System.Diagnostics;

namespace BridaNia.Communication.RESTServices
{
    /// <summary>The start/stop trace lines the REST clients write around each call.</summary>
    public static class TraceSourceExtensions
    {
        public static void TraceEvent(this TraceSource traceSource, TraceEventType eventType)
        {
            traceSource.TraceEvent(eventType, 0);
        }
    }

    /// <summary>Trace records the REST clients write as data.</summary>
    public static class TraceCode
    {
        public const string CancelRequested = "Request cancelled by the caller.";
    }
}
