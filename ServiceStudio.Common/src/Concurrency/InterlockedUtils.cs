using System.Threading;

namespace ServiceStudio.Common.Concurrency {
    public static class InterlockedUtils {
        /// <summary>
        /// Tries to enter its critical section.
        /// </summary>
        /// <param name="flag">0/1 flag that controls access to the critical section</param>
        /// <returns>
        /// true if the critical section was previously 'free' and is now being actively protected by the caller.
        /// </returns>
        public static bool TryEnterCriticalSection(ref int flag) {
            // Atomically flips 0 to 1; only the caller that saw 0 owns the section, and others get
            // false without blocking.
            return Interlocked.CompareExchange(ref flag, 1, 0) == 0;
        }
        /// <summary>
        /// Exits the critical section that previously protected its invocation.
        /// </summary>
        /// <param name="flag">0/1 flag that controls access to the critical section</param>
        public static void ExitCriticalSection(ref int flag) {
            // Any caller can reset the flag, so only the owner that entered must call this.
            Interlocked.Exchange(ref flag, 0);
        }
    }
}
