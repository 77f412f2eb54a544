/*
 * Waits on a token's wait handle for up to a timeout and returns true if it was cancelled. If the
 * handle's source was already disposed, it falls back to IsCancellationRequested.
 */
using System;
using System.Threading;

public static class CancellationTokenExtensions {
	public static bool SafeWaitOne(this CancellationToken token, TimeSpan timeout) {
		try {
			return token.WaitHandle.WaitOne(timeout);
		} catch (System.ObjectDisposedException) {
			return token.IsCancellationRequested;
		}
	}

	public static bool SafeWaitOne(this CancellationToken token, int millisecondsTimeout) {
		return SafeWaitOne(token, TimeSpan.FromMilliseconds(millisecondsTimeout));
	}
}
