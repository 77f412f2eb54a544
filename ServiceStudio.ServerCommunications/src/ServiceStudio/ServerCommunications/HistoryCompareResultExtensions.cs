/*
 * Maps a newer passed history to a newer provided version and identical histories to the same
 * version, while every other value becomes Unknown.
 */
using BridaNia.Communication;

namespace ServiceStudio.ServerCommunications
{
    public static class HistoryCompareResultExtensions
    {
        public static VersionComparisonResult ToVersionComparisonResult(this HistoryCompareResult res)
        {
            switch (res)
            {
                case HistoryCompareResult.PassedHistoryIsNewer:
                    return VersionComparisonResult.ProvidedVersionNewer;
                case HistoryCompareResult.HistoriesAreSame:
                    return VersionComparisonResult.SameVersion;
                default:
                    return VersionComparisonResult.Unknown;
            }
        }
    }
}
