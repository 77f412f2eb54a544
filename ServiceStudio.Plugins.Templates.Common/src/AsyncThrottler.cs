using System;
using System.Linq;
namespace ServiceStudio.Plugins.Templates.Common
{
    /// <summary>
    /// Asynchronous queue processor with capped async task limit impl
    /// </summary>
    /// <note>
    /// This class throttles itself asynchronously, and should not be disposed or called Dispose on it.
    /// </note>
    internal class AsyncThrottler : IAsyncThrottler
    {
        /// <summary>
        /// The semaphore's count is the number of free slots; every wait below is paired with a
        /// release in a finally so a failing processor cannot leak a slot.
        /// </summary>
        readonly System.Threading.SemaphoreSlim throttler;

        /// <param name="maxConcurrency">
        /// Sets the limit on parallel async tasks
        /// </param>
        public AsyncThrottler(int maxConcurrency)
        {
            // Initial and maximum count are equal, so an extra release throws instead of silently
            // raising the cap. A value of zero or less means no task can ever start, and a
            // negative value throws here.
            throttler = new System.Threading.SemaphoreSlim(maxConcurrency, maxConcurrency);
        }

        /// <summary>
        /// Runs async tasks with parallelization limit
        /// </summary>
        /// <param name="processor">Async processor</param>
        public async System.Threading.Tasks.Task RunCappedAsyncTask(Func<System.Threading.Tasks.Task> processor)
        {
            // Waiting happens before the try so that a wait which never acquired a slot never
            // releases one.
            await throttler.WaitAsync();

            try
            {
                // Exceptions from the processor propagate to the caller after the slot is freed.
                await processor().ConfigureAwait(false);
            }
            finally
            {
                throttler.Release();
            }
        }

        /// <summary>
        /// Runs async tasks with parallelization limit
        /// </summary>
        /// <typeparam name="T">Argument type</typeparam>
        /// <param name="item">Argument to pass to the async processor</param>
        /// <param name="processor">Async processor</param>
        public async System.Threading.Tasks.Task RunCappedAsyncTask<T>(T item, Func<T, System.Threading.Tasks.Task> processor)
        {
            await throttler.WaitAsync();

            try
            {
                await processor(item).ConfigureAwait(false);
            }
            finally
            {
                throttler.Release();
            }
        }

        /// <summary>
        /// Runs async tasks with parallelization limit, and returns the result
        /// </summary>
        /// <typeparam name="T">arg type</typeparam>
        /// <typeparam name="R">return type</typeparam>
        /// <param name="item">Argument to pass to the async processor</param>
        /// <param name="processor">async processor</param>
        /// <returns>Processor result</returns>
        public async System.Threading.Tasks.Task<R> RunCappedAsyncTask<T, R>(T item,Func<T, System.Threading.Tasks.Task<R>> processor)
        {
            await throttler.WaitAsync();

            try
            {
                // The result is returned only after the finally has released the slot.
                return await processor(item).ConfigureAwait(false);
            }
            finally
            {
                throttler.Release();
            }
        }

        /// <summary>
        /// Setups the list of async tasks based on the data given and processor
        /// and returns the set of no running tasks
        /// </summary>
        /// <typeparam name="T">data element type</typeparam>
        /// <typeparam name="R">return task element type</typeparam>
        /// <param name="items">data elements container</param>
        /// <param name="processor">async task processor</param>
        public System.Collections.Generic.IEnumerable<System.Threading.Tasks.Task<R>> SetupCappedAsyncTasks<T, R>(
            System.Collections.Generic.IEnumerable<T> items,
            Func<T, System.Threading.Tasks.Task<R>> processor
        )
        {
            // Select is lazy: nothing waits or runs until the sequence is enumerated, and each
            // enumeration starts every processor again. Enumerate once, for example with ToList or
            // Task.WhenAll, so each item runs once and at most maxConcurrency processors run at a
            // time.
            return items.Select(async item =>
            {
                await throttler.WaitAsync();
                
                try
                {
                    return await processor(item).ConfigureAwait(false);
                }
                finally
                {
                    throttler.Release();
                }
            });
        }
    }
}
