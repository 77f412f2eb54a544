/*
 * Wraps a System.Diagnostics ActivitySource so work can run inside named activities, which are
 * logged through ILogger when they start and stop. The first activity started through any Tracer
 * becomes the static main activity and the fallback parent for the rest. Later activities attach
 * to the nearest still-running ambient activity that is not flagged against parenthood.
 * DoWithContext starts an activity, can time it with a stopwatch stored as an activity tag, runs
 * the delegate, then stops timing, calls postAction and stops the activity. AddEvent logs an event
 * enriched with the current activity's tags and identity.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.EnhancedLogging;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Telemetry.Data;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ServiceStudio.Common.Observability
{
    public class Tracer : ITracer, IDisposable
    {
        /// <summary>
        /// Static, so it is shared by every Tracer instance; it is set by the first StartActivity
        /// call made while it is null.
        /// </summary>
        private static Activity mainActivity;

        private readonly ActivitySource activitySource;
        private readonly ActivityListener listener;
        private readonly ILogger logger;

        public Activity MainActivity
        {
            get { return mainActivity; }
        }

        /// <summary>
        /// This property exposes the location within the call stack of the current activity that propagated outside of ST.
        /// Utilize it when making HTTP requests or spinning up new processes/Threads.
        /// In all other use cases use StartActivity to create a new child <see cref="Activity"/>
        /// </summary>
        public Activity CurrentActivity
        {
            get { return Activity.Current ?? MainActivity; }
        }

        public Tracer(ILogger logger, string telemetryIdentifier)
        {
            this.logger = logger;
            // Sets the process-wide ID format, which affects every activity created afterwards,
            // not only this tracer's.
            Activity.DefaultIdFormat = ActivityIdFormat.W3C;
            this.activitySource = new ActivitySource(telemetryIdentifier);

            // Samples every activity from this tracer's source with all data recorded. Starts and
            // stops are logged at Trace level for all but the main activity, and nothing is logged
            // while no main activity exists.
            this.listener = new ActivityListener
            {
                ActivityStarted = (activity) =>
                {
                    if (activity.IsAllDataRequested && MainActivity != null && activity.Id != MainActivity.Id)
                    {
                        logger.Log(LogLevel.Trace, $"ActivityStarted: {activity.DisplayName}", () => AppendActivityMetadata(activity));
                    }
                },
                ActivityStopped = (activity) =>
                {
                    if (activity.IsAllDataRequested && MainActivity != null && activity.Id != MainActivity.Id)
                    {
                        logger.Log(LogLevel.Trace, $"ActivityStopped {activity.DisplayName}", () => new TelemetryParameters
                        {
                            { "Activity_Id", activity.Id }
                        });
                    }
                },
                SampleUsingParentId = (ref ActivityCreationOptions<string> _) => ActivitySamplingResult.AllDataAndRecorded,
                Sample = (ref ActivityCreationOptions<ActivityContext> _) => ActivitySamplingResult.AllDataAndRecorded,
                ShouldListenTo = (ActivitySource src) => src.Name == telemetryIdentifier
            };

            ActivitySource.AddActivityListener(listener);
        }

        /// <summary>
        /// This method starts a new activity with the given name and parentID and will register it in the
        /// activity hierarchy
        /// </summary>
        public Activity StartActivity(string activityName, string parentId)
        {
            return this.StartActivity(activityName, null, parentId);
        }

        /// <summary>
        /// This method allows the developer to start a new activity under the given parent.
        /// In this scenario the parent will always have the same "TraceId"
        /// </summary>
        private Activity StartActivity(string activityName, IDictionary<string, object> attributes, string parentId)
        {
            // The first activity started becomes the main activity, parented only by parentId when
            // one is given.
            if (mainActivity == null)
            {
                mainActivity = InnerStartActivity(activitySource, activityName, ActivityKind.Internal, parentId, attributes);
                return mainActivity;
            }
            else
            {
                var tags = attributes?.Select(item => new KeyValuePair<string, object>(item.Key, item.Value));
                var currentActivity = Activity.Current;
                // Walks up from the ambient activity to the first one that is still running and
                // not tagged Activity_ShouldNotBeParent; Duration stays zero until an activity is
                // stopped. For example, if the current activity was already stopped and its parent
                // is still running, the parent is chosen.
                while (currentActivity != null)
                {
                    bool mustNotBeChild = object.Equals(currentActivity?.GetTagItem("Activity_ShouldNotBeParent"), true);
                    var neutralTag = currentActivity.Duration == TimeSpan.Zero && !mustNotBeChild;
                    if (neutralTag)
                        break;
                    currentActivity = currentActivity.Parent;
                }
                // Making the chosen ancestor ambient, or clearing the ambient activity when none
                // qualifies, decides the implicit parent of the next activity.
                Activity.Current = currentActivity;
                //there is no running activity to use as parent, so the Main Activity is used as parent
                if (Activity.Current == null)
                    return InnerStartActivity(activitySource, activityName, ActivityKind.Internal, parentId.IsNullOrEmpty() ? MainActivity.Id : parentId, tags);

                // An empty parentId passes null, so the source parents the new activity on the
                // Activity.Current chosen above.
                return InnerStartActivity(activitySource, activityName, ActivityKind.Internal, parentId.IsNullOrEmpty() ? null : parentId, tags);
            }
        }

        /// <summary>
        /// Both branches call the overload that takes a string parent ID; a null ID makes the
        /// source use Activity.Current as the parent.
        /// </summary>
        private static Activity InnerStartActivity(ActivitySource activitySource, string activityName, ActivityKind activityKind, string? parentId, IEnumerable<KeyValuePair<string, object>> tags)
        {
            if (!parentId.IsNullOrEmpty())
                return activitySource.StartActivity(activityName, activityKind, parentId, tags);
            return activitySource.StartActivity(activityName, activityKind, (string)null, tags);
        }

        public void AddEvent(LogLevel logLevel, string eventInfo, Dictionary<string, object> attributes = null)
        {
            // A caller-supplied dictionary is filled in place, so the caller sees the added
            // metadata keys afterwards.
            attributes ??= new Dictionary<string, object>();

            // Uses the ambient activity, or the main activity when none is ambient; activity
            // metadata overwrites caller entries with the same key.
            var currentActivity = CurrentActivity;
            if (currentActivity != null)
                AppendActivityMetadata(currentActivity)
                    .Apply(kv => attributes[kv.Key] = kv.Value);

            logger.Log(logLevel, eventInfo, () => new TelemetryParameters(attributes));
        }

        public void Dispose()
        {
            // Stops the shared main activity, which ends it for every other Tracer instance too.
            mainActivity?.Stop();
            this.activitySource.Dispose();
            this.listener?.Dispose();
        }

        /// <summary>
        /// Copies the activity's tags, then adds its ID, display name and parent's display name,
        /// which win over tags with the same names.
        /// </summary>
        private TelemetryParameters AppendActivityMetadata(Activity activity)
        {
            var tagDictionary = new Dictionary<string, object>();
            activity.Tags.Apply(tag => tagDictionary[tag.Key] = tag.Value);

            return new TelemetryParameters(tagDictionary)
            {
                ["Activity_Id"] = activity.Id,
                ["Activity_DisplayName"] = activity.DisplayName,
                ["Activity_ParentName"] = activity.Parent?.DisplayName
            };

        }

        public void DoWithContext(string context,
                                  Action action,
                                  bool capturePerformanceMetrics = false,
                                  string parentId = "",
                                  Dictionary<string, object> extraParameters = null,
                                  Action<TimeSpan?> postAction = null)
        {
            Activity activity = this.StartActivity(context, extraParameters, parentId);

            IMetricsStopWatch stopWatch = StartCollectingPerformanceMetrics(capturePerformanceMetrics, activity);

            try
            {
                action();
            }
            finally
            {
                // Timing stops before postAction, so it receives the final elapsed time, or null
                // when metrics were not captured. The activity is stopped last, even when the
                // action throws, so postAction still runs inside it.
                TimeSpan? elapsedTime = FinishCollectingPerformanceMetrics(stopWatch, capturePerformanceMetrics);
                postAction?.Invoke(elapsedTime);
                activity?.Stop();
            }
        }

        public T DoWithContext<T>(string context,
                                  Func<T> func,
                                  bool capturePerformanceMetrics = false,
                                  string parentId = "",
                                  Dictionary<string, object> extraParameters = null,
                                  Action<TimeSpan?> postAction = null)
        {
            // Same flow as the Action overload; func's result is returned after the finally block
            // has stopped timing and the activity.
            Activity activity = this.StartActivity(context, extraParameters, parentId);

            IMetricsStopWatch stopWatch = StartCollectingPerformanceMetrics(capturePerformanceMetrics, activity);

            try
            {
                return func();
            }
            finally
            {
                TimeSpan? elapsedTime = FinishCollectingPerformanceMetrics(stopWatch, capturePerformanceMetrics);
                postAction?.Invoke(elapsedTime);
                activity?.Stop();
            }
        }

        public void ResumePerformanceMeasurements(Activity activity)
        {
            // The stopwatch is found through the tag set when DoWithContext ran with
            // capturePerformanceMetrics; without that tag, both methods do nothing.
            IMetricsStopWatch metricStopWatch = activity?.GetTagItem("Activity_StopWatch") as IMetricsStopWatch;
            metricStopWatch?.Resume();
        }

        public void StopPerformanceMeasurements(Activity activity)
        {
            IMetricsStopWatch metricStopWatch = activity?.GetTagItem("Activity_StopWatch") as IMetricsStopWatch;
            metricStopWatch?.Pause();
        }

        private static IMetricsStopWatch StartCollectingPerformanceMetrics(bool capturePerformanceMetrics, Activity activity)
        {
            // Timing is skipped unless it was requested and the feature provider has been
            // initialized, so calls made before initialization get no stopwatch.
            if (!capturePerformanceMetrics || !FeaturesProvider.IsInitialized) return null;

            var stopWatch = new MetricsStopWatch(activity);
            stopWatch.Start();

            // Stored as a tag so the resume and stop measurement methods can find it from the
            // activity alone.
            activity?.SetTag("Activity_StopWatch", stopWatch);

            return stopWatch;
        }

        private static TimeSpan? FinishCollectingPerformanceMetrics(
                IMetricsStopWatch stopWatch,
                bool capturePerformanceMetrics)
        {
            if (!capturePerformanceMetrics || !FeaturesProvider.IsInitialized || stopWatch == null) return null;

            stopWatch.Stop();

            return stopWatch.GetElapsedTime();
        }
    }
}
