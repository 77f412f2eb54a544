using System;
using System.Threading;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// A timer with System.Threading.Timer's due time and period (a period of 0 runs the callback once, on a pool
    /// thread). Dispose stops further runs without waiting for a running callback, so the callback may dispose it.
    /// </summary>
    public sealed class AbortableTimer : IDisposable {
        private readonly Timer timer;

        public AbortableTimer(TimerCallback callback, object state, int dueTime, int period) {
            timer = new Timer(callback, state, dueTime, period);
        }

        public void Dispose() {
            timer.Dispose();
        }
    }
}
