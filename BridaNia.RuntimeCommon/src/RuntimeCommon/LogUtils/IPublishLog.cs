/*
 * Declares one sink for publish trace events, each marking a step's start or end at a given
 * instant.
 */
using System;

namespace BridaNia.RuntimeCommon.LogUtils {
    public interface IPublishLog
    {
        void LogPublishTrace(DateTime instant, string eSpaceKey, string step, bool isStart, int traceKindId, string extraInfo, string parentStep);
    }

}
