using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ServiceStudio.Common.Observability
{
	/// <summary>
	/// Wraps Activity-based tracing. CurrentActivity changes with each StartActivity call, while
	/// MainActivity stays fixed to the first one.
	/// </summary>
	public interface ITracer: IDisposable
	{
		/// <summary>
		/// The currently active <see cref="Activity"/> instance.
		/// This will return null until the first <see cref="Activity"/>
		/// is started via a call to <see cref="StartActivity"/>
		/// and will be different after each call to StartActivity
		/// </summary>
		Activity? CurrentActivity { get; }

		/// <summary>
		/// The root <see cref="Activity"/> instance created by <see cref="StartActivity"/>.
		/// This will return null until the first <see cref="Activity"/>
		/// is started via a call to <see cref="StartActivity"/> and
		/// it is unique for the Tracing session (i.e.: will remain the same after each call to StartActivity)
		/// </summary>
		Activity? MainActivity { get; }

		/// <summary>
		/// Starts a new <see cref="Activity"/> with the provided activityId
		/// </summary>
		/// <param name="activityId">Activity identifier to use</param>
		/// <param name="parentId">Optional parent identifier. 
		/// By default will link to the last <see cref="CurrentActivity"/> instance if empty</param>
		/// <returns>The intended activity instance created via a call to <see cref="ActivitySource.StartActivity(String,ActivityKind)"/></returns>
		Activity StartActivity(string activityId, string parentId = "");

		/// <summary>
		/// Adds an Event (log) to the current <see cref="Activity"/>
		/// </summary>
		/// <param name="logLevel">The event's <see cref="LogLevel"/></param>
		/// <param name="eventInfo">The extra event info to log</param>
		/// <param name="attributes">Any attributes to include in the event. Otional</param>
		void AddEvent(LogLevel logLevel, string eventInfo, Dictionary<string, object>? attributes = null);

		/// <summary>
		/// Resume performance measurements.
		/// Should be called right before the execution of the <paramref name="activity"/>. Otherwise, performance commandline arguments won't appear.
		/// </summary>
		/// <param name="activity">The associated Activity</param>
		void ResumePerformanceMeasurements(Activity activity);

		/// <summary>
		/// Stops performance measurements.
		/// Should be called right after the end of the <paramref name="activity"/>.
		/// </summary>
		/// <param name="activity">The associated Activity</param>
		void StopPerformanceMeasurements(Activity activity);

		/* DoWithContext Method */
		/// <summary>
		/// Executes the supplied <paramref name="action"/> within its own context and appends any relevant performance tag the current <see cref="Activity"/>
		/// </summary>
		/// <param name="context">The subactivity context</param>
		/// <param name="action">The <see cref="Action"/> to execute</param>
		/// <param name="capturePerformanceMetrics">Whether or not to capture performance metrics during the execution of the action</param>
		/// <param name="parentId">Optional parent activity identifier</param>
		/// <param name="extraParameters">Optional extra parameters to append to the activity's tags</param>
		/// <param name="postAction">Optional functor to execute once the action completes</param>
		void DoWithContext(string context, Action action, bool capturePerformanceMetrics = false, string parentId = "", Dictionary<string, object>? extraParameters = null, Action<TimeSpan?>? postAction = null);

		// Executes a method and appends any relevant performance tag to the current activity
		/// <summary>
		/// Executes the supplied <paramref name="func"/> within its own context and appends any relevant performance tag the current <see cref="Activity"/>
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="context">The subactivity context</param>
		/// <param name="func">The <see cref="Func{T}"/> function to execute</param>
		/// <param name="capturePerformanceMetrics"></param>
		/// <param name="parentId">Whether or not to capture performance metrics during the execution of the action</param>
		/// <param name="extraParameters">Optional extra parameters to append to the activity's tags</param>
		/// <param name="postAction">Optional functor to execute once the action completes</param>
		/// <returns></returns>
		T DoWithContext<T>(string context, Func<T> func, bool capturePerformanceMetrics = false, string parentId = "", Dictionary<string, object>? extraParameters = null, Action<TimeSpan?>? postAction = null);
	}
}
