using System;
using System.Threading;

namespace ServiceStudio.Common.Concurrency.Tracking {
	/// <summary>
	/// Wraps Monitor-based locking with LockTracker bookkeeping. Type overloads use the type's name
	/// as the lock id.
	/// </summary>
	public static class LockTrackingUtils {

		/* Lock utils using a Type as the lock object */
		public static void Lock(Type type, Action body) {
			Lock(type.Name, type, body);
		}

		public static T Lock<T>(Type type, Func<T> body) {
			return Lock(type.Name, type, body);
		}

		public static void Enter(Type type) {
			Enter(type, type.Name);
		}

		public static void Enter(object lockObj, string lockId) {
			// The lock is acquired before it is tracked, so a blocked thread is not recorded as
			// holding it.
			Monitor.Enter(lockObj);
			LockTracker.TrackLockAcquired(lockId);
		}

		public static void Exit(Type type) {
			Exit(type, type.Name);
		}

		public static void Exit(object lockObj, string lockId) {
			Monitor.Exit(lockObj);
			LockTracker.TrackLockReleased(lockId);
		}

		/* Used when the custom implementation requires the Monitor primitive. Therefore, an explicit call to LockTracker is needed. */
		public static void Wait(Type type) {
			// Monitor.Wait gives up the lock while waiting. The entry is popped first and pushed
			// again after the lock is reacquired.
			LockTracker.TrackLockReleased(type.Name);
			Monitor.Wait(type);
			LockTracker.TrackLockAcquired(type.Name);
		}

		public static bool Wait(Type type, TimeSpan millisecondsTimeout) {
			LockTracker.TrackLockReleased(type.Name);
			var result = Monitor.Wait(type, millisecondsTimeout);
			LockTracker.TrackLockAcquired(type.Name);
			return result;
		}
		/* END */


		/* Lock utils using any object as the lock object */
		public static void Lock(string lockId, object lockObj, Action body) {
			// Unlike Enter, tracking happens before the monitor is taken. The finally block always
			// pops the entry, even when body throws.
			LockTracker.TrackLockAcquired(lockId);
			try {
				lock (lockObj) {
					body();
				}
			} finally {
				LockTracker.TrackLockReleased(lockId);
			}
		}

		public static T Lock<T>(string lockId, object lockObj, Func<T> body) {
			LockTracker.TrackLockAcquired(lockId);
			try {
				lock (lockObj) {
					return body();
				}
			} finally {
				LockTracker.TrackLockReleased(lockId);
			}
		}
		/* END */
	}
}
