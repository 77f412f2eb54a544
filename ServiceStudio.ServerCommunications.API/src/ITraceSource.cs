/*
 * Trace contract with two overloads; a call that passes only a message binds to the plain one,
 * because C# prefers the form without params expansion.
 */
using System.Diagnostics;

namespace ServiceStudio.ServerCommunications.API
{
    public interface ITraceSource
    {
        void TraceEvent(TraceEventType eventType, int id, string message);

        void TraceEvent(TraceEventType eventType, int id, string format, params object[] args);
    }
}
