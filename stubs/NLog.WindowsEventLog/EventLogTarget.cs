// Stand-in for NLog.WindowsEventLog's EventLogTarget (the package is not served); only the members
// that SoldaVik uses. Instead of the Windows Event Log it writes each event as one line to the
// standard error: "<Source> [<Log>] <EventId> <Level>: <message>".
using System;

namespace NLog.Targets
{
    [Target("EventLog")]
    public sealed class EventLogTarget : TargetWithLayout
    {
        public EventLogTarget()
        {
        }

        public EventLogTarget(string name) : this()
        {
            Name = name;
        }

        /// <summary>The event source the entries are written under.</summary>
        public NLog.Layouts.Layout Source { get; set; }

        /// <summary>The event log name ("Application").</summary>
        public string Log { get; set; } = "Application";

        /// <summary>The machine that holds the log ("." for this one).</summary>
        public string MachineName { get; set; } = ".";

        /// <summary>The event id of each entry.</summary>
        public NLog.Layouts.Layout<int> EventId { get; set; }

        protected override void Write(LogEventInfo logEvent)
        {
            var source = RenderLogEvent(Source, logEvent);
            var eventId = RenderLogEvent(EventId, logEvent);
            Console.Error.WriteLine($"{source} [{Log}] {eventId} {logEvent.Level}: {RenderLogEvent(Layout, logEvent)}");
        }
    }
}
