/*
 * Turns a wrapper built by Safe into a call on one shared execution provider. Callers chain
 * OnError and LogToTelemetry to fill in the wrapper, then call an ExecuteWith method. That method
 * picks the crash experience and forwards the wrapped delegate, fallback, telemetry and context to
 * IExecutionProvider.Execute. SetInstance must run before any of these methods, because all of
 * them dereference the same static field.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.CrashAPI;

public static class ExecutionExtensions
{
    /// <summary>
    /// This field is shared by every caller. It is null until SetInstance runs, so an Execute call
    /// made before that throws NullReferenceException, and a later SetInstance call replaces the
    /// provider for every execution after it.
    /// </summary>
    private static IExecutionProvider instance;

    public static void SetInstance(IExecutionProvider executionProvider)
    {
        instance = executionProvider;
    }

    /// <summary>
    /// The wrapper is a struct passed by value, so this sets the fallback on a copy and only the
    /// returned wrapper carries it. That is why calls are chained, as in
    /// Safe.Action(a).OnError(h).ExecuteWithSilentErrorHandling(). A second call replaces the
    /// earlier fallback.
    /// </summary>
    public static ActionWrapper OnError(this ActionWrapper action, Action<Exception> onError)
    {
        action.OnErrorFallback = onError;
        return action;
    }

    public static FunctionWrapper<TResult> OnError<TResult>(this FunctionWrapper<TResult> function, Func<Exception, TResult> onError)
    {
        function.OnErrorFallback = onError;
        return function;
    }

    /// <summary>
    /// This stores the caller's dictionary reference, not a copy, so later changes to it reach the
    /// provider. As with OnError, only the returned copy holds the values.
    /// </summary>
    public static ActionWrapper LogToTelemetry(this ActionWrapper action, string label, Dictionary<string, string> parameters)
    {
        action.TelemetryLabel = label;
        action.TelemetryParameters = parameters;
        return action;
    }

    public static FunctionWrapper<TResult> LogToTelemetry<TResult>(this FunctionWrapper<TResult> function, string label, Dictionary<string, string> parameters)
    {
        function.TelemetryLabel = label;
        function.TelemetryParameters = parameters;
        return function;
    }

    /// <summary>
    /// This always runs with CrashExperience.Silent. The Silent methods are the only ones that
    /// forward isExpectedError; the Discreet and FullyVisible methods leave it at the interface
    /// default of null.
    /// </summary>
    public static void ExecuteWithSilentErrorHandling(this ActionWrapper actionWrapper, string? context = null, ExceptionType exceptionType = ExceptionType.None, IExecutionContext? executionContext = null, Func<Exception, bool>? isExpectedError = null)
    {
        instance.Execute(actionWrapper.ActionToExecute, actionWrapper.OnErrorFallback, context, CrashExperience.Silent, executionContext, exceptionType, actionWrapper.TelemetryLabel, actionWrapper.TelemetryParameters, isExpectedError);
    }

    /// <summary>
    /// This is shorthand for the full overload with a null context, no execution context and no
    /// expected-error predicate.
    /// </summary>
    public static void ExecuteWithSilentErrorHandling(this ActionWrapper actionWrapper, ExceptionType exceptionType)
    {
        actionWrapper.ExecuteWithSilentErrorHandling(null, exceptionType);
    }

    public static TResult ExecuteWithSilentErrorHandling<TResult>(this FunctionWrapper<TResult> functionWrapper, string? context = null, ExceptionType exceptionType = ExceptionType.None, IExecutionContext? executionContext = null, Func<Exception, bool>? isExpectedError = null)
    {
        return instance.Execute(functionWrapper.FunctionToExecute, functionWrapper.OnErrorFallback, context, CrashExperience.Silent, executionContext, exceptionType, functionWrapper.TelemetryLabel, functionWrapper.TelemetryParameters, isExpectedError);
    }

    public static TResult ExecuteWithSilentErrorHandling<TResult>(this FunctionWrapper<TResult> functionWrapper, ExceptionType exceptionType)
    {
        return functionWrapper.ExecuteWithSilentErrorHandling(null, exceptionType);
    }

    /// <summary>
    /// Unlike the Silent methods, context and exceptionType are both required here.
    /// </summary>
    public static void ExecuteWithDiscreetErrorHandling(this ActionWrapper actionWrapper, string context, ExceptionType exceptionType, IExecutionContext? executionContext = null)
    {
        instance.Execute(actionWrapper.ActionToExecute, actionWrapper.OnErrorFallback, context, CrashExperience.Discreet, executionContext, exceptionType, actionWrapper.TelemetryLabel, actionWrapper.TelemetryParameters);
    }

    public static TResult ExecuteWithDiscreetErrorHandling<TResult>(this FunctionWrapper<TResult> functionWrapper, string context, ExceptionType exceptionType, IExecutionContext? executionContext = null)
    {
        return instance.Execute(functionWrapper.FunctionToExecute, functionWrapper.OnErrorFallback, context, CrashExperience.Discreet, executionContext, exceptionType, functionWrapper.TelemetryLabel, functionWrapper.TelemetryParameters);
    }

    public static void ExecuteWithFullyVisibleErrorHandling(this ActionWrapper actionWrapper, string context, ExceptionType exceptionType = ExceptionType.None, IExecutionContext? executionContext = null)
    {
        instance.Execute(actionWrapper.ActionToExecute, actionWrapper.OnErrorFallback, context, CrashExperience.FullyVisible, executionContext, exceptionType, actionWrapper.TelemetryLabel, actionWrapper.TelemetryParameters);
    }

    public static TResult ExecuteWithFullyVisibleErrorHandling<TResult>(this FunctionWrapper<TResult> functionWrapper, string context, ExceptionType exceptionType = ExceptionType.None, IExecutionContext? executionContext = null)
    {
        return instance.Execute(functionWrapper.FunctionToExecute, functionWrapper.OnErrorFallback, context, CrashExperience.FullyVisible, executionContext, exceptionType, functionWrapper.TelemetryLabel, functionWrapper.TelemetryParameters);
    }

    /// <summary>
    /// FullyVisibleIfRecurrent is 0b1001, which is the Silent bit 1 plus the FullyVisible bit 8, so
    /// HasFlag reports both Silent and FullyVisible for it.
    /// </summary>
    public static void ExecuteWithFullyVisibleIfRecurrentErrorHandling(this ActionWrapper actionWrapper, string context, ExceptionType exceptionType, IExecutionContext? executionContext = null)
    {
        instance.Execute(actionWrapper.ActionToExecute, actionWrapper.OnErrorFallback, context, CrashExperience.FullyVisibleIfRecurrent, executionContext, exceptionType, actionWrapper.TelemetryLabel, actionWrapper.TelemetryParameters);
    }

    public static TResult ExecuteWithFullyVisibleIfRecurrentErrorHandling<TResult>(this FunctionWrapper<TResult> functionWrapper, string context, ExceptionType exceptionType, IExecutionContext? executionContext = null)
    {
        return instance.Execute(functionWrapper.FunctionToExecute, functionWrapper.OnErrorFallback, context, CrashExperience.FullyVisibleIfRecurrent, executionContext, exceptionType, functionWrapper.TelemetryLabel, functionWrapper.TelemetryParameters);
    }
}
