/*
 * Declares the asynchronous counterpart of the execution provider. ExecuteAsync runs an async
 * function under a context and crash experience, with an error fallback and an optional
 * cancellation fallback and token. The StartNewTask overloads turn synchronous or async bodies
 * into tasks.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStudio.CrashAPI;

public interface IAsyncExecutionProvider
{
    Task<TResult> ExecuteAsync<TResult>(
        Func<Task<TResult>> asyncFunction,
        Func<Exception, Task<TResult>> onError,
        string context,
        CrashExperience crashExperience,
        IExecutionContext? executionContext,
        Func<Task<TResult>>? onCanceled = null,
        CancellationToken cancellationToken = default,
        ExceptionType exceptionType = ExceptionType.None,
        string? telemetryLabel = null,
        Dictionary<string, string>? telemetryParameters = null,
        Func<Exception, bool>? isExpectedError = null);

    Task StartNewTask(Action body);
    Task<TResult> StartNewTask<TResult>(Func<TResult> body);
    Task StartNewTask(Func<Task> body);
    Task<TResult> StartNewTask<TResult>(Func<Task<TResult>> body);
}
