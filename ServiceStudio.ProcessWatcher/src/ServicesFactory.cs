/*
 * Default factory that constructs HangsDetectionService directly from the settings passed in.
 */
using ServiceStudio.ProcessWatcher.HangsDetection;

namespace ServiceStudio.ProcessWatcher {
    public class ServicesFactoryImplementation : IServicesFactory {
        public IHangsDetectionService CreateHangsDetectionService(int probingIntervalInMs, int hangReportTimeoutInMs, int timeToWaitToTakeNewSnapshotInMs, string mainThreadId) {
            return new HangsDetectionService(probingIntervalInMs, hangReportTimeoutInMs, timeToWaitToTakeNewSnapshotInMs, mainThreadId);
        }
    }
}
