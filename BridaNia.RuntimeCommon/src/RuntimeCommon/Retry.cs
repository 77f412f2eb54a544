using System;
using System.Threading;

// Self-contained (no .NET 5+ API): the OSP tool (net48) compiles this file as well.
namespace BridaNia.RuntimeCommon {

    public static class Retry {

        /// <summary>
        /// Runs the action up to <paramref name="attempts"/> times, waiting
        /// <paramref name="delayMilliseconds"/> between tries, while <paramref name="shouldRetry"/>
        /// (any exception when null) accepts the failure. The last failure is rethrown.
        /// </summary>
        public static T DoWithRetries<T>(Func<T> action, int attempts, int delayMilliseconds, Func<Exception, bool> shouldRetry) {
            for (int attempt = 1; ; attempt++) {
                try {
                    return action();
                } catch (Exception e) when (attempt < attempts && (shouldRetry == null || shouldRetry(e))) {
                    if (delayMilliseconds > 0) {
                        Thread.Sleep(delayMilliseconds);
                    }
                }
            }
        }
    }
}
