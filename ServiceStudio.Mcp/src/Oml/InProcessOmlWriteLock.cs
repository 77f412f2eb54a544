using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStudio.Mcp.Oml
{
    /// <summary>
    /// In-process implementation of <see cref="IOmlWriteLock"/>: one
    /// <see cref="SemaphoreSlim"/>(1,1) per module, released by disposing the returned
    /// <see cref="IDisposable"/> guard.
    /// </summary>
    public sealed class InProcessOmlWriteLock : IOmlWriteLock
    {
        /// <summary>
        /// A semaphore is added per module and never removed or disposed.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, SemaphoreSlim> semaphores
            = new ConcurrentDictionary<Guid, SemaphoreSlim>();

        /// <inheritdoc />
        public async Task<IDisposable> AcquireAsync(Guid moduleInstanceId)
        {
            var semaphore = semaphores.GetOrAdd(moduleInstanceId, _ => new SemaphoreSlim(1, 1));
            // Waits with no timeout or cancellation, so a holder that never disposes its guard
            // blocks later callers for that module indefinitely.
            await semaphore.WaitAsync();
            return new Releaser(semaphore);
        }

        private sealed class Releaser : IDisposable
        {
            private readonly SemaphoreSlim semaphore;
            private int released;

            public Releaser(SemaphoreSlim semaphore)
            {
                this.semaphore = semaphore;
            }

            public void Dispose()
            {
                // The exchange makes sure Release runs once only, even if Dispose is called twice
                // or from two threads, so the semaphore count never goes above 1.
                if (Interlocked.Exchange(ref released, 1) == 0)
                {
                    semaphore.Release();
                }
                // Otherwise already released — second Dispose is a no-op so the AcquireAsync caller
                // can safely use a `using` block AND early-dispose without throwing.
            }
        }
    }
}
