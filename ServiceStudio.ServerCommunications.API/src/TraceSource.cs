/*
 * Adapts System.Diagnostics.TraceSource to the ITraceSource interface. The source name is given to
 * the constructor, and every TraceEvent call is forwarded unchanged to the inner source.
 */
using System.Diagnostics;

namespace ServiceStudio.ServerCommunications.API
{
    public class TraceSource : ITraceSource
    {
        private readonly System.Diagnostics.TraceSource traceSource;

        public TraceSource(string traceSourceName)
        {
            // Listeners and switch level come from the inner TraceSource's own setup for this
            // name.
            traceSource = new System.Diagnostics.TraceSource(traceSourceName);
        }

        public void TraceEvent(TraceEventType eventType, int id, string message)
        {
            traceSource.TraceEvent(eventType, id, message);
        }

        public void TraceEvent(TraceEventType eventType, int id, string format, params object[] args)
        {
            // Formatting with args is done by the inner TraceSource.
            traceSource.TraceEvent(eventType, id, format, args);
        }
    }
}
