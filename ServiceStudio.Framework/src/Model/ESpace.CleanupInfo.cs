/*
 * Adds five read-only values to CleanupInfo, three strings and two flags; being get-only
 * auto-properties, they can be set only in a constructor or initializer.
 */
namespace ServiceStudio.Model
{
    /*---------------------------
     * BEGIN ABSTRACT OBJECT CLEAN UP
     *--------------------------*/
    public sealed partial class ESpace
    {

        #region Cleanup

        partial class CleanupInfo
        {
            public string ObjectsWithOutdatedCacheProperties { get; }
            public string ExpressionsPendingRebind { get; }
            public string ObjectsBlockingRebind { get; }
            public bool PauseRebinds { get; }
            public bool NeedsGlobalNameClashing { get; }
        }
        #endregion
    }
}
