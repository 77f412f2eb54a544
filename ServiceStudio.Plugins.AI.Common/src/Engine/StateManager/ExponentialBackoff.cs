/*
 * Produces growing wait times for retry loops, capped at a maximum and tied to a cancellation
 * token. Each Delay call doubles an internal power of two and derives the next wait from it, so
 * the struct is mutable and must be held in one variable for its count to advance; a copy restarts
 * from its own counters.
 */
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStudio.Plugins.AI.Common.Engine.StateManager;

internal struct ExponentialBackoff
{
    private int currentDelayMilliseconds;
    public readonly int DelayMilliseconds;
    public readonly int MaxDelayMilliseconds;
    private int delayIncrements;
    private int pow;

    private readonly CancellationToken cancellationToken;

    public int CurrentDelayMilliseconds
    {
        readonly get => currentDelayMilliseconds;
        private set => currentDelayMilliseconds = value;
    }

    public ExponentialBackoff(int delayMilliseconds, int maxDelayMilliseconds, CancellationToken cancellationToken)
    {
        // Values below 1 become 1, and a maximum below the base delay is raised to it, so the cap
        // is never smaller than the first step.
        DelayMilliseconds = EnsureValidDelayValue(delayMilliseconds);
        MaxDelayMilliseconds = EnsureValidDelayValue(maxDelayMilliseconds);
        this.cancellationToken = cancellationToken;

        if (DelayMilliseconds > MaxDelayMilliseconds)
        {
            MaxDelayMilliseconds = DelayMilliseconds;
        }

        delayIncrements = 0;
        pow = 1;
        CurrentDelayMilliseconds = 0;
    }


    public Task Delay()
    {
        // int overflow protection
        delayIncrements++;
        // Shifting stops after 30 increments, so pow tops out at 2^30 and pow - 1 stays a positive
        // int.
        if (delayIncrements < 31)
        {
            pow <<= 1;
        }
        // Wait is base * (2^n - 1) / 2; with a 3000 ms base the waits run 1500, 4500, 10500, 22500
        // ms and so on.
        CurrentDelayMilliseconds = DelayMilliseconds * (pow - 1) / 2;

        // A product that overflows to a negative value, or any value above the cap, is replaced by
        // the cap.
        if (CurrentDelayMilliseconds < 0 || CurrentDelayMilliseconds > MaxDelayMilliseconds)
        {
            CurrentDelayMilliseconds = MaxDelayMilliseconds;
        }

        // An already-cancelled token returns a completed task without waiting; cancellation during
        // the wait ends the returned task as cancelled.
        return cancellationToken.IsCancellationRequested ? Task.CompletedTask : Task.Delay(CurrentDelayMilliseconds, cancellationToken);
    }

    private static int EnsureValidDelayValue(int delay) => delay < 1 ? 1 : delay;
}
