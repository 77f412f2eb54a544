/*
 * Keeps a stack of LockInfo for each managed thread id, pushing on acquire and popping on release
 * while Enabled is set. Each release must match the top entry's id and a compatible permission;
 * otherwise an invalid-state event is raised. OnLocksReported is raised before each valid pop, so
 * listeners see the stack that still includes the lock being released. CopyAllLocks lets a task
 * thread start with another thread's stack, and ClearTrackedLocks empties it afterwards.
 * Dictionary entries are created on demand and are not removed here, only cleared.
 */
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Common.Concurrency.Tracking;

using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

public static class LockTracker {

	/// <summary>
	/// Stack&lt;T&gt; is not thread-safe. Each thread pushes and pops only its own stack, though
	/// CopyAllLocks reads another thread's.
	/// </summary>
	private static readonly ConcurrentDictionary<int, Stack<LockInfo>> acquiredLocksPerThread;

	public delegate void OnLocksReportedEventHandler(IEnumerable<LockInfo> lockStack);

	public static event OnLocksReportedEventHandler? OnLocksReported;

	public delegate void OnInvalidStateDetectedEventHandler(string errorMessage);

	public static event OnInvalidStateDetectedEventHandler? OnInvalidStateDetected;

	public static bool Enabled { get; set; }

	static LockTracker() {
		acquiredLocksPerThread = new ConcurrentDictionary<int, Stack<LockInfo>>();
	}

	private static Stack<LockInfo> GetThreadAcquiredLocks(int threadId) {
		// The first use by a thread id adds an empty stack, which then stays in the dictionary.
		return acquiredLocksPerThread.GetOrAdd(threadId, _ => new Stack<LockInfo>());
	}

	private static bool ShouldSkipTracking(string lockId) {
		// When tracking is off, or the id fails the IsNullOrEmpty check, callers return without
		// recording or checking anything.
		return !Enabled || lockId.IsNullOrEmpty();
	}

	public static void TrackLockAcquired(string lockId, LockPermission permission = LockPermission.Exclusive, bool wasTentativeAcquisition = false) {
		if (ShouldSkipTracking(lockId)) return;

		var threadId = Thread.CurrentThread.ManagedThreadId;
		var threadAcquiredLocks = GetThreadAcquiredLocks(threadId);
		threadAcquiredLocks.Push(new LockInfo(lockId, permission, wasTentativeAcquisition));
	}

	/// <summary>
	/// Unlike acquire and release, this does not check Enabled.
	/// </summary>
	public static void CopyAllLocks(int sourceThreadId) {
		var currThreadId = Thread.CurrentThread.ManagedThreadId;
		var currThreadLocks = GetThreadAcquiredLocks(currThreadId);
		// The copy is refused rather than merged into an existing stack, and the target stays as
		// it was.
		if (currThreadLocks.Count > 0) {
			TriggerInvalidStateEvent($"Tried to copy lock state from thread {sourceThreadId}, but target state is not empty: {string.Join(", ", currThreadLocks)}");
			return;
		}

		// Enumerating a Stack yields top first, so the order is reversed before pushing. For
		// example, source top A over B enumerates A,B, reverses to B,A, and pushing gives top A
		// again.
		GetThreadAcquiredLocks(sourceThreadId).Reverse().Apply(currThreadLocks.Push);
		TriggerLocksEvent(currThreadLocks);
	}

	public static void ClearTrackedLocks() {
		int threadId = Thread.CurrentThread.ManagedThreadId;
		var threadAcquiredLocks = GetThreadAcquiredLocks(threadId);
		threadAcquiredLocks.Clear();
	}

	private static bool IsLockPermissionExpected(LockPermission currLockPerm, LockPermission expectedLockPerm) {
		// An UpgradeableRead entry may be released as either UpgradeableRead or Write; every other
		// permission must match exactly.
		if (currLockPerm == LockPermission.UpgradeableRead)
			return expectedLockPerm.IsOneOf(new [] { LockPermission.UpgradeableRead, LockPermission.Write });

		return currLockPerm == expectedLockPerm;
	}

	public static void TrackLockReleased(string lockId, LockPermission expectedLockPerm = LockPermission.Exclusive) {
		if (ShouldSkipTracking(lockId)) return;

		var threadId = Thread.CurrentThread.ManagedThreadId;
		var threadAcquiredLocks = GetThreadAcquiredLocks(threadId);
		// Only the top entry may be released. An empty stack or a different top id leaves the
		// stack unchanged and raises an error.
		if (threadAcquiredLocks.Count > 0 && threadAcquiredLocks.Peek().LockId == lockId) {
			TriggerLocksEvent(threadAcquiredLocks);
			var currLockInfo = threadAcquiredLocks.Pop();
			if (!IsLockPermissionExpected(currLockInfo.Permission, expectedLockPerm)) {
				TriggerInvalidStateEvent($"Error: popped lock '{lockId}' with expected permission {expectedLockPerm}, but it had permission {currLockInfo.Permission} instead");
			}
		} else {
			TriggerInvalidStateEvent($"Error: tried to pop lock '{lockId}' that's not top of stack: " + string.Join(", ", threadAcquiredLocks));
		}
	}

	private static void TriggerLocksEvent(Stack<LockInfo> currLockStack) {
		// Handlers run synchronously on the calling thread, so LockTracer's Environment.StackTrace
		// shows the releasing or copying call site.
		OnLocksReported?.Invoke(currLockStack);
	}

	private static void TriggerInvalidStateEvent(string errorMessage) {
		OnInvalidStateDetected?.Invoke(errorMessage);
	}
}
