/*
 * Implements ITaskRunner by passing each call straight to Task.Run or Task.Delay, so the work runs
 * on the thread pool.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStudio.Common.TaskRunner {
    /// <summary>
    /// Runs the work on the thread pool.
    /// </summary>
    public class TaskRunnerImplementation : ITaskRunner {
        public Task Run(Action action, CancellationToken token = default) {
            return Task.Run(action, token);
        }

        public Task<TResult> Run<TResult>(Func<TResult> func, CancellationToken token = default) {
            return Task.Run(func, token);
        }

        /// <summary>
        /// For async delegates Task.Run returns a proxy that completes when the inner task does,
        /// not when the delegate returns it; the token only cancels work that has not yet started.
        /// </summary>
        public Task Run(Func<Task> func, CancellationToken token = default) {
            return Task.Run(func, token);
        }

        public Task<TResult> Run<TResult>(Func<Task<TResult>> func, CancellationToken token = default) {
            return Task.Run(func, token);
        }

        public Task Delay(TimeSpan delay, CancellationToken token = default) {
            return Task.Delay(delay, token);
        }
    }
}
