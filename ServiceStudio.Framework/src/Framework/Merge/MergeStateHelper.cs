/*
 * Gives MergeState flag combinations named meanings and builds the merge label shown after an
 * element's name. HasConflicts treats either Conflict or MergedWithConflictsToResolve as a
 * conflict. HasMergedContent accepts either Merged or MergedWithConflictsToResolve.
 */
using ServiceStudio.Merge;
using ServiceStudio.Presenter;

namespace ServiceStudio.Framework.Merge
{
    public static class MergeStateHelper
    {
        public static bool HasConflicts(this MergeState mergeState)
        {
            return mergeState.HasFlag(MergeState.Conflict) || mergeState.HasFlag(MergeState.MergedWithConflictsToResolve);
        }

        public static bool HasConflictsToResolve(this MergeState mergeState)
        {
            return mergeState.HasFlag(MergeState.MergedWithConflictsToResolve);
        }

        public static bool HasMergedContent(this MergeState mergeState)
        {
            return mergeState.HasFlag(MergeState.Merged) || mergeState.HasFlag(MergeState.MergedWithConflictsToResolve);
        }

        public static bool IsMerged(this MergeState mergeState)
        {
            // Requires Merged with neither conflict flag set. IsMergedWithoutConflictsToResolve,
            // below it, still accepts Merged together with Conflict.
            return mergeState.HasFlag(MergeState.Merged) && !mergeState.HasConflicts();
        }

        public static bool IsMergedWithoutConflictsToResolve(this MergeState mergeState)
        {
            return mergeState.HasFlag(MergeState.Merged) && !mergeState.HasConflictsToResolve();
        }

        /// <summary>
        /// In the local presenter, a state with conflicts to resolve or a clean merge gets a label.
        /// For example, with 2 pending conflicts "Name" becomes "Name (2 pending text conflicts)",
        /// with 1 it gets the singular "conflict", and with 0 it becomes "Name (merged)".
        /// </summary>
        public static string GetDisplayName(this MergeState mergeState, string displayName, MergeContext mergeContext, Match match)
        {
            bool mergedLabelAdded = false;
            if(MergeContextExtensions.IsLocalPresenter(mergeContext))
            {
                if(mergeState.HasConflictsToResolve() || mergeState.IsMergedWithoutConflictsToResolve())
                {
                    int pendingConflicts = match.CalculateNumberOfConflictsToResolveInSelfAndChildren();
                    if(pendingConflicts > 0)
                    {
                        displayName += string.Format(" ({0} pending text conflict{1})", pendingConflicts, pendingConflicts > 1 ? "s" : string.Empty);
                    }
                    else
                    {
                        displayName += " (merged)";
                        mergedLabelAdded = true;
                    }
                }
            }

            // mergedLabelAdded only stops a second "(merged)". This branch also applies outside
            // the local presenter when the visible difference is mergeable and merging of merge
            // units is enabled.
            if(DifferenceTypeHelper.HasMergeableDifference(match.VisibleDifference) && match.IsMergeOfMergeUnitsEnabled && !mergedLabelAdded)
            {
                displayName += " (merged)";
            }

            return displayName;
        }
    }
}
