/*
 * Writes lock-nesting reports and tracking errors to a TextWriter. The constructor subscribes to
 * LockTracker's static events and Dispose unsubscribes, so an undisposed tracer stays reachable
 * from those static events and keeps writing. A lock-stack report is written only when more than
 * one distinct lock is held, and can be limited to once per lock stack and/or once per call stack.
 * A lock on the LockTracer type serializes all writes across threads and instances, so report
 * lines don't interleave.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Collections.Concurrent;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Common.Concurrency.Tracking {
	public class LockTracer : IDisposable {
		private readonly bool onlyTraceOncePerLockStack;
		private readonly bool onlyTraceOncePerStackTrace;
		/// <summary>
		/// Used as concurrent sets: the byte value is ignored, and TryAdd returns true only the
		/// first time a key is seen.
		/// </summary>
		private readonly ConcurrentDictionary<string, byte> alreadyReportedLockStacks;
		private readonly ConcurrentDictionary<string, byte> alreadyReportedStackTraces;
		private readonly TextWriter reportWriter;

		public LockTracer(TextWriter reportWriter, bool onlyTraceOncePerLockStack = true, bool onlyTraceOncePerStackTrace = false) {
			this.reportWriter = reportWriter;
			this.onlyTraceOncePerLockStack = onlyTraceOncePerLockStack;
			this.onlyTraceOncePerStackTrace = onlyTraceOncePerStackTrace;
			this.alreadyReportedLockStacks = new ConcurrentDictionary<string, byte>();
			this.alreadyReportedStackTraces = new ConcurrentDictionary<string, byte>();
			LockTracker.OnLocksReported += OnLocksReported;
			LockTracker.OnInvalidStateDetected += OnInvalidStateDetected;
		}

		public void Dispose() {
			LockTracker.OnLocksReported -= OnLocksReported;
			LockTracker.OnInvalidStateDetected -= OnInvalidStateDetected;
		}

		/// <summary>
		/// Removes lines related to the LockTracker from the stack trace, since they are irrelevant for the developers
		/// </summary>
		private static string CleanStackTrace(string stackTrace) {
			// Drops every line up to and including the last frame containing the tracking
			// namespace, which also covers this tracer and the tracked lock wrappers. For example,
			// if the last such frame is the third line, output starts at the fourth.
			int numPriorChars = stackTrace.LastIndexOf(typeof(LockTracker).Namespace);
			if (numPriorChars < 0)
				return stackTrace;
			int nextNewLinePos = stackTrace.IndexOf('\n', numPriorChars);
			if (nextNewLinePos < 0)
				return stackTrace;
			return stackTrace.Substring(nextNewLinePos + 1);
		}

		private void OnLocksReported(IEnumerable<LockInfo> currLockStack) {
			// A single held lock, or the same entry repeated (by LockInfo equality), is not a
			// nesting and is skipped.
			if (currLockStack.Distinct().Count() <= 1)
				return;

			// Lazy so the stack trace is captured and cleaned only if a dedup check or the write
			// actually needs it.
			var cleanedStackTrace = new Lazy<string>(() => { return CleanStackTrace(Environment.StackTrace); });

			// The key keeps stack order, top first, so A,B and B,A count as different stacks. With
			// the default flags, each distinct stack is printed once, whatever the call site.
			if (!this.onlyTraceOncePerLockStack || this.alreadyReportedLockStacks.TryAdd(string.Join(",", currLockStack), 0)) {
				if (!this.onlyTraceOncePerStackTrace || this.alreadyReportedStackTraces.TryAdd(cleanedStackTrace.Value, 0)) {
					lock (typeof(LockTracer)) {
						int threadId = Thread.CurrentThread.ManagedThreadId;
						reportWriter.WriteLine($"[{threadId}] Locks: {string.Join(", ", currLockStack)}");
						reportWriter.WriteLine(cleanedStackTrace.Value);
						reportWriter.WriteLine();
						reportWriter.Flush();
					}
				}
			}
		}

		/// <summary>
		/// Invalid-state messages are never deduplicated; each one is written with its cleaned call
		/// stack.
		/// </summary>
		private void OnInvalidStateDetected(string errorMessage) {
			lock (typeof(LockTracer)) {
				int threadId = Thread.CurrentThread.ManagedThreadId;
				reportWriter.WriteLine($"[{threadId}] {errorMessage}");
				reportWriter.WriteLine(CleanStackTrace(Environment.StackTrace));
				reportWriter.WriteLine();
				reportWriter.Flush();
			}
		}
	}
}
