/*
 * A snapshot of one eSpace version; the merge event holds three of them: local, foreign and base.
 */
using System;

namespace ServiceStudio.Telemetry.Events
{
    public class TelemetryMergeESpaceInfo
    {
        public string GeneralHash;
        public int LoadedRevision;
        public DateTime UploadDateTime;
        public string UploadServer;
        public string UploadUser;
        public bool IsPublished;
    }
}
