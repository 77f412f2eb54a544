/*
 * Runs one action once, after a fixed interval, on the dispatcher at a chosen priority. Each Queue
 * call discards any pending timer and starts a new one. So repeated calls within the interval
 * postpone the action, and only the latest action runs.
 */
using System.Windows;
using System.Windows.Threading;


namespace ServiceStudio.WPFExtensions
{
	/* ----------------------------------------------------------------

	  QueueMessagingHelpers.cs - Asynchronous Dispatcher Queuing

	  -- Defines:
	  - SingleTickDispatcherTimer: Custom Single Tick Dispatcher Timer

	  --------------------------------------------------------------- */

    public class SingleTickDispatcherTimer
    {
        private DispatcherTimer localTimer;
        private readonly DispatcherPriority priority;
        private readonly System.TimeSpan interval;
        /// <summary>
        /// The last queued action, kept after the tick so ExecuteNow can still run it; nothing here
        /// clears it.
        /// </summary>
        private System.Action action;


        public SingleTickDispatcherTimer(DispatcherPriority priority, System.TimeSpan interval)
        {
            this.priority = priority;
            this.interval = interval;
        }
        public bool IsQueued { get; private set; }

        public void Queue(System.Action action)
        {
            UnQueue();
            IsQueued = true;
            localTimer = new DispatcherTimer(this.priority);
            localTimer.Interval = this.interval;
            localTimer.Tick += (sender, e) =>
            {
                // Unqueued before the action is invoked, so the action itself can call Queue again
                // without its new timer being stopped.
                this.UnQueue();
                action();
            };
            localTimer.Start();
            this.action = action;
        }

        public void UnQueue()
        {
            IsQueued = false;
            if (localTimer != null)
            {
                localTimer.Stop();
                localTimer = null;
            }
        }

        /// <summary>
        /// Cancels any pending tick and runs the last queued action synchronously. Does nothing if
        /// Queue was never called.
        /// </summary>
        public void ExecuteNow()
        {
            UnQueue();
            if (action != null)
            {
                action();
            }
        }
    }

}
