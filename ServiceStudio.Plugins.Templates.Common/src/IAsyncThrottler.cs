/*
 * Declares ways to run asynchronous work through a throttler: one processor alone, one item with
 * or without a result, or one task for each item in a sequence.
 */
#pragma warning disable

namespace ServiceStudio.Plugins.Templates.Common
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    internal interface IAsyncThrottler
    {
        Task RunCappedAsyncTask(Func<Task> processor);

        Task RunCappedAsyncTask<T>(T item, Func<T, Task> processor);

        Task<R> RunCappedAsyncTask<T, R>(T item, Func<T, Task<R>> processor);

        IEnumerable<Task<R>> SetupCappedAsyncTasks<T, R>(IEnumerable<T> items, Func<T, Task<R>> processor);
    }
}
