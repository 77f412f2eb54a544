using System;
using System.Threading.Tasks;
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.CrashAPI;

namespace ServiceStudio.Framework.Concurrency
{
    /// <summary>
    /// Extension methods for Tasks.
    /// </summary>
    public static class TaskExtensions
    {
        /// <summary>
        /// Wraps an async task with a last chance error handler to prevent breaking external awaiters.<br/>
        /// Any exceptions are logged and fallback to 'default(TResult)' automatically.
        /// </summary>
        /// <param name="result">The task being executed.</param>
        /// <param name="exceptionContext">A contextual information about where the executed task was fired from. If not provided, the method will fallback to a default value, or in the case it the Task is ReactiveUI-related, to the stack trace.</param>
        /// <param name="sendCustomErrorTelemetry">A callback to send custom error telemetry.</param>
        /// <returns>The continuation task that we can pass around.</returns>
        public static Task WithSilentErrorHandling(this Task result, string? exceptionContext = null, Action<Exception>? sendCustomErrorTelemetry = null)
        {
            // The continuation runs for faulted, cancelled and successful tasks alike, so the
            // returned task never faults from the original error.
            return result.ContinueWith((Task resultTask) =>
            {
                if (resultTask.IsFaulted)
                {
                    ReportException(resultTask.Exception, exceptionContext, sendCustomErrorTelemetry);
                }
                // The lambda returns a Task, so the continuation is a Task of Task; callers
                // awaiting the result only wait for the outer one.
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Wraps an async task with a last chance error handler to prevent breaking external awaiters.<br/>
        /// Any exceptions are logged and fallback to 'default(TResult)' automatically.
        /// </summary>
        /// <param name="result">The task being executed.</param>
        /// <param name="exceptionContext">A contextual information about where the executed task was fired from. If not provided, the method will fallback to a default value, or in the case it the Task is ReactiveUI-related, to the stack trace.</param>
        /// <param name="sendCustomErrorTelemetry">A callback to send custom error telemetry.</param>
        /// <returns>The continuation task that we can pass around.</returns>
        public static Task<TResult?> WithSilentErrorHandling<TResult>(this Task<TResult?> result, string? exceptionContext = null, Action<Exception>? sendCustomErrorTelemetry = null) where TResult : class
        {
            return result.ContinueWith((Task<TResult?> resultTask) =>
            {
                if (resultTask.IsFaulted)
                {
                    ReportException(resultTask.Exception, exceptionContext, sendCustomErrorTelemetry);
                    // Faults and cancellations both yield null to the caller; only faults are
                    // reported.
                    return default;
                }
                if (resultTask.IsCanceled)
                {
                    return default;
                }
                // Safe here because the task is neither faulted nor cancelled, so reading Result
                // does not throw.
                return resultTask.Result;
            });
        }

        private static void ReportException(AggregateException? exc, string? exceptionContext = null, Action<Exception>? sendCustomErrorTelemetry = null)
        {
            if (exc == null)
                return;
            // Flattening merges nested aggregates so the log lists each inner exception directly.
            exc = exc.Flatten();

            //log the flattened exception instead of the aggregate exception to get more complete exception logging
            Providers.Instance.GetGeneralLogger().LogException(exc);

            ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(() =>
            {
                // Rethrowing through dispatch info keeps the original stack trace for the crash
                // handler, which records it without letting it escape.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exc).Throw();
            }).OnError(_ =>
            {
                //additional custom error handling, for example to "send silent telemetry"
                sendCustomErrorTelemetry?.Invoke(exc);
            }), exceptionContext ?? nameof(TaskExtensions), CrashAPI.ExceptionType.TrapType);
        }
    }
}
