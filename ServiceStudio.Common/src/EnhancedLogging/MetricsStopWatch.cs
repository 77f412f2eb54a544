using System;
using System.Diagnostics;
using ServiceStudio.Common.Observability;

namespace ServiceStudio.Common.EnhancedLogging {
    /// <summary>
    /// Measures the time of one activity, leaving out the intervals in which it was paused.
    /// </summary>
    public class MetricsStopWatch : IMetricsStopWatch {
        private readonly Stopwatch stopwatch = new Stopwatch();

        public MetricsStopWatch(Activity activity) {
            Activity = activity;
        }

        public Activity Activity { get; }

        public void Start() {
            stopwatch.Restart();
        }

        public void Pause() {
            stopwatch.Stop();
        }

        public void Resume() {
            stopwatch.Start();
        }

        public void Stop() {
            stopwatch.Stop();
        }

        public TimeSpan GetElapsedTime() {
            return stopwatch.Elapsed;
        }
    }
}
