/*
 * Abstract factory that builds the hang detection service from its timings and the probe id
 * treated as the main thread.
 */
using ServiceStudio.ProcessWatcher.HangsDetection;

namespace ServiceStudio.ProcessWatcher {
    public interface IServicesFactory {
        IHangsDetectionService CreateHangsDetectionService(
            int probingIntervalInMs,
            int hangReportTimeoutInMs,
            int timeToWaitToTakeNewSnapshotInMs,
            string mainThreadId
        );
    }
}
