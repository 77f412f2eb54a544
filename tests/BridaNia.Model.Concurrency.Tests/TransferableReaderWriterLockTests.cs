/*
 * Checks a reader-writer lock whose holdings follow the flow of execution rather than the thread.
 * OnOtherFlow runs code on a thread that carries none of the caller's flow. The tests cover writer
 * exclusion, new readers held back behind a waiting writer, upgrade and recursion rules, a
 * sub-task sharing its caller's write lock, and a snapshot that carries permissions to another
 * flow.
 */
using BridaNia.Model.Concurrency;

namespace BridaNia.Model.Concurrency.Tests;

public class TransferableReaderWriterLockTests
{
    /// <summary>
    /// Bounds each wait, so a lock that never frees fails the test instead of hanging it.
    /// </summary>
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

    // Runs on a new thread that does not inherit the caller's flow, hence none of its permissions.
    private static Task<T> OnOtherFlow<T>(Func<T> func)
    {
        // Continuations run asynchronously, so code awaiting the task does not run inline on the
        // worker thread.
        var result = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        new Thread(() =>
        {
            try { result.SetResult(func()); }
            catch (Exception e) { result.SetException(e); }
        }).UnsafeStart();
        return result.Task;
    }

    [Fact]
    public async Task WriterExcludesOtherFlowsAndWaitingWriterHoldsBackNewReaders()
    {
        using var locker = new TransferableReaderWriterLock();

        locker.DoWriteOperation(() =>
        {
            Assert.True(locker.TryEnterReadLock()); // the writer may also read
            locker.ExitReadLock();
            // .Result blocks until the other flow answers; while this flow writes, it gets neither
            // lock.
            Assert.False(OnOtherFlow(locker.TryEnterReadLock).Result);
            Assert.False(OnOtherFlow(locker.TryEnterWriteLock).Result);
        });

        locker.EnterReadLock();
        var writerEntered = new ManualResetEventSlim();
        // This writer blocks, because this flow still holds the read lock taken above.
        var writer = OnOtherFlow(() => { locker.DoWriteOperation(writerEntered.Set); return true; });
        // New readers get in until the writer starts waiting, then none does.
        var newReaderAdmitted = true;
        // Tries fresh readers until one is refused or the deadline passes; a refusal means the
        // writer is now waiting.
        for (var deadline = DateTime.UtcNow + Timeout; newReaderAdmitted && DateTime.UtcNow < deadline;)
            newReaderAdmitted = OnOtherFlow(() =>
            {
                if (!locker.TryEnterReadLock()) return false;
                locker.ExitReadLock();
                return true;
            }).Result;
        Assert.False(newReaderAdmitted);
        Assert.False(writerEntered.IsSet);
        Assert.True(locker.TryEnterReadLock()); // a flow already reading may read again
        locker.ExitReadLock();
        // The second exit releases the read lock taken at the start, which lets the waiting writer
        // in.
        locker.ExitReadLock();
        Assert.True(await writer.WaitAsync(Timeout));
    }

    [Fact]
    public void UpgradeRulesAndExitWithoutEnterThrow()
    {
        using var locker = new TransferableReaderWriterLock();

        locker.DoReadOperation(() =>
        {
            // A plain reader may not take a write or upgradeable lock; both attempts throw
            // LockRecursionException.
            Assert.Throws<LockRecursionException>(() => locker.EnterWriteLock());
            Assert.Throws<LockRecursionException>(() => locker.EnterUpgradeableReadLock());
        });
        var written = locker.DoUpgradeableReadOperation(() =>
        {
            // Only one flow at a time may hold the upgradeable lock.
            Assert.False(OnOtherFlow(locker.TryEnterUpgradeableReadLock).Result);
            // Upgradeable, then read, then write nests on one flow; the innermost call returns
            // true.
            return locker.DoReadOperation(() => locker.DoWriteOperation(() => locker.HoldsWriteLock));
        });

        Assert.True(written);
        Assert.False(locker.HoldsReadLock || locker.HoldsUpgradeableReadLock || locker.HoldsWriteLock);
        // Exiting a lock that is not held throws SynchronizationLockException.
        Assert.Throws<SynchronizationLockException>(() => locker.ExitWriteLock());
    }

    [Fact]
    public void SubTaskSharesTheWriteLockOfItsCaller()
    {
        using var locker = new TransferableReaderWriterLock();
        var subTaskWrote = false;

        locker.DoWriteOperation(() =>
        {
            // The task shares its caller's write permission, so its nested write does not block;
            // the second delegate waits for the task, bounded by Timeout.
            locker.ExecuteInTaskWithSamePermissions(
                () => locker.DoWriteOperation(() => subTaskWrote = locker.HoldsWriteLock),
                task => Assert.True(task.Wait(Timeout)));
            Assert.True(locker.HoldsWriteLock);

            // With clean permissions the flow queues like any other one.
            locker.ExecuteWithCleanPermissions(() => Assert.False(locker.TryEnterReadLock()));
        });

        Assert.True(subTaskWrote);
        // Once the operation returns, the lock is fully free and another flow can write.
        Assert.True(OnOtherFlow(() => locker.DoWriteOperation(() => true)).Result);
    }

    [Fact]
    public void SnapshotCarriesPermissionsToAnotherFlow()
    {
        using var locker = new TransferableReaderWriterLock();
        locker.EnterWriteLock();
        // The snapshot holds this flow's permissions; code run under it on another flow counts as
        // holding the write lock.
        var snapshot = TransferableReaderWriterLock.GetSnapshot();

        var heldThere = OnOtherFlow(() => snapshot.ExecuteWithStoredPermissions(() => locker.HoldsWriteLock)).Result;
        var heldWithout = OnOtherFlow(() => locker.HoldsWriteLock).Result;
        // The write lock is released on the flow that took it, after both checks have run.
        locker.ExitWriteLock();

        Assert.True(heldThere);
        Assert.False(heldWithout);
    }
}
