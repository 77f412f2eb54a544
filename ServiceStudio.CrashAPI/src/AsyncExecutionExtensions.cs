using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStudio.CrashAPI
{
    /// <summary>
    /// Being a struct, every configuration method below receives a copy, changes it and returns it,
    /// so callers must keep chaining or reassign the returned value, or the setting is lost.
    /// </summary>
    [Obsolete("Use Safe static class instead")]
    public struct TaskWrapper
    {
        /// <summary>
        /// This is the work to run. It is fixed at construction, and only the fallbacks, token and
        /// telemetry can be changed afterwards.
        /// </summary>
        internal Func<Task> AsyncFunctionToExecute { get; }

        /// <summary>
        /// Null means no error fallback was configured. WithResult keeps it null rather than
        /// wrapping it, so the provider can still tell that no fallback was set.
        /// </summary>
        internal Func<Exception, Task>? OnErrorFallback { get; set; }
        internal Func<Task>? OnCancelFallback { get; set; }
        /// <summary>
        /// Defaults to CancellationToken.None, so this wrapper is never cancelled through a token
        /// unless OnCanceled is given one.
        /// </summary>
        internal CancellationToken CancellationToken { get; set; }

        internal string? TelemetryLabel { get; set; }
        /// <summary>
        /// The dictionary is stored by reference, so later changes the caller makes to it before
        /// execution are seen here.
        /// </summary>
        internal Dictionary<string, string>? TelemetryParameters { get; set; }

        /// <summary>
        /// Every field is assigned because a struct constructor must assign all fields before it
        /// returns.
        /// </summary>
        internal TaskWrapper(Func<Task> asyncFunction)
        {
            AsyncFunctionToExecute = asyncFunction;

            OnErrorFallback = null;
            OnCancelFallback = null;
            CancellationToken = CancellationToken.None;

            TelemetryLabel = null;
            TelemetryParameters = null;
        }

        /// <summary>
        /// Converts this wrapper into the generic form so that both forms share one execution path.
        /// The given result is what the work and both fallbacks return. For example, the
        /// non-generic Execute methods call WithResult&lt;object?&gt;() with no argument, so every
        /// branch yields null and the value is then discarded.
        /// </summary>
        internal TaskWrapper<TResult> WithResult<TResult>(TResult? result = default(TResult))
        {
            // Instance members are copied into locals because lambdas inside a struct cannot
            // capture this. The locals also freeze the current values, so later changes to this
            // copy do not affect the new wrapper.
            var asyncFunctionToExecute = AsyncFunctionToExecute;
            var taskWrapperWithResult = new TaskWrapper<TResult>(async () =>
            {
                await asyncFunctionToExecute();
                // The null-forgiving operator only silences the nullable warning. When no result
                // is passed, this returns default(TResult).
                return result!;
            });

            // Only a configured fallback is wrapped. Wrapping a null delegate would hide the fact
            // that it is missing and fail when invoked.
            if (OnErrorFallback != null)
            {
                var onErrorFallBack = OnErrorFallback;
                taskWrapperWithResult.OnErrorFallback = async e =>
                {
                    // The result is returned only after the fallback's task completes, so an
                    // exception thrown by the fallback propagates instead of the result.
                    await onErrorFallBack(e);
                    return result!;
                };
            }

            if (OnCancelFallback != null)
            {
                var onCancelFallBack = OnCancelFallback;
                taskWrapperWithResult.OnCancelFallback = async () =>
                {
                    await onCancelFallBack();
                    return result!;
                };
            }

            // The token and telemetry settings carry over unchanged. Leaving these out would drop
            // cancellation and telemetry for every non-generic execution.
            taskWrapperWithResult.CancellationToken = CancellationToken;
            taskWrapperWithResult.TelemetryLabel = TelemetryLabel;
            taskWrapperWithResult.TelemetryParameters = TelemetryParameters;

            return taskWrapperWithResult;
        }
    }

    /// <summary>
    /// This is the generic counterpart of TaskWrapper and has the same copy semantics.
    /// Configuration methods return a modified copy.
    /// </summary>
    [Obsolete("Use Safe static class instead")]
    public struct TaskWrapper<TResult>
    {
        internal Func<Task<TResult>> AsyncFunctionToExecute { get; }

        /// <summary>
        /// The fallback's result replaces the result of the failed work.
        /// </summary>
        internal Func<Exception, Task<TResult>>? OnErrorFallback { get; set; }
        internal Func<Task<TResult>>? OnCancelFallback { get; set; }
        internal CancellationToken CancellationToken { get; set; }

        internal string? TelemetryLabel { get; set; }
        internal Dictionary<string, string>? TelemetryParameters { get; set; }


        /// <summary>
        /// All members are assigned here, as a struct constructor requires. The token starts as
        /// CancellationToken.None.
        /// </summary>
        internal TaskWrapper(Func<Task<TResult>> asyncFunction)
        {
            AsyncFunctionToExecute = asyncFunction;

            OnErrorFallback = null;
            OnCancelFallback = null;

            TelemetryLabel = null;
            TelemetryParameters = null;

            CancellationToken = CancellationToken.None;
        }
    }

    /// <summary>
    /// Provides extensions that deal with task asynchronous execution. 
    /// </summary>
    public static class AsyncExecutionExtensions
    {
        /// <summary>
        /// One provider is shared across the whole process. A later SetInstance call replaces it
        /// for every subsequent call, and no locking is applied to this field.
        /// </summary>
        static IAsyncExecutionProvider? instance;

        /// <summary>
        /// This must be called before any StartNewTask or Execute call. Until then the field is
        /// null.
        /// </summary>
        public static void SetInstance (IAsyncExecutionProvider executionProvider) 
        { 
            instance = executionProvider;
        }

        /// <summary>
        /// Initializes a Task with the provided code to be executed inside using the global CancellationTokenSource. 
        /// </summary>
        internal static Task StartNewTask(Action body)
        {
            // The null-forgiving operator does not check anything, so if no provider has been
            // registered, this call throws NullReferenceException.
            return instance!.StartNewTask(body);
        }

        /// <summary>
        /// Initializes a Task with the provided function to be executed inside using the global CancellationTokenSource. 
        /// </summary>
        internal static Task<TResult> StartNewTask<TResult>(Func<TResult> body)
        {
            return instance!.StartNewTask(body);
        }

        /// <summary>
        /// Initializes a Task with the provided function to be executed inside using the global CancellationTokenSource. 
        /// </summary>
        internal static Task StartNewTask(Func<Task> body)
        {
            return instance!.StartNewTask(body);
        }

        /// <summary>
        /// Initializes a Task with the provided function to be executed inside using the global CancellationTokenSource. 
        /// </summary>
        internal static Task<TResult> StartNewTask<TResult>(Func<Task<TResult>> body)
        {
            return instance!.StartNewTask(body);
        }

        /// <summary>
        /// Specifies the action to be taken in case an exception is risen in the asynchronous code within
        /// the wrapper. The wrapper is able to catch and handle exceptions with the other extensions available.
        /// </summary>
        /// <param name="task">Task wrapper where the action is configured</param>
        /// <param name="onError">The code to execute in case of an exception in the async part of the wrapper</param>
        /// <returns>The Task wrapper with the on error actions configured</returns>
        public static TaskWrapper OnError(this TaskWrapper task, Action<Exception> onError)
        {
            // This adapts a synchronous handler to the asynchronous overload. Any exception the
            // handler throws surfaces as a faulted task instead.
            return task.OnError((exc) =>
            {
                onError(exc);
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Specifies the action to be taken in case an exception is risen in the asynchronous code within
        /// the wrapper. The wrapper is able to catch and handle exceptions with the other extensions available.
        /// </summary>
        /// <param name="task">Task wrapper where the action is configured</param>
        /// <param name="onError">The code to execute in case of an exception in the async part of the wrapper</param>
        /// <returns>The Task wrapper with the on error actions configured</returns>
        public static TaskWrapper OnError(this TaskWrapper task, Func<Exception, Task> onError)
        {
            // Each call replaces any error fallback set earlier, so only the last one takes
            // effect.
            task.OnErrorFallback = onError;
            return task;
        }

        /// <summary>
        /// Specifies the action to be taken in case an exception is risen in the asynchronous code within
        /// the wrapper. The wrapper is able to catch and handle exceptions with the other extensions available.
        /// </summary>
        /// <example>
        /// task.OnError((e) => new Result() { DataBaseId = null }));
        /// </example>
        /// <param name="task">Task wrapper where the action is configured</param>
        /// <param name="onError">Fallback function to execute in case there is exception in the async execution</param>
        /// <returns>The Task wrapper with the on error actions configured</returns>
        public static TaskWrapper<TResult> OnError<TResult>(this TaskWrapper<TResult> task, Func<Exception, TResult> onError)
        {
            // The handler runs synchronously inside the fallback, and its value is wrapped in an
            // already completed task.
            return task.OnError((exc) =>
            {
                return Task.FromResult(onError(exc));
            });
        }

        /// <summary>
        /// Specify the action to be taken in case an exception is risen in the asynchronous part of the wrapper.
        /// The wrapper is able to catch and handle exceptions with the other extensions available.
        /// </summary>
        /// <example>
        /// task.OnError((e) =>
        /// {
        ///     return new Result() { DataBaseId = null }
        /// }
        /// </example>
        /// <param name="task">Task wrapper where the action is configured</param>
        /// <param name="onError">Fallback function to execute in case there is exception in the async execution</param>
        /// <returns>The Task wrapper with the on error actions configured</returns>
        public static TaskWrapper<TResult> OnError<TResult>(this TaskWrapper<TResult> task, Func<Exception, Task<TResult>> onError)
        {
            // Each call replaces any error fallback set earlier, so only the last one takes
            // effect.
            task.OnErrorFallback = onError;
            return task;
        }
        /// <summary>
        /// Specifies the code to execute when a ThreadAbortedException, or a OperationCanceledException is risen in the asynchronous part of the wrapper.
        /// </summary>
        /// <param name="task">Task wrapper where the action is configured</param>
        /// <param name="onCancel">Action to execute in case the task is cancelled during its execution</param>
        /// <returns>The Task wrapper with the on cancel action configured</returns>
        public static TaskWrapper OnCanceled(this TaskWrapper task, Action onCancel)
        {
            // Using this overload resets the wrapper's token to CancellationToken.None, replacing
            // any token set by an earlier OnCanceled call.
            return task.OnCanceled(CancellationToken.None, onCancel);
        }

        /// <summary>
        /// Specifies the code to execute when a ThreadAbortedException, or a OperationCanceledException is risen in the asynchronous part of the wrapper.
        /// </summary>
        /// <param name="task">Task wrapper where the action is configured</param>
        /// <param name="onCancel">Action to execute in case the task is cancelled during its execution</param>
        /// <returns>The Task wrapper with the on cancel action configured</returns>
        public static TaskWrapper OnCanceled(this TaskWrapper task, Func<Task> onCancel)
        {
            // Using this overload resets the wrapper's token to CancellationToken.None, replacing
            // any token set by an earlier OnCanceled call.
            return task.OnCanceled(CancellationToken.None, onCancel);
        }

        /// <summary>
        /// Specifies the code to be executed when a token cancellation is detected.
        /// </summary>
        /// <param name="task">Task wrapper configured for the action</param>
        /// <param name="token">The cancellation token to use when checking if a cancellation was requested</param>
        /// <param name="onCancel">Action to execute when a cancellation is detected</param>
        /// <returns>The wrapper with all the configured actions</returns>
        public static TaskWrapper OnCanceled(this TaskWrapper task, CancellationToken token, Action onCancel)
        {
            // This adapts a synchronous cancel handler to the asynchronous overload.
            return task.OnCanceled(token, () =>
            {
                onCancel();
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Specifies the code to be executed when a token cancellation is detected.
        /// A cancellation can happen when a ThreadAbortException is caught in executed code or manually checked in the code with the provided token.
        /// </summary>
        /// <param name="task">Task wrapper configured for the action</param>
        /// <param name="token">The cancellation token to use when checking if a cancellation was requested</param>
        /// <param name="onCancel">Action to execute when a cancellation is detected</param>
        /// <returns>The wrapper with all the configured actions</returns>
        public static TaskWrapper OnCanceled(this TaskWrapper task, CancellationToken token, Func<Task> onCancel)
        {
            // The fallback and the token are always set together, so the last OnCanceled call
            // decides both.
            task.OnCancelFallback = onCancel;
            task.CancellationToken = token;
            return task;
        }

        /// <summary>
        /// Specifies the code to execute when a ThreadAbortedException, or a OperationCanceledException is risen in the asynchronous part of the wrapper.
        /// </summary>
        /// <param name="task">Task wrapper where the action is configured</param>
        /// <param name="onCancel">Fallback function to execute in case the task is cancelled during its execution</param>
        /// <returns>The wrapper with the on cancel actions configured</returns>
        public static TaskWrapper<TResult> OnCanceled<TResult>(this TaskWrapper<TResult> task, Func<TResult> onCancel)
        {
            // Using this overload resets the wrapper's token to CancellationToken.None, replacing
            // any token set by an earlier OnCanceled call.
            return task.OnCanceled(CancellationToken.None, onCancel);
        }

        /// <summary>
        /// Specifies the code to execute when a ThreadAbortedException, or a OperationCanceledException is risen in the asynchronous part of the wrapper.
        /// </summary>
        /// <param name="task">Task wrapper where the action is configured</param>
        /// <param name="onCancel">Fallback function to execute in case the task is cancelled during its execution</param>
        /// <returns>The wrapper with the on cancel actions configured</returns>
        public static TaskWrapper<TResult> OnCanceled<TResult>(this TaskWrapper<TResult> task, Func<Task<TResult>> onCancel)
        {
            // Using this overload resets the wrapper's token to CancellationToken.None, replacing
            // any token set by an earlier OnCanceled call.
            return task.OnCanceled(CancellationToken.None, onCancel);
        }

        /// <summary>
        /// Specifies the code to be executed when a token cancellation is detected.
        /// </summary>
        /// <param name="task">Task wrapper configured for the action</param>
        /// <param name="token">The cancellation token to use when checking if a cancellation was requested</param>
        /// <param name="onCancel">Fallback function to execute when a cancellation is detected</param>
        /// <returns>The wrapper with all the configured actions</returns>
        public static TaskWrapper<TResult> OnCanceled<TResult>(this TaskWrapper<TResult> task, CancellationToken token, Func<TResult> onCancel)
        {
            // The handler runs synchronously, and its value is wrapped in an already completed
            // task.
            return task.OnCanceled(token, () =>
            {
                return Task.FromResult(onCancel());
            });
        }

        /// <summary>
        /// Specifies the code to be executed when a token cancellation is detected.
        /// A cancellation can happen when a ThreadAbortException is caught in executed code or manually checked in the code with the provided token.
        /// </summary>
        /// <param name="task">Task wrapper configured for the action</param>
        /// <param name="token">The cancellation token to use when checking if a cancellation was requested</param>
        /// <param name="onCancel">Fallback function to execute when a cancellation is detected</param>
        /// <returns>The wrapper with all the configured actions</returns>
        public static TaskWrapper<TResult> OnCanceled<TResult>(this TaskWrapper<TResult> task, CancellationToken token, Func<Task<TResult>> onCancel)
        {
            // The fallback and the token are always set together, so the last OnCanceled call
            // decides both.
            task.OnCancelFallback = onCancel;
            task.CancellationToken = token;
            return task;
        }

        /// <summary>
        /// Sets a telemetry action to log based on the result of the asynchronous code
        /// </summary>
        /// <param name="task">Task wrapper where the action is configured</param>
        /// <param name="label">Label to describe the metric</param>
        /// <param name="parameters">Parameters to describe the metric</param>
        /// <returns>The wrapper with all the configured actions</returns>
        public static TaskWrapper LogToTelemetry(this TaskWrapper task, string label, Dictionary<string, string>? parameters)
        {
            // Calling this again overwrites both the label and the parameters. Passing null
            // parameters also clears any parameters set earlier.
            task.TelemetryLabel = label;
            task.TelemetryParameters = parameters;
            return task;
        }

        /// <summary>
        /// Sets a telemetry action to log based on the result of the asynchronous code
        /// </summary>
        /// <param name="task">Task wrapper where the action is configured</param>
        /// <param name="label">Label to describe the metric</param>
        /// <param name="parameters">Parameters to describe the metric</param>
        /// <returns>The wrapper with all the configured actions</returns>
        public static TaskWrapper<TResult> LogToTelemetry<TResult>(this TaskWrapper<TResult> task, string label, Dictionary<string, string>? parameters)
        {
            // Calling this again overwrites both the label and the parameters. Passing null
            // parameters also clears any parameters set earlier.
            task.TelemetryLabel = label;
            task.TelemetryParameters = parameters;
            return task;
        }

        /// <summary>
        /// Executes the provided code in the wrapper and handles specified exceptions (if any) based on the crash exception configured.
        /// This method is awaitable.
        /// </summary>
        /// <param name="taskWrapper">The wrapper used when executing the task</param>
        /// <param name="context">Description of the context in which the task is executed</param>
        /// <param name="exceptionType">The type of exception this task is configured to handle</param>
        /// <param name="executionContext"> The service studio context</param>
        /// <param name="isExpectedError"> Function to identify if the error thrown is excepted</param>
        public async static Task ExecuteWithSilentErrorHandling(this TaskWrapper taskWrapper, string context, ExceptionType exceptionType, IExecutionContext? executionContext = null, Func<Exception, bool>? isExpectedError = null)
        {
            // This goes through WithResult so that it shares the generic path. The null result is
            // discarded, and awaiting keeps the exceptions and completion of the generic call.
            _ = await taskWrapper.WithResult<object?>().ExecuteWithSilentErrorHandling(context, exceptionType, executionContext, isExpectedError);
        }

        /// <summary>
        /// Executes the provided code in the wrapper and handles specified exceptions (if any) based on the crash exception configured.
        /// This method is awaitable and returns the result of the execution or the specified fallback result if an unhandled error has occurred.
        /// </summary>
        /// <param name="taskWrapper">The wrapper used when executing the task</param>
        /// <param name="context">Description of the context in which the task is executed</param>
        /// <param name="exceptionType">The type of exception this task is configured to handle</param>
        /// <param name="executionContext"> The service studio context</param>
        /// <param name="isExpectedError"> Function to identify if the error thrown is excepted</param>
        /// <returns>The result of the successful execution or a fallback if an error was not handled</returns>
        public static Task<TResult> ExecuteWithSilentErrorHandling<TResult>(this TaskWrapper<TResult> taskWrapper, string context, ExceptionType exceptionType, IExecutionContext? executionContext = null, Func<Exception, bool>? isExpectedError = null)
        {
            // Silent is the only visibility level that forwards isExpectedError. The other levels
            // always pass null for it.
            return Execute(taskWrapper, CrashExperience.Silent, context, exceptionType, executionContext, isExpectedError);
        }

        /// <summary>
        /// Executes the provided code in the wrapper and handles specified exceptions (if any) based on the crash exception configured.
        /// This method is awaitable.
        /// </summary>
        /// <param name="taskWrapper">The wrapper used when executing the task</param>
        /// <param name="context">Description of the context in which the task is executed</param>
        /// <param name="exceptionType">The type of exception this task is configured to handle</param>
        /// <param name="executionContext"> The service studio context</param>
        public async static Task ExecuteWithDiscreetErrorHandling(this TaskWrapper taskWrapper, string context, ExceptionType exceptionType, IExecutionContext? executionContext = null)
        {
            // This goes through WithResult so that it shares the generic path, and the null result
            // is discarded.
            _ = await taskWrapper.WithResult<object?>().ExecuteWithDiscreetErrorHandling(context, exceptionType, executionContext);
        }

        /// <summary>
        /// Executes the provided code in the wrapper and handles specified exceptions (if any) based on the crash exception configured.
        /// This method is awaitable and returns the result of the execution or the specified fallback result if an unhandled error has occurred.
        /// </summary>
        /// <param name="taskWrapper">The wrapper used when executing the task</param>
        /// <param name="context">Description of the context in which the task is executed</param>
        /// <param name="exceptionType">The type of exception this task is configured to handle</param>
        /// <param name="executionContext"> The service studio context</param>
        public static Task<TResult> ExecuteWithDiscreetErrorHandling<TResult>(this TaskWrapper<TResult> taskWrapper, string context, ExceptionType exceptionType, IExecutionContext? executionContext = null)
        {
            return Execute(taskWrapper, CrashExperience.Discreet, context, exceptionType, executionContext);
        }

        /// <summary>
        /// Executes the provided code in the wrapper and handles specified exceptions (if any) based on the crash exception configured.
        /// This method is awaitable.
        /// </summary>
        /// <param name="taskWrapper">The wrapper used when executing the task</param>
        /// <param name="context">Description of the context in which the task is executed</param>
        /// <param name="exceptionType">The type of exception this task is configured to handle</param>
        /// <param name="executionContext"> The service studio context</param>
        public async static Task ExecuteWithFullyVisibleErrorHandling(this TaskWrapper taskWrapper, string context, ExceptionType exceptionType, IExecutionContext? executionContext = null)
        {
            // This goes through WithResult so that it shares the generic path, and the null result
            // is discarded.
            _ = await taskWrapper.WithResult<object?>().ExecuteWithFullyVisibleErrorHandling(context, exceptionType, executionContext);
        }

        /// <summary>
        /// Executes the provided code in the wrapper and handles specified exceptions (if any) based on the crash exception configured.
        /// This method is awaitable and returns the result of the execution or the specified fallback result if an unhandled error has occurred.
        /// </summary>
        /// <param name="taskWrapper">The wrapper used when executing the task</param>
        /// <param name="context">Description of the context in which the task is executed</param>
        /// <param name="exceptionType">The type of exception this task is configured to handle</param>
        /// <param name="executionContext"> The service studio context</param>
        public static Task<TResult> ExecuteWithFullyVisibleErrorHandling<TResult>(this TaskWrapper<TResult> taskWrapper, string context, ExceptionType exceptionType, IExecutionContext? executionContext = null)
        {
            return Execute(taskWrapper, CrashExperience.FullyVisible, context, exceptionType, executionContext);
        }

        /// <summary>
        /// Executes the provided code in the wrapper and handles specified exceptions (if any) based on the crash exception configured.
        /// This method is awaitable.
        /// </summary>
        /// <param name="taskWrapper">The wrapper used when executing the task</param>
        /// <param name="context">Description of the context in which the task is executed</param>
        /// <param name="exceptionType">The type of exception this task is configured to handle</param>
        /// <param name="executionContext"> The service studio context</param>
        public async static Task ExecuteWithFullyVisibleIfRecurrentErrorHandling(this TaskWrapper taskWrapper, string context, ExceptionType exceptionType, IExecutionContext? executionContext = null)
        {
            // This goes through WithResult so that it shares the generic path, and the null result
            // is discarded.
            _ = await taskWrapper.WithResult<object?>().ExecuteWithFullyVisibleIfRecurrentErrorHandling(context, exceptionType, executionContext);
        }

        /// <summary>
        /// Executes the provided code in the wrapper and handles specified exceptions (if any) based on the crash exception configured.
        /// This method is awaitable and returns the result of the execution or the specified fallback result if an unhandled error has occurred.
        /// </summary>
        /// <param name="taskWrapper">The wrapper used when executing the task</param>
        /// <param name="context">Description of the context in which the task is executed</param>
        /// <param name="exceptionType">The type of exception this task is configured to handle</param>
        /// <param name="executionContext"> The service studio context</param>
        public static Task<TResult> ExecuteWithFullyVisibleIfRecurrentErrorHandling<TResult>(this TaskWrapper<TResult> taskWrapper, string context, ExceptionType exceptionType, IExecutionContext? executionContext = null)
        {
            return Execute(taskWrapper, CrashExperience.FullyVisibleIfRecurrent, context, exceptionType, executionContext);
        }

        /// <summary>
        /// Executes the provided code in the wrapper and handles specified exceptions (if any) based on the crash exception configured.
        /// This method is awaitable and returns the result of the execution or the specified fallback result if an unhandled error has occurred.
        /// </summary>
        /// <param name="executionContext"> The service studio context</param>
        /// <param name="isExpectedError"> Function to identify if the error thrown is excepted</param>
        private static Task<TResult> Execute<TResult>(TaskWrapper<TResult> taskWrapper, CrashExperience crashExperience, string context, ExceptionType exceptionType, IExecutionContext? executionContext = null, Func<Exception, bool>? isExpectedError = null)
        {
            // The registration check comes before the provider is dereferenced, so a missing
            // SetInstance call is reported with a descriptive message.
            BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(instance, "IAsyncExecutionProvider has not been registered: missing call to AsyncExecutionExtensions.SetInstance");

            // The arguments are positional, so their order must match the provider's ExecuteAsync
            // signature exactly. Swapping arguments of the same type, such as the two fallbacks,
            // would not cause a compile error.
            return instance!.ExecuteAsync(
                taskWrapper.AsyncFunctionToExecute,
                taskWrapper.OnErrorFallback,
                context,
                crashExperience,
                executionContext,
                taskWrapper.OnCancelFallback,
                taskWrapper.CancellationToken,
                exceptionType,
                taskWrapper.TelemetryLabel,
                taskWrapper.TelemetryParameters,
                isExpectedError
            );
        }
    }
}
