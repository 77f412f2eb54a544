using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;

namespace ServiceStudio.Presenter.OperatingSystemServices
{
    public interface IWindowsEventsServices
    {
        /// <summary>
        /// Check event log for any wakeup events that may have occurred since Service Studio
        /// started.
        /// <para> The first call of this function will return true if the windows has wake up since
        /// Service Studio last start, and the subsequent calls will always return false, because
        /// those events will be much older now.</para>
        /// </summary>
        bool DidWindowsRecentlyWakeUp();

        /// <summary>
        /// Returns event log records for crashes.
        /// </summary>
        IList<EventRecord> GetCrashEvents();
    }
}
