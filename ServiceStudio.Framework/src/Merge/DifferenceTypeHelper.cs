/*
 * Extension methods that test or clear bits of a DifferenceType flags value, grouping the flags
 * into local, foreign, child and missing categories.
 */
namespace ServiceStudio.Merge {
    public static class DifferenceTypeHelper {
        
        public static bool HasChildDifferences(this DifferenceType diff) {
            return (diff & (DifferenceType.DifferenceInChildren | DifferenceType.DifferenceInLocalChildren | DifferenceType.DifferenceInForeignChildren)) != 0;
        }
        
        /// <summary>
        /// Local differences include Conflict and local-child differences, and the InSelf variant
        /// below drops both. Example: DifferenceInLocalChildren alone gives true here, false for
        /// HasLocalDifferencesInSelf, and true for HasChildDifferences.
        /// </summary>
        public static bool HasLocalDifferences(this DifferenceType diff) {
            return (diff & (DifferenceType.AddedToLocal | DifferenceType.RemovedFromLocal |
                            DifferenceType.ChangedInLocal | DifferenceType.Conflict |
                            DifferenceType.DifferenceInLocalChildren)) != 0;
        }
        
        public static bool HasLocalDifferencesInSelf(this DifferenceType diff) {
            return (diff & (DifferenceType.AddedToLocal | DifferenceType.RemovedFromLocal |
                            DifferenceType.ChangedInLocal)) != 0;
        }

        /// <summary>
        /// Uses HasFlag, so if the argument combines several bits, all of them must be set.
        /// </summary>
        public static bool HasDifferenceInLocalMergeUnit(this DifferenceType diff) {
            return diff.HasFlag(DifferenceType.DifferenceInLocalMergeUnit);
        }

        public static bool HasDifferenceInForeignMergeUnit(this DifferenceType diff) {
            return diff.HasFlag(DifferenceType.DifferenceInForeignMergeUnit);
        }

        /// <summary>
        /// Mirror of HasLocalDifferences for the foreign side, likewise counting Conflict and
        /// foreign-child differences.
        /// </summary>
        public static bool HasForeignDifferences(this DifferenceType diff) {
            return (diff & (DifferenceType.AddedToForeign | DifferenceType.RemovedFromForeign |
                            DifferenceType.ChangedInForeign | DifferenceType.Conflict |
                            DifferenceType.DifferenceInForeignChildren)) != 0;
        }

        public static bool HasForeignDifferencesInSelf(this DifferenceType diff) {
            return (diff & (DifferenceType.AddedToForeign | DifferenceType.RemovedFromForeign |
                            DifferenceType.ChangedInForeign)) != 0;
        }

        /// <summary>
        /// True when something was added to or removed from either side, ignoring plain changes.
        /// </summary>
        public static bool HasMissingDifferences(this DifferenceType diff) {
            return (diff & (DifferenceType.AddedToLocal | DifferenceType.AddedToForeign
                | DifferenceType.RemovedFromLocal | DifferenceType.RemovedFromForeign)) != 0;
        }
        
        /// <summary>
        /// Counts Different and every added, removed or changed flag, but not Conflict or any
        /// children flag.
        /// </summary>
        public static bool HasNonChildDifferences(this DifferenceType diff) {
            return (diff & (DifferenceType.Different | DifferenceType.AddedToLocal | DifferenceType.AddedToForeign
                            | DifferenceType.RemovedFromLocal | DifferenceType.RemovedFromForeign
                            | DifferenceType.ChangedInLocal | DifferenceType.ChangedInForeign)) != 0;
        }

        public static bool HasConflict(this DifferenceType diff) {
            return diff.HasFlag(DifferenceType.Conflict);
        }

        /// <summary>
        /// Clears the given bits and keeps the rest: removing Conflict from AddedToLocal | Conflict
        /// leaves AddedToLocal.
        /// </summary>
        public static DifferenceType RemoveDifferences(this DifferenceType diff, DifferenceType differenceToRemove) {
            return diff & ~differenceToRemove;
        }

        public static bool HasMergeableDifference(this DifferenceType diff) {
            return diff.HasFlag(DifferenceType.MergeableDifference);
        }

        public static bool HasConflictInMergeUnit(this DifferenceType diff) {
            return diff.HasFlag(DifferenceType.ConflictInMergeUnit);
        }
    }
}
