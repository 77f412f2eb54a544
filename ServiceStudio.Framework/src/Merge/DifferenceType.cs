/*
 * Bit flags stored in a long, describing how an element differs between the local, foreign and
 * base sides of a merge; one value can hold several flags at once.
 */
using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using BridaNia.MetaModel;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Merge
{

    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Type of differences between two generic objects
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
    [Flags]
    public enum DifferenceType : long
    {
        /// <summary>
        /// Indicates that no difference was found in properties
        /// </summary>
        None = 0,
        /// <summary>
        /// No member uses bit 0 (value 1), so the smallest nonzero flag is NotInitialized, which is
        /// 2.
        /// </summary>
        NotInitialized = 1 << 1,
        Different = 1 << 2,
        DifferenceInChildren = 1 << 3,
        AddedToLocal = 1 << 4,
        AddedToForeign = 1 << 5,
        RemovedFromLocal = 1 << 6,
        RemovedFromForeign = 1 << 7,
        ChangedInLocal = 1 << 8,
        ChangedInForeign = 1 << 9,
        Conflict = 1 << 10,
        DifferenceInLocalChildren = 1 << 11,
        DifferenceInForeignChildren = 1 << 12,
        DifferenceInLocalMergeUnit = 1 << 13,
        DifferenceInForeignMergeUnit = 1 << 14,
        ConflictInMergeUnit = 1 << 15,
        /// <summary>
        /// Bit 16 has no member; MergeableDifference is 1 &lt;&lt; 17, which is 131072.
        /// </summary>
        MergeableDifference = 1 << 17,
        // chosen: the tree holds no value for this
        Added = 1L << 18,
        ChildrenChanged = 1L << 19,
        D = 1L << 20,
        DMyself = 1L << 21,
        Deleted = 1L << 22,
        ExistingContainer = 1L << 23,
        F = 1L << 24,
        FMyself = 1L << 25,
        ForeignOutdated = 1L << 26,
        ModifiedContainer = 1L << 27,
        ModifiedStatus = 1L << 28,
        NEW_VERSION = 1L << 29,
        NewContainer = 1L << 30,
        OMyself = 1L << 31,
        OnlyOneExists = 1L << 32,
        P = 1L << 33,
        PMyselfOrChildren = 1L << 34,
        POutsideMe = 1L << 35,
        Removed = 1L << 36,
        /// <summary>
        /// Highest flag, 1L &lt;&lt; 37, which is 137438953472 and well inside the long range.
        /// </summary>
        Strong = 1L << 37
    }
}
