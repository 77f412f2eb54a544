/*
 * Reads the local Windows event logs for recent entries, looking back ten minutes in both queries.
 * DidWindowsRecentlyWakeUp asks the System log for any event from the
 * Microsoft-Windows-Power-Troubleshooter provider. GetCrashEvents gathers critical, error and
 * warning entries from the Application log. Both methods are explicit interface implementations,
 * so callers reach them only through IWindowsEventsServices.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;

namespace ServiceStudio.Presenter.OperatingSystemServices
{
    public class WindowsEventsServices :  IWindowsEventsServices
    {
        /// <summary>
        /// 10 * 60 * 1000 = 600000 ms, the value substituted into each query's timediff bound.
        /// </summary>
        private const int MILLISECONDS_TO_CHECK = 10 * 60 * 1000; // X * 60 * 1000 = X Minutes
        /// <summary>
        /// Structured XML query in which String.Format fills {0} and &amp;lt; is the escaped
        /// less-than sign. It matches events no more than that many milliseconds old.
        /// </summary>
        private const string WINDOWS_LOG_QUERY = "<QueryList>" +
            "  <Query Id=\"0\" Path=\"Application\">" +
            "    <Select Path=\"Application\">" +
            "*[System[(Level=1 or Level=2 or Level=3) and TimeCreated[timediff(@SystemTime) &lt;= {0}]]]" +
            "</Select>" +
            "  </Query>" +
            "</QueryList>";

        private const string WINDOWS_WAKEUP_LOG_QUERY = "<QueryList>" +
            "  <Query Id=\"0\" Path=\"System\">" +
            "    <Select Path=\"System\">" +
            "*[System[Provider[@Name='Microsoft-Windows-Power-Troubleshooter']" +
            "             and TimeCreated[timediff(@SystemTime) &lt;= {0}]]]" +
            "</Select>" +
            "  </Query>" +
            "</QueryList>";

        bool IWindowsEventsServices.DidWindowsRecentlyWakeUp()
        {
            using (EventLogSession session = new EventLogSession(System.Environment.MachineName))
            {
                string query = String.Format(WINDOWS_WAKEUP_LOG_QUERY, MILLISECONDS_TO_CHECK);
                using (EventLogReader reader = new EventLogReader(new EventLogQuery("System", PathType.LogName, query)))
                {
                    // Only the first match matters, since one event is enough to return true.
                    if (reader.ReadEvent() != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        IList<EventRecord> IWindowsEventsServices.GetCrashEvents()
        {
            List<EventRecord> resultEvents = new List<EventRecord>();
            using (EventLogSession session = new EventLogSession(System.Environment.MachineName))
            {
                string query = String.Format(WINDOWS_LOG_QUERY, MILLISECONDS_TO_CHECK);
                EventLogQuery eventQuery = new EventLogQuery("Application", PathType.LogName, query);
                // Reads the newest events first, so the returned list runs from the most recent to
                // the oldest. It is empty when nothing matches.
                eventQuery.ReverseDirection = true;
                using (EventLogReader reader = new EventLogReader(eventQuery))
                {
                    EventRecord record;
                    while ((record = reader.ReadEvent()) != null)
                    {
                        resultEvents.Add(record);
                    }
                }
            }
            return resultEvents;
        }
    }

}
