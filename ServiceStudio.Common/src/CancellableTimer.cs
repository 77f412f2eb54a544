/*
 * Wraps a System.Threading.Timer so that each tick hands the callback a cancellation token, and
 * ticks stop once the wrapper is disposed. OnTick checks the token before calling back. Cancel and
 * Dispose both cancel the token source first and then dispose the timer. A callback that is
 * already running therefore sees its token become cancelled, while later ticks skip the callback.
 */
using System;
using System.Threading;

namespace ServiceStudio.Common {
    public sealed class CancellableTimer: IDisposable
    {
        private CancellationTokenSource cts = new CancellationTokenSource();
        private Timer timer;

        readonly CancellableTimerCallback tickCallback;

        private CancellableTimer(CancellableTimerCallback tickCallback) {
            this.tickCallback = tickCallback;
        }

        public CancellableTimer(CancellableTimerCallback callback, Object state, TimeSpan dueTime, TimeSpan period)
            : this(callback) {
                timer = new Timer(OnTick, state, dueTime, period);
        }

        public CancellableTimer(CancellableTimerCallback callback, Object state, Int32 dueTime, Int32 period)
            : this(callback) {
            timer = new Timer(OnTick, state, dueTime, period);
        }

        public void Change(int dueTime, int period)
        {
            timer.Change(dueTime, period);
        }

        public void Change(TimeSpan dueTime, TimeSpan period)
        {
            timer.Change(dueTime, period);
        }

        private void OnTick(object state)
        {
            CancellationToken ct = cts.Token;
            if (!ct.IsCancellationRequested) {
                tickCallback(state, ct);
            }
        }

        public void Cancel() {
            Dispose();
        }

        public void Dispose() {
            // Cancelling before disposing the timer makes any tick that starts afterwards skip the
            // callback.
            cts.Cancel();
            timer.Dispose();
        }

        public delegate void CancellableTimerCallback(object state, CancellationToken token);
    }
}
