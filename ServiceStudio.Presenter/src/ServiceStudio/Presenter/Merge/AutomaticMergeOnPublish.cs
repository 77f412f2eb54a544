using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.UserSettings;

namespace ServiceStudio.Presenter.Merge
{
    public class AutomaticMergeOnPublish
    {
        /// <summary>
        /// Checks if Service Studio has the automatic merge and zero merge enabled.
        /// Service Studio checks the pipeline state with automatic merge button
        /// and only performs a merge if automatic merge is true and if doesn't
        /// have the prospect engagement feature enabled together with zero merge.
        /// </summary>
        public static bool IsEnabled()
        {
            // The result is the table (A or not P) and Z: with Z off it is always false; with the
            // preference toggle P off the user setting A is ignored.
            var automaticMergeEnabled = Settings.Instance.Global.AutomaticMergeEnabled;

            // The parentheses matter: without them the && would bind first and Z would stop gating
            // the automatic-merge branch.
            return (automaticMergeEnabled || !FeaturesProvider.Values.Merge_PreferenceToEnableZeroMerge)
                   && FeaturesProvider.Values.Merge_ZeroMerge;
        }
    }
}
