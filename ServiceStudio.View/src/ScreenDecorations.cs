/*
 * Defines a long-backed bit-flag Decoration set and a plain DecorationType enum for screen
 * elements. Flags combine with bitwise OR.
 */
#region

using System;

#endregion

namespace ServiceStudio.View
{
    /// <summary>
    /// Because of Flags, ToString lists combined names: Breakpoint | Created, which is 1 + 4 = 5,
    /// prints as "Breakpoint, Created".
    /// </summary>
    [Flags]
    public enum Decoration : long
    {
        /// <summary>
        /// None is 0, so testing (value &amp; Decoration.None) != 0 is always false. Test for None
        /// with equality instead.
        /// </summary>
        None = 0,
        Breakpoint = 1 << 0,
        ActiveThreadSuspendedHere = 1 << 1,
        Created = 1 << 2,
        Deleted = 1 << 3,
        Updated = 1 << 4,
        WillBeMergedWithDifferentActions = 1 << 8,
        ModifiedReference = 1 << 9,
        IncompatibleReference = 1 << 10,
        MissingReference = 1 << 11,
        UnloadableReference = 1 << 12,
        UnavailableReference = 1 << 13,
        WillBeRefreshed = 1 << 14,
        AssignedLeft = 1 << 15,
        AssignedRight = 1 << 16,
        AssignedBoth = 1 << 17,
        Warning = 1 << 18,
        Error = 1 << 19,
        RequiresLicense = 1 << 20,
        NonActiveThreadSuspendedHere = 1 << 21,
        DisabledBreakpoint = 1 << 22,
        Record = 1 << 23,
        Function = 1 << 24,
        Conflict = 1 << 25,
        DifferentRuntimeReference = 1 << 26,
        ClientAssignedRight = 1 << 27,
        Highlighted = 1 << 28,
        // chosen: the tree holds no value for this
        AIWarning = 1L << 29,
        Accepted = 1L << 30,
        AssignBlockedInSidePopup = 1L << 31,
        AssignClientSideOnly = 1L << 32,
        ForeignCreated = 1L << 33,
        ForeignDeleted = 1L << 34,
        ForeignModified = 1L << 35,
        Ignored = 1L << 36,
        Information = 1L << 37,
        LocalCreated = 1L << 38,
        LocalDeleted = 1L << 39,
        LocalModified = 1L << 40,
        ModifiedMyself = 1L << 41,
        Moved = 1L << 42,
        NeedsUpgrade = 1L << 43,
        OnlyHashChanged = 1L << 44,
        Outdated = 1L << 45,
        ParentDeleted = 1L << 46,
        Renamed = 1L << 47,
        Unused = 1L << 48
    }

    /// <summary>
    /// DecorationType is not a flags enum, so its values count up from None at 0 and do not occupy
    /// separate bits.
    /// </summary>
    public enum DecorationType { None, Default, Error, Warning, Record, Function, Emphasize, ParameterErrorUnderline, ParameterHighlight /* chosen: the tree holds no value for this */ }
}
