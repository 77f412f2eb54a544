/*
 * Adds an exclusive-operation mutex, taken with Monitor on the instance itself, on top of the base
 * reader-writer lock. When Enabled is false, exclusive calls do nothing and TryEnter reports
 * success.
 */
using System.Threading;
using BridaNia.Model.Concurrency;

namespace ServiceStudio.Common.Concurrency {
    public class ModelLock : TransferableReaderWriterLock, IModelLock {
        private int? threadHoldingMutex;

        public ModelLock(bool enabled = true) : base(enabled) {
        }

        public void EnterExclusiveOperation() {
            if (Enabled) {
                Monitor.Enter(this);
                threadHoldingMutex = Thread.CurrentThread.ManagedThreadId;
            }
        }

        public bool TryEnterExclusiveOperation() {
            if (!Enabled)
                return true;

            if (!Monitor.TryEnter(this))
                return false;

            threadHoldingMutex = Thread.CurrentThread.ManagedThreadId;
            return true;
        }

        public void ExitExclusiveOperation() {
            if (Enabled) {
                // Cleared before Monitor.Exit, so the recorded thread id is reset while this
                // thread still owns the monitor.
                threadHoldingMutex = null;
                Monitor.Exit(this);
            }
        }
    }
}
