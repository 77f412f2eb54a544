/*
 * Declares the synchronous contract that ExecutionExtensions call through their static instance.
 * One overload runs an action and the other a function that returns a result. Each takes an
 * optional error fallback, a context string, a crash experience, optional telemetry and an
 * optional expected-error predicate.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.CrashAPI;

public interface IExecutionProvider
{
    void Execute(
        Action action,
        Action<Exception>? onError,
        string context,
        CrashExperience crashExperience,
        IExecutionContext? executionContext,
        ExceptionType exceptionType = ExceptionType.None,
        string? telemetryLabel = null,
        Dictionary<string, string>? telemetryParameters = null,
        Func<Exception, bool>? isExpectedError = null);

    TResult Execute<TResult>(
        Func<TResult> function,
        Func<Exception, TResult>? onError,
        string context,
        CrashExperience crashExperience,
        IExecutionContext? executionContext,
        ExceptionType exceptionType = ExceptionType.None,
        string? telemetryLabel = null,
        Dictionary<string, string>? telemetryParameters = null,
        Func<Exception, bool>? isExpectedError = null);
}
