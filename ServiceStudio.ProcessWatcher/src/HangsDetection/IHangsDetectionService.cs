/*
 * Contract for the hang detector: subscribing probes, suspending a task's probe, the Run loop, and
 * events for a detected hang and its recovery.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ServiceStudio.ProcessWatcher.Types;

namespace ServiceStudio.ProcessWatcher.HangsDetection {
    public interface IHangsDetectionService {
        event Action<Guid, IEnumerable<string>, bool> Hanged;
        event Action<Guid> Resurrected;
        void SubscribeHangProbe(ISynchronizableElement element, Func<Task> createProbeTask);
        void UnsubscribeHangProbe(ISynchronizableElement element);
        T SkipHangDetection<T>(int? taskId, Func<T> func);
        Task Run(CancellationToken token);
    }
}
