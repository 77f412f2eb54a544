/*
 * Provides entry points that wrap a delegate for guarded execution. Action and Function return the
 * wrappers that ExecutionExtensions configure and run, and the Task overloads return task
 * wrappers. For async delegates, the caller chooses whether the delegate is handed over as it is
 * or deferred behind a StartNewTask call.
 */
using System;
using System.Threading.Tasks;

namespace ServiceStudio.CrashAPI;

public static class Safe
{
    /// <summary>
    /// The context reported for a safe execution whose caller names none of its own.
    /// </summary>
    public const string ErrorMessage = "Error in safe execution";

    public static ActionWrapper Action(Action action)
    {
        return new ActionWrapper(action);
    }

    public static FunctionWrapper<TResult> Function<TResult>(Func<TResult> func)
    {
        return new FunctionWrapper<TResult>(func);
    }

    public static TaskWrapper Task(Action action)
    {
        return new TaskWrapper(() => AsyncExecutionExtensions.StartNewTask(action));
    }

    public static TaskWrapper<TResult> Task<TResult>(Func<TResult> func)
    {
        return new TaskWrapper<TResult>(() => AsyncExecutionExtensions.StartNewTask(func));
    }

    public static TaskWrapper Task(Func<Task> func)
    {
        return Task(func, false);
    }

    /// <summary>
    /// With startInNewThread false, the delegate goes to TaskWrapper unchanged. With true, it is
    /// wrapped in a lambda, so StartNewTask is called only when that lambda is invoked, not here.
    /// </summary>
    public static TaskWrapper Task(Func<Task> func, bool startInNewThread)
    {
        if (startInNewThread)
        {
            return new TaskWrapper(() => AsyncExecutionExtensions.StartNewTask(func));
        }

        return new TaskWrapper(func);
    }

    public static TaskWrapper<TResult> Task<TResult>(Func<Task<TResult>> func)
    {
        return Task(func, false);
    }

    public static TaskWrapper<TResult> Task<TResult>(Func<Task<TResult>> func, bool startInNewThread)
    {
        if (startInNewThread)
        {
            return new TaskWrapper<TResult>(() => AsyncExecutionExtensions.StartNewTask(func));
        }

        return new TaskWrapper<TResult>(func);
    }
}
