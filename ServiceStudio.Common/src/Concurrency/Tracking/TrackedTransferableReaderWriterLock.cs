/*
 * Wraps a transferable reader-writer lock, forwarding every call to it and mirroring enters and
 * exits in LockTracker under one lockId with the matching permission. Entries are pushed only
 * after the inner acquire returns, so a throwing enter leaves no entry; Try methods push only on
 * success and mark the entry tentative. Pops come after the inner release returns. Recording needs
 * both the inner lock's Enabled and LockTracker.Enabled. For a sub-task, the caller thread's
 * tracked stack is copied into the task thread and cleared when the action ends.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Model.Concurrency;

namespace ServiceStudio.Common.Concurrency.Tracking;

public class TrackedTransferableReaderWriterLock : ITransferableReaderWriterLock {

	private readonly ITransferableReaderWriterLock innerLock;
	private readonly string lockId;

	public TrackedTransferableReaderWriterLock(ITransferableReaderWriterLock innerLock, string lockId) {
		this.innerLock = innerLock;
		this.lockId = lockId;
	}

	protected void TrackEnterLock(LockPermission permission = LockPermission.Exclusive, bool wasTentativeAcquisition = false) {
		// Enabled is read at each call, so changing it between an enter and its exit leaves a push
		// without its pop, or a pop without its push.
		if (Enabled)
			LockTracker.TrackLockAcquired(lockId, permission, wasTentativeAcquisition);
	}

	protected void TrackExitLock(LockPermission permission = LockPermission.Exclusive) {
		if (Enabled)
			LockTracker.TrackLockReleased(lockId, permission);
	}


	/// <summary>
	/// Delegates to the inner lock, so both enabling of the lock and its tracking follow one flag.
	/// </summary>
	public bool Enabled {
		get => innerLock.Enabled;
		set => innerLock.Enabled = value;
	}

	public bool HoldsReadLock => innerLock.HoldsReadLock;
	public bool HoldsUpgradeableReadLock => innerLock.HoldsUpgradeableReadLock;
	public bool HoldsWriteLock => innerLock.HoldsWriteLock;

	public void EnterReadLock() {
		innerLock.EnterReadLock();
		TrackEnterLock(LockPermission.Read);
	}

	public void EnterUpgradeableReadLock() {
		innerLock.EnterUpgradeableReadLock();
		TrackEnterLock(LockPermission.UpgradeableRead);
	}

	public void EnterWriteLock() {
		innerLock.EnterWriteLock();
		TrackEnterLock(LockPermission.Write);
	}

	public void ExecuteInTaskWithSamePermissions(Action subTaskAction, Action<Task> waitAction) {
		// Captured on the calling thread, since the lambda may run on a different one.
		var currThreadId = Thread.CurrentThread.ManagedThreadId;
		innerLock.ExecuteInTaskWithSamePermissions(() => {
			// Reports an invalid state and copies nothing if the task thread already has tracked
			// locks.
			LockTracker.CopyAllLocks(currThreadId);
			try {
				subTaskAction();
			} finally {
				// In finally so the task thread's stack is emptied even if the action throws,
				// leaving it empty for its next use.
				LockTracker.ClearTrackedLocks();
			}
		}, waitAction);
	}

	public void ExitReadLock() {
		innerLock.ExitReadLock();
		TrackExitLock(LockPermission.Read);
	}

	public void ExitUpgradeableReadLock() {
		innerLock.ExitUpgradeableReadLock();
		TrackExitLock(LockPermission.UpgradeableRead);
	}

	public void ExitWriteLock() {
		innerLock.ExitWriteLock();
		TrackExitLock(LockPermission.Write);
	}

	public bool TryEnterReadLock() {
		var result = innerLock.TryEnterReadLock();
		if (result) TrackEnterLock(LockPermission.Read, wasTentativeAcquisition: true);
		return result;
	}

	public bool TryEnterUpgradeableReadLock() {
		var result = innerLock.TryEnterUpgradeableReadLock();
		if (result) TrackEnterLock(LockPermission.UpgradeableRead, wasTentativeAcquisition: true);
		return result;
	}

	public bool TryEnterWriteLock() {
		var result = innerLock.TryEnterWriteLock();
		if (result) TrackEnterLock(LockPermission.Write, wasTentativeAcquisition: true);
		return result;
	}

	public void ExecuteWithCleanPermissions(Action action)
	{
		// Passed through untracked, so the action runs with the thread's tracked stack unchanged.
		innerLock.ExecuteWithCleanPermissions(action);
	}

	public void Dispose()
	{
		innerLock.Dispose();
	}
}
