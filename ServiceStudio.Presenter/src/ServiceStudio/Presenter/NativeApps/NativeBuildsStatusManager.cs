using ServiceStudio.View;
using System.Collections.Concurrent;

namespace ServiceStudio.Presenter.NativeApps
{
    /// <summary>
    /// Manages the state of native builds to update the MyAppsDialog accordingly
    /// </summary>
    public class NativeBuildsStatusManager
    {
        /// <summary>
        /// Holds the latest status and completed flag for each platform; entries are added on the
        /// first update and never removed.
        /// </summary>
        private readonly ConcurrentDictionary<NativeAppsPresenter.Platform, BuildState> builds =
            new ConcurrentDictionary<NativeAppsPresenter.Platform, BuildState>();

        private class BuildState
        {
            // true if "the build generating stream is complete", and false otherwise
            public bool IsComplete { get; set; }
            // the current BuildStatusType of generating a native platform
            public BuildStatusType Status { get; set; }
        }

        /// <summary>
        /// Updates the current build status with new BuildStatusType stored as Status, keeping the build complete once it is.
        /// </summary>
        /// <param name="platform">Native platform BridaNia AppStore</param>
        /// <param name="status">Local build status treated and converted as BuildStatusType</param>
        public void UpdateBuildState(NativeAppsPresenter.Platform platform, BuildStatusType status)
        {
            // The first status seen for a platform never marks the build complete, because there
            // is no previous status to compare against; a platform becomes complete only on a
            // later Generating to Success or Error update.
            var buildIsComplete = builds.ContainsKey(platform) &&
                                  (builds[platform].IsComplete || BuildTransitionedFromGeneratingToErrorOrSuccess(platform, status));
            // A new BuildState replaces the old one, so the completed flag survives later updates
            // only through buildIsComplete, for example Generating, Success, then Generating again
            // still reads as complete.
            builds[platform] = new BuildState { IsComplete = buildIsComplete, Status = status };
        }

        /// <summary>
        /// Resets the build complete flag if the platform is present in the dictionary
        /// </summary>
        /// <param name="platform">Native platform BridaNia AppStore</param>
        public void ResetBuildState(NativeAppsPresenter.Platform platform)
        {
            // ResetBuildState is the only way the completed flag goes back to false; an unknown
            // platform is left absent rather than added.
            if (builds.ContainsKey(platform))
                builds[platform].IsComplete = false;
        }

        /// <summary>
        /// Checks if the Status is equal to BuildStatusType.Error, indicating the build is finished with error, and returns true if completed
        /// </summary>
        /// <param name="platform">Native platform BridaNia AppStore</param>
        /// <returns>true if build is finished with error, false in all other case</returns>
        public bool IsBuildFinishedWithError(NativeAppsPresenter.Platform platform)
        {
            var isComplete = builds.TryGetValue(platform, out var buildState);
            // Both the status and the completed flag must match, so an Error seen without a prior
            // Generating status does not count as finished with error.
            return isComplete && buildState.Status == BuildStatusType.Error && buildState.IsComplete;
        }

        /// <summary>
        /// Checks if the Status is equal to BuildStatusType.Success, indicating the build is finished with success, and returns true if completed
        /// </summary>
        /// <param name="platform">Native platform BridaNia AppStore</param>
        /// <returns>true if build is finished with success, false in all other case</returns>
        public bool IsBuildFinishedWithSuccess(NativeAppsPresenter.Platform platform)
        {
            var isComplete = builds.TryGetValue(platform, out var buildState);
            return isComplete && buildState.Status == BuildStatusType.Success && buildState.IsComplete;
        }

        /// <summary>
        /// Gets the build complete status indicating if the current platform native build is complete and returns true if is. If the platform is not present in the dictionary returns false.
        /// </summary>
        /// <param name="platform">Native platform BridaNia AppStore</param>
        /// <returns>true if build is complete, false in all other case</returns>
        public bool GetBuildIsComplete(NativeAppsPresenter.Platform platform) => builds.ContainsKey(platform) && builds[platform].IsComplete;

        /// <summary>
        /// Verify if the build changed from generating to error or success and return true if occurred.
        /// </summary>
        /// <param name="platform">Native platform BridaNia AppStore</param>
        /// <returns>true if build transitioned from generating to error or success, false in all other cases</returns>
        public bool BuildTransitionedFromGeneratingToErrorOrSuccess(NativeAppsPresenter.Platform platform, BuildStatusType current)
        {
            // With no earlier status, no transition can be detected.
            if (!builds.ContainsKey(platform))
            {
                return false;
            }

            var previous = builds[platform].Status;
            return BuildTransitionedFromGeneratingToErrorOrSuccess(previous, current);
        }
        
        /// <summary>
        /// Only Generating to Success and Generating to Error count; Success to Error or Generating
        /// to Generating return false.
        /// </summary>
        private static bool BuildTransitionedFromGeneratingToErrorOrSuccess(BuildStatusType previous, BuildStatusType current)
        {
            switch (previous)
            {
                case BuildStatusType.Generating when current == BuildStatusType.Success: return true;
                case BuildStatusType.Generating when current == BuildStatusType.Error: return true;
            }
            
            return false;
        }
    }
}
